// Stand-in for the game's Java PostDataDownloader (news posts, banner images, clipboard copy):
// nothing downloaded; status "-1.0.0" (none). Copied text is kept in Clipboard.
namespace Stubs.Android
{
	public static class PostDataDownloader
	{
		public static string Clipboard { get; private set; }

		public static void startDownload(Activity activity) { }
		public static void startDownloadImage(Activity activity, string id) { }
		public static void startDownloadJson(Activity activity, string id) { }
		public static string getJsonContents() { return null; }
		public static string getCurrentStatus() { return "-1.0.0"; }
		public static string getFilename(string id) { return null; }

		public static void copyText(Activity activity, string text)
		{
			Clipboard = text;
		}
	}
}
