/*
 * Covers the companion scene: raising levels with stars, picking a lead, farewell refunds,
 * wallpaper download and renaming. The constructor starts the stub game server and records its
 * address, and Dispose puts that address back, because one test points the client at a port nobody
 * listens on. Open sets up each test through the Debug room, then hooks a callback that records
 * every log message regardless of type. Saved reads companion state back from the JSON stored in
 * PlayerPrefs, so the asserts check what was persisted and not only what is on screen.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using LitJson;
using UnityEngine;
using Xunit;
using YurushitoData;

namespace Game.Tests
{
	public class YurushitoTests : IDisposable
	{
		/// <summary>
		/// This is restored in Dispose, so a changed ServerAddress does not outlast its test.
		/// </summary>
		readonly string address;
		readonly List<string> log = new List<string>();

		public YurushitoTests()
		{
			// xUnit builds a new instance for each test, so this runs before every test.
			Stubs.GameServer.Start();
			address = Stubs.Settings.ServerAddress;
		}

		public void Dispose()
		{
			Stubs.Settings.ServerAddress = address;
		}

		static int Stars { get { return Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.STAR); } }

		// A device past the tutorial, from the title to the Map, the Debug room's star button tapped
		// for each star and its capture list turned on for each companion given, then the
		// Yurushito scene from the footer.
		void Open(int stars, params int[] captured)
		{
			Commands.LaunchPastTutorial();
			Do("touch", "tap HeaderFooter/Footer/Menu", "tap DebugButton");
			for (int i = 0; i < stars; i++) Do("tap StarButton");
			// Each captured ID turns on that companion's row in the capture dialog, and the dialog
			// is closed again before the next one.
			foreach (int id in captured) Do("tap CaptureButton", "tap GameObject" + id + "/ButtonOn", "tap yurushitocapDialog/CloseButton");
			Do("tap HeaderFooter/Footer/Yurushito", "wait 3");
			// Every log type is kept here, so the asserts can search for plain messages such as
			// Scaleform calls.
			Application.RegisterLogCallback((condition, stackTrace, type) => log.Add(condition));
		}

		static void Do(params string[] commands)
		{
			foreach (string command in commands) Commands.Run(command);
		}

		static string Label(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }

		static YurushitoPlayerData Saved(int id)
		{
			// This reads the whole saved list under that PlayerPrefs key and picks the entry with
			// the given companion ID.
			return JsonMapper.ToObject<List<YurushitoPlayerData>>(PlayerPrefs.GetString("__YurushitoRepositories__UserData__")).Find(d => d.YurushitoID == id);
		}

		// The status view's power, read back from its digit sprites (the last character of each
		// sprite name is the digit).
		static string StatusPower()
		{
			string digits = "";
			foreach (Transform digit in GameObject.Find("UIRoot/Status/ShitoPower").transform)
			{
				string sprite = digit.GetComponent<UISprite>().spriteName;
				// For sprites ending in 1, 2 and 0, in child order, the result is "120".
				digits += sprite[sprite.Length - 1];
			}
			return digits;
		}

		[Fact]
		public void RaiseSpendsSixStarsALevelOnPowerAndChargeAndFewerStarsSpendNothing()
		{
			// Twelve stars cover two level-ups at six stars each: 12 − 6 leaves 6, then 6 − 6
			// leaves 0.
			Open(12);
			Do("tap Raise", "wait 3", "tap PowerAddButton", "tap BringButton", "wait 4");
			Assert.Equal(6, Stars);
			Assert.Equal("1", Label("PowerWindow/Power_LvMath"));
			Do("tap ChargeAddButton", "tap BringButton", "wait 4");
			Assert.Equal(0, Stars);
			Assert.Equal("1", Label("ChargeWindow/Charge_LvMath"));

			Do("tap PowerAddButton", "tap BringButton");
			// With no stars left, the confirm button is drawn at half alpha, and the cancel that
			// follows shows nothing was spent.
			Assert.Equal(0.5f, GameObject.Find("BringButton").GetComponent<UniBtn>().Myclip.alpha);
			Do("tap BringCancelButton", "wait 4");
			Assert.Equal("0", Label("Header/StarLabel"));
			Assert.Equal(1, Saved(0).StarCountForPower);
			Assert.Equal(1, Saved(0).StarCountForCharge);
			// Companion 0 ends with a power of 120, and the status view's digit sprites must show
			// the same number.
			Assert.Equal(120, Saved(0).Power);
			Assert.Equal("1", Label("UIRoot/Status/ShitoPowerLevel"));
			Assert.Equal("1", Label("UIRoot/Status/ShitoChargeLevel"));
			Assert.Equal("120", StatusPower());
		}

		[Fact]
		public void ChargeIsDrawnWithItsPointUnderACommaDecimalCulture()
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			// German formatting uses a comma as the decimal separator, which is how this culture
			// is made to reach the charge display.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				Open(0);
				Assert.Contains("digit UIRoot/Status/ShitoCharge/Number1: comma", Commands.Show());
				Do("tap Select", "wait 3");
			}
			finally
			{
				// The culture is put back even if the test fails, so other tests are not affected.
				CultureInfo.CurrentCulture = culture;
			}
			Assert.EndsWith("_comma", GameObject.Find("ShitoCard0/Charge_Math/Number1").GetComponent<UISprite>().spriteName);
			// The charge value must not have been parsed in a way that throws under the comma
			// culture.
			Assert.DoesNotContain(log, l => l.StartsWith("FormatException"));
		}

		[Fact]
		public void ChoosingACapturedCompanionMakesItTheSavedLeadOnScreen()
		{
			Open(0, 2);
			Do("tap Select", "wait 3");
			Assert.Equal("ヒマワリ", Label("ShitoCard2/Name_Label"));
			// Card 3 is not one of the captured companions given to Open, and the change leaves
			// companion 0 as the lead with the change button still shown.
			Do("tap ShitoCard3", "tap ChangeButton");
			Assert.True(Saved(0).IsSelected);
			Assert.NotNull(GameObject.Find("ChangeButton"));

			Do("tap ShitoCard2", "tap ChangeButton", "wait 6");
			Assert.True(Saved(2).IsSelected);
			Assert.False(Saved(0).IsSelected);
			Assert.Equal("ヒマワリ", Label("UIRoot/Status/ShitoName"));
			Assert.Equal("Yurushito/Yurushito02.swf", GameObject.FindGameObjectWithTag("Player").GetComponent<AddYurushitoScaleform>().SwfName);
			Assert.Contains("Scaleform: Yurushito02.M_Idling()", log);
			// Once a companion other than 0 leads, the farewell button is fully opaque.
			Assert.Equal(1f, GameObject.Find("PushManager/Farewell").GetComponent<UISprite>().alpha);
		}

		[Fact]
		public void FarewellRefundsTheStarLevelsAndCompanionZeroLeadsAgain()
		{
			Open(6, 2);
			Do("tap Select", "wait 3", "tap ShitoCard2", "tap ChangeButton", "wait 6");
			// The one power level is bought with all six of the stars given to Open.
			Do("tap Raise", "wait 3", "tap PowerAddButton", "tap BringButton", "wait 4", "tap BringCancelButton", "wait 4", "tap Farewell");
			Assert.Equal("1", Label("FarewellDialog/Star_Math"));
			Do("tap FarewellButton", "wait 2");
			Assert.Equal(YurushitoCapturedType.Meeted, Saved(2).YurushitoCapturedType);
			Assert.Equal(0, Saved(2).StarCountForPower + Saved(2).StarCountForCharge);
			// Starting from 6 stars, the level cost 6 and the farewell refunds the 1 shown in the
			// dialog.
			Assert.Equal(1, Stars);
			Assert.True(Saved(0).IsSelected);
			Assert.Equal("ツボミ", Label("UIRoot/Status/ShitoName"));

			// The farewell window no longer leaves the other windows locked.
			Do("tap Raise", "wait 3");
			Assert.NotNull(GameObject.Find("BringDialog"));
		}

		[Fact]
		public void WallpaperIsSavedFromTheServerAndAFailureLeavesTheButtonWorking()
		{
			// An old file is deleted first, so the download is saved under this exact name rather
			// than a numbered one.
			string saved = Path.Combine(Directory.GetCurrentDirectory(), "Gallery", "002y_2s.png");
			if (File.Exists(saved)) File.Delete(saved);
			Open(0);
			Do("tap PictureButton", "wait 2", "tap Wallpaper5");
			Assert.Equal("かなえられた希望", Label("Preview/Language"));
			Do("tap DownloadButton", "tap YesButton", "wait 1");
			Assert.Equal("ダウンロードに成功しました!", Label("AlertLabel"));
			// The first four bytes must match the start of the PNG file signature.
			Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(saved)[..4]);
			Assert.Contains("setGallery: " + saved, log);
			Do("tap OkButton", "wait 1");

			// Binding port 0 gets a free local port, and stopping the listener straight away
			// leaves nothing listening there, so the next request fails to connect.
			TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
			closed.Start();
			Stubs.Settings.ServerAddress = "http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port;
			closed.Stop();
			Do("tap DownloadButton", "tap YesButton", "wait 1");
			Assert.Equal("通信に失敗しました。", Label("AlertLabel"));
			Do("tap OkButton", "wait 1", "tap DownloadButton");
			// After the failure, the download button still opens the confirmation prompt.
			Assert.Equal("この写真をダウンロードしますか？", Label("AlertLabel"));
			// The failed attempt must not have written a second, numbered file.
			Assert.False(File.Exists(Path.Combine(Directory.GetCurrentDirectory(), "Gallery", "002y_2s_1.png")));
			File.Delete(saved);
		}

		[Fact]
		public void ANewNameIsKeptAfterLeavingAndAnEmptyNameKeepsTheOldOne()
		{
			Open(0);
			Do("tap NameButton", "type Hana");
			Assert.Equal("Hana", Label("UIRoot/Status/ShitoName"));
			Do("tap HeaderFooter/Footer/Map", "wait 3", "tap HeaderFooter/Footer/Yurushito", "wait 3");
			Assert.Equal("Hana", Label("UIRoot/Status/ShitoName"));
			// Typing an empty name must leave both the shown name and the saved name unchanged.
			Do("tap NameButton", "type ");
			Assert.Equal("Hana", Label("UIRoot/Status/ShitoName"));
			Assert.Equal("Hana", Saved(0).YurushitoName);
		}
	}
}
