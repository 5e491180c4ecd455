// Stand-in for Unity's Debug and LogType: messages go to the console as "[Log] ...",
// "[Warning] ...", "[Error] ..." or "[Exception] ..." and to the log callbacks the game registered.
using System;
using System.Diagnostics;

namespace UnityEngine
{
	public enum LogType
	{
		Error,
		Assert,
		Warning,
		Log,
		Exception,
	}

	public static class Debug
	{
		/// <summary>The stand-in always runs as a development build.</summary>
		public static bool isDebugBuild { get { return true; } }

		public static void Log(object message) { Write(message, LogType.Log); }
		public static void LogWarning(object message) { Write(message, LogType.Warning); }
		public static void LogError(object message) { Write(message, LogType.Error); }

		public static void LogException(Exception exception)
		{
			string condition = exception.GetType().Name + ": " + exception.Message;
			Console.Out.WriteLine("[Exception] " + condition);
			Application.CallLogCallbacks(condition, exception.StackTrace ?? string.Empty, LogType.Exception);
		}

		static void Write(object message, LogType type)
		{
			string condition = message == null ? "Null" : message.ToString();
			Console.Out.WriteLine("[" + (type == LogType.Log ? "Log" : type == LogType.Warning ? "Warning" : "Error") + "] " + condition);
			// The caller's stack, starting above Write and the Log* method.
			Application.CallLogCallbacks(condition, new StackTrace(2, false).ToString(), type);
		}
	}
}
