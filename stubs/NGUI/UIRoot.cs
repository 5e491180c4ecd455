// Stand-in for NGUI's UIRoot: the virtual screen height the UI is laid out for. With fitWidth the
// manual width fills the screen's width (the height follows the screen's shape); with fitHeight
// the manual height fills the screen's height; with both, whichever keeps the whole area visible.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualWidth = 1280;
	public int manualHeight = 720;
	public bool fitWidth;
	public bool fitHeight = true;

	public int activeHeight
	{
		get
		{
			float screenAspect = (float)Screen.width / Screen.height;
			int widthFitted = (int)System.Math.Round(manualWidth / screenAspect);
			if (fitWidth && fitHeight) return System.Math.Max(widthFitted, manualHeight);
			if (fitWidth) return widthFitted;
			return manualHeight;
		}
	}
}
