using UnityEngine;
using System.Text;
using System;

/// <summary>
/// Singleton wrapper around the native download plugin; parses its status text and feeds unpacked
/// data files into the game's repositories.
/// </summary>
public class DataDownloader : Singleton <DataDownloader>
{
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

		// Any exception from the plugin call is logged and the fresh info object is returned with
		// whatever status it had reached.
		try {

			// This only presets the status; every path below that parses the plugin text
			// overwrites it.
			if (!_isDownloading) {

				_downloadInfo._currentStatus = DownloadStatus.None;
			}

			// 進行状況を取得
			String statusd = Singleton<PluginManager>.Instance.GetDownloaderStatus();

			// The plugin reports "state.total.current"; fewer than three parts counts as an error.
			String[] ss = statusd.Split('.');

			if(ss.Length<3)
			{
				_downloadInfo._currentStatus = DownloadStatus.Error;

				return _downloadInfo;
			}

			int a = 0;
			int b = 0;
			int c = 0;

			// A non-numeric part is treated as an error rather than as zero progress.
			try {
				a = int.Parse (ss [0]);
				b = int.Parse (ss [1]);
				c = int.Parse (ss [2]);
			} 
			catch {
				_downloadInfo._currentStatus = DownloadStatus.Error;

				return _downloadInfo;
			}

			// State codes: 3 nothing to download, 4 error, 2 done, 1 unzipping, anything else
			// downloading. For example "0.5000.1200" gives InDownloading with 5000 total and 1200
			// received bytes.
			if (a == 3) {

				_downloadInfo._currentStatus = DownloadStatus.NoNeedDownloads;
			} else if (a == 4) {

				_downloadInfo._currentStatus = DownloadStatus.Error;
			} else if (a == 2) {

				_downloadInfo._currentStatus = DownloadStatus.Success;
			} else if(a==1){

				_downloadInfo._currentStatus = DownloadStatus.InUnZipping;
			}
			else {

				_downloadInfo._currentStatus = DownloadStatus.InDownloading;
				// Byte counts are filled in only while downloading; in every other state they keep
				// their defaults.
				_downloadInfo._totalBytes = b;
				_downloadInfo._currentBytes = c;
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
		// The plugin returns file names as one comma-separated string; an empty string still
		// yields one empty entry.
		String fileListstring = Singleton<PluginManager>.Instance.GetAllFileNames ();
		String[] fileList = fileListstring.Split (new char[]{ ',' });
		Debug.LogError ("fileList count:" + fileList.Length);

		//1
		foreach (String t in fileList)
		{
			// Only the first base data entry is loaded; the loop stops there.
			if ( t.Equals("YurushitoBaseData.json"))
			{
				Debug.LogError( "YurushitoBaseData.json in");

				// file
				String th = Singleton<PluginManager>.Instance.GetContents(t);

				AddYurushitoBaseData(th);
				// file
				break;
			}
		}
		//2
		fileList = fileListstring.Split (new char[]{ ',' });
		// Every matching file in this pass is loaded, so a duplicated name is set twice, the later
		// one last.
		foreach (String t in fileList) {

			if (t.Equals ("YurushitoEnemyData.json"))
			{
				// file
				String th = Singleton<PluginManager>.Instance.GetContents(t);
				byte[] bytes = System.Text.Encoding.ASCII.GetBytes(th);
			
				
				
				// A leading 0x3F byte is dropped before parsing. ASCII encoding turns any
				// non-ASCII character into '?', so this also strips a byte-order mark.
				if(bytes.Length > 0 && bytes[0] == 0x3F )
				{
					th = th.Substring(1);
				}

				AddYurushitoEnemyData(th);
				// file
			}
			 else if (t.Equals ("YurushitoPlayerData.json"))
			{
				// file
				String th = Singleton<PluginManager>.Instance.GetContents(t);
				byte[] bytes = System.Text.Encoding.ASCII.GetBytes(th);
			
				
				
				if(bytes.Length > 0 && bytes[0] == 0x3F )
				{
					th = th.Substring(1);
				}
				AddYurushitoPlayerData(th);
				// file
			}
			 else if (t.Length > 9 && t.Substring (0, 9).Equals ("WorldData")) {

				// A bad World file is skipped silently so the other files still load.
				try
				{
				
					// file
					String th = Singleton <PluginManager>.Instance.GetContents (t);
					byte[] bytes = System.Text.Encoding.ASCII.GetBytes (th);
					
					
					
					if (bytes [0] == 0x3F) {
						th = th.Substring (1);
					}
					
					// The number after the nine-letter prefix, up to the first dot, picks the
					// slot. For example "WorldData12.json" gives 12.
					String[] ts = t.Split (new char[]{ '.' });
					String tss = ts [0];
					String tsss = tss.Substring (9);
					AddWorldData (th, int.Parse (tsss));
					// file
				}catch{
					
				}
			 }
			 else if (t.Length > 9 && t.Substring (0, 9).Equals ("StageData")) {

				// A bad Stage file is skipped silently, like World files.
				try
				{
					
					// file
					String th = Singleton <PluginManager>.Instance.GetContents (t);
					byte[] bytes = System.Text.Encoding.ASCII.GetBytes (th);
					
					
					
					if (bytes [0] == 0x3F) {
						th = th.Substring (1);
					}

					String[] ts = t.Split (new char[]{ '.' });
					String tss = ts [0];
					String tsss = tss.Substring (9);
					AddStageData (th, int.Parse (tsss));
					// file
				}catch{
					
				}
			 }
		}

		// Repositories are checked and reloaded only after all files have been handed over.
		Singleton<YurushitoRepositories>.Instance.CheckAllData ();
		Singleton<YurushitoRepositories>.Instance.AllLoadYurushitoData(null);

		bool isWriteSucess = CheckDataFilesIsSaved();

		// If any store failed to save, the plugin cache is cleared so the next run downloads
		// again.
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

		// Stores are checked in order and the first failure stops the check, so later stores are
		// not logged.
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
