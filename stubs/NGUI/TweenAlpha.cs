// Stand-in for NGUI's TweenAlpha: tweens the alpha of the widget or panel on the same object.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float value
	{
		get { return GetComponent<UIRect>().alpha; }
		set { GetComponent<UIRect>().alpha = value; }
	}

	protected override void OnUpdate(float factor) { value = Lerp(from, to, factor); }

	/// <summary>Tweens go's alpha from its value now to alpha over duration seconds.</summary>
	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		comp.FinishIfInstant();
		return comp;
	}
}
