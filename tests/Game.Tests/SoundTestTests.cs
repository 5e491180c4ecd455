using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SoundTestTests
	{
		[Fact]
		public void SceneLoopsItsClipThroughSoundManager()
		{
			Stubs.Settings.PrefsPath = Path.GetTempFileName();
			Player.Session.Start();
			Engine.LoadNow(Engine.SceneIndex("SoundTest"));
			Engine.Run(1f);
			AudioSource source = GameObject.Find("SoundManager/AudioSource").GetComponent<AudioSource>();
			Assert.Equal("bgm01", source.clip.name);
			Assert.True(source.loop);
			Assert.True(source.isPlaying);
		}
	}
}
