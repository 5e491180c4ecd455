/*
 * Holds the live Yurushito movies in one static list: each adds itself when created and removes
 * itself in ClearMovie, and SetPlayer moves one to index 0.
 */
using System.Collections.Generic;

/// <summary>
/// 表示中のユルシトのムービーの一覧。0 がプレイヤーのユルシト、1 が敵(ボス)。
/// </summary>
public static class YurushitoMan
{
	private static readonly List<Yurushito> movies = new List<Yurushito>();

	// 作られた順に後ろへ入る
	public static void Add(Yurushito movie)
	{
		movies.Add(movie);
	}

	// プレイヤーのムービーを先頭(0)に置く
	public static void SetPlayer(Yurushito movie)
	{
		// Removing first keeps the movie from appearing twice.
		movies.Remove(movie);
		movies.Insert(0, movie);
	}

	public static void Remove(Yurushito movie)
	{
		movies.Remove(movie);
	}

	public static Yurushito Get(int index)
	{
		return movies[index];
	}

	public static int Count()
	{
		return movies.Count;
	}

	public static void Clear()
	{
		movies.Clear();
	}
}
