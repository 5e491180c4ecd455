/*
 * Runs a coin-priced item shop as a horizontal card carousel. ItemWindow sets the scene type, and
 * PrepareDialog sizes the per-card arrays that SetPictureValue then fills by building one card per
 * entry under selectGrid. Update then drives the dialog through its phases: cards and buttons
 * animate in, and while showing, itemIndex follows the centred card. The isUpdate flag tells
 * UpdateValue to refresh the coin balance and the price on BuyButton. TouchBuy opens a YES/NO
 * confirmation whose answer reaches CallbackAlertDialog, which checks the balance, grants items,
 * consumes coins, and sends a shortfall to the coin shop through ShopCallback. The card layout
 * depends on BackAnimetionType and on whether headereventhandler is set.
 */
#define DEBUG_LOG_OVERWRAP

using UnityEngine;
using System.Collections.Generic;

public class ItemBuyDialog : DialogBase {
    public enum BackAnimetionType {
        Item,
        Pazzle,
        Shop,
		Header
    }
    /// <summary>
    /// Bundle entries shown after the nine fixed shop items, at card index 9 onward. TouchBuy
    /// matches their title, GetReturnItemPrice reads their price, and ShowAnim draws their
    /// contents.
    /// </summary>
    public List<ShopItemData> _shopItemDataList;

    bool buyflag = false;    
    [SerializeField,Header("Labels")]
    GameObject ItemContentPrefab;

    /// <summary>
    /// When set, the Shop layout shrinks to six cards that alternate between items 0 and 1 (index %
    /// 2) and gets no bundle cards; CloseButton also resets its openflag.
    /// </summary>
    public GameObject headereventhandler;
    private UICenterOnChild center;
    /// <summary>
    /// Parallel lists: entry i of BuyItemNames pairs with entry i of BuyItemCounts. Counts are kept
    /// as strings and parsed with int.Parse when CallbackAlertDialog grants them.
    /// </summary>
    private List<string> BuyItemNames;
    private List<string> BuyItemCounts;
    /// <summary>
    /// Card objects in carousel order, so a position in this list equals itemIndex. EndDrag maps
    /// the centred card back to its position by comparing names.
    /// </summary>
    private List<GameObject> ItemDatas;
    private UILabel[] ItemNames;
    private UILabel[] ItemDiscripts;
    private GameObject[] ItemCounts;
    /// <summary>
    /// Digit sprites of an entry's count, indexed as [entry, digit]. The second dimension of 3
    /// allows at most three digits per count.
    /// </summary>
    private GameObject[,] Itemlabels;
    /// <summary>
    /// Per-item count labels of bundle cards; SetPictureValue fills these only at index 9 and up.
    /// </summary>
    private UILabel[] ItemCounts1;
    private UILabel[] ItemCounts2;
    private UILabel[] ItemCounts3;
    private UILabel[] ItemCounts4;
    private GameObject[] ItemMovies;
    private BackAnimetionType SceneType;
    /// <summary>
    /// Last price string pushed to the buy button. UpdateValue compares against it so button values
    /// are rewritten only when the price changes, and TouchBuy puts it into the confirmation text.
    /// </summary>
    private string itemprice;
    [SerializeField]
    private UIGrid selectGrid;
    [SerializeField]
    private UIScrollView selectScrollView;
    [SerializeField]
    private UILabel YurucoinLabel;
    [SerializeField]
    private GameObject itembuybutton;
    /// <summary>
    /// Index of the centred card, kept in step with ItemDatas by EndDrag, NextItem and PrevItem.
    /// </summary>
    int itemIndex;
    /// <summary>
    /// Once this is true during the ShowAfter phase, WaitEndAnimation moves the dialog to Exit.
    /// </summary>
    bool isWaitUseButtonEndAnimation = false;
    /// <summary>
    /// Dirty flag: the Showing phase calls UpdateValue once and clears it.
    /// </summary>
    bool isUpdate;

    public GameObject _callBackObjectForShop;
    public GameObject _callBackObject;

    /// <summary>
    /// Entry point that opens the dialog on card openIndex. SceneType must be assigned before
    /// PrepareDialog, because SetPictureValue reads it to choose the layout.
    /// </summary>
    public void ItemWindow(int openIndex,BackAnimetionType Type)
    {
        SceneType = Type;
		selectGrid.transform.localPosition = Vector3.zero;
		this.itemIndex = openIndex;
        this.isWaitUseButtonEndAnimation = false;
        PrepareDialog(this.SceneType);
        // Item cards are placed 600 apart. The view moves left by 600 per index while the clip
        // offset moves right by the same amount, so card openIndex lands in the clipped area. For
        // example, openIndex 2 gives position x -1200 and clip offset x 1200.
        selectScrollView.transform.localPosition = new Vector3(-600 * openIndex, -31, 0);
        selectScrollView.GetComponent<UIPanel>().clipOffset = new Vector3(600 * openIndex, 0, 0);
        // isUpdate is set so the first Showing frame refreshes the balance and price.
        ShowDialog();        
        isUpdate = true;
    }

    /// <summary>
    /// Handles the OK alert that reports a completed purchase. Clearing buyflag lets TouchBuy start
    /// another purchase.
    /// </summary>
    public bool StopCallback(AlertDialog.CurrentStatus sts, int buttonIndex)
    {
        buyflag = false;
        return true;
    }

    /// <summary>
    /// Handles the YES/NO prompt shown when coins are short, and every path starts by clearing
    /// buyflag. Button 1 either hands control to _callBackObjectForShop, or opens ShopDialog with
    /// this dialog as its opener; ShopDialog later reports back through OnNotifyBuyItem. Any button
    /// other than 0 or 1 returns false.
    /// </summary>
    public bool ShopCallback(AlertDialog.CurrentStatus sts, int buttonIndex)
	{
            buyflag = false;
            if (buttonIndex == 0) return true;
            if (buttonIndex == 1)
            {
                if (_callBackObjectForShop != null)
                {
                    // The callback receives a status; this branch acts only once the alert reports
                    // CLOSED. It then closes this dialog and sends OnNotifyBuyCoin to the shop
                    // callback object.
                    if (sts == AlertDialog.CurrentStatus.CLOSED)
                    {
                        CloseButton();
                        _callBackObjectForShop.SendMessage("OnNotifyBuyCoin");
                    }
                }
                else if (sts == AlertDialog.CurrentStatus.BEFORE_CLOSING)
                {
                    // With no callback object set, ShopDialog opens while the alert is still in
                    // its BEFORE_CLOSING status.
                    SingletonMonoBehaviour<ShopDialog>.Instance.OpenDialog(this.gameObject);
                }
                return true;
            }
        return false;
    }

    /// <summary>
    /// ShopCallback hands this dialog to the coin shop as its opener, and ShopDialog reports back
    /// here. A coin purchase redraws the balance: this dialog's label on its next Showing frame,
    /// and the Item scene's sprites at once.
    /// </summary>
    public void OnNotifyBuyItem(string item)
    {
        isUpdate = true;
        if (Application.loadedLevelName == "Item")
        {
            SingletonMonoBehaviour<ItemManager>.Instance.SetHaveCoin("coin", Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.COIN));
        }
    }

    public void OnNotifyShopDialogClose()
    {
    }

    public void OnNotifyCloseEffectIsFin()
    {
    }

    /// <summary>
    /// Starts the outgoing button and card tweens before CloseDialog runs.
    /// </summary>
    public void CloseButton()
	{
        CloseAnim();
		CloseDialog();

		if (headereventhandler != null) {
			// Resets openflag on the header's HeaderEventHandler when this dialog was opened from
			// the header.
			headereventhandler.GetComponent<HeaderEventHandler>().openflag = false;
		}
	}

    /// <summary>
    /// Answers the purchase confirmation; button 1 buys. The order of steps is: check the balance,
    /// grant the fixed item by index, grant any bundle contents, consume the coins, refresh the
    /// displays, then replace the alert with an OK message handled by StopCallback. On a shortfall
    /// nothing is granted and buyflag stays set until ShopCallback clears it. Any other button
    /// clears buyflag.
    /// </summary>
    public bool CallbackAlertDialog(AlertDialog.CurrentStatus sts, int buttonIndex)
    {
        if (buttonIndex == 1)
        {
			// In the header layout the entries repeat life and star, so entry itemIndex sells item
			// itemIndex%2, as the names, sprites and price shown (UpdateValue).
			int index = headereventhandler != null ? itemIndex % 2 : itemIndex;
			// Prices are strings parsed with int.Parse, so a non-numeric price throws
			// FormatException here.
			int a = int.Parse(GetReturnItemPrice(index));
			int b = Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.COIN);
			// The check is strictly less-than, so a balance equal to the price is enough. For
			// example, 100 coins against a price of 100 proceeds and leaves 0.
			if (Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.COIN) < int.Parse(this.GetReturnItemPrice(index)))
            {
                // The same alert is switched to the coin-shop prompt, whose answer goes to
                // ShopCallback instead of this method.
                SingletonMonoBehaviour<AlertDialog>.Instance.ChangeDialog(
                                new AlertDialog.AlertDialogCallback(this.ShopCallback),
                                AlertDialog.ButtonType.YES_NO, "ゆるコインが不足しています。\n購入しますか？", 0);
                return false;
            }
            if (SceneType == BackAnimetionType.Shop)
            {
                // Shop ordering runs from LIFE_MAX at 0 to ANGEL_BALL at 8. Bundle indices 9 and
                // up match no case, so they grant nothing here; their contents come from
                // BuyItemNames below.
                switch (index)
                {
                    case 0: Singleton<ItemDataRepositories>.Instance.AddItem(ItemDataRepositories.LIFE_MAX,true);
                        break;
                    case 1: Singleton<ItemDataRepositories>.Instance.AddItem(ItemDataRepositories.STAR,true);
                        break;
                    case 2: Singleton<ItemDataRepositories>.Instance.AddItem(ItemDataRepositories.ADD_TURN,true);
                        break;
                    case 3: Singleton<ItemDataRepositories>.Instance.AddItem(ItemDataRepositories.ADD_TIME,true);
                        break;
                    case 4: Singleton<ItemDataRepositories>.Instance.AddItem(ItemDataRepositories.DELETE_ONE_PIECE,true);
                        break;
                    case 5: Singleton<ItemDataRepositories>.Instance.AddItem(ItemDataRepositories.INPACT_PIECE,true);
                        break;
                    case 6: Singleton<ItemDataRepositories>.Instance.AddItem(ItemDataRepositories.CAPTURE_BALL,true);
                        break;
                    case 7: Singleton<ItemDataRepositories>.Instance.AddItem(ItemDataRepositories.SUPER_CAPTURE_BALL,true);
                        break;
                    case 8: Singleton<ItemDataRepositories>.Instance.AddItem(ItemDataRepositories.ANGEL_BALL,true);
                        break;
                }
            }
            else
            {
                // Outside the Shop scene the same numbers map to a different item order, keyed on
                // itemIndex. This table must stay in step with the card order that SetPictureValue
                // builds for the Item scene.
                switch (itemIndex)
                {
                    case 0: Singleton<ItemDataRepositories>.Instance.AddItem(ItemDataRepositories.ADD_TURN,true);
                        break;
                    case 1: Singleton<ItemDataRepositories>.Instance.AddItem(ItemDataRepositories.CAPTURE_BALL,true);
                        break;
                    case 2: Singleton<ItemDataRepositories>.Instance.AddItem(ItemDataRepositories.ANGEL_BALL,true);
                        break;
                    case 3: Singleton<ItemDataRepositories>.Instance.AddItem(ItemDataRepositories.INPACT_PIECE,true);
                        break;
                    case 4: Singleton<ItemDataRepositories>.Instance.AddItem(ItemDataRepositories.ADD_TIME,true);
                        break;
                    case 5: Singleton<ItemDataRepositories>.Instance.AddItem(ItemDataRepositories.SUPER_CAPTURE_BALL,true);
                        break;

                    case 6: Singleton<ItemDataRepositories>.Instance.AddItem(ItemDataRepositories.DELETE_ONE_PIECE,true);
                        break;
                    case 7: Singleton<ItemDataRepositories>.Instance.AddItem(ItemDataRepositories.LIFE_MAX,true);
                        break;
                    case 8: Singleton<ItemDataRepositories>.Instance.AddItem(ItemDataRepositories.STAR,true);
                        break;
                }
                // Redraws the count digits of the seven Item cards after the stock has changed.
                ItemUpDate();
            }
			bool addflag = false;
			if (SceneType == BackAnimetionType.Shop) {
				addflag = true;
			}
            // Grants each bundle entry with its parsed count. For a fixed item these lists are
            // empty because TouchBuy cleared them.
            if (BuyItemNames != null)
            {
                for (int i = 0; i < BuyItemNames.Count; i++)
                {
                    Singleton<ItemDataRepositories>.Instance.AddItems(BuyItemNames[i], int.Parse(BuyItemCounts[i]), true);
                }
            }

            // Coins are consumed only after all items have been added, at the price for the same
            // index that was checked above.
            Singleton<ItemDataRepositories>.Instance.ConsumeItems(ItemDataRepositories.COIN, int.Parse(GetReturnItemPrice(index)));
            // In the Item scene the ItemManager coin display is updated right away rather than
            // waiting for the next frame.
            if (Application.loadedLevelName == "Item")
            {
                SingletonMonoBehaviour<ItemManager>.Instance.SetHaveCoin("coin", Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.COIN));
            }
            // Lets the next Showing frame redraw this dialog's coin label.
            isUpdate = true;
            SingletonMonoBehaviour<AlertDialog>.Instance.ChangeDialog(
                            new AlertDialog.AlertDialogCallback(this.StopCallback),
                            AlertDialog.ButtonType.OK, ItemNames[itemIndex].text + "を\n追加しました", 0);

			// Tells the opener, if one was given, that a purchase completed.
			if (_callBackObject!=null) {
                _callBackObject.SendMessage ("OnNotifyCloseItemDialog");
			}

            return false;
        }
        buyflag = false;
        if (buttonIndex == 0) return true;
        return true;
    }





	/// <summary>
	/// Rebuilds the bundle lists and card list empty, then sizes the per-card arrays for the layout
	/// before SetPictureValue fills them. A Shop dialog with three bundles gets 12 entries, the
	/// header layout gets 6, Item gets 7, and any other type gets 2.
	/// </summary>
	public void PrepareDialog(BackAnimetionType type) {
        this.BuyItemNames = new List<string>();
        this.BuyItemCounts = new List<string>();
        this.ItemDatas = new List<GameObject>();

        if (type == BackAnimetionType.Shop)
        {
			int length = 9;
			int selectlength = 9;
			if (_shopItemDataList != null && _shopItemDataList.Count > 0) {
				length += _shopItemDataList.Count;
			}
			if (headereventhandler != null) {
				length = 6;
				selectlength = 6;

			}
            ItemNames = new UILabel[length];
            ItemDiscripts = new UILabel[length];
            // ItemCounts stays at the fixed-item size because bundle cards draw their counts
            // through ItemCounts1-4 instead.
            ItemCounts = new GameObject[selectlength];
            ItemCounts1 = new UILabel[length];
            ItemCounts2 = new UILabel[length];
            ItemCounts3 = new UILabel[length];
            ItemCounts4 = new UILabel[length];
            ItemMovies = new GameObject[length];
            Itemlabels = new GameObject[length, 3];
        } else if (type == BackAnimetionType.Item)
        {
            ItemNames = new UILabel[7];
            ItemDiscripts = new UILabel[7];
            ItemCounts = new GameObject[7];
            ItemMovies = new GameObject[7];
            Itemlabels = new GameObject[7, 3];
        }
        else
        {
            ItemNames = new UILabel[2];
            ItemDiscripts = new UILabel[2];
            ItemCounts = new GameObject[2];
            ItemMovies = new GameObject[2];
            Itemlabels = new GameObject[2, 3];
        }
        SetPictureValue();
    }

    /// <summary>
    /// Called every Showing frame and returns at once while a drag is in progress. Otherwise it
    /// finds the card whose name matches the centred object. This relies on card names being
    /// unique: the prefab name plus the card's index, so "…1" and "…11" stay distinct. Each match
    /// sets isUpdate, but UpdateValue rewrites the button only when the price differs.
    /// </summary>
    public void EndDrag()
    {
        if (selectScrollView.isDragging) return;
        for (int i = 0; i < ItemDatas.Count; i++)
        {
            if (center.centeredObject.gameObject.name == ItemDatas[i].gameObject.name)
            {
                itemIndex = i;
                isUpdate = true;
            }
        }
    }
    /// <summary>
    /// Wraps around: with nine cards, index 8 goes to 0.
    /// </summary>
    public void NextItem()
    {
        if(itemIndex<ItemDatas.Count-1){
            itemIndex++;
        }
        else
        {
            itemIndex = 0;
        }

        NextAnim();
    }
    /// <summary>
    /// Wraps around: index 0 goes to the last card.
    /// </summary>
    public void PrevItem()
    {
        if (itemIndex >0)
        {
            itemIndex--;
        }
        else
        {
            itemIndex = ItemDatas.Count-1;
        }

        PrevAnim();
    }
    /// <summary>
    /// Centres the carousel on the card at itemIndex and asks for a value refresh; PrevAnim does
    /// the same.
    /// </summary>
    public void NextAnim()
    {
        center.CenterOn(ItemDatas[itemIndex].transform);
        isUpdate = true;
    }
    public void PrevAnim()
    {
        center.CenterOn(ItemDatas[itemIndex].transform);
        isUpdate = true;
    }
    /// <summary>
    /// Sets the flag before closing, so once the phase reaches ShowAfter, WaitEndAnimation goes
    /// straight to Exit without waiting for the cards.
    /// </summary>
    public void UseItem()
    {
        isWaitUseButtonEndAnimation = true;
        CloseDialog();
    }

    public void TouchItem(GameObject obj)
    {
       
    }
    /// <summary>
    /// buyflag blocks a second confirmation until the purchase ends, bought (StopCallback) or not (a
    /// No, or either answer to the coin-shop prompt). The bundle lists are
    /// cleared first so a fixed-item purchase never grants leftover bundle contents.
    /// </summary>
    public void TouchBuy()
    {
        if (buyflag) return;
        buyflag = true;
        BuyItemNames.Clear();
        BuyItemCounts.Clear();
        // Indices above 8 are bundle cards. The bundle is found by matching its title to the
        // card's label, and if two bundles share a title, the contents of both are collected.
        if (itemIndex > 8)
        {
            foreach (var data in _shopItemDataList)
            {
                if (data.title == this.ItemNames[itemIndex].text)
                {

                    foreach (var set in data.item_set_id)
                    {
                        BuyItemNames.Add(set.item_type);
                        BuyItemCounts.Add(set.item_count);
                    }
                }
            }
        }


        // The price in the message is itemprice, the value UpdateValue last pushed for the centred
        // card.
        SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(new AlertDialog.AlertDialogCallback(this.CallbackAlertDialog), AlertDialog.ButtonType.YES_NO, ItemNames[itemIndex].text + "を\n" + itemprice + "と交換しますか？", 4);
    }

	void Start () 
    {
	}

    /// <summary>
    /// Redraws the count digits of the seven Item cards. It reuses the sprite at [i, j] when one
    /// exists and creates only the missing ones. Digit j is placed at x = 3 * j, and the card's
    /// UIGrid is re-enabled so it lays the digits out again. A count of 12 sets digit 0 to the
    /// sprite for 1 and digit 1 to the sprite for 2.
    /// </summary>
    private void ItemUpDate()
    {        
        for (int i = 0; i < 7; i++)
        {
            for (int j = 0; j < GetReturnItemCount(i).ToString().Length; j++)
            {
                if (Itemlabels[i, j] == null)
                {
                    GameObject number = NGUITools.AddChild(ItemCounts[i], SingletonMonoBehaviour<FontManager>.Instance.numberBase);
                    Itemlabels[i, j] = number;
                }
                Itemlabels[i, j].transform.localPosition = new Vector3(3 * j, 0, 5);
                Itemlabels[i, j].gameObject.name = "Number" + j;
                Itemlabels[i, j].layer = 14;
                Itemlabels[i, j].renderer.material.renderQueue = 6000;
                // Each character of the count is parsed as a single digit and used to index the
                // font-name table.
                Itemlabels[i, j].GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[int.Parse(GetReturnItemCount(i).ToString().Substring(j, 1))];
                Itemlabels[i, j].GetComponent<UISprite>().MakePixelPerfect();
                Itemlabels[i, j].GetComponent<UISprite>().transform.localScale = new Vector3(.7f,.7f,.7f);
                ItemCounts[i].GetComponent<UIGrid>().enabled = true;
            }
        }
    }
    /// <summary>
    /// Builds the cards. In the Item layout, seven cards are placed 600 apart, each showing its
    /// stock count as digits. In the Shop layout, fixed cards show a single sprite for 1, and
    /// bundle cards come after them. Every card gets a click trigger calling TouchItem with itself
    /// as the argument.
    /// </summary>
    private void SetPictureValue()
    {        
        if (SceneType == BackAnimetionType.Item)
        {
            for (int i = 0; i < 7; i++)
            {
                var obj = NGUITools.AddChild(selectGrid.gameObject, ItemContentPrefab);
                obj.transform.localPosition = new Vector3(600 * i, 0, 0);
                obj.gameObject.name = ItemContentPrefab.name + i;
                ItemNames[i] = obj.transform.FindChild("ItemName").GetComponent<UILabel>();
                ItemNames[i].text = ItemDataBase.ReturnItemName(i, false);
                ItemDiscripts[i] = obj.transform.FindChild("ItemDiscript").GetComponent<UILabel>();
                ItemDiscripts[i].text = ItemDataBase.ReturnItemDiscript(i, false);
                ItemMovies[i] = obj.transform.FindChild("Picture").gameObject;
                ItemCounts[i] = ItemMovies[i].transform.Find("ItemMath").gameObject;
                GameObject number = NGUITools.AddChild(ItemCounts[i], SingletonMonoBehaviour<FontManager>.Instance.numberBase);
                // The sprite at font index 10 sits at x -30, ahead of the digits.
                number.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[10];
                number.transform.localPosition = new Vector3(-30, 0, 5);
                
                for (int j = 0; j < GetReturnItemCount(i).ToString().Length; j++)
                {
                    GameObject Itemlabel = NGUITools.AddChild(ItemCounts[i], SingletonMonoBehaviour<FontManager>.Instance.numberBase);                    
                    Itemlabel.transform.localPosition = new Vector3(3 * j, 0, 5);
                    Itemlabel.gameObject.name = "Number" + j;
                    Itemlabel.layer = 14;
                    Itemlabel.renderer.material.renderQueue = 6000;
                    Itemlabel.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[int.Parse(GetReturnItemCount(i).ToString().Substring(j, 1))];
                    Itemlabel.GetComponent<UISprite>().MakePixelPerfect();
                    Itemlabel.GetComponent<UISprite>().transform.localScale = new Vector3(.7f,.7f,.7f);
                    Itemlabels[i, j] = Itemlabel;
                }
                ItemDatas.Add(obj);
                EventDelegate onClick;
                onClick = new EventDelegate(this, "TouchItem");
                // The delegate's first parameter is bound to this card, so TouchItem receives the
                // card that was clicked.
                onClick.parameters[0].obj = ItemDatas[i];
                obj.GetComponent<UIEventTrigger>().onClick.Add(onClick);
            }
        }
        else if (SceneType == BackAnimetionType.Shop)
        {
            
            int length = 9;
			if (headereventhandler != null)
			{
				length = 6;
				for (int i = 0; i < length; i++)
				{
					Debug.Log ("ショップの通り道");
					var obj = NGUITools.AddChild(selectGrid.gameObject, ItemContentPrefab);
					obj.gameObject.name = ItemContentPrefab.name + i;
					ItemNames[i] = obj.transform.FindChild("ItemName").GetComponent<UILabel>();
					// i % 2 makes the six header cards alternate between item 0 and item 1; for
					// example, card 5 shows item 1.
					ItemNames[i].text = ItemDataBase.ReturnItemName(i%2, true);
					ItemDiscripts[i] = obj.transform.FindChild("ItemDiscript").GetComponent<UILabel>();
					ItemDiscripts[i].text = ItemDataBase.ReturnItemDiscript(i%2, true);
					ItemMovies[i] = obj.transform.FindChild("Picture").gameObject;
					ItemCounts[i] = ItemMovies[i].transform.Find("ItemMath").gameObject;
					GameObject number = NGUITools.AddChild(ItemCounts[i], SingletonMonoBehaviour<FontManager>.Instance.numberBase);
					number.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[10];
					number.transform.localPosition = new Vector3(-30, 0, 5);

					GameObject Itemlabel = NGUITools.AddChild (ItemCounts [i], SingletonMonoBehaviour<FontManager>.Instance.numberBase);                    
					Itemlabel.transform.localPosition = new Vector3 (3, 0, 5);
					Itemlabel.layer = 14;
					Itemlabel.GetComponent<UISprite> ().spriteName = FontManager.ItemMathFontsName [1];
					Itemlabel.GetComponent<UISprite> ().MakePixelPerfect ();
					Itemlabel.GetComponent<UISprite> ().transform.localScale = new Vector3 (.7f, .7f, .7f);
					ItemCounts[i].GetComponent<UIGrid>().enabled = true;
					ItemDatas.Add(obj);
					EventDelegate onClick;
					onClick = new EventDelegate(this, "TouchItem");
					onClick.parameters[0].obj = ItemDatas[i];
					obj.GetComponent<UIEventTrigger>().onClick.Add(onClick);
				}
			}

			else{

				for (int i = 0; i < length; i++)
				{
					var obj = NGUITools.AddChild(selectGrid.gameObject, ItemContentPrefab);
					obj.gameObject.name = ItemContentPrefab.name + i;
					ItemNames[i] = obj.transform.FindChild("ItemName").GetComponent<UILabel>();
					ItemNames[i].text = ItemDataBase.ReturnItemName(i, true);
					ItemDiscripts[i] = obj.transform.FindChild("ItemDiscript").GetComponent<UILabel>();
					ItemDiscripts[i].text = ItemDataBase.ReturnItemDiscript(i, true);
					ItemMovies[i] = obj.transform.FindChild("Picture").gameObject;
					ItemCounts[i] = ItemMovies[i].transform.Find("ItemMath").gameObject;
					GameObject number = NGUITools.AddChild(ItemCounts[i], SingletonMonoBehaviour<FontManager>.Instance.numberBase);
					number.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[10];
					number.transform.localPosition = new Vector3(-30, 0, 5);
                        
					GameObject Itemlabel = NGUITools.AddChild(ItemCounts[i], SingletonMonoBehaviour<FontManager>.Instance.numberBase);                    
					Itemlabel.transform.localPosition = new Vector3(3, 0, 5);
					Itemlabel.layer = 14;
					Itemlabel.renderer.material.renderQueue = 6000;
					Itemlabel.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[1];
					Itemlabel.GetComponent<UISprite>().MakePixelPerfect();
					Itemlabel.GetComponent<UISprite>().transform.localScale = new Vector3(.7f, .7f, .7f);

					ItemDatas.Add(obj);
					EventDelegate onClick;
					onClick = new EventDelegate(this, "TouchItem");
					onClick.parameters[0].obj = ItemDatas[i];
					obj.GetComponent<UIEventTrigger>().onClick.Add(onClick);
				}
			}

			// Bundle entries continue from index 9, matching GetReturnItemPrice (index - 9) and
			// ShowAnim (i - 9); the header layout has none. Their single count display is hidden,
			// and up to four per-item counts use ItemMath1-4 instead.
			if (headereventhandler == null && _shopItemDataList != null && _shopItemDataList.Count > 0) {
				int id = 9;
				foreach (var data in _shopItemDataList) {
					var obj = NGUITools.AddChild(selectGrid.gameObject, ItemContentPrefab);
					obj.gameObject.name = ItemContentPrefab.name + id;
					ItemNames[id] = obj.transform.FindChild("ItemName").GetComponent<UILabel>();
					ItemNames[id].text = data.title;
					ItemDiscripts[id] = obj.transform.FindChild("ItemDiscript").GetComponent<UILabel>();
					ItemDiscripts[id].text = data.description;
					ItemMovies[id] = obj.transform.FindChild("Picture").gameObject;
					// Bundle cards hide the single count display and show up to four per-item
					// counts instead.
					ItemMovies[id].transform.FindChild("ItemMath").gameObject.SetActive(false);
					// Draws at most four bundle items and stops at the first missing one. A bundle
					// of two items draws i = 0 and i = 1, then gets an empty string for i = 2 and
					// breaks.
					for(int i = 0 ; i < 4 ; i++){
						string itemString = ReturnItemCountMulti(data, i);
						if(itemString == string.Empty){
							break;
						}
						ItemCounts1[id] = obj.transform.FindChild("ItemMath1").GetComponent<UILabel>();
						ItemCounts2[id] = obj.transform.FindChild("ItemMath2").GetComponent<UILabel>();
						ItemCounts3[id] = obj.transform.FindChild("ItemMath3").GetComponent<UILabel>();
						ItemCounts4[id] = obj.transform.FindChild("ItemMath4").GetComponent<UILabel>();
						if(i==0){
							
							GameObject itemnumber = NGUITools.AddChild(ItemCounts1[id].gameObject, SingletonMonoBehaviour<FontManager>.Instance.numberBase);
							itemnumber.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[10];
							itemnumber.transform.localPosition = new Vector3(-30, 0, 5);
							itemnumber.transform.localScale = new Vector3(.7f, .7f, .7f);
							
							for (int j = 0; j < itemString.Length; j++)
							{
								GameObject Itemlabel = NGUITools.AddChild(ItemCounts1[id].gameObject, SingletonMonoBehaviour<FontManager>.Instance.numberBase);                    
								Itemlabel.transform.localPosition = new Vector3(3 * j, 0, 5);
								Itemlabel.gameObject.name = "Number" + j;
								Itemlabel.layer = 14;
								Itemlabel.renderer.material.renderQueue = 6000;
								Itemlabel.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[int.Parse(itemString.Substring(j, 1))];
								Itemlabel.GetComponent<UISprite>().MakePixelPerfect();
								Itemlabel.GetComponent<UISprite>().transform.localScale = new Vector3(.6f, .6f, .7f);
								// Each sub-item writes into the same Itemlabels row, so the row
								// ends up holding the digits of the last sub-item drawn.
								Itemlabels[id, j] = Itemlabel;
							}
							
						}else if(i==1){
							
							GameObject itemnumber = NGUITools.AddChild(ItemCounts2[id].gameObject, SingletonMonoBehaviour<FontManager>.Instance.numberBase);
							itemnumber.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[10];
							itemnumber.transform.localPosition = new Vector3(-30, 0, 5);
							itemnumber.transform.localScale = new Vector3(.7f, .7f, .7f);
							
							for (int j = 0; j < itemString.Length; j++)
							{
								GameObject Itemlabel = NGUITools.AddChild(ItemCounts2[id].gameObject, SingletonMonoBehaviour<FontManager>.Instance.numberBase);                    
								Itemlabel.transform.localPosition = new Vector3(3 * j, 0, 5);
								Itemlabel.gameObject.name = "Number" + j;
								Itemlabel.layer = 14;
								Itemlabel.renderer.material.renderQueue = 6000;
								Itemlabel.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[int.Parse(itemString.Substring(j, 1))];
								Itemlabel.GetComponent<UISprite>().MakePixelPerfect();
								Itemlabel.GetComponent<UISprite>().transform.localScale = new Vector3(.6f, .6f, .7f);
								Itemlabels[id, j] = Itemlabel;
							}
							
						}else if(i==2){
							GameObject itemnumber = NGUITools.AddChild(ItemCounts3[id].gameObject, SingletonMonoBehaviour<FontManager>.Instance.numberBase);
							itemnumber.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[10];
							itemnumber.transform.localPosition = new Vector3(-30, 0, 5);
							itemnumber.transform.localScale = new Vector3(.7f, .7f, .7f);
							
							for (int j = 0; j < itemString.Length; j++)
							{
								GameObject Itemlabel = NGUITools.AddChild(ItemCounts3[id].gameObject, SingletonMonoBehaviour<FontManager>.Instance.numberBase);                    
								Itemlabel.transform.localPosition = new Vector3(3 * j, 0, 5);
								Itemlabel.gameObject.name = "Number" + j;
								Itemlabel.layer = 14;
								Itemlabel.renderer.material.renderQueue = 6000;
								Itemlabel.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[int.Parse(itemString.Substring(j, 1))];
								Itemlabel.GetComponent<UISprite>().MakePixelPerfect();
								Itemlabel.GetComponent<UISprite>().transform.localScale = new Vector3(.6f, .6f, .7f);
								Itemlabels[id, j] = Itemlabel;
							}
						}else if(i==3){
							GameObject itemnumber = NGUITools.AddChild(ItemCounts4[id].gameObject, SingletonMonoBehaviour<FontManager>.Instance.numberBase);
							itemnumber.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[10];
							itemnumber.transform.localPosition = new Vector3(-30, 0, 5);
							itemnumber.transform.localScale = new Vector3(.7f, .7f, .7f);
							
							for (int j = 0; j < itemString.Length; j++)
							{
								GameObject Itemlabel = NGUITools.AddChild(ItemCounts4[id].gameObject, SingletonMonoBehaviour<FontManager>.Instance.numberBase);                    
								Itemlabel.transform.localPosition = new Vector3(3 * j, 0, 5);
								Itemlabel.gameObject.name = "Number" + j;
								Itemlabel.layer = 14;
								Itemlabel.renderer.material.renderQueue = 6000;
								Itemlabel.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[int.Parse(itemString.Substring(j, 1))];
								Itemlabel.GetComponent<UISprite>().MakePixelPerfect();
								Itemlabel.GetComponent<UISprite>().transform.localScale = new Vector3(.6f, .6f, .7f);
								Itemlabels[id, j] = Itemlabel;
							}
						}
					}
					// All four count grids are enabled, including those of sub-items that were not
					// drawn.
					obj.transform.FindChild("ItemMath1").GetComponent<UIGrid>().enabled = true;
					obj.transform.FindChild("ItemMath2").GetComponent<UIGrid>().enabled = true;
					obj.transform.FindChild("ItemMath3").GetComponent<UIGrid>().enabled = true;
					obj.transform.FindChild("ItemMath4").GetComponent<UIGrid>().enabled = true;
					ItemDatas.Add(obj);
					EventDelegate onClick;
					onClick = new EventDelegate(this, "TouchItem");
					onClick.parameters[0].obj = ItemDatas[id];
					obj.GetComponent<UIEventTrigger>().onClick.Add(onClick);
					id++;
				}
			}
        }



        // The centring component is fetched after every card exists; EndDrag, NextAnim and
        // PrevAnim rely on it.
        center = selectGrid.GetComponent<UICenterOnChild>();
        selectGrid.enabled = true;
    }

    /// <summary>
    /// Indices below 9 return the ItemDataBase count, using Shop figures when SceneType is Shop.
    /// Any bundle index returns an empty string, which gives count-digit loops zero iterations.
    /// </summary>
    private string GetReturnItemCount(int index)
    {
		bool addflag = false;
		if (SceneType == BackAnimetionType.Shop) {
			addflag = true;
		}
		if(index<9) return ItemDataBase.ReturnItemCount(index, addflag).ToString();
        index -= 9;
		return string.Empty;
    }
    /// <summary>
    /// Returns the count of the bundle item at subIndex, or an empty string past the end of the
    /// list; SetPictureValue uses the empty string to end its loop.
    /// </summary>
    private string ReturnItemCountMulti(ShopItemData itemData,int subIndex){
		if (itemData.item_set_id.Count <= subIndex) {
			return string.Empty;
		}
		return itemData.item_set_id[subIndex].item_count;
    }
    /// <summary>
    /// Indices below 9 come from ItemDataBase; higher ones are bundle prices at index - 9. For
    /// example, index 10 reads _shopItemDataList[1].price.
    /// </summary>
    private string GetReturnItemPrice(int index)
    {
		bool addflag = false;
		if (SceneType == BackAnimetionType.Shop) {
			addflag = true;
		}
		if(index<9) return ItemDataBase.ReturnItemPrice(index, addflag).ToString();
		ShopItemData itemData = this._shopItemDataList[index - 9 ];
		return itemData.price;
    }
	void UpdateValue () 
    {
        // BuyButton is looked up by name on every call.
        itembuybutton = GameObject.Find("BuyButton");

        for (int i = 0; i < ItemCounts.Length; i++)
        {            
        }

        if (YurucoinLabel != null)
        {
            YurucoinLabel.text = Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.COIN).ToString();
        }


		if (headereventhandler == null) {
			if (itemprice != GetReturnItemPrice (itemIndex)) {
				itemprice = GetReturnItemPrice (itemIndex);
				for (int i = 0; i < 5; i++) {
					itembuybutton.GetComponent<UniBtn> ().AddItemButtonValue (i + 1, int.Parse (itemprice));
				}
			}
		} else {
			// In the header layout the price follows the alternating item, so itemIndex 3 shows
			// the price of item 1.
			if (itemprice != GetReturnItemPrice (itemIndex%2)) {
				itemprice = GetReturnItemPrice (itemIndex%2);
				for (int i = 0; i < 5; i++) {
					itembuybutton.GetComponent<UniBtn>().AddItemButtonValue(i + 1, int.Parse(this.GetReturnItemPrice(itemIndex%2)));
				}
			}
		}

	}

    /// <summary>
    /// Indices below 9 use the scene's own sprite table; any higher index falls back to the
    /// non-shop sprite of item 0.
    /// </summary>
    private string GetSpriteName(int index)
    {
		bool addflag = false;
		if (SceneType == BackAnimetionType.Shop) {
			addflag = true;
		}
        if (index<9) return ItemDataBase.ReturnSpriteName(index,addflag);

        return ItemDataBase.ReturnSpriteName(0,false);
    }

    /// <summary>
    /// Maps a bundle item's type to the sprite used for its slot on the card. Types are compared
    /// with Equals, and any type not listed falls back to the non-shop sprite of item 0.
    /// </summary>
    private string GetSpriteNameByData(ShopItemOneData data)
    {
        if (data.item_type.Equals(ItemDataRepositories.ADD_TURN))
        {
            return "turn";
        }
        else if (data.item_type.Equals(ItemDataRepositories.ADD_TIME))
        {
            return "time";
        }
        else if (data.item_type.Equals(ItemDataRepositories.LIFE_MAX))
        {
            return "life";
        }
        else if (data.item_type.Equals(ItemDataRepositories.CAPTURE_BALL))
        {
            return "yuruball_n";
        }
        else if (data.item_type.Equals(ItemDataRepositories.SUPER_CAPTURE_BALL))
        {
            return "yuruball_s";
        }
        else if (data.item_type.Equals(ItemDataRepositories.ANGEL_BALL))
        {
            return "yuruball_ss";
        }
        else if (data.item_type.Equals(ItemDataRepositories.DELETE_ONE_PIECE))
        {
            return "longinus";
        }
        else if (data.item_type.Equals(ItemDataRepositories.INPACT_PIECE))
        {
            return "impact";
        }
        else if (data.item_type.Equals(ItemDataRepositories.STAR))
        {
            return "star";
        }





        return ItemDataBase.ReturnSpriteName(0,false);
    }

    /// <summary>
    /// Slides the buttons in, then starts the card animations. Item cards play Display with their
    /// idle sprite. Shop cards tween down from y 600 to 0 at their own x, with the main slot and
    /// four sub-slots first reset to NonItem. Fixed items then set the main slot, and bundles fill
    /// sub-slots in list order.
    /// </summary>
    private void ShowAnim()
    {
        buybuttonAnim(0);
        closebuttonAnim(0);
        SelectbuttonsAnim(0);

        if (SceneType == BackAnimetionType.Item)
        {
            
            for (int i = 0; i < ItemMovies.Length; i++)
            {
                ItemMovies[i].transform.localPosition = new Vector3(ItemMovies[i].transform.localPosition.x, 0, 0);
                ItemMovies[i].GetComponent<StockItem>().StartAnim("Display");
                ItemMovies[i].GetComponent<StockItem>().IdlingAnim(ItemDataBase.ReturnSpriteName(i,false));
            }

        }
        else
        {
            for (int i = 0; i < ItemMovies.Length; i++)
            {

                TweenPosition tp = ItemMovies[i].GetComponent<TweenPosition>();
                ItemMovies[i].transform.localPosition = new Vector3(ItemMovies[i].transform.localPosition.x, 0, 0);

                tp.from = new Vector3(ItemMovies[i].transform.localPosition.x, 600,0);
                tp.to = new Vector3(ItemMovies[i].transform.localPosition.x, 0, 0);
                tp.ResetToBeginning();
                tp.enabled = true;

                for (int j = 0; j < 4; j++)
                {
                    ItemMovies[i].GetComponent<StockItem>().IdlingAnimByIndex(j,"NonItem");
                }
                ItemMovies[i].GetComponent<StockItem>().IdlingAnim("NonItem");
                if (i < 9)
                {
                    ItemMovies[i].GetComponent<StockItem>().IdlingAnim(GetSpriteName(i));
                }
                else
                {
                    int index = 0;
                    // Card i is bundle i - 9, matching the order in which SetPictureValue appended
                    // the bundles.
                    ShopItemData itemData = _shopItemDataList[i-9];
                    foreach (var set in itemData.item_set_id)
                    {
                        string name = GetSpriteNameByData(set);

                        ItemMovies[i].GetComponent<StockItem>().IdlingAnimByIndex(index++, name);
                    }
                }
				// This runs on every pass of the outer loop and sets the main sprite of every card
				// to item j % 2.
				if (headereventhandler != null) {
					for (int j = 0; j < ItemMovies.Length; j++) {
						ItemMovies [j].GetComponent<StockItem> ().IdlingAnim (GetSpriteName(j%2));
					}
				}
                ItemMovies[i].GetComponent<StockItem>().StartAnim("Falling");
            }

        }
    }

    /// <summary>
    /// The Item scene is ready at once. The Shop scene waits until the last card's position tween
    /// has disabled itself, taking that as the signal for every card, then starts Landing on all
    /// cards.
    /// </summary>
    private bool CheckShowAnim()
    {
        if (SceneType == BackAnimetionType.Item)
        {
                return true;
        }
        else if (!ItemMovies[ItemMovies.Length - 1].GetComponent<TweenPosition>().enabled && SceneType == BackAnimetionType.Shop)
        {
            for (int i = 0; i < ItemMovies.Length; i++)
            {
                ItemMovies[i].GetComponent<StockItem>().StartAnim("Landing");
            }
            
            return true;
        }
        return false;
    }

    /// <summary>
    /// AnimNumber 0 slides the button up from y -600 to -295; any other value slides it from -295
    /// down to -900. The tween is disabled and reset first so it restarts from the beginning even
    /// if it is still running.
    /// </summary>
    private void buybuttonAnim(int AnimNumber)
    {
        GameObject target = GameObject.Find("BuyButton");
        TweenPosition tp = target.GetComponent<TweenPosition>();
        tp.enabled = false;
        if (AnimNumber == 0)
        {
            tp.from = new Vector3(0, -600, 0);
            tp.to = new Vector3(0, -295, 0);
            tp.ResetToBeginning();
            tp.enabled = true;
        }
        else
        {
            tp.from = new Vector3(0, -295, 0);
            tp.to = new Vector3(0, -900, 0);
            tp.ResetToBeginning();
            tp.enabled = true;
        }
    }
    /// <summary>
    /// Same pattern for the close button at x 194: 0 moves it from y 400 down to 103, any other
    /// value moves it from 103 up to 900.
    /// </summary>
    private void closebuttonAnim(int AnimNumber)
    {
        GameObject target = GameObject.Find("CloseButtonItem");
        TweenPosition tp = target.GetComponent<TweenPosition>();
        tp.enabled = false;
        if (AnimNumber == 0)
        {
            tp.from = new Vector3(194, 400, 0);
            tp.to = new Vector3(194, 103, 0);
            tp.ResetToBeginning();
            tp.enabled = true;
        }
        else
        {
            tp.from = new Vector3(194, 103, 0);
            tp.to = new Vector3(194, 900, 0);
            tp.ResetToBeginning();
            tp.enabled = true;
        }
    }
    /// <summary>
    /// 0 shrinks the buttons' x scale from 2.31 to 1; any other value stretches it back to 2.31.
    /// </summary>
    private void SelectbuttonsAnim(int AnimNumber)
    {
        GameObject target = GameObject.Find("SelectButtons");
        TweenScale ts = target.GetComponent<TweenScale>();
        if (AnimNumber == 0)
        {
            ts.from = new Vector3(2.31f, 1f, 1f);
            ts.to = new Vector3(1, 1, 1);
            ts.ResetToBeginning();
            ts.enabled = true;
        }
        else
        {
            ts.from = new Vector3(1, 1, 1);
            ts.to = new Vector3(2.31f, 1, 1);
            ts.ResetToBeginning();
            ts.enabled = true;
        }
    }

    /// <summary>
    /// Reverses the opening: the buttons leave, Item cards run EndAnim, and Shop cards tween from y
    /// 0 to -600. WaitEndAnimation waits on these same animations.
    /// </summary>
    public void CloseAnim()
    {
        buybuttonAnim(1);
        SelectbuttonsAnim(1);
        closebuttonAnim(1);

        if (SceneType == BackAnimetionType.Item)
        {
            for (int i = 0; i < ItemMovies.Length; i++)
            {
                ItemMovies[i].GetComponent<StockItem>().EndAnim();
            }
        }
        else if (SceneType == BackAnimetionType.Shop)
        {
            for (int i = 0; i < ItemMovies.Length; i++)
            {
                ItemMovies[i].GetComponent<TweenPosition>().from = new Vector3(0, 0, 0);
                ItemMovies[i].GetComponent<TweenPosition>().to = new Vector3(0, -600, 0);
                ItemMovies[i].GetComponent<TweenPosition>().ResetToBeginning();
                ItemMovies[i].GetComponent<TweenPosition>().enabled = true;
            }
        }
        
    }
    /// <summary>
    /// Runs the base update first, then steps the phase machine. ShowBefore starts the animations
    /// and does a first value refresh. ShowAnim waits for CheckShowAnim. Showing consumes isUpdate
    /// and tracks the centred card every frame. ShowAfter waits for the exit animations, and Exit
    /// destroys the dialog.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        switch (Phase)
        {
            case DialogPhase.None:
                break;
            case DialogPhase.ShowBefore:
                // Cleared here so a flag left over from an earlier UseItem cannot skip the wait
                // for the closing animations.
                this.isWaitUseButtonEndAnimation = false;
                ShowAnim();
                UpdateValue();
                Phase = DialogPhase.ShowAnim;
                break;
            case DialogPhase.ShowAnim:
                if (CheckShowAnim())
                {
                    Phase = DialogPhase.Showing;
                }
                break;
            case DialogPhase.Showing:
                if (isUpdate)
                {
                    UpdateValue();
                    isUpdate = false;
                }
                EndDrag();
                break;
            case DialogPhase.ShowAfter:
                WaitEndAnimation();
                break;
            case DialogPhase.Exit:
                Destroy(gameObject);
                Phase = DialogPhase.None;
                break;
            default:
                Debug.LogError("StageSelect / Unknown Phase : " + Phase);
                break;
        }
    }
     /// <summary>
      /// 画像が降り終わったことを確認する
      /// </summary>
    private void WaitEndAnimation()
    {
        // Only the last card is checked: in the Item scene through StockItem.CheckAnimState, in
        // the Shop scene through its tween having disabled itself. Either check, or a flag set
        // earlier by UseItem, moves the dialog to Exit.
        if (ItemMovies[ItemMovies.Length - 1].GetComponent<StockItem>().CheckAnimState() && SceneType == BackAnimetionType.Item)
        {
            isWaitUseButtonEndAnimation = true;
        }
        else if (!ItemMovies[ItemMovies.Length - 1].GetComponent<TweenPosition>().enabled && SceneType == BackAnimetionType.Shop)
        {
            isWaitUseButtonEndAnimation = true;
        }
        if (isWaitUseButtonEndAnimation)
        {
             Phase = DialogPhase.Exit;
        }
    }
}
