/*
 * Drives a star-upgrade dialog for the current yurushito. Update steps through the DialogBase
 * phases: ShowBefore builds the star objects, ShowAnim runs the StartAnim sequence, Showing
 * refreshes previews, ShowAfter runs EndAnim, and Exit destroys the stars. Each power and charge
 * slot up to its maximum becomes either a filled star or a clickable empty star. The add buttons
 * and clicks on empty stars raise previewStarPower or previewStarCharge and set IsUpdate, and
 * UpdateStar on the next Showing frame recolours the pieces and prices the preview at six STAR
 * items per slot. pushFinal commits the preview: it consumes the items, writes the new counts,
 * moves the bought empty stars into the filled lists and saves.
 */
#define DEBUG_LOG_OVERWRAP
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class BringDialog : DialogBase {
	//===============================================================
	//		DEFINES
	//===============================================================
	enum AnimationStatus{			MovingBefore,				Moving,				WindowOpen,			StarMoving,				StarSettings,				ButtonMoving,			Ended,			}

	const int starOffset = 55;
	//===============================================================
	//		VARIABLES
	//===============================================================

	AnimationStatus Myanim;
	/// <summary>
	/// Number of empty power stars chosen in the current preview, counted from the first empty
	/// star, so it also indexes powerEmptyStars; the add button keeps previewStarPower plus
	/// powerStars.Count at or below StarCountForPowerMax.
	/// </summary>
	int previewStarPower = 0;
	/// <summary>
	/// Same as previewStarPower, for the charge slots.
	/// </summary>
	int previewStarCharge = 0;
	int previewPower = 0;
	int previewCharge = 0;
	/// <summary>
	/// Item cost of the current preview, (previewStarCharge + previewStarPower) * 6, set by
	/// UpdateStar and checked by pushFinal against the STAR item count.
	/// </summary>
	int UsePreviewStar = 0;
	/// <summary>
	/// True while a non-empty preview exists; pushFinal refuses to commit without it.
	/// </summary>
	bool levelChangeFlag = false;
	/// <summary>
	/// Set by the input handlers and cleared by UpdateStar, so the Showing phase recomputes the
	/// preview once per frame after a change rather than every frame.
	/// </summary>
	bool	IsUpdate	     = false;
	/// <summary>
	/// Keeps the fully grown alert from opening twice; YurushitoAlertCallback clears it when that
	/// dialog closes.
	/// </summary>
	bool isAlert = false;
	/// <summary>
	/// Every power star, filled and empty, in slot order; the open and close fan animations rotate
	/// these. allchargeStars works the same way for charge.
	/// </summary>
	List <GameObject> allpowerStars = new List <GameObject>();
	List <GameObject> allchargeStars = new List <GameObject>();


	
	[SerializeField]
	public		GameObject	headerObject;		// スターのアニメ表示を行うヘッダ


	public GameObject powerWindow;
	/// <summary>
	/// Filled power stars; its count is the level shown in Power_LvMath, and it grows when
	/// pushFinal moves bought empty stars into it.
	/// </summary>
	List <GameObject> powerStars   = new List <GameObject>();

	/// <summary>
	/// Empty power slots still for sale, kept in slot order so that a preview of n covers indices 0
	/// to n-1.
	/// </summary>
	List <GameObject> powerEmptyStars   = new List <GameObject>();

	public GameObject chargeWindow;
	List <GameObject> chargeStars  = new List <GameObject>();

		
	List <GameObject> chargeEmptyStars  = new List <GameObject>();



	public	PlayerObject		playerObject;		// プレイヤのオブジェクト(現在のユニスターの表示に使用)
		
	public	GameObject			StarPrefab;			// スタープレハブ
	public GameObject			emptyStarPrefab;	// 消費する星プレハブ
	[SerializeField]
	private GameObject			_UnistarFrame;		// ユニスターフレーム・ワールド
	public GameObject			BringButton;		//開放ボタン
	public GameObject			YurushitoBack;		//ゆるしとの背景
	private GameObject			Windows;

	public GameObject CancelButton;
	[SerializeField]
	private GameObject PowerAddHint;
	[SerializeField]
	private GameObject BringButtonHint;
	public GameObject leveluptelop;

	//ゆるしと消費スター量
	private int UseStar=0;



		
	/// <summary>
	/// Fan animation progress in seconds: StartAnim raises it to 0.5 and clamps it there, and
	/// EndAnim counts it back down below zero.
	/// </summary>
	float				AnimTimer;			// 汎用アニメーションタイマ

	/// <summary>
	/// Player data fetched from YurushitoRepositories; pushFinal writes the new star counts into it
	/// before saving.
	/// </summary>
	YurushitoData.YurushitoPlayerData nowYurushito;


	[SerializeField]
	private GameObject Addpowerbutton;
	
	//===============================================================
	//		GLOBAL FUNCTIONS
	//===============================================================
	/**
	 * 現在のセレクトを取得（外部接続）
	 */
	public void GetSelectData()
	{
		// 数値を受け取る
		Callback_GetSelectValue();
	}
	
	/**
	 * ダイアログの開始（外部接続）
	 */
	public void  PrepareDialog()
	{
		ShowDialog();
	}
	
	//===============================================================
	//		PRIVATE FUNCTIONS
	//===============================================================
	/**
	 * 更新
	 */
	
	protected override void Update()
	{
		
		base.Update();

		//チュートリアル
		if (TutorialController.mymode == TutorialController.Tutorialmode.YURUSHITO_POWERUP_END) {
				// The power-add hint stays on only during the YURUSHITO_POWERUP_END tutorial step;
				// the bring button hint below follows YURUSHITO_LEVELUP_END the same way.
				if (PowerAddHint != null) {
						PowerAddHint.SetActive (true);
				}
		} else {
				if (PowerAddHint != null && PowerAddHint.activeSelf) {
						PowerAddHint.SetActive (false);
				}
		}
		//詳細ボタンのところに矢印
		if (TutorialController.mymode == TutorialController.Tutorialmode.YURUSHITO_LEVELUP_END) {
						if (BringButtonHint != null) {
							BringButtonHint.SetActive(true);
						}
		} else {
			if(BringButtonHint!=null&&BringButtonHint.activeSelf){
				BringButtonHint.SetActive(false);
				}
		}
		//開いたのにとじる
		if (TutorialController.mymode == TutorialController.Tutorialmode.YURUSHITO_LEVELUP_END && leveluptelop.GetComponent<UniSuccessEffect>().CheckEnd()) {
				// Once the level-up telop finishes during YURUSHITO_LEVELUP_END, the tutorial
				// moves to GO_MAP; YurushitoLevelupend makes the same transition.
				TutorialController.mymode = TutorialController.Tutorialmode.GO_MAP;
		}
		switch(Phase)
		{
		case DialogPhase.None:
			break;
			
			// 表示前
			case DialogPhase.ShowBefore:
				// ShowBefore runs once. The bring button starts dimmed because no preview exists
				// yet, the stars are built and labelled, and the StartAnim sequence is reset
				// before switching to ShowAnim.
				BringButton.GetComponent<UniBtn>().Myclip.alpha = 0.5f;
				SetBringValue();
				// Levels are the counts of filled stars, which SetBringValue has just built, so
				// these lines must follow it.
				powerWindow.transform.Find("Power_LvMath").GetComponent<UILabel>().text =  powerStars.Count.ToString();
				chargeWindow.transform.Find("Charge_LvMath").GetComponent<UILabel>().text = chargeStars.Count.ToString();
				Myanim = AnimationStatus.MovingBefore;
				AnimTimer = 0.0f;
				PowerIconChange();
				Phase = DialogPhase.ShowAnim;
				break;

			// アニメーション中
			case DialogPhase.ShowAnim:
				// 画面表示のアニメーション
				StartAnim();
				break;
				
			// 表示完了
			case DialogPhase.Showing:
			// Previews are recomputed only while the dialog is fully shown, and only after an
			// input handler has set IsUpdate.
			if(IsUpdate){
				UpdateStar();
			}
				break;

			// 終了
			case DialogPhase.EndAnim:
				 // EndAnim reuses the AnimationStatus values as its own step names, so the
				 // sequence restarts from MovingBefore, which in EndAnim means lowering the
				 // buttons.
				 Myanim = AnimationStatus.MovingBefore;
				// 画面表示のアニメーション
				Phase = DialogPhase.ShowAfter;				
				break;
			// 終了後
			case DialogPhase.ShowAfter:
				EndAnim();
				break;

			case DialogPhase.Exit:
				// Destroys all star objects and clears the lists so the next ShowBefore builds
				// fresh ones, then hides the dialog.
				dellStar();
				Phase = DialogPhase.None;
				gameObject.SetActive(false);
				break;
			default:
				Debug.LogError("StageSelect / Unknown Phase : " + Phase);
				break;
		}
	}
	//属性のアイコンを変える
	public void PowerIconChange(){
		// The element icon sprite is looked up by the current player data's YurushitoType.
		powerWindow.transform.Find ("PowerIcon").GetComponent<UISprite> ().spriteName = 
				SingletonMonoBehaviour<FontManager>.Instance.GetYurushitoElementIcon (
						Singleton<YurushitoRepositories>.Instance.GetCurrentYurushitoPlayerData ().YurushitoType);
	}


	/// <summary>
	/// 通常時のキャンセル
	/// </summary>
	public void Cancel ()
	{
		//キャンセルボタンを押せる状態
		if( SingletonMonoBehaviour<TutorialController>.Instance.isTutorialEnd()){
			// Closing is allowed only after the tutorial; during it the press is ignored.
			Phase = DialogPhase.EndAnim;
		}
	}

	// アニメーション開始
	void StartAnim()
	{
		// StartAnim runs on every ShowAnim frame and advances one step at a time, in the order
		// MovingBefore, Moving, WindowOpen, StarSettings, StarMoving, ButtonMoving, Ended, which
		// differs from the enum's declaration order.
		TweenPosition bringFrameTween = _UnistarFrame.GetComponent<TweenPosition>();
		switch(Myanim)
		{
			// _UnistarFrameのオブジェクトを画面内へ移動する
			case AnimationStatus.MovingBefore:
				// Slides the frame in from x -526 to 28 while the background frame starts its own
				// animation.
				bringFrameTween.from = new Vector3 (-526, 106, _UnistarFrame.transform.localPosition.z);
				bringFrameTween.to = new Vector3 (28, 106, _UnistarFrame.transform.localPosition.z);
				bringFrameTween.ResetToBeginning ();
				bringFrameTween.enabled = true;
				YurushitoBack.GetComponent<UnistarFrame> ().StartAnim ();
				// Stars start unrotated with their child hidden, stacked at the creation position,
				// so the fan-out is what reveals them.
				for (int i = 0; i < allpowerStars.Count; i++) {
						allpowerStars [i].transform.localEulerAngles = new Vector3 (0, 0, 0);
						allpowerStars [i].transform.GetChild (0).gameObject.SetActive (false);
				}
				for (int i = 0; i < allchargeStars.Count; i++) {
						allchargeStars [i].transform.localEulerAngles = new Vector3 (0, 0, 0);
						allchargeStars [i].transform.GetChild (0).gameObject.SetActive (false);
				}
				Myanim = AnimationStatus.Moving;				
				break;

			// _UnistarFrameの移動完了を待つ
			case AnimationStatus.Moving:
				// The tween disables itself when it finishes, and that is the signal to continue.
				if (!bringFrameTween.enabled) {
					Myanim = AnimationStatus.WindowOpen;
				}
				break;
			// 星枠のアニメ開始
			case AnimationStatus.WindowOpen:
				_UnistarFrame.GetComponent<UnistarFrame>().StartAnim();
				Myanim = AnimationStatus.StarSettings;
				break;
			//アニメ中の星枠が見えたら星もとばす
			case AnimationStatus.StarSettings:
				// The stars start fanning out only once the star frame reports that it is visible.
				if(_UnistarFrame.GetComponent<UnistarFrame>().CheckDisp()){
					Myanim = AnimationStatus.StarMoving;
				}
				break;
			//星が回転して広がるアニメーション
			case AnimationStatus.StarMoving:
				// AnimTimer runs from 0 to 0.5 seconds; the final frame clamps it to 0.5 so every
				// star lands on its full angle before ButtonMoving.
				if (AnimTimer >= 0.5f) {
						AnimTimer = 0.5f;
						Myanim = AnimationStatus.ButtonMoving;
				} else {
						AnimTimer += Time.deltaTime;
				}
				//回転した後星の回転戻す
				for (int i = 0; i < allpowerStars.Count; i++) {
						// Power star i rotates to -(180 / (n + 1)) * (i + 1) * t degrees, where t
						// = AnimTimer / 0.5 and 180 / (n + 1) is integer division. With n = 4 the
						// step is 36, so at t = 1 the stars sit at -36, -72, -108 and -144 degrees
						// across a half circle.
						allpowerStars [i].transform.localEulerAngles = new Vector3 (0, 0, -(180 / (allpowerStars.Count + 1)) * (allpowerStars.Count - (allpowerStars.Count - 1 - i)) * (AnimTimer / 0.5f));
						// The child is counter-rotated so the star graphic stays upright while its
						// parent swings.
						allpowerStars [i].transform.GetChild (0).localEulerAngles = -allpowerStars [i].transform.localEulerAngles;
						// Unity reports a negative angle as 360 minus its size, so a z of 330 or
						// less means the star has swung past 30 degrees; from then on its child is
						// shown.
						if (allpowerStars [i].transform.localEulerAngles.z <= 330) {
								allpowerStars [i].transform.GetChild (0).gameObject.SetActive (true);
						}
				}
				for (int i = 0; i < allchargeStars.Count; i++) {
						// Charge stars use the same steps with the sign flipped, so they fan the
						// other way with positive angles, and each child appears once its angle
						// reaches 30 degrees.
						allchargeStars [i].transform.localEulerAngles = new Vector3 (0, 0, -(180 / (allchargeStars.Count + 1)) * (allchargeStars.Count - (allchargeStars.Count - 1 - i)) * -(AnimTimer / 0.5f));
						allchargeStars [i].transform.GetChild (0).localEulerAngles = -allchargeStars [i].transform.localEulerAngles;
						if (allchargeStars [i].transform.localEulerAngles.z >= 30) {
								allchargeStars [i].transform.GetChild (0).gameObject.SetActive (true);
						}
				}
				break;
		case AnimationStatus.ButtonMoving:		
				TweenPosition buttonTween = BringButton.GetComponent<TweenPosition>();
				// Both buttons rise from y -666 to -228; EndAnim plays the reverse.
				buttonTween.from = new Vector3 (169, -666, 0);
				buttonTween.to = new Vector3 (169, -228, 0);
				buttonTween.ResetToBeginning ();
				buttonTween.enabled = true;
				buttonTween = CancelButton.GetComponent<TweenPosition>();
				buttonTween.from = new Vector3 (-188, -666, 0);
				buttonTween.to = new Vector3 (-188, -228, 0);
				buttonTween.ResetToBeginning ();
				buttonTween.enabled = true;

				Myanim = AnimationStatus.Ended;				
				break;
				
			// 終了
			case AnimationStatus.Ended:
				//星のはらいを促す
				if (TutorialController.mymode == TutorialController.Tutorialmode.YURUSHITO_BRINGSTAR_END) {
						// A tutorial at YURUSHITO_BRINGSTAR_END advances to YURUSHITO_POWERUP as
						// the dialog becomes usable.
						TutorialController.mymode = TutorialController.Tutorialmode.YURUSHITO_POWERUP;
				}
					Phase = DialogPhase.Showing;
				break;
		}
	}

	// アニメーション終了
	void EndAnim()
	{
		// EndAnim runs on every ShowAfter frame. It lowers the buttons, folds the stars back,
		// closes the star frame, waits for it and closes the background, slides the frame out,
		// waits for the tween, then resets the labels and goes to Exit.
		TweenPosition bringFrameTween = _UnistarFrame.GetComponent<TweenPosition>();
		switch(Myanim)
		{
			// ボタンを画面外に下げる
			case AnimationStatus.MovingBefore:
					Yurushito.instance.M_Idling();
					TweenPosition buttonTween = BringButton.GetComponent<TweenPosition>();
					buttonTween.from = new Vector3 (169, -228, 0);
					buttonTween.to = new Vector3 (169, -666, 0);
					buttonTween.ResetToBeginning ();
					buttonTween.enabled = true;
					buttonTween = CancelButton.GetComponent<TweenPosition>();
					buttonTween.from = new Vector3 (-188, -228, 0);
					buttonTween.to = new Vector3 (-188, -666, 0);
					buttonTween.ResetToBeginning ();
					buttonTween.enabled = true;
				
					Myanim = AnimationStatus.Moving;				
					break;
				
			// 星の回転を戻す
		case AnimationStatus.Moving:
						// AnimTimer starts at 0.5, as StartAnim left it, and counts down, so the
						// stars fold back along the same angles; the step ends once the timer
						// drops below zero.
						AnimTimer -= Time.deltaTime;
						for (int i = 0; i < allpowerStars.Count; i++) {
								// Uses the StartAnim angle formula computed in float. A power
								// star's child is hidden again once its reported angle is 330 or
								// more (within 30 degrees of rest); a charge star's child is
								// hidden once its angle is 30 or less.
								allpowerStars [i].transform.localEulerAngles = new Vector3 (0, 0, -((float)180 / ((float)allpowerStars.Count + 1)) * ((float)allpowerStars.Count - ((float)allpowerStars.Count - 1 - (float)i)) * (AnimTimer / 0.5f));
								allpowerStars [i].transform.GetChild (0).localEulerAngles = -allpowerStars [i].transform.localEulerAngles;
								if (allpowerStars [i].transform.localEulerAngles.z >= 330) {
										allpowerStars [i].transform.GetChild (0).gameObject.SetActive (false);
								}
						}
						for (int i = 0; i < allchargeStars.Count; i++) {
								allchargeStars [i].transform.localEulerAngles = new Vector3 (0, 0, ((float)180 / ((float)allchargeStars.Count + 1)) * ((float)allchargeStars.Count - ((float)allchargeStars.Count - 1 - (float)i)) * (AnimTimer / 0.5f));
								allchargeStars [i].transform.GetChild (0).localEulerAngles = -allchargeStars [i].transform.localEulerAngles;
								if (allchargeStars [i].transform.localEulerAngles.z <= 30) {
										allchargeStars [i].transform.GetChild (0).gameObject.SetActive (false);
								}
						}
						if (AnimTimer < 0) {
								Myanim = AnimationStatus.WindowOpen;
						}
						break;
				// 星枠
				case AnimationStatus.WindowOpen:
				
						_UnistarFrame.GetComponent<UnistarFrame>().EndAnim();
						Myanim = AnimationStatus.StarSettings;				
						break;
			//星枠が閉じたら背景も閉じる
			case AnimationStatus.StarSettings:
				// The background closes only after the star frame reports that it is closed.
				if(_UnistarFrame.GetComponent<UnistarFrame>().CheckClose()){
					YurushitoBack.GetComponent<UnistarFrame>().EndAnim();
					Myanim = AnimationStatus.StarMoving;
				}
				break;
			// _UnistarFrameのオブジェクトを画面外へ移動する
			case AnimationStatus.StarMoving:		
						// Slides the frame back out from x 28 to -526.
						bringFrameTween.from = new Vector3 (28, 106, _UnistarFrame.transform.localPosition.z);
						bringFrameTween.to = new Vector3 (-526, 106, _UnistarFrame.transform.localPosition.z);
						bringFrameTween.ResetToBeginning ();
						bringFrameTween.enabled = true;
						
						Myanim = AnimationStatus.ButtonMoving;			
				break;
			// 枠が消えたらおわる
			case AnimationStatus.ButtonMoving:
				if(!bringFrameTween.enabled){
					Myanim = AnimationStatus.Ended;		
				}
				break;
			// 終了
			case AnimationStatus.Ended:
				// 表示を元に戻す
				powerWindow.transform.Find("Power_Math").localPosition = new Vector3(-172,-91,0);
				// Restores the value labels to the positions they had before a preview moved them,
				// hides the preview values and dismisses the halos.
				chargeWindow.transform.Find("Charge_Math").localPosition = new Vector3(-206,67,0);

				powerWindow.transform.Find("PowerPre_Math").gameObject.SetActive(false);
				chargeWindow.transform.Find("ChargePre_Math").gameObject.SetActive(false);
				//華を散らす
				powerWindow.transform.Find("PowerRaiseHalo").gameObject.GetComponent<UniRaiseHalo>().OutAnim();
				chargeWindow.transform.Find("ChargeRaiseHalo").gameObject.GetComponent<UniRaiseHalo>().OutAnim();

				Phase = DialogPhase.Exit;
				break;
		}
	}
	
	// 開始画面設定
	void Callback_GetSelectValue()
	{
		// Fetches the current player data and replaces every star list with an empty one; star
		// objects themselves are destroyed only by dellStar on Exit.
		nowYurushito =Singleton<YurushitoRepositories>.Instance.GetCurrentYurushitoPlayerData();
		powerStars   = new List <GameObject>();

		powerEmptyStars  = new List <GameObject>();
		
		chargeStars  = new List <GameObject>();
		
		chargeEmptyStars  = new List <GameObject>();
		allpowerStars = new List <GameObject>();
		allchargeStars = new List <GameObject>();

	}
	
	//大きさのセット
	public void SetBringValue ()
	{
		//levelChange始まる前の数値を記録
		levelChangeFlag=false;
		// Resets the preview state and reloads the player data before SetSelectValue builds the
		// stars. CreateStar appends to the lists, so they must already be empty from dellStar or
		// Callback_GetSelectValue.
		nowYurushito =Singleton<YurushitoRepositories>.Instance.GetCurrentYurushitoPlayerData();
		previewStarPower = 0;
		previewStarCharge = 0;
		//開始画面設定
		SetSelectValue();
	}
	// 星を生み出す
	void CreateStar()
	{
		
		// Each slot below StarCountForPowerMax becomes one object: a filled star for the first
		// StarCountForPower slots, and a clickable empty star for the rest. With 3 filled of a
		// maximum of 5, slots 0 to 2 are filled and slots 3 and 4 are empty stars named with
		// suffixes 3 and 4.
		for (int i = 0; i < nowYurushito.StarCountForPowerMax; i++) {
			if(i<nowYurushito.StarCountForPower){

				// 星オブジェクトを作成
				GameObject obj = NGUITools.AddChild(powerWindow, this.StarPrefab);
				// All stars share one local position; StartAnim spreads them out by rotation.
				obj.transform.localPosition = new Vector3 (29, -144, 0);

				// The slot index in the name is what pushPowerEmptyStar matches to find a clicked
				// star.
				obj.name=this.StarPrefab.name+i.ToString();
				
				powerStars.Add(obj);
				allpowerStars.Add(obj);
			}else{
				// 星オブジェクトを作成
				GameObject emptyStar = NGUITools.AddChild(powerWindow, this.emptyStarPrefab);
				emptyStar.transform.localPosition =  new Vector3 (29, -144, 0);
				//ボタン設定
				EventDelegate onClickEvent = new EventDelegate(this, "pushPowerEmptyStar");
				onClickEvent.parameters[0].obj = emptyStar;
				emptyStar.transform.GetComponentInChildren<UIEventTrigger> ().onClick.Add (onClickEvent);
				
				emptyStar.name=emptyStarPrefab.name+i.ToString();
				powerEmptyStars.Add(emptyStar);
				allpowerStars.Add(emptyStar);

			}
		}
		// Charge stars are built the same way under chargeWindow.
		for (int i = 0; i < nowYurushito.StarCountForChargeMax; i++) {
			if(i<nowYurushito.StarCountForCharge){
				
				// 自分の子にして星オブジェクトを作成
				GameObject obj = NGUITools.AddChild(chargeWindow, this.StarPrefab);
				obj.transform.localPosition = new Vector3(0,127,0);
				obj.name=this.StarPrefab.name+i.ToString();
				chargeStars.Add(obj);
				allchargeStars.Add(obj);
			}else{
				// 星オブジェクトを作成
				GameObject emptyStar = NGUITools.AddChild(chargeWindow, this.emptyStarPrefab);
				emptyStar.transform.localPosition = new Vector3(0,127,0);
				//ボタン設定
				EventDelegate onClickEvent = new EventDelegate(this, "pushChargeEmptyStar");
				onClickEvent.parameters[0].obj = emptyStar;
				emptyStar.transform.GetComponentInChildren<UIEventTrigger> ().onClick.Add (onClickEvent);
				
				emptyStar.name=emptyStarPrefab.name+i.ToString();
				chargeEmptyStars.Add(emptyStar);
				allchargeStars.Add(emptyStar);

			}
		}	
	}
	void dellStar()
	{
		// Collects every star from the four working lists and destroys each one, then clears all
		// six lists. The all-lists hold the same objects, so they only need clearing.
		List <GameObject> dellObj = new List <GameObject>();
		foreach(GameObject obj in powerStars){
			dellObj.Add(obj);
		}
		foreach(GameObject emptyObj in powerEmptyStars){
			dellObj.Add(emptyObj);
		}
		foreach(GameObject obj in chargeStars){
			dellObj.Add(obj);
		}
		foreach(GameObject emptyObj in chargeEmptyStars){
			dellObj.Add(emptyObj);
		}
		foreach(GameObject Obj in dellObj){
			Destroy(Obj);
		}
		//リストを消す
		dellObj.Clear();
		chargeStars.Clear();
		chargeEmptyStars.Clear();
		powerEmptyStars.Clear();
		powerStars.Clear();
		allpowerStars.Clear();
		allchargeStars.Clear();
	}

	void SetSelectValue(){
		CreateStar();
		// Shows the current Power, and the Charge with a × prefix.
		powerWindow.transform.Find("Power_Math").gameObject.GetComponent<UILabel>().text = nowYurushito.Power.ToString();
		chargeWindow.transform.Find("Charge_Math").gameObject.GetComponent<UILabel>().text = "×"+ nowYurushito.Charge.ToString();

	}

	/// <summary>
	/// 開放する
	/// </summary>
	public void pushBring()
	{
		if( Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.STAR)>UseStar)
			return;
	}

		public void GotoShop(){
		}
	/// <summary>
	/// 最終確認(ゆるしと成長)
	/// </summary>
	public bool pushFinal()
	{
		//TutorialがENDじゃないとき
		if (!SingletonMonoBehaviour<TutorialController>.Instance.isTutorialEnd() && !SingletonMonoBehaviour<TutorialController>.Instance.isYurushitoLevelUp()) {
				return false;
		}
		//フェーズがあっていない時
		if (Phase != DialogBase.DialogPhase.Showing) {
			return false;
		}
		//情報が無い時
		if( !levelChangeFlag || UsePreviewStar > Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.STAR) )
			return false;
		

		// Commits only when a preview exists and the player holds at least UsePreviewStar items;
		// the checks above also require the Showing phase and either a finished tutorial or its
		// level-up step.
		levelChangeFlag=false;
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_YRSTLVUP);
		// The new counts are the filled stars plus the previewed slots, written to the player data
		// that is saved at the end.
		nowYurushito.StarCountForPower=previewStarPower+powerStars.Count;
		nowYurushito.StarCountForCharge=previewStarCharge+chargeStars.Count;
		//華を散らす
		for(int i=0;i<previewStarPower;i++){
				// The first previewStarPower empty stars are the previewed ones. The add button
				// and star clicks keep previewStarPower at or below powerEmptyStars.Count, so the
				// index stays in range.
				powerEmptyStars[i].GetComponentInChildren<Star>().SuccessEffectOff();
				powerEmptyStars[i].GetComponentInChildren<Star>().LevelupEffectOn();
		}
		for(int i=0;i<previewStarCharge;i++){
			chargeEmptyStars[i].GetComponentInChildren<Star>().SuccessEffectOff();
				chargeEmptyStars[i].GetComponentInChildren<Star>().LevelupEffectOn();
		}
		//スターを消費する
		UseStar=(previewStarPower+previewStarCharge)*6;
		Singleton<ItemDataRepositories>.Instance.ConsumeItems(ItemDataRepositories.STAR,UseStar);
		
		////ゆるしとの成長サービス 
		YurushitoMan.Get (0).Y_LevelUP ();

		// The labels show the value for the new level, so PowerList and ChargeList need an entry
		// at every index up to the maximum star count.
		powerWindow.transform.Find("Power_Math").GetComponent<UILabel>().text = nowYurushito.PowerList[previewStarPower+powerStars.Count].ToString();
		chargeWindow.transform.Find("Charge_Math").GetComponent<UILabel>().text = "×"+nowYurushito.ChargeList[previewStarCharge+chargeStars.Count].ToString();
		
		
		
		powerWindow.transform.Find("PowerPre_Math").gameObject.SetActive(false);
		chargeWindow.transform.Find("ChargePre_Math").gameObject.SetActive(false);
		powerWindow.transform.Find("Power_Math").localPosition = new Vector3(-172,-91,0);
		chargeWindow.transform.Find("Charge_Math").localPosition = new Vector3(-206,67,0);
		
		List <GameObject> movedPowerStars = new List<GameObject> () ;
		List <GameObject> movedChargeStars = new List<GameObject> () ;


		// sortPowerStar set NotVanish on exactly the previewed empty stars, so these move into the
		// filled list. They leave the empty lists only after both scans, which keeps the indices
		// stable while iterating.
		for(int i=0;i<powerEmptyStars.Count;i++){
			if (powerEmptyStars[i].GetComponentInChildren<Star> ().NotVanish) {
				powerStars.Add(powerEmptyStars[i]);
				
				movedPowerStars.Add(powerEmptyStars[i]);
			}
		}
		// The halo is dismissed only if a preview had started it.
		if(previewStarPower!=0){
			powerWindow.transform.Find("PowerRaiseHalo").gameObject.GetComponent<UniRaiseHalo>().OutAnim();
		}
		previewStarPower=0;
		for(int i=0;i<chargeEmptyStars.Count;i++){
			if (chargeEmptyStars[i].GetComponentInChildren<Star> ().NotVanish) {
				
				chargeStars.Add(chargeEmptyStars[i]);
				
				
				movedChargeStars.Add(chargeEmptyStars[i]);
			}
		}
		foreach (GameObject obj in movedPowerStars) {
			powerEmptyStars.Remove(obj);
		}
		foreach (GameObject obj in movedChargeStars) {
			chargeEmptyStars.Remove(obj);
		}
		if(previewStarCharge!=0){
			chargeWindow.transform.Find("ChargeRaiseHalo").gameObject.GetComponent<UniRaiseHalo>().OutAnim();
		}
		previewStarCharge=0;
			
		
		
		// The levels now include the moved stars.
		powerWindow.transform.Find("Power_LvMath").GetComponent<UILabel>().text=  powerStars.Count.ToString();
		chargeWindow.transform.Find("Charge_LvMath").GetComponent<UILabel>().text =  chargeStars.Count.ToString();
		leveluptelop.GetComponent<UniSuccessEffect>().DispAnim ();
		// Saves after the telop starts; the tutorial step advances later, when Update sees that
		// the telop has ended.
		Singleton <YurushitoRepositories>.Instance.SaveUserYurushitoPlayerDataList();
		return true;
		}
	/// <summary>
	/// Polls the level-up telop once per frame. After the telop ends, it moves
	/// YURUSHITO_LEVELUP_END to GO_MAP and stops, stops on TUTORIAL_END, and otherwise keeps
	/// polling.
	/// </summary>
	IEnumerator YurushitoLevelupend(){

		while(true){
			if(leveluptelop.GetComponent<UniSuccessEffect>().CheckEnd()){
				if(TutorialController.mymode ==TutorialController.Tutorialmode.YURUSHITO_LEVELUP_END){
					TutorialController.mymode  =TutorialController.Tutorialmode.GO_MAP;
					yield break;
				}else if(TutorialController.mymode ==TutorialController.Tutorialmode.TUTORIAL_END){
					
					yield break;
				}
			}
			yield return null;
		}
	}
	/// <summary>
	/// キャンセルボタン
	/// </summary>
	void pushCancel()
	{
	}

	public void UpdateStar()
	{
		// Recolours both sets of empty stars first, then prices the preview and refreshes the
		// level labels.
		sortPowerStar ();
		sortChargeStar ();
		UsePreviewStar=(previewStarCharge + previewStarPower) * 6;
		powerWindow.transform.Find ("Power_LvMath").GetComponent<UILabel> ().text = powerStars.Count.ToString ();
		chargeWindow.transform.Find ("Charge_LvMath").GetComponent<UILabel> ().text = chargeStars.Count.ToString ();
		//選択状態
		if (UsePreviewStar == 0) {
				levelChangeFlag = false; 
		} else {
				levelChangeFlag = true;
		}
		// The bring button lights fully only when the preview is non-empty and affordable;
		// otherwise it stays at half alpha.
		if (levelChangeFlag && Singleton<ItemDataRepositories>.Instance.GetItemCount (ItemDataRepositories.STAR) >= UsePreviewStar) {
			BringButton.GetComponent<UniBtn> ().Myclip.alpha = 1;
		} else {
			BringButton.GetComponent<UniBtn> ().Myclip.alpha = 0.5f;
		}
		// Clearing the flag means the next recompute waits for another input.
		IsUpdate = false;
		}

		public void pushPowerAddbutton(){
			//TutorialがENDじゃないとき
			if (!SingletonMonoBehaviour<TutorialController>.Instance.isTutorialEnd()) {
				// During the tutorial this button works only in YURUSHITO_POWERUP_END, and a press
				// that passes the checks below advances that step to YURUSHITO_LEVELUP.
				if(TutorialController.mymode!=TutorialController.Tutorialmode.YURUSHITO_POWERUP_END){
					return ;
				}
			}
			//フェーズがあっていない時
			if (Phase != DialogBase.DialogPhase.Showing) {
				return ;
			}
				// With no empty slots left, the player gets a one-time alert instead of a preview.
				if (powerEmptyStars.Count == 0) {
				if(!isAlert){
					isAlert=true;
					SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(
						new AlertDialog.AlertDialogCallback(YurushitoAlertCallback),
						AlertDialog.ButtonType.OK,
						"ゆるしとはりっぱに\n育ちました!", 0);
					}
					return ;
				}

				SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE (1);
				if(TutorialController.mymode ==TutorialController.Tutorialmode.YURUSHITO_POWERUP_END){
					TutorialController.mymode  =TutorialController.Tutorialmode.YURUSHITO_LEVELUP;
				}

				// Each press previews one more slot until filled plus previewed stars reach the
				// maximum; further presses still set IsUpdate but change nothing.
				if( previewStarPower+powerStars.Count< nowYurushito.StarCountForPowerMax){
					previewStarPower++;
				}
				IsUpdate = true;

	
	}

	public void pushChargeAddbutton (){
			//TutorialがENDじゃないとき
			if (!SingletonMonoBehaviour<TutorialController>.Instance.isTutorialEnd()) {
				
					// Unlike the power button, the charge button is blocked for the whole
					// tutorial.
					return ;
				
			}
			//フェーズがあっていない時
			if (Phase != DialogBase.DialogPhase.Showing) {
				return ;
			}
		
		if (chargeEmptyStars.Count == 0) {
			if (!isAlert) {
					isAlert = true;
					SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog (
			                	new AlertDialog.AlertDialogCallback (YurushitoAlertCallback),
			                	AlertDialog.ButtonType.OK,
			                	"ゆるしとはりっぱに\n育ちました!", 0);
			}
			
			return ;
		}
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE (1);
		if( previewStarCharge+chargeStars.Count< nowYurushito.StarCountForChargeMax){
			previewStarCharge++;
		}
	IsUpdate = true;
	}
		private void sortPowerStar(){
		// Charge previews are counted first here, so power pieces are priced after them: useStar
		// starts at previewStarCharge * 6 and rises by one per piece.
		int useStar=previewStarCharge * 6;
				for (int i = 0; i < powerEmptyStars.Count; i++) {
						if (i < previewStarPower) {
								// Each previewed star has six pieces. A piece gets state 0 when
								// the running total is affordable; otherwise it gets state 1, but
								// only if the star was not already marked NotVanish. With 10 items
								// and 2 power previews, star 0 covers items 1 to 6 and is all
								// state 0 with a success effect; star 1 covers items 7 to 12, so
								// four pieces get state 0, two get state 1, and it gets no success
								// effect.
								for (int a = 0; a < 6; a++) {
										useStar++;
										if (Singleton<ItemDataRepositories>.Instance.GetItemCount (ItemDataRepositories.STAR) >= useStar) {
												powerEmptyStars[i].GetComponentInChildren<Star> ().ChackStarPiece (a,0);
										} else if (Singleton<ItemDataRepositories>.Instance.GetItemCount (ItemDataRepositories.STAR) < useStar && !powerEmptyStars [i].GetComponentInChildren<Star> ().NotVanish) {
										powerEmptyStars[i].GetComponentInChildren<Star> ().ChackStarPiece (a,1);
										}
								}
								if (Singleton<ItemDataRepositories>.Instance.GetItemCount (ItemDataRepositories.STAR) >= useStar) {
										powerEmptyStars [i].GetComponentInChildren<Star> ().SuccessEffectOn ();
								}
								// NotVanish marks the star as previewed; pushFinal uses the mark
								// to decide which stars to move.
								powerEmptyStars [i].GetComponentInChildren<Star> ().NotVanish = true;
						} else {
								// Stars past the preview get state 2 on all pieces and lose the
								// mark and the effect.
								for (int a = 0; a < 6; a++) {
									powerEmptyStars[i].gameObject.transform.GetComponentInChildren<Star> ().ChackStarPiece ( a,2);
								}
								powerEmptyStars [i].GetComponentInChildren<Star> ().SuccessEffectOff ();
								powerEmptyStars [i].GetComponentInChildren<Star> ().NotVanish = false;
						}
				}


				// When a preview first appears, the preview value is shown, the halo starts and
				// the current value moves down from y -91 to -124. The preview value shows
				// PowerList at the previewed level.
				if (previewStarPower > 0) {
						if (!powerWindow.transform.Find ("PowerPre_Math").gameObject.activeSelf) {
								powerWindow.transform.Find ("PowerPre_Math").gameObject.SetActive (true);
								powerWindow.transform.Find ("PowerRaiseHalo").gameObject.GetComponent<UniRaiseHalo> ().StartAnim ();
								powerWindow.transform.Find ("Power_Math").localPosition = new Vector3 (-172, -124, 0);


						}
						powerWindow.transform.Find ("PowerPre_Math").gameObject.GetComponent<UILabel> ().text = nowYurushito.PowerList [previewStarPower + powerStars.Count].ToString ();
						
				} else if (powerWindow.transform.Find ("PowerPre_Math").gameObject.activeSelf) {
						// When the preview is back at zero, the layout is reverted.
						powerWindow.transform.Find ("PowerPre_Math").gameObject.SetActive (false);
						powerWindow.transform.Find ("PowerRaiseHalo").gameObject.GetComponent<UniRaiseHalo> ().OutAnim ();
						powerWindow.transform.Find ("Power_Math").localPosition = new Vector3 (-172, -91, 0);
				}

		}
		private void sortChargeStar(){
		
				// Here power previews are counted first, the mirror of sortPowerStar, so each
				// side's pieces show as affordable only after the other side's cost is covered.
				int useStar=previewStarPower * 6;
				for (int i = 0; i < chargeEmptyStars.Count; i++) {
						if (i < previewStarCharge) {
								for (int a = 0; a < 6; a++) {
										useStar++;
										if (Singleton<ItemDataRepositories>.Instance.GetItemCount (ItemDataRepositories.STAR) >= useStar) {
												chargeEmptyStars[i].GetComponentInChildren<Star> ().ChackStarPiece (a,0);
										} else if (Singleton<ItemDataRepositories>.Instance.GetItemCount (ItemDataRepositories.STAR) <= useStar && !chargeEmptyStars [i].GetComponentInChildren<Star> ().NotVanish) {
										chargeEmptyStars[i].GetComponentInChildren<Star> ().ChackStarPiece (a,1);
										}
								}
								if (Singleton<ItemDataRepositories>.Instance.GetItemCount (ItemDataRepositories.STAR) >= useStar) {
										chargeEmptyStars [i].GetComponentInChildren<Star> ().SuccessEffectOn ();
								}
								chargeEmptyStars [i].GetComponentInChildren<Star> ().NotVanish = true;
						} else {
								for (int a = 0; a < 6; a++) {
									chargeEmptyStars[i].gameObject.transform.GetComponentInChildren<Star> ().ChackStarPiece (a, 2);
								}
								chargeEmptyStars [i].GetComponentInChildren<Star> ().SuccessEffectOff ();
								chargeEmptyStars [i].GetComponentInChildren<Star> ().NotVanish = false;
						}
				}
				
				
				if (previewStarCharge > 0) {
						if (!chargeWindow.transform.Find ("ChargePre_Math").gameObject.activeSelf) {
								// The charge value moves up from y 67 to 32 while the preview is
								// shown.
								chargeWindow.transform.Find ("Charge_Math").localPosition = new Vector3 (-206, 32, 0);
								chargeWindow.transform.Find ("ChargeRaiseHalo").gameObject.GetComponent<UniRaiseHalo> ().StartAnim ();
								chargeWindow.transform.Find ("ChargePre_Math").gameObject.SetActive (true);
								
								
						}
						chargeWindow.transform.Find ("ChargePre_Math").gameObject.GetComponent<UILabel> ().text = "×" + nowYurushito.ChargeList [previewStarCharge + chargeStars.Count].ToString ();
					
				} else if (chargeWindow.transform.Find ("ChargePre_Math").gameObject.activeSelf) {
						chargeWindow.transform.Find ("Charge_Math").localPosition = new Vector3 (-206, 67, 0);
						chargeWindow.transform.Find ("ChargeRaiseHalo").gameObject.GetComponent<UniRaiseHalo> ().OutAnim ();
						chargeWindow.transform.Find ("ChargePre_Math").gameObject.SetActive (false);
				}
		

		}

	void pushPowerEmptyStar(GameObject obj){
			//TutorialがENDじゃないとき
			if (!SingletonMonoBehaviour<TutorialController>.Instance.isTutorialEnd()) {
				return ;
			}
			//フェーズがあっていない時
			if (Phase != DialogBase.DialogPhase.Showing) {
				return ;
			}
			// The sound plays before the empty-list check.
			SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE (1);
			if (powerEmptyStars.Count == 0) {
					return;
			}
			//押された星が何番目の星か
			for(int i=0;i<powerEmptyStars.Count;i++){
				// Matches by name, which holds the slot index, and previews every empty star up to
				// and including the clicked one. With two filled stars and empty stars named with
				// suffixes 2, 3 and 4, clicking suffix 3 finds index 1 and sets previewStarPower
				// to 2.
				if(powerEmptyStars[i].name==obj.name){
					previewStarPower=i+1;
					break;
				}
			}
			// Clicks set the flag directly; UpdateStar recomputes it on the next frame.
			levelChangeFlag = true;
			IsUpdate = true;
	}
	void pushChargeEmptyStar(GameObject obj){
			//TutorialがENDじゃないとき
			if (!SingletonMonoBehaviour<TutorialController>.Instance.isTutorialEnd()) {
				return ;
			}
			//フェーズがあっていない時
			if (Phase != DialogBase.DialogPhase.Showing) {
				return ;
			}
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE (1);
		if(chargeEmptyStars.Count==0){
			return;
		}
		//押された星が何番目の星か
		for(int i=0;i<chargeEmptyStars.Count;i++){
			// Same name lookup for charge stars.
			if(chargeEmptyStars[i].name==obj.name){
				previewStarCharge=i+1;
				break;
			}
		}
		levelChangeFlag = true;
		IsUpdate = true;
	}
	/// <summary>
	/// Clears isAlert so the next attempt with no empty slots can alert again, and always returns
	/// true.
	/// </summary>
	public bool YurushitoAlertCallback (AlertDialog.CurrentStatus sts, int buttonIndex){
		//キープ解除
			isAlert = false;
			return true;
		}
}
