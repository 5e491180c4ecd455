// Stand-ins for Unity's Animator, AnimatorStateInfo, RuntimeAnimatorController, Animation and
// WrapMode: parameters and settings are kept; no clip exists, so a state is blank and ends at once.
using System.Collections.Generic;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
	}

	public struct AnimatorStateInfo
	{
		/// <summary>Seconds the state lasts; a blank state lasts 0.</summary>
		public float length { get; internal set; }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public RuntimeAnimatorController runtimeAnimatorController;

		public void SetInteger(string name, int value) { ints[name] = value; }
		public void SetBool(string name, bool value) { bools[name] = value; }

		/// <summary>Sets the trigger; with no states to take it, it stays set.</summary>
		public void SetTrigger(string name) { bools[name] = true; }

		public int GetInteger(string name)
		{
			int v;
			return ints.TryGetValue(name, out v) ? v : 0;
		}

		/// <summary>A bool parameter, or whether a trigger is set.</summary>
		public bool GetBool(string name)
		{
			bool v;
			return bools.TryGetValue(name, out v) && v;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo();
		}
	}

	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8,
	}

	public class Animation : Behaviour
	{
		public WrapMode wrapMode;

		/// <summary>Plays the default clip; there is none, so nothing starts.</summary>
		public bool Play()
		{
			return false;
		}
	}
}
