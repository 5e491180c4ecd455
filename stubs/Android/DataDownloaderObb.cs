// Stand-in for the game's Java DataDownloader, expansion file (OBB) part: a device where nothing
// has been downloaded yet.
namespace Stubs.Android
{
	public static partial class DataDownloader
	{
		public static bool isDownloadedObb(Activity activity, string dataPath) { return false; }
		public static bool isExtractedObb(Activity activity) { return false; }
		public static bool unzipObb(Activity activity, string folder, string file) { return false; }
		public static void moveToGooglePlay(Activity activity) { }
	}
}
