/*
 * Tests of the Menu's buttons: each test opens the Menu from the footer and collects Unity's log.
 * It taps through the player session with the output thrown away, then checks the log, the alert
 * text or the loaded scene.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MenuTests
	{
		readonly List<string> log = new List<string>();

		void StartAtMenu()
		{
			Commands.OpenFooterScene("Menu");
			// Registered after the Menu opens, so the list only holds lines logged from then on.
			Application.RegisterLogCallback((condition, stackTrace, type) => log.Add(condition));
		}

		[Fact]
		public void NoticeAndHelpShowTheirPagesInTheWebView()
		{
			StartAtMenu();
			Player.Session.Run("tap NoticeButton", TextWriter.Null);
			Player.Session.Run("tap HelpButton", TextWriter.Null);
			// The array order requires the notice page to be shown before the help page.
			Assert.Equal(new[] { "ShowWebActivity: http://info.example/angel_info/index.html", "ShowWebActivity: http://info.example/angel_help/index.html" },
				log.FindAll(l => l.StartsWith("ShowWebActivity")));
		}

		[Fact]
		public void BackToTitleLoadsTitleOnYes()
		{
			StartAtMenu();
			Player.Session.Run("tap TitleButton", TextWriter.Null);
			Assert.Equal("タイトルに戻りますか？", GameObject.Find("AlertLabel").GetComponent<UILabel>().text);
			Player.Session.Run("tap YesButton", TextWriter.Null);
			Engine.Run(1f);
			Assert.Equal("Title", Application.loadedLevelName);
		}

		[Fact]
		public void OpeningPlaysToItsEndAndReturnsToMenu()
		{
			StartAtMenu();
			Player.Session.Run("tap OpeningButton", TextWriter.Null);
			Player.Session.Run("tap YesButton", TextWriter.Null);
			Assert.Equal("OpeningMovie", Application.loadedLevelName);
			// Five seconds are enough for the opening to end and load the Menu again.
			Engine.Run(5f);
			Assert.Equal("Menu", Application.loadedLevelName);
		}
	}
}
