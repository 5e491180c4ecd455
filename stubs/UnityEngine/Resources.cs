// Stand-in for the Unity engine's Resources. A prefab path is built by the builder registered in
// Engine.Prefabs; a TextAsset reads the file under the Resources folder (src/Resources, copied
// beside the program) at that path with .json, .txt or .bytes; any other asset is a blank
// placeholder of the type asked for.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public static class Resources
	{
		static readonly string[] textExtensions = { ".json", ".txt", ".bytes" };

		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type type)
		{
			Object prefab = Engine.LoadAsset(path);
			if (prefab != null)
			{
				if (type.IsInstanceOfType(prefab)) return prefab;
				if (typeof(Component).IsAssignableFrom(type)) return ((GameObject)prefab).GetComponent(type);
			}
			if (type == typeof(Object) || type == typeof(TextAsset))
				foreach (string ext in textExtensions)
				{
					string file = Path.Combine(Root, path + ext);
					if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
				}
			if (type == typeof(Object) || type == typeof(GameObject))
				return Engine.BuildAsset(() => new GameObject(Path.GetFileName(path)));
			if (typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
			Object blank = (Object)Activator.CreateInstance(type, true);
			blank.name = Path.GetFileName(path);
			return blank;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> found = new List<T>();
			string dir = Path.Combine(Root, path);
			if (Directory.Exists(dir))
			{
				string[] files = Directory.GetFiles(dir);
				Array.Sort(files, StringComparer.Ordinal);
				foreach (string file in files)
				{
					T asset = Load(Path.Combine(path, Path.GetFileNameWithoutExtension(file)), typeof(T)) as T;
					if (asset != null) found.Add(asset);
				}
			}
			return found.ToArray();
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }

		public static ResourceRequest LoadAsync(string path, Type type)
		{
			return new ResourceRequest { asset = Load(path, type), isDone = true };
		}

		public static void UnloadAsset(Object assetToUnload) { }
	}
}
