// Stand-in for the game's Java PostDataDownloader (gift posts, banner images, clipboard copy): the
// download brings the post list (Android/PostData.json, shipped beside the program, a JSON array
// of posts) at once. Status "state.0.0": -1 none, 2 downloaded, 4 nothing to download. Copied
// text is kept in Clipboard.
using System;
using System.IO;
using System.Text;

namespace Stubs.Android
{
	public static class PostDataDownloader
	{
		static int state = -1;
		static string contents;

		public static string Clipboard { get; private set; }

		public static void startDownload(Activity activity)
		{
			string path = Path.Combine(AppContext.BaseDirectory, "Android", "PostData.json");
			contents = File.Exists(path) ? File.ReadAllText(path, Encoding.UTF8) : null;
			state = contents != null ? 2 : 4;
		}

		public static void startDownloadImage(Activity activity, string id) { }
		public static void startDownloadJson(Activity activity, string id) { }
		public static string getJsonContents() { return contents; }
		public static string getCurrentStatus() { return state + ".0.0"; }
		public static string getFilename(string id) { return null; }

		public static void copyText(Activity activity, string text)
		{
			Clipboard = text;
		}
	}
}
