/*
 * Selection dialog that lists every entry of the user's Yurushito player data list as a card in a
 * scrolling grid and lets the player switch the current one. Update moves the DialogBase phase
 * from ShowBefore through ShowAnim to Showing, and from ShowAfter through EndAnim to Exit. Within
 * each animation phase, mystate advances one stage per frame and waits on TweenPosition
 * components. Clicking a card calls Receive, which records SelectYurushito; ChangeButton then sets
 * ChangeFlag, so EndAnim swaps the player object for the chosen entry's prefab, saves the list and
 * destroys the cards.
 */
using System.Collections.Generic;
using System;
using System.Globalization;

using UnityEngine;

public class ShitoSelectDialog : DialogBase
{
	#region structure

	/// <summary>
	/// Element type the JSON select data is mapped into; this dialog itself builds its cards from
	/// YurushitoPlayerData instead.
	/// </summary>
	public class SelectInformation
	{
		public int ShitoID;
		public string ShitoName = string.Empty;
		public int ShitoPower;
		public float ShitoChargePower;
	}

	[SerializeField]
	private GameObject selectContentPrefab;	// 生成する

	[SerializeField]
	private GameObject selectBag;	// 鞄

	[SerializeField]
	private UIGrid selectGrid;		// 親Grid

	public	UIScrollView selectScroll; // リストスクロール

	public GameObject playerObject;

	#endregion
	
	#region field
	
	/// <summary>
	/// Tween on the current player object, refreshed in EndAnim from the object tagged Player and
	/// again after the replacement object is spawned.
	/// </summary>
	private TweenPosition Playertween;

	/// <summary>
	/// selectData and selectContentList are rebuilt together in SetSelectValue, and each entry adds
	/// exactly one card, so card i belongs to entry i; UpdateSelect and Receive rely on that shared
	/// indexing.
	/// </summary>
	private List<YurushitoData.YurushitoPlayerData> selectData;
	/// <summary>
	/// Null until a card is clicked; ShowBefore resets it to null on every show.
	/// </summary>
	public YurushitoData.YurushitoPlayerData SelectYurushito;//セレクトオブジェクト判定
	private List<GameObject> selectContentList;

	// アニメーションの状態
	enum AnimState {
		Start = 0,
		baganim,
		viewAnim,
		ChangeYurushito,
		MoveYurushito,
		Change,
		ended,
	}
	/// <summary>
	/// Current stage of StartAnim or EndAnim, reset to Start when either phase begins. StartAnim
	/// uses Start, baganim, viewAnim and ended; EndAnim uses all seven values.
	/// </summary>
	AnimState mystate;

	/// <summary>
	/// Set by ChangeButton. EndAnim runs the swap stages only when it is true, and while it is set
	/// a further change request is refused.
	/// </summary>
	private bool ChangeFlag;
	[SerializeField]
	private GameObject ChangeObject;
	[SerializeField]
	private GameObject CancelObject;

	[SerializeField]
	private GameObject StatusView;

	[SerializeField]
	private GameObject PlayerPrefab;

	[SerializeField]
	private GameObject Yurushitoparent;

	[SerializeField]
	private GameObject curtain;


	#endregion
	
	#region public method
	
	// セレクト情報の取得
	public void GetSelectData() {
		// Builds the cards first, then overwrites their sprites, labels and click handlers from
		// the same data; the reverse order would index an empty card list.
		SetSelectValue();
		UpdateSelect();
	}
	
	// ダイアログ準備
	public void PrepareDialog() {
		ShowDialog();
	}

	#endregion
	
	#region callback method

    /// <summary>
    /// Fills the status view once when the component starts; EndAnim reloads it after a swap.
    /// </summary>
    private void Start() {
		StatusView.GetComponent<YurushitoStatusview>().LoadStatus();
    }

    #endregion
	
	#region MonoBehaviour
	// Update is called once per frame
	protected override void Update () {
		base.Update ();
		
		switch (Phase) {
		case DialogPhase.None:
			break;
			
		// Per-show reset: clear the previous choice and flag. Place the scroll view at x = -3000
		// with a clip offset of +3000. Restart the animation stage and build the cards before the
		// opening animation starts.
		case DialogPhase.ShowBefore:
			ChangeFlag = false;
			SelectYurushito = null;
			selectScroll.transform.localPosition = new Vector3(-3000.0f, 17.0f,0);
			selectScroll.GetComponent<UIPanel>().clipOffset = new Vector3(3000.0f,0,0);
			mystate = AnimState.Start;
			GetSelectData();
			Phase = DialogPhase.ShowAnim;
			break;
			
		// StartAnim is called every frame while in ShowAnim and itself sets Showing when its last
		// stage runs.
		case DialogPhase.ShowAnim:
			StartAnim();
			break;
			
		case DialogPhase.Showing:
			break;
			
		case DialogPhase.ShowAfter:			
			// Restarting mystate makes EndAnim begin at its first stage on the next frame.
			Phase = DialogPhase.EndAnim;
			mystate = AnimState.Start;
			break;
			
		case DialogPhase.EndAnim:
			EndAnim();
			break;
			
		case DialogPhase.Exit:
			Phase = DialogPhase.None;
			gameObject.SetActive(false);
			break;
			
		default:
			Debug.LogError("StageSelect / Unknown Phase : " + Phase);
			break;
		}
	}

	/// <summary>
	/// Opening sequence, one stage per frame: slide the bag in from x = 861 to 0 and wait until its
	/// tween has disabled itself. Then scroll the list by -20, slide both buttons to y = -225 and
	/// enter Showing.
	/// </summary>
	private void StartAnim(){
	
		var bag = selectBag.GetComponent<TweenPosition> ();

		switch (mystate) {
		//折りたたみ展開アニメーション
		case AnimState.Start:				
			// Keeps the bag's current y and tweens only x.
			bag.from =new Vector3(861,selectBag.transform.localPosition.y,0);
			bag.to = new Vector3(0,selectBag.transform.localPosition.y,0);
			bag.ResetToBeginning();
			bag.enabled = true;
			mystate = AnimState.baganim;
			break;
			
		//吹き出しアニメーションを待機
		case AnimState.baganim:
			// The tween is treated as finished once its enabled flag turns off; until then this
			// stage repeats every frame.
			if(!bag.enabled){
				mystate = AnimState.viewAnim;}
				
			break;
			
		//内容を展開するアニメ-ション-
		case AnimState.viewAnim:
			selectScroll.Scroll(-20f);
			mystate = AnimState.ended;
			break;
		
		//終了処理
		case AnimState.ended:
			var buttonTween = CancelObject.GetComponent<TweenPosition> ();
			buttonTween.from = CancelObject.transform.localPosition;
			buttonTween.to = new Vector3(CancelObject.transform.localPosition.x,-225,0);
			buttonTween.ResetToBeginning();
			buttonTween.enabled = true;
			buttonTween = ChangeObject.GetComponent<TweenPosition> ();
			buttonTween.from = ChangeObject.transform.localPosition;
			buttonTween.to = new Vector3(ChangeObject.transform.localPosition.x,-225,0);
			buttonTween.ResetToBeginning();
			buttonTween.enabled = true;
			Phase = DialogPhase.Showing;
			break;
		}
	
	}
	/// <summary>
	/// Closing sequence, one stage per frame. It slides the buttons down and the bag out to x =
	/// 861. Without a change it ends there. With ChangeFlag set it walks the current player to x =
	/// 500, spawns the chosen entry's prefab at x = 1000, walks it to 0 and closes the curtain.
	/// </summary>
	private void EndAnim() {
		var bag = selectBag.GetComponent<TweenPosition> ();
		// Re-queried every frame; when nothing tagged Player exists, playerObject becomes null but
		// Playertween keeps its previous value.
		playerObject = GameObject.FindGameObjectWithTag("Player");		
		if(playerObject!=null){
				Playertween = playerObject.gameObject.GetComponent<TweenPosition>();
		}
		switch (mystate) {
		//折りたたみ展開アニメーション
		case AnimState.Start:		
			var buttonTween = CancelObject.GetComponent<TweenPosition> ();
			buttonTween.from = CancelObject.transform.localPosition;
			buttonTween.to = new Vector3(CancelObject.transform.localPosition.x,-1097,0);
			buttonTween.ResetToBeginning();
			buttonTween.enabled = true;
			buttonTween = ChangeObject.GetComponent<TweenPosition> ();
			buttonTween.from = ChangeObject.transform.localPosition;
			buttonTween.to = new Vector3(ChangeObject.transform.localPosition.x,-1102,0);
			buttonTween.ResetToBeginning();
			buttonTween.enabled = true;
			bag.from =new Vector3(0,selectBag.transform.localPosition.y,0);
			bag.to = new Vector3(861,selectBag.transform.localPosition.y,0);
			bag.ResetToBeginning();
			bag.enabled = true;
			mystate = AnimState.baganim;
			break;
			
		//吹き出しアニメーションを待機
		case AnimState.baganim:
			if(!bag.enabled){
				mystate = AnimState.viewAnim;}
				
			break;
			
		//内容を展開するアニメ-ション-
		case AnimState.viewAnim:
			// Without an accepted change the sequence skips straight to ended.
			if(ChangeFlag){
				curtain.GetComponent<UniCurtain>().OpenAnim();
				Playertween.from = new Vector3(0,playerObject.transform.localPosition.y,0);
				Playertween.to = new Vector3(500,playerObject.transform.localPosition.y,0);
				Playertween.ResetToBeginning();
				Playertween.enabled = true;
				YurushitoMan.Get(0).M_Walk();
				mystate =AnimState.ChangeYurushito;
			}else{
				mystate =AnimState.ended;
			}
			break;
			
		case AnimState.ChangeYurushito:
			if(!Playertween.enabled){
				// Runs once the exit tween has finished. It stores the choice as current and loads
				// the prefab named after its YurushitoID, e.g. ID 3 loads "Yurushito/Yurushito3".
				// It then replaces the old object and saves the list.
				Singleton<YurushitoRepositories>.Instance.SetCurrentYurushitoPlayerData( SelectYurushito );
				PlayerPrefab = Resources.Load("Yurushito/Yurushito"+Singleton<YurushitoRepositories>.Instance.GetCurrentYurushitoPlayerData().YurushitoID.ToString()) as GameObject;
				YurushitoMan.Clear();
				Destroy(playerObject);
				playerObject = null;
				Singleton<YurushitoRepositories>.Instance.SaveUserYurushitoPlayerDataList();
				// The new object starts off to the right at x = 1000 with a negative x scale,
				// which mirrors it horizontally; the Change stage restores a positive scale after
				// it arrives.
				playerObject = NGUITools.AddChild(Yurushitoparent, PlayerPrefab);
				playerObject.layer = 11;
				playerObject.transform.localPosition = new Vector3(1000,146,0);
				playerObject.transform.localScale = new Vector3 (-1000, 1000, 1);
				playerObject.SetActive(true);
				playerObject.GetComponent<PlayerObject>().Initialize(Singleton<YurushitoRepositories>.Instance.GetCurrentYurushitoPlayerData().YurushitoID);
				playerObject.GetComponent<PlayerObject>().changePlayer(Singleton<YurushitoRepositories>.Instance.GetCurrentYurushitoPlayerData().YurushitoID);
				Singleton<YurushitoRepositories>.Instance.SetCurrentYurushitoPlayerData( SelectYurushito );
				YurushitoMan.Clear();
				Singleton<YurushitoRepositories>.Instance.SaveUserYurushitoPlayerDataList();
				mystate =AnimState.MoveYurushito;	
			}
			break;
		case AnimState.MoveYurushito:
			// YurushitoMan was cleared above, so this stage waits until it holds an entry again.
			// Only then does it reload the status and tween the new object from x = 1000 to 0.
			if(YurushitoMan.Count()!=0){
				StatusView.GetComponent<YurushitoStatusview>().LoadStatus();
				Playertween = playerObject.gameObject.GetComponent<TweenPosition>();
			Playertween.from = new Vector3(1000, playerObject.transform.localPosition.y,0);
			Playertween.to = new Vector3(0,playerObject.transform.localPosition.y,0);
			Playertween.ResetToBeginning();
			Playertween.enabled = true;
			mystate =AnimState.Change;	
			}
			break;
		case AnimState.Change:
			// After the new object arrives: close the curtain, restore the positive x scale and
			// finish on the next frame.
			if(!Playertween.enabled){
				curtain.GetComponent<UniCurtain>().CloseAnim();
				playerObject.transform.localScale = new Vector3 (1000, 1000, 1);
				mystate =AnimState.ended;
				YurushitoMan.Get(0).M_Idling();
			}
			break;
			
		//終了処理
		case AnimState.ended:
			// Cards are destroyed on every close, so the next ShowBefore rebuilds them from fresh
			// data.
			DestSelectContent();
			Phase = DialogPhase.Exit;
			break;
		}
	}

	/// <summary>
	/// Empties selectContentList and destroys each card it held; Unity carries out the destruction
	/// at the end of the frame.
	/// </summary>
	private void DestSelectContent(){
		
		List<GameObject> destroyObject = new List<GameObject> ();
		foreach (var item in selectContentList) {
			destroyObject.Add(item);
		}
		selectContentList.Clear ();
		
		foreach (var item in destroyObject) {
			Destroy( item );
		}
		destroyObject.Clear();
	}

	#endregion
	
	#region private method
	
	private void Callback_GetSelectValue() {
		selectData = Singleton<YurushitoRepositories>.Instance.GetUserYurushitoPlayerDataList();
		selectContentList = new List<GameObject>();
		SetSelectValue();
	}

	/// <summary>
	/// Creates one card per entry of the user's list, in list order, under selectGrid. Captured
	/// entries get element and rarity icons, star counts, sprite digits for Power and Charge, and a
	/// click handler. Meeted entries get a half-transparent portrait with icons hidden. Any other
	/// state shows a placeholder sprite at double scale.
	/// </summary>
	private void SetSelectValue() {
		selectData = Singleton<YurushitoRepositories>.Instance.GetUserYurushitoPlayerDataList();
		selectContentList = new List<GameObject>();
		GameObject selectContent;
		foreach (var item in selectData) {
			if(item.YurushitoCapturedType==YurushitoData.YurushitoCapturedType.Captured){
				selectContent = NGUITools.AddChild(selectGrid.gameObject, selectContentPrefab);
				selectContent.name = selectContentPrefab.name + item.YurushitoID.ToString();
				// Initial x spacing is 200 per ID for captured cards and 500 for the others;
				// selectGrid is enabled at the end to lay the children out.
				selectContent.transform.localPosition = new Vector3(item.YurushitoID * 200.0f, 0.0f, 0.0f);

				//属性アイコンの表示
				selectContent.transform.Find("PowerIcon").GetComponent<UISprite>().spriteName = SingletonMonoBehaviour<FontManager>.Instance.GetYurushitoElementIcon(item.YurushitoType);

				//ランクアイコンの表示
				selectContent.transform.Find("RareIcon").GetComponent<UISprite>().spriteName = SingletonMonoBehaviour<FontManager>.Instance.GetYurushitoRareIcon(item.YurushitoType);

				//セレクト内部の値の変更
				selectContent.transform.Find("Power_Level").GetComponent<UILabel>().text = item.StarCountForPower.ToString();
				selectContent.transform.Find("Charge_Level").GetComponent<UILabel>().text = item.StarCountForCharge.ToString();
				// Portrait sprite from the two-digit ID, e.g. ID 7 gives "yurushito_07".
				selectContent.transform.Find("PlayerObject").GetComponent<UISprite>().spriteName = "yurushito_"+item.YurushitoID.ToString("00");
				selectContent.transform.Find("PlayerObject").GetComponent<UISprite>().MakePixelPerfect();	
				selectContentList.Add(selectContent);
//数値用動的UIの生成
				for(int i = 0; i < item.Power.ToString().Length; i++)
				{
					// One sprite per character of Power's string, each a child of Power_Math. E.g.
					// Power 125 gives three sprites with indices 1, 2 and 5 at x = 0, -3 and -6
					// before the grid lays them out.
					var digit = NGUITools.AddChild(selectContent.transform.Find("Power_Math").gameObject, SingletonMonoBehaviour<FontManager>.Instance.numberBase);
					digit.transform.localPosition = new Vector3 (-3f * i, 0f, 5f);
					digit.name = "Number" + i.ToString();
					digit.layer = 14;
					digit.GetComponent<UISprite>().spriteName = SingletonMonoBehaviour<FontManager>.Instance.returnsprite (item.YurushitoType,int.Parse(item.Power.ToString().Substring(i,1))).name;
					digit.GetComponent<UISprite>().MakePixelPerfect();
					digit.GetComponent<UISprite>().transform.localScale = new Vector3(0.5f,0.5f,0.5f);
				}
				selectContent.transform.Find("Power_Math").GetComponent<UIGrid>().enabled = true;

				// An extra sprite from the same font, index 11, placed at (10, -77) on the card
				// itself rather than inside either digit grid.
				var symbolSprite = NGUITools.AddChild(selectContent.gameObject, SingletonMonoBehaviour<FontManager>.Instance.numberBase);
				symbolSprite.GetComponent<UISprite>().spriteName = SingletonMonoBehaviour<FontManager>.Instance.returnsprite (item.YurushitoType,11).name;
				symbolSprite.GetComponent<UISprite>().MakePixelPerfect();
				symbolSprite.transform.localScale = new Vector3(0.3f,0.3f,0.3f);
				symbolSprite.transform.localPosition = new Vector3(10f,-77f,5f);
				
				// Digits step 26 units right. E.g. Charge 1.5 gives sprites for 1, the decimal
				// point and 5 at x = 0, 26 and 52.
				for(int i = 0; i < item.Charge.ToString(CultureInfo.InvariantCulture).Length; i++)
				{
					var digit = NGUITools.AddChild(selectContent.transform.Find("Charge_Math").gameObject, SingletonMonoBehaviour<FontManager>.Instance.numberBase);
					digit.transform.localPosition = new Vector3 (26f * i, 0f, 5f);
					digit.name = "Number" + i.ToString();
					digit.layer = 14;

					// Charge is formatted in the invariant culture, so a decimal point shows up as "."
					// and uses sprite index 10 instead of being parsed as a digit.
					if(item.Charge.ToString(CultureInfo.InvariantCulture).Substring(i,1) == "."){
						digit.GetComponent<UISprite>().spriteName = SingletonMonoBehaviour<FontManager>.Instance.returnsprite (
							item.YurushitoType,10).name;
						digit.transform.localPosition = new Vector3(digit.transform.localPosition.x,0f,digit.transform.localPosition.z);
					}else{
						digit.GetComponent<UISprite>().spriteName = SingletonMonoBehaviour<FontManager>.Instance.returnsprite (
							item.YurushitoType,int.Parse(item.Charge.ToString(CultureInfo.InvariantCulture).Substring(i,1))).name;
					}
					digit.GetComponent<UISprite>().MakePixelPerfect();
					digit.GetComponent<UISprite>().transform.localScale = new Vector3(0.5f,0.5f,0.5f);
				}
				
				selectContent.transform.Find("Charge_Math").GetComponent<UIGrid>().enabled = true;

				// NGUI EventDelegate bound by name to Receive, with the card as its one GameObject
				// argument, so a click reports which card was hit.
				EventDelegate ed = new EventDelegate(this,"Receive");
				ed.parameters[0].obj = selectContent;
				selectContent.GetComponent<UIEventTrigger>().onClick.Add(ed);
			}
			else if(item.YurushitoCapturedType==YurushitoData.YurushitoCapturedType.Meeted){//出会っているが仲間ではない時
				selectContent = NGUITools.AddChild(selectGrid.gameObject, selectContentPrefab);
				selectContent.name = selectContentPrefab.name + item.YurushitoID.ToString();
				selectContent.transform.localPosition = new Vector3(item.YurushitoID * 500.0f, 0.0f, 0.0f);
				selectContent.transform.Find("PlayerObject").GetComponent<UISprite>().alpha = 0.5f;
				selectContent.transform.Find("PowerIcon").gameObject.SetActive(false);
				selectContent.transform.Find("Charge_Icon").gameObject.SetActive(false);
				selectContent.transform.Find("RareIcon").gameObject.SetActive(false);
				selectContent.transform.Find("PlayerObject").GetComponent<UISprite>().spriteName = "yurushito_"+item.YurushitoID.ToString("00");
				selectContent.transform.Find("PlayerObject").GetComponent<UISprite>().MakePixelPerfect();
				selectContent.transform.Find("Power_Level").GetComponent<UILabel>().text = string.Empty;
				selectContent.transform.Find("Charge_Level").GetComponent<UILabel>().text = string.Empty;
				selectContentList.Add(selectContent);
			}
			else{
				selectContent = NGUITools.AddChild(selectGrid.gameObject, selectContentPrefab);
				selectContent.name = selectContentPrefab.name + item.YurushitoID.ToString();
				selectContent.transform.localPosition = new Vector3(item.YurushitoID * 500.0f, 0.0f, 0.0f);
				selectContent.transform.Find("PlayerObject").GetComponent<UISprite>().spriteName = "00_no_question";
				selectContent.transform.Find("PlayerObject").GetComponent<UISprite>().MakePixelPerfect();
				selectContent.transform.Find("PlayerObject").localScale =  Vector3.one*2;
				selectContent.transform.Find("PowerIcon").gameObject.SetActive(false);
				selectContent.transform.Find("Charge_Icon").gameObject.SetActive(false);
				selectContent.transform.Find("RareIcon").gameObject.SetActive(false);
				selectContent.transform.Find("Power_Level").GetComponent<UILabel>().text = string.Empty;
				selectContent.transform.Find("Charge_Level").GetComponent<UILabel>().text = string.Empty;
				selectContentList.Add(selectContent);
			}
		}
		// Index label shows current ID + 1 over the list size, e.g. ID 2 in a list of 5 gives
		// "3/5". It matches Receive, which shows list position + 1, only while IDs equal list
		// positions.
		selectBag.transform.Find("SelectIndex").GetComponent<UILabel>().text = (Singleton<YurushitoRepositories >.Instance.GetCurrentYurushitoPlayerData().YurushitoID+1).ToString()+"/"+Singleton<YurushitoRepositories >.Instance.GetUserYurushitoPlayerDataList().Count;
		selectGrid.enabled = true;
	}

	/// <summary>
	/// Second pass over the cards built by SetSelectValue, indexed in parallel with selectData, so
	/// it must run after SetSelectValue. Captured cards get labels, and a click handler only if
	/// none exists, so repeated calls don't stack handlers. Other cards lose all click handlers and
	/// get alpha 0.5 for Meeted and 0.2 otherwise.
	/// </summary>
	public void UpdateSelect(){
	
		for(int i = 0 ; i < selectData.Count; i++){
			// Portrait name here comes from the list index, e.g. index 4 gives "yurushito_04", and
			// the portrait is set to 1.5 scale.
			selectContentList[i].transform.Find("PlayerObject").GetComponent<UISprite>().spriteName = "yurushito_"+i.ToString("00");
			selectContentList[i].transform.Find("PlayerObject").GetComponent<UISprite>().MakePixelPerfect();	
			selectContentList[i].transform.Find("PlayerObject").GetComponent<UISprite>().transform.localScale =  Vector3.one*1.5f;
			if(selectData[i].YurushitoCapturedType==YurushitoData.YurushitoCapturedType.Captured){
				selectContentList[i].name = selectContentPrefab.name + selectData[i].YurushitoID.ToString();
				selectContentList[i].transform.Find("PlayerObject").GetComponent<UISprite>().alpha = 1;
				selectContentList[i].transform.Find("Name_Label").GetComponent<UILabel>().text = selectData[i].YurushitoName.ToString();
				selectContentList[i].transform.Find("Power_Level").GetComponent<UILabel>().text = selectData[i].StarCountForPower.ToString();
				// Power_Math and Charge_Math also parent the digit sprites; this sets text on a
				// UILabel found on those same objects.
				selectContentList[i].transform.Find("Power_Math").GetComponent<UILabel>().text = selectData[i].Power.ToString();
				selectContentList[i].transform.Find("Charge_Level").GetComponent<UILabel>().text = selectData[i].StarCountForCharge.ToString();
				selectContentList[i].transform.Find("Charge_Math").GetComponent<UILabel>().text = selectData[i].Charge.ToString();
				EventDelegate ed = new EventDelegate(this,"Receive");
				ed.parameters[0].obj = selectContentList[i];
				if(selectContentList[i].GetComponent<UIEventTrigger>().onClick.Count == 0){
					selectContentList[i].GetComponent<UIEventTrigger>().onClick.Add(ed);}
			}
			else{
				if(selectData[i].YurushitoCapturedType==YurushitoData.YurushitoCapturedType.Meeted){
					selectContentList[i].transform.Find("PlayerObject").GetComponent<UISprite>().alpha = 0.5f;
					}
				else{
					selectContentList[i].transform.Find("PlayerObject").GetComponent<UISprite>().alpha = 0.2f;
				}
				selectContentList[i].transform.Find("Name_Label").GetComponent<UILabel>().text = string.Empty;
				selectContentList[i].transform.Find("Power_Level").GetComponent<UILabel>().text = string.Empty;
				selectContentList[i].transform.Find("Power_Math").GetComponent<UILabel>().text = string.Empty;
				selectContentList[i].transform.Find("Charge_Level").GetComponent<UILabel>().text = string.Empty;
				selectContentList[i].transform.Find("Charge_Math").GetComponent<UILabel>().text = string.Empty;
				selectContentList[i].GetComponent<UIEventTrigger>().onClick.Clear();
			}		
		}
	}

	public void pushRight()
	{
		selectScroll.Scroll (2f);
	}

	public void pushLeft()
	{
		selectScroll.Scroll (-2f);
	}
	/// <summary>
	/// Ignored outside Showing, so clicks during the slide animations do nothing. Removing the
	/// prefab-name prefix from the card name gives the ID, e.g. "Card12" with prefab "Card" gives
	/// 12. The matching entry becomes SelectYurushito with its SelectWindow shown; every other
	/// card's window is hidden.
	/// </summary>
	void Receive( GameObject obj)
	{
		if (Phase != DialogPhase.Showing) {	return;	}

		var idText = obj.name.Remove(0, this.selectContentPrefab.name.Length);
		for (int i = selectData.Count - 1; i >= 0; i--) {
				if(selectData[i].YurushitoID == int.Parse( idText )){
					SelectYurushito = selectData[i];		
					selectContentList[i].transform.Find("SelectWindow").gameObject.SetActive(true);
					// Label uses list position + 1, not the ID.
					selectBag.transform.Find("SelectIndex").GetComponent<UILabel>().text = (i+1).ToString()+"/"+Singleton<YurushitoRepositories>.Instance.GetUserYurushitoPlayerDataList().Count;			
				}else{						
					selectContentList[i].transform.Find("SelectWindow").gameObject.SetActive(false);
				}
		}
	}

	/// <summary>
	/// Alert callback that always returns true; passed to OpenDialog below.
	/// </summary>
	bool StopCallback(AlertDialog.CurrentStatus sts, int buttonIndex) {
		return true;
	}	

	/// <summary>
	/// Returns true only when a change was accepted. That requires Showing, a clicked entry that
	/// differs from the current one and no pending change. Accepting moves the phase to ShowAfter,
	/// so EndAnim runs the swap stages.
	/// </summary>
	public bool ChangeButton(){
		//クリックされているかの
		if (Phase != DialogPhase.Showing ||
			SelectYurushito == null) {
			return false;
		}
		// Choosing the current entry opens an OK alert instead and leaves the phase unchanged.
		if (SelectYurushito.YurushitoID == Singleton<YurushitoRepositories >.Instance.GetCurrentYurushitoPlayerData().YurushitoID) {
			SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog (StopCallback, AlertDialog.ButtonType.OK, "現在選択中です！", 0);
			return false;
		} else if ( ChangeFlag ){
			return false ;
		}
		Phase = DialogPhase.ShowAfter; 

		ChangeFlag =true;
		return true;
	}
		#endregion

}
