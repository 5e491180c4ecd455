/*
 * Runs the dialog shown when a puzzle stage fails. PrepareDialog stores the stage type, IDs,
 * callbacks and manager, then SetFailureValue moves the enemy, HP gauge, quest gauge and face
 * animation from the puzzle scene into the dialog, copies the score, and builds digit sprites for
 * the owned item count before ShowDialog starts the phases. The use-item and retry buttons set
 * isUseItemSelected and close the dialog, and Update at ShowAfter acts on that flag. With the flag
 * set, it uses the item or reopens an exchange prompt; otherwise it restores objects, takes a
 * life, and opens Retry or calls onChangeMap. The AlertDialog callbacks handle trading coins for
 * an item and opening the shop.
 */
using UnityEngine;
using pumpkin.display;
using System;
using System.Collections.Generic;

/// <summary>
/// Failureクラス.
/// </summary>
public class Failure : DialogBase
{
	/// <summary>
	/// リトライダイアログ.
	/// </summary>
	[SerializeField]
	private GameObject retryDialogPrefab;

	[SerializeField]
	private GameObject copyQuestPrefab;

	/// <summary>
	/// Holds the enemy only when the level is not "Pazzle_Boss"; Update restores it through this
	/// field in the "Pazzle" level.
	/// </summary>
	private GameObject hanaObject;
	/// <summary>
	/// Digit sprites for the owned item count, with index 0 as the rightmost digit; CreateFont
	/// fills it and UpdateFont reuses its entries.
	/// </summary>
	private List<GameObject> numlist;
	private StageData.StageType stageType;
	/// <summary>
	/// Supplied by the caller: onUseItem receives cacheUseItemID, and onChangeMap and onRetry are
	/// handed to the Retry dialog or, with no lives left, onChangeMap is invoked directly.
	/// </summary>
	private System.Action<int> onUseItem;
	private System.Action onChangeMap;
	private System.Action onRetry;
	/// <summary>
	/// Set by UseItem or RetryDialog just before closing, and read once at ShowAfter to choose
	/// between the use-item path and the defeat path.
	/// </summary>
	private bool isUseItemSelected;
	private int cacheYurushitoID;
	private int cacheUseItemID;
	private PazzleManager pazzleManager;
	/// <summary>
	/// Enemy scale and local position captured before it is reparented into the dialog, so Update
	/// can put it back under BattleEnemyObject exactly as it was.
	/// </summary>
	private Vector3 BeforeScale;
	private Vector3 BeforePos;
	/// <summary>
	/// Quest gauge parent, position and layer from before the move; the use-item path in Update
	/// writes them back.
	/// </summary>
	private Transform questGaugeParent;
	private Vector3 questGaugePos;
	private int questGaugeLayer;

	/// <summary>
	/// Prepares the dialog.
	/// </summary>
	public void PrepareDialog(StageData.StageType stageType, int yurushitoID, int useItemID
		, System.Action<int> onUseItemCallback, System.Action onChangeMapCallback, System.Action onRetryCallback, PazzleManager manager)
	{
		// All fields are assigned before SetFailureValue, which reads stageType and pazzleManager.
		this.stageType = stageType;
		this.cacheYurushitoID = yurushitoID;
		this.cacheUseItemID = useItemID;
		this.onUseItem = onUseItemCallback;
		this.onChangeMap = onChangeMapCallback;
		this.onRetry = onRetryCallback;
		this.pazzleManager = manager;

		// The dialog contents are built before ShowDialog starts the DialogBase phases.
		SetFailureValue();

		ShowDialog();
	}

	#region AlertDialog
	/// <summary>
	/// Accepts every status and button; used for the OK notice after a successful coin exchange.
	/// </summary>
	public bool StopCallback(AlertDialog.CurrentStatus sts, int buttonIndex)
	{
		return true;
	}

	public bool ShopCallback(AlertDialog.CurrentStatus sts, int buttonIndex)
	{
		// Until the alert reaches IN_CLOSING, nothing is done and true is returned.
		if(sts != AlertDialog.CurrentStatus.IN_CLOSING)
		{
			return true;
		}
		// Button 0 is Cancel and button 1 is Yes; any other index returns false.
		if(buttonIndex == 0)//Cancel
		{
			return true;
		}
		if(buttonIndex == 1)//Yes
		{
			// 作成した失敗ダイアログを親にしてショップを表示
			SingletonMonoBehaviour<ShopDialog>.Instance.OpenDialog(base.gameObject);
			return true;
		}
		return false;
	}

	// ゆるコインショップからの通知（ShopDialog が SendMessage で送る）
	public void OnNotifyBuyItem(string itemName)
	{
	}

	public void OnNotifyShopDialogClose()
	{
	}

	public void OnNotifyCloseEffectIsFin()
	{
	}

	/// <summary>
	/// アラートダイアログのコールバック
	/// </summary>
	/// <returns><c>true</c>, if alert dialog was callbacked, <c>false</c> otherwise.</returns>
	/// <param name="sts">Sts.</param>
	/// <param name="buttonIndex">Button index.</param>
	public bool CallbackAlertDialog(AlertDialog.CurrentStatus sts, int buttonIndex)
	{
		// はい
		if (buttonIndex == 1) 
		{
			// 失敗ダイアログのアイテム使用ボタンのボタンに、押したらアイテムを使用する処理を登録
			GameObject item = GameObject.Find("FailureDialog(Clone)/Camera/UseButton");
			// Clearing before adding leaves UseItem as the only handler, so after a purchase the
			// next press closes the dialog instead of reopening the exchange prompt from TouchBuy.
			item.GetComponent<UIButton>().onClick.Clear();
			EventDelegate  evOnClick = new EventDelegate( this, "UseItem");
			item.GetComponent<UIButton>().onClick.Add( evOnClick);

			// Only TimeLimit and MoveLimit act here; other stage types fall out of the switch and
			// return false.
			switch(stageType)
			{
			case StageData.StageType.TimeLimit:
				// If the coin balance is below the price of item 4, the alert is swapped for a
				// Yes/No shop prompt answered by ShopCallback; otherwise the exchange goes ahead.
				if(Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.COIN) < ItemDataBase.ReturnItemPrice(4, false))
				{
					SingletonMonoBehaviour<AlertDialog>.Instance.ChangeDialog(ShopCallback
													, AlertDialog.ButtonType.YES_NO
													, "ゆるコインが不足しています。\n購入しますか？"
													, 0);
				}
				else
				{
					// The item is added before UpdateFont so the shown count already includes it,
					// e.g. 0 owned becomes a displayed 1, and coins are consumed afterwards.
					Singleton<ItemDataRepositories>.Instance.AddItem(ItemDataRepositories.ADD_TIME, true);
					UpdateFont();
					Singleton<ItemDataRepositories>.Instance.ConsumeItems(ItemDataRepositories.COIN, ItemDataBase.ReturnItemPrice(4, false));
					SingletonMonoBehaviour<AlertDialog>.Instance.ChangeDialog(StopCallback
													, AlertDialog.ButtonType.OK
													, ItemDataBase.ReturnItemName(4, false) + "を\n追加しました"
													, 0);
				}
				// Returns false after swapping the alert content, unlike Cancel, which returns
				// true.
				return false;
			// Same flow as the time branch, using item 0 and ADD_TURN.
			case StageData.StageType.MoveLimit:
				if(Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.COIN) < ItemDataBase.ReturnItemPrice(0, false))
				{
					SingletonMonoBehaviour<AlertDialog>.Instance.ChangeDialog(ShopCallback
						, AlertDialog.ButtonType.YES_NO
						, "ゆるコインが不足しています。\n購入しますか？"
						, 0);
				}
				else
				{
					Singleton<ItemDataRepositories>.Instance.AddItem(ItemDataRepositories.ADD_TURN, true);
					UpdateFont();
					Singleton<ItemDataRepositories>.Instance.ConsumeItems(ItemDataRepositories.COIN, ItemDataBase.ReturnItemPrice(0, false));
					SingletonMonoBehaviour<AlertDialog>.Instance.ChangeDialog(StopCallback
						, AlertDialog.ButtonType.OK
						, ItemDataBase.ReturnItemName(0, false) + "を\n追加しました"
						, 0);
				}
				return false;
			default:
				break;
			}
		}
		else if(buttonIndex == 0)
		{
			return true;
		}
		return false;
	}
	#endregion AlertDialog

	/// <summary>
	/// 失敗パネルのアイテム使用ボタンを押した時
	/// </summary>
	public void TouchBuy()
	{
		// Wired to the use button by SetFailureValue when none of the stage's item is owned; the
		// Yes/No answer goes to CallbackAlertDialog.
		switch(stageType)
		{
		case StageData.StageType.TimeLimit:
			SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(CallbackAlertDialog
				, AlertDialog.ButtonType.YES_NO
				, ItemDataBase.ReturnItemName(4, false) + "を\n" + Singleton<ItemDataRepositories>.Instance.GetItemPrice(ItemDataRepositories.ADD_TIME) + "と交換しますか？"
				, 4);
			break;

		case StageData.StageType.MoveLimit:
			SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(CallbackAlertDialog
				, AlertDialog.ButtonType.YES_NO
				, ItemDataBase.ReturnItemName(0, false) + "を\n" + Singleton<ItemDataRepositories>.Instance.GetItemPrice(ItemDataRepositories.ADD_TURN) + "と交換しますか？"
				, 4);
			break;
		default:break;
		}
	}

	/// <summary>
	/// 失敗パネルでアイテム使用を選択した時
	/// </summary>
	public void UseItem()
	{
		// アイテム使用が押されたことを通知
		isUseItemSelected = true;
		// The flag is set before CloseDialog so that Update sees it once the phase reaches
		// ShowAfter.
		CloseDialog();
	}

	/// <summary>
	/// Failure画面のリトライを選択した時
	/// </summary>
	public void RetryDialog()
	{
		// アイテム使用が押されたのはないことを通知
		isUseItemSelected = false;
		// Clears the flag so ShowAfter takes the defeat path, with life loss and either retry or
		// map change.
		CloseDialog();
	}

	/// <summary>
	/// 失敗パネルの値を初期化
	/// </summary>
	public void SetFailureValue()
	{
		// Failureダイアログをキャッシュ
		GameObject failureDialog = this.gameObject;

		// フラッシュ素材(背景)を配置
		GameObject background = pazzleManager.GetFlashDict("DialogBack");
		// The background and face animations come from the manager's shared dictionary; Update
		// moves the face object back and hides both.
		background.SetActive(true);

		// 顔素材(Dialogs)を配置
		GameObject dialogs = pazzleManager.GetFlashDict("Dialogs");
		dialogs.SetActive(true);
		// Reparented under Camera/Title and scaled to 814, the face animation is placed inside the
		// dialog frame.
		dialogs.transform.parent = this.gameObject.transform.FindChild("Camera/Title");
		dialogs.transform.localPosition = new Vector3(0, 0, 0);
		dialogs.transform.localScale = new Vector3(814, 814, 1);

		// バトルオブジェクトのゼットン素材を失敗ダイアログに配置
		GameObject enemy = GameObject.FindGameObjectWithTag("Enemy");
		// Layer 14 and render queue 6000 move the enemy into the dialog's rendering. The retry
		// and use-item paths set them back to 9 and 3000.
		enemy.layer = 14;
		enemy.renderer.material.renderQueue = 6000;
		// Saved before the parent changes, so the values are relative to the original battle
		// parent, which is what Update restores into.
		BeforeScale = enemy.transform.localScale;
		BeforePos = enemy.transform.localPosition;
		enemy.transform.parent = failureDialog.transform.FindChild("Camera/Situation");
		// The boss level gets a fixed offset only; other levels also record the object in
		// hanaObject and may rescale it.
		if(Application.loadedLevelName == "Pazzle_Boss") {
			enemy.transform.localPosition = new Vector3(15, 0, 0);
		}
		else {
			enemy.transform.localPosition = new Vector3(0, -50, 0);
			hanaObject = enemy;
			// Two characters starting at index 4 of the object name are parsed as a number, so the
			// name must have at least six characters with digits there or int.Parse throws; only
			// 2, 3, 4 and 7 are rescaled.
			switch(int.Parse(hanaObject.name.Substring (4,2))) {
			case 1:
			case 5:
			case 6:
			case 8:
				break;
			case 2:
			case 3:
			case 4:
			case 7:
				// 1000以上なら predefined ScreenHeight = 1000 でPanelのサイズが作られてる
				float activeHeight;
				// Both branches make activeHeight at least 1000. An activeHeight of 1200 gives a rate of
				// 1.2 and a scale of 0.48. An activeHeight of 800 gives 1000 / 800 * 1000 = 1250,
				// so the rate is 1.25 and the scale is 0.5.
				if(GameObject.Find("Pazzle Root").GetComponentInParent<UIRoot>().activeHeight / 1000f >= 1)
				{
					activeHeight = GameObject.Find("Pazzle Root").GetComponent<UIRoot>().activeHeight;
				}
				else
				{
					activeHeight = 1000.0f / GameObject.Find("Pazzle Root").GetComponent<UIRoot>().activeHeight * 1000.0f;
				}
				float heightRate = activeHeight / 1000;
				hanaObject.transform.localScale = new Vector3(0.4f * heightRate, 0.4f * heightRate, 1);
				break;
			default:
				break;		// それ以外
			}
		}

		// バトルルートのヒットポイントゲージを失敗ダイアログに配置
		GameObject gauge = GameObject.Find("BattleManager/Camera/HitPointBar");
		// The HP gauge joins the dialog's layer 14 at panel depth 10; Update later sets layer 9,
		// depth 8, position (255, 318) and unit scale under BattleManager/Camera.
		gauge.layer = 14;
		gauge.GetComponent<UIPanel>().depth = 10;
		gauge.transform.parent = failureDialog.transform.FindChild("Camera/Situation");
		gauge.transform.localPosition = new Vector3(0, -70, 0);

		// 失敗ダイアログのアイテム使用ボタンにアイテムを配置
		GameObject fruit = GameObject.Find("FailureDialog(Clone)/Camera/ItemFruit/Swf");
		MovieClipBehaviour fruitsMovieClipBehaviour = fruit.GetComponent<MovieClipBehaviour>();
		MovieClip itemIconMC = fruitsMovieClipBehaviour.movieClip.getChildByName("ItemIconMC") as MovieClip;
		// The main clip plays "Display" and the four extra icon clips show "NonItem"; only
		// ItemIconMC gets an item frame, chosen below.
		fruitsMovieClipBehaviour.movieClip.gotoAndPlay("Display");
		MovieClip itemIconMC1 = fruitsMovieClipBehaviour.movieClip.getChildByName("ItemIconMC1") as MovieClip;
		itemIconMC1.gotoAndPlay("NonItem");
		MovieClip itemIconMC2 = fruitsMovieClipBehaviour.movieClip.getChildByName("ItemIconMC2") as MovieClip;
		itemIconMC2.gotoAndPlay("NonItem");
		MovieClip itemIconMC3 = fruitsMovieClipBehaviour.movieClip.getChildByName("ItemIconMC3") as MovieClip;
		itemIconMC3.gotoAndPlay("NonItem");
		MovieClip itemIconMC4 = fruitsMovieClipBehaviour.movieClip.getChildByName("ItemIconMC4") as MovieClip;
		itemIconMC4.gotoAndPlay("NonItem");

		// 失敗ダイアログに文章を配置
		UILabel failText = GameObject.Find("FailureDialog(Clone)/Camera/DialogText/Label").GetComponent<UILabel>();
		// Any stage type other than MoveLimit gets the time item icon, time message and TimeUp
		// animation.
		if(stageType == StageData.StageType.MoveLimit)
		{
			itemIconMC.gotoAndStop(ItemDataBase.ReturnSpriteName(0, false));
			failText.text = "ターンの実を1個使うと、\nターンを5回追加できるよ！";
			Dialogs.instance.TurnEnd();
		}
		else
		{
			itemIconMC.gotoAndStop(ItemDataBase.ReturnSpriteName(4, false));
			failText.text = "タイムの実を1個使うと、\nタイムを10秒追加できるよ！";
			Dialogs.instance.TimeUp();
		}

		// パズルルートのクエストゲージを失敗ダイアログに配置
		GameObject questGauge = GameObject.Find("QuestGauges");
		// Original parent, position and layer are stored before moving so the use-item path can
		// put the gauge back.
		questGaugeParent = questGauge.transform.parent;
		questGaugePos = questGauge.transform.localPosition;
		questGaugeLayer = questGauge.layer;
		questGauge.layer = 14;
		questGauge.transform.parent = failureDialog.transform.FindChild("Camera/Score");
		questGauge.transform.localPosition = new Vector3(-50, -40, 0);
		Transform quest = questGauge.transform.FindChild("QuestGaugesAnchor");
		// The gauge anchor is retargeted to the Index child with a -78 top offset and its bottom
		// anchor is detached, so it lays out inside the dialog's Score area.
		quest.GetComponent<UIWidget>().topAnchor.target = questGauge.transform.FindChild("Index");
		quest.GetComponent<UIWidget>().topAnchor.absolute = -78;
		quest.GetComponent<UIWidget>().leftAnchor.absolute = 0;
		quest.GetComponent<UIWidget>().rightAnchor.absolute = 0;
		quest.GetComponent<UIWidget>().bottomAnchor.target = null;
		quest.GetComponent<UIWidget>().bottomAnchor.absolute = 0;

		// パズルルートのスコアを失敗ダイアログに配置
		GameObject score = (GameObject)Instantiate(GameObject.Find("ScoreCount"));
		score.transform.parent = failureDialog.transform.FindChild("Camera/Score");
		score.transform.localScale = new Vector3(0.4f, 0.4f, 1);
		score.transform.localPosition = new Vector3(53.0f, 0.6f, 0);

		// 失敗ダイアログの表示
		pazzleManager.GetFlashDict("Dialogs").GetComponent<MeshRenderer>().enabled = true;

		// アイテムを持っていない場合はオンクリックのイベント変更
		GameObject timePanel = GameObject.Find("FailureDialog(Clone)/Camera/UseButton");
		// When none of the stage's item is owned, the use button is rewired to TouchBuy so
		// pressing it offers an exchange; otherwise its existing handlers are left.
		if(stageType == StageData.StageType.TimeLimit)
		{
			if(Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.ADD_TIME) == 0)
			{
				timePanel.GetComponent<UIButton>().onClick.Clear();
				EventDelegate evOn = new EventDelegate(this, "TouchBuy");
				timePanel.GetComponent<UIButton>().onClick.Add(evOn);
			}
		}
		else
		{
			if(Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.ADD_TURN) == 0)
			{
				timePanel.GetComponent<UIButton>().onClick.Clear();
				EventDelegate evOn = new EventDelegate(this, "TouchBuy");
				timePanel.GetComponent<UIButton>().onClick.Add(evOn);
			}
		}

		// 所持している数を表示させる
		CreateFont();
	}

	// 数字フォントの更新
	private void UpdateFont()
	{
		// Requires CreateFont to have run first: it finds the digit grid by the name CreateFont
		// gave it and indexes numlist.
		string itemCount = string.Empty;
		GameObject postItemGrid;

		if(stageType == StageData.StageType.MoveLimit)
		{
			itemCount = Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.ADD_TURN).ToString();
		}
		else
		{
			itemCount = Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.ADD_TIME).ToString();
		}

		postItemGrid = GameObject.Find("FailureDialog(Clone)/Camera/ItemFruit/Swf/" + SingletonMonoBehaviour<FontManager>.Instance.PostItemGrid.name).gameObject;

		// Digits are taken from the end of the string, so for a count of 12 index 0 shows "2" and
		// index 1 shows "1".
		for(int digitIndex = 0; digitIndex < itemCount.Length; digitIndex++)
		{
			// A sprite is created only when the count has more digits than numlist holds, e.g.
			// going from 9 to 10 adds Number1.
			if(numlist.Count <= digitIndex)
			{
				GameObject number = NGUITools.AddChild(postItemGrid, SingletonMonoBehaviour<FontManager>.Instance.numberBase);
				// Each further digit is shifted 3 units left and 5 units forward in z from the
				// prefab's position before the grid lays them out with a cell width of 22.
				number.transform.localPosition -= new Vector3(3.0f * digitIndex, 0, -5);
				number.name = "Number" + digitIndex.ToString();
				number.layer = 9;
				number.renderer.material.renderQueue = 3000;
				number.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[int.Parse(itemCount.Substring (itemCount.Length - digitIndex - 1, 1))];
				number.GetComponent<UISprite>().MakePixelPerfect();
				number.transform.localScale = new Vector3(0.5f, 0.5f, 1);
				numlist.Add(number);
			}
			numlist[digitIndex].layer = 9;
			numlist[digitIndex].renderer.material.renderQueue = 3000;
			numlist[digitIndex].GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[int.Parse(itemCount.Substring (itemCount.Length - digitIndex - 1, 1))];
			numlist[digitIndex].GetComponent<UISprite>().MakePixelPerfect();
			numlist[digitIndex].transform.localScale = new Vector3(0.5f, 0.5f, 1);
		}

		postItemGrid.GetComponent<UIGrid>().cellWidth = 22;
		postItemGrid.GetComponent<UIGrid>().enabled = true;
	}

	// 数字フォントの作成
	private void CreateFont()
	{
		// The list is created lazily; this method only appends, so each call adds a new grid and
		// new digit entries.
		if(numlist == null)
		{
			numlist = new List<GameObject>();
		}

		// The grid is named after the FontManager prefab so that UpdateFont can find it again by
		// path.
		GameObject postItemGrid = NGUITools.AddChild(GameObject.Find("FailureDialog(Clone)/Camera/ItemFruit/Swf").gameObject, SingletonMonoBehaviour<FontManager>.Instance.PostItemGrid);
		postItemGrid.name = SingletonMonoBehaviour<FontManager>.Instance.PostItemGrid.name;
		postItemGrid.transform.localPosition = new Vector3(0.3f, -0.63f, 0);
		postItemGrid.transform.localScale = new Vector3(0.015f, 0.015f, 1);

		string itemCount = string.Empty;

		if(stageType == StageData.StageType.MoveLimit)
		{
			itemCount = Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.ADD_TURN).ToString();
		}
		else
		{
			itemCount = Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.ADD_TIME).ToString();
		}

		// The postMultiply sprite uses entry 10 of ItemMathFontsName, while digits use entries 0–9
		// chosen by each digit's value.
		GameObject postMultiply = NGUITools.AddChild(postItemGrid, SingletonMonoBehaviour<FontManager>.Instance.numberBase);
		postMultiply.transform.localPosition = new Vector3(-30, 0, -5);
		postMultiply.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[10];
		postMultiply.GetComponent<UISprite>().MakePixelPerfect();
		postMultiply.transform.localScale = new Vector3(0.6f, 0.6f, 1);

		for(int digitIndex = 0; digitIndex < itemCount.Length; digitIndex++)
		{
			GameObject number = NGUITools.AddChild(postItemGrid, SingletonMonoBehaviour<FontManager>.Instance.numberBase);
			number.transform.localPosition -= new Vector3(3.0f * digitIndex, 0, -5);
			number.name = "Number" + digitIndex.ToString();
			number.layer = 9;
			number.renderer.material.renderQueue = 3000;
			number.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[int.Parse(itemCount.Substring (itemCount.Length - digitIndex - 1, 1))];
			number.GetComponent<UISprite>().MakePixelPerfect();
			number.transform.localScale = new Vector3(0.5f, 0.5f, 1);
			numlist.Add(number);
		}

		postItemGrid.GetComponent<UIGrid>().cellWidth = 22;
		postItemGrid.GetComponent<UIGrid>().enabled = true;
	}

	/// <summary>
	/// Drives the dialog: ShowBefore moves straight to Showing, ShowAfter performs the closing work
	/// once and moves to Exit, and Exit destroys the dialog on the following frame.
	/// </summary>
	protected override void Update()
	{
		base.Update();

		switch (Phase)
		{
		case DialogPhase.None:
			break;

		case DialogPhase.ShowBefore:
			Phase = DialogPhase.Showing;
			break;

		case DialogPhase.Showing:
			break;

		case DialogPhase.ShowAfter:
			// The use-item path checks ownership again; with none owned it opens the exchange
			// prompt and returns to Showing, so the dialog stays open and Exit is skipped.
			if(isUseItemSelected)
			{
				// アイテムが足りなかったら購入ダイアログを出す
				switch(stageType)
				{
				case StageData.StageType.TimeLimit:
					if(Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.ADD_TIME) < 1)
					{
						SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(CallbackAlertDialog
							, AlertDialog.ButtonType.YES_NO
							, ItemDataBase.ReturnItemName(4, false) + "を\n" + Singleton<ItemDataRepositories>.Instance.GetItemPrice(ItemDataRepositories.ADD_TIME) + "と交換しますか？"
							, 4);
						Phase = DialogPhase.Showing;
						return;
					}
					break;
					
				case StageData.StageType.MoveLimit:
					if(Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.ADD_TURN) < 1)
					{
						SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(CallbackAlertDialog
							, AlertDialog.ButtonType.YES_NO
							, ItemDataBase.ReturnItemName(0, false) + "を\n" + Singleton<ItemDataRepositories>.Instance.GetItemPrice(ItemDataRepositories.ADD_TURN) + "と交換しますか？"
							, 4);
						Phase = DialogPhase.Showing;
						return;
					}
					break;
				default:break;
				}

				// Originについてるコライダーを一旦有効にする
				BoxCollider2D[] colls = GameObject.Find("Origin").GetComponentsInChildren<BoxCollider2D>();
				foreach (BoxCollider2D coll in colls) 
				{
					coll.enabled = true;
				}

				// 失敗ダイアログに移したゲージ、クエストゲージ、顔素材をパズルに戻す（ダイアログと一緒に消さない）
				GameObject gauge = GameObject.Find("HitPointBar");
				gauge.layer = 9;
				gauge.GetComponent<UIPanel>().depth = 8;
				gauge.transform.parent = GameObject.Find("BattleManager/Camera").transform;
				gauge.transform.localPosition = new Vector3(255, 318, 0);
				gauge.transform.localScale = new Vector3(1, 1, 1);
				GameObject questGauge = GameObject.Find("QuestGauges");
				questGauge.layer = questGaugeLayer;
				questGauge.transform.parent = questGaugeParent;
				questGauge.transform.localPosition = questGaugePos;
				GameObject dialogsFlash = this.pazzleManager.GetFlashDict("Dialogs");
				dialogsFlash.transform.parent = GameObject.Find("Flash Root/Camera").transform;
				dialogsFlash.transform.localPosition = new Vector3(0, -900, 0);
				dialogsFlash.SetActive(false);
				this.pazzleManager.GetFlashDict("DialogBack").SetActive(false);

				// アイテムを使う処理
				onUseItem(cacheUseItemID);

				// The level name selects the BGM and which enemy reference is restored; in any
				// other level neither happens.
				if(Application.loadedLevelName == "Pazzle")
				{
					SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM(CommonBGM.BGM_PUZZLE_NORMAL, true);

					// 通常でゼットン以外のオブジェクトを元に戻す処理をいれる
					hanaObject.layer = 9;
					hanaObject.renderer.material.renderQueue = 3000;
					hanaObject.transform.parent = GameObject.Find("BattleEnemyObject").transform;
					hanaObject.transform.localScale = BeforeScale;
					hanaObject.transform.localPosition = BeforePos;
				}
				else if(Application.loadedLevelName == "Pazzle_Boss")
				{
					SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM(CommonBGM.BGM_PUZZLE_BOSS, true);

					// ボスでゼットンのオブジェクトを元に戻す処理をいれる
					GameObject enemy = GameObject.FindGameObjectWithTag("Enemy");
					enemy.layer = 9;
					enemy.renderer.material.renderQueue = 3000;
					enemy.transform.parent = GameObject.Find("BattleEnemyObject").transform;
					Debug.Log(BeforeScale);
					enemy.transform.localScale = BeforeScale;
					enemy.transform.localPosition = BeforePos;
				}
			}
			else
			{
				// 失敗ダイアログシーン中のでキャラをPazzleシーン用に作り替える
				GameObject enemy = GameObject.FindGameObjectWithTag("Enemy");
				enemy.layer = 9;
				enemy.renderer.material.renderQueue = 3000;
				enemy.transform.parent = GameObject.Find("BattleEnemyObject").transform;
				Debug.Log(BeforeScale);
				enemy.transform.localScale = BeforeScale;
				enemy.transform.localPosition = BeforePos;

				// 失敗ダイアログシーン中のバトルルートのゲージをPazzleシーン用に作り替える
				GameObject gauge = GameObject.Find("HitPointBar");
				gauge.layer = 9;
				gauge.GetComponent<UIPanel>().depth = 8;
				gauge.transform.parent = GameObject.Find("BattleManager/Camera").transform;
				gauge.transform.localPosition = new Vector3(255, 318, 0);
				gauge.transform.localScale = new Vector3(1, 1, 1);

				// 失敗ダイアログの顔素材を消す
				GameObject dialogsFlash = this.pazzleManager.GetFlashDict("Dialogs");
				dialogsFlash.transform.parent = GameObject.Find("Flash Root/Camera").transform;
				dialogsFlash.transform.localPosition = new Vector3(0, -900, 0);
				dialogsFlash.SetActive(false);

				// プレイヤーが敗北したでーす
				SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM(CommonBGM.BGM_PUZZLE_LOSE_LOOP, true);

				// 複製したスコアを削除
				GameObject score = (GameObject)Instantiate(GameObject.Find("ScoreCount"));
				Destroy(score);
				score = null;

				// プレイヤーのライフを１減らす
				if (Singleton<TestGlobalData>.Instance.LifeFlag == 0) Singleton<LifeRepositories>.Instance.ConsumeLifeCount();

				// もしライフが残っていれば、もう一度挑戦するか聞くダイアログを表示
				if(Singleton<LifeRepositories>.Instance.GetAvailableLifeCount() > 0 || Singleton<TestGlobalData>.Instance.LifeFlag == 1)
				{
					// The Retry dialog receives the cached ID and both map and retry callbacks,
					// and this dialog continues on to Exit.
					GameObject retryDialog = (GameObject)Instantiate(retryDialogPrefab);
					retryDialog.GetComponent<Retry>().PrepareDialog(cacheYurushitoID, onChangeMap, onRetry);
				}
				// 無ければ、マップの切り替え処理を実行
				else
				{
					// データ管理用ゲームオブジェクト作成
					GameObject data = new GameObject();
					// The empty "NoLifeRetry" object survives the scene change through
					// DontDestroyOnLoad; nothing in this class reads it back.
					data.name = "NoLifeRetry";
					DontDestroyOnLoad(data);

					// 演出を外す
					if(Dialogs.instance != null)
					{
						// Dialogs and Result are null-checked before ClearMovie, but
						// Index.instance is called without a check.
						Dialogs.instance.ClearMovie();
					}
					Index.instance.ClearMovie();
					if(Result.instance != null)
					{
						Result.instance.ClearMovie();
					}
					onChangeMap();
				}
			}

			// Originについてるコライダーのレイヤーを変更する
			BoxCollider2D[] colliders = GameObject.Find("Origin").GetComponentsInChildren<BoxCollider2D>();
			foreach (BoxCollider2D collider in colliders) 
			{
				collider.gameObject.layer = 11;
			}

			// Exit destroys the dialog and its children on the next Update.
			Phase = DialogPhase.Exit;
			break;

		case DialogPhase.Exit:
			Destroy(gameObject);
			Phase = DialogPhase.None;
			break;

		default:
			// Any phase not covered by the cases above only logs an error, and the phase is left
			// unchanged.
			Debug.LogError("StageSelect / Unknown Phase : " + Phase);
			break;
		}
	}

	/// <summary>
	/// クリックした時のコールバック
	/// </summary>
	private void OnClickListenner()
	{
		// Turns the dialog's Animator back on.
		this.gameObject.GetComponent<Animator>().enabled = true;
	}
}
