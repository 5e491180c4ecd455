// The option dialog prefab that OptionDialog instantiates: the handler object that it looks up by
// name, the halftone, the BGM, SE and auto-save switches (labels that show ON or OFF) and the
// close button, with the NGUI press, release and click of each wired to the handler's
// touch-down, touch-up and tap methods.
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		public static void RegisterOption()
		{
			Engine.Prefabs["OptionDialog/OptionDialog"] = () =>
			{
				GameObject root = Make("OptionDialog", null);
				GameObject panel = Make("OptionDialogEventHandler", root, typeof(OptionEventHandler));
				OptionEventHandler handler = panel.GetComponent<OptionEventHandler>();
				Make("option_dialog_halftone", panel, typeof(UI2DSprite));
				OptionButton("option_dialog_bgm", panel, handler, "BGM", typeof(UILabel));
				OptionButton("option_dialog_se", panel, handler, "SE", typeof(UILabel));
				OptionButton("option_dialog_autosave", panel, handler, "AutoSave", typeof(UILabel));
				OptionButton("option_dialog_close", panel, handler, "Close", typeof(UI2DSprite));
				return root;
			};
		}

		static void OptionButton(string name, GameObject parent, OptionEventHandler handler, string method, System.Type widget)
		{
			UIEventTrigger trigger = Make(name, parent, widget, typeof(UIEventTrigger)).GetComponent<UIEventTrigger>();
			trigger.onPress.Add(new EventDelegate(handler, "onTouchDown" + method));
			trigger.onRelease.Add(new EventDelegate(handler, "onTouchUp" + method));
			trigger.onClick.Add(new EventDelegate(handler, "onTap" + method));
		}
	}
}
