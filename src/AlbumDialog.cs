/*
 * Scaleform movie type for the album dialog, adding nothing to ScaleformMovie.
 */
using Scaleform;

public class AlbumDialog : ScaleformMovie<AlbumDialog>
{
	public AlbumDialog(SFManager sfmgr, SFMovieCreationParams cp)
		: base(sfmgr, cp)
	{
	}
}
