/// <summary>
/// パズル中に使うアイテム
/// </summary>
public class Item
{
	/// <summary>
	/// アイテムの種類（値は ItemDataBase のインデックス）
	/// </summary>
	public enum Kind
	{
		/// <summary>
		/// ターン追加
		/// </summary>
		AddTurn = 0,

		/// <summary>
		/// タイム追加
		/// </summary>
		AddTime = 4,
	}
}
