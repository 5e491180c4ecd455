/*
 * Runs a debug screen whose public methods add a star or 1000 coins, switch a life flag on or off,
 * switch each of nine capture entries between captured and not, set stage IDs from a typed number,
 * or load the Menu scene. The capture rows and the life row share one display rule: the chosen
 * button is at full alpha and the other at half. Start loads the data list that captureset later
 * reads by index. Stage entry spans frames: OntextBox opens the keyboard and sets TextFlag, then
 * OnGUI calls textBox each GUI pass until the keyboard reports done.
 */
using UnityEngine;

public class Debugroomman : MonoBehaviour {
	
	public GameObject	yurushitocapdialog;
	public GameObject	lifedialog;
	
	/// <summary>
	/// Opened by OntextBox and read by textBox; TextFlag stays true from the opening until textBox
	/// sees the keyboard done, and gates OnGUI's polling.
	/// </summary>
	private TouchScreenKeyboard keyboard;		// テキストボックス用
	private bool TextFlag;
	
	private Rect rect = new Rect(0,0,0,0);
	/// <summary>
	/// Last accepted entry; it pre-fills the number pad the next time it opens.
	/// </summary>
	public string text = string.Empty;
	void Start () {		
		// Loads the list that captureset indexes, so the capture dialog has data to show.
		YurushitoRepositories.Instance.AllLoadYurushitoData(null);
	}

	void Update () {		
	}


	//--------------------------
	// スターを1つ追加
	public void StarAdd()
	{
		ItemDataRepositories.Instance.AddItem(ItemDataRepositories.STAR, true);
		// Refreshes the header at once from the repository's current LIFE_MAX and STAR counts, so
		// the added star shows.
		HeaderManager.Instance.SetHeaderValue(ItemDataRepositories.Instance.GetItemCount(ItemDataRepositories.LIFE_MAX), ItemDataRepositories.Instance.GetItemCount(ItemDataRepositories.STAR));
	}

	//--------------------------
	// ID指定のStageへジャンプ
	public void pushstage()
	{
		OntextBox ();
	}

	//--------------------------
	public void yurushitocapture()
	{
		yurushitocapdialog.SetActive(true);
		// The dialog is activated first because GameObject.Find only returns active objects, so
		// captureset can reach its rows.
		captureset ();
	}

	//--------------------------
	public void closecap()
	{
		yurushitocapdialog.SetActive(false);
	}

	//--------------------------
	// 残機の設定
	public void lifeopen()
	{
		lifedialog.SetActive(true);
		// Activated before lifeset for the same reason: the row is found with GameObject.Find.
		lifeset ();
	}

	//--------------------------
	// 残機の設定
	public void closelife()
	{
		lifedialog.SetActive(false);
	}

	// キーボード表示
	void OnGUI()
	{
		if (TextFlag) {
			textBox ();
		}
	}

	// 無限設定の初期設定
	public void lifeset()
	{
		// The full path picks the row inside lifeDialog; if that row is missing or inactive, obj
		// is null.
		GameObject obj = GameObject.Find ("lifeDialog/Camera/Grid/GameObject0");

		if (TestGlobalData.Instance.LifeFlag == 1) {
			obj.transform.Find("ButtonOn" ).gameObject.GetComponent<UI2DSprite>().alpha = 1;
			obj.transform.Find("ButtonOff").gameObject.GetComponent<UI2DSprite>().alpha = 0.5f;
		} else {
			obj.transform.Find("ButtonOn" ).gameObject.GetComponent<UI2DSprite>().alpha = 0.5f;
			obj.transform.Find("ButtonOff").gameObject.GetComponent<UI2DSprite>().alpha = 1;
		}
	}

	public void lifeAdd()
	{
		ItemDataRepositories.Instance.AddItems(ItemDataRepositories.COIN, 1000, true);
	}
	//--------------------------
	public void captureset()
	{
		// Rows GameObject0 to GameObject8 are paired with entries 0 to 8 of the player data list,
		// so the list needs at least nine entries.
		for (int i = 0; i < 9; i++)
		{
			GameObject obj = GameObject.Find ("GameObject"+i);
						
			// Captured lights ButtonOn; any other captured type lights ButtonOff.
			if (YurushitoRepositories.Instance.GetUserYurushitoPlayerDataList() [i].YurushitoCapturedType == YurushitoData.YurushitoCapturedType.Captured) {
				obj.transform.Find("ButtonOn" ).gameObject.GetComponent<UI2DSprite>().alpha = 1;
				obj.transform.Find("ButtonOff").gameObject.GetComponent<UI2DSprite>().alpha = 0.5f;

			} else {
				obj.transform.Find("ButtonOn" ).gameObject.GetComponent<UI2DSprite>().alpha = 0.5f;
				obj.transform.Find("ButtonOff").gameObject.GetComponent<UI2DSprite>().alpha = 1;			
			}

			//ボタン関係
			EventDelegate onDelegate = new EventDelegate (this, "captureon");
			EventDelegate offDelegate = new EventDelegate (this, "captureoff");
			// Binds this row as the argument, so captureon or captureoff receives the row whose
			// button was clicked.
			onDelegate.parameters [0].obj = obj;
			offDelegate.parameters [0].obj = obj;
			obj.transform.Find("ButtonOn" ).GetComponent<UIEventTrigger>().onClick.Add(onDelegate);
			obj.transform.Find("ButtonOff" ).GetComponent<UIEventTrigger>().onClick.Add(offDelegate);
			}
	}
	public void captureon(GameObject obj)
	{
		// Removing the 10-character prefix GameObject leaves the row index, e.g. GameObject3 gives
		// 3, which is passed to the repository.
		string no = obj.name.Remove (0, 10);

		YurushitoRepositories.Instance.CaptureYurushitoPlayerData (int.Parse(no));

		obj.transform.Find("ButtonOn" ).gameObject.GetComponent<UI2DSprite>().alpha = 1;
		obj.transform.Find("ButtonOff").gameObject.GetComponent<UI2DSprite>().alpha = 0.5f;			
	}
	public void captureoff(GameObject obj)
	{
		string no = obj.name.Remove (0, 10);
		
		// Sets the entry through MeetedYurushitoPlayerData, which captureset then shows with
		// ButtonOff lit.
		YurushitoRepositories.Instance.MeetedYurushitoPlayerData (int.Parse(no));

		obj.transform.Find("ButtonOn" ).gameObject.GetComponent<UI2DSprite>().alpha = 0.5f;
		obj.transform.Find("ButtonOff").gameObject.GetComponent<UI2DSprite>().alpha = 1;			
	}
	public void lifeon()
	{
		GameObject obj = GameObject.Find ("lifeDialog/Camera/Grid/GameObject0");

		// 1 is the value lifeset reads as on; lifeoff stores 0.
		TestGlobalData.Instance.LifeFlag =1;
		obj.transform.Find("ButtonOn" ).gameObject.GetComponent<UI2DSprite>().alpha = 1;
		obj.transform.Find("ButtonOff").gameObject.GetComponent<UI2DSprite>().alpha = 0.5f;			
	}
	public void lifeoff()
	{
		GameObject obj = GameObject.Find ("lifeDialog/Camera/Grid/GameObject0");
		
		TestGlobalData.Instance.LifeFlag =0;
		obj.transform.Find("ButtonOn" ).gameObject.GetComponent<UI2DSprite>().alpha = 0.5f;
		obj.transform.Find("ButtonOff").gameObject.GetComponent<UI2DSprite>().alpha = 1;			
	}

	public void gomap()
	{
		SceneLoadManager.Instance.LoadStart("Menu");
	}

	public void OntextBox()
	{
		TextFlag = true;
		// Opens a number pad pre-filled with the last accepted text; textBox reads the result on
		// later GUI passes.
		keyboard = TouchScreenKeyboard.Open(text, TouchScreenKeyboardType.NumberPad);
	}

	// キーボード表示
	public void textBox()
	{
		float width = 300;
		float height = 45;

		// 表示位置
		rect = new Rect((Screen.width /2) - (width /2),Screen.height /2, width, height);

		if (keyboard.done) 
		{
			// Cleared first, so text that is not a whole number throws once and is not read again.
			TextFlag = false;
			// キーボードに文字が入力されていたら
			if (!string.IsNullOrEmpty(keyboard.text))
			{
				text = keyboard.text;

				// The same number goes to StageID, MaxStageID and preStageID, e.g. typing 12 sets
				// all three to 12; an empty entry changes none of them.
				TestGlobalData.Instance.StageID =  int.Parse (text);
				TestGlobalData.Instance.MaxStageID = int.Parse (text);
				TestGlobalData.Instance.preStageID = int.Parse (text);
			}
		}
	}
}
