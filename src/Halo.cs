/*
 * Drives the halo Scaleform movie; both coroutines wait a frame at a time until theMovie is set
 * before invoking it.
 */
using System.Collections;
using Scaleform;
using UnityEngine;

public class Halo : ScaleformMovie<Halo>
{
	// 解放アニメーションで光が広がりきるまでの時間（秒）
	private const float ReleaseTime = 2f;

	public Halo(SFManager sfmgr, SFMovieCreationParams cp)
		: base(sfmgr, cp)
	{
	}

	/// <summary>
	/// 光輪の色をクリアしたワールドの季節にする（1 春、2 夏、3 秋、4 冬）
	/// ムービーの登録を待ってから呼ぶ
	/// </summary>
	public IEnumerator SetSeason(int season)
	{
		while (theMovie == null)
		{
			yield return null;
		}
		theMovie.Invoke("SetSeason", season);
	}

	/// <summary>
	/// 光輪の解放アニメーション
	/// 光が広がりきったらマップ側の解放演出（WorldClear_Effect）に引き継ぐ
	/// </summary>
	public IEnumerator Release()
	{
		while (theMovie == null)
		{
			yield return null;
		}
		theMovie.Invoke("Release");
		// After ReleaseTime seconds, WorldClear_Effect is called on the MapManager found in the
		// scene.
		yield return new WaitForSeconds(ReleaseTime);
		((MapManager)Object.FindObjectOfType(typeof(MapManager))).WorldClear_Effect();
	}
}
