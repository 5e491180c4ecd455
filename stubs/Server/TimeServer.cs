// Stand-in for the time server that src/NTPClient.cs asks: GET /api/index.php?mode=CheckDate
// answers this machine's local time plus Settings.TimeOffsetSeconds as "yyyyMMddHHmmss".
// Other modes of /api/index.php go to the route that was there before, or answer 404.
using System;
using System.Globalization;

namespace Stubs
{
	public static class TimeServer
	{
		public static void Register()
		{
			Func<GameServer.Request, GameServer.Response> other;
			GameServer.Routes.TryGetValue("/api/index.php", out other);
			GameServer.Routes["/api/index.php"] = request =>
			{
				if (request.Method == "GET" && Array.IndexOf(request.Query.Split('&'), "mode=CheckDate") >= 0)
					return GameServer.Response.Text(Now().ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture));
				return other != null ? other(request) : GameServer.Response.Text("Not Found", 404);
			};
		}

		/// <summary>The server's time: the local clock moved by the offset setting.</summary>
		public static DateTime Now()
		{
			return DateTime.Now.AddSeconds(Settings.TimeOffsetSeconds);
		}
	}
}
