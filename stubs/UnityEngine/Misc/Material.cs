// Stand-ins for Unity's Material and Shader: a material keeps its render queue, colour and float
// properties; shader property names get stable ids.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<int, float> floats = new Dictionary<int, float>();

		/// <summary>The renderer this material was copied for, if any (see Renderer.material).</summary>
		internal Renderer owner;

		public int renderQueue = 2000;
		public Color color = Color.white;

		public Material()
		{
		}

		/// <summary>A copy of source with its name, queue, colour and floats.</summary>
		public Material(Material source)
		{
			name = source.name;
			renderQueue = source.renderQueue;
			color = source.color;
			floats = new Dictionary<int, float>(source.floats);
		}

		public void SetFloat(int nameID, float value) { floats[nameID] = value; }
		public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }

		public float GetFloat(int nameID)
		{
			float v;
			return floats.TryGetValue(nameID, out v) ? v : 0f;
		}
		public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

		/// <summary>The same name always gives the same id.</summary>
		public static int PropertyToID(string name)
		{
			int id;
			if (!ids.TryGetValue(name, out id))
			{
				id = ids.Count + 1;
				ids[name] = id;
			}
			return id;
		}
	}
}
