using System.Collections.Generic;

/// <summary>
/// アイテムの表示用カタログ（名前・説明・所持数・価格・アイコンのフレーム名）
/// Items are addressed by index in one of two orders: the normal order (items, capture, puzzle)
/// or the shop order. Both must match the grant switches in ItemBuyDialog.CallbackAlertDialog.
/// </summary>
public static class ItemDataBase
{
	// 通常の並び（ItemDialog / Failure / CaptureManager / ItemBuyDialog の Item 画面）
	private static readonly string[] _itemKeys = {
		ItemDataRepositories.ADD_TURN,
		ItemDataRepositories.CAPTURE_BALL,
		ItemDataRepositories.ANGEL_BALL,
		ItemDataRepositories.INPACT_PIECE,
		ItemDataRepositories.ADD_TIME,
		ItemDataRepositories.SUPER_CAPTURE_BALL,
		ItemDataRepositories.DELETE_ONE_PIECE,
		ItemDataRepositories.LIFE_MAX,
		ItemDataRepositories.STAR,
	};

	// ショップの並び（Shop / ItemBuyDialog の Shop 画面）
	private static readonly string[] _shopItemKeys = {
		ItemDataRepositories.LIFE_MAX,
		ItemDataRepositories.STAR,
		ItemDataRepositories.ADD_TURN,
		ItemDataRepositories.ADD_TIME,
		ItemDataRepositories.DELETE_ONE_PIECE,
		ItemDataRepositories.INPACT_PIECE,
		ItemDataRepositories.CAPTURE_BALL,
		ItemDataRepositories.SUPER_CAPTURE_BALL,
		ItemDataRepositories.ANGEL_BALL,
	};

	// アイテム名
	private static readonly Dictionary<string, string> _names = new Dictionary<string, string> {
		{ ItemDataRepositories.ADD_TURN, "ターンの実" },
		{ ItemDataRepositories.ADD_TIME, "タイムの実" },
		{ ItemDataRepositories.DELETE_ONE_PIECE, "ゆるいロンギヌス" },
		{ ItemDataRepositories.INPACT_PIECE, "インパクトピース" },
		{ ItemDataRepositories.CAPTURE_BALL, "ゆるボール" },
		{ ItemDataRepositories.SUPER_CAPTURE_BALL, "スーパーゆるボール" },
		{ ItemDataRepositories.ANGEL_BALL, "エンジェルボール" },
		{ ItemDataRepositories.LIFE_MAX, "ライフ" },
		{ ItemDataRepositories.STAR, "スター" },
		{ ItemDataRepositories.COIN, "ゆるコイン" },
	};

	// アイテムの説明
	private static readonly Dictionary<string, string> _discripts = new Dictionary<string, string> {
		{ ItemDataRepositories.ADD_TURN, "ターンを5回追加できる" },
		{ ItemDataRepositories.ADD_TIME, "タイムを10秒追加できる" },
		{ ItemDataRepositories.DELETE_ONE_PIECE, "ピースを1つ消せる" },
		{ ItemDataRepositories.INPACT_PIECE, "インパクトピースを1つ追加できる" },
		{ ItemDataRepositories.CAPTURE_BALL, "ゆるしとを捕獲できる" },
		{ ItemDataRepositories.SUPER_CAPTURE_BALL, "ゆるボールより捕獲しやすい" },
		{ ItemDataRepositories.ANGEL_BALL, "スーパーゆるボールより捕獲しやすい" },
		{ ItemDataRepositories.LIFE_MAX, "ライフが1つ増える" },
		{ ItemDataRepositories.STAR, "ゆるしとを育てられる" },
	};

	private static string ReturnItemKey(int index, bool shopOrder)
	{
		return shopOrder ? _shopItemKeys[index] : _itemKeys[index];
	}

	public static string ReturnItemName(int index, bool shopOrder = false)
	{
		return _names[ReturnItemKey(index, shopOrder)];
	}

	/// <summary>
	/// The key is an ItemDataRepositories key (e.g. "coin" from a bonus); it names the same item
	/// in either order. A key with no name gives an empty string.
	/// </summary>
	public static string ReturnItemName(string itemKey, bool shopOrder = false)
	{
		string name;
		if (_names.TryGetValue(itemKey, out name)) {
			return name;
		}
		return string.Empty;
	}

	public static string ReturnItemDiscript(int index, bool shopOrder = false)
	{
		return _discripts[ReturnItemKey(index, shopOrder)];
	}

	/// <summary>
	/// Lives are counted by LifeRepositories, which is where ItemDataRepositories adds and consumes
	/// them. The count is never negative, since callers draw it digit by digit.
	/// </summary>
	public static int ReturnItemCount(int index, bool shopOrder = false)
	{
		string key = ReturnItemKey(index, shopOrder);
		int count;
		if (key.Equals(ItemDataRepositories.LIFE_MAX)) {
			count = Singleton<LifeRepositories>.Instance.GetAvailableLifeCount();
		} else {
			count = Singleton<ItemDataRepositories>.Instance.GetItemCount(key);
		}
		if (count < 0) {
			count = 0;
		}
		return count;
	}

	public static int ReturnItemPrice(int index, bool shopOrder = false)
	{
		return Singleton<ItemDataRepositories>.Instance.GetItemPrice(ReturnItemKey(index, shopOrder));
	}

	/// <summary>
	/// アイコンのフレーム名（ItemDataRepositories のキーと同じ）
	/// </summary>
	public static string ReturnSpriteName(int index, bool shopOrder = false)
	{
		return ReturnItemKey(index, shopOrder);
	}
}
