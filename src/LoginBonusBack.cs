using Scaleform;

public class LoginBonusBack : ScaleformMovie<LoginBonusBack>
{
	public LoginBonusBack(SFManager sfmgr, SFMovieCreationParams cp)
		: base(sfmgr, cp)
	{
	}
}
