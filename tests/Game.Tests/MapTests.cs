using System.IO;
using pumpkin.display;
using UnityEngine;
using Xunit;

using static Game.Tests.Commands;

namespace Game.Tests
{
	public class MapTests
	{
		// Reaches the title, sets the progress the map is entered with, and touches through to Map.
		static void EnterMap(int stageID, int maxStageID)
		{
			Stubs.Settings.PrefsPath = Path.GetTempFileName();
			Player.Session.Start();
			Engine.Run(3f);
			Singleton<TestGlobalData>.Instance.Allinit();
			Singleton<TestGlobalData>.Instance.StageID = stageID;
			Singleton<TestGlobalData>.Instance.MaxStageID = maxStageID;
			Player.Session.Run("touch", TextWriter.Null);
			Assert.Equal("Map", Application.loadedLevelName);
		}

		// Height of an object in the scroll view's content (the worlds and the character's holder).
		static float MapY(GameObject go)
		{
			float y = 0f;
			for (Transform t = go.transform; t.name != "Worlds"; t = t.parent) y += t.localPosition.y;
			return y;
		}

		[Fact]
		public void TappingStageOneOpensItsDialogAndStartLoadsPazzleForIt()
		{
			EnterMap(0, 0);
			Engine.Run(3f);
			Player.Session.Run("tap 1", TextWriter.Null);
			Assert.Contains("stage_dialog_stage: ステージ1", Show());
			Assert.Contains("stage_dialog_quest1: スコア1000点以上", Show());

			Player.Session.Run("tap stage_dialog_start", TextWriter.Null);
			Engine.Run(2f);
			Assert.Equal("Pazzle", Application.loadedLevelName);
			Assert.Equal(1, SingletonMonoBehaviour<PazzleScenePassParameter>.Instance.StageInfomation.StageID);
			TutorialController.nowStage = TutorialController.TutorialStage.NONE;
		}

		[Fact]
		public void AfterAClearedStageTheCharacterWalksOnAndTheNextStagesDialogOpens()
		{
			EnterMap(2, 1);
			Assert.Equal(2, Singleton<TestGlobalData>.Instance.MaxStageID);
			Assert.Null(Object.FindObjectOfType<StageSelect>());
			// On the way from the cleared stage 2 to stage 3, then standing at stage 3.
			GameObject player = GameObject.Find("PlayerObject");
			Assert.InRange(MapY(player), MapY(GameObject.Find("2")), MapY(GameObject.Find("3")) - 1f);
			Engine.Run(4f);
			Assert.InRange(MapY(player), MapY(GameObject.Find("3")), MapY(GameObject.Find("4")) - 1f);
			Assert.Contains("stage_dialog_stage: ステージ3", Show());
			// The bosses on the map count as met.
			Assert.Equal(YurushitoData.YurushitoCapturedType.Meeted, Singleton<YurushitoRepositories>.Instance.GetUserYurushitoPlayerDataList()[1].YurushitoCapturedType);
		}

		[Fact]
		public void ClearingStageTenRunsTheWorldClearShowAndThePhotoHandsBackToTheWalkIntoWorldTwo()
		{
			EnterMap(10, 9);
			Assert.Equal(10, Singleton<TestGlobalData>.Instance.MaxStageID);
			Engine.Run(12f);
			// Halo released, the world's art crossed over to after, then the photo of its season.
			Assert.Equal("BackgroundOn", GameObject.Find("World1/10/ClearEffect").GetComponent<MovieClipBehaviour>().movieClip.currentLabel);
			Assert.Equal(1f, GameObject.Find("World1/AfterWorld").GetComponent<UI2DSprite>().alpha);
			Assert.False(GameObject.Find("World1/BeforeWorld").GetComponent<UI2DSprite>().enabled);
			Assert.True(Singleton<TestGlobalData>.Instance.IsWorldClear["1"]);
			Assert.Equal("001y_1s", GameObject.Find("CommemorativePhoto/Picture").GetComponent<UISprite>().spriteName);
			GameObject player = GameObject.Find("PlayerObject");
			float before = MapY(player);
			Engine.Run(2f);
			Assert.Equal(before, MapY(player));

			Player.Session.Run("tap PhotoCloseButton", TextWriter.Null);
			Assert.Null(GameObject.Find("CommemorativePhoto"));
			Engine.Run(10f);
			Assert.InRange(MapY(player), MapY(GameObject.Find("11")), MapY(GameObject.Find("12")) - 1f);
		}

		[Fact]
		public void TheLastWorldsClearShowDressesWorldEight()
		{
			EnterMap(80, 79);
			Engine.Run(2f);
			MovieClip under = GameObject.Find("World8/Swf/under").GetComponent<MovieClipBehaviour>().movieClip;
			Assert.Equal("04_Idling", ((MovieClip)under.getChildByName("Obj12")).currentLabel);
		}

		[Fact]
		public void AShortCutShowsAReachedWorldAndNoneIsOfferedForAnUnreachedOne()
		{
			EnterMap(45, 45);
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
		}
	}
}
