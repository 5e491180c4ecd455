// Stand-in settings: where the stand-ins keep their state and which address they call.
// Each value comes from an environment variable of the same name (upper case, GAME_ prefix)
// or its default; tests set the properties directly.
using System;
using System.IO;

namespace Stubs
{
	public static class Settings
	{
		static string Env(string name, string fallback)
		{
			string v = Environment.GetEnvironmentVariable("GAME_" + name);
			return string.IsNullOrEmpty(v) ? fallback : v;
		}

		/// <summary>File that keeps PlayerPrefs.</summary>
		public static string PrefsPath = Env("PREFS", Path.Combine(Directory.GetCurrentDirectory(), "player.prefs"));

		/// <summary>Base address ("http://127.0.0.1:port") that every host named by the game is sent to.</summary>
		public static string ServerAddress = Env("SERVER", "");

		/// <summary>Version name the Android package reports (PackageInfo.versionName).</summary>
		public static string AppVersion = Env("APPVERSION", "1.0");

		/// <summary>Password that the bonus server expects in the `pw` field; by default the
		/// placeholder that the game sends.</summary>
		public static string BonusPassword = Env("BONUS_PASSWORD", "<API_PASSWORD>");

		/// <summary>Seconds added to this machine's clock by the time server (mode=CheckDate); may be negative.</summary>
		public static double TimeOffsetSeconds = double.Parse(Env("TIME_OFFSET", "0"), System.Globalization.CultureInfo.InvariantCulture);

		/// <summary>Version the game server's /version.txt answers; null answers AppVersion.</summary>
		public static string ServerVersion = Env("SERVERVERSION", null);

		/// <summary>Whether the game server's /maintenance.txt reports maintenance ("1" in GAME_MAINTENANCE).</summary>
		public static bool Maintenance = Env("MAINTENANCE", "0") == "1";

		/// <summary>User IDs let in during maintenance, comma separated ("" for none).</summary>
		public static string MaintenanceUserIds = Env("MAINTENANCE_USERS", "");

		/// <summary>Seed of the engine's Random on each fresh start; null seeds it from the clock.</summary>
		public static int? Seed = Env("SEED", null) is string seed ? int.Parse(seed) : null;

		/// <summary>File that keeps the bonus server's users, tokens, used codes, friend links and owed rewards.</summary>
		public static string BonusUsersPath = Env("BONUS_USERS", Path.Combine(Directory.GetCurrentDirectory(), "bonus_users.json"));

		/// <summary>The expansion file (OBB) the Android package finds; default the blank one shipped beside the program.</summary>
		public static string ObbPath = Env("OBB", Path.Combine(AppContext.BaseDirectory, "Android", "main.obb"));
	}
}
