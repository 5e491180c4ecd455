using Scaleform;

/// <summary>
/// クリアリザルトの演出（ステージ番号と星）の Scaleform ムービー
/// </summary>
public class Result : ScaleformMovie<Result>
{
	public Result(SFManager sfmgr, SFMovieCreationParams cp)
		: base(sfmgr, cp)
	{
	}

	/// <summary>
	/// ActionScript から登録されたムービー（登録されるまで null）
	/// </summary>
	public new Value theMovie
	{
		get { return base.theMovie; }
	}

	// ステージ番号
	public void SetStageNumber(int stageNumber)
	{
		theMovie.Invoke("SetStageNumber", stageNumber);
	}

	// 星が入る
	public void IntoStar(int star)
	{
		theMovie.Invoke("IntoStar", star);
	}

	// 星が回る
	public void Rotation(int star)
	{
		theMovie.Invoke("Rotation", star);
	}

	// 着地
	public void Landing()
	{
		theMovie.Invoke("Landing");
	}
}
