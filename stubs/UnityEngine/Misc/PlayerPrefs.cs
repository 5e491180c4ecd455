// Stand-in for Unity's PlayerPrefs: int, float and string values by key, kept as JSON in the file
// Stubs.Settings.PrefsPath. The file is read on first use and again whenever the path changes;
// every change is written straight back.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		/// <summary>The file's layout: one table per value type; a key lives in one table only.</summary>
		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		// Floats such as NaN are kept too, as Unity keeps them.
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals };

		static Store store;
		static string loadedPath;

		static Store Current
		{
			get
			{
				string path = Stubs.Settings.PrefsPath;
				if (store == null || path != loadedPath)
				{
					store = File.Exists(path) && new FileInfo(path).Length > 0 ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path), options) : new Store();
					loadedPath = path;
				}
				return store;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			int v;
			return Current.ints.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			float v;
			return Current.floats.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string v;
			return Current.strings.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Remove(key);
			store.ints[key] = value;
			Save();
		}

		public static void SetFloat(string key, float value)
		{
			Remove(key);
			store.floats[key] = value;
			Save();
		}

		public static void SetString(string key, string value)
		{
			Remove(key);
			store.strings[key] = value;
			Save();
		}

		public static bool HasKey(string key)
		{
			Store s = Current;
			return s.ints.ContainsKey(key) || s.floats.ContainsKey(key) || s.strings.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Remove(key);
			Save();
		}

		public static void DeleteAll()
		{
			Store s = Current;
			s.ints.Clear();
			s.floats.Clear();
			s.strings.Clear();
			Save();
		}

		/// <summary>Writes every value to the file.</summary>
		public static void Save()
		{
			Store s = Current;
			string dir = Path.GetDirectoryName(Path.GetFullPath(loadedPath));
			Directory.CreateDirectory(dir);
			File.WriteAllText(loadedPath, JsonSerializer.Serialize(s, options));
		}

		static void Remove(string key)
		{
			Store s = Current;
			s.ints.Remove(key);
			s.floats.Remove(key);
			s.strings.Remove(key);
		}
	}
}
