// The alert dialog prefabs that AlertDialog instantiates: the handler on the child of the root
// (the tutorial variant is told apart by the root's clone name, AlertDialogTutorial(Clone)) and
// the parts it looks up by name, with the NGUI buttons' press, release and click wired to its
// touch-down, touch-up and tap methods.
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		public static void RegisterAlert()
		{
			Engine.Prefabs["AlertDialog/AlertDialog"] = () => AlertPrefab("AlertDialog", false);
			Engine.Prefabs["AlertDialog/AlertDialogTutorial"] = () => AlertPrefab("AlertDialogTutorial", true);
		}

		// The normal alert has the split background (bg_header, bg_center, bg_footer) that
		// SetDialogHeight resizes; the tutorial one also has the single "bg" that
		// StartTutorialOpenEffect sizes.
		static GameObject AlertPrefab(string name, bool tutorial)
		{
			GameObject root = Make(name, null);
			GameObject panel = Make("AlertDialogEventHandler", root, typeof(AlertDialogEventHandler));
			AlertDialogEventHandler handler = panel.GetComponent<AlertDialogEventHandler>();

			Make("alert_halftone", panel, typeof(UI2DSprite));
			if (tutorial) Make("bg", panel, typeof(UI2DSprite));
			Make("bg_header", panel, typeof(UI2DSprite));
			Make("bg_center", panel, typeof(UI2DSprite)).GetComponent<UI2DSprite>().height = 400;
			Make("bg_footer", panel, typeof(UI2DSprite));
			Make("AlertLabel_Title", panel, typeof(UILabel));
			Make("AlertLabel", panel, typeof(UILabel));
			Make("coinMark", panel, typeof(UI2DSprite));

			AlertButton("YesButton", panel, handler, "OnTouchDownYes", "OnTouchUpYes", "onTapYes");
			AlertButton("NoButton", panel, handler, "onTouchDownNo", "onTouchUpNo", "onTapNo");
			AlertButton("closeButton", panel, handler, "onTouchDownClose", "onTouchUpClose", "onTapClose");
			AlertButton("OkButton", panel, handler, "onTouchDownOk", "onTouchUpOk", "onTapOk");

			// uniSWF buttons that SetButtonType shows and hides; the handler binds no taps to them.
			foreach (string clip in new[] { "AlertReceiveButton", "SkipButton", "RetryButton", "AlertGiveUpButton", "NeverGiveUpButton" })
				Make(clip, panel, typeof(MeshRenderer), typeof(BoxCollider2D), typeof(MovieClipBehaviour));
			return root;
		}

		static void AlertButton(string name, GameObject parent, AlertDialogEventHandler handler, string down, string up, string tap)
		{
			UIEventTrigger trigger = Make(name, parent, typeof(UI2DSprite), typeof(UIEventTrigger)).GetComponent<UIEventTrigger>();
			trigger.onPress.Add(new EventDelegate(handler, down));
			trigger.onRelease.Add(new EventDelegate(handler, up));
			trigger.onClick.Add(new EventDelegate(handler, tap));
		}
	}
}
