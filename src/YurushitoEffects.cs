/*
 * Plays battle and capture effects on a Scaleform movie and, for capture effects, tells a
 * CaptureManager when they end by watching the background clip's current label. SetCaptureManager
 * must come before Catch, Miss or Reverse, which start their waiting coroutines on that manager.
 * Catch and Miss wait out the Catching section, then call CheckAnimationEndState; Reverse does the
 * same, then waits out the Reverse section and calls CheckAnimationReverseEndState.
 */
using System.Collections;
using pumpkin.display;
using Scaleform;
using UnityEngine;

/// <summary>
/// バトルと捕獲のエフェクトの Scaleform ムービー。シーンの YurushitoEffects オブジェクトに表示する。
/// 捕獲の演出(Catch / Miss / Reverse)が終わったら CaptureManager に知らせる。
/// 捕獲の演出は背景(CatchEffectBack)の区間と同じ長さなので、背景の区間が終わったところで終わりとする。
/// </summary>
public class YurushitoEffects : ScaleformMovie<YurushitoEffects>
{
	private CaptureManager captureManager;

	public YurushitoEffects(SFManager sfmgr, SFMovieCreationParams cp)
		: base(sfmgr, cp)
	{
	}

	/// <summary>
	/// 季節のエフェクトにする(1 春, 2 夏, 3 秋, 4 冬, 5 その他, 6 月)。ムービーの登録を待ってから
	/// </summary>
	public IEnumerator SetSeason(int season)
	{
		while (theMovie == null)
		{
			yield return null;
		}
		theMovie.Invoke("SetSeason", season);
	}

	// エネルギーチャージ
	public void Charge()
	{
		theMovie.Invoke("Charge");
	}

	// 攻撃
	public void Attack()
	{
		theMovie.Invoke("Attack");
	}

	// 捕獲の演出の終わりを知らせる先
	public void SetCaptureManager(CaptureManager m)
	{
		captureManager = m;
	}

	// 捕獲成功(net 1～3)
	public void Catch(int net)
	{
		theMovie.Invoke("Catch", net);
		captureManager.StartCoroutine(WaitCatchEnd());
	}

	// 捕獲失敗
	public void Miss(int net)
	{
		theMovie.Invoke("Miss", net);
		captureManager.StartCoroutine(WaitCatchEnd());
	}

	// 逆転昇天(失敗のあとに逆転の演出が続く)
	public void Reverse(int net)
	{
		theMovie.Invoke("Reverse", net);
		captureManager.StartCoroutine(WaitReverseEnd());
	}

	private IEnumerator WaitCatchEnd()
	{
		yield return captureManager.StartCoroutine(WaitEffectBack("Catching"));
		captureManager.CheckAnimationEndState();
	}

	private IEnumerator WaitReverseEnd()
	{
		yield return captureManager.StartCoroutine(WaitCatchEnd());
		// CheckAnimationEndState が背景の逆転の区間を再生している
		yield return captureManager.StartCoroutine(WaitEffectBack("Reverse"));
		captureManager.CheckAnimationReverseEndState();
	}

	// 背景の label の区間が終わるまで待つ(背景はこのフレームのうちに label から再生される)
	private IEnumerator WaitEffectBack(string label)
	{
		MovieClip back = GameObject.Find("CatchEffectBack").GetComponent<MovieClipBehaviour>().movieClip;
		// Yields before the first check, so the label is read only after the background has
		// started it; the wait ends on the first frame whose label is no longer the given one.
		do
		{
			yield return null;
		}
		while (back.currentLabel == label);
	}
}
