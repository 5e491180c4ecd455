/*
 * Scaleform movie for the login bonus background, passing day counts and prize lists to movie
 * functions.
 */
using System.Collections.Generic;
using Scaleform;

public class LoginBonusBack : ScaleformMovie<LoginBonusBack>
{
	public LoginBonusBack(SFManager sfmgr, SFMovieCreationParams cp)
		: base(sfmgr, cp)
	{
	}

	// 連続ログイン日数
	public void SetTotalDay(int day)
	{
		theMovie.Invoke("SetTotalDay", day);
	}

	// 背景が下りきった
	public void Landing()
	{
		theMovie.Invoke("Landing");
	}

	// 袋を選ぶ案内
	public void Select()
	{
		theMovie.Invoke("Select");
	}

	// 手に入れた賞品（アイテムキーと個数を順に渡す）
	public void TestGet(List<Dictionary<string, int>> prize)
	{
		theMovie.Invoke("TestGet", Items(prize).ToArray());
	}

	// 特別賞品までの日数と特別賞品
	public void Calendar(int daysToSpecial, List<Dictionary<string, int>> specialPrize)
	{
		List<object> args = Items(specialPrize);
		// The day count goes first, then the flattened prize pairs.
		args.Insert(0, daysToSpecial);
		theMovie.Invoke("Calendar", args.ToArray());
	}

	private static List<object> Items(List<Dictionary<string, int>> prize)
	{
		List<object> items = new List<object>();
		// Flattens prizes into alternating key and count, e.g. [{coin:3},{star:1}] becomes coin,
		// 3, star, 1; a dictionary with several entries adds them in its enumeration order.
		foreach (Dictionary<string, int> unit in prize)
		{
			foreach (KeyValuePair<string, int> item in unit)
			{
				items.Add(item.Key);
				items.Add(item.Value);
			}
		}
		return items;
	}
}
