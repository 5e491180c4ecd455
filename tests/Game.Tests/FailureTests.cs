using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

using static Game.Tests.Commands;

namespace Game.Tests
{
	public class FailureTests
	{
		// Stage 2 cut down to one move against a stronger enemy (2000 HP), with the given add-turn
		// stock and lives; the one move is made and the failure cut-in tapped, so the failure
		// dialog is open.
		static void Fail(int addTurns, int lives)
		{
			StartStage2("1, \"StageParameter\": 1, \"EnemyID\": 2,", ItemDataRepositories.ADD_TURN, addTurns, lives);
			MakeLine();
			Run("tap Flash Root/Camera/DialogBack/Back");
			Run("wait 1");
			Assert.NotNull(GameObject.Find("FailureDialog(Clone)"));
		}

		// Stage 2 with its type, moves or seconds and enemy replaced in the stored master data,
		// with the given stock and lives, played from the Map.
		static void StartStage2(string stage2, string item, int count, int lives)
		{
			LaunchPastTutorial();
			ItemDataRepositories.Instance.SetItemCount(item, count);
			LifeRepositories.Instance.ConsumeLifeCounts(LifeRepositories.Instance.GetAvailableLifeCount());
			LifeRepositories.Instance.NotifyAddLife(lives);

			string key = "__StageSelectRepositories__StageData__1";
			string from = "{ \"StageID\": 2, \"StageBackgroundSpriteIDList\": [\"1\", \"2\"], \"StageType\": 1, \"StageParameter\": 20, \"EnemyID\": 1,";
			Assert.Contains(from, PlayerPrefs.GetString(key));
			Singleton<StageSelectRepositories>.Instance.SetStageData(PlayerPrefs.GetString(key).Replace(from, from.Replace("1, \"StageParameter\": 20, \"EnemyID\": 1,", stage2)), 1);
			PlayStage(2);
		}

		// Moon in (0,0), (1,0) and (2,1), the rest in a pattern with no line of three; then (2,1)
		// is dragged down, which makes a line and spends a move.
		static void MakeLine()
		{
			StageData.PieceAttribute[] cycle = { StageData.PieceAttribute.Spring, StageData.PieceAttribute.Summer, StageData.PieceAttribute.Autumn };
			foreach (PieceBase piece in GameObject.Find("Origin").GetComponentsInChildren<PieceBase>())
			{
				int col = (int)Math.Round((piece.transform.localPosition.x - 44) / 80);
				int row = (int)Math.Round((piece.transform.localPosition.y - 45) / 80);
				bool moon = (row == 0 && col < 2) || (row == 1 && col == 2);
				piece.Initialize(moon ? StageData.PieceAttribute.Moon : cycle[(col + 2 * row) % 3], SpecialPieceType.Normal);
			}
			Run("drag 200 425 200 345");
			Run("wait 4");
		}

		[Fact]
		public void ContinuingWithAddTurnSpendsItAndPlayGoesOn()
		{
			Fail(1, 5);
			string screen = Show();
			Assert.Contains("label FailureDialog(Clone)/Camera/DialogText/Label: ターンの実を1個使うと、\\nターンを5回追加できるよ！", screen);
			Assert.Contains("FailureDialog(Clone)/Camera/UseButton", screen);

			Run("tap FailureDialog(Clone)/Camera/UseButton");
			Run("wait 1");
			screen = Show();
			Assert.DoesNotContain("FailureDialog(Clone)", screen);
			Assert.Contains("centred Pazzle Root/Counter/CounterPanel/Grid: 5_Parent", screen);
			Assert.Equal(0, ItemDataRepositories.Instance.GetItemCount(ItemDataRepositories.ADD_TURN));
			Assert.Equal(5, LifeRepositories.Instance.GetAvailableLifeCount());
			// The gauges and the enemy moved into the dialog are back in the puzzle, the enemy drawn
			// on the puzzle's layer and queue again, and the next move counts.
			Assert.NotNull(GameObject.Find("BattleManager/Camera/HitPointBar"));
			Assert.Equal("Pazzle Root", GameObject.Find("QuestGauges").transform.parent.name);
			GameObject enemy = GameObject.FindGameObjectWithTag("Enemy");
			Assert.Equal("BattleEnemyObject", enemy.transform.parent.name);
			Assert.Equal(9, enemy.layer);
			Assert.Equal(3000, enemy.renderer.material.renderQueue);
			MakeLine();
			Assert.Contains("centred Pazzle Root/Counter/CounterPanel/Grid: 4_Parent", Show());
		}

		[Fact]
		public void ContinuingATimeStageWithAddTimeRestartsTheClockAtTenSeconds()
		{
			StartStage2("2, \"StageParameter\": 2, \"EnemyID\": 2,", ItemDataRepositories.ADD_TIME, 1, 5);
			Run("wait 6");
			Run("tap Flash Root/Camera/DialogBack/Back");
			Run("wait 1");
			Assert.Contains("label FailureDialog(Clone)/Camera/DialogText/Label: タイムの実を1個使うと、\\nタイムを10秒追加できるよ！", Show());

			Run("tap FailureDialog(Clone)/Camera/UseButton");
			Assert.Contains("centred Pazzle Root/Counter/CounterPanel/Grid: 10_Parent", Show());
			Assert.Equal(0, ItemDataRepositories.Instance.GetItemCount(ItemDataRepositories.ADD_TIME));
			Run("wait 3");
			Assert.Contains("centred Pazzle Root/Counter/CounterPanel/Grid: 7_Parent", Show());
		}

		[Fact]
		public void RetrySpendsOneLifeAndRestartsTheStage()
		{
			Fail(0, 5);
			Run("tap FailureDialog(Clone)/Camera/RetryDialogButton");
			Assert.Contains("digit HeaderFooter/Header/NumLabel_Single: 4", Show());
			Assert.NotNull(GameObject.Find("RetryDialog(Clone)"));

			PazzleManager played = (PazzleManager)UnityEngine.Object.FindObjectOfType(typeof(PazzleManager));
			Run("tap ToRetryButton");
			Run("wait 3");
			Assert.Equal("Pazzle", Application.loadedLevelName);
			Assert.NotSame(played, UnityEngine.Object.FindObjectOfType(typeof(PazzleManager)));
			string screen = Show();
			Assert.Contains("TopicDialog(Clone)", screen);
			Assert.Contains("centred Pazzle Root/Counter/CounterPanel/Grid: 1_Parent", screen);
			Assert.Contains("digit HeaderFooter/Header/NumLabel_Single: 4", screen);
			// The next life's countdown runs: 9:5x.
			Assert.Contains("digit HeaderFooter/Header/LifeMinute1: 9", screen);
		}

		[Fact]
		public void WithTheLastLifeSpentTheGameReturnsToMap()
		{
			Fail(0, 1);
			Run("tap FailureDialog(Clone)/Camera/RetryDialogButton");
			Run("wait 3");
			Assert.Equal(0, LifeRepositories.Instance.GetAvailableLifeCount());
			Assert.Equal("Map", Application.loadedLevelName);
			Assert.NotNull(GameObject.Find("NoLifeRetry"));
		}

		[Fact]
		public void BackToMapLoadsMap()
		{
			Fail(0, 5);
			Singleton<TestGlobalData>.Instance.StageID = 2;
			Singleton<TestGlobalData>.Instance.MaxStageID = 1;
			Run("tap FailureDialog(Clone)/Camera/RetryDialogButton");
			Run("tap ChangeMapButton");
			Run("wait 3");
			Assert.Equal("Map", Application.loadedLevelName);
			Assert.Equal(1, Singleton<TestGlobalData>.Instance.MaxStageID);
		}
	}
}
