using Scaleform;

/// <summary>
/// ユルシト(キャラクター)の Scaleform ムービー。Yurushito/Yurushito{ID:00}.swf を表示する。
/// 作られたときに YurushitoMan に登録され、ClearMovie で外れる。
/// メソッドの頭文字は使う場面: M = マップ、P = パズル、R = リザルト・リトライ、Y = 育成。
/// </summary>
public class Yurushito : ScaleformMovie<Yurushito>
{
	public Yurushito(SFManager sfmgr, SFMovieCreationParams cp)
		: base(sfmgr, cp)
	{
		YurushitoMan.Add(this);
	}

	public new void ClearMovie()
	{
		YurushitoMan.Remove(this);
		base.ClearMovie();
	}

	// マップ 待機
	public void M_Idling()
	{
		theMovie.Invoke("M_Idling");
	}

	// マップ 歩行
	public void M_Walk()
	{
		theMovie.Invoke("M_Walk");
	}

	// パズル 捕獲成功(ボスの変身)
	public void P_Catch_Success()
	{
		theMovie.Invoke("P_Catch_Success");
	}

	// リザルト 待機
	public void R_Idling()
	{
		theMovie.Invoke("R_Idling");
	}

	// リザルト クエスト1つクリア
	public void R_Clear01()
	{
		theMovie.Invoke("R_Clear01");
	}

	// リザルト クエスト2つクリア
	public void R_Clear02()
	{
		theMovie.Invoke("R_Clear02");
	}

	// リザルト クエスト3つクリア
	public void R_Clear03()
	{
		theMovie.Invoke("R_Clear03");
	}

	// リトライ 失敗1
	public void R_Fail01()
	{
		theMovie.Invoke("R_Fail01");
	}

	// リトライ 失敗2(ライトアップ)
	public void R_Fail02()
	{
		theMovie.Invoke("R_Fail02");
	}

	// 育成 レベルアップ
	public void Y_LevelUP()
	{
		theMovie.Invoke("Y_LevelUP");
	}

	// 専用のメソッドがないモーションを名前で再生する
	public void Motion(string name)
	{
		theMovie.Invoke(name);
	}
}
