// Stand-in for NGUI's UISprite: a widget that holds the name of its atlas sprite; draws nothing.
public class UISprite : UIWidget
{
	public string spriteName;
}
