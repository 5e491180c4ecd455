/*
 * Scaleform movie wrapper that adds nothing beyond passing its constructor arguments to the base.
 */
using Scaleform;

public class NoLifeDialog : ScaleformMovie<NoLifeDialog>
{
	public NoLifeDialog(SFManager sfmgr, SFMovieCreationParams cp)
		: base(sfmgr, cp)
	{
	}
}
