using UnityEngine;

/// <summary>
/// スコア。消したピース1個ごとの点数に連鎖の段数を掛けて加え、スコアの表示を更新する
/// </summary>
public class ScoreManager : MonoBehaviour
{
	/// <summary>
	/// ピース1個の点数
	/// </summary>
	[SerializeField]
	private int scorePerPiece;

	/// <summary>
	/// スコアの表示
	/// </summary>
	[SerializeField]
	private UILabel scoreLabel;

	public int Score { get; private set; }

	private void Start()
	{
		scoreLabel.text = Score.ToString();
	}

	/// <summary>
	/// 消したピースの点数を加える
	/// </summary>
	public void AddScore(int deleteCount, int chainCount)
	{
		Score += deleteCount * scorePerPiece * chainCount;
		scoreLabel.text = Score.ToString();
	}
}
