using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ItemDataBaseTests
	{
		static void FreshPrefs()
		{
			Stubs.Settings.PrefsPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
		}

		[Fact]
		public void TheFooterStepsEndWhenTheirSceneLoadsAndTheEndIsKept()
		{
			FreshPrefs();
			string prefs = Stubs.Settings.PrefsPath;
			Player.Session.Start();
			TutorialController tutorial = TutorialController.Instance;
			TutorialController.mymode = TutorialController.Tutorialmode.GO_YURUSHITO;
			Engine.Step();
			Assert.Equal(TutorialController.Tutorialmode.GO_YURUSHITO_END, TutorialController.mymode);
			Engine.LoadNow(Engine.SceneIndex("Yurushito"));
			Assert.Equal(TutorialController.Tutorialmode.YURUSHITO_BRINGSTAR, TutorialController.mymode);
			Engine.Step();
			Assert.Equal(TutorialController.Tutorialmode.YURUSHITO_BRINGSTAR_END, TutorialController.mymode);
			TutorialController.mymode = TutorialController.Tutorialmode.GO_MAP;
			Engine.Step();
			Engine.LoadNow(Engine.SceneIndex("Map"));
			Assert.Equal(TutorialController.Tutorialmode.TUTORIAL_END, TutorialController.mymode);
			// Read back from the file, as after a restart.
			FreshPrefs();
			Assert.False(tutorial.isTutorialEnd());
			Stubs.Settings.PrefsPath = prefs;
			Assert.True(tutorial.isTutorialEnd());
		}
	}
}
