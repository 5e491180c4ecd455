/*
 * Builds a shop screen's item buttons and routes taps on them to purchase dialogs. On Start it
 * reads nine item prices from ItemDataRepositories and formats them. It also looks up the named
 * button objects and collects them in one ordered list, then starts a coroutine that waits for
 * _shopItemDataList and adds count digits under some extra buttons. Each tap handler records the
 * chosen item, phrase and price in shared fields and opens an ItemBuyDialog with a fixed index
 * through StartBuyItem, while touch-down/up handlers play a sound and scale the pressed sprite.
 * Update keeps the page arrows in step with the visible panel, and the notify and dialog callbacks
 * forward to the Shop component on ShopCamera or to the ShopDialog and AlertDialog singletons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ShopPage : MonoBehaviour
{
	/// <summary>
	/// Phrase for each of the nine fixed items; the matching onTap handler copies one into
	/// _currentResultString, and AlertDialogCallback puts it in front of the completion line of the
	/// OK message.
	/// </summary>
	private string lifeResultString = "ライフを";
	private string starResultString = "スターを";
	private string turnCountResultString = "ターンの実を";
	private string turnTimeResultString = "タイムの実を";
	private string longResultString = "ゆるいロンギヌスを";
	private string impactResultString = "インパクトピースを";
	private string ballResultString  = "ゆるボールを";
	private string superBallResultString  = "スーパーゆるボールを";
	private string angelBallResultString = "エンジェルボールを";



	/// <summary>
	/// Prefab cloned once per purchase in StartBuyItem; the clone's ItemBuyDialog component is used
	/// without a null check, so the prefab has to carry one.
	/// </summary>
	[SerializeField] private GameObject itemObject;
	private GameObject buyButtonObj;
	private UIScrollView _scrollView;


	private UI2DSprite lifeSprite;
	private UI2DSprite starSprite;
	private UI2DSprite turnCountSprite;	
	private UI2DSprite turnTimeSprite;
	private UI2DSprite longSprite;
	private UI2DSprite beamSprite;
	private UI2DSprite ballSprite;
	private UI2DSprite superBallSprite;
	private UI2DSprite angelBallSprite;
	
	private UI2DSprite buySprite;
	private UI2DSprite coinRightSprite;
	/// <summary>
	/// These stay null when the matching button2_N object is not found at Start, and only then is
	/// the button left out of the buttons list.
	/// </summary>
	private UI2DSprite extSprite2_1;
	private UI2DSprite extSprite2_2;
	private UI2DSprite extSprite2_3;
	private UI2DSprite extSprite2_4;
	private UI2DSprite extSprite2_5;
	private UI2DSprite extSprite2_6;
	private UI2DSprite extSprite2_7;
	private UI2DSprite extSprite2_8;
	private UI2DSprite extSprite2_9;

	/// <summary>
	/// Prices are read once in Start, and nothing in this class refreshes them afterwards.
	/// </summary>
	private int lifePrice;
	private int starPrice;
	private int turnCountPrice;
	private int turnTimePrice;
	private int longPrice;
	private int impactPrice;
	private int ballPrice;
	private int superBallPrice;
	private int angelBallPrice;

	/// <summary>
	/// Digit count of each price without separators, from MakePriceUnitCount; for example 3000
	/// gives 4.
	/// </summary>
	private int lifePriceUnitCount;
	private int starPriceUnitCount;
	private int turnCountPriceUnitCount;
	private int turnTimePriceUnitCount;
	private int longPriceUnitCount;
	private int impactPriceUnitCount;
	private int ballPriceUnitCount;
	private int superBallPriceUnitCount;
	private int angelBallPriceUnitCount;



	/// <summary>
	/// Display form of each price from MakePriceString, for example 3000 becomes "3,000".
	/// </summary>
	private string lifePriceString;
	private string starPriceString;
	private string turnCountPriceString;
	private string turnTimePriceString;
	private string longPriceString;
	private string impactPriceString;
	private string ballPriceString;
	private string superBallPriceString;
	private string angelBallPriceString;

	
	/// <summary>
	/// Selection state written by every onTap handler just before StartBuyItem; AlertDialogCallback
	/// reads _currentResultString, so the message always names the item tapped last.
	/// </summary>
	private string _currentResultString;
	private string _currentItem;
	private int _currentPrice;
	
	private GameObject _panel1;
	private GameObject _panel2;

	private GameObject _nextButton;
	private GameObject _prevButton;
	
	/// <summary>
	/// Starts at -1 so the first updatePageButton call always sees a change and sets the arrow
	/// visibility for the page actually shown.
	/// </summary>
	private int _prevPageNo = -1;

	//状態関連
	private List<GameObject> buttons;

	/// <summary>
	/// Public and filled from outside this class; setItemMath waits for it to become non-null, and
	/// StartBuyItem and the onTap2_N handlers read it, so those handlers need it assigned and
	/// non-empty.
	/// </summary>
	public  List<ShopItemData> _shopItemDataList;
	private float _currentDelta;
	private float _orgPos;

	private float _direction = 1f;


	/// <summary>
	/// Setup runs in a fixed order: prices, then strings and digit counts derived from them, then
	/// the scene lookups, and last the coroutine that reads the buttons list.
	/// </summary>
	void Start () {			//ゲームが起動した直後に実行
		buttons = new List<GameObject>();
		//ショップのアイテムの値段を設置
		lifePrice = Singleton<ItemDataRepositories>.Instance.GetItemPrice(ItemDataRepositories.LIFE_MAX);
		starPrice = Singleton<ItemDataRepositories>.Instance.GetItemPrice(ItemDataRepositories.STAR);
		turnCountPrice = Singleton<ItemDataRepositories>.Instance.GetItemPrice(ItemDataRepositories.ADD_TURN);
		turnTimePrice = Singleton<ItemDataRepositories>.Instance.GetItemPrice(ItemDataRepositories.ADD_TIME);
		longPrice = Singleton<ItemDataRepositories>.Instance.GetItemPrice(ItemDataRepositories.DELETE_ONE_PIECE);	
		impactPrice = Singleton<ItemDataRepositories>.Instance.GetItemPrice(ItemDataRepositories.INPACT_PIECE);
		ballPrice = Singleton<ItemDataRepositories>.Instance.GetItemPrice(ItemDataRepositories.CAPTURE_BALL);	
		superBallPrice = Singleton<ItemDataRepositories>.Instance.GetItemPrice(ItemDataRepositories.SUPER_CAPTURE_BALL);
		angelBallPrice = Singleton<ItemDataRepositories>.Instance.GetItemPrice(ItemDataRepositories.ANGEL_BALL);

		// 3000 -> 3,000 にしてセットする
		lifePriceString = MakePriceString(lifePrice); 
		starPriceString = MakePriceString(starPrice); 
		turnCountPriceString = MakePriceString(turnCountPrice); 
		turnTimePriceString = MakePriceString(turnTimePrice); 
		longPriceString = MakePriceString(longPrice);
		impactPriceString = MakePriceString(impactPrice);
		ballPriceString = MakePriceString(ballPrice);
		superBallPriceString = MakePriceString(superBallPrice);
		angelBallPriceString = MakePriceString(angelBallPrice);
		
		// 3000 -> 3,000 にしたときの桁数をカウンントする
		lifePriceUnitCount = MakePriceUnitCount(lifePrice);
		starPriceUnitCount = MakePriceUnitCount(starPrice);
		turnCountPriceUnitCount = MakePriceUnitCount(turnCountPrice);
		turnTimePriceUnitCount = MakePriceUnitCount(turnTimePrice);
		longPriceUnitCount = MakePriceUnitCount(longPrice);
		impactPriceUnitCount = MakePriceUnitCount(impactPrice);
		ballPriceUnitCount = MakePriceUnitCount(ballPrice);
		superBallPriceUnitCount = MakePriceUnitCount(superBallPrice);
		angelBallPriceUnitCount = MakePriceUnitCount(angelBallPrice);




		// The nine fixed buttons must exist under these names: GameObject.Find returns null
		// otherwise and the GetComponent call on it throws. They are appended in this order so
		// buttons[0] to buttons[8] match StartBuyItem indices 0 to 8.
		GameObject lifeButton = GameObject.Find("life_button");
		lifeSprite = lifeButton.GetComponent<UI2DSprite>(); 	//UI2DSpriteコンポーネントを取得し変数に格納
		buttons.Add(lifeButton);
		
		GameObject starButton = GameObject.Find("star_button");
		starSprite = starButton.GetComponent<UI2DSprite>(); 	//UI2DSpriteコンポーネントを取得し変数に格納
		buttons.Add(starButton);
		
		GameObject turnCountButton = GameObject.Find("turn_count_button");
		turnCountSprite = turnCountButton.GetComponent<UI2DSprite>(); 	//UI2DSpriteコンポーネントを取得し変数に格納
		buttons.Add(turnCountButton);
		
		GameObject turnTimeButton = GameObject.Find("turn_time_button");
		turnTimeSprite = turnTimeButton.GetComponent<UI2DSprite>(); 	//UI2DSpriteコンポーネントを取得し変数に格納
		buttons.Add(turnTimeButton);
		
		GameObject longButton = GameObject.Find("long_button");
		longSprite = longButton.GetComponent<UI2DSprite>(); 	//UI2DSpriteコンポーネントを取得し変数に格納
		buttons.Add(longButton);
		
		GameObject beamButton = GameObject.Find("beam_button");
		beamSprite = beamButton.GetComponent<UI2DSprite>(); 	//UI2DSpriteコンポーネントを取得し変数に格納
		buttons.Add(beamButton);
		
		GameObject ballButton = GameObject.Find("ball_button");
		ballSprite = ballButton.GetComponent<UI2DSprite>(); 	//UI2DSpriteコンポーネントを取得し変数に格納
		buttons.Add(ballButton);
		
		GameObject superBallButton = GameObject.Find("super_ball_button");
		superBallSprite = superBallButton.GetComponent<UI2DSprite>(); 	//UI2DSpriteコンポーネントを取得し変数に格納
		buttons.Add(superBallButton);
		
		GameObject angelBallButton = GameObject.Find("angel_ball_button");
		angelBallSprite = angelBallButton.GetComponent<UI2DSprite>(); 	//UI2DSpriteコンポーネントを取得し変数に格納
		buttons.Add(angelBallButton);
		
		buyButtonObj = GameObject.Find("buybutton");
		buySprite = buyButtonObj.GetComponent<UI2DSprite>(); 	//UI2DSpriteコンポーネントを取得し変数に格納

		GameObject coinRightButton = GameObject.Find("coin_right");
		coinRightSprite = coinRightButton.GetComponent<UI2DSprite>(); 	//UI2DSpriteコンポーネントを取得し変数に格納
		
		// Extra buttons are optional and appended only when found, so their list index depends on
		// how many earlier ones exist; with all nine present, button2_1 is buttons[9] and
		// button2_9 is buttons[17], but if button2_2 is missing, button2_3 moves to index 10.
		GameObject extButton2_1 = GameObject.Find("button2_1");
		if( extButton2_1 != null ){
			extSprite2_1 = extButton2_1.GetComponent<UI2DSprite>(); 	//UI2DSpriteコンポーネントを取得し変数に格納
			buttons.Add(extButton2_1);
		}
		
		GameObject extButton2_2 = GameObject.Find("button2_2");
		if( extButton2_2 != null ){
			extSprite2_2 = extButton2_2.GetComponent<UI2DSprite>(); 	//UI2DSpriteコンポーネントを取得し変数に格納
			buttons.Add(extButton2_2);
		}
		
		GameObject extButton2_3 = GameObject.Find("button2_3");
		if( extButton2_3 != null ){
			extSprite2_3 = extButton2_3.GetComponent<UI2DSprite>(); 	//UI2DSpriteコンポーネントを取得し変数に格納
			buttons.Add(extButton2_3);
		}
		
		GameObject extButton2_4 = GameObject.Find("button2_4");
		if( extButton2_4 != null ){
			extSprite2_4 = extButton2_4.GetComponent<UI2DSprite>(); 	//UI2DSpriteコンポーネントを取得し変数に格納
			buttons.Add(extButton2_4);
		}
		
		GameObject extButton2_5 = GameObject.Find("button2_5");
		if( extButton2_5 != null ){
			extSprite2_5 = extButton2_5.GetComponent<UI2DSprite>(); 	//UI2DSpriteコンポーネントを取得し変数に格納
			buttons.Add(extButton2_5);
		}
		
		GameObject extButton2_6 = GameObject.Find("button2_6");
		if( extButton2_6 != null ){
			extSprite2_6 = extButton2_6.GetComponent<UI2DSprite>(); 	//UI2DSpriteコンポーネントを取得し変数に格納
			buttons.Add(extButton2_6);
		}
		
		GameObject extButton2_7 = GameObject.Find("button2_7");
		if( extButton2_7 != null ){
			extSprite2_7 = extButton2_7.GetComponent<UI2DSprite>(); 	//UI2DSpriteコンポーネントを取得し変数に格納
			buttons.Add(extButton2_7);
		}
		
		GameObject extButton2_8 = GameObject.Find("button2_8");
		if( extButton2_8 != null ){
			extSprite2_8 = extButton2_8.GetComponent<UI2DSprite>(); 	//UI2DSpriteコンポーネントを取得し変数に格納
			buttons.Add(extButton2_8);
		}
		
		GameObject extButton2_9 = GameObject.Find("button2_9");
		if( extButton2_9 != null ){
			extSprite2_9 = extButton2_9.GetComponent<UI2DSprite>(); 	//UI2DSpriteコンポーネントを取得し変数に格納
			buttons.Add(extButton2_9);
		}

		// Rest height of the buy button, taken before anything in this class moves or scales it.
		_orgPos = buySprite.transform.localPosition.y;

		// Both arrow objects are used every frame by updatePageButton, so the scene must contain
		// them.
		_prevButton = GameObject.Find("shop_prevbutton");
		_nextButton = GameObject.Find("shop_nextbutton");
		
		if( _prevButton == null){
			Debug.LogError("_prevButton == null at Start");
		} else {
			Debug.LogError("_prevButton != null at Start");
		}
		
		if( _nextButton == null){
			Debug.LogError("_nextButton == null at Start");
		} else {
			Debug.LogError("_nextButton != null at Start");
		}
		
		_panel1 = GameObject.Find("Panel1");
		_panel2 = GameObject.Find("Panel2");
		
		// The scroll view must exist; Update reads its dragging state and position on every frame.
		GameObject scrollViewObject = GameObject.Find("ItemsScrollView");
		_scrollView = scrollViewObject.GetComponent<UIScrollView>();

		// StartCoroutine returns at once, so the count grids appear on a later frame, after
		// _shopItemDataList has been assigned.
		StartCoroutine(setItemMath());
	}

	/// <summary>
	/// Picks the local position for a count grid or its marker. Only the pair slot 0 with one set
	/// in the entry gets a real spot: (35,-33,0) for the digit grid, or (16,-33,0) when batsuflag
	/// is true. Every other pair falls through to (100000,100000,0), for example slot 0 of an entry
	/// holding two sets.
	/// </summary>
	private Vector3 itemgridpos(int gridnum,int itemkindmath,bool batsuflag){
		Vector3 itemgridpos = new Vector3(100000f,100000f,0f);

		Debug.Log("Debug.Log (gridnum);" + gridnum);
		Debug.Log("Debug.Log (itemkindmath);" + itemkindmath);
		switch(gridnum){
			case 0:
				switch(itemkindmath){
					case 1:
						itemgridpos = new Vector3(35f,-33f,0f);
						if(batsuflag){
							itemgridpos = new Vector3(16f,-33f,0f);
						}
						return itemgridpos;
				
					default:
					break;	
				}
			break;
		}
		itemgridpos = new Vector3(100000f,100000f,0f);
		
		return itemgridpos;
	}

	/// <summary>
	/// Coroutine that yields one frame at a time until _shopItemDataList is set, then builds count
	/// digits for part of the entries and finishes after one more frame.
	/// </summary>
	IEnumerator setItemMath(){

		while(_shopItemDataList == null){
			yield return null;
		}

		// i starts at 8 and is incremented before use, so entry 0 gets i = 9 and entry k gets i =
		// 9 + k, lining it up with the extra buttons that start at buttons[9].
		int i = 8;
		int j = -1;
		foreach(ShopItemData datas in _shopItemDataList){
			i++;
			// Only i from 13 to 16 get a grid, which is entries 4 to 7 of the list; with all extra
			// buttons present those are button2_5 to button2_8. An entry at 5 or more needs at
			// least i + 1 buttons in the list, or the index throws.
			if(i>12&&i<17){
				// Each grid is a new child of the button, built from the FontManager's
				// PostItemGrid prefab, with 20-unit cells and a left pivot so the digits line up
				// from the left edge.
				GameObject itemgrid = NGUITools.AddChild(buttons[i], SingletonMonoBehaviour<FontManager>.Instance.PostItemGrid);
				itemgrid.GetComponent<UIGrid>().cellWidth = 20;
				itemgrid.GetComponent<UIGrid>().pivot = UIWidget.Pivot.Left;
				j = -1;
				// j counts the sets in this entry; the four branches below do the same work, so
				// any set from the fifth on adds nothing.
				foreach(ShopItemOneData data in datas.item_set_id){
					j++;
					
					if(j==0){
						itemgrid.transform.localPosition = itemgridpos(j,datas.item_set_id.Count,false);
						// Each set also gets a separate sprite placed beside the grid, using index
						// 10 of ItemMathFontsName, which lies past the 0 to 9 range the digit
						// sprites use.
						GameObject batsufont = NGUITools.AddChild(buttons[i], SingletonMonoBehaviour<FontManager>.Instance.numberBase);
						batsufont.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[10];
						batsufont.transform.localPosition = itemgridpos(j,datas.item_set_id.Count,true);
						batsufont.transform.localScale = new Vector3(0.7f,0.7f,0.7f);
						// One sprite per character of item_count, each parsed as a digit and used
						// to index the font name table. For "12" this makes Number0 with sprite 1
						// at x 0 and Number1 with sprite 2 at x 3. A character that is not a digit
						// makes int.Parse throw a FormatException and ends the coroutine.
						for(int k = 0;k<data.item_count.Length;k++){
							GameObject digit = NGUITools.AddChild(itemgrid, SingletonMonoBehaviour<FontManager>.Instance.numberBase);
							digit.transform.localPosition = new Vector3(3f * k,0f,5f);
							digit.name = "Number"+k;
							digit.layer = 14;
							digit.renderer.material.renderQueue = 6000;
							digit.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[int.Parse(data.item_count.Substring(k,1))];
							digit.GetComponent<UISprite>().MakePixelPerfect();
							digit.GetComponent<UISprite>().transform.localScale = new Vector3(0.6f,0.6f,0.7f);
						}
						// The UIGrid is enabled only after all digits are children, so it lays out
						// the complete set of children.
						itemgrid.GetComponent<UIGrid>().enabled = true;
					}else if(j==1){
						itemgrid.transform.localPosition = itemgridpos(j,datas.item_set_id.Count,false);
						GameObject batsufont = NGUITools.AddChild(buttons[i], SingletonMonoBehaviour<FontManager>.Instance.numberBase);
						batsufont.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[10];
						batsufont.transform.localPosition = itemgridpos(j,datas.item_set_id.Count,true);
						batsufont.transform.localScale = new Vector3(0.7f,0.7f,0.7f);
						for(int k = 0;k<data.item_count.Length;k++){
							GameObject digit = NGUITools.AddChild(itemgrid, SingletonMonoBehaviour<FontManager>.Instance.numberBase);
							digit.transform.localPosition = new Vector3(3f * k,0f,5f);
							digit.name = "Number"+k;
							digit.layer = 14;
							digit.renderer.material.renderQueue = 6000;
							digit.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[int.Parse(data.item_count.Substring(k,1))];
							digit.GetComponent<UISprite>().MakePixelPerfect();
							digit.GetComponent<UISprite>().transform.localScale = new Vector3(0.6f,0.6f,0.7f);
						}
						itemgrid.GetComponent<UIGrid>().enabled = true;
					}else if(j==2){
						itemgrid.transform.localPosition = itemgridpos(j,datas.item_set_id.Count,false);
						GameObject batsufont = NGUITools.AddChild(buttons[i], SingletonMonoBehaviour<FontManager>.Instance.numberBase);
						batsufont.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[10];
						batsufont.transform.localPosition = itemgridpos(j,datas.item_set_id.Count,true);
						batsufont.transform.localScale = new Vector3(0.7f,0.7f,0.7f);
						for(int k = 0;k<data.item_count.Length;k++){
							GameObject digit = NGUITools.AddChild(itemgrid, SingletonMonoBehaviour<FontManager>.Instance.numberBase);
							digit.transform.localPosition = new Vector3(3f * k,0f,5f);
							digit.name = "Number"+k;
							digit.layer = 14;
							digit.renderer.material.renderQueue = 6000;
							digit.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[int.Parse(data.item_count.Substring(k,1))];
							digit.GetComponent<UISprite>().MakePixelPerfect();
							digit.GetComponent<UISprite>().transform.localScale = new Vector3(0.6f,0.6f,0.7f);
						}
						itemgrid.GetComponent<UIGrid>().enabled = true;
					}else if(j==3){
						itemgrid.transform.localPosition = itemgridpos(j,datas.item_set_id.Count,false);
						GameObject batsufont = NGUITools.AddChild(buttons[i], SingletonMonoBehaviour<FontManager>.Instance.numberBase);
						batsufont.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[10];
						batsufont.transform.localPosition = itemgridpos(j,datas.item_set_id.Count,true);
						batsufont.transform.localScale = new Vector3(0.7f,0.7f,0.7f);
						for(int k = 0;k<data.item_count.Length;k++){
							GameObject digit = NGUITools.AddChild(itemgrid, SingletonMonoBehaviour<FontManager>.Instance.numberBase);
							digit.transform.localPosition = new Vector3(3f * k,0f,5f);
							digit.name = "Number"+k;
							digit.layer = 14;
							digit.renderer.material.renderQueue = 6000;
							digit.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[int.Parse(data.item_count.Substring(k,1))];
							digit.GetComponent<UISprite>().MakePixelPerfect();
							digit.GetComponent<UISprite>().transform.localScale = new Vector3(0.6f,0.6f,0.7f);
						}
						itemgrid.GetComponent<UIGrid>().enabled = true;
					}
				}
				
			}
			
		}
		yield return null;
	}
	
	/// <summary>
	/// Per-frame work: sync the page arrows, then check the scroll view position against a limit
	/// for the page last recorded.
	/// </summary>
	void Update () {		//1フレーム毎に実行	
		
		
		updatePageButton();
		
		

		if( _scrollView.isDragging == false ){
			if( _prevPageNo == 0 ){
				if (_scrollView.transform.localPosition.x >= -150f) {
					return;
				}
			}

			if( _prevPageNo == 1 ){
				if (_scrollView.transform.localPosition.x <= -450) {
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// Finds the Shop component on ShopCamera by name on each call and tells it the shop dialog
	/// closed; ShopCamera must exist.
	/// </summary>
	public void OnNotifyCloseItemDialog() {
		GameObject shopCamera = GameObject.Find("ShopCamera");
		Shop shop = shopCamera.GetComponent<Shop>();
		shop.OnNotifyCloseShopDialog();
	}
	
	/// <summary>
	/// Closes the shop dialog through Shop first, then starts the delayed buy sequence.
	/// </summary>
	public void OnNotifyBuyCoin(){
		GameObject shopCamera = GameObject.Find("ShopCamera");
		Shop shop = shopCamera.GetComponent<Shop>();
		shop.OnNotifyCloseShopDialog();
		// The coroutine is started by name, so the string must match the method name exactly, or
		// nothing runs.
		StartCoroutine("TapBuyAndWait");
	}
	
	/// <summary>
	/// Plays the press sound, waits 0.2 seconds of scaled time, then opens the ShopDialog through
	/// onTapBuy.
	/// </summary>
	IEnumerator TapBuyAndWait() {
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNPUSH );
		yield return new WaitForSeconds(.2f);
		onTapBuy();
	}

	//アイテム購入ダイアログを開く処理
	public void StartBuyItem( int index ){

		// Opens a fresh purchase dialog from the prefab and registers this object as its callback
		// target for both callback fields. Index 0 to 8 selects a fixed item and 9 to 17 an extra
		// one, matching the onTap handlers.
		GameObject dialogObject = (GameObject)Instantiate( itemObject.gameObject );
		ItemBuyDialog itemBuyDialog = dialogObject.GetComponent<ItemBuyDialog>();
		itemBuyDialog._callBackObject = this.gameObject;
		itemBuyDialog._callBackObjectForShop = this.gameObject;
		// The dialog gets the same list reference, not a copy, so it sees the same entries as this
		// page.
		itemBuyDialog._shopItemDataList = _shopItemDataList;
		itemBuyDialog.ItemWindow( index , ItemBuyDialog.BackAnimetionType.Shop );
	}

	/// <summary>
	/// Each fixed-item tap sets the three selection fields from the values cached in Start, then
	/// opens the dialog at that item's index.
	/// </summary>
	public void onTapLife(){
		_currentItem = ItemDataRepositories.LIFE_MAX;
		_currentResultString = lifeResultString;
		_currentPrice = lifePrice;
		StartBuyItem( 0 );
	}
	
	/// <summary>
	/// Press feedback: the sprite grows to 1.2 times its size while held, and the matching touch-up
	/// handler restores scale 1.
	/// </summary>
	public void onTouchDownLife(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNPUSH );
		lifeSprite.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
	}
	
	public void onTouchUpLife(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNRELEASE );
		lifeSprite.transform.localScale = new Vector3(1f, 1f, 1f);
	}

	public void onTapStar(){
		_currentItem = ItemDataRepositories.STAR;
		_currentResultString = starResultString;
		_currentPrice = starPrice;
		StartBuyItem( 1 );
	}
	
	public void onTouchDownStar(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNPUSH );
		starSprite.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
	}
	
	public void onTouchUpStar(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNRELEASE );
		starSprite.transform.localScale = new Vector3(1f, 1f, 1f);
	}
	
	public void onTapTurnCount(){
		_currentItem = ItemDataRepositories.ADD_TURN;
		_currentResultString = turnCountResultString;
		_currentPrice = turnCountPrice;
		StartBuyItem( 2 );
	}
	
	public void onTouchDownTurnCount(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNPUSH );
		turnCountSprite.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
	}
	
	public void onTouchUpTurnCount(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNRELEASE );
		turnCountSprite.transform.localScale = new Vector3(1f, 1f, 1f);
	}
	
	public void onTapTurnTime(){
		_currentItem = ItemDataRepositories.ADD_TIME;
		_currentResultString = turnTimeResultString;
		_currentPrice = turnTimePrice;
		StartBuyItem( 3 );
	}
	
	public void onTouchDownTurnTime(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNPUSH );
		turnTimeSprite.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
	}
	
	public void onTouchUpTurnTime(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNRELEASE );
		turnTimeSprite.transform.localScale = new Vector3(1f, 1f, 1f);
	}
	
	public void onTapLong(){
		_currentItem = ItemDataRepositories.DELETE_ONE_PIECE;
		_currentResultString = longResultString;
		_currentPrice = longPrice;
		StartBuyItem( 4 );
	}
	
	public void onTouchDownLong(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNPUSH );
		longSprite.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
	}
	
	public void onTouchUpLong(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNRELEASE );
		longSprite.transform.localScale = new Vector3(1f, 1f, 1f);
	}
	
	/// <summary>
	/// Beam button: it selects the INPACT_PIECE item with the impact price and phrase at dialog
	/// index 5, and its press feedback is handled by onTouchDownTurnBeam and onTouchUpTurnBeam.
	/// </summary>
	public void onTapBeam(){
		_currentItem = ItemDataRepositories.INPACT_PIECE;
		_currentResultString = impactResultString;
		_currentPrice = impactPrice;
		StartBuyItem( 5 );
	}
	
	public void onTouchDownTurnBeam(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNPUSH );
		beamSprite.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
	}
	
	public void onTouchUpTurnBeam(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNRELEASE );
		beamSprite.transform.localScale = new Vector3(1f, 1f, 1f);
	}


	public void onTapBall(){
		_currentItem = ItemDataRepositories.CAPTURE_BALL;
		_currentResultString = ballResultString;
		_currentPrice = ballPrice;
		StartBuyItem(6);
	}
	
	public void onTouchDownBall(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNPUSH );
		ballSprite.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
	}
	
	public void onTouchUpBall(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNRELEASE );
		ballSprite.transform.localScale = new Vector3(1f, 1f, 1f);
	}
	
	public void onTapSuperBall(){
		_currentItem = ItemDataRepositories.SUPER_CAPTURE_BALL;
		_currentResultString = superBallResultString;
		_currentPrice = superBallPrice;
		StartBuyItem(7);
	}
	
	public void onTouchDownSuperBall(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNPUSH );
		superBallSprite.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
	}
	
	public void onTouchUpSuperBall(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNRELEASE );
		superBallSprite.transform.localScale = new Vector3(1f, 1f, 1f);
	}
	
	public void onTapAngelBall(){
		_currentItem = ItemDataRepositories.ANGEL_BALL;
		_currentResultString = angelBallResultString;
		_currentPrice = angelBallPrice;
		StartBuyItem(8);
	}
	
	public void onTouchDownAngelBall(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNPUSH );
		angelBallSprite.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
	}
	
	public void onTouchUpAngelBall(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNRELEASE );
		angelBallSprite.transform.localScale = new Vector3(1f, 1f, 1f);
	}

	/// <summary>
	/// Extra-item taps use a fixed prompt instead of an item phrase. The price comes from the first
	/// list entry parsed with int.Parse, which throws on a null list, an empty list or text that is
	/// not a number.
	/// </summary>
	public void onTap2_1(){
		_currentItem = "ext_2_1";
		_currentResultString = "このアイテムを購入しますか？";
		ShopItemData result = _shopItemDataList[0];
		_currentPrice = int.Parse(result.price);
		// Extra button N opens the dialog at index 8 + N, so button2_1 gives 9 and button2_9 gives
		// 17.
		StartBuyItem( 9 );
	}
	
	public void onTouchDown2_1(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNPUSH );
		extSprite2_1.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
	}
	
	public void onTouchUp2_1(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNRELEASE );
		extSprite2_1.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}
	
	/// <summary>
	/// Same steps as onTap2_1, also reading the price of entry 0, but with its own item key and
	/// dialog index 10.
	/// </summary>
	public void onTap2_2(){
		_currentItem = "ext_2_2";
		_currentResultString = "このアイテムを購入しますか？";
		ShopItemData result = _shopItemDataList[0];
		_currentPrice = int.Parse(result.price);
		StartBuyItem( 10 );
	}
	
	public void onTouchDown2_2(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNPUSH );
		extSprite2_2.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
	}
	
	public void onTouchUp2_2(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNRELEASE );
		extSprite2_2.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}
	
	public void onTap2_3(){
		_currentItem = "ext_2_3";
		_currentResultString = "このアイテムを購入しますか？";
		ShopItemData result = _shopItemDataList[0];
		_currentPrice = int.Parse(result.price);
		StartBuyItem( 11 );
	}
	
	public void onTouchDown2_3(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNPUSH );
		extSprite2_3.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
	}
	
	public void onTouchUp2_3(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNRELEASE );
		extSprite2_3.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}
	
	public void onTap2_4(){
		_currentItem = "ext_2_4";
		_currentResultString = "このアイテムを購入しますか？";
		ShopItemData result = _shopItemDataList[0];
		_currentPrice = int.Parse(result.price);
		StartBuyItem( 12 );
	}
	
	public void onTouchDown2_4(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNPUSH );
		extSprite2_4.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
	}
	
	public void onTouchUp2_4(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNRELEASE );
		extSprite2_4.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}
	
	public void onTap2_5(){
		_currentItem = "ext_2_5";
		_currentResultString = "このアイテムを購入しますか？";
		ShopItemData result = _shopItemDataList[0];
		_currentPrice = int.Parse(result.price);
		StartBuyItem( 13 );
	}
	
	public void onTouchDown2_5(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNPUSH );
		extSprite2_5.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
	}
	
	public void onTouchUp2_5(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNRELEASE );
		extSprite2_5.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}
	
	public void onTap2_6(){
		_currentItem = "ext_2_6";
		_currentResultString = "このアイテムを購入しますか？";
		ShopItemData result = _shopItemDataList[0];
		_currentPrice = int.Parse(result.price);
		StartBuyItem( 14 );
	}
	
	public void onTouchDown2_6(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNPUSH );
		extSprite2_6.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
	}
	
	public void onTouchUp2_6(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNRELEASE );
		extSprite2_6.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}
	
	public void onTap2_7(){
		_currentItem = "ext_2_7";
		_currentResultString = "このアイテムを購入しますか？";
		ShopItemData result = _shopItemDataList[0];
		_currentPrice = int.Parse(result.price);
		StartBuyItem( 15 );
	}
	
	public void onTouchDown2_7(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNPUSH );
		extSprite2_7.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
	}
	
	public void onTouchUp2_7(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNRELEASE );
		extSprite2_7.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}
	
	public void onTap2_8(){
		_currentItem = "ext_2_8";
		_currentResultString = "このアイテムを購入しますか？";
		ShopItemData result = _shopItemDataList[0];
		_currentPrice = int.Parse(result.price);
		StartBuyItem( 16 );
	}
	
	public void onTouchDown2_8(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNPUSH );
		extSprite2_8.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
	}
	
	public void onTouchUp2_8(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNRELEASE );
		extSprite2_8.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}
	
	public void onTap2_9(){
		_currentItem = "ext_2_9";
		_currentResultString = "このアイテムを購入しますか？";
		ShopItemData result = _shopItemDataList[0];
		_currentPrice = int.Parse(result.price);
		StartBuyItem( 17 );
	}
	
	public void onTouchDown2_9(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNPUSH );
		extSprite2_9.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
	}
	
	public void onTouchUp2_9(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNRELEASE );
		extSprite2_9.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}
	
	/// <summary>
	/// Looks up ItemGrid by name on each tap and centres it on Panel1, the first page;
	/// updatePageButton then swaps the arrows once the panel position changes.
	/// </summary>
	public void onTouchPrevButton(){
		GameObject itemGrid = GameObject.Find("ItemGrid");
		UICenterOnChild centerOnChild = itemGrid.GetComponent<UICenterOnChild>();
		centerOnChild.CenterOn( _panel1.transform );
	}
	
	public void onTouchPrevDown(){
		_prevButton.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
	}
	public void onTouchPrevUp(){
		_prevButton.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}
	
	/// <summary>
	/// Same as the previous-page button, but centres on Panel2, the second page.
	/// </summary>
	public void onTouchNextButton(){
		GameObject itemGrid = GameObject.Find("ItemGrid");
		UICenterOnChild centerOnChild = itemGrid.GetComponent<UICenterOnChild>();
		centerOnChild.CenterOn( _panel2.transform );
	}
	
	public void onTouchNextDown(){
		_nextButton.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
	}
	
	public void onTouchNextUp(){
		_nextButton.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}
	
	/// <summary>
	/// Shows only the arrow that leads to the other page. The null checks only log and do not stop
	/// the method, so a missing arrow object or renderer still fails at the renderer access below.
	/// </summary>
	public void updatePageButton() {
		if( _prevButton == null){
			Debug.LogError("_prevButton == null");
		}
		if( _nextButton == null){
			Debug.LogError("_nextButton == null");
		}
		
		if( _prevButton.renderer == null){
			Debug.LogError("_prevButton .renderer== null");
		}
		if( _nextButton.renderer == null){
			Debug.LogError("_nextButton .renderer== null");
		}
		
		// Once both arrow renderers are disabled, the method returns early every frame and the
		// arrows are no longer updated here.
		if( _prevButton.renderer.enabled == false && _nextButton.renderer.enabled == false ){
			return;
		}
	
		int pageNo;
		// どちらのページを見ているか
		if( _panel2.transform.position.x <= 0.75f ){
			pageNo = 1;
		} else{
			pageNo = 0;
		}

		// Renderers are switched only when the page number changes: page 0 shows the next arrow,
		// page 1 shows the previous arrow.
		if( _prevPageNo != pageNo ){
			if( pageNo == 0 ){
				_nextButton.renderer.enabled = true;			//次ページ表示オン
				_prevButton.renderer.enabled = false;		//ページめくりボタンのレンダラーをオフにして見えなくする
			} else {
				_nextButton.renderer.enabled = false;		//次ページ表示オフ
				_prevButton.renderer.enabled = true;			//ページめくりボタンのレンダラーをオンにして見えるようにする
			}
			_prevPageNo = pageNo;
		}
	}
	
	/////////////////////////////////////////////////////////////////////////////////////////////
	//
	// 購入確認ダイアログの処理
	//
	/////////////////////////////////////////////////////////////////////////////////////////////
	public bool AlertDialogCallback(AlertDialog.CurrentStatus sts ,int buttonIndex )
	{
		// キャンセル
		if( buttonIndex == 0 ){
			return true;
		}

		// Any button other than cancel replaces the dialog with an OK dialog that shows the last
		// selected item's phrase plus a completion line, using AlertDialogCallbackSecond as its
		// callback.
		SingletonMonoBehaviour<AlertDialog>.Instance.ChangeDialog( AlertDialogCallbackSecond, AlertDialog.ButtonType.OK  ,_currentResultString +  "\n追加しました！", 0 );

		return false;	// falseを返して、ダイアログを閉じさせない
	}

	public bool AlertDialogCallbackSecond(AlertDialog.CurrentStatus sts ,int buttonIndex )
	{
		// Returning true from the OK dialog's callback lets that dialog close without further
		// work.
		return true;
	}
	
	
	/////////////////////////////////////////////////////////////////////////////////////////////
	//
	// ショップ画面に戻ってくる時の処理
	//
	/////////////////////////////////////////////////////////////////////////////////////////////
	public bool ToShopDialogCallback(AlertDialog.CurrentStatus sts ,int buttonIndex )
	{
		// The ShopDialog is reopened only when the alert has fully closed and button index 1 was
		// pressed; every call returns true.
		if( sts == AlertDialog.CurrentStatus.CLOSED && buttonIndex == 1 ){
			SingletonMonoBehaviour<ShopDialog>.Instance.OpenDialog( this.gameObject );
		}
		
		return true;
	}
	
	/// <summary>
	/// Passes the bought item key on to the Shop component found on ShopCamera.
	/// </summary>
	public void OnNotifyBuyItem( string item ) {
		GameObject shopCamera = GameObject.Find("ShopCamera");
		Shop shop = shopCamera.GetComponent<Shop>();
		shop.OnNotifyBuyItem( item );
	}
	
	public void OnNotifyCloseEffectIsFin() {
		
		// エフェクト終了時通知
		
	}
	
	/// <summary>
	/// Same forwarding as OnNotifyCloseItemDialog, under the name used when the ShopDialog reports
	/// closing.
	/// </summary>
	public void OnNotifyShopDialogClose() {
		GameObject shopCamera = GameObject.Find("ShopCamera");
		Shop shop = shopCamera.GetComponent<Shop>();
		shop.OnNotifyCloseShopDialog();
	}
	
	/// <summary>
	/// Opens the ShopDialog singleton with this object as owner; it is also the last step of
	/// TapBuyAndWait.
	/// </summary>
	public void onTapBuy(){
		SingletonMonoBehaviour<ShopDialog>.Instance.OpenDialog(this.gameObject);
	}
	
	public void onTouchDownBuy(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNPUSH );
		
		buySprite.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
	}
	
	public void onTouchUpBuy(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNRELEASE );
		buySprite.transform.localScale = new Vector3(1f, 1f, 1f);
	}


	/// <summary>
	/// The coin button opens the same ShopDialog as the buy button.
	/// </summary>
	public void onTapCoin(){
		SingletonMonoBehaviour<ShopDialog>.Instance.OpenDialog(this.gameObject);
	}
	
	public void onTouchDownCoin(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNPUSH );
		coinRightSprite.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
	}
	
	public void onTouchUpCoin(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( CommonSE.SE_BTNRELEASE );
		coinRightSprite.transform.localScale = new Vector3(1f, 1f, 1f);
	}
	
	/////////////////////////////////////////////////////////////////////////////////////////////
	//
	// 値段を3000->3,000に変換する
	//
	/////////////////////////////////////////////////////////////////////////////////////////////
	string MakePriceString( int price ){
		// Values below 1000 come back as plain digits, so 999 gives "999" and a negative price
		// also takes this branch.
		if( price < 1000 ){
			return string.Empty + price;
		}
		
		// The thousands part is followed by a comma and the remainder padded to three digits: 3000
		// gives "3,000" and 1005 gives "1,005". Only one separator is inserted, so 1234567 gives
		// "1234,567".
		string res = string.Empty + (price/1000) +","+ string.Format("{0:000}" , (price%1000));
		
		return res;
	}
	// 値段の単位の桁数を求める
	int MakePriceUnitCount( int price ){
		// Counts decimal digits by threshold: 3000 gives 4 and 99 gives 2. Zero or a negative
		// value gives 1, and any value of one million or more gives 7.
		if (price >= 1000000 ){
			return 7;
		} else
			if (price >= 100000 ){
				return 6;
			} else
				if (price >= 10000 ){
					return 5;
				} else
					if (price >= 1000 ){
						return 4;
					} else
						if (price >= 100 ){
							return 3;
						} else
							if (price >= 10 ){
								return 2;
							} else{
								return 1;
							}
	}
}
