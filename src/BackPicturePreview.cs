/*
 * Shows a flower picture and its language text for a picture number, then on request downloads
 * that picture as a PNG into a folder supplied by the plugin and adds it to the gallery.
 * pushdownload opens a yes/no dialog, and DownloadCallback calls SaveForAndroid on OK.
 * SaveForAndroid picks a free file name and starts the saveAndroidExec coroutine, which waits on
 * ResponceCheckForTimeOutWWW, writes the bytes and reports the result in another dialog. pushflag
 * is shared by these steps and blocks a second request while one is open or running.
 */
#define DEBUG_LOG_OVERWRAP

using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class BackPicturePreview : MonoBehaviour {
	private enum WallPaperSaveStatus{
		_inSaving,
		_Success,
		_Failure,
	 }
	
    private UISprite MyPicture;
	private UILabel LanguageFlower;
	public bool pushflag=false;
	
	/// <summary>
	/// Set to _inSaving when a save starts and to _Success or _Failure when it ends.
	/// </summary>
	private WallPaperSaveStatus _currentSaveStatus = WallPaperSaveStatus._inSaving;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Looks up the Picture and Language children on the first call and caches them for later
	/// calls. The sprite is set to its pixel size and then scaled by 0.7.
	/// </summary>
	public void SetPreview(int PictureNumber){
		if( MyPicture == null ){
		 MyPicture = this.gameObject.transform.FindChild( "Picture" ).GetComponent<UISprite>();
		}
		if( LanguageFlower == null ){
		 LanguageFlower = this.gameObject.transform.FindChild( "Language" ).GetComponent<UILabel>();
		}
		if( MyPicture != null ){
			MyPicture.spriteName = LanguageOfFlower.Instance.ReturnViewingname(PictureNumber);
			MyPicture.MakePixelPerfect();
			MyPicture.transform.localScale =  Vector3.one * 0.7f;
		}
		if( LanguageFlower != null ){
			LanguageFlower.text = LanguageOfFlower.Instance.ReturnLanguage(PictureNumber);
		}
		
		
		
	}
	
	//選択して分岐
	public bool  DownloadCallback(AlertDialog.CurrentStatus sts,int buttonIndex){
		// Ignores every dialog event except the close. Button index 0 is treated as cancel and
		// clears pushflag so the button works again.
		if(sts != AlertDialog.CurrentStatus.CLOSED){
			return true;
		}
		if(buttonIndex == 0){
			Debug.LogError("DownloadCallback:Cancel");
			pushflag=false;
			return true;
		
		}
		Debug.LogError("DownloadCallback:OK"+MyPicture.spriteName);
		SaveForAndroid(MyPicture.spriteName);
		return true;
	}

	
	public void pushdownload(){
		// pushflag stays set until a cancel, a missing output path, or closing a result dialog
		// with button 0 clears it.
		if(pushflag)
			return;
		pushflag = true;
		SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(DownloadCallback,AlertDialog.ButtonType.YES_NO,"この写真をダウンロードしますか？",0);
	}
	
     string GetFileName(string path,string orgImageName)
    {
        string fileName;
        fileName = path + orgImageName + ".png";
        
        if (!File.Exists(fileName))
        {
            return fileName;
        }

        // Tries the suffixes _1 to _999. For example, with a.png and a_1.png present it returns
        // a_2.png. If every name is taken, the last name tried, _999, is returned.
        for (int i = 1; i < 1000; i++ )
        {
            fileName = path + orgImageName + "_" + i + ".png";
            if (!File.Exists(fileName))
            {
                break;
            }
        }
        return fileName;
    }

	private void SaveForAndroid(string imageName){

		_currentSaveStatus = WallPaperSaveStatus._inSaving;
		string OutputPath = null;
		OutputPath = PluginManager.Instance.GetOutputPath();
        if (OutputPath == null)
        {
            Debug.LogError("OutputPath == null");
			_currentSaveStatus = WallPaperSaveStatus._Failure;
			pushflag = false;
			return;
        }

		var inputFilePath = "http://downloads.example/wallpaper/"+imageName;
		var outputFilePath = GetFileName(OutputPath,imageName);
		StartCoroutine(saveAndroidExec(inputFilePath, outputFilePath));
		
	}

	public bool AlertDialogCloseCallback(AlertDialog.CurrentStatus sts,int buttonIndex)
	{
		if(buttonIndex == 0)
		{
			pushflag = false;
			return true;
		}
		return false;
	}

	private IEnumerator  saveAndroidExec (string inputFilePath, string outputFilePath){


		DateTime thisDay=System.DateTime.Now;
		
		// Adds the extension and a query made from the current year, month, day and hour, so the
		// request URL changes each hour.
		inputFilePath = inputFilePath+".png"+"?"+thisDay.Year+thisDay.Month+thisDay.Day+thisDay.Hour;
		Debug.LogError("saveAndroidExec == input:"+inputFilePath +":"+ outputFilePath);
		var form = new WWWForm();
		Hashtable headers = form.headers;
		
		var www = new WWW(inputFilePath);
		// Resumes when the helper ends, either because the download finished or because about 10
		// seconds passed. isDone then tells which case happened.
		yield return StartCoroutine(ResponceCheckForTimeOutWWW(www, 10f));
		
		if( !www.isDone )
		{
			www.Dispose();
			SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(this.AlertDialogCloseCallback,AlertDialog.ButtonType.OK,"通信に失敗しました。",0);
			_currentSaveStatus = WallPaperSaveStatus._Failure;
			yield break;
		}
		
		if(www.error == null)
		{
			
			try{
				// An exception from the write, the gallery call or the dialog goes to the catch,
				// which reports failure.
				File.WriteAllBytes(outputFilePath, www.bytes);
				Debug.LogError("WWW SetGallery:"+www.bytes.Length);
				SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(AlertDialogCloseCallback,AlertDialog.ButtonType.OK,"ダウンロードに成功しました!",0);
				PluginManager.Instance.SetGallery(outputFilePath);
				_currentSaveStatus = WallPaperSaveStatus._Success;
			}catch{
				Debug.LogError("WWW Exception");
				_currentSaveStatus = WallPaperSaveStatus._Failure;
				SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(AlertDialogCloseCallback,AlertDialog.ButtonType.OK,"通信に失敗しました。",0);
				
			}
		}
		else
		{
			Debug.LogError("WWW Failure");
			SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(AlertDialogCloseCallback,AlertDialog.ButtonType.OK,"通信に失敗しました。",0);
			_currentSaveStatus = WallPaperSaveStatus._Failure;
		}
   }
	
	
	
	private IEnumerator ResponceCheckForTimeOutWWW(WWW www, float timeout = 10.0f){
		float requestTime = Time.time;
		
		// Yields one frame per pass while the request is pending. Once the time since the start
		// reaches timeout, the loop breaks and leaves www unfinished for the caller to detect.
		while( !www.isDone ){
			if( Time.time - requestTime < timeout ) {
				Debug.LogError("ResponceCheckForTimeOutWWW Time Out:"+(Time.time - requestTime));
				yield return null;
			} else {
				Debug.LogError("ResponceCheckForTimeOutWWW Happens");
				break;
			}
		}
		
		yield return null;
	}

}
