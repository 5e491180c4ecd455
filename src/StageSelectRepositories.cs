/*
 * Keeps each world's stage list as a JSON string in PlayerPrefs, under a key ending in the world
 * number, and reads it back with LitJson. SetStageData writes and saves one world, and
 * GetStageData parses one world and hands it to a callback. The check and load methods walk the
 * keys from world 1 upward until one is missing or too short.
 */
using UnityEngine;
using LitJson;

public class StageSelectRepositories : Singleton<StageSelectRepositories> {
	public void GetStageData( System.Action<StageData.StageInformation[]> callback, int worldID) {
		//json string
		string loadedString = PlayerPrefs.GetString ("__StageSelectRepositories__StageData__" + worldID);
		// Strings under 10 characters count as absent, and then the callback is not invoked.
		if (loadedString == null || loadedString.Length < 10) {
			//エラー
			return;
		}

		//変換
		StageData.StageInformation[] loadedData = LitJson.JsonMapper.ToObject<StageData.StageInformation[]> (loadedString);
		callback (loadedData);
	}

	public void SetStageData(string jsonStr, int worldID){
		PlayerPrefs.SetString ("__StageSelectRepositories__StageData__" + worldID, jsonStr);
		PlayerPrefs.Save ();
	}

	public bool CheckDataFilesIsSaved()
	{
		bool result = false;
		try
		{
			int worldId = 1;

			while (true)
			{
				var loadedString =
					PlayerPrefs.GetString ("__StageSelectRepositories__StageData__" + worldId);

				if ( loadedString == null || loadedString.Length < 10 )
				{
					return result;
				}

				StageData.StageInformation[] loadedData = null;

				try
				{
					loadedData =
						 LitJson.JsonMapper.ToObject<StageData.StageInformation[]>(loadedString);

					if ( loadedData == null || loadedData.Length == 0 )
					{
						return result;
					}
				}
				catch
				{
					return false;
				}

				// The result becomes true only once world 8 parses to a non-empty array, so worlds
				// 1–7 stored with 8 missing returns false.
				if (worldId >= 8)
				{
					result = true;
				}

				worldId++;
			}
		}
		catch
		{
			result = false;
		}

		return result;
	}

	public void LoadAllData()
	{

		try
		{
			// World keys start at 1, as in the check.
			int worldId = 1;
			while (true)
			{
				var loadedString =
					PlayerPrefs.GetString("__StageSelectRepositories__StageData__" + worldId);

				if (loadedString == null || loadedString.Length < 10)
				{
					break;
				}

				var loadedData =
					 LitJson.JsonMapper.ToObject<StageData.StageInformation[]>(loadedString);

				// A parse exception ends this walk silently through the empty catch below.
				worldId++;
			}
		}
		catch
		{

		}

	}


}
