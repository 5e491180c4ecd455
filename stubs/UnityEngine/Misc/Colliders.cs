// Stand-ins for Unity's Collider, Collider2D, BoxCollider2D and Physics2D: colliders keep their
// switch and box size; a point test finds the first enabled box on an active object that holds it.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		internal override bool IsEnabled { get { return enabled; } }
	}

	public class Collider2D : Component
	{
		public bool enabled { get; set; } = true;

		internal override bool IsEnabled { get { return enabled; } }
	}

	public class BoxCollider2D : Collider2D
	{
		/// <summary>Width and height of the box, centred on the object's position.</summary>
		public Vector2 size = new Vector2(1f, 1f);
	}

	public static class Physics2D
	{
		/// <summary>The first enabled box in the scene, on an active object, whose bounds contain the point.</summary>
		public static Collider2D OverlapPoint(Vector2 point)
		{
			foreach (BoxCollider2D box in Object.FindObjectsOfType(typeof(BoxCollider2D)))
			{
				if (!box.enabled)
					continue;
				Vector2 centre = box.transform.position;
				if (System.Math.Abs(point.x - centre.x) <= box.size.x / 2f && System.Math.Abs(point.y - centre.y) <= box.size.y / 2f)
					return box;
			}
			return null;
		}
	}
}
