// Stand-in for NGUI's UILabel: a widget that holds its text (colour tags such as "[ff0000]" kept
// as written); draws nothing.
using UnityEngine;

public class UILabel : UIWidget
{
	string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}
