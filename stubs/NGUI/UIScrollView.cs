// Stand-in for NGUI's UIScrollView: moves its panel (the content moves, the clip region stays in
// place) for Scroll and ResetPosition, kept inside the bounds of the widgets it holds, and for a
// drag that is pressed inside its clip region, by the drag's distance along the directions it
// moves in (isDragging while it moves).
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
	}

	public Movement movement = Movement.Horizontal;
	public float scrollWheelFactor = 0.25f;

	public bool isDragging { get; set; }

	bool pressed;
	Vector3 lastPos;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	internal bool canMoveHorizontally { get { return movement != Movement.Vertical; } }
	internal bool canMoveVertically { get { return movement != Movement.Horizontal; } }

	// The drag as NGUI's UICamera hands it on: the press, each move of the held button, the release.
	void Update()
	{
		Vector3 at = Input.mousePosition;
		if (Input.GetMouseButtonDown(0))
		{
			Vector2 c = panel.clipCenter, s = panel.clipSize;
			Vector3 p = transform.position;
			pressed = System.Math.Abs(at.x - p.x - c.x) <= s.x * 0.5f && System.Math.Abs(at.y - p.y - c.y) <= s.y * 0.5f;
		}
		else if (pressed && Input.GetMouseButton(0) && at != lastPos)
		{
			isDragging = true;
			MoveRelative(new Vector3(canMoveHorizontally ? at.x - lastPos.x : 0f, canMoveVertically ? at.y - lastPos.y : 0f, 0f));
		}
		else if (!Input.GetMouseButton(0))
			pressed = isDragging = false;
		lastPos = at;
	}

	/// <summary>Scrolls as a mouse wheel would: delta times scrollWheelFactor views along the
	/// scroll direction (positive goes right or down), then keeps the content in view.</summary>
	public void Scroll(float delta)
	{
		if (!enabled || !gameObject.activeInHierarchy || scrollWheelFactor == 0f) return;
		UIPanel p = panel;
		float amount = delta * scrollWheelFactor;
		if (movement == Movement.Horizontal) MoveRelative(new Vector3(-amount * p.clipSize.x, 0f, 0f));
		else MoveRelative(new Vector3(0f, amount * p.clipSize.y, 0f));
		RestrictWithinBounds();
	}

	/// <summary>Puts the top-left of the content at the top-left of the clip region, along the
	/// directions the view moves in.</summary>
	public void ResetPosition()
	{
		if (!gameObject.activeInHierarchy) return;
		Vector2 min, max;
		if (!UIGeometry.WidgetBounds(transform, out min, out max)) return;
		UIPanel p = panel;
		Vector2 c = p.clipCenter, s = p.clipSize;
		Vector3 offset = Vector3.zero;
		if (canMoveHorizontally) offset.x = (c.x - s.x * 0.5f) - min.x;
		if (canMoveVertically) offset.y = (c.y + s.y * 0.5f) - max.y;
		MoveRelative(offset);
	}

	/// <summary>Moves the content so no empty space shows where content could be, or, when the
	/// content is smaller than the view, so it lies wholly inside the view.</summary>
	internal void RestrictWithinBounds()
	{
		Vector2 min, max;
		if (!UIGeometry.WidgetBounds(transform, out min, out max)) return;
		UIPanel p = panel;
		Vector2 c = p.clipCenter, s = p.clipSize;
		Vector3 offset = Vector3.zero;
		if (canMoveHorizontally) offset.x = Constrain(min.x, max.x, c.x - s.x * 0.5f, c.x + s.x * 0.5f);
		if (canMoveVertically) offset.y = Constrain(min.y, max.y, c.y - s.y * 0.5f, c.y + s.y * 0.5f);
		MoveRelative(offset);
	}

	static float Constrain(float contentMin, float contentMax, float viewMin, float viewMax)
	{
		bool larger = contentMax - contentMin > viewMax - viewMin;
		if (larger ? contentMin > viewMin : contentMin < viewMin) return viewMin - contentMin;
		if (larger ? contentMax < viewMax : contentMax > viewMax) return viewMax - contentMax;
		return 0f;
	}

	/// <summary>Moves the content by offset (in the panel's space) and the clip offset back by
	/// the same amount, so the clip region stays where it is.</summary>
	internal void MoveRelative(Vector3 offset)
	{
		if (offset.x == 0f && offset.y == 0f && offset.z == 0f) return;
		transform.localPosition = transform.localPosition + offset;
		UIPanel p = panel;
		p.clipOffset = new Vector2(p.clipOffset.x - offset.x, p.clipOffset.y - offset.y);
	}
}
