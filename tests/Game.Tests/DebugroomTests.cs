using System.IO;
using UnityEngine;
using Xunit;
using YurushitoData;

namespace Game.Tests
{
	public class DebugroomTests
	{
		const string Row3 = "yurushitocapDialog/Camera/Grid/GameObject3";
		const string LifeRow = "lifeDialog/Camera/Grid/GameObject0";

		// Title stores the master data and the logo loads the items; then the room.
		static void StartAtDebugroom()
		{
			Stubs.Settings.PrefsPath = Path.GetTempFileName();
			Player.Session.Start();
			Engine.Run(3f);
			Engine.LoadNow(Engine.SceneIndex("Debugroom"));
			Engine.Run(1f);
		}

		static void Tap(string name) { Player.Session.Run("tap " + name, TextWriter.Null); }

		static int Count(string item) { return ItemDataRepositories.Instance.GetItemCount(item); }

		static float Alpha(string row, string button) { return GameObject.Find(row + "/" + button).GetComponent<UI2DSprite>().alpha; }

		[Fact]
		public void StarAddsOneAndTheHeaderShowsIt()
		{
			StartAtDebugroom();
			int stars = Count(ItemDataRepositories.STAR);
			Tap("StarButton");
			Assert.Equal(stars + 1, Count(ItemDataRepositories.STAR));
			Assert.Contains("digit HeaderFooter/Header/Star1: " + (stars + 1), Commands.Show());
		}

		[Fact]
		public void CoinButtonAddsAThousandCoins()
		{
			StartAtDebugroom();
			int coins = Count(ItemDataRepositories.COIN);
			Tap("CoinButton");
			Assert.Equal(coins + 1000, Count(ItemDataRepositories.COIN));
		}

		[Fact]
		public void StagePadSetsTheStageProgress()
		{
			StartAtDebugroom();
			Tap("StageButton");
			Player.Session.Run("type 25", TextWriter.Null);
			Assert.Equal(25, TestGlobalData.Instance.StageID);
			Assert.Equal(25, TestGlobalData.Instance.MaxStageID);
			Assert.Equal(25, TestGlobalData.Instance.preStageID);
		}

		[Fact]
		public void EmptyStageEntryChangesNothing()
		{
			StartAtDebugroom();
			TestGlobalData.Instance.StageID = 7;
			Tap("StageButton");
			Player.Session.Run("type", TextWriter.Null);
			Assert.Equal(7, TestGlobalData.Instance.StageID);
			Assert.Equal(string.Empty, GameObject.Find("Debugroomman").GetComponent<Debugroomman>().text);
		}

		[Fact]
		public void CompanionThreeIsCapturedAndBack()
		{
			StartAtDebugroom();
			Tap("CaptureButton");
			Tap(Row3 + "/ButtonOn");
			Assert.Equal(YurushitoCapturedType.Captured, YurushitoRepositories.Instance.GetUserYurushitoPlayerDataList()[3].YurushitoCapturedType);
			Assert.Equal(1f, Alpha(Row3, "ButtonOn"));
			Tap(Row3 + "/ButtonOff");
			Assert.Equal(YurushitoCapturedType.Meeted, YurushitoRepositories.Instance.GetUserYurushitoPlayerDataList()[3].YurushitoCapturedType);
			Assert.Equal(0.5f, Alpha(Row3, "ButtonOn"));
		}

		[Fact]
		public void ReopenedCaptureListBindsEachButtonOnce()
		{
			StartAtDebugroom();
			Tap("CaptureButton");
			Tap("yurushitocapDialog/CloseButton");
			Tap("CaptureButton");
			Assert.Single(GameObject.Find(Row3 + "/ButtonOn").GetComponent<UIEventTrigger>().onClick);
		}

		[Fact]
		public void InfiniteLivesSwitchOn()
		{
			StartAtDebugroom();
			TestGlobalData.Instance.LifeFlag = 0;
			Tap("LifeButton");
			Assert.Equal(1f, Alpha(LifeRow, "ButtonOff"));
			Tap(LifeRow + "/ButtonOn");
			Assert.Equal(1, TestGlobalData.Instance.LifeFlag);
			Assert.Equal(1f, Alpha(LifeRow, "ButtonOn"));
			Tap(LifeRow + "/ButtonOff");
		}

		[Fact]
		public void MenuButtonGoesBackToMenu()
		{
			StartAtDebugroom();
			Tap("MenuButton");
			Engine.Run(1f);
			Assert.Equal("Menu", Application.loadedLevelName);
		}
	}
}
