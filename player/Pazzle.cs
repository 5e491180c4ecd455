// The puzzle scenes Pazzle and Pazzle_Boss (stand in for the scene files), built from the objects
// the puzzle code looks up or binds: the UI root "Pazzle Root" with the main camera; the board root
// Origin, where PazzleManager lays the Field cells and the pieces (a cell of 80 with index 0 at
// the bottom left, so piece (col, row) sits at screen point (40 + 80 col, 345 + 80 row), the
// point a drag starts from); the turn or time counter (a scroll view of digit rows that
// CounterManager centres on the count), the score label ScoreCount, the quest gauges (a filled
// sprite a quest) with the Index movie, the pause button, SceneLoadMan where the clear result
// opens; the Flash Root with the Dialogs, DialogBack and Result movies of PazzleManager's
// flashDict; the battle of the battle builder and the item bar of the items builder; and the
// topic, clear-result and shuffle prefabs. On Pazzle_Boss the enemy is the boss and a season core
// moves when it is beaten.
using System.Linq;
using Scaleform;
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		/// <summary>Width of a board cell and of a piece's collider.</summary>
		public const int PazzlePieceSize = 80;

		/// <summary>Screen point of the board's lower-left cell centre (col 0, row 0).</summary>
		public static readonly Vector2 PazzleBoardOrigin = new Vector2(40, 345);

		/// <summary>The prefab that FontManager loads for the hint glow over a piece.</summary>
		public static void RegisterPazzle()
		{
			Engine.Prefabs["Common/hintsprite"] = () => Make("hintsprite", null, typeof(UI2DSprite));
		}

		static void Pazzle()
		{
			PazzleScene(false);
		}

		static void PazzleBoss()
		{
			PazzleScene(true);
		}

		static void PazzleScene(bool boss)
		{
			Sounds();
			Make("SFCamera", null, typeof(SFCamera));
			// The digit fonts (for the counter, the damage and the dialogs) start before the
			// puzzle does; they live on, and a later copy removes itself.
			FontManager fonts = Make("FontManager", null, typeof(FontManager)).GetComponent<FontManager>();
			fonts.numberBase = Engine.BuildAsset(NumberBase);
			fonts.PostItemGrid = Engine.BuildAsset(NumberGrid);

			GameObject root = Make("Pazzle Root", null, typeof(UIRoot));
			root.GetComponent<UIRoot>().manualHeight = 1000;
			Make("Camera", root, typeof(Camera), typeof(UICamera)).tag = "MainCamera";

			GameObject managers = Make("PazzleManager", root, typeof(PazzleManager), typeof(ScoreManager));
			PazzleManager manager = managers.GetComponent<PazzleManager>();

			// The board: cells and pieces are laid under Origin by PazzleManager.
			GameObject origin = Make("Origin", root);
			origin.transform.localPosition = new Vector3(PazzleBoardOrigin.x - 44, PazzleBoardOrigin.y - 45, 0);

			GameObject score = Make("ScoreCount", root, typeof(UILabel));
			score.transform.localPosition = new Vector3(480, 1040, 0);
			Set(managers.GetComponent<ScoreManager>(), "scorePerPiece", 100);
			Set(managers.GetComponent<ScoreManager>(), "scoreLabel", score.GetComponent<UILabel>());

			GameObject quests = Make("QuestGauges", root, typeof(QuestProgressManager));
			quests.transform.localPosition = new Vector3(320, 980, 0);
			GameObject gauges = Make("QuestGaugesAnchor", quests, typeof(UIWidget));
			Set(quests.GetComponent<QuestProgressManager>(), "gauges", new[] { 1, 2, 3 }.Select(i => Make("Gauge" + i, gauges, typeof(UI2DSprite)).GetComponent<UI2DSprite>()).ToArray());
			PazzleMovieHost(Make("Index", quests), "Index");

			GameObject pause = Make("PauseButton", root, typeof(UISprite), typeof(UIButton), typeof(Pause));
			pause.transform.localPosition = new Vector3(600, 1100, 0);
			Set(pause.GetComponent<Pause>(), "pazzleManager", manager);
			pause.GetComponent<UIButton>().onClick.Add(new EventDelegate(pause.GetComponent<Pause>(), "OnPush"));

			GameObject counter = PazzleCounter(root);
			GameObject counterEffect = Make("CounterEffect", counter, typeof(MovieClipBehaviour));
			Set(counterEffect.GetComponent<MovieClipBehaviour>(), "swf", "CounterEffect");

			Make("SceneLoadMan", root).transform.localPosition = new Vector3(320, 568, 0);

			// The movies of flashDict: the cut-ins (shown and moved by PazzleManager), the tap
			// catcher behind the failure cut-in, and the clear result's stars.
			GameObject flashCamera = Make("Camera", Make("Flash Root", null));
			GameObject dialogs = Make("Dialogs", flashCamera, typeof(MeshRenderer), typeof(Animator), typeof(PazzleClip));
			PazzleMovieHost(dialogs, "Dialogs");
			dialogs.GetComponent<MeshRenderer>().enabled = false;
			dialogs.GetComponent<Animator>().enabled = false;
			PazzleClip clear = dialogs.GetComponent<PazzleClip>();
			clear.whenBool = "clear";
			clear.times = new[] { 1f };
			clear.events = new[] { PazzleClip.Hide };
			GameObject back = Make("DialogBack", flashCamera);
			Make("Back", back, typeof(UI2DSprite), typeof(UIEventTrigger));
			back.SetActive(false);
			GameObject result = Make("Result", flashCamera, typeof(MeshRenderer));
			PazzleMovieHost(result, "Result");
			result.SetActive(false);

			Set(manager, "pieceSize", PazzlePieceSize);
			Set(manager, "fieldWidth", 8);
			Set(manager, "fieldHeight", 8);
			Set(manager, "pieceShuffleWaitTime", 1f);
			Set(manager, "pieceRoot", origin);
			Set(manager, "fieldPrefab", Engine.BuildAsset(PazzleField));
			Set(manager, "piecePrefab", Engine.BuildAsset(PazzlePiece));
			Set(manager, "deletableHintWaitTime", 5f);
			Set(manager, "pieceDeleteWaitTime", 0.3f);
			Set(manager, "topicDialogPrefab", Engine.BuildAsset(() => PazzleTopic(quests.GetComponent<QuestProgressManager>())));
			Set(manager, "clearResultPrefab", Engine.BuildAsset(PazzleClearResult));
			Set(manager, "failureDialogPrefab", FailurePrefab());
			Set(manager, "scoreManager", managers.GetComponent<ScoreManager>());
			Set(manager, "questProgressManager", quests.GetComponent<QuestProgressManager>());
			Set(manager, "counterManager", counter.GetComponent<CounterManager>());
			Set(manager, "shuffleTelop", Engine.BuildAsset(() =>
			{
				GameObject telop = Make("ShuffleTelop", null, typeof(MovieClipBehaviour));
				Set(telop.GetComponent<MovieClipBehaviour>(), "swf", "ShuffleTelop");
				return telop;
			}));
			Set(manager, "counterEffect", counterEffect.GetComponent<MovieClipBehaviour>());
			Set(manager, "setResultBeamPieceWaitTime", 0.3f);
			Set(manager, "setResultBeamPieceWaitTimeDivisor", 10f);
			Set(manager, "setResultBeamPieceBreakWaitTime", 1f);
			Set(manager, "angelDropCut_inDisplayTime", 3f);
			Set(manager, "failureCut_InDisplayTime", 3f);
			Set(manager, "PauseButton", pause.GetComponent<Pause>());
			Set(manager, "flashObjects", new[] { dialogs, back, result });
			GameObject core = Make("SeasonCore", root, typeof(MovieClipBehaviour), typeof(Animator));
			core.GetComponent<Animator>().enabled = false;
			Set(core.GetComponent<MovieClipBehaviour>(), "swf", "SeasonCore");
			Set(manager, "seasonCore", core.GetComponent<MovieClipBehaviour>());

			Battle(root, boss);
			PazzleItems(root);

			// What the clear result clears away: the board, the counter, the pause button and the
			// item bar.
			Set(manager, "resultDestroyObjects", new[] { origin, counter, pause, GameObject.Find("ItemList") });
		}

		/// <summary>A Scaleform host of the named movie class, made once the scene's SFCamera is
		/// there.</summary>
		static void PazzleMovieHost(GameObject host, string movieClass)
		{
			if (host.GetComponent<MeshRenderer>() == null) host.AddComponent<MeshRenderer>();
			AddScaleform movie = host.AddComponent<AddScaleform>();
			movie.SwfName = movieClass + ".swf";
			movie.MovieClassName = movieClass;
		}

		/// <summary>The turn or time counter: a vertical scroll view whose grid CounterManager
		/// fills with one row of digit sprites per count and centres on the count shown.</summary>
		static GameObject PazzleCounter(GameObject root)
		{
			GameObject counter = Make("Counter", root, typeof(CounterManager), typeof(Animator));
			counter.transform.localPosition = new Vector3(80, 1040, 0);
			GameObject panel = Make("CounterPanel", counter, typeof(UIPanel), typeof(UIScrollView));
			panel.GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
			panel.GetComponent<UIPanel>().baseClipRegion = new Vector4(0, 0, 80, 50);
			GameObject grid = Make("Grid", panel, typeof(UIGrid), typeof(UICenterOnChild));
			grid.GetComponent<UIGrid>().arrangement = UIGrid.Arrangement.Vertical;
			grid.GetComponent<UIGrid>().cellHeight = 50;
			CounterManager manager = counter.GetComponent<CounterManager>();
			Set(manager, "animator", counter.GetComponent<Animator>());
			Set(manager, "sprites", new Sprite[0]);
			Set(manager, "oneSprite", Make("One", counter, typeof(UI2DSprite)).GetComponent<UI2DSprite>());
			Set(manager, "tenSprite", Make("Ten", counter, typeof(UI2DSprite)).GetComponent<UI2DSprite>());
			Set(manager, "singleGrid", grid);
			Set(manager, "oneGrid", Make("OneGrid", counter));
			Set(manager, "tenGrid", Make("TenGrid", counter));
			Set(manager, "numberBase", Engine.BuildAsset(() => Make("Number", null, typeof(UISprite))));
			Set(manager, "numberParent", Engine.BuildAsset(() => Make("NumberParent", null)));
			Set(manager, "lastFiveTurnSprite", new Sprite[0]);
			return counter;
		}

		/// <summary>A board cell: its background (turned for the board's corners) and the root of
		/// the obstacle movies, one prefab per obstacle type (indexed by the field type; the last
		/// is amber's second layer).</summary>
		static GameObject PazzleField()
		{
			GameObject cell = Make("Field", null, typeof(Field));
			Field field = cell.GetComponent<Field>();
			Set(field, "backgroundSprite", Make("Background", cell, typeof(UI2DSprite)).GetComponent<UI2DSprite>());
			Set(field, "cornerSprite", new Sprite { name = "field_corner" });
			Set(field, "hindranceFieldRoot", Make("HindranceField", cell));
			var obstacles = new System.Collections.Generic.List<GameObject> { null, null, null };
			foreach (string name in new[] { "Glass", "Amber", "Concrete", "Erosion", "AmberBack" })
			{
				string obstacle = name;
				obstacles.Add(Engine.BuildAsset(() =>
				{
					GameObject go = Make(obstacle, null, typeof(MovieClipBehaviour));
					Set(go.GetComponent<MovieClipBehaviour>(), "swf", "HindranceField");
					return go;
				}));
			}
			Set(field, "hindranceFieldObjList", obstacles);
			return cell;
		}

		/// <summary>A piece: a sprite with the collider that the touch finds.</summary>
		static GameObject PazzlePiece()
		{
			GameObject piece = Make("Piece", null, typeof(UI2DSprite), typeof(BoxCollider2D), typeof(PieceBase));
			piece.GetComponent<BoxCollider2D>().size = new Vector2(PazzlePieceSize, PazzlePieceSize);
			Set(piece.GetComponent<PieceBase>(), "moveSpeed", 1200f);
			Set(piece.GetComponent<PieceBase>(), "deleteTime", 0.2f);
			return piece;
		}

		/// <summary>The topic dialog: the stage and goal labels, shown once it opens; a tap on it
		/// closes it and the game starts.</summary>
		static GameObject PazzleTopic(QuestProgressManager quests)
		{
			GameObject dialog = Make("TopicDialog", null, typeof(Topic), typeof(UIEventTrigger));
			Topic topic = dialog.GetComponent<Topic>();
			dialog.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(topic, "CloseDialog"));
			GameObject body = Make("Topic", dialog);
			Set(topic, "questProgressManager", quests);
			Set(topic, "topicObject", body);
			Set(topic, "stageIDLabel", Make("StageID", body, typeof(UILabel)).GetComponent<UILabel>());
			Set(topic, "topicLabel", Make("TopicText", body, typeof(UILabel)).GetComponent<UILabel>());
			body.SetActive(false);
			return dialog;
		}

		/// <summary>The clear result (ClearResultDialog): a panel that fades in, and under
		/// Camera/Root the intro animator (off until the leftovers are cleared away; its clip's
		/// events are ShowResult's), the background, UpperDialog and Yurushito where the enemy, the
		/// Result movie and the player's character are moved, the labels, the quest marks and stars,
		/// and the back-to-map and retry buttons.</summary>
		static GameObject PazzleClearResult()
		{
			GameObject dialog = Make("ClearResultDialog", null, typeof(ClearResult), typeof(UIPanel), typeof(Animation));
			dialog.GetComponent<UIPanel>().alpha = 0f;
			ClearResult clearResult = dialog.GetComponent<ClearResult>();
			GameObject camera = Make("Camera", dialog);
			GameObject body = Make("Root", camera, typeof(Animator), typeof(ShowResult), typeof(PazzleClip));
			body.GetComponent<Animator>().enabled = false;
			PazzleClip intro = body.GetComponent<PazzleClip>();
			intro.times = new[] { 0.1f, 0.5f, 1f };
			intro.events = new[] { "MoveStart", "Landing", "MoveEnd" };
			Make("Background", body, typeof(UI2DSprite));
			Make("UpperDialog", body);
			Make("Yurushito", body);
			GameObject character = Make("ResultYurushito", body, typeof(ShitoObject));
			Set(clearResult, "clearResultSprite", Make("ClearResultSprite", body, typeof(UI2DSprite)).GetComponent<UI2DSprite>());
			Set(clearResult, "stageIDLabel", Make("StageIDLabel", body, typeof(UILabel)).GetComponent<UILabel>());
			Set(clearResult, "scoreLabel", Make("ScoreLabel", body, typeof(UILabel)).GetComponent<UILabel>());
			Set(clearResult, "highScoresLabel", Make("HighScoreLabel", body, typeof(UILabel)).GetComponent<UILabel>());
			var questMarks = new GameObject[3];
			var stars = new System.Collections.Generic.List<Animator>();
			for (int i = 0; i < 3; i++)
			{
				questMarks[i] = Make("Quest" + (i + 1), body, typeof(UI2DSprite));
				stars.Add(Make("Star" + (i + 1), body, typeof(Animator)).GetComponent<Animator>());
			}
			Set(clearResult, "questObject", questMarks);
			Set(clearResult, "rootObject", body);
			Set(clearResult, "cutInAnimation", dialog.GetComponent<Animation>());
			Set(clearResult, "yuruhisto", character.GetComponent<ShitoObject>());
			Set(clearResult, "clearStarAnimators", stars);
			Set(clearResult, "emptyStarAnimator", Make("EmptyStar", body, typeof(Animator)).GetComponent<Animator>());
			Make("MapButton", body, typeof(UISprite), typeof(UIButton)).GetComponent<UIButton>().onClick.Add(new EventDelegate(clearResult, "ChangeMap"));
			Make("RetryButton", body, typeof(UISprite), typeof(UIButton)).GetComponent<UIButton>().onClick.Add(new EventDelegate(clearResult, "Retry"));
			return dialog;
		}
	}

	/// <summary>
	/// Stands in for an animation clip of an Animator: once the animator is enabled (and its bool
	/// whenBool is set, when named) the clip plays on the game clock and, at each of its times,
	/// sends its event to the object, as a clip's animation events do; the event Hide is the clip
	/// switching its object off.
	/// </summary>
	public sealed class PazzleClip : MonoBehaviour
	{
		public const string Hide = "(hide)";

		public string whenBool;
		public float[] times = new float[0];
		public string[] events = new string[0];

		float clock;
		int next;

		void Update()
		{
			Animator animator = GetComponent<Animator>();
			if (!animator.enabled || (whenBool != null && !animator.GetBool(whenBool)) || next >= times.Length)
				return;
			clock += Time.deltaTime;
			while (next < times.Length && clock >= times[next])
			{
				string e = events[next++];
				if (e == Hide) gameObject.SetActive(false);
				else gameObject.SendMessage(e, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
