using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class ShitoRepositories : Singleton<ShitoRepositories>
{
	public void GetSelectData ( Action<List<ShitoSelectDialog.SelectInformation>> callback)
	{
		string json = null;
		// Reads a bundled JSON resource; a missing asset makes textAsset null and the next line
		// throws.
		TextAsset textAsset = Resources.Load( "Tests/Map/TestShitoSelectData", typeof(TextAsset)) as TextAsset;
		json = textAsset.text;
		List<ShitoSelectDialog.SelectInformation> selectInfo = JsonMapper.ToObject<List<ShitoSelectDialog.SelectInformation>> (json);

		// The callback runs synchronously before this method returns.
		callback( selectInfo );
	}
}
