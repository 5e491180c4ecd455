/*
 * Wraps the IabService purchase flow in static calls. StartPurchase or StartRestore records the
 * product id and starts the flow. OnUpdate, called each frame, advances the flow and turns its
 * result into a Status. Successful, already-owned and restored results grant items through
 * ItemDataRepositories.
 */
using User.Iab;

/// <summary>
/// アプリ内課金の窓口。IabService の購入フローを動かし、結果に応じてコインや広告除去を付与する。
/// ショップダイアログから使う。
/// </summary>
public class PurchaseSupport : IabService
{
	// 商品ID（プロダクトID）
	public static string _itemIDCoin100 = "coin100";
	public static string _itemIDCoin600 = "coin600";
	public static string _itemIDCoin1200 = "coin1200";
	public static string _itemIDCoin3000 = "coin3000";
	public static string _itemIDCoin6500 = "coin6500";
	public static string _itemIDCoin8500 = "coin8500";
	public static string _itemIDDeleteAd = "delete_banner";

	public enum Status {
		// 何もしていない、または処理中
		None,
		Success,
		Cancel,
		AlreadyOwned,
		Failure,
		RestoreSuccess,
		RestoreNone,
		RestoreFailure
	}

	// 購入中の商品ID
	private static string _productId;

	/// <summary>
	/// 初めて使われたときに課金サービスを初期化し、セットアップ（所持商品の取得まで）を始める
	/// </summary>
	static PurchaseSupport()
	{
		// The static constructor runs once, before the class is first used, so setup starts
		// without an explicit call.
		Init();
		StartSetup();
	}

	/// <summary>
	/// 購入できる状態か
	/// </summary>
	public static bool IsSupported()
	{
		return GetIabSupported();
	}

	/// <summary>
	/// 購入開始。コインは消費型、広告除去は非消費型
	/// </summary>
	public static void StartPurchase(string productId)
	{
		_productId = productId;
		// The flag is true for every id except the ad-removal one, so coin packs are sent as
		// consumable.
		SetProductId(productId, productId != _itemIDDeleteAd);
		SetState(IAB_STATE.SETUPSTART);
	}

	/// <summary>
	/// 広告除去の購入を復元する
	/// </summary>
	public static void StartRestore()
	{
		// Restore only concerns the ad-removal product, so it is set as non-consumable before
		// verifying.
		_productId = _itemIDDeleteAd;
		SetProductId(_itemIDDeleteAd, false);
		Verify();
	}

	/// <summary>
	/// 毎フレーム呼ぶ。購入フローを進め、結果が出たら商品を付与して返す
	/// </summary>
	public static Status OnUpdate()
	{
		IabUpdate();
		IAP_RESULT result = GetResult();
		// Clearing right after reading keeps one result from being handled and granted again on
		// later frames.
		ClearResult();
		switch (result) {
		case IAP_RESULT.IAP_RESULT_OK:
			AddProduct(_productId);
			return Status.Success;
		case IAP_RESULT.IAP_RESULT_CANCEL:
			return Status.Cancel;
		case IAP_RESULT.IAP_RESULT_ALREADY_OWNED:
			// 非消費型（広告除去）だけがここに来る
			AddProduct(_productId);
			return Status.AlreadyOwned;
		case IAP_RESULT.IAP_RESULT_ERROR:
			return Status.Failure;
		case IAP_RESULT.IAP_RESULT_VERIFY_EXIST:
			AddProduct(_itemIDDeleteAd);
			return Status.RestoreSuccess;
		case IAP_RESULT.IAP_RESULT_VERIFY_NONE:
			return Status.RestoreNone;
		case IAP_RESULT.IAP_RESULT_VERIFY_ERROR:
			return Status.RestoreFailure;
		}
		// Returned while the flow is still running or no result is ready yet.
		return Status.None;
	}

	// 商品の中身（コインの枚数、または広告除去）を付与する
	private static void AddProduct(string productId)
	{
		ItemDataRepositories items = Singleton<ItemDataRepositories>.Instance;
		// An id matching none of the constants grants nothing.
		if (productId == _itemIDDeleteAd) {
			items.AddItem(ItemDataRepositories.DELETE_BANNER);
		} else if (productId == _itemIDCoin100) {
			items.AddItems(ItemDataRepositories.COIN, 100);
		} else if (productId == _itemIDCoin600) {
			items.AddItems(ItemDataRepositories.COIN, 600);
		} else if (productId == _itemIDCoin1200) {
			items.AddItems(ItemDataRepositories.COIN, 1200);
		} else if (productId == _itemIDCoin3000) {
			items.AddItems(ItemDataRepositories.COIN, 3000);
		} else if (productId == _itemIDCoin6500) {
			items.AddItems(ItemDataRepositories.COIN, 6500);
		} else if (productId == _itemIDCoin8500) {
			items.AddItems(ItemDataRepositories.COIN, 8500);
		}
	}
}
