// The Map scene, built from just the objects the code looks up or binds (stands in for the scene
// file and the world prefabs): the UI root with MapManager and every serialized field it has, the
// scroll view with the world grid, the character and the halo, the eight world prefabs with their
// decoration movies and stages, the loading panel, the year banner, the shortcuts, the photo, the
// no-life dialog, the status popup, and the stage, post and login-bonus dialogs of their builders.
using System.Collections.Generic;
using Scaleform;
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		/// <summary>The decoration driver of each world, in order; World5 also has the sea layers.</summary>
		static readonly System.Type[] WorldTypes = { typeof(World1), typeof(World2), typeof(World3), typeof(World4), typeof(World5), typeof(World6), typeof(World7), typeof(World8) };
		const int MapWorlds = 8;

		static void Map()
		{
			Make("SFCamera", null, typeof(SFCamera));

			// The layout scale (activeScale) is the root's height: 1000.
			GameObject root = Make("UIRoot", null, typeof(UIRoot), typeof(MapManager));
			root.GetComponent<UIRoot>().manualHeight = 1000;
			Make("Camera", root, typeof(Camera), typeof(UICamera));
			MapManager map = root.GetComponent<MapManager>();

			// The scroll view: the world grid, the character's holder and the halo of a world clear.
			GameObject worlds = Make("Worlds", root, typeof(UIScrollView));
			worlds.GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
			worlds.GetComponent<UIPanel>().baseClipRegion = new Vector4(0, 0, Screen.width, 0); // as wide as the screen; MapManager sets the height
			GameObject grid = Make("WorldGrid", worlds);
			GameObject holder = Make("Yurushito", worlds);
			GameObject player = Make("PlayerObject", holder, typeof(PlayerObject));
			player.tag = "PlayerParent";
			Make("Player", player, typeof(MeshRenderer)).tag = "Player";
			GameObject halo = Make("HaloSWF", worlds, typeof(AddScaleform), typeof(Animator), typeof(MeshRenderer));
			ScaleformHost(halo, "Halo");

			GameObject worldHalo = Make("WorldHalo", root, typeof(MovieClipBehaviour));
			Set(worldHalo.GetComponent<MovieClipBehaviour>(), "swf", "WorldHalo");
			worldHalo.SetActive(false);

			GameObject loading = Make("LoadBackground", root, typeof(UI2DSprite));
			loading.transform.localPosition = new Vector3(0, -1000, -5);
			Make("Loading", loading, typeof(UI2DSprite));

			GameObject year = Make("YearDialog", root, typeof(UI2DSprite), typeof(TweenPosition));
			year.GetComponent<TweenPosition>().enabled = false;
			year.SetActive(false);

			GameObject shortCut = Make("StageShortCut", root, typeof(StageShortCut));
			StageShortCut shortCuts = shortCut.GetComponent<StageShortCut>();
			var buttons = new GameObject[MapWorlds];
			for (int i = 0; i < MapWorlds; i++)
			{
				buttons[i] = Make("ShortCut" + (i + 1), shortCut, typeof(UISprite), typeof(UIButton));
				EventDelegate tap = new EventDelegate(shortCuts, "ShortCut");
				tap.parameters[0].obj = buttons[i];
				buttons[i].GetComponent<UIButton>().onClick.Add(tap);
			}
			Set(shortCuts, "mapManager", map);
			Set(shortCuts, "worldScrollView", worlds.GetComponent<UIScrollView>());
			Set(shortCuts, "shortCutButton", buttons);

			GameObject photo = Make("CommemorativePhoto", root, typeof(CommemorativePhoto));
			Make("Picture", photo, typeof(UISprite));
			Make("Language", photo, typeof(UILabel));
			Button("PhotoCloseButton", photo, photo.GetComponent<CommemorativePhoto>(), "CloseButton");
			photo.SetActive(false);

			GameObject noLife = Make("NoLifeDialog", root, typeof(AddScaleform), typeof(MeshRenderer));
			ScaleformHost(noLife, "NoLifeDialog");
			noLife.SetActive(false);

			Button("PostButton", root, map, "Post");
			Button("DebugButton", root, map, "GoDebug");

			Set(map, "playerObject", player);
			Set(map, "worldsObject", worlds);
			Set(map, "headerObject", GameObject.Find("Header"));
			Set(map, "shortCutObject", shortCut);
			var prefabs = new GameObject[MapWorlds];
			for (int n = 1; n <= MapWorlds; n++)
			{
				int world = n;
				prefabs[n - 1] = Engine.BuildAsset(() => World(world));
			}
			Set(map, "worldPrefab", prefabs);
			Set(map, "stageClearPrefab", Engine.BuildAsset(() => Make("StageClear", null, typeof(UI2DSprite))));
			Set(map, "noLifeDialog", noLife);
			Set(map, "loadingPrefab", loading);
			Set(map, "worldGrid", grid);
			Set(map, "postDialogObject", PostDialog(root));
			GameObject stageDialog = StageDialog(root);
			Set(stageDialog.GetComponent<StageSelect>(), "noLifeDialog", noLife);
			Set(map, "stageSelectDialogObject", stageDialog);
			Set(map, "commemorativePhotoObject", photo);
			LoginBonus(root);
			Set(map, "LoginBonusObject", root.transform.Find("LoginBonusObject").gameObject);
			Set(map, "worldHalo", worldHalo);
			Set(map, "yearDialog", year);

			StatusView(root);
		}

		/// <summary>A world prefab: the before and after art (and the sea of World5), the
		/// decoration movies on Swf, and ten stages named by their IDs in the order of the world's
		/// stage table, the tenth being the boss stage.</summary>
		static GameObject World(int n)
		{
			GameObject world = Make("World" + n, null, typeof(WorldManager));
			Make("BeforeWorld", world, typeof(UI2DSprite));
			Make("AfterWorld", world, typeof(UI2DSprite)).GetComponent<UI2DSprite>().alpha = 0f;
			if (n == 5)
			{
				Make("BeforeWave", Make("BeforeSea", world, typeof(UI2DSprite)), typeof(UI2DSprite));
				GameObject afterSea = Make("AfterSea", world, typeof(UI2DSprite));
				afterSea.GetComponent<UI2DSprite>().alpha = 0f;
				Make("AfterWave", afterSea, typeof(UI2DSprite));
			}

			GameObject swf = Make("Swf", world, WorldTypes[n - 1]);
			WorldBase worldBase = swf.GetComponent<WorldBase>();
			foreach (string clip in new[] { "top", "under" })
			{
				GameObject movie = Make(clip, swf, typeof(MovieClipBehaviour));
				Set(movie.GetComponent<MovieClipBehaviour>(), "swf", "MapWorld");
				Set(worldBase, clip, movie);
			}
			Set(swf.GetComponent(WorldTypes[n - 1]), "worldBase", worldBase);

			var stages = new List<GameObject>();
			for (int i = 1; i <= 10; i++)
			{
				int id = (n - 1) * 10 + i;
				GameObject stage = Make(id.ToString(), world, typeof(UI2DSprite), typeof(Animator), typeof(BoxCollider2D), typeof(UIEventTrigger));
				stage.transform.localPosition = new Vector3(0f, (i - 1) * 100f, 0f);
				stage.GetComponent<BoxCollider2D>().enabled = false;
				GameObject quests = Make("QuestClear", stage);
				for (int q = 1; q <= 3; q++) Make("Quest" + q, quests, typeof(UISprite)).SetActive(false);
				if (i == 10)
				{
					Make("Halo", stage, typeof(UI2DSprite), typeof(TweenRotation)).GetComponent<TweenRotation>().enabled = false;
					Make("Boss", stage, typeof(UI2DSprite));
					Set(Make("ClearEffect", stage, typeof(MovieClipBehaviour)).GetComponent<MovieClipBehaviour>(), "swf", "ClearEffect");
				}
				stages.Add(stage);
			}
			Set(world.GetComponent<WorldManager>(), "stagePrefabs", stages.ToArray());
			return world;
		}

		// The companion's status popup that MapManager opens when the character stands still; it
		// follows the "PlayerParent" object and starts shrunk to nothing (hidden). It is under the
		// UIRoot, so it goes with the Map and the next scene's status view takes its place.
		static void StatusView(GameObject root)
		{
			GameObject view = Make("YurushitoStatusview", root, typeof(YurushitoStatusview), typeof(UIPanel), typeof(TweenPosition), typeof(TweenAlpha), typeof(TweenScale));
			view.transform.localScale = Vector3.zero;
			foreach (UITweener tween in view.GetComponents<UITweener>()) tween.enabled = false;
			YurushitoStatusview status = view.GetComponent<YurushitoStatusview>();
			Set(status, "ShitoName", Make("ShitoName", view, typeof(UILabel)).GetComponent<UILabel>());
			Set(status, "ShitoPowerParent", Make("ShitoPower", view, typeof(UIGrid)));
			Set(status, "ShitoChargeParent", Make("ShitoCharge", view));
			Set(status, "ShitoPowerLevel", Make("ShitoPowerLevel", view, typeof(UILabel)).GetComponent<UILabel>());
			Set(status, "ShitoChargeLevel", Make("ShitoChargeLevel", view, typeof(UILabel)).GetComponent<UILabel>());
			Make("PowerIcon", view, typeof(UISprite));
			Make("RareIcon", view, typeof(UISprite));
		}

		// A Scaleform movie shown on this object, made once an SFCamera exists.
		static void ScaleformHost(GameObject host, string movieClass)
		{
			AddScaleform movie = host.GetComponent<AddScaleform>();
			movie.SwfName = movieClass + ".swf";
			movie.MovieClassName = movieClass;
		}

		static void Button(string name, GameObject parent, MonoBehaviour target, string method)
		{
			Make(name, parent, typeof(UISprite), typeof(UIButton)).GetComponent<UIButton>().onClick.Add(new EventDelegate(target, method));
		}
	}
}
