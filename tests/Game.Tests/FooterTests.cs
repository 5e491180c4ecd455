using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class FooterTests
	{
		static void StartAt(string scene, TutorialController.Tutorialmode mode)
		{
			Stubs.Settings.PrefsPath = Path.GetTempFileName();
			Player.Session.Start();
			TutorialController.mymode = mode;
			Engine.LoadNow(Engine.SceneIndex(scene));
			Engine.Run(1f);
		}

		[Fact]
		public void FooterButtonLoadsItsSceneThroughTheLoadingAnimation()
		{
			StartAt("Menu", TutorialController.Tutorialmode.TUTORIAL_END);
			Assert.Equal("CommonBGM_clip2", GameObject.Find("CommonBGM").GetComponent<AudioSource>().clip.name);

			Player.Session.Run("tap Footer/Shop", TextWriter.Null);
			Assert.Equal("Shop", Application.loadedLevelName);
			Engine.Run(1f);
			Assert.Null(GameObject.Find("LoadingAnim_Dance(Clone)"));
			Assert.Single(Object.FindObjectsOfType(typeof(FooterManager)));
		}

		[Fact]
		public void FooterThatLivesOnFromTheMapDoesNothingInsideAStage()
		{
			Commands.LaunchPastTutorial();
			Commands.PlayStage(2);
			Commands.Run("tap HeaderFooter/Footer/Menu");
			Commands.Run("tap HeaderFooter/Footer/Map");
			Engine.Run(1f);
			Assert.Equal("Pazzle", Application.loadedLevelName);
			Assert.Equal(1, Singleton<TestGlobalData>.Instance.MaxStageID);
		}

		[Fact]
		public void TutorialStepBlocksTheOtherButtons()
		{
			StartAt("Map", TutorialController.Tutorialmode.GO_YURUSHITO_END);
			Player.Session.Run("tap Footer/Shop", TextWriter.Null);
			Engine.Run(1f);
			Assert.Equal("Map", Application.loadedLevelName);

			Player.Session.Run("tap Footer/Yurushito", TextWriter.Null);
			Engine.Run(1f);
			Assert.Equal("Yurushito", Application.loadedLevelName);
		}
	}
}
