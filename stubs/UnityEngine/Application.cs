// Stand-in for the Unity engine's Application: scene loading by name or build index (done at the
// end of the frame by the Engine), the loaded level, paths and log callbacks.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static readonly List<LogCallback> logCallbacks = new List<LogCallback>();

		public static int targetFrameRate = -1;
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// isEditor is fixed false here, while Unity gives true when run in the editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static int loadedLevel { get { return Engine.LoadedLevel; } }
		public static string loadedLevelName { get { return Engine.LoadedLevelName; } }
		public static int levelCount { get { return Engine.Scenes.Count; } }
		public static string dataPath { get { return Path.Combine(Directory.GetCurrentDirectory(), "Data"); } }
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
		public static string persistentDataPath { get { return Directory.GetCurrentDirectory(); } }

		public static void LoadLevel(int index) { Engine.RequestLoad(index); }
		public static void LoadLevel(string name) { Engine.RequestLoad(Engine.SceneIndex(name)); }
		public static AsyncOperation LoadLevelAsync(int index) { return Engine.RequestLoad(index); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLoad(Engine.SceneIndex(name)); }

		public static void RegisterLogCallback(LogCallback handler)
		{
			logCallbacks.Clear();
			if (handler != null) logCallbacks.Add(handler);
		}

		internal static void CallLogCallbacks(string condition, string stackTrace, LogType type)
		{
			foreach (LogCallback cb in logCallbacks.ToArray()) cb(condition, stackTrace, type);
		}

		/// <summary>
		/// This only logs here, where Unity closes the player.
		/// </summary>
		public static void Quit() { Debug.Log("Application.Quit"); }
	}

	public static class Time
	{
		public const float Step = 1f / 30f;

		public static float time { get; private set; }
		/// <summary>
		/// This is a fixed step of 1/30 second here, where Unity gives the measured frame time.
		/// </summary>
		public static float deltaTime { get { return Step; } }
		public static float unscaledDeltaTime { get { return Step; } }
		/// <summary>
		/// This is game time here, not Unity's real clock since start.
		/// </summary>
		public static float realtimeSinceStartup { get { return time; } }
		public static int frameCount { get; private set; }

		internal static void Advance()
		{
			frameCount++;
			time = frameCount * Step;
		}

		internal static void Reset()
		{
			frameCount = 0;
			time = 0f;
		}
	}

	// Mouse input, fed by the player: a press shows as "down" for one frame, then as held, and a
	// release shows as "up" for one frame.
	public static class Input
	{
		static bool held, wasHeld;
		static Vector3 position;

		public static Vector3 mousePosition { get { return position; } }
		/// <summary>
		/// Only button 0 is tracked, so any other button always reads false, unlike Unity.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && held && !wasHeld; }
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !held && wasHeld; }

		/// <summary>Stand-in entry: the player presses or releases the button at a screen point.</summary>
		public static void SetMouse(bool down, Vector3 at)
		{
			held = down;
			position = at;
		}

		internal static void EndFrame() { wasHeld = held; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
	}
}
