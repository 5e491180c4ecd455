using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BonusTests
	{
		// A device with its own PlayerPrefs file opens the bonus dialog from the Menu and waits
		// until the dialog has talked to the server and shown itself. The server keeps its users.
		static void OpenOn(string prefs)
		{
			Commands.OpenFooterScene("Menu", prefs);
			Commands.Run("tap BonusButton");
			Engine.Run(5f);
		}

		static string Label(string name)
		{
			return GameObject.Find(name).GetComponent<UILabel>().text;
		}

		// Sends what is typed into a field and waits for the answer's alert.
		static string Send(string field, string text, string button)
		{
			Player.Session.Run("set " + field + " " + text, TextWriter.Null);
			Player.Session.Run("tap " + button, TextWriter.Null);
			Engine.Run(4f);
			string alert = Label("AlertLabel");
			Player.Session.Run("tap OkButton", TextWriter.Null);
			Engine.Run(1f);
			return alert;
		}

		static int Count(string item)
		{
			return ItemDataRepositories.Instance.GetItemCount(item);
		}

		[Fact]
		public void OpeningSignsUpOnFirstUseAndShowsTheId()
		{
			OpenOn(Path.GetTempFileName());
			string id = BonusManager.Instance.GetUserId();
			Assert.Matches("^ADP[0-9]{9}$", id);
			Assert.NotEqual("", BonusManager.Instance.GetAccessToken());
			Assert.Equal(id.Substring(3, 3) + "," + id.Substring(6, 3) + "," + id.Substring(9, 3), Label("bonus_dialog_your_id"));

			// The next opening keeps the ID.
			Player.Session.Run("tap bonus_dialog_close", TextWriter.Null);
			Assert.Null(GameObject.Find("BonusDialog(Clone)"));
			Commands.Run("tap BonusButton");
			Engine.Run(5f);
			Assert.Equal(id, BonusManager.Instance.GetUserId());
		}

		[Fact]
		public void KnownBonusCodeGrantsItsItems()
		{
			// The user signs up; the server restarts before the code is entered.
			string prefs = Path.GetTempFileName();
			OpenOn(prefs);
			Stubs.GameServer.Stop();
			OpenOn(prefs);
			int turn = Count("turn"), time = Count("time"), coin = Count("coin");
			Assert.Equal("ターンの実が 2個\n増えました", Send("bonus_dialog_bonus_code", "SPRING2015", "bonus_dialog_send_bonus"));
			Assert.Equal(turn + 2, Count("turn"));
			Assert.Equal(time + 2, Count("time"));
			Assert.Equal(coin + 100, Count("coin"));
		}

		[Fact]
		public void UnknownOrEmptyBonusCodeShowsTheInvalidCodeAlertAndGrantsNothing()
		{
			OpenOn(Path.GetTempFileName());
			int star = Count("star");
			Assert.Equal("BONUSコードが\n違います", Send("bonus_dialog_bonus_code", "NOSUCHCODE", "bonus_dialog_send_bonus"));
			Assert.Equal("BONUSコードが\n違います", Send("bonus_dialog_bonus_code", "", "bonus_dialog_send_bonus"));
			Assert.Equal(star, Count("star"));
		}

		[Fact]
		public void FriendCodeGrantsTheFriendBonusOnceAndTheFriendIsRewarded()
		{
			string friendPrefs = Path.GetTempFileName();
			OpenOn(friendPrefs);
			string friendCode = Label("bonus_dialog_your_id");

			OpenOn(Path.GetTempFileName());
			int star = Count("star");
			Assert.Equal("友達紹介ボーナス！！ \n\nスターが 1個\n増えました", Send("bonus_dialog_friend_code", friendCode, "bonus_dialog_send_friend"));
			Assert.Equal(star + 1, Count("star"));
			Assert.Equal(1, BonusManager.Instance.GetIntroduceFriendCount());
			Assert.Equal("既に紹介済みの\nフレンドです", Send("bonus_dialog_friend_code", friendCode, "bonus_dialog_send_friend"));
			Assert.Equal(star + 1, Count("star"));

			// The friend's next opening hands over the introduction reward, once.
			OpenOn(friendPrefs);
			Assert.Equal("友達紹介ボーナス！！ \n\nゆるコインが 50個\n増えました", Label("AlertLabel"));
		}

		[Fact]
		public void OwnIdIsNoFriendCode()
		{
			OpenOn(Path.GetTempFileName());
			Assert.Equal("フレンドIDが\n違います", Send("bonus_dialog_friend_code", Label("bonus_dialog_your_id"), "bonus_dialog_send_friend"));
		}
	}
}
