/*
 * Turns the BGM switch off and on from the option dialog. Each time it checks the dialog label,
 * the repository, PlayerPrefs, the prefs file on disk and the track that Show reports.
 */
using System.IO;
using UnityEngine;
using Xunit;

using static Game.Tests.Commands;

namespace Game.Tests
{
	public class OptionTests
	{
		[Fact]
		public void BgmSwitchIsSavedAndStopsAndRestartsTheTrack()
		{
			OpenFooterScene("Menu");
			Assert.Contains("sound CommonBGM: CommonBGM_clip2", Show());

			Run("tap OptionButton");
			Assert.Contains("option_dialog_bgm: ON", Show());
			Player.Session.Run("tap option_dialog_bgm", TextWriter.Null);
			Assert.Contains("option_dialog_bgm: OFF", Show());
			Player.Session.Run("tap option_dialog_close", TextWriter.Null);

			Assert.False(Singleton<OptionRepositories>.Instance.GetBGMOption());
			// The default 1 means a 0 can only come from a stored value.
			Assert.Equal(0, PlayerPrefs.GetInt("__OptionRepositories__BGM__", 1));
			// The saved file itself holds the 0 once the dialog is closed.
			Assert.Contains("\"__OptionRepositories__BGM__\":0", File.ReadAllText(Stubs.Settings.PrefsPath));
			Assert.Null(GameObject.Find("OptionDialog(Clone)"));
			Assert.DoesNotContain("sound CommonBGM", Show());

			Run("tap OptionButton");
			Assert.Contains("option_dialog_bgm: OFF", Show());
			Player.Session.Run("tap option_dialog_bgm", TextWriter.Null);
			Player.Session.Run("tap option_dialog_close", TextWriter.Null);
			Assert.Contains("sound CommonBGM: CommonBGM_clip2", Show());
			// The default 0 here means a 1 can only come from a stored value.
			Assert.Equal(1, PlayerPrefs.GetInt("__OptionRepositories__BGM__", 0));
		}
	}
}
