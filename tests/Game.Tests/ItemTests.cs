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

		// A device past the tutorial holding the given stock and coins, in the stage started from
		// the Map.
		void PlayFromMap(string item, int count, int stageID, int coins = 0)
		{
			LaunchPastTutorial();
			Application.RegisterLogCallback((condition, stackTrace, type) => log.Add(condition));
			ItemDataRepositories.Instance.SetItemCount(item, count);
			ItemDataRepositories.Instance.SetItemCount(ItemDataRepositories.COIN, coins);
			PlayStage(stageID);
		}

		// The item of the bar's slot used from its dialog on the board cell (col, row).
		static void UseOn(int slot, int col, int row)
		{
			Run("tap Pazzle Root/ItemList/Item" + slot);
			Run("tap EnterButton");
			Run("wait 1");
			TapCell(col, row);
			Run("wait 2");
		}

		[Fact]
		public void AddTurnUsedDuringPlayAddsFiveMovesAndIsSpent()
		{
			PlayFromMap(ItemDataRepositories.ADD_TURN, 1, 2);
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
			PlayFromMap(ItemDataRepositories.DELETE_ONE_PIECE, 0, 2, 300);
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
			PlayFromMap(ItemDataRepositories.INPACT_PIECE, 0, 2, 100);
			Run("tap Pazzle Root/ItemList/Item2");
			Run("tap EnterButton");
			Run("tap YesButton");
			Assert.Equal("ゆるコインが不足しています。\n購入しますか？", Alert());
			Assert.Equal(100, ItemDataRepositories.Instance.GetItemCount(ItemDataRepositories.COIN));

			// Yes opens the coin shop over the item dialog; closing it brings the dialog back.
			Run("tap YesButton");
			Run("wait 1");
			Assert.NotNull(GameObject.Find("ShopDialog(Clone)"));
			Run("tap shop_dialog_close");
			Run("wait 1");
			Assert.Null(GameObject.Find("ShopDialog(Clone)"));
			Assert.DoesNotContain(log, l => l.Contains("has no receiver"));
			Assert.True(GameObject.Find("ItemDialog(Clone)/Camera/DialogBack/Sprite").GetComponent<UI2DSprite>().enabled);
		}

		[Fact]
		public void LonginusDeletesTheTappedPieceWithoutAMoveAndWhatFallsMakesALine()
		{
			PlayFromMap(ItemDataRepositories.DELETE_ONE_PIECE, 1, 2);
			// Moon in (0,0), (1,0) and (2,1): once (2,0) is gone the Moon above falls into a line.
			SetBoard((0, 0, StageData.PieceAttribute.Moon), (1, 0, StageData.PieceAttribute.Moon), (2, 1, StageData.PieceAttribute.Moon));
			PieceBase target = PieceAt(2, 0);
			UseOn(1, 2, 0);
			Assert.True(target == null);
			Assert.Contains("消去: 0ライン 1個 連鎖1 スコア100", log);
			Assert.Contains(log, l => l.StartsWith("消去: 1ライン 3個 連鎖2"));
			Assert.Equal(0, ItemDataRepositories.Instance.GetItemCount(ItemDataRepositories.DELETE_ONE_PIECE));
			Assert.Contains("centred Pazzle Root/Counter/CounterPanel/Grid: 20_Parent", Show());
		}

		[Fact]
		public void ImpactFromTheItemBlastsTheCellsAroundItWhenMovedAndTwoTogetherBlastTheBoardTwice()
		{
			// Stage 6: an enemy of 1500 HP, which one impact does not beat. Its item dialog closes
			// only once an item has been used there.
			PlayFromMap(ItemDataRepositories.INPACT_PIECE, 3, 6);
			SetBoard();
			Run("tap Pazzle Root/ItemList/Item2");
			Run("tap CloseButton");
			Assert.NotNull(GameObject.Find("ItemDialog(Clone)"));
			UseOn(2, 4, 4);
			Assert.Equal(StageData.PieceAttribute.Impact, PieceAt(4, 4).Attribute);
			Run(Drag(4, 4, 5, 4));
			Run("wait 2");
			Assert.Contains(log, l => l.StartsWith("消去: 0ライン 9個 連鎖1"));
			Assert.Contains("centred Pazzle Root/Counter/CounterPanel/Grid: 19_Parent", Show());
			Assert.DoesNotContain("撃破: ステージクリア", log);
			Run("tap Pazzle Root/ItemList/Item2");
			Run("tap CloseButton");
			Run("wait 1");
			Assert.Null(GameObject.Find("ItemDialog(Clone)"));

			// Two impacts moved together blast the whole board, and once more what fell into it;
			// the enemy is beaten and the clear cut-in shows once, for a second.
			SetBoard();
			UseOn(2, 4, 4);
			UseOn(2, 5, 4);
			Run(Drag(4, 4, 5, 4));
			Run("wait 8");
			Assert.Equal(2, log.Count(l => l.StartsWith("消去: 0ライン 64個 連鎖1")));
			Assert.Contains("撃破: ステージクリア", log);
			Assert.Single(log, "Scaleform: Dialogs.AD_Telop_UP()");
			Assert.Contains("angelDropCut_inDisplayTime:1", log);
		}
	}
}
