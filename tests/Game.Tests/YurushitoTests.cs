using System;
using System.Collections.Generic;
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
		readonly string address;
		readonly List<string> log = new List<string>();

		public YurushitoTests()
		{
			Stubs.GameServer.Start();
			address = Stubs.Settings.ServerAddress;
		}

		public void Dispose()
		{
			Stubs.Settings.ServerAddress = address;
		}

		static YurushitoRepositories Companions { get { return Singleton<YurushitoRepositories>.Instance; } }

		static int Stars { get { return Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.STAR); } }

		// A launch to the title (the master data stored), a fresh user list (companion 0 the lead),
		// what the test sets up, then the Yurushito scene.
		void Open(int stars, Action setUp = null)
		{
			Stubs.Settings.PrefsPath = Path.GetTempFileName();
			Player.Session.Start();
			Engine.Run(3f);
			TutorialController.mymode = TutorialController.Tutorialmode.TUTORIAL_END;
			Companions.CheckAllData();
			Singleton<ItemDataRepositories>.Instance.AddItems(ItemDataRepositories.STAR, stars, true);
			if (setUp != null) setUp();
			Companions.SaveUserYurushitoPlayerDataList();
			Engine.LoadNow(Engine.SceneIndex("Yurushito"));
			Engine.Run(1f);
			Application.RegisterLogCallback((condition, stackTrace, type) => log.Add(condition));
		}

		static void Do(params string[] commands)
		{
			foreach (string command in commands) Player.Session.Run(command, TextWriter.Null);
		}

		static string Label(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }

		static YurushitoPlayerData Saved(int id)
		{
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
				digits += sprite[sprite.Length - 1];
			}
			return digits;
		}

		[Fact]
		public void RaiseSpendsSixStarsForAPowerLevelAndFewerStarsOnlyShowWhatIsMissing()
		{
			Open(5);
			Do("tap Raise", "wait 3", "tap PowerAddButton", "tap BringButton");
			Assert.Equal(0.5f, GameObject.Find("BringButton").GetComponent<UniBtn>().Myclip.alpha);
			Assert.Equal("00_star_red_kakera03", GameObject.Find("PowerWindow/EmptyStar0/Body/StarPiece6").GetComponent<UISprite>().spriteName);
			Assert.Equal(5, Stars);
			Assert.Equal(0, Saved(0).StarCountForPower);

			Singleton<ItemDataRepositories>.Instance.AddItem(ItemDataRepositories.STAR, true);
			Do("tap BringButton", "tap BringCancelButton", "wait 4");
			Assert.Equal(0, Stars);
			Assert.Equal("0", Label("Header/StarLabel"));
			Assert.Equal(1, Saved(0).StarCountForPower);
			Assert.Equal(120, Saved(0).Power);
			Assert.Equal("1", Label("UIRoot/Status/ShitoPowerLevel"));
			Assert.Equal("120", StatusPower());
		}

		[Fact]
		public void ChoosingACapturedCompanionMakesItTheSavedLeadOnScreen()
		{
			Open(0, () => Companions.CaptureYurushitoPlayerData(2));
			Do("tap Select", "wait 3", "tap ShitoCard3", "tap ChangeButton");
			Assert.True(Saved(0).IsSelected);
			Assert.NotNull(GameObject.Find("ChangeButton"));

			Do("tap ShitoCard2", "tap ChangeButton", "wait 6");
			Assert.True(Saved(2).IsSelected);
			Assert.False(Saved(0).IsSelected);
			Assert.Equal("ヒマワリ", Label("UIRoot/Status/ShitoName"));
			Assert.Equal("Yurushito/Yurushito02.swf", GameObject.FindGameObjectWithTag("Player").GetComponent<AddYurushitoScaleform>().SwfName);
			Assert.Contains("Scaleform: Yurushito02.M_Idling()", log);
			Assert.Equal(1f, GameObject.Find("PushManager/Farewell").GetComponent<UISprite>().alpha);
		}

		[Fact]
		public void FarewellRefundsTheStarLevelsAndCompanionZeroLeadsAgain()
		{
			Open(0, () =>
			{
				Companions.CaptureYurushitoPlayerData(2);
				YurushitoPlayerData two = Companions.GetUserYurushitoPlayerDataList()[2];
				two.StarCountForPower = 2;
				two.StarCountForCharge = 1;
				Companions.SetCurrentYurushitoPlayerData(two);
			});
			Do("tap Farewell");
			Assert.Equal("3", Label("FarewellDialog/Star_Math"));
			Do("tap FarewellButton", "wait 2");
			Assert.Equal(YurushitoCapturedType.Meeted, Saved(2).YurushitoCapturedType);
			Assert.Equal(0, Saved(2).StarCountForPower + Saved(2).StarCountForCharge);
			Assert.Equal(3, Stars);
			Assert.True(Saved(0).IsSelected);
			Assert.Equal("ツボミ", Label("UIRoot/Status/ShitoName"));

			// The farewell window no longer leaves the other windows locked.
			Do("tap Raise", "wait 3");
			Assert.NotNull(GameObject.Find("BringDialog"));
		}

		[Fact]
		public void WallpaperIsSavedFromTheServerAndAFailureLeavesTheButtonWorking()
		{
			string saved = Path.Combine(Directory.GetCurrentDirectory(), "Gallery", "002y_2s.png");
			if (File.Exists(saved)) File.Delete(saved);
			Open(0);
			Do("tap PictureButton", "wait 2", "tap Wallpaper5");
			Assert.Equal("かなえられた希望", Label("Preview/Language"));
			Do("tap DownloadButton", "tap YesButton", "wait 1");
			Assert.Equal("ダウンロードに成功しました!", Label("AlertLabel"));
			Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(saved)[..4]);
			Assert.Contains("setGallery: " + saved, log);
			Do("tap OkButton", "wait 1");

			TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
			closed.Start();
			Stubs.Settings.ServerAddress = "http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port;
			closed.Stop();
			Do("tap DownloadButton", "tap YesButton", "wait 1");
			Assert.Equal("通信に失敗しました。", Label("AlertLabel"));
			Do("tap OkButton", "wait 1", "tap DownloadButton");
			Assert.Equal("この写真をダウンロードしますか？", Label("AlertLabel"));
			Assert.False(File.Exists(Path.Combine(Directory.GetCurrentDirectory(), "Gallery", "002y_2s_1.png")));
			File.Delete(saved);
		}

		[Fact]
		public void RenameTakesTheTypedTextAndSavesIt()
		{
			Open(0);
			Do("tap NameButton", "type はな");
			Assert.Equal("はな", Label("UIRoot/Status/ShitoName"));
			Assert.Equal("はな", Saved(0).YurushitoName);
		}
	}
}
