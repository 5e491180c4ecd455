using System.Collections.Generic;

/// <summary>
/// ログインボーナスの賞品ひとつ
/// itemtype は中身（アイテムキー → 個数）の並び、itemrate は抽選の重み。
/// </summary>
public class LoginBonusData
{
	public List<Dictionary<string, int>> itemtype;
	public int itemrate;
}
