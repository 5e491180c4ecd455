// The player's part of the engine: starts the game server stand-in and the first scene, runs
// frames on the game clock, and carries out the typed commands (taps, drags, typed text, waits)
// and the screen stand-in (`show`).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Player
{
	public static class Session
	{
		/// <summary>Frames run after each input, for the game to answer it.</summary>
		public const float Settle = 0.5f;

		/// <summary>Starts the game at the first scene, or at the scene named (one not in the
		/// build is logged, and the first scene loaded).</summary>
		public static void Start(string scene = null)
		{
			Stubs.GameServer.Start();
			Scenes.Register();
			Engine.Reset();
			Engine.LoadNow(scene == null ? 0 : Math.Max(0, Engine.SceneIndex(scene)));
		}

		/// <summary>Runs one command line; false for quit.</summary>
		public static bool Run(string line, TextWriter output)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) return true;
			string arg = words.Length > 1 ? words[1] : "";
			switch (words[0])
			{
				case "quit":
					return false;
				case "wait":
					Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
					break;
				case "tap":
					Tap(arg, output);
					break;
				case "touch":
					Press(new Vector3(Screen.width / 2, Screen.height / 2, 0));
					Release();
					Engine.Run(Settle);
					break;
				case "drag":
					Drag(arg);
					break;
				case "type":
					TouchScreenKeyboard.Type(arg);
					Engine.Run(Settle);
					break;
				case "set":
					SetText(arg, output);
					break;
				case "show":
					Show(output);
					break;
				default:
					output.WriteLine("unknown command: " + words[0] + " (tap, touch, drag, type, set, wait, show, quit)");
					break;
			}
			return true;
		}

		static void Press(Vector3 at)
		{
			Input.SetMouse(true, at);
			Engine.Step();
		}

		static void Release()
		{
			Input.SetMouse(false, Input.mousePosition);
			Engine.Step();
		}

		// NGUI's press, release and click on the object: the OnPress and OnClick messages, which its
		// UIButton and UIEventTrigger answer with their delegates, with the mouse button set for
		// code that polls Input.
		static void Tap(string name, TextWriter output)
		{
			GameObject go = GameObject.Find(name);
			if (go == null || !TakesTaps(go))
			{
				output.WriteLine("no object that takes taps: " + name);
				return;
			}
			Vector3 at = go.transform.position;
			Input.SetMouse(true, at);
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			Engine.Step();
			Input.SetMouse(false, at);
			if (go != null)
			{
				go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
				go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			}
			Engine.Step();
			Engine.Run(Settle);
		}

		static void Drag(string arg)
		{
			float[] p = Array.ConvertAll(arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries), s => float.Parse(s, CultureInfo.InvariantCulture));
			const int steps = 10;
			for (int i = 0; i <= steps; i++)
			{
				float k = i / (float)steps;
				Input.SetMouse(true, new Vector3(p[0] + (p[2] - p[0]) * k, p[1] + (p[3] - p[1]) * k, 0));
				Engine.Step();
			}
			Release();
			Engine.Run(Settle);
		}

		static void SetText(string arg, TextWriter output)
		{
			string[] parts = arg.Split(new[] { ' ' }, 2);
			GameObject go = GameObject.Find(parts[0]);
			UILabel label = go == null ? null : go.GetComponentInChildren<UILabel>();
			if (label == null)
			{
				output.WriteLine("no active label " + parts[0]);
				return;
			}
			label.text = parts.Length > 1 ? parts[1] : "";
			Engine.Run(Settle);
		}

		/// <summary>The screen stand-in: the active objects that take taps (with the screen point
		/// of those with a collider, "name@x,y"), the text of every active label; numbers drawn
		/// with sprites: each digit sprite ("digit"; in a centring scroll view, those of the row it
		/// centres), the row that such a view centres ("centred"), a gauge's fill when it is not
		/// full ("fill"); each movie host, with the label its clip is at ("movie"), and the clip
		/// that each playing source loops ("sound").</summary>
		public static void Show(TextWriter output)
		{
			output.WriteLine("scene: " + Application.loadedLevelName);
			List<string> taps = new List<string>();
			List<string> labels = new List<string>();
			List<string> numbers = new List<string>();
			foreach (GameObject go in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
			{
				if (TakesTaps(go)) taps.Add(Path(go) + (go.GetComponent<Collider>() != null || go.GetComponent<Collider2D>() != null
					? "@" + Math.Round(go.transform.position.x) + "," + Math.Round(go.transform.position.y) : ""));
				foreach (UILabel l in go.GetComponents<UILabel>())
					if (l.enabled) labels.Add(Path(go) + ": " + l.text.Replace("\n", "\\n"));
				UICenterOnChild view = go.GetComponentInParent<UICenterOnChild>();
				foreach (UIWidget w in go.GetComponents<UIWidget>())
				{
					Match digit = Regex.Match((w as UISprite)?.spriteName ?? (w as UI2DSprite)?.sprite2D?.name ?? "", "^00_no_[a-z]+_(.+)$");
					if (w.enabled && w.alpha > 0f && digit.Success && (view?.centeredObject == null || go.transform.IsChildOf(view.centeredObject.transform)))
						numbers.Add("digit " + Path(go) + ": " + digit.Groups[1].Value);
				}
				foreach (MovieClipBehaviour m in go.GetComponents<MovieClipBehaviour>())
					if (m.enabled) numbers.Add("movie " + Path(go) + (m.movieClip.currentLabel != null ? ": " + m.movieClip.currentLabel : ""));
				foreach (Scaleform.SFRTT m in go.GetComponents<Scaleform.SFRTT>())
					if (m.enabled) numbers.Add("movie " + Path(go));
				foreach (AudioSource a in go.GetComponents<AudioSource>())
					if (a.enabled && a.loop && a.isPlaying) numbers.Add("sound " + Path(go) + ": " + a.clip.name);
				foreach (UICenterOnChild c in go.GetComponents<UICenterOnChild>())
					if (c.enabled && c.centeredObject != null) numbers.Add("centred " + Path(go) + ": " + c.centeredObject.name);
				foreach (UI2DSprite g in go.GetComponents<UI2DSprite>())
					if (g.enabled && g.fillAmount < 1f) numbers.Add("fill " + Path(go) + ": " + g.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
			}
			output.WriteLine("taps: " + string.Join(", ", taps));
			foreach (string l in labels) output.WriteLine("label " + l);
			foreach (string n in numbers) output.WriteLine(n);
		}

		// An active object takes taps through a button, a trigger, a collider or a press or click
		// handler, unless its widget is hidden or its colliders are all switched off.
		static bool TakesTaps(GameObject go)
		{
			bool takes = false, colliders = false, colliderOn = false;
			foreach (Component c in go.GetComponents<Component>())
			{
				if (c is UIWidget w && !w.enabled) return false;
				if (c is Collider || c is Collider2D)
				{
					colliders = true;
					colliderOn |= c is Collider ? ((Collider)c).enabled : ((Collider2D)c).enabled;
				}
				takes |= c is UIButton || c is UIEventTrigger || c is Collider || c is Collider2D
					|| (c is MonoBehaviour && (Engine.HasMethod(c, "OnClick", 0) || Engine.HasMethod(c, "OnPress", 1)));
			}
			return takes && (!colliders || colliderOn);
		}

		static string Path(GameObject go)
		{
			string path = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
			return path;
		}
	}
}
