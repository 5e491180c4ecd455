// Stand-in for the game's Java AdMob banner class: no banner is shown.
namespace Stubs.Android
{
	public static class AdMob
	{
		public static void startBanner(Activity activity) { }
		public static void stopBanner(Activity activity) { }
	}
}
