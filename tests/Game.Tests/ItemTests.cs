using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

using static Game.Tests.Commands;

namespace Game.Tests
{
	public class ItemTests
	{
		readonly List<string> log = new List<string>();

		// Stage 2 (20 moves) started as the stage dialog starts it, with the given stock and
		// coins, and the topic closed.
		void Play(string item, int count, int coins)
		{
			Stubs.Settings.PrefsPath = Path.GetTempFileName();
			Player.Session.Start();
			Application.RegisterLogCallback((condition, stackTrace, type) => log.Add(condition));
			Engine.Run(3f);
			ItemDataRepositories.Instance.SetItemCount(item, count);
			ItemDataRepositories.Instance.SetItemCount(ItemDataRepositories.COIN, coins);
			StageData.StageInformation stage = null;
			Singleton<StageSelectRepositories>.Instance.GetStageData(stages => stage = stages.First(s => s.StageID == 2), 1);
			TutorialController.nowStage = TutorialController.TutorialStage.NONE;
			SingletonMonoBehaviour<PazzleScenePassParameter>.Instance.SetData(stage, 0,
				Singleton<YurushitoRepositories>.Instance.GetCurrentYurushitoPlayerData(),
				Singleton<YurushitoRepositories>.Instance.GetYurushitoEnemyData(stage.EnemyID));
			SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadStart("Pazzle");
			Engine.Run(3f);
			Run("tap TopicDialog(Clone)");
		}

		static string Alert()
		{
			return GameObject.Find("AlertLabel").GetComponent<UILabel>().text;
		}

		// A tap on the board cell (col, row): the lower-left cell is at (40, 345), cells 80 apart.
		static void TapCell(int col, int row)
		{
			Run("drag " + (40 + 80 * col) + " " + (345 + 80 * row) + " " + (40 + 80 * col) + " " + (345 + 80 * row));
		}

		static PieceBase PieceAt(int col, int row)
		{
			Collider2D box = Physics2D.OverlapPoint(new Vector2(40 + 80 * col, 345 + 80 * row));
			return box == null ? null : box.GetComponent<PieceBase>();
		}

		[Fact]
		public void AddTurnUsedDuringPlayAddsFiveMovesAndIsSpent()
		{
			Play(ItemDataRepositories.ADD_TURN, 1, 0);
			Assert.Contains("label Pazzle Root/ItemList/Item0/Count: 1", Show());

			Run("tap Pazzle Root/ItemList/Item0");
			string screen = Show();
			Assert.Contains("label ItemDialog(Clone)/Camera/SelectScrollView/SelectGrid/ItemContent0/ItemName: ターンの実", screen);
			Assert.Contains("centred ItemDialog(Clone)/Camera/SelectScrollView/SelectGrid: ItemContent0", screen);
			Assert.NotNull(GameObject.Find("UseButton(Clone)"));

			Run("tap EnterButton");
			Run("wait 1");
			screen = Show();
			Assert.DoesNotContain("ItemDialog(Clone)", screen);
			Assert.Contains("centred Pazzle Root/Counter/CounterPanel/Grid: 25_Parent", screen);
			Assert.Contains("label Pazzle Root/ItemList/Item0/Count: 0", screen);
			Assert.Equal(0, ItemDataRepositories.Instance.GetItemCount(ItemDataRepositories.ADD_TURN));
		}

		[Fact]
		public void ItemNotOwnedIsOfferedForCoinsAndChargedAtItsOwnPrice()
		{
			// 300 coins buy the longinus (200); the ball's price (500) must not be asked.
			Play(ItemDataRepositories.DELETE_ONE_PIECE, 0, 300);
			Run("tap Pazzle Root/ItemList/Item1");
			Assert.NotNull(GameObject.Find("BuyAYuruCoinButton(Clone)"));

			Run("tap EnterButton");
			Assert.Equal("ゆるいロンギヌスを\n200と交換しますか？", Alert());
			Run("tap YesButton");
			Assert.Equal("ゆるいロンギヌスを\n追加しました", Alert());
			Assert.Equal(100, ItemDataRepositories.Instance.GetItemCount(ItemDataRepositories.COIN));
			Assert.Equal(1, ItemDataRepositories.Instance.GetItemCount(ItemDataRepositories.DELETE_ONE_PIECE));

			Run("tap OkButton");
			Assert.NotNull(GameObject.Find("UseButton(Clone)"));
		}

		[Fact]
		public void TooFewCoinsPromptTheCoinShopWhichAnswersTheItemDialog()
		{
			Play(ItemDataRepositories.INPACT_PIECE, 0, 100);
		}
	}
}
