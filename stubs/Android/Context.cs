// Stand-in for an Android Context: the application, with its package manager and name.
namespace Stubs.Android
{
	public class Context
	{
		/// <summary>The name the stand-in application is installed under.</summary>
		public const string PackageName = "app";

		static readonly Context application = new Context();
		static readonly PackageManager packageManager = new PackageManager();

		public Context getApplicationContext()
		{
			return application;
		}

		public PackageManager getPackageManager()
		{
			return packageManager;
		}

		public string getPackageName()
		{
			return PackageName;
		}
	}
}
