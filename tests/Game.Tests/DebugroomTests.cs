/*
 * Exercises the Debugroom scene, reached through the Menu's debug button on a device past the
 * tutorial. The tests cover the star and coin buttons, the stage pad, the capture toggle for one
 * companion, and the button back to Menu. Each test starts a new device through StartAtDebugroom.
 * It then checks item counts, the stage progress in TestGlobalData, a companion's captured type or
 * the loaded scene.
 */
using System.IO;
using UnityEngine;
using Xunit;
using YurushitoData;

namespace Game.Tests
{
	public class DebugroomTests
	{
		/// <summary>
		/// This is the capture dialog's grid row for companion 3. Its ButtonOn and ButtonOff
		/// children are tapped, and ButtonOn's alpha shows which state is active.
		/// </summary>
		const string Row3 = "yurushitocapDialog/Camera/Grid/GameObject3";

		// A device past the tutorial: Title, the Map, the footer's Menu and its debug button.
		static void StartAtDebugroom()
		{
			Commands.LaunchPastTutorial();
			foreach (string command in new[] { "touch", "tap HeaderFooter/Footer/Menu", "tap DebugButton" })
				Commands.Run(command);
			Assert.Equal("Debugroom", Application.loadedLevelName);
		}

		static void Tap(string name) { Player.Session.Run("tap " + name, TextWriter.Null); }

		static int Count(string item) { return ItemDataRepositories.Instance.GetItemCount(item); }

		static float Alpha(string row, string button) { return GameObject.Find(row + "/" + button).GetComponent<UI2DSprite>().alpha; }

		[Fact]
		public void StarAddsOneAndTheHeaderShowsItAndCoinAddsAThousand()
		{
			StartAtDebugroom();
			int stars = Count(ItemDataRepositories.STAR), coins = Count(ItemDataRepositories.COIN);
			Tap("StarButton");
			Tap("CoinButton");
			Assert.Equal(stars + 1, Count(ItemDataRepositories.STAR));
			// The header's star digit is read from Commands.Show, so the new count is checked on
			// screen as well as in the repository.
			Assert.Contains("digit HeaderFooter/Header/Star1: " + (stars + 1), Commands.Show());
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
			Tap("StageButton");
			// A first entry of 7 is needed so that the empty entry that follows has a value it
			// must leave in place.
			Player.Session.Run("type 7", TextWriter.Null);
			Tap("StageButton");
			Player.Session.Run("type", TextWriter.Null);
			Assert.Equal(7, TestGlobalData.Instance.StageID);
		}

		[Fact]
		public void CompanionThreeIsCapturedAndBack()
		{
			StartAtDebugroom();
			Tap("CaptureButton");
			Tap(Row3 + "/ButtonOn");
			Assert.Equal(YurushitoCapturedType.Captured, YurushitoRepositories.Instance.GetUserYurushitoPlayerDataList()[3].YurushitoCapturedType);
			// After the capture ButtonOn shows at full alpha. After ButtonOff the type falls back
			// to Meeted and the same button drops to 0.5.
			Assert.Equal(1f, Alpha(Row3, "ButtonOn"));
			Tap(Row3 + "/ButtonOff");
			Assert.Equal(YurushitoCapturedType.Meeted, YurushitoRepositories.Instance.GetUserYurushitoPlayerDataList()[3].YurushitoCapturedType);
			Assert.Equal(0.5f, Alpha(Row3, "ButtonOn"));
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
