using UnityEngine;
using Xunit;

using static Game.Tests.Commands;

namespace Game.Tests
{
	public class TutorialTests
	{
		// The stage of the open stage dialog played to its clear, and the result's Map button.
		static void ClearFromDialog(int stageID)
		{
			foreach (string command in new[] { "tap stage_dialog_start", "wait 3", "tap TopicDialog(Clone)" })
				Run(command);
			PlayToClear(stageID);
			Run("tap ClearResultDialog(Clone)/Camera/Root/MapButton");
		}

		[Fact]
		public void FreshInstallPlaysTheTutorialToItsEndAndThenEveryFooterButtonWorks()
		{
			Launch();
			// The login bonus, then stage 1 with its two notes, and stage 2 from the dialog that the
			// walk after the clear opens.
			foreach (string command in new[] { "touch", "wait 3", "tap LoginBonusBag0", "touch", "touch", "wait 2", "tap 1" })
				Run(command);
			ClearFromDialog(1);
			Run("wait 4");
			ClearFromDialog(2);

			// Six stars: only the footer's Yurushito goes on, and no stage dialog opens.
			Run("wait 4");
			Assert.Equal(TutorialController.Tutorialmode.GO_YURUSHITO_END, TutorialController.mymode);
			Assert.DoesNotContain("stage_dialog_stage", Show());
			Run("tap HeaderFooter/Footer/Shop");
			Assert.Equal("Map", Application.loadedLevelName);
			foreach (string command in new[] { "tap HeaderFooter/Footer/Yurushito", "wait 3", "tap Raise", "wait 3", "tap PowerAddButton", "tap BringButton", "wait 4", "tap HeaderFooter/Footer/Map" })
				Run(command);
			Assert.Equal(TutorialController.Tutorialmode.TUTORIAL_END, TutorialController.mymode);

			foreach (string scene in new[] { "Menu", "Item", "Shop", "Yurushito", "Map" })
			{
				Run("tap HeaderFooter/Footer/" + scene);
				Assert.Equal(scene, Application.loadedLevelName);
			}
		}
	}
}
