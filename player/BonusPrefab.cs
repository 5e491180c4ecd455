// The bonus dialog prefab that BonusDialog instantiates, and the parts of its scene that the
// dialog's handler looks up. The prefab holds the handler, the halftone, the caption, the bonus
// code and friend code bars and fields (labels that the typed codes are read from), the label
// showing the user's ID and the send, copy and close buttons, with the NGUI press, release and
// click of each wired to the handler's touch-down, touch-up and tap methods.
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		public static void RegisterBonus()
		{
			Engine.Prefabs["BonusDialog/BonusDialog"] = () =>
			{
				GameObject root = Make("BonusDialog", null);
				GameObject panel = Make("BonusDialogEventHandler", root, typeof(BonusDialogEventHandler));
				BonusDialogEventHandler handler = panel.GetComponent<BonusDialogEventHandler>();
				Make("bonus_dialog_halftone", panel, typeof(UI2DSprite));
				Make("bonus_dialog_caption", panel, typeof(UI2DSprite));
				Make("bonus_dialog_bonuscode_bar", panel, typeof(UI2DSprite));
				Make("bonus_dialog_bonus_input", panel, typeof(UI2DSprite));
				Make("bonus_dialog_bonus_code", panel, typeof(UILabel));
				Make("bonus_dialog_frendcode_bar", panel, typeof(UI2DSprite));
				Make("bonus_dialog_friend_input", panel, typeof(UI2DSprite));
				Make("bonus_dialog_friend_code", panel, typeof(UILabel));
				Make("bonus_dialog_your_id", panel, typeof(UILabel));
				BonusButton("bonus_dialog_send_bonus", panel, handler, "Bonus", typeof(UI2DSprite));
				BonusButton("bonus_dialog_send_friend", panel, handler, "Friend", typeof(UI2DSprite));
				BonusButton("bonus_dialog_copy_id", panel, handler, "Copy", typeof(UI2DSprite));
				// A uniSWF button that plays Over, Out and Click; nothing waits for its labels.
				BonusButton("bonus_dialog_close", panel, handler, "Close", typeof(MovieClipBehaviour));
				return root;
			};
		}

		/// <summary>
		/// What the bonus dialog finds in the scene it opens over: the Scaleform host BonusAnimation
		/// (its movie, MenuDialogs, is made once the handler enables the host; the movie needs an
		/// SFCamera in the scene) and the connecting overlay, background and animation, which wait
		/// off screen.
		/// </summary>
		static void BonusSceneParts()
		{
			GameObject host = Make("BonusAnimation", null, typeof(MeshRenderer), typeof(AddScaleform));
			AddScaleform movie = host.GetComponent<AddScaleform>();
			movie.SwfName = "MenuDialogs.swf";
			movie.MovieClassName = "MenuDialogs";
			movie.enabled = false;
			Make("connecting_background", null, typeof(UI2DSprite)).transform.localPosition = new Vector3(0f, 2000f, 0f);
			Make("ConnectingAnimation", null).transform.localPosition = new Vector3(0f, 2000f, 0f);
		}

		static void BonusButton(string name, GameObject parent, BonusDialogEventHandler handler, string method, System.Type widget)
		{
			UIEventTrigger trigger = Make(name, parent, widget, typeof(UIEventTrigger)).GetComponent<UIEventTrigger>();
			trigger.onPress.Add(new EventDelegate(handler, "OnTouchDown" + method));
			trigger.onRelease.Add(new EventDelegate(handler, "OnTouchUp" + method));
			trigger.onClick.Add(new EventDelegate(handler, "OnTap" + method));
		}
	}
}
