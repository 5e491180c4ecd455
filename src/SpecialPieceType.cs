/// <summary>
/// 特殊ピースの種類
/// </summary>
public enum SpecialPieceType
{
	/// <summary>
	/// 通常のピース
	/// </summary>
	Normal,

	/// <summary>
	/// ビームピース。消えるときに同じ行と列のピースをすべて消す
	/// </summary>
	Beam,
}
