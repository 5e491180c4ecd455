// Stand-in for Android's PackageInfo: the name and version of an installed package.
namespace Stubs.Android
{
	public class PackageInfo
	{
		public readonly string packageName;
		public readonly string versionName;

		public PackageInfo(string packageName, string versionName)
		{
			this.packageName = packageName;
			this.versionName = versionName;
		}
	}
}
