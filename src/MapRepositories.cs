using System;
using UnityEngine;

/// <summary>
/// ワールドデータの保存と読込を行うクラス
/// </summary>
public class MapRepositories : Singleton<MapRepositories>
{
	#region Method

	/// <summary>
	/// セーブデータから情報を復元する
	/// </summary>
	/// <param name="callback">復元したデータを受け取るコールバック</param>
	/// <param name="worldID">ワールドID</param>
	public void GetWorldData(Action<MapManager.WorldInformation, int> callback, int worldID)
	{
		// セーブデータの文字列をオブジェクトに変換
		string save_data = PlayerPrefs.GetString("__MapRepositories__WorldData__" + worldID);
		if (save_data == null)
		{
            return;
		}

		// Strings shorter than ten characters are treated as no saved world, so the callback is
		// not invoked at all for this world.
		if (save_data.Length < 10)
		{
			return;
		}

		MapManager.WorldInformation world_data = LitJson.JsonMapper.ToObject<MapManager.WorldInformation>(save_data);

		callback(world_data, worldID);
	}

	/// <summary>
	/// The string is stored unchanged under the same per-world key that GetWorldData reads back.
	/// </summary>
	public void SetWorldData(string jsonStr, int worldID)
	{
		PlayerPrefs.SetString("__MapRepositories__WorldData__" + worldID, jsonStr);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// セーブデータが保存済みかどうか判定する
	/// </summary>
	/// <returns>判定結果</returns>
	public bool CheckDataFilesIsSaved()
	{
		bool isSaved = false;

		try
		{
			// Worlds are read from ID 1 upward until one is missing or unreadable, so a gap in the
			// numbering ends the scan early.
			for (int i = 1; ; ++i)
			{
				string save_data = PlayerPrefs.GetString("__MapRepositories__WorldData__" + i);

				if (save_data == null) return isSaved;
				if (save_data.Length < 10) return isSaved;

				// セーブデータの文字列をオブジェクトに変換
				MapManager.WorldInformation world_data = LitJson.JsonMapper.ToObject<MapManager.WorldInformation>(save_data);

				if (world_data == null) return isSaved;

				// Only a run of at least eight consecutive readable worlds (IDs 1 to 8) sets
				// isSaved, which is then returned when the scan stops.
				if (i >= 8) isSaved = true;
			}
		}
		catch
		{
			// Any failure while parsing, such as malformed JSON, makes the whole check report
			// false.
			return false;
		}
	}

	#endregion Method
}
