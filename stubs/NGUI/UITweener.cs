// Stand-in for NGUI's UITweener: the base of the tweens. While enabled it advances on the game
// clock (Time.deltaTime) after its delay and sets the value between from and to. A one-shot tween
// that reaches its duration sets the end value, switches itself off and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mElapsed;

	/// <summary>Sets the value for a point of the tween: 0 is from, 1 is to.</summary>
	protected abstract void OnUpdate(float factor);

	void Update()
	{
		mElapsed += Time.deltaTime;
		if (mElapsed < delay) return;
		float t = duration > 0f ? (mElapsed - delay) / duration : 1f;

		if (style == Style.Loop)
		{
			OnUpdate(t - (float)System.Math.Floor(t));
			return;
		}
		if (style == Style.PingPong)
		{
			float f = t - 2f * (float)System.Math.Floor(t / 2f);
			OnUpdate(f > 1f ? 2f - f : f);
			return;
		}
		if (t < 1f)
		{
			OnUpdate(t);
			return;
		}
		OnUpdate(1f);
		enabled = false;
		EventDelegate.Execute(onFinished);
	}

	/// <summary>Starts over: the time goes back to zero and the value to from.</summary>
	public void ResetToBeginning()
	{
		mElapsed = 0f;
		OnUpdate(0f);
	}

	/// <summary>Gets the tween of type T on go, adding one if there is none, and starts it over
	/// as a one-shot tween of the given duration.</summary>
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.style = Style.Once;
		comp.duration = duration;
		comp.mElapsed = 0f;
		comp.enabled = true;
		return comp;
	}

	/// <summary>After Begin: a zero duration jumps to the end value at once and stops.</summary>
	protected void FinishIfInstant()
	{
		if (duration > 0f) return;
		OnUpdate(1f);
		enabled = false;
	}

	protected static float Lerp(float from, float to, float factor)
	{
		return from * (1f - factor) + to * factor;
	}

	protected static Vector3 Lerp(Vector3 from, Vector3 to, float factor)
	{
		return from * (1f - factor) + to * factor;
	}
}
