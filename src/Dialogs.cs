/*
 * Each method calls the movie function of the same name with no arguments.
 */
using Scaleform;

/// <summary>
/// パズルのカットイン（クリア・タイムアップ・ターン終了）の Scaleform ムービー
/// </summary>
public class Dialogs : ScaleformMovie<Dialogs>
{
	/// <summary>
	/// The constructor only passes the creation parameters on to ScaleformMovie.
	/// </summary>
	public Dialogs(SFManager sfmgr, SFMovieCreationParams cp)
		: base(sfmgr, cp)
	{
	}

	// クリアのテロップを上げる
	public void AD_Telop_UP()
	{
		theMovie.Invoke("AD_Telop_UP");
	}

	// タイムアップ
	public void TimeUp()
	{
		theMovie.Invoke("TimeUp");
	}

	// ターン終了
	public void TurnEnd()
	{
		theMovie.Invoke("TurnEnd");
	}

	// クリアダイアログ
	public void Clear_Dialog()
	{
		theMovie.Invoke("Clear_Dialog");
	}
}
