// The Debugroom scene and the SoundTest scene. Debugroom: the tester's buttons wired to
// Debugroomman, the capture list (GameObject0 to GameObject8, whose ButtonOn and ButtonOff
// Debugroomman binds when the list opens) and the infinite-life dialog (its ButtonOn and ButtonOff
// wired to lifeon and lifeoff), both hidden until opened. SoundTest: the sound manager and the
// test that plays its clip.
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		/// <summary>The room's buttons and the Debugroomman methods they call.</summary>
		static readonly string[][] DebugroomButtons =
		{
			new[] { "StarButton", "StarAdd" }, new[] { "CoinButton", "lifeAdd" }, new[] { "StageButton", "pushstage" },
			new[] { "CaptureButton", "yurushitocapture" }, new[] { "LifeButton", "lifeopen" }, new[] { "MenuButton", "gomap" },
		};

		static void Debugroom()
		{
			Debugroomman room = Make("Debugroomman", null, typeof(Debugroomman)).GetComponent<Debugroomman>();
			foreach (string[] b in DebugroomButtons)
				DebugButton(Make(b[0], room.gameObject, typeof(UIButton)), room, b[1]);

			GameObject capture = Make("yurushitocapDialog", null);
			GameObject grid = Make("Grid", Make("Camera", capture));
			for (int i = 0; i < 9; i++)
				OnOffRow(Make("GameObject" + i, grid));
			DebugButton(Make("CloseButton", capture, typeof(UIButton)), room, "closecap");
			capture.SetActive(false);
			room.yurushitocapdialog = capture;

			GameObject life = Make("lifeDialog", null);
			GameObject row = OnOffRow(Make("GameObject0", Make("Grid", Make("Camera", life))));
			row.transform.Find("ButtonOn").GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(room, "lifeon"));
			row.transform.Find("ButtonOff").GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(room, "lifeoff"));
			DebugButton(Make("CloseButton", life, typeof(UIButton)), room, "closelife");
			life.SetActive(false);
			room.lifedialog = life;
		}

		static void DebugButton(GameObject button, Debugroomman room, string method)
		{
			button.GetComponent<UIButton>().onClick.Add(new EventDelegate(room, method));
		}

		// A row of the capture or life list: an on and an off button, the chosen one drawn full and
		// the other half faded.
		static GameObject OnOffRow(GameObject row)
		{
			Make("ButtonOn", row, typeof(UI2DSprite), typeof(UIEventTrigger));
			Make("ButtonOff", row, typeof(UI2DSprite), typeof(UIEventTrigger));
			return row;
		}

		// The clips are the blank placeholders in Resources/Sounds; the scene names the first.
		static void SoundTest()
		{
			Make("SoundManager", null, typeof(SoundManager));
			GameObject test = Make("SoundTest", null, typeof(global::SoundTest));
			Set(test.GetComponent<global::SoundTest>(), "audioClipName", "bgm01");
		}
	}
}
