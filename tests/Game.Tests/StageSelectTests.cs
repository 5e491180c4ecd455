/*
 * Enters the Map past the tutorial at a chosen progress and taps a stage node by its number to
 * open the stage dialog. The tests check the dialog's text, then start the stage and inspect what
 * is handed to the puzzle scene. Lives, the infinite-life flag and the tutorial stage live in
 * shared singletons or statics, so each test restores them, in a finally or in Dispose, for the
 * tests after it.
 */
using System.IO;
using UnityEngine;
using Xunit;

using static Game.Tests.Commands;

namespace Game.Tests
{
	/// <summary>
	/// xUnit calls Dispose after each test in this class, so the static reset runs even when a test
	/// fails.
	/// </summary>
	public class StageSelectTests : System.IDisposable
	{
		// A started stage leaves its tutorial stage set (a static), which other tests that enter
		// the puzzle directly do not expect.
		public void Dispose()
		{
			TutorialController.nowStage = TutorialController.TutorialStage.NONE;
		}

		// A device past the tutorial on the Map, at the progress the Debug room's stage pad sets.
		static void EnterMap(int maxStageID)
		{
			LaunchPastTutorial();
			MapAt(maxStageID);
			// Checking the scene here stops a failed setup from showing up later as a confusing
			// dialog assert.
			Assert.Equal("Map", Application.loadedLevelName);
		}

		[Fact]
		public void TappingStageOneShowsItsGoalAndStartLoadsPazzleForIt()
		{
			EnterMap(0);
			Player.Session.Run("tap 1", TextWriter.Null);
			string screen = Show();
			Assert.Contains("stage_dialog_stage: ステージ1", screen);
			Assert.Contains("stage_dialog_goal: 手数 20手", screen);
			Assert.Contains("stage_dialog_quest1: スコア1000点以上", screen);

			Player.Session.Run("tap stage_dialog_start", TextWriter.Null);
			Engine.Run(2f);
			Assert.Equal("Pazzle", Application.loadedLevelName);
			// The pass-parameter singleton is what carries the chosen stage, enemy and player data
			// into the puzzle scene.
			PazzleScenePassParameter pass = SingletonMonoBehaviour<PazzleScenePassParameter>.Instance;
			Assert.True(pass.IsDataSet);
			Assert.Equal(1, pass.StageInfomation.StageID);
			Assert.Equal(0, pass.BelongWorldClearFlag);
			Assert.Equal(1, pass.YurushitoEnemyData.ID);
			Assert.NotNull(pass.YurushitoPlayerData);
			// The stage ID is also stored in TestGlobalData alongside the pass parameter.
			Assert.Equal(1, Singleton<TestGlobalData>.Instance.StageID);
			Assert.Equal(TutorialController.TutorialStage.STAGE1, TutorialController.nowStage);
		}

		[Fact]
		public void BossStageShowsItsClearedQuestsAndLoadsPazzleBoss()
		{
			EnterMap(9);
			// Marks only the first of stage 10's three quests as cleared.
			Singleton<TestGlobalData>.Instance.SaveQuest(10, new[] { true, false, false });
			Player.Session.Run("tap 10", TextWriter.Null);
			string screen = Show();
			Assert.Contains("stage_dialog_quest1: スコア1000点以上 クリア済み", screen);
			// The newline right after the text shows this quest carries no cleared suffix.
			Assert.Contains("stage_dialog_quest2: スコア2000点以上\n", screen);

			Player.Session.Run("tap stage_dialog_start", TextWriter.Null);
			Engine.Run(2f);
			Assert.Equal("Pazzle_Boss", Application.loadedLevelName);
			Assert.Equal(2, SingletonMonoBehaviour<PazzleScenePassParameter>.Instance.YurushitoEnemyData.ID);
			Assert.Equal(TutorialController.TutorialStage.STAGE10, TutorialController.nowStage);
		}

		[Fact]
		public void WithoutALifeStartShowsTheNoLifeDialogAndStaysOnTheMap()
		{
			EnterMap(0);
			LifeRepositories lives = Singleton<LifeRepositories>.Instance;
			// All available lives are used up; the finally adds five back because the life
			// repository is shared with later tests.
			lives.ConsumeLifeCounts(lives.GetAvailableLifeCount());
			try
			{
				Player.Session.Run("tap 1", TextWriter.Null);
				Player.Session.Run("tap stage_dialog_start", TextWriter.Null);
				Engine.Run(2f);
				Assert.Equal("Map", Application.loadedLevelName);
				string screen = Commands.Show();
				Assert.Contains("movie UIRoot/NoLifeDialog", screen);
				// The start tap opens the no-life dialog in place of the stage dialog and does not
				// load the puzzle.
				Assert.DoesNotContain("StageDialog", screen);
			}
			finally
			{
				lives.NotifyAddLife(5);
			}
		}

		[Fact]
		public void WithInfiniteLivesOnAStageStartsWithoutALife()
		{
			LaunchPastTutorial();
			LifeRepositories lives = Singleton<LifeRepositories>.Instance;
			lives.ConsumeLifeCounts(lives.GetAvailableLifeCount());
			try
			{
				// In the Debug room, the life button's first entry turns the infinite-life flag on
				// before the Map and stage 1 are opened.
				foreach (string command in new[] { "touch", "tap HeaderFooter/Footer/Menu", "tap DebugButton", "tap LifeButton", "tap lifeDialog/Camera/Grid/GameObject0/ButtonOn",
					"tap MenuButton", "tap HeaderFooter/Footer/Map", "wait 2", "tap 1", "tap stage_dialog_start", "wait 3" })
					Run(command);
				Assert.Equal("Pazzle", Application.loadedLevelName);
			}
			finally
			{
				lives.NotifyAddLife(5);
				// The flag is cleared so the infinite-life state does not leak into other tests.
				Singleton<TestGlobalData>.Instance.LifeFlag = 0;
			}
		}

		[Fact]
		public void ReceivingAPresentGrantsItsItemsOnce()
		{
			EnterMap(0);
			// The counts are taken before receiving, so the asserts check only the amounts the
			// present adds.
			int stars = Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.STAR);
			int coins = Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.COIN);
			Player.Session.Run("tap PostButton", TextWriter.Null);
			Assert.Contains("post_1/post_present: star 6 coin 100", Show());

			Player.Session.Run("tap post_1/post_receive", TextWriter.Null);
			Assert.Equal(stars + 6, Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.STAR));
			Assert.Equal(coins + 100, Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.COIN));
			Assert.Null(GameObject.Find("post_1"));

			// A received present is not offered again.
			Player.Session.Run("tap post_dialog_close", TextWriter.Null);
			Assert.Null(GameObject.Find("PostDialog"));
			Player.Session.Run("tap PostButton", TextWriter.Null);
			// Reopening the post shows the received present is gone while the next one is still
			// listed.
			Assert.Null(GameObject.Find("post_1"));
			Assert.NotNull(GameObject.Find("post_2"));
		}
	}
}
