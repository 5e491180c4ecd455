using Scaleform;

/// <summary>
/// パズルのクエストゲージの Scaleform ムービー
/// </summary>
public class Index : ScaleformMovie<Index>
{
	public Index(SFManager sfmgr, SFMovieCreationParams cp)
		: base(sfmgr, cp)
	{
	}
}
