// Stand-ins for Unity's immediate-mode GUI types: styles keep their settings; Box and Label draw
// nothing.
namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight,
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public int fontSize;
		public bool wordWrap;
		public TextAnchor alignment;

		public GUIStyle()
		{
		}

		/// <summary>A copy of other, with its own state.</summary>
		public GUIStyle(GUIStyle other)
		{
			normal = new GUIStyleState { background = other.normal.background, textColor = other.normal.textColor };
			fontSize = other.fontSize;
			wordWrap = other.wordWrap;
			alignment = other.alignment;
		}
	}

	public class GUISkin : ScriptableObject
	{
		public GUIStyle box = new GUIStyle();
	}

	public static class GUI
	{
		public static GUISkin skin = new GUISkin();

		public static void Box(Rect position, string text, GUIStyle style)
		{
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
		}
	}
}
