// Stand-in for Unity's AndroidJavaObject: a Java object or class reached through the bridge.
// A Java class is replaced by the C# class of the same simple name (the text after the last '.')
// in namespace Stubs.Android; a call runs the public C# method of the same name whose parameters
// fit the arguments, and each call is written to the log with its result.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class AndroidJavaObject : IDisposable
{
	const string StandInNamespace = "Stubs.Android.";

	static readonly System.Collections.Generic.Dictionary<string, string> lastAnswers = new System.Collections.Generic.Dictionary<string, string>();
	readonly Type type;
	readonly object instance;

	/// <summary>Makes a new object of the stand-in class with these constructor arguments.</summary>
	public AndroidJavaObject(string className, params object[] args)
	{
		type = FindClass(className);
		instance = Activator.CreateInstance(type, Unwrap(args));
	}

	/// <summary>A class only: statics are reached, there is no object.</summary>
	protected AndroidJavaObject(Type type)
	{
		this.type = type;
	}

	AndroidJavaObject(Type type, object instance)
	{
		this.type = type;
		this.instance = instance;
	}

	protected static Type FindClass(string className)
	{
		string simpleName = className.Substring(className.LastIndexOf('.') + 1);
		Type found = typeof(AndroidJavaObject).Assembly.GetType(StandInNamespace + simpleName);
		if (found == null)
			throw new Exception("Java class not found: " + className);
		return found;
	}

	public void Call(string methodName, params object[] args)
	{
		Invoke(methodName, false, args);
	}

	public T Call<T>(string methodName, params object[] args)
	{
		return ConvertTo<T>(Invoke(methodName, false, args));
	}

	public void CallStatic(string methodName, params object[] args)
	{
		Invoke(methodName, true, args);
	}

	public T CallStatic<T>(string methodName, params object[] args)
	{
		return ConvertTo<T>(Invoke(methodName, true, args));
	}

	public T Get<T>(string fieldName)
	{
		return ConvertTo<T>(Read(fieldName, false));
	}

	public T GetStatic<T>(string fieldName)
	{
		return ConvertTo<T>(Read(fieldName, true));
	}

	/// <summary>No Java reference is held, so there is nothing to release.</summary>
	public void Dispose()
	{
	}

	object Invoke(string methodName, bool isStatic, object[] args)
	{
		object[] values = Unwrap(args);
		BindingFlags flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
		foreach (MethodInfo method in type.GetMethods(flags))
		{
			if (method.Name != methodName)
				continue;
			ParameterInfo[] parameters = method.GetParameters();
			if (parameters.Length != values.Length || !Fits(parameters, values))
				continue;
			object result = method.Invoke(isStatic ? null : instance, Coerce(parameters, values));
			string call = type.Name + "." + methodName + "(" + string.Join(", ", values.Select(Show)) + ")";
			string answer = method.ReturnType == typeof(void) ? "" : " -> " + Show(result);
			// A call polled every frame is logged only when its answer changes.
			string last;
			if (!lastAnswers.TryGetValue(call, out last) || last != answer)
				Debug.Log("Android: " + call + answer);
			lastAnswers[call] = answer;
			return result;
		}
		throw new Exception("Java method not found: " + type.Name + "." + methodName + " with " + values.Length + " argument(s)");
	}

	object Read(string fieldName, bool isStatic)
	{
		BindingFlags flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
		object target = isStatic ? null : instance;
		FieldInfo field = type.GetField(fieldName, flags);
		if (field != null)
			return field.GetValue(target);
		PropertyInfo property = type.GetProperty(fieldName, flags);
		if (property != null)
			return property.GetValue(target);
		throw new Exception("Java field not found: " + type.Name + "." + fieldName);
	}

	static object[] Unwrap(object[] args)
	{
		if (args == null)
			return new object[0];
		return args.Select(a => a is AndroidJavaObject o ? o.instance : a).ToArray();
	}

	static bool Fits(ParameterInfo[] parameters, object[] values)
	{
		for (int i = 0; i < values.Length; i++)
		{
			Type p = parameters[i].ParameterType;
			object v = values[i];
			if (v == null ? p.IsValueType : !(p.IsInstanceOfType(v) || (p.IsPrimitive && v is IConvertible)))
				return false;
		}
		return true;
	}

	static object[] Coerce(ParameterInfo[] parameters, object[] values)
	{
		object[] coerced = new object[values.Length];
		for (int i = 0; i < values.Length; i++)
		{
			Type p = parameters[i].ParameterType;
			object v = values[i];
			coerced[i] = v == null || p.IsInstanceOfType(v) ? v : Convert.ChangeType(v, p, CultureInfo.InvariantCulture);
		}
		return coerced;
	}

	static T ConvertTo<T>(object value)
	{
		if (typeof(T) == typeof(AndroidJavaObject))
			return (T)(object)(value == null ? null : new AndroidJavaObject(value.GetType(), value));
		if (value == null)
			return default(T);
		if (value is T same)
			return same;
		return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
	}

	static string Show(object value)
	{
		if (value == null)
			return "null";
		if (value is string s)
			return "\"" + (s.Length > 60 ? s.Substring(0, 60).Replace("\n", " ") + "..." : s) + "\"";
		return value.ToString();
	}
}
