// The battle part of the two puzzle scenes (stands in for those parts of the scene files): the
// battle manager with its camera, the enemy's HP bar and the "Catch!" button; the capture manager
// with the net selection dialog and the tap effect prefabs; the player's and the enemy's battle
// objects holding the Player- and Enemy-tagged characters (the enemy carries the capture
// background CatchEffectBack); the shared effect object YurushitoEffects (a Scaleform host); and
// the digit prefabs of the damage numbers (FontManager's digits for the net counts are built the
// same way). RegisterBattle adds the hint prefab of the capture tutorial.
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		/// <summary>Builds the battle objects under root. The scene's PazzleManager must be built
		/// before this: the battle manager and it are linked both ways here. On a boss stage the
		/// enemy is the boss's character movie, which BattleEnemyObject.SetEnemy adds to the
		/// Enemy-tagged object; on a normal stage it is the flower placed in the scene, whose name
		/// carries its two-digit number (ClearResult and Failure read it).</summary>
		public static void Battle(GameObject root, bool boss)
		{
			PazzleManager pazzle = (PazzleManager)Object.FindObjectOfType(typeof(PazzleManager));

			GameObject battle = Make("BattleManager", root, typeof(BattleManager));
			BattleManager manager = battle.GetComponent<BattleManager>();
			GameObject camera = Make("Camera", battle, typeof(Camera));
			GameObject bar = Make("HitPointBar", camera, typeof(UIPanel));
			GameObject gauge = Make("HitPoint", bar, typeof(UI2DSprite));
			GameObject button = Make("CaptureButton", camera, typeof(UI2DSprite), typeof(UIButton));
			button.GetComponent<UIButton>().onClick.Add(new EventDelegate(manager, "CallbackCaptureButton"));
			Make("Label", button, typeof(UILabel)).GetComponent<UILabel>().text = "Catch!";
			GameObject effects = Make("PieceDestroyEffects", battle);

			GameObject capture = Make("CaptureManager", root, typeof(CaptureManager));
			CaptureManager captureManager = capture.GetComponent<CaptureManager>();
			Set(captureManager, "captureSelectDialogPrefab", Engine.BuildAsset(CaptureSelectDialogPrefab));
			Set(captureManager, "touchEffectPrefab", Engine.BuildAsset(() =>
			{
				GameObject touch = Make("TouchEffect", null);
				Make("Sprite", touch, typeof(UI2DSprite));
				return touch;
			}));

			GameObject player = Make("BattlePlayerObject", root, typeof(PlayerObject));
			Make("PlayerYurushito", player, typeof(MeshRenderer)).tag = "Player";

			GameObject enemyObject = Make("BattleEnemyObject", root, typeof(BattleEnemyObject));
			GameObject enemy = Make(boss ? "BossYurushito" : "Hana01", enemyObject, typeof(MeshRenderer), typeof(MovieClipBehaviour));
			enemy.tag = "Enemy";
			GameObject back = Make("CatchEffectBack", enemy, typeof(MeshRenderer), typeof(MovieClipBehaviour));
			Set(back.GetComponent<MovieClipBehaviour>(), "swf", "CatchEffectBack");

			AddScaleform host = Make("YurushitoEffects", root, typeof(MeshRenderer), typeof(AddScaleform)).GetComponent<AddScaleform>();
			host.SwfName = "YurushitoEffects.swf";
			host.MovieClassName = "YurushitoEffects";
			host.RenderTextureWidth = 512;
			host.RenderTextureHeight = 512;

			Set(manager, "pazzleManager", pazzle);
			Set(manager, "captureManager", captureManager);
			Set(manager, "battlePlayer", player.GetComponent<PlayerObject>());
			Set(manager, "battleEnemy", enemyObject.GetComponent<BattleEnemyObject>());
			Set(manager, "pieceDestroyEffectPrefab", Engine.BuildAsset(() => Make("PieceDestroyEffect", null, typeof(SplineCurveMove))));
			Set(manager, "captureButton", button);
			Set(manager, "hitPointGauge", gauge.GetComponent<UI2DSprite>());
			Set(manager, "PieceDestroyEffects", effects);
			Set(pazzle, "battleManager", manager);
			Set(pazzle, "numberGrid", Engine.BuildAsset(NumberGrid));
			Set(pazzle, "numberBase", Engine.BuildAsset(NumberBase));
		}

		/// <summary>The hint that the capture tutorial puts on the "Catch!" button and on net 1.</summary>
		public static void RegisterBattle()
		{
			Engine.Prefabs["Pazzle/capturehint"] = () => Make("capturehint", null, typeof(UI2DSprite));
		}

		// The net selection dialog: the buttons 1, 2 and 3 (named by their net type) and cancel.
		static GameObject CaptureSelectDialogPrefab()
		{
			GameObject root = Make("CaptureSelectDialog", null, typeof(CaptureSelectDialog));
			CaptureSelectDialog dialog = root.GetComponent<CaptureSelectDialog>();
			GameObject camera = Make("Camera", root);
			GameObject nets = Make("NetTypeButton", camera);
			foreach (string net in new[] { "1", "2", "3" })
			{
				GameObject button = Make(net, nets, typeof(UI2DSprite), typeof(UIButton));
				EventDelegate click = new EventDelegate(dialog, "NetButtonClick");
				click.parameters[0].obj = button;
				button.GetComponent<UIButton>().onClick.Add(click);
			}
			GameObject cancel = Make("CancelButton", camera, typeof(UI2DSprite), typeof(UIButton));
			cancel.GetComponent<UIButton>().onClick.Add(new EventDelegate(dialog, "CancelButtonClick"));
			return root;
		}

		// A row of digits, and one digit.
		static GameObject NumberGrid()
		{
			return Make("NumberGrid", null, typeof(UIGrid));
		}

		static GameObject NumberBase()
		{
			return Make("NumberBase", null, typeof(MeshRenderer), typeof(UISprite));
		}
	}
}
