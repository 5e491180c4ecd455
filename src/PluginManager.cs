/*
 * Bridges game code to the Android Java side. Each method builds a fresh AndroidJavaClass for a
 * Java helper class, usually fetches the current activity from UnityPlayer's static
 * currentActivity field, calls one static Java method and returns that method's result unchanged.
 * None of the methods read or write a field of this class, so callers must sequence the work
 * themselves: for a download, start it, poll its status string, then read its contents. The TapJoy
 * wrappers are static, while the rest are reached through the singleton instance. The JNI lookups
 * resolve only in an Android player.
 */
#define DEBUG_LOG_OVERWRAP
using UnityEngine;

public class PluginManager : Singleton<PluginManager>
{
	static int _tapJoyDebugCount = 0;
	static int _tapJoyDebugKind = 0;
	static int _debugAmount = 0;
	static int _debugCountForShopItemData = 0;

	// Tap Joy
	public static void ClearAmount()
	{
		// Calls the Java ClearAmount with no arguments. No C# value is reset here, so whatever
		// GetAmountTapJoy reports afterwards depends entirely on the Java class.
		AndroidJavaClass cls_TapJoy = new AndroidJavaClass("jp.co.talbelia.angeldrop.TapJoy");
		AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
		cls_TapJoy.CallStatic("ClearAmount");
	}



	public static void PrepareTapJoy( int adKind )
	{
		
		AndroidJavaClass cls_TapJoy = new AndroidJavaClass("jp.co.talbelia.angeldrop.TapJoy");
		AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
		
		// Passes the activity and adKind straight through. No range check is made on adKind on
		// this side, so any int reaches Java.
		cls_TapJoy.CallStatic("PrepareTapJoy", currentActivity, adKind);
		
	}
	
	public static bool ShowTapJoy()
	{
		
		AndroidJavaClass cls_TapJoy = new AndroidJavaClass("jp.co.talbelia.angeldrop.TapJoy");
		AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
		
		// The returned bool comes from Java untouched; this wrapper adds no retry or fallback when
		// it is false.
		return cls_TapJoy.CallStatic<bool>("ShowTapJoy");
	}
	
	/// <summary>
	/// IsShowingTapJoy, IsEarnedTapJoy, GetAmountTapJoy and GetEarnedNameTapJoy only read values
	/// back from Java. Each call creates new JNI class handles, so polling them every frame repeats
	/// that lookup every time.
	/// </summary>
	public static bool IsShowingTapJoy()
	{
		
		AndroidJavaClass cls_TapJoy = new AndroidJavaClass("jp.co.talbelia.angeldrop.TapJoy");
		AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
		
		return cls_TapJoy.CallStatic<bool>("IsShowing");
	}
	
	public static bool IsEarnedTapJoy()
	{
		
		AndroidJavaClass cls_TapJoy = new AndroidJavaClass("jp.co.talbelia.angeldrop.TapJoy");
		AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
		
		return cls_TapJoy.CallStatic<bool>("IsEarned");
	}

	public static int GetAmountTapJoy()
	{
		
		AndroidJavaClass cls_TapJoy = new AndroidJavaClass("jp.co.talbelia.angeldrop.TapJoy");
		AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
		
		return cls_TapJoy.CallStatic<int>("GetAmount");
		
	}
		
	public static string GetEarnedNameTapJoy()
	{
		
		AndroidJavaClass cls_TapJoy = new AndroidJavaClass("jp.co.talbelia.angeldrop.TapJoy");
		AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
		
		return cls_TapJoy.CallStatic<string>("GetEarnedName");
		
	}

	public bool IsDownloadedObb()
	{
	    AndroidJavaClass cls_Unity = new AndroidJavaClass("jp.co.talbelia.angeldrop.DataDownloader");
		AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
		// Sends Application.dataPath as the second argument, so the Java check receives the same
		// path that UnZipObb splits below.
		return cls_Unity.CallStatic<bool>("isDownloadedObb", currentActivity, Application.dataPath);
	}

	public bool IsExtractedObb()
	{
	    AndroidJavaClass cls_Unity = new AndroidJavaClass("jp.co.talbelia.angeldrop.DataDownloader");
		AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
		return cls_Unity.CallStatic<bool>("isExtractedObb", currentActivity);
	}

	public bool UnZipObb()
	{
		string path = Application.dataPath;
		// The data path is split into its last component and its parent. For example,
		// "/data/app/x/base.apk" gives fileName "base.apk" and folderName "/data/app/x", and both
		// are passed to unzipObb in that order.
		string fileName = System.IO.Path.GetFileName(path);
		string folderName = System.IO.Path.GetDirectoryName(path);
		Debug.LogError("folderName:" + folderName);
		Debug.LogError("fileName:" + fileName);

	    AndroidJavaClass cls_Unity = new AndroidJavaClass("jp.co.talbelia.angeldrop.DataDownloader");
		AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
		// Returns the Java unzipObb result directly; a false value is not logged or handled here.
		return cls_Unity.CallStatic<bool>("unzipObb", currentActivity, folderName, fileName);
	}

	public string GetSwfFilePath()
	{
	    AndroidJavaClass cls_Unity = new AndroidJavaClass("jp.co.talbelia.angeldrop.DataDownloader");
		AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
		// The path string comes from Java as-is; no existence check is done before returning it.
		return cls_Unity.CallStatic<string>("getSwfFilePath", currentActivity);
	}
	
	public void MoveToStore()
	{
	    AndroidJavaClass cls_Unity = new AndroidJavaClass("jp.co.talbelia.angeldrop.DataDownloader");
		AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
		cls_Unity.CallStatic("moveToGooglePlay", currentActivity);
	}
	
	public string GetAppVersion()
	{
		AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		// Uses the standard Android chain: application context, PackageManager, then
		// getPackageInfo for this app's own package name with the GET_ACTIVITIES flag read from
		// PackageManager. The versionName field of the resulting PackageInfo is returned.
		AndroidJavaObject context = player.GetStatic<AndroidJavaObject>("currentActivity").Call<AndroidJavaObject>("getApplicationContext");
		AndroidJavaObject packageManager = context.Call<AndroidJavaObject> ("getPackageManager");
		AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject> ("getPackageInfo",
		                                                                        context.Call<string> ("getPackageName"),
		                                                                        packageManager.GetStatic<int> ("GET_ACTIVITIES"));
		string versionName = packageInfo.Get<string> ("versionName");
		return versionName;
	}
	
	public string GetMemoryInfo()
	{
	    AndroidJavaClass cls_Unity = new AndroidJavaClass("jp.co.talbelia.angeldrop.DataDownloader");
		AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
		// Returns whatever text the Java getHeapInfo builds from the activity; no parsing happens
		// on this side.
		return cls_Unity.CallStatic<string>("getHeapInfo", currentActivity);
	}
	
	public string GetOutputPath()
	{
	    AndroidJavaClass cls_Unity = new AndroidJavaClass("jp.co.talbelia.angeldrop.DataDownloader");
		// Unlike most wrappers here, this one needs no activity, so it calls the static Java
		// method directly.
		return cls_Unity.CallStatic<string>("getOutputPath");
	}
	
	public void SetGallery(string fileName)
	{
	    AndroidJavaClass cls_Unity = new AndroidJavaClass("jp.co.talbelia.angeldrop.DataDownloader");
		AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
		// Hands the given file name and the activity to the Java setGallery unchanged.
		cls_Unity.CallStatic("setGallery", currentActivity, fileName);
	}

	public void ShowBanner()
	{
		Debug.LogError("Show Banner Called");
		Debug.LogError("Android Show Banner Called");
	    AndroidJavaClass cls_AdMob = new AndroidJavaClass("jp.co.talbelia.angeldrop.AdMob");
		AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
		// Banner display is driven entirely from Java: startBanner here and stopBanner in
		// HideBanner, both given the current activity.
		cls_AdMob.CallStatic("startBanner", currentActivity);
	}
	
	public void HideBanner()
	{
	    AndroidJavaClass cls_AdMob = new AndroidJavaClass("jp.co.talbelia.angeldrop.AdMob");
		AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
		cls_AdMob.CallStatic("stopBanner", currentActivity);
	}

	public bool IsShowWebActivity()
	{
		AndroidJavaClass cls_ShowWebActivity = new AndroidJavaClass("jp.co.talbelia.angeldrop.ShowWebActivity");
		// A static query with no activity argument, so it can be polled to learn whether the web
		// view opened by ShowWebView is still up.
		return cls_ShowWebActivity.CallStatic<bool>("isShowWebActivity");
	}
	
	public void ShowWebView(string urlStr)
	{
		AndroidJavaClass cls_ShowWebActivity = new AndroidJavaClass("jp.co.talbelia.angeldrop.ShowWebActivity");
		AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
	    // The URL string is forwarded unchanged and is not validated or encoded here.
	    cls_ShowWebActivity.CallStatic("showWebActivity", currentActivity, urlStr);
	}
	
	public void StartDownloadPost()
	{
		AndroidJavaClass cls_PostDataDownloader = new AndroidJavaClass("jp.co.talbelia.angeldrop.PostDataDownloader");
		AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
	    // Each downloader class has its own startDownload. Progress is read back through the
	    // matching getCurrentStatus wrapper rather than through a callback.
	    cls_PostDataDownloader.CallStatic("startDownload", currentActivity);
	}
	
	public void ClearCache()
	{
		AndroidJavaClass cls_DataDownloader = new AndroidJavaClass("jp.co.talbelia.angeldrop.DataDownloader");
		AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
	    cls_DataDownloader.CallStatic("clearCache", currentActivity);
	}

	public string GetDownloaderStatus()
	{
		AndroidJavaClass cls_DataDownloader = new AndroidJavaClass("jp.co.talbelia.angeldrop.DataDownloader");
	    // Returns the raw Java status string. The shop-item version of this string is parsed by
	    // ShopItemDataRepositories as dot-separated fields with a leading integer code.
	    return cls_DataDownloader.CallStatic<string>("getCurrentStatus");
	}

	public void StartDownload()
	{
		AndroidJavaClass cls_DataDownloader = new AndroidJavaClass("jp.co.talbelia.angeldrop.DataDownloader");
		AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
	    cls_DataDownloader.CallStatic("startDownload", currentActivity);
	}
	
	public void StartDownloadShopItemDataJson()
	{
		AndroidJavaClass cls_ShopItemDataDownloader = new AndroidJavaClass("jp.co.talbelia.angeldrop.ShopItemDataDownloader");
		AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
	    // Starts the shop item JSON download. ShopItemDataRepositories also calls this to restart
	    // the download when its saved data cannot be parsed.
	    cls_ShopItemDataDownloader.CallStatic("startDownload", currentActivity);
	}
	
	public string GetShopItemDataDownloaderStatus()
	{
		AndroidJavaClass cls_ShopItemDataDownloader = new AndroidJavaClass("jp.co.talbelia.angeldrop.ShopItemDataDownloader");
		return cls_ShopItemDataDownloader.CallStatic<string>("getCurrentStatus");
	}
	
	public string GetShopItemDataJsonContents()
	{
		AndroidJavaClass cls_ShopItemDataDownloader = new AndroidJavaClass("jp.co.talbelia.angeldrop.ShopItemDataDownloader");
		// Returns the downloaded shop JSON. ShopItemDataRepositories stores it in PlayerPrefs once
		// the status code reads 2.
		return cls_ShopItemDataDownloader.CallStatic<string>("getContents");
	}
	
	public void ClearShopItemDataCache()
	{
		AndroidJavaClass cls_ShopItemDataDownloader = new AndroidJavaClass("jp.co.talbelia.angeldrop.ShopItemDataDownloader");
		AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
	    // ShopItemDataRepositories calls this whenever parsing or saving the shop data throws, so
	    // the next download starts from an empty Java cache.
	    cls_ShopItemDataDownloader.CallStatic("clearCache", currentActivity);
	}

	public string GetContents(string fileName)
	{
	    AndroidJavaClass cls_Unity = new AndroidJavaClass("jp.co.talbelia.angeldrop.DataDownloader");
		// Looks up a downloaded file by the given name, passed to Java without any change.
		return cls_Unity.CallStatic<string>("getContents", fileName);
	}
	
	public string GetAllFileNames()
	{
		AndroidJavaClass cls_Unity = new AndroidJavaClass("jp.co.talbelia.angeldrop.DataDownloader");
	    return cls_Unity.CallStatic<string>("getAllFiles");
	}

	public void StartDownloadPostDataImage(string id)
	{
		AndroidJavaClass cls_PostDataDownloader = new AndroidJavaClass("jp.co.talbelia.angeldrop.PostDataDownloader");
		AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
	    cls_PostDataDownloader.CallStatic("startDownloadImage", currentActivity, id);
	}
	
	public void StartDownloadPostDataJson(int id)
	{
		AndroidJavaClass cls_PostDataDownloader = new AndroidJavaClass("jp.co.talbelia.angeldrop.PostDataDownloader");
		AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
	    // The int is turned into its decimal string, for example 42 becomes "42", because the Java
	    // method is called with a string argument.
	    cls_PostDataDownloader.CallStatic("startDownloadJson", currentActivity, "" + id);
	}
	
	public string GetPostDataJsonContents()
	{
	    AndroidJavaClass cls_PostDataDownloader = new AndroidJavaClass("jp.co.talbelia.angeldrop.PostDataDownloader");
		return cls_PostDataDownloader.CallStatic<string>("getJsonContents");
	}
	
	public string GetPostDownloaderStatus()
	{
	    AndroidJavaClass cls_PostDataDownloader = new AndroidJavaClass("jp.co.talbelia.angeldrop.PostDataDownloader");
		return cls_PostDataDownloader.CallStatic<string>("getCurrentStatus");
	}
	
	public string GetPostDataBannerImageFilePath(string id)
	{
	    AndroidJavaClass cls_PostDataDownloader = new AndroidJavaClass("jp.co.talbelia.angeldrop.PostDataDownloader");
		// The id must be the same string given to StartDownloadPostDataImage, because the Java
		// getFilename is looked up by that id.
		return cls_PostDataDownloader.CallStatic<string>("getFilename", id);
	}

	public void ClipboradCopy(string str)
	{
		AndroidJavaClass cls_PostDataDownloader = new AndroidJavaClass("jp.co.talbelia.angeldrop.PostDataDownloader");
		AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
	    // The clipboard copy runs through the Java PostDataDownloader class, with the activity
	    // passed alongside the text.
	    cls_PostDataDownloader.CallStatic("copyText", currentActivity, str);
	}
}
