using Scaleform;

public class MenuDialogs : ScaleformMovie<MenuDialogs>
{
	public MenuDialogs(SFManager sfmgr, SFMovieCreationParams cp)
		: base(sfmgr, cp)
	{
	}
}
