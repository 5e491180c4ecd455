// Helpers for the NGUI stand-in: positions relative to an ancestor and widget rectangles, in the
// engine stand-in's placement model (a child's position is its parent's plus its local one).
using UnityEngine;

internal static class UIGeometry
{
	/// <summary>Position of t measured in the space of its ancestor (t's own position there).</summary>
	public static Vector3 PositionIn(Transform ancestor, Transform t)
	{
		Vector3 p = Vector3.zero;
		for (; t != null && t != ancestor; t = t.parent) p = p + t.localPosition;
		return p;
	}

	/// <summary>Fraction of the width and height that lies left of and below the pivot.</summary>
	public static Vector2 PivotOffset(UIWidget.Pivot pivot)
	{
		float x = 0.5f, y = 0.5f;
		if (pivot == UIWidget.Pivot.TopLeft || pivot == UIWidget.Pivot.Left || pivot == UIWidget.Pivot.BottomLeft) x = 0f;
		else if (pivot == UIWidget.Pivot.TopRight || pivot == UIWidget.Pivot.Right || pivot == UIWidget.Pivot.BottomRight) x = 1f;
		if (pivot == UIWidget.Pivot.BottomLeft || pivot == UIWidget.Pivot.Bottom || pivot == UIWidget.Pivot.BottomRight) y = 0f;
		else if (pivot == UIWidget.Pivot.TopLeft || pivot == UIWidget.Pivot.Top || pivot == UIWidget.Pivot.TopRight) y = 1f;
		return new Vector2(x, y);
	}

	/// <summary>The rectangle covering the enabled widgets in root and below it (active objects
	/// only), in root's space. False when there are none.</summary>
	public static bool WidgetBounds(Transform root, out Vector2 min, out Vector2 max)
	{
		min = new Vector2(float.MaxValue, float.MaxValue);
		max = new Vector2(float.MinValue, float.MinValue);
		bool any = false;
		foreach (UIWidget w in root.gameObject.GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled) continue;
			Vector3 p = PositionIn(root, w.transform);
			Vector2 po = PivotOffset(w.pivot);
			float x0 = p.x - po.x * w.width, y0 = p.y - po.y * w.height;
			if (x0 < min.x) min.x = x0;
			if (y0 < min.y) min.y = y0;
			if (x0 + w.width > max.x) max.x = x0 + w.width;
			if (y0 + w.height > max.y) max.y = y0 + w.height;
			any = true;
		}
		return any;
	}
}
