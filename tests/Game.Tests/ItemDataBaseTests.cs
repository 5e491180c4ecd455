using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ItemDataBaseTests
	{
		// What ItemBuyDialog.CallbackAlertDialog grants for each index, in the Shop and the Item layout.
		static readonly string[] Shop = { "life", "star", "turn", "time", "longinus", "impact", "yuruball_n", "yuruball_s", "yuruball_ss" };
		static readonly string[] Normal = { "turn", "yuruball_n", "yuruball_ss", "impact", "time", "yuruball_s", "longinus", "life", "star" };

		static void FreshPrefs()
		{
			Stubs.Settings.PrefsPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
		}

		[Fact]
		public void BothOrdersCountAndPriceTheItemThatIsGranted()
		{
			FreshPrefs();
			ItemDataRepositories repo = ItemDataRepositories.Instance;
			repo.init();
			int[] shopBefore = new int[9], normalBefore = new int[9];
			for (int i = 0; i < 9; i++)
			{
				shopBefore[i] = ItemDataBase.ReturnItemCount(i, true);
				normalBefore[i] = ItemDataBase.ReturnItemCount(i);
			}
			// Each shop item gets its own count and price, so a swapped index shows.
			for (int i = 0; i < 9; i++)
			{
				repo.SetPrice(Shop[i], (1000 + i).ToString());
				repo.AddItems(Shop[i], i + 1);
			}
			for (int i = 0; i < 9; i++)
			{
				int j = Array.IndexOf(Shop, Normal[i]);
				Assert.Equal(shopBefore[i] + i + 1, ItemDataBase.ReturnItemCount(i, true));
				Assert.Equal(normalBefore[i] + j + 1, ItemDataBase.ReturnItemCount(i));
				Assert.Equal(1000 + i, ItemDataBase.ReturnItemPrice(i, true));
				Assert.Equal(1000 + j, ItemDataBase.ReturnItemPrice(i));
				Assert.Equal(Shop[i], ItemDataBase.ReturnSpriteName(i, true));
				Assert.Equal(Normal[i], ItemDataBase.ReturnSpriteName(i));
			}
			repo.SetItemCount("turn", -3);
			Assert.Equal(0, ItemDataBase.ReturnItemCount(0));
		}

		[Fact]
		public void OnlyNoneAndPostComeBeforeTheYurushitoStep()
		{
			foreach (TutorialController.Tutorialmode m in Enum.GetValues(typeof(TutorialController.Tutorialmode)))
			{
				bool early = m == TutorialController.Tutorialmode.NONE || m == TutorialController.Tutorialmode.POST || m == TutorialController.Tutorialmode.GO_YURUSHITO;
				Assert.Equal(early, m <= TutorialController.Tutorialmode.GO_YURUSHITO);
			}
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
