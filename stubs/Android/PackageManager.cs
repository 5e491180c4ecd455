// Stand-in for Android's PackageManager: tells the installed version, taken from Settings.AppVersion.
namespace Stubs.Android
{
	public class PackageManager
	{
		public const int GET_ACTIVITIES = 1;

		public PackageInfo getPackageInfo(string packageName, int flags)
		{
			return new PackageInfo(packageName, Settings.AppVersion);
		}
	}
}
