/*
 * Drives the Item and Shop scenes, and the header's life shop, through tapped commands, then
 * checks item counts, alert text and digit sprites. StartAt builds each test's starting state in a
 * fixed order: it clears the stored ad-removal flag, launches, credits coins, touches through the
 * title, opens the footer scene and lets it settle. Only after that does it hook a log callback
 * into the instance's log list, so messages from the launch are never asserted on. The helpers
 * look up scene objects by name and go through the ItemDataRepositories singleton, so they work
 * only once a scene is loaded.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Stubs.Android;
using UnityEngine;
using Xunit;

using static Game.Tests.Commands;

namespace Game.Tests
{
	// The Item and Shop scenes and the header's purchase dialog, played from a fresh device that
	// went through the logo (which fetches the shop catalogue) with the given coins.
	public class ShopTests
	{
		/// <summary>
		/// Holds the text of every non-Log message, meaning warnings, errors and exceptions, raised
		/// after StartAt finishes; the tests search it for "no receiver" messages.
		/// </summary>
		readonly List<string> log = new List<string>();

		void StartAt(string scene, int coins)
		{
			// A new launch: the ad-removal flag lives in the repository, which outlives a device.
			typeof(ItemDataRepositories).GetField("_isBoughtDeleteBanner", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ItemDataRepositories.Instance, false);
			// The coins are added after the launch, so any coins the launch itself grants are also
			// counted in the totals.
			LaunchPastTutorial();
			ItemDataRepositories.Instance.AddItems(ItemDataRepositories.COIN, coins);
			Run("touch");
			Run("tap HeaderFooter/Footer/" + scene);
			Engine.Run(2f);
			// This is registered last so the log holds only messages caused by the test's own
			// taps.
			Application.RegisterLogCallback((condition, stackTrace, type) => { if (type != LogType.Log) log.Add(condition); });
		}

		static int Count(string item)
		{
			// The count comes from the shared repository singleton, not from any label on screen.
			return ItemDataRepositories.Instance.GetItemCount(item);
		}

		static string Sprite(string name)
		{
			// This throws if no object of that name exists, so a missing object fails the test
			// with an exception rather than an assert.
			return GameObject.Find(name).GetComponent<UISprite>().spriteName;
		}

		static string Alert()
		{
			return GameObject.Find("AlertLabel").GetComponent<UILabel>().text;
		}

		static void Tap(string name)
		{
			// The command's output is thrown away, so these taps print nothing.
			Player.Session.Run("tap " + name, TextWriter.Null);
		}

		[Fact]
		public void ItemSceneBuysAddTurnsForCoins()
		{
			StartAt("Item", 1000);
			int price = ItemDataRepositories.Instance.GetItemPrice(ItemDataRepositories.ADD_TURN);
			// Each purchase needs three taps: confirm the exchange, say yes, then dismiss the OK
			// alert.
			for (int i = 0; i < 3; i++)
			{
				Tap("BuyButton");
				Assert.Equal("ターンの実を\n" + price + "と交換しますか？", Alert());
				Tap("YesButton");
				Tap("OkButton");
			}
			Assert.Equal(3, Count(ItemDataRepositories.ADD_TURN));
			// The coin sprites show the hundreds and tens digits; with a price of 150, left is 550
			// and both sprites end in 5.
			int left = 1000 - 3 * price;
			Assert.Equal(left, Count(ItemDataRepositories.COIN));
			Assert.Equal("00_no_main_" + left / 100, Sprite("coin_100"));
			Assert.Equal("00_no_main_" + left / 10 % 10, Sprite("coin_10"));
			// The scene dump lists the count label under the first item's picture.
			Assert.Contains("ItemContent0/Picture/ItemMath/Number0: 3", Commands.Show());
		}

		[Fact]
		public void ItemSceneWithTooFewCoinsOffersTheCoinShop()
		{
			// Fifty coins are too few for the exchange, so the yes tap leads to the coin-shop
			// prompt.
			StartAt("Item", 50);
			Tap("BuyButton");
			Tap("YesButton");
			Assert.Equal("ゆるコインが不足しています。\n購入しますか？", Alert());
			Assert.Equal(0, Count(ItemDataRepositories.ADD_TURN));
			Assert.Equal(50, Count(ItemDataRepositories.COIN));

			// The coin shop opened over the dialog reports a purchase back to it.
			Tap("YesButton");
			Engine.Run(2f);
			// The billing stub reports purchases as paid only while this is set; the finally puts
			// it back so later taps and tests see unpaid purchases.
			BillingService.AnswerPaid(true);
			try { Tap("shop_dialog_button1"); }
			finally { BillingService.AnswerPaid(false); }
			// 50 coins plus the 100 from the first coin pack gives 150, and the hundreds sprite
			// then shows 1.
			Assert.Equal(150, Count(ItemDataRepositories.COIN));
			Assert.Equal("00_no_main_1", Sprite("coin_100"));
			Tap("shop_dialog_close");
			Engine.Run(2f);
			// Closing the coin shop must not send a message that finds no receiver.
			Assert.Empty(log.FindAll(l => l.Contains("no receiver")));
		}

		[Fact]
		public void BuyOffersAgainAfterANoAndAfterTheCoinShopPrompt()
		{
			// No coins are credited here, and the alert checked below shows the buy runs into the
			// shortfall prompt.
			LaunchPastTutorial();
			foreach (string command in new[] { "touch", "wait 2", "tap HeaderFooter/Footer/Item", "wait 2", "tap BuyButton", "tap NoButton", "tap BuyButton", "tap YesButton" })
				Run(command);
			Assert.Equal("ゆるコインが不足しています。\n購入しますか？", Alert());
			// Declining the coin shop has to leave the buy button working, so it offers the
			// exchange again.
			Tap("NoButton");
			Tap("BuyButton");
			Assert.Equal("ターンの実を\n" + ItemDataRepositories.Instance.GetItemPrice(ItemDataRepositories.ADD_TURN) + "と交換しますか？", Alert());
		}

		[Fact]
		public void UnpaidAdRemovalChangesNothing()
		{
			StartAt("Shop", 0);
			Tap("coin_right");
			Engine.Run(2f);
			// The banner is shown before the ad-removal purchase is attempted.
			Assert.True(AdMob.bannerShown);
			// The billing stub is unpaid here, so this purchase must not go through.
			Tap("shop_dialog_button7");
			Engine.Run(1f);
			Assert.Equal(0, Count(ItemDataRepositories.DELETE_BANNER));
			Assert.True(AdMob.bannerShown);
			// The label keeps its black colour markup, so the item is still shown as for sale.
			Assert.Equal("[000000]バナー広告消去", GameObject.Find("shop_dialog_label7_1").GetComponent<UILabel>().text);
		}

		[Fact]
		public void BundleGrantsEachOfItsItems()
		{
			StartAt("Shop", 1000);
			// The one-kind bundle shows the ball's own icon.
			Assert.Equal("spriteBallBig", GameObject.Find("button2_2").GetComponent<UI2DSprite>().sprite2D.name);
			// The two-kind bundle on the fifth button draws no count over the button.
			Tap("shop_nextbutton");
			Engine.Run(1f);
			// The regex fails the test if any digit object is found under the fifth button.
			Assert.DoesNotMatch(@"button2_5/Number\d", Commands.Show());

			Tap("button2_3");
			Engine.Run(2f);
			Tap("BuyButton");
			Assert.Equal("おたすけセットを\n600と交換しますか？", Alert());
			Tap("YesButton");
			Tap("OkButton");
			Assert.Equal(2, Count(ItemDataRepositories.ADD_TURN));
			Assert.Equal(2, Count(ItemDataRepositories.ADD_TIME));
			Assert.Equal(1, Count(ItemDataRepositories.DELETE_ONE_PIECE));
			// 1000 coins minus the 600 bundle price leaves 400, so the hundreds sprite shows 4.
			Assert.Equal(400, Count(ItemDataRepositories.COIN));
			Assert.Equal("00_no_main_4", Sprite("coin_100"));
		}

		[Fact]
		public void HeaderLifeIconSellsLifeAndStar()
		{
			StartAt("Menu", 10000);
			Tap("AddLife");
			Engine.Run(2f);
			Assert.Equal("ライフ", GameObject.Find("ItemContent0/ItemName").GetComponent<UILabel>().text);
			Assert.Equal("スター", GameObject.Find("ItemContent1/ItemName").GetComponent<UILabel>().text);

			// The fourth entry is a star again, and sold as one.
			for (int i = 0; i < 3; i++) Tap("NextButton");
			Tap("BuyButton");
			Assert.Equal("スターを\n4800と交換しますか？", Alert());
			Tap("YesButton");
			Tap("OkButton");
			Assert.Equal(1, Count(ItemDataRepositories.STAR));
			// No add-time item is granted, which shows the entry is sold as a single star and not
			// as a bundle.
			Assert.Equal(0, Count(ItemDataRepositories.ADD_TIME));
			Assert.Equal(10000 - 4800, Count(ItemDataRepositories.COIN));
			Assert.Empty(log.FindAll(l => l.Contains("no receiver")));
		}
	}
}
