// Stand-in for Scaleform's SFCamera: the scene component that owns the movie manager.
using UnityEngine;

namespace Scaleform
{
	public class SFCamera : MonoBehaviour
	{
		SFManager manager;

		public SFManager GetSFManager()
		{
			if (manager == null)
				manager = new SFManager();
			return manager;
		}

		/// <summary>The whole screen.</summary>
		public static void GetViewport(ref int x, ref int y, ref int width, ref int height)
		{
			x = 0;
			y = 0;
			width = Screen.width;
			height = Screen.height;
		}
	}
}
