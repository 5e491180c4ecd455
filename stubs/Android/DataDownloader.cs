// Stand-in for the game's Java DataDownloader, game data download part: a device where nothing
// has been downloaded yet. Status "state.total.current" stays "0.0.0".
using System;

namespace Stubs.Android
{
	public static partial class DataDownloader
	{
		public static string getSwfFilePath(Activity activity) { return null; }

		/// <summary>Bytes held by the managed heap.</summary>
		public static string getHeapInfo(Activity activity) { return GC.GetTotalMemory(false).ToString(); }

		public static string getOutputPath() { return null; }
		public static void setGallery(Activity activity, string fileName) { }
		public static void clearCache(Activity activity) { }
		public static string getCurrentStatus() { return "0.0.0"; }
		public static void startDownload(Activity activity) { }
		public static string getContents(string fileName) { return null; }
		public static string getAllFiles() { return ""; }
	}
}
