// Stand-in for NGUI's UIPanel: holds alpha, depth and the clip region (baseClipRegion is the
// centre x, y and the size w, h; clipOffset shifts it). Nothing is drawn or clipped.
using UnityEngine;

public class UIPanel : UIRect
{
	float mAlpha = 1f;
	int mDepth;

	public Vector2 clipOffset;
	public Vector4 baseClipRegion;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = value < 0f ? 0f : value > 1f ? 1f : value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	/// <summary>Centre of the clip region in the panel's own space.</summary>
	internal Vector2 clipCenter { get { return new Vector2(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y); } }

	/// <summary>Size of the clip region.</summary>
	internal Vector2 clipSize { get { return new Vector2(baseClipRegion.z, baseClipRegion.w); } }
}
