// Stand-in for the game's Java ShowWebActivity (native web view): no page is shown; the URL it
// was asked to show is logged.
using UnityEngine;

namespace Stubs.Android
{
	public static class ShowWebActivity
	{
		public static bool isShowWebActivity() { return false; }
		public static void showWebActivity(Activity activity, string url) { Debug.Log("ShowWebActivity: " + url); }
	}
}
