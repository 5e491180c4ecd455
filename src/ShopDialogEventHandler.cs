/*
 * Runs the coin shop dialog: it plays a frame-counted slide-in and slide-out, handles touch-down,
 * touch-up and tap events on the dialog's buttons, starts store purchases and restores, and draws
 * the player's coin count with per-digit sprites. Start lifts the dialog parts 1200 units above
 * their layout positions and hides the halftone; Update then drives the opening timeline until
 * StartCloseEffect resets the shared frame counter and switches Update to the closing timeline.
 * That timeline reports to the ShopDialog callback at frame 15. _currentItemID is the shared busy
 * flag: a tap sets it when a purchase or restore begins, most other taps are ignored while it is
 * set, and Update polls PurchaseSupport each frame until a final status clears it and triggers the
 * matching report or alert. Every object is looked up by name with GameObject.Find at each use, so
 * the scene must contain those names.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class ShopDialogEventHandler : MonoBehaviour
{
	/// <summary>
	/// Receives OnNotifyBuyItem, OnNotifyShopDialogClose and OnNotifyCloseEffectIsFin. Only the
	/// frame-15 close step checks it for null; the close tap and the purchase-success path call it
	/// directly.
	/// </summary>
	public ShopDialog _callbackObject;

	/// <summary>
	/// Non-empty while a purchase or restore is in flight. It holds an ItemDataRepositories key
	/// (COIN or DELETE_BANNER), not the store product ID, so every coin pack reports the same key
	/// to OnNotifyBuyItem.
	/// </summary>
	private string _currentItemID;

	/// <summary>
	/// One counter serves both timelines. It counts up from 0 after Start during opening, and
	/// StartCloseEffect sets it back to 0 for closing.
	/// </summary>
	private int _currentFrame;

	/// <summary>
	/// Stays null when "shop_dialog_halftone" is not found, and every later use checks for that.
	/// </summary>
	private UI2DSprite _dialogBg;

	private GameObject _shopAnimation;

	/// <summary>
	/// The scroll view's position as captured in Start, before Start moves the view to y = 1150.
	/// </summary>
	private Vector3 _savedScrollPos;

	private GameObject _closeButton;

	/// <summary>
	/// Tint for a pressed button, 70% gray. Touch-up restores white.
	/// </summary>
	private Color _reverseColor = new Color(0.7f, 0.7f, 0.7f);

	/// <summary>
	/// price0 to price9 hold the sprite names for the digits 0 to 9, taken from
	/// FontManager.MainFontsName indices 0 to 9, and priceComma holds index 10. SetOnePrice reloads
	/// all of them on every call.
	/// </summary>
	private string price0;

	private string price1;

	private string price2;

	private string price3;

	private string price4;

	private string price5;

	private string price6;

	private string price7;

	private string price8;

	private string price9;

	private string priceComma;

	private GameObject itemDialog;

	/// <summary>
	/// Once true, Update runs only the closing branch. None of the code shown resets it to false.
	/// </summary>
	private bool _startCloseEffect;

	/// <summary>
	/// During opening this is the halftone alpha. It starts at 0 and gains 0.1 per frame, so it
	/// reaches 1 after 10 frames. StartCloseEffect sets it to 1.
	/// </summary>
	private float _currentScale;

	private void Start()
	{
		// The whole setup sits in a try with an empty catch. If any named object is missing, the
		// exception ends setup at that step and every later step is skipped with no error shown.
		try
		{
			GameObject target = GameObject.Find("shop_scroll_view");
			UIScrollView scrollView = target.GetComponent<UIScrollView>();
			this._savedScrollPos = target.transform.localPosition;
			Transform transform = target.transform;
			Vector3 localPosition = transform.localPosition;
			// Places the scroll content at y = 1150 and then has the scroll view recompute its
			// position. UpdateScrollViewAnimation later rewrites this position from frame 30
			// onward.
			localPosition.y = 1150f;
			transform.localPosition = localPosition;
			scrollView.ResetPosition();
			target = GameObject.Find("shop_dialog_halftone");
			if (target != null)
			{
				this._dialogBg = target.GetComponent<UI2DSprite>();
				// The halftone starts invisible, and the opening branch of Update raises its
				// alpha.
				this._dialogBg.alpha = 0f;
			}
			this._shopAnimation = GameObject.Find("ShopDialogAnimation");
			transform = this._shopAnimation.transform;
			localPosition = transform.localPosition;
			// Absolute y of 1200. UpdateShopAnimation lowers it by 150 on each of frames 8 to 15,
			// which is 8 × 150 = 1200.
			localPosition.y = 1200f;
			transform.localPosition = localPosition;
			AddScaleform addScaleform = this._shopAnimation.GetComponent<AddScaleform>();
			addScaleform.enabled = true;
			if (Application.loadedLevelName == "Shop")
			{
				addScaleform.SetRenderQueue(3000);
			}
			else
			{
				addScaleform.SetRenderQueue(3000);
			}
			this._closeButton = GameObject.Find("shop_dialog_close");
			transform = this._closeButton.transform;
			localPosition = transform.localPosition;
			transform.localPosition = localPosition;
			// Draws the current coin count into the d_coin sprites before they are lifted, so the
			// digits travel with the rest of the dialog.
			this.UpdateCoin();
			target = GameObject.Find("d_coin_1");
			transform = target.transform;
			localPosition = transform.localPosition;
			// Each coin digit and comma sprite, plus the kiyaku and restore buttons, is raised
			// 1200 above its layout position. The same 8 × 150 drop in UpdateShopAnimation brings
			// it back.
			localPosition.y += 1200f;
			transform.localPosition = localPosition;
			target = GameObject.Find("d_coin_10");
			transform = target.transform;
			localPosition = transform.localPosition;
			localPosition.y += 1200f;
			transform.localPosition = localPosition;
			target = GameObject.Find("d_coin_100");
			transform = target.transform;
			localPosition = transform.localPosition;
			localPosition.y += 1200f;
			transform.localPosition = localPosition;
			target = GameObject.Find("d_coin_1000");
			transform = target.transform;
			localPosition = transform.localPosition;
			localPosition.y += 1200f;
			transform.localPosition = localPosition;
			target = GameObject.Find("d_coin_10000");
			transform = target.transform;
			localPosition = transform.localPosition;
			localPosition.y += 1200f;
			transform.localPosition = localPosition;
			target = GameObject.Find("d_coin_100000");
			transform = target.transform;
			localPosition = transform.localPosition;
			localPosition.y += 1200f;
			transform.localPosition = localPosition;
			target = GameObject.Find("d_coin_1000000");
			transform = target.transform;
			localPosition = transform.localPosition;
			localPosition.y += 1200f;
			transform.localPosition = localPosition;
			target = GameObject.Find("d_coin_comma");
			transform = target.transform;
			localPosition = transform.localPosition;
			localPosition.y += 1200f;
			transform.localPosition = localPosition;
			target = GameObject.Find("d_coin_comma2");
			transform = target.transform;
			localPosition = transform.localPosition;
			localPosition.y += 1200f;
			transform.localPosition = localPosition;
			target = GameObject.Find("sprite_dialog_kiyaku");
			transform = target.transform;
			localPosition = transform.localPosition;
			localPosition.y += 1200f;
			transform.localPosition = localPosition;
			target = GameObject.Find("sprite_dialog_restore");
			transform = target.transform;
			localPosition = transform.localPosition;
			localPosition.y += 1200f;
			transform.localPosition = localPosition;
		}
		catch
		{
		}
	}

	/// <summary>
	/// Shows one character of a coin string on a single digit sprite. SetHaveCoin calls it once for
	/// each of the 9 character positions.
	/// </summary>
	public void SetOnePrice(UISprite sprite, string str)
	{
		this.price0 = FontManager.MainFontsName[0];
		this.price1 = FontManager.MainFontsName[1];
		this.price2 = FontManager.MainFontsName[2];
		this.price3 = FontManager.MainFontsName[3];
		this.price4 = FontManager.MainFontsName[4];
		this.price5 = FontManager.MainFontsName[5];
		this.price6 = FontManager.MainFontsName[6];
		this.price7 = FontManager.MainFontsName[7];
		this.price8 = FontManager.MainFontsName[8];
		this.price9 = FontManager.MainFontsName[9];
		this.priceComma = FontManager.MainFontsName[10];
		// Resets the sprite to opaque white first, so a sprite that an earlier space hid becomes
		// visible again when it gets a digit or comma.
		sprite.color = new Color(1f, 1f, 1f, 1f);
		if (str.Equals("0"))
		{
			sprite.spriteName = this.price0;
		}
		else if (str.Equals("1"))
		{
			sprite.spriteName = this.price1;
		}
		else if (str.Equals("2"))
		{
			sprite.spriteName = this.price2;
		}
		else if (str.Equals("3"))
		{
			sprite.spriteName = this.price3;
		}
		else if (str.Equals("4"))
		{
			sprite.spriteName = this.price4;
		}
		else if (str.Equals("5"))
		{
			sprite.spriteName = this.price5;
		}
		else if (str.Equals("6"))
		{
			sprite.spriteName = this.price6;
		}
		else if (str.Equals("7"))
		{
			sprite.spriteName = this.price7;
		}
		else if (str.Equals("8"))
		{
			sprite.spriteName = this.price8;
		}
		else if (str.Equals("9"))
		{
			sprite.spriteName = this.price9;
		}
		else if (str.Equals(","))
		{
			sprite.spriteName = this.priceComma;
		}
		else if (str.Equals(" "))
		{
			// A space hides the sprite by making it fully transparent and leaves its sprite name
			// unchanged. Any other character, such as the '-' of a negative count, also keeps the
			// old sprite name, but the sprite stays opaque.
			sprite.color = new Color(0f, 0f, 0f, 0f);
		}
	}

	public void OnTouchDownCoin100()
	{
		// Touch-down and touch-up for every purchase button follow one pattern: the pressed state
		// tints the button gray and plays the push sound, and the release state restores white and
		// plays the release sound.
		GameObject button = GameObject.Find("shop_dialog_button1");
		UI2DSprite buttonSprite = button.GetComponent<UI2DSprite>();
		buttonSprite.color = this._reverseColor;
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
	}

	public void OnTouchUpCoin100()
	{
		GameObject button = GameObject.Find("shop_dialog_button1");
		UI2DSprite buttonSprite = button.GetComponent<UI2DSprite>();
		buttonSprite.color = new Color(1f, 1f, 1f);
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNRELEASE);
	}

	public void OnTapCoin100()
	{
		// The support check comes before the busy check, so an unsupported store shows the alert
		// even while another request is pending.
		if (!PurchaseSupport.IsSupported())
		{
			SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(null, AlertDialog.ButtonType.OK, "Play ストアの設定が\n完了しておりませんので\n購入手続きを行えません。", 0);
		}
		else
		{
			// A request is already in flight, so the tap is dropped until Update clears
			// _currentItemID.
			if (this._currentItemID != null && this._currentItemID.Length > 0)
			{
				return;
			}
			PurchaseSupport.StartPurchase(PurchaseSupport._itemIDCoin100);
			// Set only after StartPurchase returns. From the next frame on, Update polls
			// PurchaseSupport.OnUpdate for the result.
			this._currentItemID = ItemDataRepositories.COIN;
		}
	}

	public void OnTouchDownCoin600()
	{
		GameObject button = GameObject.Find("shop_dialog_button2");
		UI2DSprite buttonSprite = button.GetComponent<UI2DSprite>();
		buttonSprite.color = this._reverseColor;
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
	}

	public void OnTouchUpCoin600()
	{
		GameObject button = GameObject.Find("shop_dialog_button2");
		UI2DSprite buttonSprite = button.GetComponent<UI2DSprite>();
		buttonSprite.color = new Color(1f, 1f, 1f);
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNRELEASE);
	}

	public void OnTapCoin600()
	{
		if (!PurchaseSupport.IsSupported())
		{
			SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(null, AlertDialog.ButtonType.OK, "Play ストアの設定が\n完了しておりませんので\n購入手続きを行えません。", 0);
		}
		else
		{
			if (this._currentItemID != null && this._currentItemID.Length > 0)
			{
				return;
			}
			// Same flow as OnTapCoin100, using this pack's product ID.
			PurchaseSupport.StartPurchase(PurchaseSupport._itemIDCoin600);
			this._currentItemID = ItemDataRepositories.COIN;
		}
	}

	public void OnTouchDownCoin1200()
	{
		GameObject button = GameObject.Find("shop_dialog_button3");
		UI2DSprite buttonSprite = button.GetComponent<UI2DSprite>();
		buttonSprite.color = this._reverseColor;
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
	}

	public void OnTouchUpCoin1200()
	{
		GameObject button = GameObject.Find("shop_dialog_button3");
		UI2DSprite buttonSprite = button.GetComponent<UI2DSprite>();
		buttonSprite.color = new Color(1f, 1f, 1f);
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNRELEASE);
	}

	public void OnTapCoin1200()
	{
		if (!PurchaseSupport.IsSupported())
		{
			SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(null, AlertDialog.ButtonType.OK, "Play ストアの設定が\n完了しておりませんので\n購入手続きを行えません。", 0);
		}
		else
		{
			if (this._currentItemID != null && this._currentItemID.Length > 0)
			{
				return;
			}
			PurchaseSupport.StartPurchase(PurchaseSupport._itemIDCoin1200);
			this._currentItemID = ItemDataRepositories.COIN;
		}
	}

	public void OnTouchDownCoin3000()
	{
		GameObject button = GameObject.Find("shop_dialog_button4");
		UI2DSprite buttonSprite = button.GetComponent<UI2DSprite>();
		buttonSprite.color = this._reverseColor;
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
	}

	public void OnTouchUpCoin3000()
	{
		GameObject button = GameObject.Find("shop_dialog_button4");
		UI2DSprite buttonSprite = button.GetComponent<UI2DSprite>();
		buttonSprite.color = new Color(1f, 1f, 1f);
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNRELEASE);
	}

	public void OnTapCoin3000()
	{
		if (!PurchaseSupport.IsSupported())
		{
			SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(null, AlertDialog.ButtonType.OK, "Play ストアの設定が\n完了しておりませんので\n購入手続きを行えません。", 0);
		}
		else
		{
			if (this._currentItemID != null && this._currentItemID.Length > 0)
			{
				return;
			}
			PurchaseSupport.StartPurchase(PurchaseSupport._itemIDCoin3000);
			this._currentItemID = ItemDataRepositories.COIN;
		}
	}

	public void OnTouchDownCoin6000()
	{
		GameObject button = GameObject.Find("shop_dialog_button5");
		UI2DSprite buttonSprite = button.GetComponent<UI2DSprite>();
		buttonSprite.color = this._reverseColor;
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
	}

	public void OnTouchUpCoin6000()
	{
		GameObject button = GameObject.Find("shop_dialog_button5");
		UI2DSprite buttonSprite = button.GetComponent<UI2DSprite>();
		buttonSprite.color = new Color(1f, 1f, 1f);
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNRELEASE);
	}

	public void OnTapCoin6000()
	{
		if (!PurchaseSupport.IsSupported())
		{
			SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(null, AlertDialog.ButtonType.OK, "Play ストアの設定が\n完了しておりませんので\n購入手続きを行えません。", 0);
		}
		else
		{
			if (this._currentItemID != null && this._currentItemID.Length > 0)
			{
				return;
			}
			// Same flow as OnTapCoin100, using the product ID field shown here.
			PurchaseSupport.StartPurchase(PurchaseSupport._itemIDCoin6500);
			this._currentItemID = ItemDataRepositories.COIN;
		}
	}

	public void OnTouchDownCoin8500()
	{
		GameObject button = GameObject.Find("shop_dialog_button6");
		UI2DSprite buttonSprite = button.GetComponent<UI2DSprite>();
		buttonSprite.color = this._reverseColor;
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
	}

	public void OnTouchUpCoin8500()
	{
		GameObject button = GameObject.Find("shop_dialog_button6");
		UI2DSprite buttonSprite = button.GetComponent<UI2DSprite>();
		buttonSprite.color = new Color(1f, 1f, 1f);
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNRELEASE);
	}

	public void OnTapCoin8500()
	{
		if (!PurchaseSupport.IsSupported())
		{
			SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(null, AlertDialog.ButtonType.OK, "Play ストアの設定が\n完了しておりませんので\n購入手続きを行えません。", 0);
		}
		else
		{
			if (this._currentItemID != null && this._currentItemID.Length > 0)
			{
				return;
			}
			PurchaseSupport.StartPurchase(PurchaseSupport._itemIDCoin8500);
			this._currentItemID = ItemDataRepositories.COIN;
		}
	}

	public void OnTouchDownCoinDelBanner()
	{
		GameObject button = GameObject.Find("shop_dialog_button7");
		UI2DSprite buttonSprite = button.GetComponent<UI2DSprite>();
		buttonSprite.color = this._reverseColor;
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
	}

	public void OnTouchUpCoinDelBanner()
	{
		GameObject button = GameObject.Find("shop_dialog_button7");
		UI2DSprite buttonSprite = button.GetComponent<UI2DSprite>();
		buttonSprite.color = new Color(1f, 1f, 1f);
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNRELEASE);
	}

	public void OnTapCoinDelBanner()
	{
		if (!PurchaseSupport.IsSupported())
		{
			SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(null, AlertDialog.ButtonType.OK, "Play ストアの設定が\n完了しておりませんので\n購入手続きを行えません。", 0);
		}
		else
		{
			if (this._currentItemID != null && this._currentItemID.Length > 0)
			{
				return;
			}
			PurchaseSupport.StartPurchase(PurchaseSupport._itemIDDeleteAd);
			// Uses the DELETE_BANNER key. After a Success, Update checks IsBoughtDeleteBanner and
			// greys out this button.
			this._currentItemID = ItemDataRepositories.DELETE_BANNER;
		}
	}

	public void OnTouchDownClose()
	{
		GameObject button = GameObject.Find("shop_dialog_close");
		// The close button animates through movie clip frames ("Over", "Out", "Click") instead of
		// being tinted.
		button.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Over");
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
	}

	public void OnTouchUpCoinClose()
	{
		GameObject button = GameObject.Find("shop_dialog_close");
		button.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Out");
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNRELEASE);
	}

	public void OnTapCoinClose()
	{
		// Closing is refused while a purchase is pending, so the dialog cannot start closing while
		// Update is still polling for a result.
		if (this._currentItemID != null && this._currentItemID.Length > 0)
		{
			return;
		}
		// The owner is told about the close first, then the Click frame plays, and then the close
		// timeline starts on the next Update.
		this._callbackObject.OnNotifyShopDialogClose();
		GameObject.Find("shop_dialog_close").GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Click");
		this.StartCloseEffect();
	}

	public void OnTouchDownKiyaku()
	{
		GameObject button = GameObject.Find("sprite_dialog_kiyaku");
		button.GetComponent<UniBtn>().OverAnim();
	}

	public void OnTouchUpKiyaku()
	{
		GameObject button = GameObject.Find("sprite_dialog_kiyaku");
		button.GetComponent<UniBtn>().OutAnim();
	}

	public void OnTapKiyaku()
	{
		// Blocked during a pending request like the other taps. When free, it opens a fixed page
		// in the plugin manager's web view.
		if (this._currentItemID != null && this._currentItemID.Length > 0)
		{
			return;
		}
		Singleton<PluginManager>.Instance.ShowWebView("http://terms.example/angel_kiyaku/index.html");
	}

	public void OnTouchDownRestore()
	{
		GameObject button = GameObject.Find("sprite_dialog_restore");
		button.GetComponent<UniBtn>().OverAnim();
	}

	public void OnTouchUpRestore()
	{
		GameObject button = GameObject.Find("sprite_dialog_restore");
		button.GetComponent<UniBtn>().OutAnim();
	}

	public void OnTapRestore()
	{
		if (!PurchaseSupport.IsSupported())
		{
			SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(null, AlertDialog.ButtonType.OK, "Play ストアの設定が\n完了しておりませんので\n購入手続きを行えません。", 0);
		}
		else
		{
			if (this._currentItemID != null && this._currentItemID.Length > 0)
			{
				return;
			}
			// Only asks for confirmation. The restore itself starts in CallbackAlertDialog after
			// the dialog closes.
			SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialogFlexible(new AlertDialog.AlertDialogCallback(this.CallbackAlertDialog), AlertDialog.ButtonType.YES_NO, "購入状況を復元しますか？\n\nバナー広告消去の購入履歴を\n確認し購入済みの場合は無料で\n再購入できます。\n\n＊復元は通信状態の良い場所で実行して下さい。\nアイテムデータが破損\nする恐れがあります。", 600, string.Empty);
		}
	}

	/// <summary>
	/// Callback for the restore confirmation. It returns true while the dialog is closing and when
	/// it closed with button index 0 or 1. Index 1 starts the restore. Any other status or index
	/// returns false.
	/// </summary>
	public bool CallbackAlertDialog(AlertDialog.CurrentStatus sts, int buttonIndex)
	{
		if (sts == AlertDialog.CurrentStatus.BEFORE_CLOSING)
		{
			return true;
		}
		if (sts == AlertDialog.CurrentStatus.CLOSED)
		{
			if (buttonIndex == 0)
			{
				return true;
			}
			if (buttonIndex == 1)
			{
				Debug.LogError("PurchaseSupport.StartRestore()");
				PurchaseSupport.StartRestore();
				// Setting the DELETE_BANNER key makes Update poll the restore and report
				// RestoreSuccess, RestoreNone or RestoreFailure.
				this._currentItemID = ItemDataRepositories.DELETE_BANNER;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Tints the two ad-removal labels with an NGUI color tag, black or gray. Passing false also
	/// disables the button's collider so it can no longer be tapped. Each call replaces the tag of
	/// the existing text.
	/// </summary>
	public void EnableDeleteBanner(bool isEnable)
	{
		if (isEnable)
		{
			GameObject target = GameObject.Find("shop_dialog_label7_1");
			UILabel label = target.GetComponent<UILabel>();
			label.text = "[000000]" + NGUIText.StripSymbols(label.text);
			target = GameObject.Find("shop_dialog_label7_2");
			label = target.GetComponent<UILabel>();
			label.text = "[000000]" + NGUIText.StripSymbols(label.text);
		}
		else
		{
			GameObject target = GameObject.Find("shop_dialog_label7_1");
			UILabel label = target.GetComponent<UILabel>();
			// Passing true only recolors the labels and leaves the button's collider as it is.
			label.text = "[afafaf]" + NGUIText.StripSymbols(label.text);
			target = GameObject.Find("shop_dialog_label7_2");
			label = target.GetComponent<UILabel>();
			label.text = "[afafaf]" + NGUIText.StripSymbols(label.text);
			target = GameObject.Find("shop_dialog_button7");
			Collider buttonCollider = target.GetComponent<Collider>();
			buttonCollider.enabled = false;
		}
	}

	public void StartOpenEffect()
	{
	}

	/// <summary>
	/// Switches Update to the closing timeline on its next call. The frame counter restarts at 0,
	/// and _currentScale is set to 1.
	/// </summary>
	public void StartCloseEffect()
	{
		this._currentScale = 1f;
		this._currentFrame = 0;
		this._startCloseEffect = true;
	}

	/// <summary>
	/// Opening timeline for the shop animation. Frame 4 calls Idling, frames 8 to 15 drop the parts
	/// 150 per frame while calling Falling, frame 16 calls Landing, and nothing happens after frame
	/// 16.
	/// </summary>
	private void UpdateShopAnimation()
	{
		if (this._currentFrame <= 16)
		{
			if (this._currentFrame == 16)
			{
				CoinDialog.instance.Landing();
			}
			else if (this._currentFrame >= 8)
			{
				// This block runs 8 times, frames 8 to 15, undoing the +1200 lift from Start.
				Transform transform = this._shopAnimation.transform;
				Vector3 localPosition = transform.localPosition;
				localPosition.y -= 150f;
				transform.localPosition = localPosition;
				CoinDialog.instance.Falling();
				GameObject target = GameObject.Find("d_coin_1");
				transform = target.transform;
				localPosition = transform.localPosition;
				localPosition.y -= 150f;
				transform.localPosition = localPosition;
				target = GameObject.Find("d_coin_10");
				transform = target.transform;
				localPosition = transform.localPosition;
				localPosition.y -= 150f;
				transform.localPosition = localPosition;
				target = GameObject.Find("d_coin_100");
				transform = target.transform;
				localPosition = transform.localPosition;
				localPosition.y -= 150f;
				transform.localPosition = localPosition;
				target = GameObject.Find("d_coin_1000");
				transform = target.transform;
				localPosition = transform.localPosition;
				localPosition.y -= 150f;
				transform.localPosition = localPosition;
				target = GameObject.Find("d_coin_10000");
				transform = target.transform;
				localPosition = transform.localPosition;
				localPosition.y -= 150f;
				transform.localPosition = localPosition;
				target = GameObject.Find("d_coin_100000");
				transform = target.transform;
				localPosition = transform.localPosition;
				localPosition.y -= 150f;
				transform.localPosition = localPosition;
				target = GameObject.Find("d_coin_1000000");
				transform = target.transform;
				localPosition = transform.localPosition;
				localPosition.y -= 150f;
				transform.localPosition = localPosition;
				target = GameObject.Find("d_coin_comma");
				transform = target.transform;
				localPosition = transform.localPosition;
				localPosition.y -= 150f;
				transform.localPosition = localPosition;
				target = GameObject.Find("d_coin_comma2");
				transform = target.transform;
				localPosition = transform.localPosition;
				localPosition.y -= 150f;
				transform.localPosition = localPosition;
				target = GameObject.Find("sprite_dialog_kiyaku");
				transform = target.transform;
				localPosition = transform.localPosition;
				localPosition.y -= 150f;
				transform.localPosition = localPosition;
				target = GameObject.Find("sprite_dialog_restore");
				transform = target.transform;
				localPosition = transform.localPosition;
				localPosition.y -= 150f;
				transform.localPosition = localPosition;
				// The close button is also lowered 150 per frame here, even though Start did not
				// lift it.
				target = GameObject.Find("shop_dialog_close");
				transform = target.transform;
				localPosition = transform.localPosition;
				localPosition.y -= 150f;
				transform.localPosition = localPosition;
			}
			else if (this._currentFrame == 4)
			{
				CoinDialog.instance.Idling();
			}
		}
	}

	/// <summary>
	/// On frames 30 to 34 the close button moves down 100 per frame, 500 in total.
	/// </summary>
	private void UpdateCloseButtonAnimation()
	{
		if (this._currentFrame < 35)
		{
			if (this._currentFrame >= 30)
			{
				Transform transform = this._closeButton.transform;
				Vector3 localPosition = transform.localPosition;
				localPosition.y -= 100f;
				transform.localPosition = localPosition;
			}
		}
	}

	private void UpdateCoin()
	{
		// Reads the COIN count from ItemDataRepositories and draws it on the sprites named with
		// the "d_coin" prefix.
		this.SetHaveCoin("d_coin", Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.COIN));
	}

	private void UpdateCoinAnimation()
	{
	}

	/// <summary>
	/// Scroll view slide-in. Frame 30 sets the clip offset y to -880. Frames 31 to 49 raise it 40
	/// per frame, reaching -120 at frame 49. Frames 50 to 53 do nothing. Frames 54, 55 and 56 set
	/// it to -130, -156 and -176. Nothing changes after frame 56.
	/// </summary>
	private void UpdateScrollViewAnimation()
	{
		if (this._currentFrame <= 56)
		{
			if (this._currentFrame == 56)
			{
				GameObject scrollViewObject = GameObject.Find("shop_scroll_view");
				Vector3 clipOffset = scrollViewObject.transform.localPosition;
				Vector3 position = clipOffset;
				UIScrollView scrollView = scrollViewObject.GetComponent<UIScrollView>();
				UIPanel panel = scrollView.GetComponent<UIPanel>();
				clipOffset.y = -176f;
				panel.clipOffset = clipOffset;
				// The position y is set to -clipOffset.y - 20, so position plus clip offset stays
				// at -20. The clip window holds still while the content moves. At frame 56 the
				// position y is 176 - 20 = 156.
				position.y = -clipOffset.y - 20f;
				scrollViewObject.transform.localPosition = position;
			}
			else if (this._currentFrame == 55)
			{
				GameObject scrollViewObject = GameObject.Find("shop_scroll_view");
				Vector3 clipOffset = scrollViewObject.transform.localPosition;
				Vector3 position = clipOffset;
				UIScrollView scrollView = scrollViewObject.GetComponent<UIScrollView>();
				UIPanel panel = scrollView.GetComponent<UIPanel>();
				clipOffset.y = -156f;
				panel.clipOffset = clipOffset;
				position.y = -clipOffset.y - 20f;
				scrollViewObject.transform.localPosition = position;
			}
			else if (this._currentFrame == 54)
			{
				GameObject scrollViewObject = GameObject.Find("shop_scroll_view");
				Vector3 clipOffset = scrollViewObject.transform.localPosition;
				Vector3 position = clipOffset;
				UIScrollView scrollView = scrollViewObject.GetComponent<UIScrollView>();
				UIPanel panel = scrollView.GetComponent<UIPanel>();
				clipOffset.y = -130f;
				panel.clipOffset = clipOffset;
				position.y = -clipOffset.y - 20f;
				scrollViewObject.transform.localPosition = position;
			}
			else if (this._currentFrame <= 49)
			{
				if (this._currentFrame > 30)
				{
					GameObject scrollViewObject = GameObject.Find("shop_scroll_view");
					Vector3 clipOffset = scrollViewObject.transform.localPosition;
					Vector3 position = clipOffset;
					UIScrollView scrollView = scrollViewObject.GetComponent<UIScrollView>();
					UIPanel panel = scrollView.GetComponent<UIPanel>();
					// Example: at frame 40 this gives -(880 - 10 × 40) = -480, so the position y
					// becomes 460.
					clipOffset.y = -(880 - (this._currentFrame - 30) * 40);
					panel.clipOffset = clipOffset;
					position.y = -clipOffset.y - 20f;
					scrollViewObject.transform.localPosition = position;
				}
				else if (this._currentFrame == 30)
				{
					GameObject scrollViewObject = GameObject.Find("shop_scroll_view");
					Vector3 clipOffset = scrollViewObject.transform.localPosition;
					Vector3 position = clipOffset;
					UIScrollView scrollView = scrollViewObject.GetComponent<UIScrollView>();
					UIPanel panel = scrollView.GetComponent<UIPanel>();
					clipOffset.y = -880f;
					panel.clipOffset = clipOffset;
					position.y = -clipOffset.y - 20f;
					scrollViewObject.transform.localPosition = position;
				}
			}
		}
	}

	/// <summary>
	/// Builds a 9-character string and hands each character to one sprite. Index 0 goes to
	/// _1000000, index 1 to _comma2, indices 2 to 4 to _100000, _10000 and _1000, index 5 to
	/// _comma, and indices 6 to 8 to _100, _10 and _1.
	/// </summary>
	public void SetHaveCoin(string prefix, int coinCount)
	{
		string text;
		if (coinCount < 1000)
		{
			// Right-aligned to 9 characters, so both comma slots get spaces and are hidden. For
			// example, 42 becomes seven spaces followed by "42".
			text = string.Format("{0,9}", coinCount);
		}
		else if (coinCount < 1000000)
		{
			// Two spaces, the thousands padded to 3 characters, a comma, then 3 zero-padded units.
			// For example, 12345 becomes "   12,345" and 1005 becomes "    1,005".
			text = "  " + string.Format("{0,3}", coinCount / 1000) + "," + string.Format("{0:000}", coinCount % 1000);
		}
		else
		{
			if (coinCount > 9999999)
			{
				// Capping at 9999999 keeps the millions part to a single digit, so the string
				// stays 9 characters long.
				coinCount = 9999999;
			}
			// Example: 1234567 splits into 1, 234 and 567, giving "1,234,567".
			int millions = coinCount / 1000000;
			int remainder = coinCount % 1000000;
			int thousands = remainder / 1000;
			int units = remainder - thousands * 1000;
			text = string.Concat(new object[]
			{
				millions,
				",",
				string.Format("{0:000}", thousands),
				",",
				string.Format("{0:000}", units)
			});
		}
		GameObject obj1000000 = GameObject.Find(prefix + "_1000000");
		UISprite sprite1000000 = obj1000000.GetComponent<UISprite>();
		this.SetOnePrice(sprite1000000, text.Substring(0, 1));
		GameObject objComma2 = GameObject.Find(prefix + "_comma2");
		UISprite spriteComma2 = objComma2.GetComponent<UISprite>();
		this.SetOnePrice(spriteComma2, text.Substring(1, 1));
		GameObject obj100000 = GameObject.Find(prefix + "_100000");
		UISprite sprite100000 = obj100000.GetComponent<UISprite>();
		this.SetOnePrice(sprite100000, text.Substring(2, 1));
		GameObject obj10000 = GameObject.Find(prefix + "_10000");
		UISprite sprite10000 = obj10000.GetComponent<UISprite>();
		this.SetOnePrice(sprite10000, text.Substring(3, 1));
		GameObject obj1000 = GameObject.Find(prefix + "_1000");
		UISprite sprite1000 = obj1000.GetComponent<UISprite>();
		this.SetOnePrice(sprite1000, text.Substring(4, 1));
		GameObject objComma = GameObject.Find(prefix + "_comma");
		UISprite spriteComma = objComma.GetComponent<UISprite>();
		this.SetOnePrice(spriteComma, text.Substring(5, 1));
		GameObject obj100 = GameObject.Find(prefix + "_100");
		UISprite sprite100 = obj100.GetComponent<UISprite>();
		this.SetOnePrice(sprite100, text.Substring(6, 1));
		GameObject obj10 = GameObject.Find(prefix + "_10");
		UISprite sprite10 = obj10.GetComponent<UISprite>();
		this.SetOnePrice(sprite10, text.Substring(7, 1));
		GameObject obj1 = GameObject.Find(prefix + "_1");
		UISprite sprite1 = obj1.GetComponent<UISprite>();
		this.SetOnePrice(sprite1, text.Substring(8, 1));
	}

	/// <summary>
	/// Lowers the halftone alpha by 0.1, applied after Update has set it to 0 on the same frame.
	/// </summary>
	private void UpdateHalftoneForEnd()
	{
		if (this._dialogBg != null)
		{
			this._dialogBg.alpha -= 0.1f;
		}
	}

	/// <summary>
	/// During closing frames 0 to 4 the close button rises 100 per frame, 500 in total.
	/// </summary>
	private void UpdateCloseButtonForEnd()
	{
		if (this._currentFrame < 5)
		{
			Transform transform = this._closeButton.transform;
			Vector3 localPosition = transform.localPosition;
			localPosition.y += 100f;
			transform.localPosition = localPosition;
		}
	}

	/// <summary>
	/// During closing frames 5 to 14 the animation, scroll view, coin sprites and the kiyaku and
	/// restore buttons fall 150 per frame, 10 × 150 = 1500 in total.
	/// </summary>
	private void UpdateOptionAnimationForEnd()
	{
		if (this._currentFrame >= 5)
		{
			Transform transform = this._shopAnimation.transform;
			Vector3 localPosition = transform.localPosition;
			localPosition.y -= 150f;
			transform.localPosition = localPosition;
			GameObject target = GameObject.Find("shop_scroll_view");
			transform = target.transform;
			localPosition = transform.localPosition;
			localPosition.y -= 150f;
			transform.localPosition = localPosition;
			target = GameObject.Find("d_coin_1");
			transform = target.transform;
			localPosition = transform.localPosition;
			localPosition.y -= 150f;
			transform.localPosition = localPosition;
			target = GameObject.Find("d_coin_10");
			transform = target.transform;
			localPosition = transform.localPosition;
			localPosition.y -= 150f;
			transform.localPosition = localPosition;
			target = GameObject.Find("d_coin_100");
			transform = target.transform;
			localPosition = transform.localPosition;
			localPosition.y -= 150f;
			transform.localPosition = localPosition;
			target = GameObject.Find("d_coin_1000");
			transform = target.transform;
			localPosition = transform.localPosition;
			localPosition.y -= 150f;
			transform.localPosition = localPosition;
			target = GameObject.Find("d_coin_10000");
			transform = target.transform;
			localPosition = transform.localPosition;
			localPosition.y -= 150f;
			transform.localPosition = localPosition;
			target = GameObject.Find("d_coin_100000");
			transform = target.transform;
			localPosition = transform.localPosition;
			localPosition.y -= 150f;
			transform.localPosition = localPosition;
			target = GameObject.Find("d_coin_1000000");
			transform = target.transform;
			localPosition = transform.localPosition;
			localPosition.y -= 150f;
			transform.localPosition = localPosition;
			target = GameObject.Find("d_coin_comma");
			transform = target.transform;
			localPosition = transform.localPosition;
			localPosition.y -= 150f;
			transform.localPosition = localPosition;
			target = GameObject.Find("d_coin_comma2");
			transform = target.transform;
			localPosition = transform.localPosition;
			localPosition.y -= 150f;
			transform.localPosition = localPosition;
			target = GameObject.Find("sprite_dialog_kiyaku");
			transform = target.transform;
			localPosition = transform.localPosition;
			localPosition.y -= 150f;
			transform.localPosition = localPosition;
			target = GameObject.Find("sprite_dialog_restore");
			transform = target.transform;
			localPosition = transform.localPosition;
			localPosition.y -= 150f;
			transform.localPosition = localPosition;
		}
	}

	/// <summary>
	/// Each frame, Update first polls any pending store request, then advances either the closing
	/// or the opening timeline, chosen by _startCloseEffect.
	/// </summary>
	public void Update()
	{
		if (this._currentItemID != null && this._currentItemID.Length > 0)
		{
			// Each status handled below clears _currentItemID. A status not handled here leaves it
			// set, so polling continues on the next frame.
			PurchaseSupport.Status status = PurchaseSupport.OnUpdate();
			if (status == PurchaseSupport.Status.Success && this._currentItemID.Length > 0)
			{
				// The owner is told before the coins are redrawn. The banner button is greyed only
				// if the repository now reports the ad removal as bought.
				this._callbackObject.OnNotifyBuyItem(this._currentItemID);
				this._currentItemID = string.Empty;
				this.UpdateCoin();
				if (Singleton<ItemDataRepositories>.Instance.IsBoughtDeleteBanner())
				{
					this.EnableDeleteBanner(false);
				}
			}
			else if (status == PurchaseSupport.Status.Cancel && this._currentItemID.Length > 0)
			{
				this._currentItemID = string.Empty;
			}
			else if (status == PurchaseSupport.Status.AlreadyOwned && this._currentItemID.Length > 0)
			{
				// Shows an alert, clears the request, and greys the banner button if the
				// repository reports it as bought.
				SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(null, AlertDialog.ButtonType.OK, "広告除去は既に購入済みです。復元しました。", 0);
				this._currentItemID = string.Empty;
				if (Singleton<ItemDataRepositories>.Instance.IsBoughtDeleteBanner())
				{
					this.EnableDeleteBanner(false);
				}
			}
			else if (status == PurchaseSupport.Status.Failure && this._currentItemID.Length > 0)
			{
				SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(null, AlertDialog.ButtonType.OK, "購入に失敗しました", 0);
				this._currentItemID = string.Empty;
			}
			else if (status == PurchaseSupport.Status.RestoreSuccess && this._currentItemID.Length > 0)
			{
				SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(null, AlertDialog.ButtonType.OK, "広告除去を復元しました。", 0);
				this._currentItemID = string.Empty;
			}
			else if (status == PurchaseSupport.Status.RestoreNone && this._currentItemID.Length > 0)
			{
				SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(null, AlertDialog.ButtonType.OK, "広告除去の購入を確認できませんでした。", 0);
				this._currentItemID = string.Empty;
			}
			else if (status == PurchaseSupport.Status.RestoreFailure && this._currentItemID.Length > 0)
			{
				SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(null, AlertDialog.ButtonType.OK, "広告除去の復元に失敗しました。", 0);
				this._currentItemID = string.Empty;
			}
		}
		if (this._startCloseEffect)
		{
			// After frame 15 the closing branch returns before incrementing, so the counter stays
			// at 16 and closing does nothing more.
			if (this._currentFrame > 15)
			{
				return;
			}
			// End of closing. In the "Pazzle" and "Pazzle_Boss" scenes it re-enables the item
			// dialog's backdrop sprite when that sprite exists, hides the halftone, and tells the
			// owner the close effect has finished.
			if (this._currentFrame == 15)
			{
				if (Application.loadedLevelName == "Pazzle" || Application.loadedLevelName == "Pazzle_Boss")
				{
					if (GameObject.Find("ItemDialog(Clone)/Camera/DialogBack/Sprite") != null)
					{
						GameObject.Find("ItemDialog(Clone)/Camera/DialogBack/Sprite").GetComponent<UI2DSprite>().enabled = true;
					}
				}
				if (this._dialogBg != null)
				{
					this._dialogBg.alpha = 0f;
				}
				if (this._callbackObject != null)
				{
					this._callbackObject.OnNotifyCloseEffectIsFin();
				}
			}
			else
			{
				// Closing frames 0 to 14 zero the halftone alpha and then run the close-button
				// rise (frames 0 to 4) and the parts' fall (frames 5 to 14).
				if (this._dialogBg != null)
				{
					this._dialogBg.alpha = 0f;
				}
				this.UpdateHalftoneForEnd();
				this.UpdateCloseButtonForEnd();
				this.UpdateOptionAnimationForEnd();
			}
			this._currentFrame++;
		}
		else
		{
			// Opening runs every sub-animation on every frame, and each one acts only inside its
			// own frame window. The counter keeps growing past the last window, frame 56.
			this.UpdateShopAnimation();
			this.UpdateCoinAnimation();
			this.UpdateScrollViewAnimation();
			this.UpdateCloseButtonAnimation();
			this._currentScale += 0.1f;
			// The halftone color is set every opening frame. Its alpha is _currentScale, which
			// passes 1 after frame 10 and keeps rising.
			Color c = new Color(1f, 1f, 1f, this._currentScale);
			if (this._dialogBg != null)
			{
				this._dialogBg.color = c;
			}
			this._currentFrame++;
		}
	}
}
