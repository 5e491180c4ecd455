// Stand-in for NGUI's UI2DSprite: a widget that shows a Unity Sprite, with a fill amount; draws
// nothing. A sprite put in nextSprite becomes sprite2D on the widget's next update.
using UnityEngine;

public class UI2DSprite : UIWidget
{
	Sprite mSprite;

	public Sprite nextSprite;
	public float fillAmount = 1f;

	public Sprite sprite2D
	{
		get { return mSprite; }
		set { mSprite = value; }
	}

	void Update()
	{
		if (nextSprite != null)
		{
			if (nextSprite != mSprite) mSprite = nextSprite;
			nextSprite = null;
		}
	}
}
