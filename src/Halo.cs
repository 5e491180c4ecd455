using Scaleform;

public class Halo : ScaleformMovie<Halo>
{
	public Halo(SFManager sfmgr, SFMovieCreationParams cp)
		: base(sfmgr, cp)
	{
	}
}
