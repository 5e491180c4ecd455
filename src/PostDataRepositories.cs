using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// 贈り物（ポスト）のデータ。一覧は PostDataDownloader から受け取り、受け取り済みの贈り物のIDは PlayerPrefs に残す。
/// </summary>
public class PostDataRepositories : Singleton<PostDataRepositories>
{
	public enum DownloadStatus
	{
		None,
		InDownloading,
		InImageDownloading,
		Success,
		NoData,
		Error
	}

	public void UpdateData()
	{
		Singleton<PluginManager>.Instance.StartDownloadPost();
	}

	/// <summary>
	/// Maps the native status string "code.total.current" as the shop downloader's: -1 none, 0 and
	/// 1 in progress, 2 downloaded; anything else, or fewer than three fields, is Error.
	/// </summary>
	public DownloadStatus GetDownloaderStatus()
	{
		string result = Singleton<PluginManager>.Instance.GetPostDownloaderStatus();
		string[] token = result.Split('.');
		int status;
		if (token.Length < 3 || !int.TryParse(token[0], out status))
		{
			return DownloadStatus.Error;
		}

		switch (status)
		{
		case -1:
			return DownloadStatus.None;
		case 0:
		case 1:
			return DownloadStatus.InDownloading;
		case 2:
			return DownloadStatus.Success;
		}
		return DownloadStatus.Error;
	}

	/// <summary>
	/// ダウンロードした贈り物の一覧（JSONの配列）。中身がなければ空の一覧。
	/// </summary>
	public List<PostData> GetPostDataList()
	{
		string json = Singleton<PluginManager>.Instance.GetPostDataJsonContents();
		if (string.IsNullOrEmpty(json))
		{
			return new List<PostData>();
		}
		return JsonMapper.ToObject<List<PostData>>(json);
	}

	public bool IsReceived(string id)
	{
		return LoadReceivedIDs().Contains(id);
	}

	/// <summary>
	/// 受け取った贈り物のIDを保存する（同じ贈り物は二度受け取れない）
	/// </summary>
	public void SaveReceived(string id)
	{
		List<string> ids = LoadReceivedIDs();
		ids.Add(id);
		PlayerPrefs.SetString("__PostDataRepositories__ReceivedIDs__", JsonMapper.ToJson(ids));
		PlayerPrefs.Save();
	}

	private List<string> LoadReceivedIDs()
	{
		string json = PlayerPrefs.GetString("__PostDataRepositories__ReceivedIDs__", string.Empty);
		if (json.Length == 0)
		{
			return new List<string>();
		}
		return JsonMapper.ToObject<List<string>>(json);
	}
}
