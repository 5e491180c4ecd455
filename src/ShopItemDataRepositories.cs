/*
 * Keeps the shop item list as JSON under a single PlayerPrefs key and turns the Java downloader's
 * status string into a DownloadStatus. Once the download finishes, the polled status saves the
 * JSON, and LoadData parses it back. Any parse or save failure clears the Java shop cache, and an
 * unusable saved copy restarts the download.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class ShopItemOneData
{
	public string item_count;
	public string item_type;
}

public class ShopItemData
{
	public string price;
	public string title;
	public string description;
	public List<ShopItemOneData> item_set_id;
}

public class ShopItemDataRepositories : Singleton<ShopItemDataRepositories>
{
	bool _isDownloading = false;

    public ShopItemDataRepositories()
    {
    	if( ItemDataList == null )
    	{
    		ItemDataList = new List<ShopItemData>();
    	}
    }
    
    public enum DownloadStatus
    {
    	None,
    	InDownloading,
    	InImageDownloading,
    	Success,
    	NoData,
    	Error
    }

    public List<ShopItemData> ItemDataList { get; private set; }

    public List<ShopItemData> GetShopItemData()
    {
    	return LoadData();
    }

    public List<ShopItemData> GetExternalShopItemData()
    {
    	string json = PlayerPrefs.GetString("__ShopItemDataRepositories__");
    	// A value under 10 characters, including a missing key, counts as no saved data, and null
    	// is returned.
    	if( json == null || json.Length < 10 )
    	{
    		return null;
    	}
    	
    	try
    	{
	    	List<ShopItemData> itemData = JsonMapper.ToObject<List<ShopItemData>>(json);
	    	List<ShopItemData> filteredList = new List<ShopItemData>();
			for (int i=0 ; i<itemData.Count ; i++)
			{
				ShopItemData oneData = itemData[i];
				List<ShopItemOneData> item_set_list = oneData.item_set_id;
				if (item_set_list.Count > 0)
				{
					ShopItemOneData item = item_set_list[0];
					int cnt = int.Parse(item.item_count);
					// Keeps entries that have several item sets or whose first set counts more
					// than one. A single set with count "1" is dropped, a single set with count
					// "3" is kept, and entries with an empty item_set_id are always dropped.
					if ((item_set_list.Count > 1) || (cnt > 1))
					{
						filteredList.Add(oneData);
					}
				}
			}

    		return filteredList;
    	}
    	catch( System.Exception e )
    	{
    		Debug.LogError( "exception>"+e.Message );
			// Malformed JSON, a missing item_set_id or a non-numeric item_count all land here. The
			// Java cache is cleared so the next download starts fresh.
			Singleton<PluginManager>.Instance.ClearShopItemDataCache();
    		return null;
    	}
    }

    public List<ShopItemData> LoadData()
    {
    	string json = PlayerPrefs.GetString("__ShopItemDataRepositories__");
    	if( json == null || json.Length < 10 )
    	{
    		return null;
    	}
    	
    	try
    	{
	    	List<ShopItemData> itemData = JsonMapper.ToObject<List<ShopItemData>>(json);
		    for( int i=0; i<itemData.Count; ++i)
		    {
		    	ShopItemData data = itemData[i];
			    Debug.LogError("ShopItemData:"+data.title+":"+data.price );
			}
    		return itemData;
    	}
    	catch( System.Exception e )
    	{
    		Debug.LogError( "exception>"+e.Message );
			Singleton<PluginManager>.Instance.ClearShopItemDataCache();
    		return null;
    	}
    }

    public void SaveData(string json)
    {
    	PlayerPrefs.SetString("__ShopItemDataRepositories__", json);
    	PlayerPrefs.Save();
    }

    public void UpdateData()
    {
		Singleton<PluginManager>.Instance.StartDownloadShopItemDataJson();
    }

	public bool HasLocalShopItemData()
	{
		List<ShopItemData> itemData = LoadData();
		if( itemData == null )
		{
			return false;
		}

		return true;
	}

    public ShopItemDataRepositories.DownloadStatus GetDownloaderStatus()
    {
		string statusText = Singleton<PluginManager>.Instance.GetShopItemDataDownloaderStatus();
	    // The status string needs at least three dot-separated fields, and only the first field,
	    // read as an integer, selects the result. For example, "2.a.b" means finished, while "2.a"
	    // returns Error.
	    string[] statusParts = statusText.Split('.');
		if (statusParts.Length < 3)
		{
			return DownloadStatus.Error;
		}

		int status;
		try
		{
			status = int.Parse(statusParts[0]);
		}
		catch
		{
			Debug.LogError("GetShopDownloaderStatus:Error int");
			return DownloadStatus.Error;
		}
		
		if (status == -1)
		{
			return DownloadStatus.None;
		}
		else if (status == 0)
		{
			return DownloadStatus.InDownloading;
		}
		else if (status == 1)
		{
			return DownloadStatus.InDownloading;
		}
		else if (status == 2)
		{
			string json = Singleton<PluginManager>.Instance.GetShopItemDataJsonContents();
			try
			{
				// A code of 2 copies the Java contents into PlayerPrefs and reports Success
				// without parsing the JSON first.
				SaveData(json);
				return DownloadStatus.Success;
			}
			catch( System.Exception e )
			{
				Debug.LogError( "exception>"+e.Message );
				Singleton<PluginManager>.Instance.ClearShopItemDataCache();
				return DownloadStatus.Error;
			}
		}
		else if (status == 3)
		{
			string json = PlayerPrefs.GetString("__ShopItemDataRepositories__");
			if( json == null || json.Length < 10 )
			{
				Singleton<PluginManager>.Instance.ClearShopItemDataCache();
			}

	    	// With code 3, the saved copy must parse. If it does not, the cache is cleared and a
	    	// new download starts, so the caller sees InDownloading and keeps polling.
	    	List<ShopItemData> itemData = LoadData();
			if( itemData == null )
			{
				Singleton<PluginManager>.Instance.ClearShopItemDataCache();
				Singleton<PluginManager>.Instance.StartDownloadShopItemDataJson();
				return DownloadStatus.InDownloading;
			}
			
			return DownloadStatus.Success;
		}

		return DownloadStatus.Error;
	}
}
