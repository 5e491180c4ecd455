// Stand-in for Unity's Camera: keeps its target texture; Camera.main is the first enabled camera
// in the scene tagged MainCamera, or else the first enabled camera. Screen and world coordinates
// are the same.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public RenderTexture targetTexture;

		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera c in Object.FindObjectsOfType(typeof(Camera)))
				{
					if (!c.enabled)
						continue;
					if (c.gameObject.tag == "MainCamera")
						return c;
					if (first == null)
						first = c;
				}
				return first;
			}
		}

		/// <summary>Returns the point unchanged: the stand-in draws nothing, so no projection applies.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return position;
		}
	}
}
