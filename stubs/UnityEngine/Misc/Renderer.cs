// Stand-ins for Unity's Renderer, MeshRenderer and SpriteRenderer: they keep their switches,
// material and sprite; nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material shared;

		public bool enabled { get; set; } = true;

		internal override bool IsEnabled { get { return enabled; } }

		/// <summary>The material shared with other renderers.</summary>
		public Material sharedMaterial
		{
			get { return shared; }
			set { shared = value; }
		}

		/// <summary>This renderer's own material: the first read makes a copy of the shared one.</summary>
		public Material material
		{
			get
			{
				if (shared == null || shared.owner != this)
				{
					shared = shared == null ? new Material() : new Material(shared);
					shared.owner = this;
				}
				return shared;
			}
			set
			{
				shared = value;
				if (value != null)
					value.owner = this;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
}
