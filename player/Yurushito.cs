// The Yurushito scene (raising, choosing and releasing the companion, the wallpaper gallery and
// the rename), built from just the objects the code binds: YurushitoBringManager and its dialogs,
// the push panels that slide out before a dialog opens, the status view, and the player's
// companion tagged "Player" (PlayerObject.SetPlayer hosts its movie there). The dialogs start
// hidden; their buttons are NGUI buttons wired to the handler methods. Also the companion prefabs
// Yurushito/Yurushito<ID> that ShitoSelectDialog puts in when the lead changes.
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		/// <summary>Companion IDs 0-8, as in the master data.</summary>
		const int Companions = 9;

		static void RegisterYurushito()
		{
			for (int i = 0; i < Companions; i++)
			{
				int id = i;
				Engine.Prefabs["Yurushito/Yurushito" + id] = () =>
				{
					GameObject go = Companion(null);
					AddYurushitoScaleform movie = go.AddComponent<AddYurushitoScaleform>();
					movie.SwfName = "Yurushito/Yurushito" + id.ToString("00") + ".swf";
					movie.MovieClassName = "Yurushito";
					movie.RenderTextureWidth = 512;
					movie.RenderTextureHeight = 512;
					return go;
				};
			}
		}

		// The companion on screen: PlayerObject, the tween it walks with and the surface of its movie.
		static GameObject Companion(GameObject parent)
		{
			GameObject go = Make("PlayerYurushito", parent, typeof(MeshRenderer), typeof(PlayerObject), typeof(TweenPosition));
			go.tag = "Player";
			go.GetComponent<TweenPosition>().enabled = false;
			return go;
		}

		static void Yurushito()
		{
			GameObject root = Make("UIRoot", null, typeof(UIRoot));
			GameObject parent = Make("YurushitoParent", root);
			GameObject player = Companion(parent);

			// The status view comes before the manager.
			GameObject status = Make("Status", root, typeof(YurushitoStatusview), typeof(TweenScale));
			status.GetComponent<TweenScale>().enabled = false;
			YurushitoStatusview view = status.GetComponent<YurushitoStatusview>();
			Set(view, "ShitoName", Make("ShitoName", status, typeof(UILabel)).GetComponent<UILabel>());
			Set(view, "ShitoPowerParent", Make("ShitoPower", status, typeof(UIGrid)));
			Set(view, "ShitoChargeParent", Make("ShitoCharge", status));
			Set(view, "ShitoPowerLevel", Make("ShitoPowerLevel", status, typeof(UILabel)).GetComponent<UILabel>());
			Set(view, "ShitoChargeLevel", Make("ShitoChargeLevel", status, typeof(UILabel)).GetComponent<UILabel>());
			Make("PowerIcon", status, typeof(UISprite));
			Make("RareIcon", status, typeof(UISprite));
			GameObject nameButton = Make("NameButton", status, typeof(UIButton));

			// The panels that slide off before a dialog opens (positions of their resting place).
			GameObject push = Make("PushManager", root, typeof(YurushitoPushManager));
			GameObject raise = Panel("Raise", push, new Vector3(170, -152, 0));
			Make("PlusIcon", raise).SetActive(false);
			GameObject select = Panel("Select", push, new Vector3(166, 331, 0));
			GameObject farewell = Panel("Farewell", push, new Vector3(170, -227, 0));
			farewell.AddComponent<UISprite>();
			YurushitoPushManager pushManager = push.GetComponent<YurushitoPushManager>();
			Set(pushManager, "Status", status);
			Set(pushManager, "Raise", raise);
			Set(pushManager, "Select", select);
			Set(pushManager, "Farewell", farewell);
			GameObject pictureButton = Make("PictureButton", root, typeof(UIButton));

			GameObject curtain = Make("Curtain", root, typeof(MovieClipBehaviour), typeof(UniCurtain));
			Set(curtain.GetComponent<MovieClipBehaviour>(), "swf", "Curtain");

			GameObject bring = BringDialogObject(root, player);
			GameObject shitoSelect = SelectDialogObject(root, player, parent, status, curtain);
			GameObject fareWell = FarewellDialogObject(root, player);
			GameObject picture = PictureDialogObject(root);

			YurushitoBringManager manager = Make("YurushitoBringManager", root, typeof(YurushitoBringManager)).GetComponent<YurushitoBringManager>();
			Set(manager, "playerObject", player);
			Set(manager, "farewellbutton", farewell);
			Set(manager, "selectDialogObject", shitoSelect);
			Set(manager, "statusDialogObject", view);
			Set(manager, "bringDialogObject", bring);
			Set(manager, "fareWellDialogObject", fareWell);
			Set(manager, "BackpictureDialogObject", picture);
			Set(manager, "PushManager", push);

			OnClick(raise, manager, "BringWindow");
			OnClick(select, manager, "SelectWindow");
			OnClick(farewell, manager, "FarewellWindow");
			OnClick(pictureButton, manager, "BackPictureWindow");
			OnClick(nameButton, manager, "OntextBox");
			OnClick(bring.transform.Find("BringButton").gameObject, manager, "BringButton");
			OnClick(bring.transform.Find("BringCancelButton").gameObject, manager, "BringCancelButton");
			OnClick(shitoSelect.transform.Find("ChangeButton").gameObject, manager, "ChangeButton");
			OnClick(shitoSelect.transform.Find("SelectCancelButton").gameObject, manager, "SelectCancelButton");
			OnClick(fareWell.transform.Find("FarewellButton").gameObject, manager, "FarewellButton");
			OnClick(picture.transform.Find("PictureCancelButton").gameObject, manager, "PictureCancelButton");

			foreach (GameObject dialog in new[] { bring, shitoSelect, fareWell, picture }) dialog.SetActive(false);
		}

		static GameObject Panel(string name, GameObject parent, Vector3 at)
		{
			GameObject go = Make(name, parent, typeof(UIButton), typeof(TweenPosition));
			go.GetComponent<TweenPosition>().enabled = false;
			go.transform.localPosition = at;
			return go;
		}

		static void OnClick(GameObject button, MonoBehaviour target, string method)
		{
			if (button.GetComponent<UIButton>() == null) button.AddComponent<UIButton>();
			button.GetComponent<UIButton>().onClick.Add(new EventDelegate(target, method));
		}

		// The raise dialog: the power and charge windows that the stars fan out in, the frame and the
		// back that open around them, the raise and cancel buttons that slide in, the add buttons.
		static GameObject BringDialogObject(GameObject root, GameObject player)
		{
			GameObject go = Make("BringDialog", root, typeof(BringDialog));
			BringDialog dialog = go.GetComponent<BringDialog>();
			dialog.YurushitoBack = Frame("YurushitoBack", go);
			Set(dialog, "_UnistarFrame", Frame("UnistarFrame", go));

			dialog.powerWindow = Make("PowerWindow", go);
			Make("PowerIcon", dialog.powerWindow, typeof(UISprite));
			Make("PowerRaiseHalo", dialog.powerWindow, typeof(MovieClipBehaviour), typeof(UniRaiseHalo));
			dialog.chargeWindow = Make("ChargeWindow", go);
			Make("ChargeRaiseHalo", dialog.chargeWindow, typeof(MovieClipBehaviour), typeof(UniRaiseHalo));
			foreach (string label in new[] { "_LvMath", "_Math", "Pre_Math" })
			{
				Make("Power" + label, dialog.powerWindow, typeof(UILabel));
				Make("Charge" + label, dialog.chargeWindow, typeof(UILabel));
			}
			dialog.powerWindow.transform.Find("PowerPre_Math").gameObject.SetActive(false);
			dialog.chargeWindow.transform.Find("ChargePre_Math").gameObject.SetActive(false);

			dialog.BringButton = Make("BringButton", go, typeof(MovieClipBehaviour), typeof(UniBtn), typeof(UIButton), typeof(TweenPosition));
			dialog.CancelButton = Make("BringCancelButton", go, typeof(UIButton), typeof(TweenPosition));
			foreach (GameObject b in new[] { dialog.BringButton, dialog.CancelButton })
			{
				b.GetComponent<TweenPosition>().enabled = false;
				b.transform.localPosition = new Vector3(0, -666, 0);
			}
			GameObject powerAdd = Make("PowerAddButton", go);
			OnClick(powerAdd, dialog, "pushPowerAddbutton");
			OnClick(Make("ChargeAddButton", go), dialog, "pushChargeAddbutton");
			Set(dialog, "Addpowerbutton", powerAdd);
			Set(dialog, "PowerAddHint", Make("PowerAddHint", go));
			Set(dialog, "BringButtonHint", Make("BringButtonHint", go));
			dialog.leveluptelop = Make("LevelUpTelop", go, typeof(MovieClipBehaviour), typeof(UniSuccessEffect));
			Set(dialog.leveluptelop.GetComponent<MovieClipBehaviour>(), "swf", "SuccessEffect");
			foreach (string hint in new[] { "PowerAddHint", "BringButtonHint" }) go.transform.Find(hint).gameObject.SetActive(false);

			dialog.playerObject = player.GetComponent<PlayerObject>();
			dialog.StarPrefab = Engine.BuildAsset(() =>
			{
				GameObject star = Make("Star", null);
				Make("Body", star, typeof(UISprite));
				return star;
			});
			// A star still to raise: its six pieces and the two effects, pressed through its body.
			dialog.emptyStarPrefab = Engine.BuildAsset(() =>
			{
				GameObject star = Make("EmptyStar", null);
				GameObject body = Make("Body", star, typeof(UISprite), typeof(Star), typeof(UIEventTrigger));
				for (int i = 1; i <= 6; i++) Make("StarPiece" + i, body, typeof(UISprite));
				foreach (string effect in new[] { "SuccessEffect", "LevelUpEffect" })
					Set(Make(effect, body, typeof(MovieClipBehaviour), typeof(UniSuccessEffect)).GetComponent<MovieClipBehaviour>(), "swf", "SuccessEffect");
				return star;
			});
			return go;
		}

		static GameObject Frame(string name, GameObject parent)
		{
			GameObject go = Make(name, parent, typeof(TweenPosition), typeof(MovieClipBehaviour), typeof(UnistarFrame));
			go.GetComponent<TweenPosition>().enabled = false;
			Set(go.GetComponent<MovieClipBehaviour>(), "swf", "UnistarFrame");
			return go;
		}

		// The choose dialog: the bag that slides in with the scrolling list of companion cards, the
		// change and cancel buttons; the curtain and the companion's parent for the change.
		static GameObject SelectDialogObject(GameObject root, GameObject player, GameObject parent, GameObject status, GameObject curtain)
		{
			GameObject go = Make("ShitoSelectDialog", root, typeof(ShitoSelectDialog));
			ShitoSelectDialog dialog = go.GetComponent<ShitoSelectDialog>();
			GameObject bag = Make("SelectBag", go, typeof(TweenPosition));
			Make("SelectIndex", bag, typeof(UILabel));
			GameObject scroll = Make("SelectScroll", bag, typeof(UIPanel), typeof(UIScrollView));
			GameObject grid = Make("SelectGrid", scroll, typeof(UIGrid));
			GameObject change = Make("ChangeButton", go, typeof(UIButton), typeof(TweenPosition));
			GameObject cancel = Make("SelectCancelButton", go, typeof(UIButton), typeof(TweenPosition));
			foreach (GameObject t in new[] { bag, change, cancel }) t.GetComponent<TweenPosition>().enabled = false;

			Set(dialog, "selectBag", bag);
			Set(dialog, "selectGrid", grid.GetComponent<UIGrid>());
			dialog.selectScroll = scroll.GetComponent<UIScrollView>();
			dialog.playerObject = player;
			Set(dialog, "ChangeObject", change);
			Set(dialog, "CancelObject", cancel);
			Set(dialog, "StatusView", status);
			Set(dialog, "Yurushitoparent", parent);
			Set(dialog, "curtain", curtain);
			// A card per companion: the tap on it selects, the parts show its stats.
			Set(dialog, "selectContentPrefab", Engine.BuildAsset(() =>
			{
				GameObject card = Make("ShitoCard", null, typeof(UIEventTrigger));
				foreach (string sprite in new[] { "PowerIcon", "RareIcon", "PlayerObject", "Charge_Icon" }) Make(sprite, card, typeof(UISprite));
				foreach (string label in new[] { "Name_Label", "Power_Level", "Charge_Level" }) Make(label, card, typeof(UILabel));
				Make("Power_Math", card, typeof(UIGrid), typeof(UILabel));
				Make("Charge_Math", card, typeof(UIGrid), typeof(UILabel));
				Make("SelectWindow", card).SetActive(false);
				return card;
			}));
			return go;
		}

		static GameObject FarewellDialogObject(GameObject root, GameObject player)
		{
			GameObject go = Make("FarewellDialog", root, typeof(FarewellDialog));
			FarewellDialog dialog = go.GetComponent<FarewellDialog>();
			dialog.playerObject = player.GetComponent<PlayerObject>();
			dialog.Star_Math = Make("Star_Math", go, typeof(UILabel));
			Make("FarewellButton", go, typeof(UIButton));
			OnClick(Make("FarewellCancelButton", go), dialog, "CancelButton");
			return go;
		}

		// The wallpaper gallery: the grid of pictures, the preview with the name, the flower words
		// and the download button, and the cancel button.
		static GameObject PictureDialogObject(GameObject root)
		{
			GameObject go = Make("BackPictureDialog", root, typeof(BackPictureDialog));
			BackPictureDialog dialog = go.GetComponent<BackPictureDialog>();
			Set(dialog, "pictureGrid", Make("PictureGrid", go, typeof(UIGrid)).GetComponent<UIGrid>());
			GameObject preview = Make("Preview", go, typeof(BackPicturePreview));
			Make("Picture", preview, typeof(UISprite));
			Make("Language", preview, typeof(UILabel));
			OnClick(Make("DownloadButton", preview), preview.GetComponent<BackPicturePreview>(), "pushdownload");
			Set(dialog, "preview", preview.GetComponent<BackPicturePreview>());
			Make("PictureCancelButton", go, typeof(UIButton));
			Set(dialog, "pictureContentPrefab", Engine.BuildAsset(() => Make("Wallpaper", null, typeof(UISprite), typeof(UIEventTrigger))));
			return go;
		}
	}
}
