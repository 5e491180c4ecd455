/*
 * Runs the logo scene. While the logo animation plays, a coroutine chain checks the expansion
 * data, then maintenance, then the app version. Update moves to the Title scene once the animation
 * is at its end label and versioncheckflag is set, which happens when the version check passes or
 * fails to connect. Any branch that opens a dialog leaves the flag false, so the scene stays on
 * the logo. Alongside this, Update polls the shop item download each frame and updates prices
 * once, as soon as server data or a local copy can be used.
 */
using UnityEngine;
using System.Collections;

// ロゴmapアニメシーン

public class LogoManager : MonoBehaviour
{
	public GameObject LogoAnim;
	public bool TapFlag;

	/// <summary>
	/// Taken from the same GameObject in Start; versioncheck only polls its status and version.
	/// </summary>
	VersionRepositories			versioncontroller;	//バージョンチェック用
	public MaintenanceRepositories MainteController;

	/// <summary>
	/// Set true by versioncheck when the app is current or the version lookup failed; Update waits
	/// on it before leaving the scene.
	/// </summary>
	bool						versioncheckflag;
	/// <summary>
	/// Turns true once shop item data can be used, which ends the polling and limits UpdatePrice to
	/// one call.
	/// </summary>
	bool						downloadShopItemData;
		// スタート

	void Start()
	{
		Application.targetFrameRate = 30;	//FPS設定

		ItemDataRepositories.Instance.init();		//アイテムの額面はここ
		LifeRepositories.Instance.init();
		
		versioncontroller = GetComponent<VersionRepositories>();
		versioncheckflag = false;

		// Expansion data is checked and unpacked before the maintenance and version checks, which
		// obbcheck starts when it finishes.
		StartCoroutine (obbcheck ());

		downloadShopItemData = false;
		ShopItemDataRepositories.Instance.UpdateData();	//サーバから取ってくる
	}
	//--------------------------------
	
	// 毎フレーム更新
	void Update()
	{
		// スキップ & return
		if ((Input.GetMouseButtonDown( 0 )) && (!TapFlag))
		{			
			// TapFlag limits the skip to the first tap; it is also set at the end label, so later
			// taps do nothing.
			LogoAnim.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Animation_black");
			TapFlag = true;
		}

		if (LogoAnim.GetComponent<MovieClipBehaviour>().movieClip.currentLabel == "Animation_end") {
			TapFlag = true;
			// 版数チェック終了チェック
			if (versioncheckflag) {
				// The animation can finish before the checks do, so this test repeats each frame
				// until versioncheckflag turns true.
				SceneLoadManager.Instance.LoadStart("Title", SceneLoadManager.AnimMode.ThinkYurushito);
			}
		}

		/////////////////////////////
		// shopItemData ダウンロード
		///////////////////////////////
		if (!downloadShopItemData) {
			// ダウンロード状態チェック
			ShopItemDataRepositories.DownloadStatus downloadStatus = ShopItemDataRepositories.Instance.GetDownloaderStatus();
			if( downloadStatus == ShopItemDataRepositories.DownloadStatus.Success ){
				downloadShopItemData = true;

			} else if( downloadStatus == ShopItemDataRepositories.DownloadStatus.Error ){
				// A failed download still counts when a local copy exists; without one, the status
				// is checked again next frame.
				if( ShopItemDataRepositories.Instance.HasLocalShopItemData() ){
					downloadShopItemData = true;
				}
			}

			if( downloadShopItemData ) {
				// ローカルもしくは、ダウンロードしたshopItemDataを使用して価格情報などを更新します
				ItemDataRepositories.Instance.UpdatePrice();
			}
		}
	}

	public bool AlertDialogCloseCallback(AlertDialog.CurrentStatus sts, int buttonIndex){
		// 特定コールバック用
		// 市場（GooglePlay）か非認証プロモーションに遷移するロジックとしています。
		PluginManager.Instance.MoveToStore();
		// Returning false keeps the dialog open, so every tap leads to the store again.
		return false;//戻り値をfalseにすればダイアログは閉じない
		
	}

	IEnumerator obbcheck(){
		while (true) {
			Debug.Log ("obbチェック");
			if (!PluginManager.Instance.IsDownloadedObb()) {
				//OBBファイルが取得不可の場合 => アプリ更新を促す
				AlertDialog.Instance.OpenDialog(
					new AlertDialog.AlertDialogCallback(AlertDialogCloseCallback),
					AlertDialog.ButtonType.OK,
					"再ダウンロードしてください。", 0);
				// Ends the check here: the version check never runs and the scene stays at the logo.
				yield break;
			}
			Debug.Log ("PluginManager.Instance.IsExtractedObb ():" + PluginManager.Instance.IsExtractedObb ());

			if (!PluginManager.Instance.IsExtractedObb())
			{	//OBBファイルの解凍処理
				Debug.Log ("obbチェック１");
				// Tries again once per frame until UnZipObb reports success.
				while (!PluginManager.Instance.UnZipObb()) {
					Debug.Log ("obbチェック２");
					
					if (PluginManager.Instance.UnZipObb()) break;
					yield return null;
				}
			}
			// The outer loop runs once; this break leads on to the maintenance check.
			break;
		}
		Debug.Log ("obbチェック終了");	
		// メンテナンスのチェックの後にバージョンのチェック
		yield return StartCoroutine(mentecheck ());
	}

	public IEnumerator mentecheck ()
	{	//	メンテナンスのチェック

		bool IDFlag = false;
		MainteController.CheckMaintenance ();
		while (true) {
			
			// Waits one frame per pass while the request is connecting; an ERROR result skips the
			// maintenance test and goes on to the version check.
			if (MainteController.GetStatus () != MaintenanceRepositories.CurrentStatus.IN_CONNECTING) {
				if (MainteController.GetStatus () == MaintenanceRepositories.CurrentStatus.ERROR) {
					break;
				}

				if (MainteController.IsMaintenance () == true) {
					//メンテナンス中です
					// ユーザIDのチェック
					foreach (string IDdata in MainteController.GetUserIdList()) {
						// During maintenance only a user whose ID is in the list may continue;
						// anyone else gets a dialog and the chain stops.
						if (IDdata == BonusManager.Instance.GetUserId()) {
							IDFlag = true;
						}
					}
					
					if (IDFlag == false) {
						AlertDialog.Instance.OpenDialog(
							new AlertDialog.AlertDialogCallback(AlertDialog.Instance.AlertDialogCloseCallback),
							AlertDialog.ButtonType.OK,
							"メンテナンス中です。", 0);
						yield break;
					}
				}
				break;
			}
			yield return null;
		}
		// Reached after a connection error, when there is no maintenance, or for a listed user;
		// versioncheck runs as a nested step.
		yield return versioncheck();
	}

	private IEnumerator versioncheck ()
	{	//	バージョンのチェック
		while (true) {
			// Polls each frame until the lookup succeeds or fails; a failed lookup still lets the
			// scene continue.
			if (versioncontroller.GetStatus () == VersionRepositories.CurrentStatus.SUCCESS) {
				Debug.Log("現バージョン:"+versioncontroller.GetStatus()+"現バージョン:"+PluginManager.Instance.GetAppVersion());
				
				// Versions are compared part by part, so "1.10" is newer than "1.9".
				if (new System.Version (versioncontroller.GetVersion ()) > new System.Version (PluginManager.Instance.GetAppVersion ())) {	
					// If the store version is newer, e.g. 1.2.0 against an installed 1.1.5, the
					// alert opens and versioncheckflag stays false.
					OpenUpdateAlert();
					yield break;
				} else {
					versioncheckflag = true;
					yield break;
				}
			} else if (versioncontroller.GetStatus () == VersionRepositories.CurrentStatus.ERROR) {
				versioncheckflag = true;
				yield break;
			} 
			yield return null;
		}
	}

	void OpenUpdateAlert()
	{
		AlertDialog.Instance.OpenDialog(
			new AlertDialog.AlertDialogCallback(AlertDialogCloseCallback),
			AlertDialog.ButtonType.OK,
			"アプリを更新\nしてください。", 0);
	}
}
