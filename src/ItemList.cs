using UnityEngine;

/// <summary>
/// パズル画面のアイテムバー
/// The entries follow ItemDialog's slots: 0 is the turn item (the time item in time-limit
/// stages), 1 the longinus, 2 the impact piece. Tapping an entry opens the item dialog on that
/// slot; the dialog's flicks turn the bar with it, and a longinus or impact taken into use plays
/// on its entry while the game waits for the piece.
/// </summary>
public class ItemList : MonoBehaviour
{
	/// <summary>
	/// アイテムダイアログ
	/// </summary>
	[SerializeField]
	private GameObject itemDialogPrefab;

	[SerializeField]
	private PazzleManager pazzleManager;

	[SerializeField]
	private CounterManager counterManager;

	/// <summary>
	/// アイテムのボタン（スロット順）
	/// </summary>
	[SerializeField]
	private GameObject[] items;

	/// <summary>
	/// 所持数のラベル（スロット順）
	/// </summary>
	[SerializeField]
	private UILabel[] countLabels;

	/// <summary>
	/// バーの演出
	/// </summary>
	[SerializeField]
	private MovieClipBehaviour listMovie;

	/// <summary>
	/// アイテムの演出（スロット順）
	/// </summary>
	[SerializeField]
	private MovieClipBehaviour[] itemMovies;

	void Update()
	{
		// 所持数を表示する
		for (int i = 0; i < countLabels.Length; i++) {
			countLabels[i].text = ItemDataBase.ReturnItemCount(GetItemIndex(i)).ToString();
		}
	}

	/// <summary>
	/// スロットのアイテム（ItemDataBase のインデックス）
	/// </summary>
	private int GetItemIndex(int slot)
	{
		switch (slot) {
		case 0:
			return pazzleManager.GetStageType() ? 4 : 0;
		case 1:
			return 6;
		default:
			return 3;
		}
	}

	/// <summary>
	/// アイテムを押した時：そのアイテムでダイアログを開く
	/// </summary>
	public void TouchItem(GameObject item)
	{
		// 操作できない間（ダイアログ表示中、演出中、終了後）は開かない
		if (!pazzleManager.IsGameEnabled) {
			return;
		}
		GameObject itemDialog = (GameObject)Instantiate(itemDialogPrefab);
		itemDialog.GetComponent<ItemDialog>().PrepareDialog(System.Array.IndexOf(items, item), ItemDialog.BackAnimetionType.Item, pazzleManager, counterManager);
	}

	/// <summary>
	/// 次のアイテムへ回す
	/// </summary>
	public void LeftFlick()
	{
		listMovie.movieClip.gotoAndPlay("LeftFlick");
	}

	/// <summary>
	/// 前のアイテムへ回す
	/// </summary>
	public void RightFlick()
	{
		listMovie.movieClip.gotoAndPlay("RightFlick");
	}

	/// <summary>
	/// アイテムを使う演出（2 = ロンギヌス、3 = インパクト）
	/// </summary>
	public void UsingItem(int kind)
	{
		itemMovies[kind - 1].movieClip.gotoAndPlay("Use");
	}
}
