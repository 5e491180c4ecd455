using Scaleform;

public class CoinDialog : ScaleformMovie<CoinDialog>
{
	public CoinDialog(SFManager sfmgr, SFMovieCreationParams cp)
		: base(sfmgr, cp)
	{
	}
}
