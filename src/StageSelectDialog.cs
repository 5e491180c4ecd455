/*
 * The constructor passes the manager and creation parameters straight to ScaleformMovie.
 */
using Scaleform;

public class StageSelectDialog : ScaleformMovie<StageSelectDialog>
{
	public StageSelectDialog(SFManager sfmgr, SFMovieCreationParams cp)
		: base(sfmgr, cp)
	{
	}
}
