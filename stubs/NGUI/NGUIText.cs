// Stand-in for NGUI's NGUIText: the text helpers the game uses.
using System.Text.RegularExpressions;

public static class NGUIText
{
	static readonly Regex Symbols = new Regex(@"\[(?:[0-9a-fA-F]{6}(?:[0-9a-fA-F]{2})?|-|/?(?:b|i|u|s|sub|sup)|url=[^\]]*|/url)\]");

	/// <summary>The text without its colour and style tags ("[ff0000]", "[-]", "[b]" ...).</summary>
	public static string StripSymbols(string text)
	{
		return text == null ? null : Symbols.Replace(text, "");
	}
}
