// Stand-in for NGUI's UIGrid: lays its active children out in cells of cellWidth by cellHeight
// along its arrangement, placed around the pivot. It lays out when it starts and again whenever it
// is switched back on, then switches itself off, as NGUI's grid does.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;

	void OnEnable() { Reposition(); }

	void Start()
	{
		Reposition();
		enabled = false;
	}

	/// <summary>Places the active children one cell apart, keeping each one's z; then a
	/// UICenterOnChild on the same object centres the nearest child again.</summary>
	public void Reposition()
	{
		int count = 0;
		for (int i = 0; i < transform.childCount; i++)
			if (transform.GetChild(i).gameObject.activeSelf) count++;
		if (count == 0) return;

		bool horizontal = arrangement == Arrangement.Horizontal;
		float spanX = horizontal ? (count - 1) * cellWidth : 0f;
		float spanY = horizontal ? 0f : (count - 1) * cellHeight;
		Vector2 po = UIGeometry.PivotOffset(pivot);
		float shiftX = spanX * po.x;
		float shiftY = -spanY * (1f - po.y);

		int index = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeSelf) continue;
			float x = horizontal ? index * cellWidth : 0f;
			float y = horizontal ? 0f : -index * cellHeight;
			child.localPosition = new Vector3(x - shiftX, y - shiftY, child.localPosition.z);
			index++;
		}

		UICenterOnChild center = GetComponent<UICenterOnChild>();
		if (center != null) center.Recenter();
	}
}
