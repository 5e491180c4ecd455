// Stand-in for the Unity engine's player loop: the live objects, the frame (Start, Update,
// coroutines, LateUpdate, OnGUI, end of frame, destruction, scene loading), messages sent by
// name, the scenes by name and build index, and the prefab assets that Resources.Load returns.
// Scenes and prefabs are built by code registered here (the player's builders stand in for the
// engine's scene and prefab files).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public sealed class Scene
		{
			public string Name;
			public Action Build;
		}

		/// <summary>The scenes in build order: a scene's index here is its build index.</summary>
		public static readonly List<Scene> Scenes = new List<Scene>();

		/// <summary>Builders of the prefabs that Resources.Load finds, by Resources path.</summary>
		public static readonly Dictionary<string, Func<GameObject>> Prefabs = new Dictionary<string, Func<GameObject>>();

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static int pendingLoad = -1;
		static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();

		internal static bool DeferWake;
		internal static bool BuildingAsset;
		internal static bool EndOfFrame;

		public static int LoadedLevel { get; private set; } = -1;
		public static string LoadedLevelName { get; private set; } = "";

		public static void AddScene(string name, Action build) { Scenes.Add(new Scene { Name = name, Build = build }); }

		internal static void Register(GameObject go)
		{
			if (BuildingAsset) go.isAsset = true;
			else objects.Add(go);
		}

		/// <summary>A copy of the live objects, for loops that may create or destroy objects.</summary>
		internal static List<GameObject> Live() { return new List<GameObject>(Alive()); }

		/// <summary>The live objects themselves, for look-ups that change nothing while they run.</summary>
		internal static List<GameObject> Alive()
		{
			objects.RemoveAll(o => o.destroyed);
			return objects;
		}

		internal static T WithDeferredWake<T>(Func<T> build)
		{
			bool was = DeferWake;
			DeferWake = true;
			try { return build(); }
			finally { DeferWake = was; }
		}

		/// <summary>Builds a prefab asset: its objects stay out of the scene until instantiated.</summary>
		public static GameObject BuildAsset(Func<GameObject> build)
		{
			bool was = BuildingAsset;
			BuildingAsset = true;
			try { return build(); }
			finally { BuildingAsset = was; }
		}

		internal static Object LoadAsset(string path)
		{
			Object asset;
			if (assets.TryGetValue(path, out asset)) return asset;
			Func<GameObject> build;
			if (!Prefabs.TryGetValue(path, out build)) return null;
			asset = BuildAsset(build);
			assets[path] = asset;
			return asset;
		}

		// --- lifecycle -------------------------------------------------------------------------

		internal static void Wake(Component c)
		{
			if (!c.awoken)
			{
				c.awoken = true;
				if (c is MonoBehaviour) Call(c, "Awake", null);
			}
			if (c.destroyed || c.gameObject.destroyed || !c.IsEnabled || c.enabledCalled || !c.gameObject.activeInHierarchy) return;
			c.enabledCalled = true;
			if (c is MonoBehaviour) Call(c, "OnEnable", null);
		}

		internal static void Disable(Component c)
		{
			if (!c.enabledCalled) return;
			c.enabledCalled = false;
			if (c is MonoBehaviour) Call(c, "OnDisable", null);
		}

		internal static void Deactivate(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
			{
				Disable(c);
				if (c is MonoBehaviour mb) mb.StopAllCoroutines();
			}
			for (int i = 0; i < go.transform.childCount; i++) Deactivate(go.transform.GetChild(i).gameObject);
		}

		internal static void ScheduleDestroy(Object obj, float at) { doomed.Add(new KeyValuePair<Object, float>(obj, at)); }

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			// A Transform is left alone without a word here, while Unity also refuses but logs an
			// error.
			if (obj is Transform) return;
			if (obj is GameObject go)
			{
				Deactivate(go);
				for (int i = go.transform.childCount - 1; i >= 0; i--) DestroyNow(go.transform.GetChild(i).gameObject);
				foreach (Component c in go.components.ToArray()) DestroyComponent(c);
				go.transform.Detach();
				go.transform.destroyed = true;
				go.destroyed = true;
				return;
			}
			if (obj is Component comp)
			{
				Disable(comp);
				if (comp is MonoBehaviour mb) mb.StopAllCoroutines();
				DestroyComponent(comp);
				comp.gameObject.components.Remove(comp);
				return;
			}
			obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed || c is Transform) return;
			if (c.awoken && c is MonoBehaviour) Call(c, "OnDestroy", null);
			c.destroyed = true;
		}

		// --- messages --------------------------------------------------------------------------

		static MethodInfo Find(Type type, string name, int args)
		{
			string key = type.FullName + ":" + name + ":" + args;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= Math.Max(args, 1) && (found == null || m.GetParameters().Length == args))
						found = m;
			methods[key] = found;
			return found;
		}

		public static bool HasMethod(object target, string name, int args) { return Find(target.GetType(), name, args) != null; }

		/// <summary>Calls a method by name, private ones included, as the engine sends messages; an
		/// exception thrown inside is logged, as the engine does.</summary>
		public static object Call(object target, string name, object[] args)
		{
			args = args ?? new object[0];
			MethodInfo m = Find(target.GetType(), name, args.Length);
			if (m == null) return null;
			ParameterInfo[] ps = m.GetParameters();
			object[] pass = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
				pass[i] = i < args.Length ? args[i] : (ps[i].HasDefaultValue ? ps[i].DefaultValue : null);
			try
			{
				object result = m.Invoke(target, pass);
				if (result is IEnumerator e && target is MonoBehaviour mb && (name == "Start" || name == "OnLevelWasLoaded"))
					return mb.StartCoroutine(e);
				return result;
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		internal static bool Send(GameObject go, string name, object value)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.destroyed) continue;
				int n = value == null ? 0 : 1;
				if (Find(c.GetType(), name, n) == null) continue;
				received = true;
				Call(c, name, value == null ? null : new[] { value });
			}
			return received;
		}

		// --- the frame -------------------------------------------------------------------------

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in Live())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is MonoBehaviour mb && !c.destroyed) list.Add(mb);
			return list;
		}

		static bool Running(MonoBehaviour mb) { return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy; }

		/// <summary>Runs one frame.</summary>
		public static void Step()
		{
			// A frame here runs no FixedUpdate, physics, animation or rendering, unlike Unity's
			// player loop, only the message calls and coroutine passes below.
			WWW.WaitForPending();
			List<MonoBehaviour> all = Behaviours();
			foreach (MonoBehaviour mb in all)
				if (Running(mb) && !mb.started)
				{
					mb.started = true;
					Call(mb, "Start", null);
				}
			foreach (MonoBehaviour mb in all)
				if (Running(mb) && mb.started) Call(mb, "Update", null);
			RunCoroutines();
			foreach (MonoBehaviour mb in Behaviours())
				if (Running(mb) && mb.started) Call(mb, "LateUpdate", null);
			foreach (MonoBehaviour mb in Behaviours())
				if (Running(mb) && mb.started) Call(mb, "OnGUI", null);
			EndOfFrame = true;
			RunCoroutines();
			EndOfFrame = false;
			DestroyDue();
			if (pendingLoad >= 0) LoadNow(pendingLoad);
			Input.EndFrame();
			// The clock moves one fixed step a frame, so after 30 frames Time.time is 1 second
			// however long they took.
			Time.Advance();
		}

		static void DestroyDue()
		{
			foreach (KeyValuePair<Object, float> d in doomed.ToArray())
				if (d.Value <= Time.time + 0.0001f)
				{
					doomed.Remove(d);
					DestroyNow(d.Key);
				}
		}

		static void RunCoroutines()
		{
			foreach (MonoBehaviour mb in Behaviours())
				foreach (Coroutine c in mb.routines.ToArray())
					if (!mb.destroyed && mb.gameObject.activeInHierarchy) c.Advance();
		}

		/// <summary>Runs frames for the given time on the game clock.</summary>
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / Time.deltaTime));
			for (int i = 0; i < frames; i++) Step();
		}

		// --- scenes ----------------------------------------------------------------------------

		public static int SceneIndex(string name)
		{
			int index = Scenes.FindIndex(s => s.Name == name);
			if (index < 0) Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			return index;
		}

		internal static AsyncOperation RequestLoad(int index)
		{
			AsyncOperation op = new AsyncOperation();
			if (index < 0 || index >= Scenes.Count) return op;
			pendingLoad = index;
			pendingOps.Add(op);
			return op;
		}

		/// <summary>Replaces the scene's objects, but those kept by DontDestroyOnLoad, with the scene
		/// that its builder makes, wakes them, and tells the survivors.</summary>
		public static void LoadNow(int index)
		{
			pendingLoad = -1;
			List<GameObject> survivors = new List<GameObject>();
			foreach (GameObject go in Live())
			{
				if (go.transform.parent != null || go.destroyed) continue;
				if (go.persistent) survivors.Add(go);
				else DestroyNow(go);
			}
			LoadedLevel = index;
			LoadedLevelName = Scenes[index].Name;
			List<GameObject> before = Live();
			WithDeferredWake(() => { Scenes[index].Build(); return 0; });
			foreach (GameObject go in Live())
				if (!before.Contains(go) && go.transform.parent == null) go.Wake();
			DestroyDue();
			// Unity also sends OnLevelWasLoaded to the new scene's objects, but here only the
			// objects kept through the load get it.
			foreach (GameObject root in survivors)
				foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>())
					if (HasMethod(mb, "OnLevelWasLoaded", 1)) Call(mb, "OnLevelWasLoaded", new object[] { index });
			foreach (AsyncOperation op in pendingOps) op.isDone = true;
			pendingOps.Clear();
		}

		/// <summary>Removes every object and asset and sets the clock back, for a fresh start.</summary>
		public static void Reset()
		{
			foreach (GameObject go in Live()) if (go.transform.parent == null) DestroyNow(go);
			objects.Clear();
			assets.Clear();
			doomed.Clear();
			pendingOps.Clear();
			pendingLoad = -1;
			LoadedLevel = -1;
			LoadedLevelName = "";
			Time.Reset();
			Random.Reset();
			Input.EndFrame();
		}
	}
}
