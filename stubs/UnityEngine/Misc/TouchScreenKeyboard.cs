// Stand-in for Unity's on-screen keyboard. The console player types into the open keyboard with
// TouchScreenKeyboard.Type(text), which finishes the input.
namespace UnityEngine
{
	public enum TouchScreenKeyboardType
	{
		Default,
		ASCIICapable,
		NumbersAndPunctuation,
		URL,
		NumberPad,
		PhonePad,
		NamePhonePad,
		EmailAddress,
	}

	public class TouchScreenKeyboard
	{
		static TouchScreenKeyboard open;

		public string text;
		public bool done { get; private set; }
		public bool active { get; private set; }

		TouchScreenKeyboard(string text)
		{
			this.text = text;
			active = true;
		}

		/// <summary>Opens a keyboard holding text; it replaces any keyboard still open.</summary>
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default)
		{
			if (open != null)
				open.active = false;
			open = new TouchScreenKeyboard(text);
			return open;
		}

		/// <summary>Stand-in entry for the player: enters text into the open keyboard and closes it as done. False when none is open.</summary>
		public static bool Type(string text)
		{
			if (open == null)
				return false;
			open.text = text;
			open.done = true;
			open.active = false;
			open = null;
			return true;
		}
	}
}
