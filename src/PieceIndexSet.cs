/// <summary>
/// 盤面のインデックスとそこに置くピースの組
/// </summary>
public class PieceIndexSet
{
	/// <summary>
	/// Board index at which Piece is to be placed.
	/// </summary>
	public int Index;
	public PieceBase Piece;

	public PieceIndexSet(int index, PieceBase piece)
	{
		Index = index;
		Piece = piece;
	}
}
