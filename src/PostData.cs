/*
 * Holds one post's data as public fields with no behaviour of its own. Every value is a string
 * except present_type, and the ten numbered present pairs sit beside that list as separate fields.
 */
using UnityEngine;
using System.Collections.Generic;

public class PostData
{
	public string				text;
	public string				explain;
	public string				register_date;
	public string				id;
	public string				from;
	/// <summary>
	/// Each entry maps a string key to an int, unlike the flat numbered pairs below.
	/// </summary>
	public List<Dictionary<string, int>> present_type;

	/// <summary>
	/// Pairs run from 1 to 10, and counts are strings, so callers must parse them before doing
	/// arithmetic.
	/// </summary>
	public string				present_type1;
	public string				present_count1;
	public string				present_type2;
	public string				present_count2;
	public string				present_type3;
	public string				present_count3;
	public string				present_type4;
	public string				present_count4;
	public string				present_type5;
	public string				present_count5;
	public string				present_type6;
	public string				present_count6;
	public string				present_type7;
	public string				present_count7;
	public string				present_type8;
	public string				present_count8;
	public string				present_type9;
	public string				present_count9;
	public string				present_type10;
	public string				present_count10;
}
