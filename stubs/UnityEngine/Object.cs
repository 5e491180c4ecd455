// Stand-in for the Unity engine's Object: names, null once destroyed, copies and look-ups.
// The engine's own work (frames, scenes, messages) lives in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string _name = "";
		internal bool destroyed;

		public virtual string name
		{
			get { return _name; }
			set { _name = value ?? ""; }
		}

		/// <summary>
		/// RuntimeHelpers.GetHashCode is not guaranteed unique, so two live objects can share an ID
		/// here, unlike Unity, where instance IDs tell loaded objects apart.
		/// </summary>
		public int GetInstanceID() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }

		public override int GetHashCode() { return GetInstanceID(); }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Engine.ScheduleDestroy(obj, Time.time + t);
		}

		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		/// <summary>Keeps a root object, with what is under it, over scene loads; for an object under
		/// a parent it does nothing, as in the engine (the parent still goes with its scene).</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null || go.transform.parent != null) return;
			go.persistent = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in FindObjectsOfType(type)) return o;
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.Alive())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
			}
			return found.ToArray();
		}

		public static Object Instantiate(Object original) { return Clone(original); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Clone(original);
			Transform t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return copy;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original); }

		// Copies the whole object tree with its components, as the engine does: serialized field
		// values are copied, and references into the copied tree are pointed at the copies.
		static Object Clone(Object original)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object asset = (Object)Activator.CreateInstance(original.GetType(), true);
				new Copier(new Dictionary<object, object>()).CopyFields(original, asset);
				asset.name = original.name + "(Clone)";
				return asset;
			}
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject root = Engine.WithDeferredWake(() =>
			{
				GameObject copy = CloneTree(source, null, map);
				Copier copier = new Copier(map);
				foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
					if (pair.Key is Component) copier.CopyFields(pair.Key, pair.Value);
				return copy;
			});
			root.name = source.name + "(Clone)";
			if (!Engine.BuildingAsset) root.Wake();
			return original is GameObject ? root : (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(source.name);
			map[source] = go;
			map[source.transform] = go.transform;
			go.activeSelfValue = source.activeSelf;
			go.tag = source.tag;
			go.layer = source.layer;
			go.transform.SetParent(parent);
			go.transform.CopyPlacement(source.transform);
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(copy);
				map[c] = copy;
			}
			for (int i = 0; i < source.transform.childCount; i++)
				CloneTree(source.transform.GetChild(i).gameObject, go.transform, map);
			return go;
		}

		// Field copy for Instantiate. Game scripts keep only what the engine would serialize
		// (public or [SerializeField] fields of serializable types); stand-in types keep all fields.
		sealed class Copier
		{
			readonly Dictionary<object, object> map;

			public Copier(Dictionary<object, object> map) { this.map = map; }

			public void CopyFields(object from, object to)
			{
				for (Type t = from.GetType(); t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
				{
					// A behaviour's switch is copied; a MonoBehaviour's running state is not.
					if (t == typeof(MonoBehaviour)) continue;
					bool stub = t.Assembly == typeof(Object).Assembly;
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsNotSerialized || (!stub && !Serialized(f))) continue;
						if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
						object value;
						if (Copy(f.GetValue(from), stub, out value)) f.SetValue(to, value);
					}
				}
			}

			static bool Serialized(FieldInfo f)
			{
				if (f.IsInitOnly || f.IsNotSerialized) return false;
				return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
			}

			bool Copy(object value, bool stub, out object result)
			{
				result = value;
				if (value == null || value is string || value.GetType().IsValueType) return true;
				object known;
				if (map.TryGetValue(value, out known)) { result = known; return true; }
				if (value is Object) return true;
				Type type = value.GetType();
				if (value is Array array)
				{
					Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
					for (int i = 0; i < array.Length; i++) { object e; Copy(array.GetValue(i), stub, out e); copy.SetValue(e, i); }
					result = copy;
					return true;
				}
				if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				{
					IList copy = (IList)Activator.CreateInstance(type);
					foreach (object item in (IList)value) { object e; Copy(item, stub, out e); copy.Add(e); }
					result = copy;
					return true;
				}
				if (type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				{
					object copy = Activator.CreateInstance(type, true);
					// Mapping the copy before filling it keeps one serializable object that
					// several fields reference as one shared copy. Unity instead copies a plain
					// serializable class separately for each reference.
					map[value] = copy;
					CopyAll(value, copy, stub);
					result = copy;
					return true;
				}
				return stub;
			}

			void CopyAll(object from, object to, bool stub)
			{
				for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object value;
						if (Copy(f.GetValue(from), stub, out value)) f.SetValue(to, value);
					}
			}
		}
	}
}
