using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using pumpkin.display;
using UnityEngine;
using Xunit;

using static Game.Tests.Commands;

namespace Game.Tests
{
	public class MapTests
	{
		// Height of an object in the scroll view's content (the worlds and the character's holder).
		static float MapY(GameObject go)
		{
			float y = 0f;
			for (Transform t = go.transform; t.name != "Worlds"; t = t.parent) y += t.localPosition.y;
			return y;
		}

		// From the title, the stage played from its dialog: lines of three made (and the tutorial's
		// notes closed) until the clear result shows, which shows the stage, score and high score;
		// its Map button is tapped before the stars' show. Returns the game's log.
		static List<string> ClearAndTapMap(int stageID)
		{
			LaunchPastTutorial();
			List<string> log = new List<string>();
			Application.RegisterLogCallback((condition, stackTrace, type) => log.Add(condition));
			PlayStage(stageID);
			PlayToClear(stageID);
			// The player's character is moved into the result, and the stars are still to come.
			Run("wait 1");
			string result = Show();
			Assert.Contains("label ClearResultDialog(Clone)/Camera/Root/StageIDLabel: ステージ" + stageID, result);
			string score = GameObject.Find("Pazzle Root/ScoreCount").GetComponent<UILabel>().text;
			Assert.Contains("label ClearResultDialog(Clone)/Camera/Root/ScoreLabel: スコア\\n" + score, result);
			Assert.Contains("label ClearResultDialog(Clone)/Camera/Root/HighScoreLabel: ハイスコア\\n" + score, result);
			Run("tap ClearResultDialog(Clone)/Camera/Root/MapButton");
			Assert.Equal("Map", Application.loadedLevelName);
			// The clear's quests are kept though the result's show was left at once.
			Assert.True(Singleton<TestGlobalData>.Instance.IsQuestClear["" + stageID][0]);
			return log;
		}

		[Fact]
		public void AfterAClearTheMapButtonKeepsTheStarsAndTheCharacterWalksOnToTheNextStagesDialog()
		{
			List<string> log = ClearAndTapMap(1);
			Assert.True(Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.STAR) > 0);
			Run("wait 4");
			Assert.Contains("Scaleform: Yurushito00.M_Walk()", log);
			Assert.Contains("stage_dialog_stage: ステージ2", Show());
			Assert.Equal(1, Singleton<TestGlobalData>.Instance.MaxStageID);
			Assert.DoesNotContain(log, l => l.Contains("Exception"));
		}

		[Fact]
		public void ClearingStageTenRunsTheWorldClearShowAndThePhotoHandsBackToTheWalkIntoWorldTwo()
		{
			List<string> log = ClearAndTapMap(10);
			Run("wait 13");
			// The season set, the character's release and the halo's, the world's art crossed
			// over to after, then the photo of its season.
			Assert.Contains("Scaleform: Halo.SetSeason(1)", log);
			Assert.Contains("Scaleform: Yurushito00.Map_SeasonRelease()", log);
			Assert.Contains("Scaleform: Halo.Release()", log);
			Assert.Equal("BackgroundOn", GameObject.Find("World1/10/ClearEffect").GetComponent<MovieClipBehaviour>().movieClip.currentLabel);
			Assert.Equal(1f, GameObject.Find("World1/AfterWorld").GetComponent<UI2DSprite>().alpha);
			Assert.False(GameObject.Find("World1/BeforeWorld").GetComponent<UI2DSprite>().enabled);
			Assert.True(Singleton<TestGlobalData>.Instance.IsWorldClear["1"]);
			Assert.Equal("001y_1s", GameObject.Find("CommemorativePhoto/Picture").GetComponent<UISprite>().spriteName);
			GameObject player = GameObject.Find("PlayerObject");
			float before = MapY(player);
			Run("wait 2");
			Assert.Equal(before, MapY(player));

			Run("tap PhotoCloseButton");
			Assert.Null(GameObject.Find("CommemorativePhoto"));
			Assert.Contains("Scaleform: Yurushito00.M_Walk()", log);
			Run("wait 10");
			Assert.InRange(MapY(player), MapY(GameObject.Find("11")), MapY(GameObject.Find("12")) - 1f);
			Assert.Contains("stage_dialog_stage: ステージ11", Show());
			Assert.DoesNotContain(log, l => l.Contains("Exception"));
		}

		[Fact]
		public void ClearingAStageGrowsOnlyTheDecorationsItAdvances()
		{
			// Stage 37 grows World4's fourth decoration to its last stage; the fifth, grown at
			// stage 36, keeps its first growth. The Map logs on each frame, when its labels are read.
			LaunchPastTutorial();
			var fourth = new List<string>();
			var fifth = new List<string>();
			Application.RegisterLogCallback((condition, stackTrace, type) =>
			{
				GameObject top = condition.StartsWith("nowTarget") ? GameObject.Find("World4/Swf/top") : null;
				if (top == null) return;
				fourth.Add(((MovieClip)top.GetComponent<MovieClipBehaviour>().movieClip.getChildByName("Obj04")).currentLabel);
				fifth.Add(((MovieClip)top.GetComponent<MovieClipBehaviour>().movieClip.getChildByName("Obj05")).currentLabel);
			});
			PlayStage(37);
			PlayToClear(37);
			fourth.Clear();
			fifth.Clear();
			Run("tap ClearResultDialog(Clone)/Camera/Root/MapButton");
			Run("wait 3");
			Assert.Contains("03_Grow", fourth);
			Assert.Equal("04_Idling", fourth[fourth.Count - 1]);
			Assert.DoesNotContain("01_Grow", fifth);
			Assert.Equal("02_Idling", fifth[fifth.Count - 1]);
		}

		[Fact]
		public void AtTheLastWorldTheMapRunsNoMoreCoroutinesAsTimePassesAndItsClearShowDressesWorldEight()
		{
			// The last boss, with one HP for this test, cleared from its dialog.
			LaunchPastTutorial();
			MapAt(79);
			// Nothing is left to load at the end of the Map: its streaming check does not pile up.
			MonoBehaviour map = (MonoBehaviour)Object.FindObjectOfType(typeof(MapManager));
			FieldInfo routines = typeof(MonoBehaviour).GetField("routines", BindingFlags.Instance | BindingFlags.NonPublic);
			int running = ((ICollection)routines.GetValue(map)).Count;
			Run("wait 3");
			Assert.Equal(running, ((ICollection)routines.GetValue(map)).Count);
			StageData.StageInformation info = null;
			Singleton<StageSelectRepositories>.Instance.GetStageData(list => info = list[9], 8);
			Singleton<YurushitoRepositories>.Instance.GetYurushitoEnemyData(info.EnemyID).MaxLife = 1;
			foreach (string command in new[] { "tap 80", "tap stage_dialog_start", "wait 3", "tap TopicDialog(Clone)" })
				Run(command);
			PlayToClear(80);
			Run("tap ClearResultDialog(Clone)/Camera/Root/MapButton");
			Run("wait 2");
			MovieClip under = GameObject.Find("World8/Swf/under").GetComponent<MovieClipBehaviour>().movieClip;
			Assert.Equal("04_Idling", ((MovieClip)under.getChildByName("Obj12")).currentLabel);
		}

		[Fact]
		public void AShortCutShowsAReachedWorldAndNoneIsOfferedForAnUnreachedOne()
		{
			LaunchPastTutorial();
			MapAt(45);
			List<string> log = new List<string>();
			Application.RegisterLogCallback((condition, stackTrace, type) => log.Add(condition));
			Engine.Run(3f);
			var output = new StringWriter();
			Player.Session.Run("tap ShortCut6", output);
			Assert.StartsWith("no object that takes taps", output.ToString());

			Player.Session.Run("tap ShortCut2", TextWriter.Null);
			Engine.Run(1f);
			GameObject world = GameObject.Find("World2");
			Assert.NotNull(world);
			Assert.Null(GameObject.Find("World5"));
			Assert.Equal(-world.transform.localPosition.y, GameObject.Find("Worlds").transform.localPosition.y);
			// The loading panel has gone back and scrolling is on again.
			Assert.Equal(-1000f, GameObject.Find("LoadBackground").transform.localPosition.y);
			Assert.True(GameObject.Find("Worlds").GetComponent<UIScrollView>().enabled);
			// The worlds the jump destroyed are not read again.
			Assert.DoesNotContain(log, l => l.Contains("Exception"));
		}
	}
}
