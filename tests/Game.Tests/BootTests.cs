/*
 * A fresh start from a new prefs file opens in the Boot scene and is in Logo, with its
 * LogoManager, a tenth of a second later.
 */
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public class BootTests
	{
		[Fact]
		public void FirstSceneHandsOverToTheLogoScene()
		{
			Stubs.Settings.PrefsPath = Path.GetTempFileName();
			Player.Session.Start();
			Assert.Equal("Boot", Application.loadedLevelName);
			Engine.Run(0.1f);
			Assert.Equal("Logo", Application.loadedLevelName);
			Assert.NotNull(GameObject.Find("LogoManager"));
		}
	}
}
