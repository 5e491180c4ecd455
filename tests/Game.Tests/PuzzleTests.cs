using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

using static Game.Tests.Commands;

namespace Game.Tests
{
	public class PuzzleTests
	{
		readonly List<string> log = new List<string>();

		// A device past the tutorial at the title, with the game's log collected.
		void Launch()
		{
			LaunchPastTutorial();
			Application.RegisterLogCallback((condition, stackTrace, type) => log.Add(condition));
		}

		// Rewrites stage 2 of the stored stage table, as the downloaded master data would be: the
		// first text from there on that matches from.
		static void EditStage2(string from, string to)
		{
			string key = "__StageSelectRepositories__StageData__1";
			string stages = PlayerPrefs.GetString(key);
			string stage2 = "{ \"StageID\": 2, \"StageBackgroundSpriteIDList\": [\"1\", \"2\"], ";
			int at = stages.IndexOf(from, stages.IndexOf(stage2));
			Assert.True(at > 0);
			Singleton<StageSelectRepositories>.Instance.SetStageData(stages.Substring(0, at) + to + stages.Substring(at + from.Length), 1);
		}

		// Moon in (0,0), (1,0) and (2,1): dragging (2,1) down makes a line of three in row 0.
		internal static void SetLineOfThree()
		{
			SetBoard((0, 0, StageData.PieceAttribute.Moon), (1, 0, StageData.PieceAttribute.Moon), (2, 1, StageData.PieceAttribute.Moon));
		}

		[Fact]
		public void Stage1IsClearedByLinesAndTheLeftoverMovesTurnIntoBeamsBeforeTheStars()
		{
			Launch();
			int stars = Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.STAR);
			MapAt(0);
			Run("tap 1");
			Run("tap stage_dialog_start");
			Run("wait 3");
			Assert.Contains("label TopicDialog(Clone)/Topic/TopicText: 20\\nMoveLimit", Show());
			Run("tap TopicDialog(Clone)");
			Assert.Contains("centred Pazzle Root/Counter/CounterPanel/Grid: 20_Parent", Show());

			SetLineOfThree();
			Run(Drag(2, 1, 2, 0));
			Run("wait 2");
			Assert.Contains("消去: 1ライン 3個 連鎖1 スコア300", log);
			Assert.Contains("残りムーブ: 19", log);
			string screen = Show();
			Assert.Contains("centred Pazzle Root/Counter/CounterPanel/Grid: 19_Parent", screen);
			Assert.Contains("label Pazzle Root/ScoreCount: ", screen);
			Assert.Contains("fill Pazzle Root/BattleManager/Camera/HitPointBar/HitPoint: ", screen);
			Assert.Contains(log, l => l.StartsWith("敵HP: "));

			// The stage 1 tutorial explains the hit; then the second line beats the enemy.
			Run("tap OkButton");
			SetLineOfThree();
			Run(Drag(2, 1, 2, 0));
			Run("wait 3");
			Assert.Contains("撃破: ステージクリア", log);

			// After the tutorial's note on the turn bonus, the clear cut-in; the leftover moves
			// become beam pieces that go off before the clear result shows the stars.
			Run("tap OkButton");
			Run("wait 20");
			int cutIn = log.IndexOf("Scaleform: Dialogs.AD_Telop_UP()");
			Assert.True(cutIn > 0);
			Assert.Contains(log.Skip(cutIn), l => l.StartsWith("消去: 0ライン"));
			Assert.Contains("Scaleform: Result.IntoStar(1)", log);
			Assert.DoesNotContain(log, l => l.Contains("Exception"));
			bool[] cleared = Singleton<TestGlobalData>.Instance.IsQuestClear["1"];
			Assert.True(cleared[0]);
			Assert.Equal(stars + cleared.Count(c => c), Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.STAR));
		}

		[Fact]
		public void TimeLimitStageCountsDownOnTheGameClockTakesTheAddTimeItemAndEndsAtZero()
		{
			Launch();
			ItemDataRepositories.Instance.SetItemCount(ItemDataRepositories.ADD_TIME, 1);
			PlayStage(3);
			Run("wait 3");
			Assert.Contains("centred Pazzle Root/Counter/CounterPanel/Grid: 57_Parent", Show());

			// The item dialog pauses the clock; the time item adds ten seconds.
			Run("tap Pazzle Root/ItemList/Item0");
			Run("tap EnterButton");
			Run("wait 1");
			Assert.Contains("centred Pazzle Root/Counter/CounterPanel/Grid: 66_Parent", Show());
			Assert.Equal(0, ItemDataRepositories.Instance.GetItemCount(ItemDataRepositories.ADD_TIME));
			Assert.DoesNotContain("Scaleform: Dialogs.TimeUp()", log);
			Run("wait 66");
			Assert.Contains("centred Pazzle Root/Counter/CounterPanel/Grid: 0_Parent", Show());
			Run("wait 3");
			Assert.Contains("Scaleform: Dialogs.TimeUp()", log);
			Assert.Contains("Flash Root/Camera/DialogBack/Back", Show());
		}

		[Fact]
		public void DragWithoutLineSwapsBackFreeAndRunningOutOfMovesShowsFailure()
		{
			Launch();
			EditStage2("\"StageType\": 1, \"StageParameter\": 20, \"EnemyID\": 1", "\"StageType\": 1, \"StageParameter\": 1, \"EnemyID\": 2");
			PlayStage(2);

			SetLineOfThree();
			Run(Drag(4, 4, 5, 4));
			Run("wait 1");
			Assert.Contains("ラインなし: 元に戻す", log);
			string screen = Show();
			Assert.Contains("centred Pazzle Root/Counter/CounterPanel/Grid: 1_Parent", screen);
			Assert.Contains("label Pazzle Root/ScoreCount: 0", screen);
			Assert.DoesNotContain("Flash Root/Camera/DialogBack/Back", screen);

			SetLineOfThree();
			Run(Drag(2, 1, 2, 0));
			Run("wait 4");
			Assert.Contains("残りムーブ: 0", log);
			Assert.Contains("Scaleform: Dialogs.TurnEnd()", log);
			Assert.Contains("Flash Root/Camera/DialogBack/Back", Show());
			Assert.DoesNotContain("撃破: ステージクリア", log);
		}
	
		[Fact]
		public void LineOfFourLeavesABeamPieceThatClearsItsRowAndColumnInALine()
		{
			Launch();
			PlayStage(2);

			// Charge pieces deal no damage, so the enemy is still there for the beam.
			SetBoard((0, 0, StageData.PieceAttribute.Charge), (1, 0, StageData.PieceAttribute.Charge), (3, 0, StageData.PieceAttribute.Charge), (2, 1, StageData.PieceAttribute.Charge));
			Run(Drag(2, 1, 2, 0));
			Run("wait 2");
			Assert.Contains("消去: 1ライン 4個 連鎖1 スコア400", log);
			Assert.Contains("Pazzle Root/Origin/Charge_Beam@200,345", Show());

			SetBoard((0, 1, StageData.PieceAttribute.Charge), (1, 1, StageData.PieceAttribute.Charge));
			Run(Drag(2, 0, 2, 1));
			Run("wait 2");
			Assert.Contains("消去: 1ライン 15個 連鎖1 スコア1900", log);
			Assert.DoesNotContain("Charge_Beam", Show());
		}

		[Fact]
		public void GlassBrokenByALineCountsTowardsTheSubQuestOnItsGauge()
		{
			LaunchPastTutorial();
			PlayStage(4);
			Assert.Contains("fill Pazzle Root/QuestGauges/QuestGaugesAnchor/Gauge2: 0.00", Show());

			// Stage 4's second quest is four glass cells broken; row 1 holds glass in columns 2 to 5.
			SetBoard((2, 1, StageData.PieceAttribute.Moon), (3, 1, StageData.PieceAttribute.Moon), (4, 2, StageData.PieceAttribute.Moon));
			Run(Drag(4, 2, 4, 1));
			Run("wait 2");
			Assert.Contains("fill Pazzle Root/QuestGauges/QuestGaugesAnchor/Gauge2: 0.75", Show());
		}

		[Fact]
		public void ErosionPutOnANormalCellIsBrokenByALineBesideIt()
		{
			Launch();
			// Cell 9, above the line that SetLineOfThree makes, is normal with erosion over it.
			string rows = "\"FieldList\": [\n    [2], [2], [2], [2], [2], [2], [2], [2],\n    [2], ";
			EditStage2(rows + "[2]", rows + "[2, 1, 6, 1]");
			PlayStage(2);
			Assert.Contains("movie Pazzle Root/Origin/9_34/Erosion(Clone)", Show());

			SetLineOfThree();
			Run(Drag(2, 1, 2, 0));
			Run("wait 2");
			Assert.DoesNotContain("Erosion(Clone)", Show());
			Assert.DoesNotContain(log, l => l.StartsWith("侵食: "));
		}

		[Fact]
		public void BoardWithoutMovesIsShuffledAndPlayGoesOn()
		{
			Launch();
			PlayStage(2);

			SetBoard();
			Run(Drag(0, 0, 1, 0));
			Run("wait 2");
			Assert.Contains("消せる組がないのでシャッフル", log);

			SetLineOfThree();
			Run(Drag(2, 1, 2, 0));
			Assert.Contains("消去: 1ライン 3個 連鎖1 スコア300", log);
		}
	}
}
