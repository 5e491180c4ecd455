// The coin shop dialog prefab that ShopDialog instantiates: the handler object that it looks up by
// name, the halftone, the Scaleform host of the CoinDialog movie (made once the handler enables
// the host; the movie needs an SFCamera in the scene), the coin balance digits, the close button,
// the terms and restore buttons, and the scroll view with the six coin packs and the ad removal
// (its two labels and a collider that is switched off once it is bought). The NGUI press, release
// and click of each button are wired to the handler's touch-down, touch-up and tap methods.
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		/// <summary>The coin packs and the ad removal, in the order of their buttons
		/// (shop_dialog_button1 … 7), by the word of their handler methods.</summary>
		public static readonly string[] ShopDialogButtons = { "Coin100", "Coin600", "Coin1200", "Coin3000", "Coin6000", "Coin8500", "CoinDelBanner" };

		public static void RegisterShopDialog()
		{
			Engine.Prefabs["ShopDialog/ShopDialog"] = () =>
			{
				GameObject root = Make("ShopDialog", null);
				GameObject panel = Make("ShopEventHandler", root, typeof(ShopDialogEventHandler));
				ShopDialogEventHandler handler = panel.GetComponent<ShopDialogEventHandler>();
				Make("shop_dialog_halftone", panel, typeof(UI2DSprite));

				GameObject host = Make("ShopDialogAnimation", panel, typeof(MeshRenderer), typeof(AddScaleform));
				AddScaleform movie = host.GetComponent<AddScaleform>();
				movie.SwfName = "CoinDialog.swf";
				movie.MovieClassName = "CoinDialog";
				movie.enabled = false;

				foreach (string digit in new[] { "1", "10", "100", "1000", "10000", "100000", "1000000", "comma", "comma2" })
					Make("d_coin_" + digit, panel, typeof(UISprite));

				// uniSWF buttons: the close button plays Over, Out and Click; the terms and restore
				// buttons play Over and Out through UniBtn. Nothing waits for their labels.
				ShopButton(Make("shop_dialog_close", panel, typeof(MovieClipBehaviour)), handler, "OnTouchDownClose", "OnTouchUpCoinClose", "OnTapCoinClose");
				foreach (string word in new[] { "Kiyaku", "Restore" })
					ShopButton(Make("sprite_dialog_" + word.ToLowerInvariant(), panel, typeof(MovieClipBehaviour), typeof(UniBtn)), handler, "OnTouchDown" + word, "OnTouchUp" + word, "OnTap" + word);

				GameObject scroll = Make("shop_scroll_view", panel, typeof(UIPanel), typeof(UIScrollView));
				for (int i = 0; i < ShopDialogButtons.Length; i++)
				{
					string word = ShopDialogButtons[i];
					GameObject button = Make("shop_dialog_button" + (i + 1), scroll, typeof(UI2DSprite));
					ShopButton(button, handler, "OnTouchDown" + word, "OnTouchUp" + word, "OnTap" + word);
					if (word == "CoinDelBanner")
					{
						button.AddComponent<Collider>();
						Make("shop_dialog_label7_1", button, typeof(UILabel)).GetComponent<UILabel>().text = "バナー広告消去";
						Make("shop_dialog_label7_2", button, typeof(UILabel));
					}
				}
				return root;
			};
		}

		static void ShopButton(GameObject button, ShopDialogEventHandler handler, string down, string up, string tap)
		{
			UIEventTrigger trigger = button.AddComponent<UIEventTrigger>();
			trigger.onPress.Add(new EventDelegate(handler, down));
			trigger.onRelease.Add(new EventDelegate(handler, up));
			trigger.onClick.Add(new EventDelegate(handler, tap));
		}
	}
}
