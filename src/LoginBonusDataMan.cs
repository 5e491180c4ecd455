using System.Collections.Generic;

/// <summary>
/// ログインボーナスの賞品表
/// item は袋から引く賞品（9個まで）、sp_item は5日ごとの特別賞品（カレンダーに出す）。
/// </summary>
public class LoginBonusDataMan
{
	public List<LoginBonusData> item;
	public LoginBonusData sp_item;
}
