// The Shop and Item scenes, the item purchase dialog prefab (ItemBuyDialog) that ShopPage,
// ItemManager and the header open, and the icon layouts of the shop's bundle buttons
// (ShopDialog/1ItemSprite … 4ItemSprite). Shop: Shop on ShopCamera with its item sprites, ShopPage
// on ShopEventObject, the nine item buttons on the first page and the nine bundle buttons on the
// second, each with the price digits that Shop draws, the coin balance digits, the coin buttons and
// the page buttons; each button's press, release and click wired to ShopPage's touch-down,
// touch-up and tap methods. Item: ItemManager and the coin balance digits.
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		/// <summary>The shop's item buttons in shop order, with the word of their tap method and of
		/// their touch-down and touch-up methods.</summary>
		static readonly string[][] ShopButtons =
		{
			new[] { "life", "Life", "Life" }, new[] { "star", "Star", "Star" },
			new[] { "turn_count", "TurnCount", "TurnCount" }, new[] { "turn_time", "TurnTime", "TurnTime" },
			new[] { "long", "Long", "Long" }, new[] { "beam", "Beam", "TurnBeam" },
			new[] { "ball", "Ball", "Ball" }, new[] { "super_ball", "SuperBall", "SuperBall" },
			new[] { "angel_ball", "AngelBall", "AngelBall" },
		};

		/// <summary>The item sprites of Shop, by field name; each is a blank sprite of that name.</summary>
		static readonly string[] ShopSprites = { "Heart", "Star", "Turn", "Time", "Long", "Beam", "Ball", "SuperBall", "AngelBall" };

		static readonly string[] PriceDigits = { "10000", "1000", "comma", "100", "10", "1" };
		static readonly string[] CoinDigits = { "1000000", "comma2", "100000", "10000", "1000", "comma", "100", "10", "1" };

		static void Shop()
		{
			GameObject camera = Make("ShopCamera", null, typeof(global::Shop));
			global::Shop shop = camera.GetComponent<global::Shop>();
			foreach (string s in ShopSprites)
			{
				Set(shop, "sprite" + s, new Sprite { name = "sprite" + s });
				Set(shop, "sprite" + s + "Big", new Sprite { name = "sprite" + s + "Big" });
			}

			GameObject events = Make("ShopEventObject", null, typeof(ShopPage));
			ShopPage page = events.GetComponent<ShopPage>();
			Set(page, "itemObject", ItemBuyDialogPrefab());

			// The two pages side by side in the scroll view; the page buttons centre one of them.
			GameObject scroll = Make("ItemsScrollView", null, typeof(UIPanel), typeof(UIScrollView));
			GameObject grid = Make("ItemGrid", scroll, typeof(UICenterOnChild));
			GameObject panel1 = Make("Panel1", grid);
			GameObject panel2 = Make("Panel2", grid);
			panel2.transform.localPosition = new Vector3(720f, 0f, 0f);

			foreach (string[] b in ShopButtons)
			{
				ShopPageButton(Make(b[0] + "_button", panel1, typeof(UI2DSprite), typeof(UIEventTrigger)), page, b[1], b[2]);
				foreach (string d in PriceDigits) Make(b[0] + "_" + d, panel1, typeof(UISprite));
			}
			// The bundle buttons; their price digits and the left part beside them are not their
			// children, since Shop hides the buttons before it looks them up.
			for (int i = 1; i <= 9; i++)
			{
				string name = "button2_" + i;
				ShopPageButton(Make(name, panel2, typeof(UI2DSprite), typeof(UIEventTrigger)), page, "2_" + i, "2_" + i);
				foreach (string d in PriceDigits) Make(name + "_" + d, panel2, typeof(UISprite));
				Make(name + "_left", panel2, typeof(UISprite));
			}

			foreach (string d in CoinDigits) Make("coin_" + d, null, typeof(UISprite));
			ShopPageButton(Make("buybutton", null, typeof(UI2DSprite), typeof(UIEventTrigger)), page, "Buy", "Buy");
			ShopPageButton(Make("coin_right", null, typeof(UI2DSprite), typeof(UIEventTrigger)), page, "Coin", "Coin");
			PageButton(Make("shop_prevbutton", null, typeof(MeshRenderer), typeof(UIEventTrigger)), page, "Prev");
			PageButton(Make("shop_nextbutton", null, typeof(MeshRenderer), typeof(UIEventTrigger)), page, "Next");
		}

		static void ShopPageButton(GameObject button, ShopPage page, string tap, string touch)
		{
			UIEventTrigger trigger = button.GetComponent<UIEventTrigger>();
			trigger.onPress.Add(new EventDelegate(page, "onTouchDown" + touch));
			trigger.onRelease.Add(new EventDelegate(page, "onTouchUp" + touch));
			trigger.onClick.Add(new EventDelegate(page, "onTap" + tap));
		}

		static void PageButton(GameObject button, ShopPage page, string word)
		{
			UIEventTrigger trigger = button.GetComponent<UIEventTrigger>();
			trigger.onPress.Add(new EventDelegate(page, "onTouch" + word + "Down"));
			trigger.onRelease.Add(new EventDelegate(page, "onTouch" + word + "Up"));
			trigger.onClick.Add(new EventDelegate(page, "onTouch" + word + "Button"));
		}

		static void Item()
		{
			GameObject manager = Make("ItemManager", null, typeof(ItemManager));
			Set(manager.GetComponent<ItemManager>(), "itemObject", ItemBuyDialogPrefab());
			foreach (string d in CoinDigits) Make("coin_" + d, manager, typeof(UISprite));
		}

		/// <summary>The icon layouts of a bundle button: a panel with ItemSprite_1 … n.</summary>
		static void RegisterShopItemSprites()
		{
			for (int n = 1; n <= 4; n++)
			{
				int count = n;
				Engine.Prefabs["ShopDialog/" + count + "ItemSprite"] = () =>
				{
					GameObject root = Make(count + "ItemSprite", null, typeof(UIPanel));
					for (int i = 1; i <= count; i++) Make("ItemSprite_" + i, root, typeof(UI2DSprite));
					return root;
				};
			}
		}

		/// <summary>
		/// The item purchase dialog (tagged ItemBuyDialog, which the header looks for): the carousel
		/// (a clipped scroll view with a grid of entries 600 apart that centres the nearest one),
		/// the coin label, the buy button (a uniSWF button showing the price), the close button
		/// and the next and previous buttons under SelectButtons, with their tweens stopped until
		/// the dialog starts them. Each entry: name, description, the icon (Picture, a StockItem
		/// movie) with its count grid (ItemMath), and the four bundle count grids.
		/// </summary>
		public static GameObject ItemBuyDialogPrefab()
		{
			return Engine.BuildAsset(() =>
			{
				GameObject content = Make("ItemContent", null, typeof(UIEventTrigger));
				Make("ItemName", content, typeof(UILabel));
				Make("ItemDiscript", content, typeof(UILabel));
				GameObject picture = Make("Picture", content, typeof(StockItem), typeof(MovieClipBehaviour), typeof(TweenPosition));
				Set(picture.GetComponent<MovieClipBehaviour>(), "swf", "StockItem");
				picture.GetComponent<TweenPosition>().enabled = false;
				Make("ItemMath", picture, typeof(UIGrid));
				for (int i = 1; i <= 4; i++) Make("ItemMath" + i, content, typeof(UILabel), typeof(UIGrid));

				GameObject root = Make("ItemBuyDialog", null, typeof(ItemBuyDialog));
				root.tag = "ItemBuyDialog";
				ItemBuyDialog dialog = root.GetComponent<ItemBuyDialog>();
				Set(dialog, "ItemContentPrefab", content);

				GameObject scroll = Make("SelectScrollView", root, typeof(UIPanel), typeof(UIScrollView));
				GameObject grid = Make("SelectGrid", scroll, typeof(UIGrid), typeof(UICenterOnChild));
				grid.GetComponent<UIGrid>().cellWidth = 600f;
				Set(dialog, "selectScrollView", scroll.GetComponent<UIScrollView>());
				Set(dialog, "selectGrid", grid.GetComponent<UIGrid>());
				Set(dialog, "YurucoinLabel", Make("YurucoinLabel", root, typeof(UILabel)).GetComponent<UILabel>());

				GameObject buy = Make("BuyButton", root, typeof(MeshRenderer), typeof(MovieClipBehaviour), typeof(UniBtn), typeof(TweenPosition), typeof(UIEventTrigger));
				buy.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(dialog, "TouchBuy"));
				Set(dialog, "itembuybutton", buy);
				GameObject close = Make("CloseButtonItem", root, typeof(UI2DSprite), typeof(TweenPosition), typeof(UIEventTrigger));
				close.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(dialog, "CloseButton"));
				GameObject select = Make("SelectButtons", root, typeof(TweenScale));
				Make("NextButton", select, typeof(UI2DSprite), typeof(UIEventTrigger)).GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(dialog, "NextItem"));
				Make("PrevButton", select, typeof(UI2DSprite), typeof(UIEventTrigger)).GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(dialog, "PrevItem"));
				foreach (UITweener tween in root.GetComponentsInChildren<UITweener>()) tween.enabled = false;
				return root;
			});
		}
	}
}
