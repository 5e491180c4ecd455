/*
 * Scaleform movie wrapper for the post dialog, with nothing beyond ScaleformMovie.
 */
using Scaleform;

public class PostDialog : ScaleformMovie<PostDialog>
{
	public PostDialog(SFManager sfmgr, SFMovieCreationParams cp)
		: base(sfmgr, cp)
	{
	}
}
