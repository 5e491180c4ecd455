// Stand-in for NGUI's EventDelegate: a method named on a target MonoBehaviour, private ones
// included, called by reflection with the objects of its parameters. The engine copies it (and
// points its references into the copied tree) when the object holding it is instantiated.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	/// <summary>One argument passed to the method.</summary>
	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;

		public Parameter() { }

		public Parameter(UnityEngine.Object obj) { this.obj = obj; }
	}

	MonoBehaviour mTarget;
	string mMethodName;
	Parameter[] mParameters = new Parameter[0];

	public EventDelegate() { }

	/// <summary>Binds target's method; parameters gets one empty entry per argument the method
	/// takes.</summary>
	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
		MethodInfo method = target != null ? FindMethod(target.GetType(), methodName) : null;
		int count = method != null ? method.GetParameters().Length : 0;
		mParameters = new Parameter[count];
		for (int i = 0; i < count; i++) mParameters[i] = new Parameter();
	}

	public MonoBehaviour target { get { return mTarget; } }
	public string methodName { get { return mMethodName; } }
	public Parameter[] parameters { get { return mParameters; } }

	static MethodInfo FindMethod(Type type, string name)
	{
		for (Type t = type; t != null; t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (m.Name == name) return m;
		return null;
	}

	/// <summary>Calls the method with the parameters' objects, unless the target is gone; an
	/// exception inside it is logged, as the engine does for its messages.</summary>
	public void Execute()
	{
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return;
		object[] args = new object[mParameters.Length];
		for (int i = 0; i < args.Length; i++) args[i] = mParameters[i] != null ? (object)mParameters[i].obj : null;
		Engine.Call(mTarget, mMethodName, args);
	}

	/// <summary>Executes every delegate in the list. Delegates added while it runs wait for the
	/// next time; delegates removed while it runs are skipped.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray())
			if (del != null && list.Contains(del)) del.Execute();
	}
}
