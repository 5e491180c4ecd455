/*
 * Scaleform movie wrapper whose BonusLanding calls the movie's bonusLanding function with no
 * arguments.
 */
using Scaleform;

public class MenuDialogs : ScaleformMovie<MenuDialogs>
{
	public MenuDialogs(SFManager sfmgr, SFMovieCreationParams cp)
		: base(sfmgr, cp)
	{
	}

	// ボーナスダイアログの着地アニメーション
	public void BonusLanding()
	{
		theMovie.Invoke("bonusLanding", new object[0]);
	}
}
