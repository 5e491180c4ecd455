/*
 * Starts a data download through PluginManager, reports its progress and loads the fetched JSON
 * files into the repositories. StartDownload sets the downloading flag and starts the plugin.
 * GetDownloaderStatus is then polled and turns the plugin's dot-separated status text into a new
 * DataDownloadInfo on each call. UpdateData reads the plugin's file list and hands each recognised
 * file to the Yurushito, Map or StageSelect repository. It then reloads the Yurushito data and
 * clears the plugin cache if any repository reports its files unsaved.
 */
using UnityEngine;
using System.Text;
using System;

public class DataDownloader : Singleton <DataDownloader>
{
	/// <summary>
	/// Set by StartDownload. While it is false, a poll first sets None, and the parsed plugin state
	/// then overwrites it.
	/// </summary>
	bool _isDownloading;
	DataDownloadInfo _downloadInfo;
	
	// Use this for initialization
	public DataDownloader() {
	}

	/// <summary>
	/// ダウンロード状態
	/// </summary>

	public enum DownloadStatus
	{
		None = 0,
		InDownloading,
		InPrefabDownloading,
		InUnZipping,
		Error,
		NoNeedDownloads,
		Success,
	};


	/// <summary>
	/// ダウンロード進行状況を取得する
	/// ★GET DOWNLOADING STATUS
	/// </summary>
	public DataDownloadInfo GetDownloaderStatus() {

		// 進行状況を初期化
		_downloadInfo = new DataDownloadInfo();

		// Any other exception is logged, and the info filled so far is still returned. For
		// example, a null status text fails at Split.
		try {

			if (!_isDownloading) {

				_downloadInfo._currentStatus = DownloadStatus.None;
			}

			// 進行状況を取得
			String statusText = Singleton<PluginManager>.Instance.GetDownloaderStatus();

			// The plugin packs state, total bytes and current bytes into one string, e.g.
			// "0.5000.1200" splits into three parts.
			String[] statusParts = statusText.Split('.');

			// Any part past the third is ignored.
			if(statusParts.Length<3)
			{
				_downloadInfo._currentStatus = DownloadStatus.Error;

				return _downloadInfo;
			}

			int state = 0;
			int totalBytes = 0;
			int currentBytes = 0;

			// int.Parse throws on empty or non-numeric parts and on values outside int range, and
			// each of these becomes Error instead of an exception.
			try {
				state = int.Parse (statusParts [0]);
				totalBytes = int.Parse (statusParts [1]);
				currentBytes = int.Parse (statusParts [2]);
			} 
			catch {
				_downloadInfo._currentStatus = DownloadStatus.Error;

				return _downloadInfo;
			}

			// State codes map as 3 no download needed, 4 error, 2 success, 1 unzipping, and any
			// other value downloading. Only the downloading case copies the byte counts, so
			// "0.5000.1200" gives InDownloading at 1200 of 5000 bytes.
			if (state == 3) {

				_downloadInfo._currentStatus = DownloadStatus.NoNeedDownloads;
			} else if (state == 4) {

				_downloadInfo._currentStatus = DownloadStatus.Error;
			} else if (state == 2) {

				_downloadInfo._currentStatus = DownloadStatus.Success;
			} else if(state==1){

				_downloadInfo._currentStatus = DownloadStatus.InUnZipping;
			}
			else {

				_downloadInfo._currentStatus = DownloadStatus.InDownloading;
				_downloadInfo._totalBytes = totalBytes;
				_downloadInfo._currentBytes = currentBytes;
			}
		} catch(Exception ex) {
			Debug.LogError("Catch Exception:" + ex.ToString());
		}

		// 返却
		return _downloadInfo;

	}

	/// <summary>
	/// ダウンロード開始
	/// ★START DOWNLOADING
	/// </summary>
	public void StartDownload() {

		// ダウンロード中へ
		_isDownloading = true;

		// ダウンロードをスタート
		Singleton<PluginManager>.Instance.StartDownload();
	
	}

	/// <summary>
	/// 変更データを解凍後に,ロード完了し,登録する
	/// ★IF UPDATEDATA CATCH,DATA REGED
	/// </summary>

	void AddYurushitoBaseData (String jsonString)
	{
		// These helpers pass the raw JSON text on to a repository singleton. The World and Stage
		// variants also pass the number cut from the file name.
		Singleton<YurushitoRepositories>.Instance.SetYurushitoBaseData (jsonString);
	}

	void AddYurushitoEnemyData (String jsonString)
	{
		Singleton<YurushitoRepositories>.Instance.SetYurushitoEnemyData (jsonString);
	}

	void AddYurushitoPlayerData (String jsonString)
	{
		Singleton<YurushitoRepositories>.Instance.SetYurushitoPlayerData (jsonString);
	}

	void AddWorldData (String jsonString, int no)
	{
		Singleton<MapRepositories>.Instance.SetWorldData (jsonString, no);
	}

	void AddStageData (String jsonString, int no)
	{
		Singleton<StageSelectRepositories>.Instance.SetStageData (jsonString, no);
	}

	/// <summary>
	/// キャッシュデータを削除する
	/// ★cleardaata
	/// </summary>

	public void ClearCache() {
	
		Singleton<PluginManager>.Instance.ClearCache();
	}


	/// <summary>
	/// data更新する
	/// </summary>
	/// <returns><c>true</c>, if data was updated, <c>false</c> otherwise.</returns>
	/// ★BOOL
	public bool UpdateData() {
		// Names are compared exactly, so a space beside a comma would stop a match.
		String fileListstring = Singleton<PluginManager>.Instance.GetAllFileNames ();
		String[] fileList = fileListstring.Split (new char[]{ ',' });
		Debug.LogError ("fileList count:" + fileList.Length);

		//1
		foreach (String fileName in fileList)
		{
			// The first pass loads only the base data, so it is set before the other data. The
			// break reads a duplicate name only once.
			if ( fileName.Equals("YurushitoBaseData.json"))
			{
				Debug.LogError( "YurushitoBaseData.json in");

				// file
				String contents = Singleton<PluginManager>.Instance.GetContents(fileName);

				AddYurushitoBaseData(contents);
				// file
				break;
			}
		}
		//2
		fileList = fileListstring.Split (new char[]{ ',' });
		// The second pass has no break, so a name listed twice is loaded twice. The base data file
		// matches no branch here.
		foreach (String fileName in fileList) {

			if (fileName.Equals ("YurushitoEnemyData.json"))
			{
				// file
				String contents = Singleton<PluginManager>.Instance.GetContents(fileName);
				byte[] bytes = System.Text.Encoding.ASCII.GetBytes(contents);
			
				
				
				// A leading 0x3F byte is dropped before parsing. ASCII encoding turns any
				// non-ASCII character into '?', so this also strips a byte-order mark.
				if(bytes.Length > 0 && bytes[0] == 0x3F )
				{
					contents = contents.Substring(1);
				}

				AddYurushitoEnemyData(contents);
				// file
			}
			 else if (fileName.Equals ("YurushitoPlayerData.json"))
			{
				// file
				String contents = Singleton<PluginManager>.Instance.GetContents(fileName);
				byte[] bytes = System.Text.Encoding.ASCII.GetBytes(contents);
			
				
				
				if(bytes.Length > 0 && bytes[0] == 0x3F )
				{
					contents = contents.Substring(1);
				}
				AddYurushitoPlayerData(contents);
				// file
			}
			 else if (fileName.Length > 9 && fileName.Substring (0, 9).Equals ("WorldData")) {

				// A name longer than 9 characters that starts with WorldData keeps the text after
				// index 9 of its part before the first dot. "WorldData12.json" becomes world 12,
				// while "WorldDataX.json" fails int.Parse and the empty catch skips it.
				try
				{
				
					// file
					String contents = Singleton <PluginManager>.Instance.GetContents (fileName);
					byte[] bytes = System.Text.Encoding.ASCII.GetBytes (contents);
					
					
					
					// Here an empty file makes bytes[0] throw, and the catch skips that file.
					if (bytes [0] == 0x3F) {
						contents = contents.Substring (1);
					}
					
					String[] nameParts = fileName.Split (new char[]{ '.' });
					String baseName = nameParts [0];
					String numberText = baseName.Substring (9);
					AddWorldData (contents, int.Parse (numberText));
					// file
				}catch{
					
				}
			 }
			 else if (fileName.Length > 9 && fileName.Substring (0, 9).Equals ("StageData")) {

				// The same naming rule applies, so "StageData3.json" is stored as stage 3.
				try
				{
					
					// file
					String contents = Singleton <PluginManager>.Instance.GetContents (fileName);
					byte[] bytes = System.Text.Encoding.ASCII.GetBytes (contents);
					
					
					
					if (bytes [0] == 0x3F) {
						contents = contents.Substring (1);
					}

					String[] nameParts = fileName.Split (new char[]{ '.' });
					String baseName = nameParts [0];
					String numberText = baseName.Substring (9);
					AddStageData (contents, int.Parse (numberText));
					// file
				}catch{
					
				}
			 }
		}

		Singleton<YurushitoRepositories>.Instance.CheckAllData ();
		Singleton<YurushitoRepositories>.Instance.AllLoadYurushitoData(null);

		// The return value comes only from the repository checks, and a false result also clears
		// the plugin cache.
		bool isWriteSucess = CheckDataFilesIsSaved();

		if (!isWriteSucess) {

			Singleton<PluginManager>.Instance.ClearCache();
		}
		return isWriteSucess;
	}
		

	/// <summary>
	/// data全て上書きあるかする
	/// ★CHECK ALL ARE DONE?
	/// </summary>
	/// <returns><c>true</c>, if data files is saved was checked, <c>false</c> otherwise.</returns>
	public bool CheckDataFilesIsSaved() {

		// The checks stop at the first repository that fails, so only that one is logged.
		if (!Singleton<YurushitoRepositories>.Instance.CheckDataFilesIsSaved()){
			Debug.LogError("YurushitoRepositories:Erroir");

			return false;
		}

		if (!Singleton<MapRepositories>.Instance.CheckDataFilesIsSaved()){
			Debug.LogError("MapRepositories:Erroir");
			return false;
		}

		if (!Singleton<StageSelectRepositories>.Instance.CheckDataFilesIsSaved ()){
			Debug.LogError("StageSelectRepositories:Erroir");

			return false;
		}

		return true;
	}

}
