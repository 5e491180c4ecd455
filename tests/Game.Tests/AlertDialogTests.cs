/*
 * Tests the alert dialog's yes/no closing sequence. OpenYesNo opens a YES_NO alert over the Menu
 * footer scene and checks its text and which buttons show. Record is the dialog's callback: it
 * logs every status it receives with the button index, and it refuses the close only while
 * keepOpen is set. The first test expects all three statuses in order. The second expects a
 * refused close to leave the alert open and still take the next tap.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class AlertDialogTests
	{
		readonly List<string> seen = new List<string>();
		bool keepOpen;

		/// <summary>
		/// Returns false only at BEFORE_CLOSING while keepOpen is true, which the second test uses
		/// to hold the alert open; every other call lets the close continue.
		/// </summary>
		bool Record(AlertDialog.CurrentStatus sts, int buttonIndex)
		{
			seen.Add(sts + " " + buttonIndex);
			return !(keepOpen && sts == AlertDialog.CurrentStatus.BEFORE_CLOSING);
		}

		void OpenYesNo()
		{
			Commands.OpenFooterScene("Menu");
			AlertDialog.Instance.OpenDialog(Record, AlertDialog.ButtonType.YES_NO, "よろしいですか？", 0);
			Engine.Run(0.5f);
			Assert.Equal("よろしいですか？", GameObject.Find("AlertLabel").GetComponent<UILabel>().text);
			Assert.True(GameObject.Find("YesButton").GetComponent<UI2DSprite>().enabled);
			Assert.False(GameObject.Find("OkButton").GetComponent<UI2DSprite>().enabled);
		}

		[Fact]
		public void YesClosesTheAlertThroughEveryStatus()
		{
			OpenYesNo();
			Player.Session.Run("tap YesButton", TextWriter.Null);
			Engine.Run(1f);
			// The Yes button reports index 1, and No (in the other test) reports 0.
			Assert.Equal(new[] { "BEFORE_CLOSING 1", "IN_CLOSING 1", "CLOSED 1" }, seen);
			Assert.Null(GameObject.Find("AlertDialog(Clone)"));
		}

		[Fact]
		public void FalseAtBeforeClosingKeepsTheAlertAndTakesTheNextTap()
		{
			OpenYesNo();
			keepOpen = true;
			Player.Session.Run("tap YesButton", TextWriter.Null);
			Engine.Run(1f);
			// After the refusal no IN_CLOSING or CLOSED entries follow, so one false at
			// BEFORE_CLOSING stops the whole close.
			Assert.Equal(new[] { "BEFORE_CLOSING 1" }, seen);
			Assert.NotNull(GameObject.Find("AlertDialog(Clone)"));

			keepOpen = false;
			Player.Session.Run("tap NoButton", TextWriter.Null);
			Engine.Run(1f);
			Assert.Equal(new[] { "BEFORE_CLOSING 1", "BEFORE_CLOSING 0", "IN_CLOSING 0", "CLOSED 0" }, seen);
			Assert.Null(GameObject.Find("AlertDialog(Clone)"));
		}
	}
}
