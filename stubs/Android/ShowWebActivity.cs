// Stand-in for the game's Java ShowWebActivity (native web view): no page is ever shown.
namespace Stubs.Android
{
	public static class ShowWebActivity
	{
		public static bool isShowWebActivity() { return false; }
		public static void showWebActivity(Activity activity, string url) { }
	}
}
