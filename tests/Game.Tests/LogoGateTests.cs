/*
 * Tests of the logo scene: each test changes the stub settings, and RunLogo gives a new prefs
 * file, starts the player session and runs 10 seconds. Each test then reads the loaded scene and
 * the alert text. The five settings are captured by the field initializers when each test's
 * instance is built, and Dispose writes them back.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The logo scene's gates: expansion file, maintenance and version, with the game server and
	// the Android stand-ins set up for each case; the settings are put back after each test.
	public class LogoGateTests : IDisposable
	{
		readonly string serverVersion = Stubs.Settings.ServerVersion;
		readonly string appVersion = Stubs.Settings.AppVersion;
		readonly bool maintenance = Stubs.Settings.Maintenance;
		readonly string maintenanceUserIds = Stubs.Settings.MaintenanceUserIds;
		readonly string obbPath = Stubs.Settings.ObbPath;

		public void Dispose()
		{
			Stubs.Settings.ServerVersion = serverVersion;
			Stubs.Settings.AppVersion = appVersion;
			Stubs.Settings.Maintenance = maintenance;
			Stubs.Settings.MaintenanceUserIds = maintenanceUserIds;
			Stubs.Settings.ObbPath = obbPath;
		}

		static void RunLogo()
		{
			// A fresh prefs file, so nothing saved by an earlier run affects the gates.
			Stubs.Settings.PrefsPath = Path.GetTempFileName();
			Player.Session.Start();
			Engine.Run(10f);
		}

		static string AlertText()
		{
			GameObject label = GameObject.Find("AlertLabel");
			// Null when no alert is showing.
			return label == null ? null : label.GetComponent<UILabel>().text;
		}

		[Fact]
		public void NewerServerVersionStopsAtTheLogoWithTheUpdateAlert()
		{
			Stubs.Settings.ServerVersion = "2.0";
			RunLogo();
			Assert.Equal("Logo", Application.loadedLevelName);
			Assert.Equal("アプリを更新\nしてください。", AlertText());

			// Versions count part by part: 1.10 is newer than 1.9, and three parts are read too.
			Stubs.Settings.AppVersion = "1.9";
			Stubs.Settings.ServerVersion = "1.10";
			RunLogo();
			Assert.Equal("アプリを更新\nしてください。", AlertText());
			// With three parts, the last one decides: 1.2.1 is newer than 1.2.0.
			Stubs.Settings.AppVersion = "1.2.0";
			Stubs.Settings.ServerVersion = "1.2.1";
			RunLogo();
			Assert.Equal("アプリを更新\nしてください。", AlertText());
		}

		[Fact]
		public void EmptyVersionAnswerLetsThePlayerThrough()
		{
			// An empty version answer is not read as newer, so the run reaches the Title.
			Stubs.Settings.ServerVersion = "";
			RunLogo();
			Assert.Equal("Title", Application.loadedLevelName);
		}

		[Fact]
		public void MaintenanceStopsAnUnlistedUserAtTheLogo()
		{
			Stubs.Settings.Maintenance = true;
			Stubs.Settings.MaintenanceUserIds = "ABC123456789";
			RunLogo();
			Assert.Equal("Logo", Application.loadedLevelName);
			Assert.Equal("メンテナンス中です。", AlertText());
		}

		[Fact]
		public void MaintenanceWithNoListStopsEveryUser()
		{
			Stubs.Settings.Maintenance = true;
			Stubs.Settings.MaintenanceUserIds = "";
			RunLogo();
			Assert.Equal("メンテナンス中です。", AlertText());
		}

		[Fact]
		public void MissingExpansionFileStopsBeforeTheServerChecks()
		{
			Stubs.Settings.ObbPath = Path.Combine(Path.GetTempPath(), "no-such-dir", "main.obb");
			// A newer server version would stop at the update alert, so seeing the expansion-file
			// alert instead shows that check comes first.
			Stubs.Settings.ServerVersion = "2.0";
			RunLogo();
			Assert.Equal("Logo", Application.loadedLevelName);
			Assert.Equal("再ダウンロードしてください。", AlertText());
			// The maintenance check, which leads to the version check, was never started.
			Assert.Equal(MaintenanceRepositories.CurrentStatus.IN_CONNECTING,
				GameObject.Find("LogoManager").GetComponent<MaintenanceRepositories>().GetStatus());
		}

		[Fact]
		public void CatalogueUnitPricesReachTheItemPrices()
		{
			ItemDataRepositories.Instance.SetPrice(ItemDataRepositories.ADD_TURN, "100");
			RunLogo();
			// 100 was set before the run and 120 is read after it, so the logo run replaced the
			// price.
			Assert.Equal(120, ItemDataRepositories.Instance.GetItemPrice(ItemDataRepositories.ADD_TURN));
		}
	}
}
