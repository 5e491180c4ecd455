/*
 * Loads user or world data from JSON text assets under Resources, maps them onto
 * YurushitoBringManager's nested types with LitJson, and invokes the callback before returning.
 */
using UnityEngine;
using LitJson;
using System;

public class YurushitoBringupRepositories :  Singleton<YurushitoBringupRepositories> {
	
	
	public void GetUserData( Action<YurushitoBringManager.UserInformation> callback )
	{
		string json=null;
		TextAsset textAsset = (TextAsset)Resources.Load("Tests/Map/TestUserData", typeof(TextAsset));
		json = textAsset.text;
		YurushitoBringManager.UserInformation userInformation = JsonMapper.ToObject<YurushitoBringManager.UserInformation> (json);
		callback.Invoke (userInformation);		
	}
	
	public void GetWorldData( Action<YurushitoBringManager.WorldInformation, int> callback, int worldID )
	{
		string json=null;
		// The asset path appends the ID; for example, worldID 2 loads
		// "Tests/Map/TestWorldData/TestWorldData2".
		TextAsset textAsset = (TextAsset)Resources.Load("Tests/Map/TestWorldData/TestWorldData" + worldID , typeof(TextAsset));
		json = textAsset.text;
		YurushitoBringManager.WorldInformation worldInformation = JsonMapper.ToObject<YurushitoBringManager.WorldInformation> (json);
		callback.Invoke (worldInformation, worldID);		
	}
	
}
