/*
 * Starts a session directly at the SoundTest scene with a fresh prefs file, then checks that
 * SoundManager's AudioSource is playing the bgm01 clip.
 */
using System.IO;
using Xunit;

using static Game.Tests.Commands;

namespace Game.Tests
{
	public class SoundTestTests
	{
		[Fact]
		public void SceneStartedByNameLoopsItsClipThroughSoundManager()
		{
			Stubs.Settings.PrefsPath = Path.GetTempFileName();
			Player.Session.Start("SoundTest");
			Run("wait 1");
			Assert.Contains("sound SoundManager/AudioSource: bgm01", Show());
		}
	}
}
