using UnityEngine;
using LitJson;
using System;

/// <summary>
/// Reads JSON test data from Resources and hands the decoded result to the callback synchronously
/// before returning.
/// </summary>
public class YurushitoBringupRepositories :  Singleton<YurushitoBringupRepositories> {
	
	
	public void GetUserData( Action<YurushitoBringManager.UserInformation> callback )
	{
		string str=null;
		TextAsset textAsset = (TextAsset)Resources.Load("Tests/Map/TestUserData", typeof(TextAsset));
		str = textAsset.text;
		YurushitoBringManager.UserInformation decodeDatas = JsonMapper.ToObject<YurushitoBringManager.UserInformation> (str);
		callback.Invoke (decodeDatas);		
	}
	
	public void GetWorldData( Action<YurushitoBringManager.WorldInformation, int> callback, int worldID )
	{
		string str=null;
		// The path takes the world number directly, e.g. worldID 2 loads "TestWorldData2". A
		// missing asset makes textAsset null and the next line throws.
		TextAsset textAsset = (TextAsset)Resources.Load("Tests/Map/TestWorldData/TestWorldData" + worldID , typeof(TextAsset));
		str = textAsset.text;
		YurushitoBringManager.WorldInformation decodeDatas = JsonMapper.ToObject<YurushitoBringManager.WorldInformation> (str);
		callback.Invoke (decodeDatas, worldID);		
	}
	
}
