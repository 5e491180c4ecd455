// Stand-in for the Android UnityPlayer class: holds the current activity.
namespace Stubs.Android
{
	public static class UnityPlayer
	{
		public static readonly Activity currentActivity = new Activity();
	}
}
