/*
 * Checks footer navigation. From the Menu, a footer tap loads the Shop, which leaves no loading
 * animation and a single FooterManager. Inside a stage, the Menu and Map buttons leave the Pazzle
 * scene loaded.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class FooterTests
	{
		[Fact]
		public void FooterButtonLoadsItsSceneThroughTheLoadingAnimation()
		{
			Commands.OpenFooterScene("Menu");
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
			// PlayStage(2) set the progress to 1 through the stage pad, and the ignored footer
			// taps must leave it unchanged.
			Assert.Equal(1, Singleton<TestGlobalData>.Instance.MaxStageID);
		}
	}
}
