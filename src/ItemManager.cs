using UnityEngine;

/// <summary>
/// Item シーンのコントローラー。ゆるコインの残高を数字スプライトで出し、アイテム購入ダイアログを
/// Item モード（持っている道具7種と所持数）で開く。
/// It is reached as SingletonMonoBehaviour&lt;ItemManager&gt;.Instance, which only looks it up in
/// the scene; it is no SingletonMonoBehaviour itself, so it does not live on after the scene.
/// </summary>
public class ItemManager : MonoBehaviour {

	// アイテム購入ダイアログのプレハブ
	[SerializeField]
	private GameObject itemObject;

	void Start () {
		SetHaveCoin("coin", Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.COIN));

		GameObject obj = (GameObject)Instantiate(itemObject);
		ItemBuyDialog itembuy = obj.GetComponent<ItemBuyDialog>();
		// 先頭（ターンの実）のページから開く
		itembuy.ItemWindow(0, ItemBuyDialog.BackAnimetionType.Item);
	}

	/// <summary>
	/// 1文字分のスプライトを数字にする。" " は透明にして消す。
	/// </summary>
	private void SetOnePrice(UISprite sprite, string str) {
		sprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		if (str.Equals(" ")) {
			sprite.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
		}
		else if (str.Equals(",")) {
			sprite.spriteName = FontManager.MainFontsName[10];
		}
		else {
			sprite.spriteName = FontManager.MainFontsName[int.Parse(str)];
		}
	}

	/// <summary>
	/// 所持コインを9つの枠 "M,HHH,ddd" に右詰めで出す（Shop.SetHaveCoin と同じ並び）。
	/// 9999999 を超える分は 9999999 と出す。
	/// </summary>
	public void SetHaveCoin(string prefix, int coinCount) {
		if (coinCount > 9999999) {
			coinCount = 9999999;
		}
		string value;
		if (coinCount < 1000) {
			value = string.Format("{0,9}", coinCount);
		}
		else if (coinCount < 1000000) {
			value = "  " + string.Format("{0,3}", coinCount / 1000) + "," + string.Format("{0:000}", coinCount % 1000);
		}
		else {
			value = (coinCount / 1000000) + "," + string.Format("{0:000}", coinCount / 1000 % 1000) + "," + string.Format("{0:000}", coinCount % 1000);
		}

		string[] spots = { "_1000000", "_comma2", "_100000", "_10000", "_1000", "_comma", "_100", "_10", "_1" };
		for (int i = 0; i < spots.Length; i++) {
			SetOnePrice(GameObject.Find(prefix + spots[i]).GetComponent<UISprite>(), value.Substring(i, 1));
		}
	}
}
