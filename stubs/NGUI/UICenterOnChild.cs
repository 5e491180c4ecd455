// Stand-in for NGUI's UICenterOnChild: centres a child of its object in the clip region of the
// scroll view above it, at once (NGUI springs there), and remembers the centred object.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public GameObject centeredObject { get; private set; }

	void OnEnable() { Recenter(); }

	/// <summary>Centres the active child nearest to the centre of the view.</summary>
	public void Recenter()
	{
		UIScrollView view = gameObject.GetComponentInParent<UIScrollView>();
		if (view == null) return;
		Vector2 center = view.panel.clipCenter;
		Transform nearest = null;
		float best = float.MaxValue;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeSelf) continue;
			Vector3 p = UIGeometry.PositionIn(view.transform, child);
			float d = (new Vector2(p.x, p.y) - center).sqrMagnitude;
			if (d < best) { best = d; nearest = child; }
		}
		if (nearest != null) CenterOn(nearest);
	}

	/// <summary>Moves the scroll view so target sits at the centre of its clip region, along the
	/// directions the view moves in.</summary>
	public void CenterOn(Transform target)
	{
		centeredObject = target != null ? target.gameObject : null;
		UIScrollView view = gameObject.GetComponentInParent<UIScrollView>();
		if (view == null || target == null) return;
		Vector3 p = UIGeometry.PositionIn(view.transform, target);
		Vector2 center = view.panel.clipCenter;
		Vector3 offset = Vector3.zero;
		if (view.canMoveHorizontally) offset.x = center.x - p.x;
		if (view.canMoveVertically) offset.y = center.y - p.y;
		view.MoveRelative(offset);
	}
}
