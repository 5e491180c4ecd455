using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Game.Tests
{
	// The player's commands as the tests type them: a command with its output dropped, and the
	// screen stand-in's text; the ways a user reaches a stage; and the puzzle board as a test sets it.
	static class Commands
	{
		// Before any test: every fresh start deals from the same Random, and the bonus server keeps
		// its users in a file of its own outside the repository.
		[ModuleInitializer]
		internal static void FixSettings()
		{
			Stubs.Settings.Seed = 0;
			Stubs.Settings.BonusUsersPath = Path.GetTempFileName();
		}

		public static void Run(string command)
		{
			Player.Session.Run(command, TextWriter.Null);
		}

		public static string Show()
		{
			StringWriter output = new StringWriter();
			Player.Session.Show(output);
			return output.ToString();
		}

		/// <summary>A device, a fresh install or the one of the given prefs file, started and left
		/// at the title, where the master data is stored.</summary>
		public static void Launch(string prefs = null)
		{
			Stubs.Settings.PrefsPath = prefs ?? Path.GetTempFileName();
			bool newDevice = !PlayerPrefs.HasKey("__TestGlobalData__MaxStageID__");
			Player.Session.Start();
			// A device with no progress saved: the progress that this process kept from an earlier
			// test is set back.
			if (newDevice)
			{
				Singleton<TestGlobalData>.Instance.Allinit();
				Singleton<TestGlobalData>.Instance.preStageID = 0;
			}
			Run("wait 3");
		}

		/// <summary>A device past the tutorial (its prefs file holds the tutorial's last step, as a
		/// user's does), a new one or the one of the given prefs file, launched.</summary>
		public static void LaunchPastTutorial(string prefs = null)
		{
			Stubs.Settings.PrefsPath = prefs ?? Path.GetTempFileName();
			PlayerPrefs.SetInt("__TutorialController__mymode__", (int)TutorialController.Tutorialmode.TUTORIAL_END);
			Launch(Stubs.Settings.PrefsPath);
		}

		/// <summary>A device past the tutorial (a new one or the given prefs file's): from the title
		/// to the Map, and the footer's button for the scene.</summary>
		public static void OpenFooterScene(string scene, string prefs = null)
		{
			LaunchPastTutorial(prefs);
			Run("touch");
			Run("tap HeaderFooter/Footer/" + scene);
		}

		/// <summary>From the title: the Map, the Debug room's stage pad set to this progress (the
		/// last stage cleared), and back to the Map.</summary>
		public static void MapAt(int progress)
		{
			foreach (string command in new[] { "touch", "tap HeaderFooter/Footer/Menu", "tap DebugButton", "tap StageButton", "type " + progress,
				"tap MenuButton", "tap HeaderFooter/Footer/Map", "wait 2" })
				Run(command);
		}

		/// <summary>From the title: the Map at the stage before this one, and the stage started
		/// from its dialog, its topic closed.</summary>
		public static void PlayStage(int stageID)
		{
			MapAt(stageID - 1);
			foreach (string command in new[] { "tap " + stageID, "tap stage_dialog_start", "wait 3", "tap TopicDialog(Clone)" })
				Run(command);
		}

		/// <summary>The stage played by lines of three, the tutorial's notes closed, until its clear
		/// result shows.</summary>
		public static void PlayToClear(int stageID)
		{
			for (int i = 0; i < 80 && GameObject.Find("ClearResultDialog(Clone)") == null; i++)
			{
				if (stageID % 10 == 0 && GameObject.Find("CaptureButton") != null)
				{
					// The boss stage's first visit teaches the capture, which then always succeeds.
					Run("tap CaptureButton");
					Run("tap CaptureSelectDialog(Clone)/Camera/NetTypeButton/1");
				}
				else if (GameObject.Find("OkButton") != null)
					Run("tap OkButton");
				else
				{
					PuzzleTests.SetLineOfThree();
					Run(Drag(2, 1, 2, 0));
				}
				Run("wait 1");
			}
		}

		/// <summary>The board set through the pieces' own Initialize: Spring, Summer and Autumn in a
		/// pattern with no three alike in a line, then the given cells (col, row, attribute); special
		/// pieces are kept.</summary>
		public static void SetBoard(params (int col, int row, StageData.PieceAttribute attribute)[] cells)
		{
			StageData.PieceAttribute[] cycle = { StageData.PieceAttribute.Spring, StageData.PieceAttribute.Summer, StageData.PieceAttribute.Autumn };
			foreach (PieceBase piece in GameObject.Find("Origin").GetComponentsInChildren<PieceBase>())
			{
				if (piece.SpecialPieceType != SpecialPieceType.Normal) continue;
				int col = (int)Math.Round((piece.transform.localPosition.x - 44) / 80);
				int row = (int)Math.Round((piece.transform.localPosition.y - 45) / 80);
				StageData.PieceAttribute attribute = cycle[(col + 2 * row) % 3];
				foreach (var cell in cells)
					if (cell.col == col && cell.row == row) attribute = cell.attribute;
				piece.Initialize(attribute, SpecialPieceType.Normal);
			}
		}

		/// <summary>A drag between two board cells: the lower-left cell is at (40, 345), cells 80
		/// apart.</summary>
		public static string Drag(int col1, int row1, int col2, int row2)
		{
			return "drag " + (40 + 80 * col1) + " " + (345 + 80 * row1) + " " + (40 + 80 * col2) + " " + (345 + 80 * row2);
		}
	}
}
