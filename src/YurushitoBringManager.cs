/*
 * Runs a screen where the current yurushito is handled through four dialogs while a word animation
 * plays. Window methods set isPush to ignore further presses, end the push animation and queue a
 * dialog name. Update opens the queued dialog once the animation reports its end; after CloseFlag
 * is raised and all four dialogs are inactive, it restarts the animation and clears isPush. Awake
 * starts a data download, waits for it, makes sure yurushito data are loaded, then requests each
 * world's data, and the reply for the last world sets up the dialogs, player and header. Renaming
 * uses a touch keyboard polled in OnGUI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class YurushitoBringManager : MonoBehaviour
{
	/// <summary>
	/// Dialog queued by a window method and opened by switchOpenDialog after the word animation
	/// ends; None means nothing is pending.
	/// </summary>
	private enum OpenDialogName 
	{
		None,
		Bring,
		Picture,
		Select,
    }

	/// <summary>
	/// Target type for LitJson mapping in GetUserData, so its public field names must match the
	/// JSON keys.
	/// </summary>
	public class UserInformation
	{
		public int Life;
		public bool[] IsWorldClear;
		public bool[][] IsQuestClear;
		public int[] HighScores;
		public int SelectedYurushitoID;
	}

	/// <summary>
	/// Mapped from per-world JSON; in this class only StageID is read, and its last entry becomes
	/// bossStageID.
	/// </summary>
	public class WorldInformation
	{
		public int WorldID;				// ワールドごとに固有ID 1から昇順に
		public int[] StageID;			// ステージごとに固有ID 1から昇順に
		public float[][] StagePos;		// ステージ座標 x y
		public int[] BackgroundAnimationType;// 背景アニメーションタイプ
		public float[][] BackgroundAnimationPos; // 背景アニメーション座標　x y z
		public int[][] BackgroundMotion;	// 背景アニメーションモーション id
	}

	//--------------
	// 値格納
	//--------------
	const int CorrectionPosX = 10;
	const int CorrectionPosY = 60;
	const int Name_Max = 20;

	[Header("GameObject")]
	[SerializeField] private GameObject playerObject;
	[SerializeField] private GameObject headerObject;
	[SerializeField] private GameObject farewellbutton;
	//--------------
	// ダイアログ関連
	//--------------
	[Header("Dialogs")]
	[SerializeField] private GameObject selectDialogObject;
	[SerializeField] private YurushitoStatusview statusDialogObject;
	[SerializeField] private GameObject bringDialogObject;
	[SerializeField] private GameObject stageSelectDialogObject;
	[SerializeField] private GameObject fareWellDialogObject;
	[SerializeField] private GameObject BackpictureDialogObject;

	[SerializeField] private GameObject PushManager;	// 言葉アニメの管理
	
	private Vector3 nextPos;
	private OpenDialogName _DialogName = OpenDialogName.None;
	private bool isMove;
	/// <summary>
	/// Raised by each window method and cleared only in Update, so a second press before the
	/// dialogs close is ignored.
	/// </summary>
	private bool isPush;
	/// <summary>
	/// Tells Update that a close is in progress; input is re-enabled only once this is set and no
	/// dialog is still active.
	/// </summary>
	private bool CloseFlag;

	public static List<int> NextStageID = new List<int>();
	/// <summary>
	/// Static fields are shared by every instance of this class and keep their values across scene
	/// loads; with MaxWorldID at 1, only world 1 is requested.
	/// </summary>
	private static int WorldID = 1;
	private static int MaxWorldID = 1;
	private static int stageIndex = 0;
	private static int bossStageID = -1;
	int WorldHeight = 960;

	/// <summary>
	/// The select dialog is not shown here; Update shows it once the push animation's end is
	/// reported.
	/// </summary>
	public void SelectWindow()
	{
		if (isPush) {
			return;
		}
		isPush = true;
		
		PushManager.GetComponent<YurushitoPushManager>().EndAnim();
		
		
		_DialogName = OpenDialogName.Select;
	}

	public void BringWindow()
	{
		if( isPush )
		{
			return;
		}
		isPush = true;

		PushManager.GetComponent<YurushitoPushManager>().EndAnim();
		
		_DialogName = OpenDialogName.Bring;

		// In the YURUSHITO_BRINGSTAR_END tutorial mode, this press also closes the alert dialog.
		if (TutorialController.mymode == TutorialController.Tutorialmode.YURUSHITO_BRINGSTAR_END) {
			SingletonMonoBehaviour<AlertDialog>.Instance.CloseDialog();
		}
		
	}

	/// <summary>
	/// Unlike the other windows, the farewell dialog is shown at once instead of being queued, and
	/// CloseFlag is raised immediately.
	/// </summary>
	public void FarewellWindow()
	{
		if( isPush )
		{
			return;
		}
		isPush = true;
		CloseFlag = true;
			
		fareWellDialogObject.GetComponent<FarewellDialog>().ShowDialog();


		PushManager.GetComponent<YurushitoPushManager>().EndAnim();
	}

	public void BackPictureWindow()
	{
		if( isPush )
		{
			return;
		}
		isPush = true;

		PushManager.GetComponent<YurushitoPushManager>().EndAnim();
		
		_DialogName = OpenDialogName.Picture;
		
	}

	/// <summary>
	/// Runs the farewell action, then refreshes the status view, saves the player data list and
	/// refreshes the header, in that order.
	/// </summary>
	public void FarewellButton()
	{
		fareWellDialogObject.GetComponent<FarewellDialog>().FarewellButton();
		statusDialogObject.LoadStatus ();
		Singleton<YurushitoRepositories>.Instance.SaveUserYurushitoPlayerDataList();
		HeaderSet ();
		PushManager.GetComponent<YurushitoPushManager>().EndAnim();
	}

	public void ChangeButton()
	{	
		// When ChangeButton returns false, the dialog stays open and CloseFlag stays unset.
		if (!selectDialogObject.GetComponent<ShitoSelectDialog>().ChangeButton ()) {
			return;
		}
		CloseFlag = true;
		if( farewellbutton != null  ){
			// A selected ID of 0 draws the farewell button at half alpha; any other ID restores
			// full alpha.
			if (selectDialogObject.GetComponent<ShitoSelectDialog>().SelectYurushito.YurushitoID == 0) {
				farewellbutton.GetComponent<UISprite> ().alpha = 0.5f;
			} else {
				farewellbutton.GetComponent<UISprite> ().alpha = 1;
			}
		}
	}

	public void BringButton()
	{		
		// The header and status are refreshed only when pushFinal returns true; CloseFlag is not
		// raised here.
		if (!bringDialogObject.GetComponent<BringDialog> ().pushFinal ()) {
			return;
		}
		HeaderSet ();

		statusDialogObject.LoadStatus ();
	}

	public void BringCancelButton()
	{
		bringDialogObject.GetComponent<BringDialog> ().Cancel ();
		CloseFlag = true;
	}

	public void PictureCancelButton()
	{
		BackpictureDialogObject.GetComponent<BackPictureDialog> ().CancelButton ();
		CloseFlag = true;
	}

	public void SelectCancelButton()
	{
		selectDialogObject.GetComponent<ShitoSelectDialog> ().CloseDialog ();
		CloseFlag = true;
	}
	
	public void PicturePreviewCloseButton()
	{
	}
	
	/// <summary>
	/// Polls once a frame until the download reports Success, Error or NoNeedDownloads; only
	/// Success runs UpdateData, and the world data is requested in every case.
	/// </summary>
	void Awake()
	{
		UpdateGlobalData();

		// The coroutine polls the status of the download started here and resumes once per frame.
		Singleton<DataDownloader>.Instance.StartDownload ();
		StartCoroutine(WaitDownload());
	}

	IEnumerator WaitDownload()
	{
		DataDownloadInfo downloadInfo;
		while (true) {
			downloadInfo = Singleton<DataDownloader> .Instance.GetDownloaderStatus ();
			if( downloadInfo._currentStatus == DataDownloader.DownloadStatus.Success || downloadInfo._currentStatus == DataDownloader.DownloadStatus.Error || downloadInfo._currentStatus == DataDownloader.DownloadStatus.NoNeedDownloads ){
				break;
			}
			yield return null;
		}
		if (downloadInfo._currentStatus == DataDownloader.DownloadStatus.Success) {
			Singleton<DataDownloader>.Instance.UpdateData ();
		}

		// The world requests are wrapped so they run either as the callback of
		// AllLoadYurushitoData or at once when all data are already loaded.
		Action action = () =>
		{
			// すべてのワールドのデータを取得
			for (int worldID = 1; worldID < MaxWorldID + 1; ++worldID)
			{
				// GetWorldData calls back before it returns, so worlds are handled in ascending ID
				// order.
				Singleton<YurushitoBringupRepositories>.Instance.GetWorldData (Callback_GetWorldValue, worldID);
			}			
		};

		if (!Singleton<YurushitoRepositories>.Instance.IsAllDataLoad ()) 
		{
			Singleton<YurushitoRepositories>.Instance.AllLoadYurushitoData(action);
        }
        else
        {
            action();
        }
	}

	void UpdateGlobalData()
	{
	}

	
	/// <summary>
	/// Runs for each requested world, but only the reply for MaxWorldID does setup; for example,
	/// StageID [1, 2, 3] makes bossStageID 3.
	/// </summary>
	private void Callback_GetWorldValue( WorldInformation info, int worldID )
	{
		var current = info;
		
		if( worldID == MaxWorldID  )
		{
			bossStageID = current.StageID[current.StageID.Length - 1];
			bringDialogObject.GetComponent<BringDialog>().GetSelectData();
			BackpictureDialogObject.GetComponent<BackPictureDialog>().GetSelectData();
			PlayerSet();
			HeaderSet ();
		}
	}
	private void PlayerSet(){
		// Initialize and SetPlayer both receive the current player's YurushitoID.
		playerObject.GetComponent<PlayerObject>().Initialize( Singleton<YurushitoRepositories>.Instance.GetCurrentYurushitoPlayerData().YurushitoID );
		playerObject.GetComponent<PlayerObject>().SetPlayer( Singleton<YurushitoRepositories>.Instance.GetCurrentYurushitoPlayerData().YurushitoID );
	}
	
	void Update()
	{
		// A queued dialog opens in the first frame in which the push animation reports its end;
		// with None queued, nothing happens.
		if( PushManager.GetComponent<YurushitoPushManager>().CheckAnimEnd() ){
			switchOpenDialog();
		}
		
		if (CloseFlag && !selectDialogObject.activeSelf && !bringDialogObject.activeSelf && !BackpictureDialogObject.activeSelf && !fareWellDialogObject.activeSelf) {
			PushManager.GetComponent<YurushitoPushManager> ().RestartAnim ();
			isPush = false;
			CloseFlag = false;
		}
	}

	/// <summary>
	/// Resets _DialogName to None after showing, so each queued dialog opens only once.
	/// </summary>
	private void switchOpenDialog(){
		switch( _DialogName )
		{
			case OpenDialogName.None:
				break;
			
			case OpenDialogName.Bring:
			{
				bringDialogObject.GetComponent<BringDialog>().ShowDialog();
				_DialogName = OpenDialogName.None;
				break;
			}
			case OpenDialogName.Picture:
			{
			BackpictureDialogObject.GetComponent<BackPictureDialog>().ShowDialog();
			
			_DialogName = OpenDialogName.None;
				break;
			}
			case OpenDialogName.Select:
			{
			selectDialogObject.GetComponent<ShitoSelectDialog>().ShowDialog();
				
			_DialogName = OpenDialogName.None;
				break;
			}
		}
	}

	/// <summary>
	/// Called from OnGUI while TextFlag is set. Each call reloads the stored name. When the
	/// keyboard is done, a non-empty entry replaces the name while an empty one keeps it; the name
	/// is then stored, the status view refreshed, the list saved and TextFlag cleared.
	/// </summary>
	public void textBox()
	{
		
		const float sizeX = 300.0f;
		const float sizeY = 45.0f;
		text = Singleton<YurushitoRepositories>.Instance.GetCurrentYurushitoPlayerData().YurushitoName;
		rect = new Rect(Screen.width / 2 - sizeX / 2, Screen.height / 2, sizeX, sizeY);
		if (keyboard.done) {
			if (keyboard.text != string.Empty) {
				text = keyboard.text;
			}
			Singleton<YurushitoRepositories>.Instance.GetCurrentYurushitoPlayerData().YurushitoName = text;
			statusDialogObject.LoadStatus ();
			Singleton<YurushitoRepositories>.Instance.SaveUserYurushitoPlayerDataList();
			TextFlag = false;
		}
	}
	TouchScreenKeyboard keyboard;
	Rect rect;
	public string text = string.Empty;
	private bool TextFlag = false;
	
	/// <summary>
	/// Adds a STAR item, then pushes the LIFE_MAX and STAR counts to the header.
	/// </summary>
	public void StarAdd(){
		Singleton<ItemDataRepositories>.Instance.AddItem( ItemDataRepositories.STAR, true);
		SingletonMonoBehaviour<HeaderManager>.Instance.SetHeaderValue(
			Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.LIFE_MAX),
			Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.STAR));
	}

	private void OnGUI() {
		if (TextFlag) {
			textBox ();
		}
	}

	/// <summary>
	/// Opens the keyboard pre-filled with text and turns on the OnGUI polling in textBox.
	/// </summary>
	public void OntextBox(){
		TextFlag = true;
		keyboard = TouchScreenKeyboard.Open(text, TouchScreenKeyboardType.Default);
	}

	private void HeaderSet()
	{
		// numStar counts every true entry across the quest-clear arrays; for example, {"1": [true,
		// false, true]} gives 2. The header values come from the item counts.
		int numStar = 0;
		if (Singleton<TestGlobalData>.Instance.IsQuestClear.Count != 0) {
			foreach (KeyValuePair<string, bool[]> keyValue in Singleton<TestGlobalData>.Instance.IsQuestClear) {
				for( int i = 0; i < keyValue.Value.Length ; ++i ){
					if( Singleton<TestGlobalData>.Instance.IsQuestClear[keyValue.Key][i] ){
						numStar++;
					}
				}
			}
		}
		
		SingletonMonoBehaviour<HeaderFooterManager>.Instance.ShowHeaderFooter();

		SingletonMonoBehaviour<HeaderManager>.Instance.SetHeaderValue(
			Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.LIFE_MAX),
			Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.STAR));
	}

    /// <summary>
    /// 服装継承テストのスターボタン作成のテスト用
    /// </summary>
    public void StarAddButton()
    {
    }
}
