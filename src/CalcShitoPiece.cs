/*
 * Converts star counts: farewell returns them unchanged, bringing multiplies by six.
 */
using UnityEngine;

public static class CalcShitoPiece
{
	public static int CalcFarewell( int UseStar )
	{
		return UseStar;
	}

	public static int CalcBringStar( int UsingStar )
	{
		return UsingStar*6;
	}
}
