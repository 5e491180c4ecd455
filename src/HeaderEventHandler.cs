/*
 * Keeps the header's star count, life count and life-refill timer on screen by rewriting per-digit
 * sprites every frame, and opens the item purchase dialog when the life or star icon is tapped.
 * Start finds each digit sprite by object name and loads life data. Update then redraws all three
 * readouts and advances LifeRepositories. SetOneValue is the shared step that turns one character
 * into a font sprite or a transparent blank. Pausing the app saves life data and resuming reloads
 * it, while openflag blocks a second dialog until a scene load clears it.
 */
using System;
using UnityEngine;

public class HeaderEventHandler : MonoBehaviour {
	[SerializeField]
	private GameObject itemObject;
	public static bool IsPush=true;

	//数字フォントの取得
	private string digitName0;                                       //数値"0"のスプライト名
	private string digitName1;                                       //数値"1"のスプライト名
	private string digitName2;                                       //数値"2"のスプライト名
	private string digitName3;                                       //数値"3"のスプライト名
	private string digitName4;                                       //数値"4"のスプライト名
	private string digitName5;                                       //数値"5"のスプライト名
	private string digitName6;                                       //数値"6"のスプライト名
	private string digitName7;                                       //数値"7"のスプライト名
	private string digitName8;                                       //数値"8"のスプライト名
	private string digitName9;                                       //数値"9"のスプライト名
	private string barName;                                          //記号"-"のスプライト名
	private UI2DSprite lifeSprite;												//ライフのスプライト
	private UI2DSprite starSprite;
	//スターの桁ごとのスプライト
	private UISprite star1000;                                       //1000桁目のスプライト
	private UISprite star100;                                        //100桁目のスプライト
	private UISprite star10;                                         //10桁目のスプライト
	private UISprite star1;                                          //1桁目のスプライト
	//ライフ残り時間の桁ごとのスプライト
	private UISprite minute10;                                        //10分桁目のスプライト
	private UISprite minute1;                                         //1分桁目のスプライト
	private UISprite second10;                                        //10秒桁目のスプライト
	private UISprite second1;                                         //1秒桁目のスプライト
	//ライフ数の桁ごとのスプライト
	private UISprite lifeCount_10;                                    //10桁目のスプライト
	private UISprite lifeCount_1;                                     //1桁目のスプライト
	/// <summary>
	/// Single-digit life slot: SetLifeNumber shows either this slot or the tens and ones pair,
	/// never both at once.
	/// </summary>
	private UISprite lifeCount_Single;                                //1桁のスプライト
	
	/// <summary>
	/// Set when a tap opens the purchase dialog, so later taps return early; OnLevelWasLoaded sets
	/// it back to false.
	/// </summary>
	public bool openflag;
	
	/// <summary>
	/// [100/10/1]桁ごとのスプライトの情報を書き換える
	/// </summary>
	/// <param name="sprite">変更するスプライト</param>
	/// <param name="glyph">書き換える数値</param>
	public void SetOneValue(UISprite sprite, string glyph)
	{
		//一旦不透明に戻しておく（空白の桁は後で透明にする）
		sprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

		//数値フォントの取得
		if (string.IsNullOrEmpty(digitName0))
		{
			// Runs only while digitName0 is still unset, so the names are read once: entries 0 to
			// 9 are the digits, entry 11 is the bar, and entry 10 is not read.
			digitName0 = FontManager.MainFontsName[0];
			digitName1 = FontManager.MainFontsName[1];
			digitName2 = FontManager.MainFontsName[2];
			digitName3 = FontManager.MainFontsName[3];
			digitName4 = FontManager.MainFontsName[4];
			digitName5 = FontManager.MainFontsName[5];
			digitName6 = FontManager.MainFontsName[6];
			digitName7 = FontManager.MainFontsName[7];
			digitName8 = FontManager.MainFontsName[8];
			digitName9 = FontManager.MainFontsName[9];
			barName = FontManager.MainFontsName[11];
		}
		
		// A glyph that is not a digit, "-" or a space keeps the sprite's previous name, but the
		// sprite is still made opaque by the reset above.
		if (glyph.Equals("0"))
		{
			sprite.spriteName = digitName0;
		}
		else if (glyph.Equals("1"))
		{
			sprite.spriteName = digitName1;
		}
		else if (glyph.Equals("2"))
		{
			sprite.spriteName = digitName2;
		}
		else if (glyph.Equals("3"))
		{
			sprite.spriteName = digitName3;
		}
		else if (glyph.Equals("4"))
		{
			sprite.spriteName = digitName4;
		}
		else if (glyph.Equals("5"))
		{
			sprite.spriteName = digitName5;
		}
		else if (glyph.Equals("6"))
		{
			sprite.spriteName = digitName6;
		}
		else if (glyph.Equals("7"))
		{
			sprite.spriteName = digitName7;
		}
		else if (glyph.Equals("8"))
		{
			sprite.spriteName = digitName8;
		}
		else if (glyph.Equals("9"))
		{
			sprite.spriteName = digitName9;
		}
		else if (glyph.Equals("-"))
		{
			sprite.spriteName = barName;
		}
		else if (glyph.Equals(" "))
		{
			// A space hides the digit by making it fully transparent; the next call sets it opaque
			// again, so the slot can show a digit later.
			sprite.color = new Color(0.0f, 0f, 0f, 0f);
		}
	}
	
	/// <summary>
	/// 星の数をスプライトに反映
	/// </summary>
	public void SetStarCount()
	{
		int starCount = Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.STAR);
		
		// Clamping to 9999 keeps the padded text at four characters, the length that the four
		// Substring calls below read.
		if (starCount > 9999)
		{
			starCount = 9999;
		}
		
		// "{0,4}" right-aligns in a width of 4, padding with spaces. For example, 42 becomes "
		// 42": star1000 and star100 get spaces and turn transparent, star10 shows 4 and star1
		// shows 2.
		string starNum = string.Format("{0,4}", starCount);
		
		SetOneValue(star1000, starNum.Substring(0, 1));
		SetOneValue(star100, starNum.Substring(1, 1));
		SetOneValue(star10, starNum.Substring(2, 1));
		SetOneValue(star1, starNum.Substring(3, 1));
	}
	
	/// <summary>
	/// スタミナ数の現在値をスプライトに反映
	/// </summary>
	public void SetLifeNumber()
	{
		int life = Singleton<LifeRepositories>.Instance.GetAvailableLifeCount();
		// With only two slots, any count of 100 or more is shown as 99, using font entry 9 for
		// both digits.
		if (life >= 100)
		{
			lifeCount_10.gameObject.SetActive(true);
			lifeCount_1.gameObject.SetActive(true);
			lifeCount_Single.gameObject.SetActive(false);

			lifeCount_10.spriteName = FontManager.MainFontsName[9];
			lifeCount_1.spriteName = FontManager.MainFontsName[9];
		}
		else if(life >= 10){
			lifeCount_10.gameObject.SetActive(true);
			lifeCount_1.gameObject.SetActive(true);
			lifeCount_Single.gameObject.SetActive(false);

			// Splits the count into two digits. For example, 37 uses MainFontsName[3] for the tens
			// and MainFontsName[7] for the ones.
			lifeCount_10.spriteName = FontManager.MainFontsName[(Singleton<LifeRepositories>.Instance.GetAvailableLifeCount()/10)];
			lifeCount_1.spriteName  = FontManager.MainFontsName[(Singleton<LifeRepositories>.Instance.GetAvailableLifeCount()%10)];
		}
		else
		{
			lifeCount_10.gameObject.SetActive(false);
			lifeCount_1.gameObject.SetActive(false);
			lifeCount_Single.gameObject.SetActive(true);
			
			// Below 10 the count itself is the font index, so the values 0 to 9 map straight to
			// the digit sprites.
			lifeCount_Single.spriteName  = FontManager.MainFontsName[Singleton<LifeRepositories>.Instance.GetAvailableLifeCount()];
		}
	}
	
	/// <summary>
	/// スタミナの回復にかかる時間をスプライトに反映
	/// </summary>
	public void SetTimeNumber()
	{
		int secondsToFull = Singleton<LifeRepositories>.Instance.GetSecondsToFull();
		
		// Three cases show dashes in all four slots: life data still loading, a failed load, or
		// lives already full (0 seconds to full).
		if (Singleton<LifeRepositories>.Instance.GetStatus() == LifeRepositories.DownloadStatus.InLoading)
		{
			SetOneValue(minute10, "-");
			SetOneValue(minute1, "-");
			SetOneValue(second10, "-");
			SetOneValue(second1, "-");
		}
		else if (Singleton<LifeRepositories>.Instance.GetStatus() == LifeRepositories.DownloadStatus.Failure)
		{
			SetOneValue(minute10, "-");
			SetOneValue(minute1, "-");
			SetOneValue(second10, "-");
			SetOneValue(second1, "-");
		}
		else if( secondsToFull == 0)
		{
			SetOneValue(minute10, "-");
			SetOneValue(minute1, "-");
			SetOneValue(second10, "-");
			SetOneValue(second1, "-");
		}
		else
		{
			// The timer counts down to the next life, not to full. For example, 125 seconds gives
			// 2 minutes and 5 seconds, formatted as "02" and "05" and split into one character per
			// slot.
			int secondsToNext = Singleton<LifeRepositories>.Instance.GetSecondsToNext();
			int minutes = secondsToNext / 60;
			int seconds = secondsToNext % 60;

			string minutesText = string.Format("{0:D2}", minutes);
			string secondsText = string.Format("{0:D2}",seconds);
			
			SetOneValue(minute10, minutesText.Substring(0, 1));
			SetOneValue(minute1, minutesText.Substring(1, 1));
			SetOneValue(second10, secondsText.Substring(0, 1));
			SetOneValue(second1, secondsText.Substring(1, 1));
		}
	}
	
	/// <summary>
	/// アプリからフォーカスが離れた時に実行する処理
	/// </summary>
	/// <param name='paused'>見ていない時:true , 見ている時:false</param>
	void OnApplicationPause(bool paused)
	{
		//見ていない時
		if (paused)
		{
			//見ていない時点の態勢を保存
			Singleton<LifeRepositories>.Instance.SaveData();
		}
		//見ている時
		else
		{
			//現在の最新情報を表示
			Singleton<LifeRepositories>.Instance.LoadData();
		}
	}
	
	// Use this for initialization
	void Start()
	{
		// The lookups below use GameObject.Find, which returns only active objects, so every named
		// digit object must be active when Start runs or the GetComponent calls have nothing to
		// act on.
		openflag = false;
		//各必要コンポーネントの取得
		GameObject obj = GameObject.Find("AddLife");
		lifeSprite = obj.GetComponent<UI2DSprite>();
		obj = GameObject.Find("AddStar");
		starSprite = obj.GetComponent<UI2DSprite>();
		obj = GameObject.Find("Star1000");
		star1000 = obj.GetComponent<UISprite>();
		obj = GameObject.Find("Star100");
		star100 = obj.GetComponent<UISprite>();
		obj = GameObject.Find("Star10");
		star10 = obj.GetComponent<UISprite>();
		obj = GameObject.Find("Star1");
		star1 = obj.GetComponent<UISprite>();
		obj = GameObject.Find("LifeMinute10");
		minute10 = obj.GetComponent<UISprite>();
		obj = GameObject.Find("LifeMinute1");
		minute1 = obj.GetComponent<UISprite>();
		obj = GameObject.Find("LifeSecond10");
		second10 = obj.GetComponent<UISprite>();
		obj = GameObject.Find("LifeSecond1");
		second1 = obj.GetComponent<UISprite>();
		obj = GameObject.Find("NumLabel_10");
		lifeCount_10 = obj.GetComponent<UISprite>();
		obj = GameObject.Find("NumLabel_1");
		lifeCount_1 = obj.GetComponent<UISprite>();
		obj = GameObject.Find("NumLabel_Single");
		lifeCount_Single = obj.GetComponent<UISprite>();
		
		//データロード
		Singleton<LifeRepositories>.Instance.LoadData();
	}
	
	// Update is called once per frame
	void Update()
	{
		//星の数の更新
		SetStarCount();
		//残り時間　現在時間更新
		SetTimeNumber();
		//ライフ数の更新
		SetLifeNumber();
		//ライフ情報更新
		Singleton<LifeRepositories>.Instance.Update();
	}
	
	//シーン読み込み時にダイアログ表示フラグを戻す
	void OnLevelWasLoaded(int level)
	{
		// Clearing the flag on every scene load lets the life and star taps open a purchase dialog
		// again.
		openflag = false;
	}

	public void onTapLife() {
		// Header taps follow the footer's IsPush gate, so whatever blocks footer presses also
		// blocks these purchase dialogs.
		if (!SingletonMonoBehaviour<FooterManager>.Instance.IsPush)
		{
			return;
		}
		
		GameObject openDialog = GameObject.FindGameObjectWithTag("ItemBuyDialog");
		// A dialog opens only after the tutorial has ended, only if this handler has not already
		// opened one, and only if no active object tagged ItemBuyDialog exists.
		if (TutorialController.mymode != TutorialController.Tutorialmode.TUTORIAL_END || openflag || openDialog != null) {
			return;
		}
		
		openflag = true;
		
		GameObject dialogObject = (GameObject)GameObject.Instantiate (itemObject.gameObject);
		ItemBuyDialog itemBuyDialog = dialogObject.GetComponent<ItemBuyDialog> ();
		itemBuyDialog._callBackObject = gameObject;
		itemBuyDialog.headereventhandler = gameObject;
		// The dialog gets this object as both its callback target and its header reference.
		// onTapStar does the same but passes 1 to ItemWindow instead of 0.
		itemBuyDialog.ItemWindow (0, ItemBuyDialog.BackAnimetionType.Shop);
	}

	
	public void onTouchDownLife()
	{
		// Press feedback: the icon grows to 1.2 times its size and the push sound plays;
		// onTouchUpLife sets the scale back to 1 and plays the release sound.
		lifeSprite.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
	}

	public void onTouchUpLife()
	{
		lifeSprite.transform.localScale = new Vector3(1f, 1f, 1f);
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNRELEASE);
	}
    
	public void onTapStar()
	{
		if (!SingletonMonoBehaviour<FooterManager>.Instance.IsPush) {
			return;
		}
		
		GameObject openDialog = GameObject.FindGameObjectWithTag("ItemBuyDialog");
		if (TutorialController.mymode != TutorialController.Tutorialmode.TUTORIAL_END || openflag || openDialog != null) {
			return;
		}
		
		openflag = true;
		GameObject dialogObject = (GameObject)GameObject.Instantiate (itemObject.gameObject);
		ItemBuyDialog itemBuyDialog = dialogObject.GetComponent<ItemBuyDialog> ();
		itemBuyDialog._callBackObject = gameObject;
		itemBuyDialog.headereventhandler = gameObject;
		itemBuyDialog.ItemWindow (1, ItemBuyDialog.BackAnimetionType.Shop);
	}
	
	public void onTouchDownStar()
	{
		starSprite.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
		
	}
	
	public void onTouchUpStar()
	{
		starSprite.transform.localScale = new Vector3(1f, 1f, 1f);
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNRELEASE);
	}

	/// <summary>
	/// ItemBuyDialog が購入後に送ってくる通知。星とライフの数は毎フレーム描き直しているので、ここですることはない。
	/// </summary>
	public void OnNotifyCloseItemDialog()
	{
	}

	/// <summary>
	/// Adds a LIFE_MAX item and then passes the new LIFE_MAX and STAR counts to HeaderManager,
	/// which buffers them and writes them to its labels on its next Update.
	/// </summary>
	public void addlife(){
		Singleton<ItemDataRepositories>.Instance.AddItem (ItemDataRepositories.LIFE_MAX, true);
		SingletonMonoBehaviour<HeaderManager>.Instance.SetHeaderValue (Singleton<ItemDataRepositories>.Instance.GetItemCount (ItemDataRepositories.LIFE_MAX), Singleton<ItemDataRepositories>.Instance.GetItemCount (ItemDataRepositories.STAR));
	}
}
