/// <summary>
/// ピースの状態（PieceBase.CheckPieceStateFlag で調べるフラグ）
/// </summary>
[System.Flags]
public enum PieceState
{
	/// <summary>
	/// 処理終了（止まっている）
	/// </summary>
	Wait = 1,

	/// <summary>
	/// 入れ替え・落下の移動中
	/// </summary>
	Move = 2,

	/// <summary>
	/// 消去演出中
	/// </summary>
	Delete = 4,
}
