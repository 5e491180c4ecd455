// Stand-in for the game's Java AdMob banner class: no banner is drawn; it only records whether
// one is up.
namespace Stubs.Android
{
	public static class AdMob
	{
		public static bool bannerShown;

		public static void startBanner(Activity activity) { bannerShown = true; }
		public static void stopBanner(Activity activity) { bannerShown = false; }
	}
}
