// Stand-in for the Unity engine's Transform: parent and children, look-up by name or path, and
// placement kept as plain values (a world position is the parent's position plus the local one).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Transform _parent;
		readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 localEulerAngles;

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value); }
		}

		public void SetParent(Transform newParent) { SetParent(newParent, true); }

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (newParent == _parent) return;
			bool was = gameObject.activeInHierarchy;
			Vector3 world = position;
			if (_parent != null) _parent.children.Remove(this);
			_parent = newParent;
			if (newParent != null) newParent.children.Add(this);
			if (worldPositionStays) position = world;
			if (!was && gameObject.activeInHierarchy && !Engine.DeferWake) gameObject.Wake();
		}

		internal void CopyPlacement(Transform other)
		{
			localPosition = other.localPosition;
			localScale = other.localScale;
			localEulerAngles = other.localEulerAngles;
		}

		public Transform root { get { return _parent == null ? this : _parent.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

		public Vector3 position
		{
			// Parents' rotation and scale are ignored here, while Unity applies them when it turns
			// local positions into world positions.
			get { return _parent == null ? localPosition : _parent.position + localPosition; }
			set { localPosition = _parent == null ? value : value - _parent.position; }
		}

		public Quaternion localRotation
		{
			get { return Quaternion.Euler(localEulerAngles.x, localEulerAngles.y, localEulerAngles.z); }
			set { localEulerAngles = value.eulerAngles; }
		}

		public Quaternion rotation
		{
			// World rotation is just the local rotation here, whereas Unity combines in every
			// parent's rotation.
			get { return localRotation; }
			set { localRotation = value; }
		}

		public Vector3 eulerAngles
		{
			get { return localEulerAngles; }
			set { localEulerAngles = value; }
		}

		// Finds a child by name, or by a "a/b/c" path of children; inactive children count too.
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in t.children)
					if (child.name == part && !child.destroyed) { next = child; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string path) { return Find(path); }

		public bool IsChildOf(Transform other)
		{
			for (Transform t = this; t != null; t = t._parent) if (t == other) return true;
			return false;
		}

		internal void Detach()
		{
			if (_parent != null) _parent.children.Remove(this);
			_parent = null;
		}
	}
}
