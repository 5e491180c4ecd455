/*
 * Shows a three-slot item picker over a paused puzzle, where the player can scroll between slots,
 * use an owned item, or trade coins for one. PrepareDialog must run first. It pauses the game,
 * allocates the per-slot arrays, builds the slots through SetPictureValue and opens the dialog,
 * and then Update drives the base dialog's phases. While the dialog shows, drags and the
 * next/previous buttons change itemIndex and raise isUpdate, and the next frame redraws the digit
 * sprites and swaps the bottom button between use and buy. Buying goes through AlertDialog
 * callbacks that spend coins and may open ShopDialog. Closing plays exit tweens, and the Exit
 * phase then either applies the chosen item to PazzleManager or resumes the game.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemDialog : DialogBase {
    /// <summary> 
    /// シーンタイプ。
    /// </summary> 
    public enum BackAnimetionType : int {
        Item,
        Shop,
    }

    [Header("Labels")]
    [SerializeField]
    GameObject ItemContentPrefab;
    [SerializeField]
    UILabel itemPriceLabel;
    [SerializeField]
    UILabel YurucoinLabel;
    [SerializeField]
    GameObject selectGrid;
    [SerializeField]
    UIScrollView selectScrollView;
    [SerializeField]
    GameObject[] enterButton;
    [SerializeField]
    GameObject enterButtonParent;
    /// <summary>
    /// Taken from selectGrid in SetPictureValue. EndDrag reads which slot it centered, and NextAnim
    /// and PrevAnim ask it to center the new slot.
    /// </summary>
    UICenterOnChild center;
    /// <summary>
    /// Slot roots in slot order, each named after the prefab plus its index. EndDrag compares these
    /// names with the centered object's name.
    /// </summary>
    List<GameObject> ItemDatas;
    UILabel[] ItemNames;
    UILabel[] ItemDiscripts;
    GameObject[] ItemCounts; // カウント画像
    GameObject[] ItemMovies;
    /// <summary>
    /// Digit sprites per slot, indexed [slot, position]. Position 0 holds the leading glyph, so a
    /// second dimension of 3 fits counts of at most two digits.
    /// </summary>
    GameObject[,] ItemLabels;
    PazzleManager pazzleManager;
    CounterManager counterManager;
    BackAnimetionType sceneType;

    /// <summary>
    /// Stays in 0..2, because NextItem and PrevItem wrap it around. It selects the slot that the
    /// buy, use and exit logic act on.
    /// </summary>
    int itemIndex;                  // 現在の道具のインデックス
    bool isWaitUseButtonEndAnimation;  // ボタンアニメーション終了待機状態かどうか
    /// <summary>
    /// Set only by UseItem. Once it is set, the arrow buttons do nothing, and the Exit phase
    /// applies the selected item instead of only resuming the game.
    /// </summary>
    bool isUseItem;                    // アイテムを使うかどうか
    /// <summary>
    /// Raised by navigation and purchases. The next Showing frame clears it after UpdateValue
    /// redraws the counts and the button.
    /// </summary>
    bool isUpdate;                     // 値を更新するかどうか

    /// <summary>
    /// Must be called once before the dialog is used. index is the starting slot (0 to 2), and
    /// pazzleMgr supplies both the stage type that decides slot 0's item and the game that gets
    /// paused.
    /// </summary>
    public void PrepareDialog(int index, BackAnimetionType type, PazzleManager pazzleMgr, CounterManager counterMgr) {
        // ディスプレイのデータ
        itemIndex = index;                  //  道具のインデックス
        sceneType = type;                   // 初期のシーンのタイプ
        pazzleManager = pazzleMgr;          // パズルのマネージャー
        counterManager = counterMgr;        // カウンターマネージャー
        // Sized for exactly three slots, and every later loop as well as the wraparound in
        // NextItem and PrevItem assumes that size.
        ItemDatas = new List<GameObject>();
        ItemNames = new UILabel[3];
        ItemDiscripts = new UILabel[3];
        ItemCounts = new GameObject[3];
        ItemMovies = new GameObject[3];
        ItemLabels = new GameObject[3, 3];

        // Starts with the use button. On the first shown frame, UpdateValue swaps in the buy
        // button if the selected slot's count is zero.
        GameObject placedButton = Instantiate(enterButton[0]) as GameObject;
        placedButton.transform.parent = enterButtonParent.transform;
        placedButton.transform.localPosition = Vector3.zero;
        UIEventTrigger enterTrigger = enterButtonParent.GetComponent<UIEventTrigger>();
        // The trigger lives on the parent and survives button swaps, so clearing it first leaves
        // UseItem as its only click handler. EventDelegate binds by method name, so renaming
        // UseItem would leave the click unbound.
        enterTrigger.onClick.Clear();
        EventDelegate enterTriggerDelegate = new EventDelegate(this, "UseItem");
        enterTrigger.onClick.Add(enterTriggerDelegate);

        // 閉じるボタンのアニメーションを再生する
        GameObject.Find("CloseButton").GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Idling");

        // ダイアログに値を設定する
        SetPictureValue();

        // ダイアログを開く
        ShowDialog();
        // Each slot is 600 units wide. Moving the scroll view left by 600 × index and shifting the
        // panel clip the opposite way brings the chosen slot into view. For index 2, the view sits
        // at x = -1200 with a clip offset of 1200.
        selectScrollView.transform.localPosition = new Vector3(-600 * index, 0.0f, 0.0f);
        selectScrollView.GetComponent<UIPanel>().clipOffset = new Vector3(600 * index, 0.0f, 0.0f);
        isWaitUseButtonEndAnimation = false;
        // Pauses the puzzle while the dialog is up. Each branch of Update's Exit phase either
        // calls OnUseItem or calls NoticeGamePause(false, false).
        pazzleManager.NoticeGamePause(true, false);
        selectGrid.GetComponent<UIGrid>().enabled = true;
    }

    /// <summary>
    /// Callback of the OK notice shown after a purchase. It turns the backdrop sprite that TouchBuy
    /// hid back on, whatever the status or button.
    /// </summary>
    public bool StopCallback(AlertDialog.CurrentStatus sts, int buttonIndex) {
        GameObject.Find("ItemDialog(Clone)/Camera/DialogBack/Sprite").GetComponent<UI2DSprite>().enabled = true;
        return true;
    }

    /// <summary>
    /// Callback of the not-enough-coins prompt, which acts only while the alert is closing. Button
    /// 0 restores the backdrop, and button 1 opens ShopDialog, passing this dialog's object. With
    /// button 1 the backdrop stays hidden until OnNotifyShopDialogClose turns it back on. Any other
    /// index returns false.
    /// </summary>
    public bool ShopCallback(AlertDialog.CurrentStatus sts, int buttonIndex) {
        // ウィンドウが消えるときに処理する
        if (sts != AlertDialog.CurrentStatus.IN_CLOSING)
            return true;
        if (buttonIndex == 0) {
            GameObject.Find("ItemDialog(Clone)/Camera/DialogBack/Sprite").GetComponent<UI2DSprite>().enabled = true;
            return true;
        } else if (buttonIndex == 1) {
            SingletonMonoBehaviour<ShopDialog>.Instance.OpenDialog(gameObject);
            return true;
        }
        return false;

    }

    // ゆるコインショップからの通知（ShopDialog が SendMessage で送る）
    public void OnNotifyBuyItem(string itemName) {
    }

    public void OnNotifyShopDialogClose() {
        // TouchBuy で隠した背景を戻す
        GameObject.Find("ItemDialog(Clone)/Camera/DialogBack/Sprite").GetComponent<UI2DSprite>().enabled = true;
    }

    public void OnNotifyCloseEffectIsFin() {
    }

    /// <summary>
    /// Polled every Showing frame and returns at once while the scroll view is still dragging.
    /// After that, it finds the slot the centering snapped to. If that slot differs from itemIndex,
    /// it flicks ItemList in the matching direction and marks the values for redraw.
    /// </summary>
    public void EndDrag() {
        if (!selectScrollView.isDragging) {
            // アイテムの数だけ回す
            for (int i = 0; i < ItemDatas.Count; i++) {
                // Matching goes by name, so the slot names made in SetPictureValue must stay
                // distinct.
                if (center.centeredObject.gameObject.name == ItemDatas[i].gameObject.name) {
                    if (i > itemIndex) {
                        // A move between the first and last slots counts as wraparound, so it
                        // flicks opposite to the index change. Going from 0 to 2 is a right flick,
                        // the same as PrevItem from slot 0.
                        if (i == ItemDatas.Count - 1 && itemIndex == 0) {
                            GameObject.Find("ItemList").GetComponent<ItemList>().RightFlick();
                        } else {
                            GameObject.Find("ItemList").GetComponent<ItemList>().LeftFlick();
                        }
                        // itemIndex follows the centered slot, so a later buy or use acts on the
                        // slot the player dragged to.
                        itemIndex = i;
                        isUpdate = true;
                    }

                    if (i < itemIndex) {
                        if (i == 0 && itemIndex == ItemDatas.Count - 1) {
                            GameObject.Find("ItemList").GetComponent<ItemList>().LeftFlick();
                        } else {
                            GameObject.Find("ItemList").GetComponent<ItemList>().RightFlick();
                        }
                        itemIndex = i;
                        isUpdate = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Steps to the next slot, wrapping from 2 to 0, and scrolls there. It is ignored once UseItem
    /// has been pressed.
    /// </summary>
    public void NextItem() {
        if (isUseItem) {
            return;
        }

        if (itemIndex < 2) {
            itemIndex++;
        } else {
            itemIndex = 0;
        }
        NextAnim();
    }

    /// <summary>
    /// Mirror of NextItem: wraps from 0 to 2 and flicks right instead of left.
    /// </summary>
    public void PrevItem() {
        if (isUseItem) {
            return;
        }

        if (itemIndex > 0) {
            itemIndex--;
        } else {
            itemIndex = 2;
        }
        PrevAnim();
    }

    /// <summary> 
    /// 次に
    /// </summary> 
    public void NextAnim() {
        // ボタンを押した方向にスクロール
        center.CenterOn(ItemDatas[itemIndex].transform);
        // Going forward always flicks left, the same direction EndDrag uses for a forward move.
        // The redraw waits for the next Showing frame.
        GameObject.Find("ItemList").GetComponent<ItemList>().LeftFlick();
        isUpdate = true;
    }

    /// <summary> 
    /// 前に
    /// </summary> 
    public void PrevAnim() {
        center.CenterOn(ItemDatas[itemIndex].transform);
        GameObject.Find("ItemList").GetComponent<ItemList>().RightFlick();
        isUpdate = true;
    }

    /// <summary>
    /// Closes without using an item. It plays the exit tweens, enables every BoxCollider2D under
    /// Origin and closes the dialog. isUseItem stays false, so the Exit phase only resumes the
    /// game.
    /// </summary>
    public void CloseButton() {
        // Closing is blocked during tutorial stage 6 until an item is used there (UseItem sets
        // Tutorial6EndFlag).
        if (TutorialController.nowStage == TutorialController.TutorialStage.STAGE6 &&
           TutorialController.Tutorial6EndFlag == 0) {
            return;
        }

        CloseAnim();

        BoxCollider2D[] col = GameObject.Find("Origin").GetComponentsInChildren<BoxCollider2D>();
        foreach (BoxCollider2D box in col)
        {
            box.enabled = true;
        }

        CloseDialog();
    }

    /// <summary>
    /// Callback of the exchange prompt that TouchBuy opens. Button 1 buys one of the selected item,
    /// button 0 cancels and restores the backdrop, and any other index returns false.
    /// </summary>
    public bool CallbackAlertDialog(AlertDialog.CurrentStatus sts, int buttonIndex) {
        if (buttonIndex == 1) {
            // ゆるコインを所持してないとき
            if (Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.COIN) < ItemDataBase.ReturnItemPrice(itemIndex == 0 ? (pazzleManager.GetStageType() ? 4 : 0) : (itemIndex == 1 ? 6 : 3))) {
                SingletonMonoBehaviour<AlertDialog>.Instance.ChangeDialog(new AlertDialog.AlertDialogCallback(ShopCallback), AlertDialog.ButtonType.YES_NO, "ゆるコインが不足しています。\n購入しますか？");
                return false;
            }

            // Adds one of the item and spends exactly the price checked above. The coin check and
            // this switch must keep the same item numbers.
            switch (itemIndex) {
                case 0:
                    if (pazzleManager.GetStageType()) {
                        Singleton<ItemDataRepositories>.Instance.AddItem(ItemDataRepositories.ADD_TIME);
                        Singleton<ItemDataRepositories>.Instance.ConsumeItems(ItemDataRepositories.COIN, ItemDataBase.ReturnItemPrice(4));
                    } else {
                        Singleton<ItemDataRepositories>.Instance.AddItem(ItemDataRepositories.ADD_TURN);
                        Singleton<ItemDataRepositories>.Instance.ConsumeItems(ItemDataRepositories.COIN, ItemDataBase.ReturnItemPrice(0));
                    }
                    break;
                case 1:
                    Singleton<ItemDataRepositories>.Instance.AddItem(ItemDataRepositories.DELETE_ONE_PIECE);
                    Singleton<ItemDataRepositories>.Instance.ConsumeItems(ItemDataRepositories.COIN, ItemDataBase.ReturnItemPrice(6));
                    break;
                case 2:
                    Singleton<ItemDataRepositories>.Instance.AddItem(ItemDataRepositories.INPACT_PIECE);
                    Singleton<ItemDataRepositories>.Instance.ConsumeItems(ItemDataRepositories.COIN, ItemDataBase.ReturnItemPrice(3));
                    break;
            }
            // Lets the next Showing frame redraw the count. Because the count is now above zero,
            // that redraw also swaps a buy button back to the use button.
            isUpdate = true;
            // Replaces the alert with an OK notice whose callback, StopCallback, restores the
            // backdrop.
            SingletonMonoBehaviour<AlertDialog>.Instance.ChangeDialog(new AlertDialog.AlertDialogCallback(StopCallback), AlertDialog.ButtonType.OK, ItemNames[itemIndex].text + "を\n追加しました");
            return false;
        } else if (buttonIndex == 0) {
            GameObject.Find("ItemDialog(Clone)/Camera/DialogBack/Sprite").GetComponent<UI2DSprite>().enabled = true;
            return true;
        }
        return false;

    }

    /// <summary>
    /// Marks the item for use and closes the dialog. The item is not applied here but in Update's
    /// Exit phase after the closing animation, and only if its count is still above zero at that
    /// point. In tutorial stage 6 it also sets the flag that CloseButton checks.
    /// </summary>
    public void UseItem() {
        isUseItem = true;
        if (TutorialController.nowStage == TutorialController.TutorialStage.STAGE6) {
            TutorialController.Tutorial6EndFlag = 1;
        }
        CloseAnim();
        CloseDialog();
    }

    public void TouchItem(GameObject obj) {
    }

    /// <summary>
    /// Opens a YES_NO exchange prompt that names the selected item and its repository price and is
    /// answered by CallbackAlertDialog. It then hides the dialog's backdrop sprite, which
    /// StopCallback, the cancel paths and OnNotifyShopDialogClose turn back on.
    /// </summary>
    public void TouchBuy() {
        switch (itemIndex) {
            case 0:
                if (pazzleManager.GetStageType()) {
                    SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(new AlertDialog.AlertDialogCallback(CallbackAlertDialog), AlertDialog.ButtonType.YES_NO, ItemNames[itemIndex].text + "を\n" + Singleton<ItemDataRepositories>.Instance.GetItemPrice(ItemDataRepositories.ADD_TIME) + "と交換しますか？", 4);
                } else {
                    SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(new AlertDialog.AlertDialogCallback(CallbackAlertDialog), AlertDialog.ButtonType.YES_NO, ItemNames[itemIndex].text + "を\n" + Singleton<ItemDataRepositories>.Instance.GetItemPrice(ItemDataRepositories.ADD_TURN) + "と交換しますか？", 4);
                }
                break;
            case 1:
                SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(new AlertDialog.AlertDialogCallback(CallbackAlertDialog), AlertDialog.ButtonType.YES_NO, ItemNames[itemIndex].text + "を\n" + Singleton<ItemDataRepositories>.Instance.GetItemPrice(ItemDataRepositories.DELETE_ONE_PIECE) + "と交換しますか？", 4);
                break;
            case 2:
                SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(new AlertDialog.AlertDialogCallback(CallbackAlertDialog), AlertDialog.ButtonType.YES_NO, ItemNames[itemIndex].text + "を\n" + Singleton<ItemDataRepositories>.Instance.GetItemPrice(ItemDataRepositories.INPACT_PIECE) + "と交換しますか？", 4);
                break;
        }
        GameObject.Find("ItemDialog(Clone)/Camera/DialogBack/Sprite").GetComponent<UI2DSprite>().enabled = false;
    }

    /// <summary> 
    /// アイテムのダイアログを閉じるアニメーション
    /// </summary> 
    public void CloseAnim() {
        enterButtonAnim(1);
        SelectbuttonsAnim(1);
        closebuttonAnim(1);
        // Every slot's StockItem plays its end animation. WaitEndAnimation later polls the
        // selected slot's StockItem to leave the ShowAfter phase.
        for (int i = 0; i < ItemMovies.Length; i++) {
            ItemMovies[i].GetComponent<StockItem>().EndAnim();
        }
    }

    /// <summary>
    /// Drives the dialog from the base class's Phase. ShowBefore does set-up, Showing does the
    /// per-frame redraw and drag handling, ShowAfter waits for the end animation, and Exit does the
    /// teardown.
    /// </summary>
    protected override void Update() {
        base.Update();

        switch (Phase) {
            case DialogPhase.None: {
                    break;
                }
            case DialogPhase.ShowBefore: {
                    isWaitUseButtonEndAnimation = false;
                    ShowAnim();
                    // On this first pass, UpdateValue also puts the buy button in place when the
                    // starting slot's count is zero.
                    UpdateValue();
                    Phase = DialogPhase.Showing;
                    break;
                }
            case DialogPhase.Showing: {
                    // 値の更新
                    if (isUpdate) {
                        UpdateValue();
                        isUpdate = false;
                    }
                    // ドラッグしていたら
                    EndDrag();
                    break;
                }
            case DialogPhase.ShowAfter: { // 使うボタンアニメーションを行う
                    WaitEndAnimation();
                    break;
                }
            case DialogPhase.Exit: {
                    // Destroy takes effect at the end of the frame, so the rest of this case still
                    // runs and can still reach pazzleManager.
                    Destroy(gameObject);
                    if (isUseItem) {
                        // The count is checked again here, so a use with none left only resumes
                        // the game. Slots 1 and 2 also call ItemList.UsingItem, with 2 and 3
                        // respectively, while slot 0 does not.
                        switch (itemIndex) {
                            case 0:
                                if (pazzleManager.GetStageType()) {
                                    if (Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.ADD_TIME) > 0) {
                                        pazzleManager.OnUseItem(4);
                                    } else {
                                        pazzleManager.NoticeGamePause(false, false);
                                    }
                                } else {
                                    if (Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.ADD_TURN) > 0) {
                                        pazzleManager.OnUseItem(0);
                                    } else {
                                        pazzleManager.NoticeGamePause(false, false);
                                    }
                                }
                                break;
                            case 1:
                                if (Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.DELETE_ONE_PIECE) > 0) {
                                    pazzleManager.OnUseItem(6);
                                    SingletonMonoBehaviour<ItemList>.Instance.UsingItem(2);
                                } else {
                                    pazzleManager.NoticeGamePause(false, false);
                                }
                                break;
                            case 2:
                                if (Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.INPACT_PIECE) > 0) {
                                    pazzleManager.OnUseItem(3);
                                    SingletonMonoBehaviour<ItemList>.Instance.UsingItem(3);
                                } else {
                                    pazzleManager.NoticeGamePause(false, false);
                                }
                                break;
                        }
                    } else {
                        pazzleManager.NoticeGamePause(false, false);
                    }
                    // Returning to None makes this teardown run only once.
                    Phase = DialogPhase.None;
                    break;
                }
            default: {
                    Debug.LogError("StageSelect / Unknown Phase : " + Phase);
                    break;
                }
        }
    }

    
    /// <summary> 
    /// アイテムの表示を設定する
    /// </summary> 
    void SetPictureValue() {
        {
            GameObject childGrid;
            for (int i = 0; i < 3; i++) {
                childGrid = NGUITools.AddChild(selectGrid, ItemContentPrefab);
                // The trailing slot index keeps the three names distinct, and EndDrag relies on
                // that for matching.
                childGrid.name = ItemContentPrefab.name + i;
                ItemMovies[i] = childGrid.transform.FindChild("Picture").gameObject;
                ItemNames[i] = childGrid.transform.FindChild("ItemName").GetComponent<UILabel>();
                ItemDiscripts[i] = childGrid.transform.FindChild("ItemDiscript").GetComponent<UILabel>();
                ItemCounts[i] = ItemMovies[i].transform.FindChild("ItemMath").gameObject;
                // アイテムの名前、説明、個数の設定

                switch (i) {
                    case 0:
                        if (pazzleManager.GetStageType()) {
                            ItemNames[i].text = ItemDataBase.ReturnItemName(4);
                            ItemDiscripts[i].text = ItemDataBase.ReturnItemDiscript(4);
                            // Makes one sprite more than the count has digits. For a count of 12,
                            // j = 0 uses font entry 10, j = 1 uses digit 1 and j = 2 uses digit 2.
                            // Each sprite sits 3 units further along x than the one before and is
                            // scaled to 0.7.
                            for (int j = 0; j <= ItemDataBase.ReturnItemCount(4).ToString().Length; j++) {
                                GameObject child = NGUITools.AddChild(ItemCounts[i], SingletonMonoBehaviour<FontManager>.Instance.numberBase);
                                child.transform.localPosition += new Vector3(3 * j, 0, 5);
                                child.name = "Number" + j;
                                // Layer 14 and render queue 6000 go on every digit, and
                                // UpdateValue repeats the same settings when it rebuilds digits.
                                child.layer = 14;
                                child.renderer.material.renderQueue = 6000;
                                if (j == 0) {
                                    child.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[10];
                                } else {
                                    child.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[int.Parse(ItemDataBase.ReturnItemCount(4).ToString().Substring(j - 1, 1))];
                                }
                                child.GetComponent<UISprite>().MakePixelPerfect();
                                child.GetComponent<UISprite>().transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                                ItemLabels[i, j] = child;
                            }
                        } else {
                            ItemNames[i].text = ItemDataBase.ReturnItemName(0);
                            ItemDiscripts[i].text = ItemDataBase.ReturnItemDiscript(0);
                            for (int j = 0; j <= ItemDataBase.ReturnItemCount(0).ToString().Length; j++) {
                                GameObject child = NGUITools.AddChild(ItemCounts[i], SingletonMonoBehaviour<FontManager>.Instance.numberBase);
                                child.transform.localPosition += new Vector3(3 * j, 0, 5);
                                child.name = "Number" + j;
                                child.layer = 14;
                                child.renderer.material.renderQueue = 6000;
                                if (j == 0) {
                                    child.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[10];
                                } else {
                                    child.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[int.Parse(ItemDataBase.ReturnItemCount(0).ToString().Substring(j - 1, 1))];
                                }
                                child.GetComponent<UISprite>().MakePixelPerfect();
                                child.GetComponent<UISprite>().transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                                ItemLabels[i, j] = child;
                            }
                        }
                        break;
                    case 1:
                        ItemNames[i].text = ItemDataBase.ReturnItemName(6);
                        ItemDiscripts[i].text = ItemDataBase.ReturnItemDiscript(6);
                        for (int j = 0; j <= ItemDataBase.ReturnItemCount(6).ToString().Length; j++) {
                            GameObject child = NGUITools.AddChild(ItemCounts[i], SingletonMonoBehaviour<FontManager>.Instance.numberBase);
                            child.transform.localPosition += new Vector3(3 * j, 0, 5);
                            child.name = "Number" + j;
                            child.layer = 14;
                            child.renderer.material.renderQueue = 6000;
                            if (j == 0) {
                                child.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[10];
                            } else {
                                child.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[int.Parse(ItemDataBase.ReturnItemCount(6).ToString().Substring(j - 1, 1))];
                            }
                            child.GetComponent<UISprite>().MakePixelPerfect();
                            child.GetComponent<UISprite>().transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                            ItemLabels[i, j] = child;
                        }
                        break;
                    case 2:
                        ItemNames[i].text = ItemDataBase.ReturnItemName(3);
                        ItemDiscripts[i].text = ItemDataBase.ReturnItemDiscript(3);
                        for (int j = 0; j <= ItemDataBase.ReturnItemCount(3).ToString().Length; j++) {
                            GameObject child = NGUITools.AddChild(ItemCounts[i], SingletonMonoBehaviour<FontManager>.Instance.numberBase);
                            child.transform.localPosition += new Vector3(3 * j, 0, 5);
                            child.name = "Number" + j;
                            child.layer = 14;
                            child.renderer.material.renderQueue = 6000;
                            if (j == 0) {
                                child.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[10];
                            } else {
                                child.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[int.Parse(ItemDataBase.ReturnItemCount(3).ToString().Substring(j - 1, 1))];
                            }
                            child.GetComponent<UISprite>().MakePixelPerfect();
                            child.GetComponent<UISprite>().transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                            ItemLabels[i, j] = child;
                        }
                        break;
                }

                ItemDatas.Add(childGrid);
                EventDelegate trigger = new EventDelegate(this, "TouchItem");
                // The slot object becomes TouchItem's argument when the slot is clicked.
                trigger.parameters[0].obj = ItemDatas[i];
                childGrid.GetComponent<UIEventTrigger>().onClick.Add(trigger);
                // Starts the picture's position tween for each slot.
                ItemMovies[i].GetComponent<TweenPosition>().enabled = true;
            }
        }
        // Fetched once the slots exist, and enabling UIGrid lets it lay out the new children.
        center = selectGrid.GetComponent<UICenterOnChild>();
        selectGrid.GetComponent<UIGrid>().enabled = true;

    }

    /// <summary> 
    /// 値の更新
    /// </summary> 
    void UpdateValue() {
        for (int i = 0; i < 3; i++) {
            GameObject child = null;

            // もしカウントの数が変わったらdestroyしてからaddして調節する
            // 演出の関係上三分のインデックスにそれぞれアイテムの個数を入れている
            switch (i) {
                case 0:
                    if (pazzleManager.GetStageType()) {
                        for (int j = 0; j <= ItemDataBase.ReturnItemCount(4).ToString().Length; j++) {
                            // Rebuild this slot's digit sprites only when the number of children
                            // no longer equals digits + 1; a count going from 9 to 10 needs three
                            // children instead of two. The rebuild lets go of every old child at
                            // the first digit and makes each one anew. Otherwise the existing
                            // children are reused and only their sprite names change.
                            if (ItemCounts[i].transform.childCount != ItemDataBase.ReturnItemCount(4).ToString().Length + 1) {
                                if (j == 0) {
                                    ReleaseDigits(ItemCounts[i]);
                                }
                                child = NGUITools.AddChild(ItemCounts[i], SingletonMonoBehaviour<FontManager>.Instance.numberBase);
                                child.transform.localPosition += new Vector3(3 * j, 0, 5);
                                child.name = "Number" + j;
                                child.layer = 14;
                                child.renderer.material.renderQueue = 6000;
                            } else {
                                // With the digit count unchanged, the existing children are found
                                // by the Number names they were given when created.
                                child = ItemCounts[i].transform.FindChild("Number" + j).gameObject;
                            }
                            if (j == 0) {
                                child.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[10];
                            } else {
                                child.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[int.Parse(ItemDataBase.ReturnItemCount(4).ToString().Substring(j-1, 1))];
                            }
                            child.GetComponent<UISprite>().MakePixelPerfect();
                            child.GetComponent<UISprite>().transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                            ItemLabels[i, j] = child;
                        }
                    } else {
                        for (int j = 0; j <= ItemDataBase.ReturnItemCount(0).ToString().Length; j++) {
                            if (ItemCounts[i].transform.childCount != ItemDataBase.ReturnItemCount(0).ToString().Length + 1) {
                                if (j == 0) {
                                    ReleaseDigits(ItemCounts[i]);
                                }
                                child = NGUITools.AddChild(ItemCounts[i], SingletonMonoBehaviour<FontManager>.Instance.numberBase);
                                child.transform.localPosition += new Vector3(3 * j, 0, 5);
                                child.name = "Number" + j;
                                child.layer = 14;
                                child.renderer.material.renderQueue = 6000;
                            } else {
                                child = ItemCounts[i].transform.FindChild("Number" + j).gameObject;
                            }
                            if (j == 0) {
                                child.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[10];
                            } else {
                                child.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[int.Parse(ItemDataBase.ReturnItemCount(0).ToString().Substring(j-1, 1))];
                            }
                            child.GetComponent<UISprite>().MakePixelPerfect();
                            child.GetComponent<UISprite>().transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                            ItemLabels[i, j] = child;
                        }
                    }
                    break;
                case 1:
                    for (int j = 0; j <= ItemDataBase.ReturnItemCount(6).ToString().Length; j++) {
                        if (ItemCounts[i].transform.childCount != ItemDataBase.ReturnItemCount(6).ToString().Length + 1) {
                            if (j == 0) {
                                ReleaseDigits(ItemCounts[i]);
                            }
                            child = NGUITools.AddChild(ItemCounts[i], SingletonMonoBehaviour<FontManager>.Instance.numberBase);
                            child.transform.localPosition += new Vector3(3 * j, 0, 5);
                            child.name = "Number" + j;
                            child.layer = 14;
                            child.renderer.material.renderQueue = 6000;
                        } else {
                            child = ItemCounts[i].transform.FindChild("Number" + j).gameObject;
                        }
                        if (j == 0) {
                            child.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[10];
                        } else {
                            child.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[int.Parse(ItemDataBase.ReturnItemCount(6).ToString().Substring(j-1, 1))];
                        }
                        child.GetComponent<UISprite>().MakePixelPerfect();
                        child.GetComponent<UISprite>().transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                        ItemLabels[i, j] = child;
                    }
                    break;
                case 2:
                    for (int j = 0; j <= ItemDataBase.ReturnItemCount(3).ToString().Length; j++) {
                        if (ItemCounts[i].transform.childCount != ItemDataBase.ReturnItemCount(3).ToString().Length + 1) {
                            if (j == 0) {
                                ReleaseDigits(ItemCounts[i]);
                            }
                            child = NGUITools.AddChild(ItemCounts[i], SingletonMonoBehaviour<FontManager>.Instance.numberBase);
                            child.transform.localPosition += new Vector3(3 * j, 0, 5);
                            child.name = "Number" + j;
                            child.layer = 14;
                            child.renderer.material.renderQueue = 6000;
                        } else {
                            child = ItemCounts[i].transform.FindChild("Number" + j).gameObject;
                        }
                        if (j == 0) {
                            child.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[10];
                        } else {
                            child.GetComponent<UISprite>().spriteName = FontManager.ItemMathFontsName[int.Parse(ItemDataBase.ReturnItemCount(3).ToString().Substring(j-1, 1))];
                        }
                        child.GetComponent<UISprite>().MakePixelPerfect();
                        child.GetComponent<UISprite>().transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                        ItemLabels[i, j] = child;
                    }
                    break;
            }

            // 現在のインデックスが0個でボタンがOKだったらショップボタンにする
            // ボタンがショップボタンで個数が0以上だったらOKボタンにする
            if (itemIndex == i) {
                switch (i) {
                    case 0:
                        if (pazzleManager.GetStageType()) {
                            if (Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.ADD_TIME) == 0) {
                                // Unity names an instantiated copy after its prefab plus
                                // "(Clone)", which is how the current use button is found.
                                if (GameObject.Find("UseButton(Clone)") != null) {
                                    Destroy(GameObject.Find("UseButton(Clone)"));
                                    // For example, when the stock falls from 1 to 0, entry 1 takes
                                    // the button's place and the click is rewired to TouchBuy
                                    // after the UseItem handler is cleared.
                                    GameObject placedButton = Instantiate(enterButton[1]) as GameObject;
                                    placedButton.transform.parent = enterButtonParent.transform;
                                    placedButton.transform.localPosition = Vector3.zero;
                                    UIEventTrigger enterTrigger = enterButtonParent.GetComponent<UIEventTrigger>();
                                    enterTrigger.onClick.Clear();
                                    EventDelegate enterTriggerDelegate = new EventDelegate(this, "TouchBuy");
                                    enterTrigger.onClick.Add(enterTriggerDelegate);
                                }
                            } else {
                                // The reverse swap: with stock above zero, a buy button left from
                                // an earlier zero count is replaced by the use button wired to
                                // UseItem.
                                if (GameObject.Find("BuyAYuruCoinButton(Clone)") != null) {
                                    Destroy(GameObject.Find("BuyAYuruCoinButton(Clone)"));
                                    GameObject placedButton = Instantiate(enterButton[0]) as GameObject;
                                    placedButton.transform.parent = enterButtonParent.transform;
                                    placedButton.transform.localPosition = Vector3.zero;
                                    UIEventTrigger enterTrigger = enterButtonParent.GetComponent<UIEventTrigger>();
                                    enterTrigger.onClick.Clear();
                                    EventDelegate enterTriggerDelegate = new EventDelegate(this, "UseItem");
                                    enterTrigger.onClick.Add(enterTriggerDelegate);
                                }
                            }
                        } else {
                            if (Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.ADD_TURN) == 0) {
                                if (GameObject.Find("UseButton(Clone)") != null) {
                                    Destroy(GameObject.Find("UseButton(Clone)"));
                                    GameObject placedButton = Instantiate(enterButton[1]) as GameObject;
                                    placedButton.transform.parent = enterButtonParent.transform;
                                    placedButton.transform.localPosition = Vector3.zero;
                                    UIEventTrigger enterTrigger = enterButtonParent.GetComponent<UIEventTrigger>();
                                    enterTrigger.onClick.Clear();
                                    EventDelegate enterTriggerDelegate = new EventDelegate(this, "TouchBuy");
                                    enterTrigger.onClick.Add(enterTriggerDelegate);
                                }
                            } else {
                                if (GameObject.Find("BuyAYuruCoinButton(Clone)") != null) {
                                    Destroy(GameObject.Find("BuyAYuruCoinButton(Clone)"));
                                    GameObject placedButton = Instantiate(enterButton[0]) as GameObject;
                                    placedButton.transform.parent = enterButtonParent.transform;
                                    placedButton.transform.localPosition = Vector3.zero;
                                    UIEventTrigger enterTrigger = enterButtonParent.GetComponent<UIEventTrigger>();
                                    enterTrigger.onClick.Clear();
                                    EventDelegate enterTriggerDelegate = new EventDelegate(this, "UseItem");
                                    enterTrigger.onClick.Add(enterTriggerDelegate);
                                }
                            }
                        }
                        break;
                    case 1:
                        if (Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.DELETE_ONE_PIECE) == 0) {
                            if (GameObject.Find("UseButton(Clone)") != null) {
                                Destroy(GameObject.Find("UseButton(Clone)"));
                                GameObject placedButton = Instantiate(enterButton[1]) as GameObject;
                                placedButton.transform.parent = enterButtonParent.transform;
                                placedButton.transform.localPosition = Vector3.zero;
                                UIEventTrigger enterTrigger = enterButtonParent.GetComponent<UIEventTrigger>();
                                enterTrigger.onClick.Clear();
                                EventDelegate enterTriggerDelegate = new EventDelegate(this, "TouchBuy");
                                enterTrigger.onClick.Add(enterTriggerDelegate);
                            }
                        } else {
                            if (GameObject.Find("BuyAYuruCoinButton(Clone)") != null) {
                                Destroy(GameObject.Find("BuyAYuruCoinButton(Clone)"));
                                GameObject placedButton = Instantiate(enterButton[0]) as GameObject;
                                placedButton.transform.parent = enterButtonParent.transform;
                                placedButton.transform.localPosition = Vector3.zero;
                                UIEventTrigger enterTrigger = enterButtonParent.GetComponent<UIEventTrigger>();
                                enterTrigger.onClick.Clear();
                                EventDelegate enterTriggerDelegate = new EventDelegate(this, "UseItem");
                                enterTrigger.onClick.Add(enterTriggerDelegate);
                            }
                        }
                        break;
                    case 2:
                        if (Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.INPACT_PIECE) == 0) {
                            if (GameObject.Find("UseButton(Clone)") != null) {
                                Destroy(GameObject.Find("UseButton(Clone)"));
                                GameObject placedButton = Instantiate(enterButton[1]) as GameObject;
                                placedButton.transform.parent = enterButtonParent.transform;
                                placedButton.transform.localPosition = Vector3.zero;
                                UIEventTrigger enterTrigger = enterButtonParent.GetComponent<UIEventTrigger>();
                                enterTrigger.onClick.Clear();
                                EventDelegate enterTriggerDelegate = new EventDelegate(this, "TouchBuy");
                                enterTrigger.onClick.Add(enterTriggerDelegate);
                            }
                        } else {
                            if (GameObject.Find("BuyAYuruCoinButton(Clone)") != null) {
                                Destroy(GameObject.Find("BuyAYuruCoinButton(Clone)"));
                                GameObject placedButton = Instantiate(enterButton[0]) as GameObject;
                                placedButton.transform.parent = enterButtonParent.transform;
                                placedButton.transform.localPosition = Vector3.zero;
                                UIEventTrigger enterTrigger = enterButtonParent.GetComponent<UIEventTrigger>();
                                enterTrigger.onClick.Clear();
                                EventDelegate enterTriggerDelegate = new EventDelegate(this, "UseItem");
                                enterTrigger.onClick.Add(enterTriggerDelegate);
                            }
                        }
                        break;
                }
            }
        }
    }

    /// <summary> 
    /// ダイアログを開く
    /// </summary> 
    void ShowAnim()
    {
        enterButtonAnim(0);
        closebuttonAnim(0);
        SelectbuttonsAnim(0);
        for (int i = 0; i < ItemMovies.Length; i++)
        {
            ItemMovies[i].GetComponent<StockItem>().StartAnim("Display");
            switch (i)
            {
                case 0:
                    if (pazzleManager.GetStageType()){
                        ItemMovies[i].GetComponent<StockItem>().IdlingAnim(ItemDataBase.ReturnSpriteName(4));
                    }else{
                        ItemMovies[i].GetComponent<StockItem>().IdlingAnim(ItemDataBase.ReturnSpriteName(0));
                    }
                    break;
                case 1:
                    ItemMovies[i].GetComponent<StockItem>().IdlingAnim(ItemDataBase.ReturnSpriteName(6));
                    break;
                case 2:
                    ItemMovies[i].GetComponent<StockItem>().IdlingAnim(ItemDataBase.ReturnSpriteName(3));
                    break;
            }
        }
    }

    /// <summary>
    /// Value 0 slides the button holder up from y = -900 to -295 over 0.3 s, and any other value
    /// slides it back down. The tween is disabled, given new ends and reset before being enabled
    /// again, so it restarts from its new start point even when called mid-tween.
    /// </summary>
    void enterButtonAnim(int AnimNumber)
    {
        var tPos = enterButtonParent.GetComponent<TweenPosition>();
        tPos.enabled = false;
        if (AnimNumber == 0)
        {
            tPos.from = new Vector3(0.0f, -900, 0.0f);
            tPos.to = new Vector3(0.0f, -295, 0.0f);
            tPos.duration = 0.3f;
            tPos.ResetToBeginning();
            tPos.enabled = true;
        }
        else
        {
            tPos.from = new Vector3(0.0f, -295, 0.0f);
            tPos.to = new Vector3(0.0f, -900, 0.0f);
            tPos.duration = 0.3f;
            tPos.ResetToBeginning();
            tPos.enabled = true;
        }
    }

    /// <summary>
    /// Same pattern for the close button, found by name, at x = 194. Value 0 moves it down from y =
    /// 900 to 103, and any other value moves it back up.
    /// </summary>
    void closebuttonAnim(int AnimNumber)
    {
        var tPos = GameObject.Find("CloseButton").GetComponent<TweenPosition>();
        tPos.enabled = false;
        if (AnimNumber == 0)
        {
            tPos.from = new Vector3(194, 900, 0.0f);
            tPos.to = new Vector3(194, 103, 0.0f);
            tPos.duration = 0.3f;
            tPos.ResetToBeginning();
            tPos.enabled = true;
        }
        else
        {
            tPos.from = new Vector3(194, 103, 0.0f);
            tPos.to = new Vector3(194, 900, 0.0f);
            tPos.duration = 0.3f;
            tPos.ResetToBeginning();
            tPos.enabled = true;
        }
    }

    /// <summary>
    /// Value 0 scales the select buttons' width from 2.31 to 1, and any other value widens them
    /// back to 2.31. Unlike the two position tweens, this one is not disabled before it is reset.
    /// </summary>
    void SelectbuttonsAnim(int AnimNumber)
    {
        var tpScl = GameObject.Find("SelectButtons").GetComponent<TweenScale>();
        if (AnimNumber == 0)
        {
            tpScl.from = new Vector3(2.31f, 1.0f, 1.0f);
            tpScl.to = new Vector3(1.0f, 1.0f, 1.0f);
            tpScl.duration = 0.3f;
            tpScl.ResetToBeginning();
            tpScl.enabled = true;
        }
        else
        {
            tpScl.from = new Vector3(1.0f, 1.0f, 1.0f);
            tpScl.to = new Vector3(2.31f, 1.0f, 1.0f);
            tpScl.duration = 0.3f;
            tpScl.ResetToBeginning();
            tpScl.enabled = true;
        }
    }

    /// <summary> 
    /// 使うボタンのアニメーションが終わるまで待つ
    /// </summary> 
    void WaitEndAnimation() {
        if (ItemMovies[itemIndex].GetComponent<StockItem>().CheckAnimState()) {
            isWaitUseButtonEndAnimation = true;
        }

        if (isWaitUseButtonEndAnimation) {
            Phase = DialogPhase.Exit;
        }
    }

    /// <summary>
    /// Lets go of every digit under a count and destroys it, so the count is made anew whatever
    /// its number of digits.
    /// </summary>
    void ReleaseDigits(GameObject count) {
        // Destroy waits until the end of the frame, so each child is detached first. Otherwise
        // childCount would not drop and this loop would never end. The AddChild calls that follow
        // in the same frame would also land beside the old digits and throw off the child count
        // and the Number lookups.
        while (count.transform.childCount > 0) {
            Transform old = count.transform.GetChild(0);
            old.parent = null;
            Destroy(old.gameObject);
        }
    }
}
