/*
 * Downloads master data when the scene starts. Once that finishes and the data files check as
 * saved, a tap loads the map scene.
 */
using UnityEngine;
using System.Collections;

// タイトルシーン

public class TitleManager : MonoBehaviour
{
	// マスターデータの保存が済んだか
	bool dataSaved;

	void Start()
	{
		StartCoroutine(DownloadMasterData());
	}

	// マスターデータのダウンロード（YurushitoBringManager.Awake と同じ手順を、毎フレーム待ちながら行う）
	IEnumerator DownloadMasterData()
	{
		Singleton<DataDownloader>.Instance.StartDownload();
		DataDownloadInfo downloadInfo = Singleton<DataDownloader>.Instance.GetDownloaderStatus();
		// Polls once per frame until Success, NoNeedDownloads or Error. An error still ends the
		// wait.
		while (downloadInfo._currentStatus != DataDownloader.DownloadStatus.Success
			&& downloadInfo._currentStatus != DataDownloader.DownloadStatus.NoNeedDownloads
			&& downloadInfo._currentStatus != DataDownloader.DownloadStatus.Error)
		{
			yield return null;
			downloadInfo = Singleton<DataDownloader>.Instance.GetDownloaderStatus();
		}
		if (downloadInfo._currentStatus == DataDownloader.DownloadStatus.Success)
		{
			// Only a successful download is applied. In every case the saved-files check decides
			// whether a tap can leave the title.
			Singleton<DataDownloader>.Instance.UpdateData();
		}
		dataSaved = Singleton<DataDownloader>.Instance.CheckDataFilesIsSaved();
		Debug.Log("マスターデータ保存:" + dataSaved);
	}

	void Update()
	{
		// タップでマップへ
		if (dataSaved && Input.GetMouseButtonDown(0))
		{
			SceneLoadManager.Instance.LoadStart("Map", SceneLoadManager.AnimMode.Normal);
		}
	}
}
