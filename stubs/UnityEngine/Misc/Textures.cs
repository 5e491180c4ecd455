// Stand-ins for Unity's Texture, Texture2D, RenderTexture and Sprite: sizes and pixels are kept;
// nothing reaches a GPU, so a texture's native handle is just a number of its own.
using System;

namespace UnityEngine
{
	public class Texture : Object
	{
		static int lastHandle;
		readonly int handle = ++lastHandle;

		public int width { get; set; }
		public int height { get; set; }

		/// <summary>A handle unique to this texture.</summary>
		public IntPtr GetNativeTexturePtr()
		{
			return new IntPtr(handle);
		}
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D()
		{
		}

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		/// <summary>Replaces every pixel, row by row from the bottom; the array must fill the texture.</summary>
		public void SetPixels(Color[] colors)
		{
			if (colors.Length != width * height)
				throw new ArgumentException("Array size must be at least width*height");
			pixels = (Color[])colors.Clone();
		}

		/// <summary>Would upload the pixels; there is nothing to upload to.</summary>
		public void Apply()
		{
		}
	}

	public class RenderTexture : Texture
	{
	}

	public class Sprite : Object
	{
	}
}
