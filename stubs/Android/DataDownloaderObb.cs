// Stand-in for the game's Java DataDownloader, expansion file (OBB) part. The expansion file is
// Settings.ObbPath (a zip; a blank one ships beside the program); it is unpacked into the folder
// "<PrefsPath>.obb", which belongs to the device's storage like the PlayerPrefs file.
using System.IO;
using System.IO.Compression;
using UnityEngine;

namespace Stubs.Android
{
	public static partial class DataDownloader
	{
		/// <summary>Folder the expansion file is unpacked into.</summary>
		static string ObbFolder { get { return Settings.PrefsPath + ".obb"; } }

		/// <summary>True when the expansion file is on the device; the package path is not needed.</summary>
		public static bool isDownloadedObb(Activity activity, string dataPath)
		{
			return File.Exists(Settings.ObbPath);
		}

		/// <summary>True when the unpacked folder holds every file of the expansion file.</summary>
		public static bool isExtractedObb(Activity activity)
		{
			if (!Directory.Exists(ObbFolder))
				return false;
			using (ZipArchive zip = ZipFile.OpenRead(Settings.ObbPath))
			{
				foreach (ZipArchiveEntry entry in zip.Entries)
				{
					string path = Path.Combine(ObbFolder, entry.FullName);
					if (entry.Name.Length > 0 ? !File.Exists(path) : !Directory.Exists(path))
						return false;
				}
			}
			return true;
		}

		/// <summary>Unpacks the expansion file; false when it cannot be read or written. The package
		/// folder and file name the game passes are not needed.</summary>
		public static bool unzipObb(Activity activity, string folder, string file)
		{
			try
			{
				ZipFile.ExtractToDirectory(Settings.ObbPath, ObbFolder, true);
				return true;
			}
			catch (System.Exception e)
			{
				Debug.Log("unzipObb failed: " + e.Message);
				return false;
			}
		}

		/// <summary>Would open the app's store page; logs it.</summary>
		public static void moveToGooglePlay(Activity activity)
		{
			Debug.Log("moveToGooglePlay: the app's store page opens");
		}
	}
}
