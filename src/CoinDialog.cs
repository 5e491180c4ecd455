/*
 * Scaleform movie for the coin shop character; its methods call the movie's landing, falling and
 * idling functions with no arguments.
 */
using Scaleform;

public class CoinDialog : ScaleformMovie<CoinDialog>
{
	public CoinDialog(SFManager sfmgr, SFMovieCreationParams cp)
		: base(sfmgr, cp)
	{
	}

	// コインショップの着地アニメーション
	public void Landing()
	{
		theMovie.Invoke("landing", new object[0]);
	}

	// コインショップの落下アニメーション
	public void Falling()
	{
		theMovie.Invoke("falling", new object[0]);
	}

	// コインショップの待機アニメーション
	public void Idling()
	{
		theMovie.Invoke("idling", new object[0]);
	}
}
