// Stand-in for NGUI's TweenRotation: tweens transform.localEulerAngles from "from" to "to" (in
// degrees, so 0 to 360 is a full turn).
using UnityEngine;

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 value
	{
		get { return transform.localEulerAngles; }
		set { transform.localEulerAngles = value; }
	}

	protected override void OnUpdate(float factor) { value = Lerp(from, to, factor); }
}
