// Stand-in for the game's Java DataDownloader, game data download part: the download brings the
// game server's master data files (Android/MasterData/*.json, shipped beside the program) into the
// cache at once. Status "state.total.current": "0.0.0" before any download, "2.n.n" once the
// files (n bytes) are in the cache, "4.0.0" when there is nothing to download.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Stubs.Android
{
	public static partial class DataDownloader
	{
		/// <summary>Downloaded files by name, in name order; null while the cache is empty.</summary>
		static SortedDictionary<string, string> files;
		static string status = "0.0.0";

		public static string getSwfFilePath(Activity activity) { return null; }

		/// <summary>Bytes held by the managed heap.</summary>
		public static string getHeapInfo(Activity activity) { return GC.GetTotalMemory(false).ToString(); }

		/// <summary>Folder that saved pictures go to: "Gallery" under the working folder, made when
		/// missing, ending with a separator.</summary>
		public static string getOutputPath()
		{
			string folder = Path.Combine(Directory.GetCurrentDirectory(), "Gallery");
			Directory.CreateDirectory(folder);
			return folder + Path.DirectorySeparatorChar;
		}

		/// <summary>Registers a saved picture with the gallery; nothing to show, so it is logged.</summary>
		public static void setGallery(Activity activity, string fileName) { UnityEngine.Debug.Log("setGallery: " + fileName); }

		public static void clearCache(Activity activity)
		{
			files = null;
			status = "0.0.0";
		}

		public static string getCurrentStatus() { return status; }

		public static void startDownload(Activity activity)
		{
			string folder = Path.Combine(AppContext.BaseDirectory, "Android", "MasterData");
			if (!Directory.Exists(folder) || Directory.GetFiles(folder, "*.json").Length == 0)
			{
				files = null;
				status = "4.0.0";
				return;
			}
			files = new SortedDictionary<string, string>(StringComparer.Ordinal);
			int bytes = 0;
			foreach (string path in Directory.GetFiles(folder, "*.json"))
			{
				string text = File.ReadAllText(path, Encoding.UTF8);
				files[Path.GetFileName(path)] = text;
				bytes += Encoding.UTF8.GetByteCount(text);
			}
			status = "2." + bytes + "." + bytes;
		}

		public static string getContents(string fileName)
		{
			string text;
			return files != null && files.TryGetValue(fileName, out text) ? text : null;
		}

		public static string getAllFiles() { return files == null ? "" : string.Join(",", files.Keys); }
	}
}
