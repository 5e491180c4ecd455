using UnityEngine;

/// <summary>
/// Scaleform のムービーをこのオブジェクトの面に表示する。ムービーは MyRTT と同じく、SFCamera が
/// できたところで MovieClassName のクラスで作られる。
/// </summary>
public class AddScaleform : MyRTT
{
	// ムービーを表示する面のレンダーキュー
	public void SetRenderQueue(int queue)
	{
		renderer.material.renderQueue = queue;
	}
}
