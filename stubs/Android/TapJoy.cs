// Stand-in for the game's Java TapJoy offer-wall class: no offer wall, nothing earned.
namespace Stubs.Android
{
	public static class TapJoy
	{
		public static void ClearAmount() { }
		public static void PrepareTapJoy(Activity activity, int adKind) { }
		public static bool ShowTapJoy() { return false; }
		public static bool IsShowing() { return false; }
		public static bool IsEarned() { return false; }
		public static int GetAmount() { return 0; }
		public static string GetEarnedName() { return null; }
	}
}
