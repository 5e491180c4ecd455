// Stand-in for the game's Java ShopItemDataDownloader: fetches the shop catalogue from the game
// server (/shop/items.json at Settings.ServerAddress) and keeps it until clearCache. The download
// runs to its end inside startDownload. Status "state.0.0": -1 none, 2 downloaded, 3 a catalogue
// kept from an earlier download, 4 the download failed.
using System;
using System.Net.Http;
using UnityEngine;

namespace Stubs.Android
{
	public static class ShopItemDataDownloader
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		static int state = -1;
		static string contents;

		public static void startDownload(Activity activity)
		{
			if (contents != null)
			{
				state = 3;
				return;
			}
			try
			{
				using (HttpResponseMessage response = client.GetAsync(Settings.ServerAddress.TrimEnd('/') + "/shop/items.json").Result)
				{
					response.EnsureSuccessStatusCode();
					contents = response.Content.ReadAsStringAsync().Result;
				}
				state = 2;
			}
			catch (Exception e)
			{
				Debug.Log("ShopItemDataDownloader: download failed: " + e.Message);
				state = 4;
			}
		}

		public static string getCurrentStatus() { return state + ".0.0"; }
		public static string getContents() { return contents; }

		public static void clearCache(Activity activity)
		{
			contents = null;
			state = -1;
		}
	}
}
