/*
 * Fills the shop screen's NGUI widgets. On Start it reads nine item prices from ItemDataBase,
 * draws them digit by digit into sprite slots found by name, and shows the coin balance. It then
 * fetches the shop entry list from ShopItemDataRepositories, shares it with ShopPage and lays out
 * up to nine "button2_N" buttons. Prices and balances become fixed-width strings whose characters
 * map one-to-one onto sprite objects, with spaces made transparent. StartConnecting or
 * EndConnecting rewinds a frame counter that the two Update methods step to show or hide the
 * connecting overlay. OnNotifyCloseShopDialog and OnNotifyBuyItem redraw the coin display.
 */
using UnityEngine;
using System.Collections.Generic;

public class Shop : MonoBehaviour {

    /// <summary>
    /// Values held in _currentStatus: StartConnecting sets IN_START_CONNECTING, Start and
    /// EndConnecting set IN_END_CONNECTING, and UpdateEndConnecting drops to IN_NONE once its
    /// counter passes 104.
    /// </summary>
    private const int IN_START_CONNECTING = 1;
    private const int IN_END_CONNECTING = 2;
    private const int IN_NONE = 0;

    /// <summary>
    /// Digit sprite names for "0" to "9", copied from FontManager.MainFontsName by SetOnePrice
    /// while price0 is still null or empty; SetOnePrice then maps each digit character to the
    /// matching field.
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

    /// <summary>
    /// Small item icons, returned by GetImage when a shop entry bundles several items; the Big set
    /// below goes to single-item entries and to GetButtonImage.
    /// </summary>
    public Sprite spriteHeart;
    public Sprite spriteStar;
    public Sprite spriteTurn;
    public Sprite spriteTime;
    public Sprite spriteLong;
    public Sprite spriteBeam;
    public Sprite spriteBall;
    public Sprite spriteSuperBall;
    public Sprite spriteAngelBall;

    public Sprite spriteHeartBig;
    public Sprite spriteStarBig;
    public Sprite spriteTurnBig;
    public Sprite spriteTimeBig;
    public Sprite spriteLongBig;
    public Sprite spriteBeamBig;
    public Sprite spriteBallBig;
    public Sprite spriteSuperBallBig;
    public Sprite spriteAngelBallBig;

    /// <summary>
    /// Read in Start from ItemDataBase indices 0 to 8 in the order life, star, turn count, turn
    /// time, long, impact, ball, super ball, angel ball; SetPrices draws impactPrice under the
    /// "beam" prefix.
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
    /// Set to true in Start after the first SetPrices call, which Start only makes while this is
    /// false.
    /// </summary>
    private bool priceIsSet;

    private bool _inUpdate;
    /// <summary>
    /// Step counter for UpdateConnecting and UpdateEndConnecting; StartConnecting and EndConnecting
    /// reset it to 0 so each sequence begins at its first step.
    /// </summary>
    private int _currentFrameForConnecting;
    private int _currentStatus;
    /// <summary>
    /// Entries fetched in Start; the same list object is handed to ShopPage, and AddPages draws at
    /// most its first nine entries.
    /// </summary>
    private List<ShopItemData> _shopItemDataList;

    void Start () {
        // Indices pick items by position in ItemDataBase; these fields must be filled before
        // SetPrices runs below, since it draws them.
        lifePrice = ItemDataBase.ReturnItemPrice(0, true);
        starPrice = ItemDataBase.ReturnItemPrice(1, true);
        turnCountPrice = ItemDataBase.ReturnItemPrice(2, true);
        turnTimePrice = ItemDataBase.ReturnItemPrice(3, true);
        longPrice = ItemDataBase.ReturnItemPrice(4, true);
        impactPrice = ItemDataBase.ReturnItemPrice(5, true);
        ballPrice = ItemDataBase.ReturnItemPrice(6, true);
        superBallPrice = ItemDataBase.ReturnItemPrice(7, true);
        angelBallPrice = ItemDataBase.ReturnItemPrice(8, true);

        // SetPrices moves digit objects by an offset added to their current position, so each run
        // shifts them again; priceIsSet records that the first run has happened.
        if (!priceIsSet) {
            SetPrices();
        }
        priceIsSet = true;
        _inUpdate = false;
        _currentStatus = IN_END_CONNECTING;

        // サーバ要求をキックする
        _shopItemDataList = Singleton<ShopItemDataRepositories>.Instance.GetExternalShopItemData();

        // ショップの場合PHPのmaster_shop_item.shop_item_idに該当する商品表示が入る
        GameObject obj = GameObject.Find("ShopEventObject");
        // ShopPage receives the same list reference, so both components read the same entries;
        // without a ShopPage component on the object the list is not shared.
        ShopPage shopPage = obj.GetComponent<ShopPage>();
        if (shopPage != null) {
            shopPage._shopItemDataList = _shopItemDataList;
        }
        
        //表示
        AddPages();
    }
    
    /// <summary>
    /// These two only switch the status and rewind the counter; visible changes happen later, one
    /// step per UpdateConnecting or UpdateEndConnecting call.
    /// </summary>
    public void StartConnecting() {
        _currentStatus = IN_START_CONNECTING;
        _currentFrameForConnecting = 0;
    }
    public void EndConnecting() {
        _currentStatus = IN_END_CONNECTING;
        _currentFrameForConnecting = 0;
    }

    /// <summary>
    /// Shows the overlay over two calls: at counter 0 connecting_background moves to y 0, at
    /// counter 1 ConnectingAnimation does, and later calls only advance the counter. Both objects
    /// are looked up by name on every step, so GameObject.Find must be able to return them.
    /// </summary>
    public void UpdateConnecting() {
        
        if(_currentFrameForConnecting == 0) {
            // 通信中背景画像の表示
            GameObject obj;
            obj = GameObject.Find("connecting_background");
            Transform trans = obj.transform;
            Vector3 vec = trans.localPosition;
            vec.y = 0.0f;
            trans.localPosition = vec;
        }
        else if(_currentFrameForConnecting == 1) {
            GameObject obj;
            obj = GameObject.Find("ConnectingAnimation");
            Transform trans = obj.transform;
            Vector3 vec = trans.localPosition;
            vec.y = 0.0f;
            trans.localPosition = vec;
        }
        
        _currentFrameForConnecting += 1;
    }

    /// <summary>
    /// Hides the overlay on a fixed schedule. Starting from EndConnecting's 0, the 101st call
    /// (counter 100) moves the animation to y 20000, the 105th (counter 104) moves the background
    /// there, and the 106th sets IN_NONE. Other counter values below 104 only look up the
    /// background's UI2DSprite.
    /// </summary>
    public void UpdateEndConnecting() {
        
        if(_currentFrameForConnecting == 100) {
            GameObject obj;
            obj = GameObject.Find("ConnectingAnimation");
            Transform trans = obj.transform;
            Vector3 vec = trans.localPosition;
            vec.y = 20000.0f;
            trans.localPosition = vec;
        }
        else if(_currentFrameForConnecting < 104) {
            GameObject obj = GameObject.Find("connecting_background");
            UI2DSprite sprite = obj.GetComponent<UI2DSprite>();
        }
        else if(_currentFrameForConnecting == 104) {
            GameObject obj;
            obj = GameObject.Find("connecting_background");
            Transform trans = obj.transform;
            Vector3 vec = trans.localPosition;
            vec.y = 20000.0f;
            trans.localPosition = vec;
        }
        else if(_currentFrameForConnecting > 104) {
            _currentStatus = IN_NONE;
        }
        
        _currentFrameForConnecting += 1;
    }
    
    void Update() {
    }

    /// <summary>
    /// Maps an entry's item_type to an icon: an itemCount of exactly 1 picks the Big sprite, any
    /// other count the small one, and an unmatched type returns null. Both branches use the same
    /// pairs, for example DELETE_ONE_PIECE to Long and INPACT_PIECE to Beam.
    /// </summary>
    private Sprite GetImage(ShopItemOneData data, int itemCount) {
        
        if(itemCount == 1) {
            if(data.item_type.Equals(ItemDataRepositories.ADD_TIME)) {
                return spriteTimeBig;
            }
            else if(data.item_type.Equals(ItemDataRepositories.ADD_TURN)) {
                return spriteTurnBig;
            }
            else if(data.item_type.Equals(ItemDataRepositories.ANGEL_BALL)) {
                return spriteAngelBallBig;
            }
            else if(data.item_type.Equals(ItemDataRepositories.CAPTURE_BALL)) {
                return spriteBallBig;
            }
            else if(data.item_type.Equals(ItemDataRepositories.SUPER_CAPTURE_BALL)) {
                return spriteSuperBallBig;
            }
            else if(data.item_type.Equals(ItemDataRepositories.DELETE_ONE_PIECE)) {
                return spriteLongBig;
            }
            else if(data.item_type.Equals(ItemDataRepositories.INPACT_PIECE)) {
                return spriteBeamBig;
            }
            else if(data.item_type.Equals(ItemDataRepositories.LIFE_MAX)) {
                return spriteHeartBig;
            }
            else if(data.item_type.Equals(ItemDataRepositories.STAR)) {
                return spriteStarBig;
            }
        }
        else {
            if(data.item_type.Equals(ItemDataRepositories.ADD_TIME)) {
                return spriteTime;
            }
            else if(data.item_type.Equals(ItemDataRepositories.ADD_TURN)) {
                 return spriteTurn;
            }
            else if(data.item_type.Equals(ItemDataRepositories.ANGEL_BALL)) {
                return spriteAngelBall;
            }
            else if(data.item_type.Equals(ItemDataRepositories.CAPTURE_BALL)) {
                return spriteBall;
            }
            else if(data.item_type.Equals(ItemDataRepositories.SUPER_CAPTURE_BALL)) {
                return spriteSuperBall;
            }
            else if(data.item_type.Equals(ItemDataRepositories.DELETE_ONE_PIECE)) {
                return spriteLong;
            }
            else if(data.item_type.Equals(ItemDataRepositories.INPACT_PIECE)) {
                return spriteBeam;
            }
            else if(data.item_type.Equals(ItemDataRepositories.LIFE_MAX)) {
                return spriteHeart;
            }
            else if(data.item_type.Equals(ItemDataRepositories.STAR)) {
                 return spriteStar;
            }
        }
        return null;
    }
    
    /// <summary>
    /// Same pairs as GetImage's single-item branch, returning a Big sprite or null; AdjustImages
    /// uses it for the button's own sprite when an entry holds one item.
    /// </summary>
    private Sprite GetButtonImage(ShopItemOneData data) {
        
        if(data.item_type.Equals(ItemDataRepositories.ADD_TIME)) {
            return spriteTimeBig;
        }
        else if(data.item_type.Equals(ItemDataRepositories.ADD_TURN)) {
             return spriteTurnBig;
        }
        else if(data.item_type.Equals(ItemDataRepositories.ANGEL_BALL)) {
            return spriteAngelBallBig;
        }
        else if(data.item_type.Equals(ItemDataRepositories.CAPTURE_BALL)) {
            return spriteBallBig;
        }
        else if(data.item_type.Equals(ItemDataRepositories.SUPER_CAPTURE_BALL)) {
            return spriteSuperBallBig;
        }
        else if(data.item_type.Equals(ItemDataRepositories.DELETE_ONE_PIECE)) {
            return spriteLongBig;
        }
        else if(data.item_type.Equals(ItemDataRepositories.INPACT_PIECE)) {
            return spriteBeamBig;
        }
        else if(data.item_type.Equals(ItemDataRepositories.LIFE_MAX)) {
            return spriteHeartBig;
        }
        else if(data.item_type.Equals(ItemDataRepositories.STAR)) {
             return spriteStarBig;
        }
        return null;
    }


    /// <summary>
    /// With one item, the button's own UI2DSprite gets the Big icon. With several, the k-th item of
    /// dataList goes to child ItemSprite_k under buttonName, which must already include the added
    /// block's path. A null icon leaves the existing sprite in place.
    /// </summary>
    private void AdjustImages(GameObject prefab, 
                              string buttonName, 
                              List<ShopItemOneData> dataList, 
                              GameObject button) {
        // スプライト数 = 1
        if(dataList.Count == 1) {
            UI2DSprite spriteData = button.GetComponent<UI2DSprite>();
            ShopItemOneData itemData = dataList[0];
            Sprite sprite = GetButtonImage(itemData);
            if(sprite != null) {
                spriteData.sprite2D = sprite;
            }
        }
        // スプライト数がバラバラ対応
        else {
            int i = 1;
            foreach (ShopItemOneData itemData in dataList) 
            {
                // For a two-item entry on button2_3 this finds
                // "button2_3/2ItemSprite(Clone)(Clone)/ItemSprite_1" and then "_2"; GetImage
                // receives the count 2 and so returns small icons.
                GameObject obj = GameObject.Find(buttonName + "/ItemSprite_" + i);
                UI2DSprite spriteData = obj.GetComponent<UI2DSprite>();
                Sprite sprite = GetImage(itemData, dataList.Count);
                if(sprite != null) {
                    spriteData.sprite2D = sprite;
                }
                i++;
            }
        }
    }

    /// <summary>
    /// Chooses a layout prefab by the number of ids in item_set_id, 1 to 4, and appends its child
    /// path to buttonName; any other count adds no block and AdjustImages is not called.
    /// </summary>
    private void MakeSpriteData(GameObject button, string buttonName, ShopItemData data) {
        GameObject subObj = null;
        if(data.item_set_id.Count == 1) {
            subObj = (GameObject)Instantiate(Resources.Load("ShopDialog/1ItemSprite"));
            // Instantiate names the copy "1ItemSprite(Clone)", and AddChild below copies it once
            // more under the button, so the child that AdjustImages looks up carries two "(Clone)"
            // suffixes.
            buttonName += "/1ItemSprite(Clone)(Clone)";
        }
        else if(data.item_set_id.Count == 2) {
            subObj = (GameObject)Instantiate(Resources.Load("ShopDialog/2ItemSprite"));
            buttonName += "/2ItemSprite(Clone)(Clone)";
        }
        else if(data.item_set_id.Count == 3) {
            subObj = (GameObject)Instantiate(Resources.Load("ShopDialog/3ItemSprite"));
            buttonName += "/3ItemSprite(Clone)(Clone)";
        }
        else if(data.item_set_id.Count == 4) {
            subObj = (GameObject)Instantiate(Resources.Load("ShopDialog/4ItemSprite"));
            buttonName += "/4ItemSprite(Clone)(Clone)";
        }
        
        if(subObj != null) {
            UIPanel panel = subObj.GetComponent<UIPanel>();
            if(panel != null) {
                // Depth is set on the first copy before AddChild, so the child instantiated from
                // it carries the same value.
                panel.depth = 14;
            }
            // AddChild instantiates subObj as a child of the button; icons are set on that child
            // through the path built above, and the first copy, which has no parent, is then
            // deactivated.
            NGUITools.AddChild(button, subObj);
            AdjustImages(subObj, buttonName, data.item_set_id, button);
            subObj.SetActive(false);
        }
    }
    
    /*
     * サーバ
     */
    private void AddPages() {
        
        // サーバから取得できないときなど
        // サーバから取得できないときorショップ以外はPanel2が非表示になるように微調整する
        if(_shopItemDataList == null || _shopItemDataList.Count == 0) {
            // With no entries, Panel2 is moved to x 0 and deactivated, and the method returns
            // before any button is touched or shop_nextbutton is shown.
            GameObject obj;
            Transform trans;
            Vector3 vec;
            // Panel2の微調整
            obj = GameObject.Find("Panel2");
            trans = obj.transform;
            vec = trans.localPosition;
            vec.x = 0.0f;
            trans.localPosition = vec;
            obj.SetActive(false);
            return;
        }
        
        // shopPage.csに制限がありpanel数は21,buttonは9個まで
        int i = 0;
        // Only the names button2_1 to button2_9 are used, so extra entries are dropped; with 4
        // entries, buttons 1 to 4 are filled and the second loop hides 5 to 9.
        int len = _shopItemDataList.Count;
        if(len > 9) {
            len = 9;
        }
        
        for(; i < len ; ++i) {
            string buttonName = "button2_" + (i + 1);
            GameObject objButton = GameObject.Find(buttonName);
            // data.price is a string read with int.Parse, which throws on text that is not an
            // integer; the price is drawn under the button's name as prefix, e.g.
            // "button2_1_1000".
            ShopItemData data = _shopItemDataList[i];
            // 価格を更新する
            SetPrice(buttonName, int.Parse(data.price));
            // 商品情報リストを登録
            MakeSpriteData(objButton, buttonName, data);
        }
        
        // サーバから取得する件数が9件に満たない場合は非表示処理をする
        for(; i < 9 ; ++i) {
            // i continues from len, so this hides each unused button together with its digit,
            // comma and "_left" objects, found by the button name plus a suffix.
            string buttonName = "button2_" + (i + 1);
            GameObject obj = GameObject.Find(buttonName);
            obj.SetActive(false);
            string partName = buttonName + "_1";
            obj = GameObject.Find(partName);
            obj.SetActive(false);
            partName = buttonName + "_10";
            obj = GameObject.Find(partName);
            obj.SetActive(false);
            partName = buttonName + "_100";
            obj = GameObject.Find(partName);
            obj.SetActive(false);
            partName = buttonName + "_1000";
            obj = GameObject.Find(partName);
            obj.SetActive(false);
            partName = buttonName + "_10000";
            obj = GameObject.Find(partName);
            obj.SetActive(false);
            partName = buttonName + "_comma";
            obj = GameObject.Find(partName);
            obj.SetActive(false);
            partName = buttonName + "_left";
            obj = GameObject.Find(partName);
            obj.SetActive(false);
        }
        
        // Reached only when at least one entry was laid out.
        GameObject objNextButton = GameObject.Find("shop_nextbutton");
        objNextButton.renderer.enabled = true;
        
    }
    
    /**
     * 1文字、スプライトとして取得した記録を置き換える
     */
    public void SetOnePrice(UISprite sprite, string str) {
        // The names are copied while price0 is null or empty; if MainFontsName[0] is itself empty,
        // the copy repeats on later calls.
        if(string.IsNullOrEmpty(price0)) {
            price0 = FontManager.MainFontsName[0];
            price1 = FontManager.MainFontsName[1];
            price2 = FontManager.MainFontsName[2];
            price3 = FontManager.MainFontsName[3];
            price4 = FontManager.MainFontsName[4];
            price5 = FontManager.MainFontsName[5];
            price6 = FontManager.MainFontsName[6];
            price7 = FontManager.MainFontsName[7];
            price8 = FontManager.MainFontsName[8];
            price9 = FontManager.MainFontsName[9];
        }
        
        // Every call first makes the sprite opaque white, so a slot blanked earlier shows again. A
        // character other than a digit or space, such as ",", keeps the slot's current spriteName
        // and only gets this colour, so a comma slot shows whatever sprite it already has.
        sprite.color = new Color(1.0f,1.0f,1.0f,1.0f);
        
        if (str.Equals("0")) {
            sprite.spriteName = price0;
        } else if(str.Equals("1")) {
            sprite.spriteName = price1;
        } else if(str.Equals("2")) {
            sprite.spriteName = price2;
        } else if(str.Equals("3")) {
            sprite.spriteName = price3;
        } else if(str.Equals("4")) {
            sprite.spriteName = price4;
        } else if(str.Equals("5")) {
            sprite.spriteName = price5;
        } else if(str.Equals("6")) {
            sprite.spriteName = price6;
        } else if(str.Equals("7")) {
            sprite.spriteName = price7;
        } else if(str.Equals("8")) {
            sprite.spriteName = price8;
        } else if(str.Equals("9")) {
            sprite.spriteName = price9;
        } else if(str.Equals(" ")) {
            // alpha値を０にすれば表示が消える。
            sprite.color = new Color(0.0f,0.0f,0.0f,0.0f);
        }
    }
    
    
    /**
     * 記録を置き換える
     */
    public void SetPrice(string prefix, int price) {
        // Builds a six-character string whose positions feed the _10000, _1000, _comma, _100, _10
        // and _1 slots in that order. Below 1000 the number is right-aligned with spaces: 25 gives
        // "    25", so the first four slots, comma included, turn transparent.
        string value;
        if(price < 1000) {
            value = string.Format("{0,6}",price);
        }
        else {
            // int division truncates the thousands; "{0:000}" pads the low part, so 1005 becomes
            // " 1,005".
            value = string.Format("{0,2}",(price / 1000)) + "," + string.Format("{0:000}",(price % 1000));
        }
        
        // Each slot gets exactly one character via Substring, so the string must hold at least six
        // characters or Substring throws.
        GameObject obj10000 = GameObject.Find(prefix + "_10000");
        UISprite sprite10000 = obj10000.GetComponent<UISprite>();
        SetOnePrice(sprite10000, value.Substring(0, 1));
        
        GameObject obj1000 = GameObject.Find(prefix + "_1000");
        UISprite sprite1000 = obj1000.GetComponent<UISprite>();
        SetOnePrice(sprite1000, value.Substring(1, 1));
        
        GameObject objComma = GameObject.Find(prefix + "_comma");
        UISprite spriteComma = objComma.GetComponent<UISprite>();
        SetOnePrice(spriteComma, value.Substring(2, 1));
        
        GameObject obj100 = GameObject.Find(prefix + "_100");
        UISprite sprite100 = obj100.GetComponent<UISprite>();
        SetOnePrice(sprite100, value.Substring(3, 1));
        
        GameObject obj10 = GameObject.Find(prefix + "_10");
        UISprite sprite10 = obj10.GetComponent<UISprite>();
        SetOnePrice(sprite10, value.Substring(4, 1));
        
        GameObject obj1 = GameObject.Find(prefix + "_1");
        UISprite sprite1 = obj1.GetComponent<UISprite>();
        SetOnePrice(sprite1, value.Substring(5, 1));
        
        //右詰め微調整
        float fixPosX = 0;
        // Moves all six slots left by 20 units per digit short of five: 250 has three digits and
        // moves 40, 7 moves 80, and 10000 or more stays put. The offset is added to the current
        // positions, so another SetPrice call for the same prefix moves them further.
        if(price < 10) {
            fixPosX = -80;
        }
        else if(price < 100) {
            fixPosX = -60;
        }
        else if(price < 1000) {
            fixPosX = -40;
        }
        else if(price < 10000) {
            fixPosX = -20;
        }
        if(fixPosX != 0) {
            Vector3 vec = obj10000.transform.localPosition;
            obj10000.transform.localPosition = new Vector3(vec.x + fixPosX, vec.y, vec.z);

            vec = obj1000.transform.localPosition;
            obj1000.transform.localPosition = new Vector3(vec.x + fixPosX, vec.y, vec.z);

            vec = objComma.transform.localPosition;
            objComma.transform.localPosition = new Vector3(vec.x + fixPosX, vec.y, vec.z);

            vec = obj100.transform.localPosition;
            obj100.transform.localPosition = new Vector3(vec.x + fixPosX, vec.y, vec.z);

            vec = obj10.transform.localPosition;
            obj10.transform.localPosition = new Vector3(vec.x + fixPosX, vec.y, vec.z);

            vec = obj1.transform.localPosition;
            obj1.transform.localPosition = new Vector3(vec.x + fixPosX, vec.y, vec.z);
        }
    }

    /// <summary>
    /// Draws a coin count into nine slots, _1000000, _comma2, _100000, _10000, _1000, _comma, _100,
    /// _10 and _1 in that order, from a nine-character string built like SetPrice's but with two
    /// comma positions.
    /// </summary>
    public void SetHaveCoin(string prefix, int coinCount) {
        string value;
        if(coinCount < 1000) {
            // Right-aligned to nine characters, so 5 leaves eight transparent slots, both commas
            // included.
            value = string.Format("{0,9}",coinCount);
        }
        else if(coinCount < 1000000) {
            // Two spaces plus a three-wide thousands part keep the length at nine: 12345 gives "
            // 12,345", with the comma at index 5 for _comma and index 1, for _comma2, blank.
            value = "  " + string.Format("{0,3}",(coinCount / 1000)) + "," + string.Format("{0:000}",(coinCount % 1000));
        }
        // 999万9999を超える場合は無理矢理999万9999にしてしまう
        else {
            
            if(coinCount > 9999999) {
                coinCount = 9999999;
            }
            // After the clamp the count has exactly seven digits, so the millions part is one
            // digit and "d,ddd,ddd" fills all nine slots, e.g. 9999999 becomes "9,999,999".
            int million = coinCount / 1000000;
            int thousands;
            int units;
            // Splits the remainder below a million into thousands and units: 1234567 leaves
            // 234567, giving thousands 234 and units 567.
            int remainder = coinCount % 1000000;
            thousands = remainder / 1000;
            remainder -= thousands * 1000;
            units = remainder;
            value = million + "," + string.Format("{0:000}",thousands) + "," + string.Format("{0:000}",units);
        }

        GameObject obj1000000 = GameObject.Find(prefix + "_1000000");
        UISprite sprite1000000 = obj1000000.GetComponent<UISprite>();
        SetOnePrice(sprite1000000, value.Substring(0, 1));
        
        GameObject objComma2 = GameObject.Find(prefix + "_comma2");
        UISprite spriteComma2 = objComma2.GetComponent<UISprite>();
        SetOnePrice(spriteComma2, value.Substring(1, 1));
        
        GameObject obj100000 = GameObject.Find(prefix + "_100000");
        UISprite sprite100000 = obj100000.GetComponent<UISprite>();
        SetOnePrice(sprite100000, value.Substring(2, 1));
        
        GameObject obj10000 = GameObject.Find(prefix + "_10000");
        UISprite sprite10000 = obj10000.GetComponent<UISprite>();
        SetOnePrice(sprite10000, value.Substring(3, 1));
        
        GameObject obj1000 = GameObject.Find(prefix + "_1000");
        UISprite sprite1000 = obj1000.GetComponent<UISprite>();
        SetOnePrice(sprite1000, value.Substring(4, 1));

        GameObject objComma = GameObject.Find(prefix + "_comma");
        UISprite spriteComma = objComma.GetComponent<UISprite>();
        SetOnePrice(spriteComma, value.Substring(5, 1));
        
        GameObject obj100 = GameObject.Find(prefix + "_100");
        UISprite sprite100 = obj100.GetComponent<UISprite>();
        SetOnePrice(sprite100, value.Substring(6, 1));
        
        GameObject obj10 = GameObject.Find(prefix + "_10");
        UISprite sprite10 = obj10.GetComponent<UISprite>();
        SetOnePrice(sprite10, value.Substring(7, 1));
        
        GameObject obj1 = GameObject.Find(prefix + "_1");
        UISprite sprite1 = obj1.GetComponent<UISprite>();
        SetOnePrice(sprite1, value.Substring(8, 1));
    }
    
    /// <summary>
    /// Draws all nine prices under fixed prefixes, then the balance from the repository's COIN
    /// count.
    /// </summary>
    public void SetPrices() {
        SetPrice("life", lifePrice);
        SetPrice("star", starPrice);
        SetPrice("turn_count", turnCountPrice);
        
        
        SetPrice("turn_time", turnTimePrice);
        SetPrice("long", longPrice);
        SetPrice("beam", impactPrice);
        SetPrice("ball", ballPrice);
        SetPrice("super_ball", superBallPrice);
        SetPrice("angel_ball", angelBallPrice);
        
        
        SetHaveCoin("coin", Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.COIN));
    }

    /// <summary>
    /// Redraws only the coin balance from the current COIN count; prices stay as drawn.
    /// </summary>
    public void OnNotifyCloseShopDialog () {
        SetHaveCoin("coin", Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.COIN));
    }

    /// <summary>
    /// A DELETE_BANNER purchase leaves the coin display as it is; any other item name redraws the
    /// balance from the current COIN count.
    /// </summary>
    public void OnNotifyBuyItem (string item) {
        if(item.Equals(ItemDataRepositories.DELETE_BANNER)) {
        }
        else {
            SetHaveCoin("coin", Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.COIN));
        }
    }
    
    
}
