// The game server stand-in's app routes: the version and maintenance texts the logo scene checks,
// answered from Settings at each request, and the shop catalogue (Server/shop_items.json beside
// the program) that the Android ShopItemDataDownloader fetches.
using System;
using System.IO;

namespace Stubs
{
	public static class AppRoutes
	{
		public static void Register()
		{
			// The newest version, e.g. "1.2"; the app's own unless set.
			GameServer.Routes["/version.txt"] = request => GameServer.Response.Text(Settings.ServerVersion ?? Settings.AppVersion);

			// "0", or "1" followed by the user IDs let in, e.g. "1,ABC123456789".
			GameServer.Routes["/maintenance.txt"] = request => GameServer.Response.Text(Settings.Maintenance
				? (Settings.MaintenanceUserIds.Length > 0 ? "1," + Settings.MaintenanceUserIds : "1")
				: "0");

			GameServer.Routes["/shop/items.json"] = request => new GameServer.Response(200, "application/json; charset=utf-8",
				File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Server", "shop_items.json")));
		}
	}
}
