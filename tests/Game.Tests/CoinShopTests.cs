/*
 * Drives the coin shop dialog, opened from the Shop scene on a new device. BillingService is set
 * per test to answer purchases as paid or unpaid and, in one test, to answer a product as owned.
 * The tests cover an unpaid pack that adds nothing, paid packs that add coins and redraw the coin
 * digits, an ad removal that is bought and then greyed out, and the restore path with and without
 * an owned product.
 */
using System;
using System.IO;
using Stubs.Android;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class CoinShopTests
	{
		// The coin shop opened from the Shop scene's coin button, on a new device.
		static void Open()
		{
			Commands.OpenFooterScene("Shop");
			Commands.Run("tap coin_right");
			Engine.Run(3f);
		}

		// The store stand-in answers as set for the length of the test only.
		static void WithStore(Action test, bool paid, string owned = null)
		{
			// The answers are reset in the finally block, so a failing assert cannot leave paid or
			// owned answers for the tests that run after it; BootTests turns off parallel runs for
			// the assembly.
			BillingService.AnswerPaid(paid);
			if (owned != null) BillingService.AnswerOwned(owned, true);
			try { test(); }
			finally
			{
				BillingService.AnswerPaid(false);
				if (owned != null) BillingService.AnswerOwned(owned, false);
			}
		}

		static int Coins()
		{
			return ItemDataRepositories.Instance.GetItemCount(ItemDataRepositories.COIN);
		}

		static int Owned()
		{
			return ItemDataRepositories.Instance.GetItemCount(ItemDataRepositories.DELETE_BANNER);
		}

		static string Text(string name)
		{
			return GameObject.Find(name).GetComponent<UILabel>().text;
		}

		static void Tap(string name)
		{
			Player.Session.Run("tap " + name, TextWriter.Null);
		}

		[Fact]
		public void UnpaidCoinPackAddsNoCoinsAndFreesTheDialog()
		{
			Open();
			Tap("shop_dialog_button1");
			Assert.Equal(0, Coins());
			Assert.Null(GameObject.Find("AlertDialog(Clone)"));
			// The cancel ended the transaction, so the close button is taken.
			Tap("shop_dialog_close");
			Assert.Null(GameObject.Find("ShopDialog(Clone)"));
		}

		[Fact]
		public void PaidCoinPackCreditsItsCoinsAndRedrawsTheBalance()
		{
			WithStore(() =>
			{
				Open();
				Tap("shop_dialog_button3");
				// A new device starts at 0 coins. Button 3 gives 1200, which is drawn as 1 in the
				// thousands digit and 2 in the hundreds, as the sprites 00_no_main_1 and
				// 00_no_main_2.
				Assert.Equal(1200, Coins());
				Assert.Equal("00_no_main_1", GameObject.Find("d_coin_1000").GetComponent<UISprite>().spriteName);
				Assert.Equal("00_no_main_2", GameObject.Find("d_coin_100").GetComponent<UISprite>().spriteName);
				Tap("shop_dialog_button6");
				Assert.Equal(1200 + 8500, Coins());
			}, paid: true);
		}

		[Fact]
		public void RestoreWithNothingOwnedSaysSo()
		{
			Open();
			Tap("sprite_dialog_restore");
			Tap("YesButton");
			Engine.Run(1f);
			Assert.Equal("広告除去の購入を確認できませんでした。", Text("AlertLabel"));
			Assert.Equal(0, Owned());
		}

		[Fact]
		public void PaidAdRemovalGreysTheRowOnce()
		{
			WithStore(() =>
			{
				Open();
				Assert.Equal("[000000]バナー広告消去", Text("shop_dialog_label7_1"));
				Tap("shop_dialog_button7");
				// The ad removal is counted as the DELETE_BANNER item, and the coin count stays 0.
				Assert.Equal(1, Owned());
				Assert.Equal(0, Coins());
				Assert.Equal("[afafaf]バナー広告消去", Text("shop_dialog_label7_1"));
				Assert.False(GameObject.Find("shop_dialog_button7").GetComponent<Collider>().enabled);
			}, paid: true);
		}

		[Fact]
		public void OwnedAdRemovalIsRestored()
		{
			// Paid is false and only delete_banner is answered as owned, so the item count of 1
			// can come only from the restore, not from a purchase.
			WithStore(() =>
			{
				Open();
				Tap("sprite_dialog_restore");
				Tap("YesButton");
				Engine.Run(1f);
				Assert.Equal("広告除去を復元しました。", Text("AlertLabel"));
				Assert.Equal(1, Owned());
			}, paid: false, owned: "delete_banner");
		}
	}
}
