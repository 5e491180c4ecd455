// Stand-in for the game's Java ShopItemDataDownloader: nothing downloaded; status "-1.0.0" (none).
namespace Stubs.Android
{
	public static class ShopItemDataDownloader
	{
		public static void startDownload(Activity activity) { }
		public static string getCurrentStatus() { return "-1.0.0"; }
		public static string getContents() { return null; }
		public static void clearCache(Activity activity) { }
	}
}
