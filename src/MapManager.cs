/*
 * Builds and runs a vertically scrolling world map. Awake records progress in the shared
 * TestGlobalData singleton and requests from MapRepositories the worlds around the player's stage.
 * Callback_GetWorldValue instantiates each world, stacks it by world number and places the player.
 * Each frame, Update animates the worlds, walks the player toward nextPos, pauses worlds that are
 * out of view, shows or hides the year dialog and clamps the scroll. Coroutines started in Start
 * play the world-clear sequence, load and unload worlds as the view nears the edge of
 * minDispWorld..maxDispWorld, and decide when the walk may begin. Most links go through shared
 * fields and objects found by name, such as "23", "World3" or "30/Halo", so the order of calls
 * matters.
 */
#define DEBUG_LOG_OVERWRAP
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using pumpkin;
using pumpkin.swf;
using pumpkin.display;

/// <summary>
/// Class for controlling the map.
/// </summary>
public class MapManager : MonoBehaviour
{
	/// <summary>
	/// "Stage position motion" of character.
	/// </summary>
	/// <remarks>
	/// 1, typical position with "ClearBefore"
	/// 2, moving position with "ClearBefore"
	/// 3, typical position with "ClearAfter"
	/// 4, deforming position with "ClearAfter"
	/// </remarks>
	public enum StageMotion
	{
		/// <summary>
		/// Values are written as ints to each stage Animator's "Motion" parameter. PlayerSet uses
		/// ClearAfter_Immediately for a stage just cleared for the first time. PlayerMove uses
		/// ClearBefore_Arrivals when the player reaches a stage that is not yet cleared.
		/// StopOutsideWindowSWF uses ClearAfter_Normal for cleared stages that are in view.
		/// </summary>
		ClearBefore_Normal = 1,
		ClearBefore_Arrivals = 2,
		ClearAfter_Normal = 3,
		ClearAfter_Immediately = 4,
	};
	/// <summary>
	/// Infomation class for one World
	/// </summary>
	public class WorldInformation
	{
		/// <summary>
		/// Only StageID is read in this class. Its last element is taken as the world's final
		/// (boss) stage number. The whole object is passed on to WorldManager.CreateContents.
		/// </summary>
		public int WorldID;							/// ID of this world
		public int[] StageID;						/// Array of stage ID
		public float[][] StagePos;					/// Array for array of X and Y-coordinate for each stage(X:0,Y:1)
		public int[] BackgroundAnimationType;		/// Array of background animation type
		public float[][] BackgroundAnimationPos;	/// Array of background animation position(X:0,Y:1)
		public int[][] BackgroundMotion;			/// Array of "stage position motion"
	}
	
	#region Inspector Variables.

	private const int CorrectionPosX = 30;
	private const int CorrectionPosY = 455;
	private const int CorrectionPosY_world1 = 50;
	/// <summary>
	/// Set by OnYearDialog to the target world number divided by 4. For example, world 4 gives 1
	/// and world 8 gives 2. The value picks the sprite from YearDialogSingleton.GetYearDialog.
	/// </summary>
	private int SeasonID;
	
	[SerializeField]
	[Header("GameObject")]
	private GameObject playerObject = null;			/// Player object

	/// <summary>
	/// Root of the scroll view. Its localPosition.y and its UIPanel clipOffset together form the
	/// map's scroll position. Higher worlds sit at larger y, so showing them makes this y more
	/// negative.
	/// </summary>
	[SerializeField]
	private GameObject worldsObject = null;			/// World object
	
	[SerializeField]
	private GameObject headerObject = null;			/// Header objext

	[SerializeField]
	private GameObject shortCutObject = null;		/// ShortCut object
	
	[Header("Prefab")]
	[SerializeField]
	private GameObject[] worldPrefab = null;		/// World Prefabs, please enter in order
	
	[SerializeField]
	private GameObject stageClearPrefab = null;		/// Stage clear prefab
	
	[SerializeField]
	private GameObject noLifeDialog = null;			/// Object of No-life dialog

	/// <summary>
	/// Replaced in Awake by the scene object named "LoadBackground", so the inspector value is not
	/// the one used. It slides in from y ±1000 while worlds load and slides back out afterwards.
	/// </summary>
	[SerializeField]
	private GameObject loadingPrefab = null;		/// Prefab for loading

	[SerializeField]
	[Header("UIGrid")]
	private GameObject worldGrid = null;			/// Grid contains WorldPrefab
	
	[Header("Dialogs")]
	[SerializeField]
	private GameObject postDialogObject = null;		/// Object of "Post" dialog
	
	[SerializeField]
	private GameObject stageSelectDialogObject = null;	/// Object of "StageSelect" dialog
	
	[SerializeField]
	private GameObject commemorativePhotoObject = null;	/// Object of "CommemorativePhoto" dialog
	
	[SerializeField]
	private GameObject LoginBonusObject = null;			/// Object of "LoginBonus" dialog
	
	[SerializeField]
	private GameObject worldHalo = null;
	
	[SerializeField]
	private GameObject yearDialog = null;

	#endregion Inspector Variables.

	#region Member Variables.

	[HideInInspector]
	public GameObject[] worldObject;
	
	[HideInInspector]
	public bool isMove;
	
	[HideInInspector]
	public int isClearAnim;
	
	/// <summary>
	/// Filled in Awake with 1..Length*10, so NextStageID[i] is always i + 1. stageIndex is used to
	/// look up stage names in it.
	/// </summary>
	private List<int> NextStageID = new List<int>();				/// Stage id array
	
	/// <summary>
	/// Height of the scroll panel's clip region, applied every frame by ScrollViewSet. Awake ends
	/// by setting it to 1110.
	/// </summary>
	private int WorldHeight = 960;									/// World height of map display area (450〜1410)
	/// <summary>
	/// Callback_GetWorldValue sets this to MaxStageID - 1 and increments it at the end. With
	/// MaxStageID 23, PlayerSet sees 22, so NextStageID[22] is 23, the cleared stage, and
	/// NextStageID[23] is 24. Afterwards stageIndex is 23, so PlayerMove's NextStageID[stageIndex]
	/// names stage 24, the walk target.
	/// </summary>
	private int stageIndex;											/// Index of stage index, from "NextStageID"
	/// <summary>
	/// Last StageID of the player's world, recorded when the player is first placed. Later
	/// callbacks compare against it to know they are reloading that same world.
	/// </summary>
	private int bossStageID = -1;
	/// <summary>
	/// World numbers chosen by SetYearDialog. A world whose number is divisible by 4 is a "next"
	/// target and one that leaves remainder 3 is a "prev" target. Each stays -1 until first set.
	/// </summary>
	private int nextTarget = -1;
	private int prevTarget = -1;
	private int nowTarget = -1;
	/// <summary>
	/// Used as a 1-based world number, as in worldObject[WorldID - 1]. PlayerSet sets it to
	/// MaxWorldID, capped at the world count.
	/// </summary>
	private int WorldID = 1;										/// World's ID now to display, as 0-index
	/// <summary>
	/// World the player currently stands in, derived from MaxStageID in UpdateGlobalData and again
	/// in each Callback_GetWorldValue.
	/// </summary>
	private int MaxWorldID = 1;										/// Max World's ID that has been cleared
	/// <summary>
	/// Computed in WorldCameraSet. It is applied as the panel clipOffset.y, and its negation
	/// becomes worldsObject's y.
	/// </summary>
	private float scrollPos = -100f;								///  Position of World scroll view
	/// <summary>
	/// Upper bound that WorldCameraSet uses to cap scrollPos. PlayerMove only scrolls while
	/// worldsObject.y is at or above -scrollMax.
	/// </summary>
	private float scrollMax;										/// Maximun range of World scroll view
	/// <summary>
	/// Target localPosition of playerObject for the walk, set by PlayerSet or by step 3 of
	/// WorldClear. It is read by PlayerMove.
	/// </summary>
	private Vector3 nextPos;
	/// World initialized flag, true = initialized
	private bool isAwakeLoad = true;								
	/// Showing world active, true = showing object
	private bool[] isMapActive;										
	
	/// <summary>
	/// Set by UpdateGlobalData when the stage just played is a new multiple of 10. While it is set,
	/// both the before and after sprites of a world are kept so WorldClear can cross-fade them.
	/// PlayerMove clears it when the walk ends.
	/// </summary>
	private bool isWorldClear = false;								/// World clear flag
	/// <summary>
	/// True from the start of the world-clear effect until the walk ends. StageClick ignores taps
	/// while it is set.
	/// </summary>
	private bool SeasonRelease = false;
	/// <summary>
	/// Season index of the year dialog last shown, or -1 if none has been shown. A dialog for the
	/// same season is not shown again while this matches.
	/// </summary>
	private int dispYearDialog = -1;
	/// <summary>
	/// Half of UIRoot.activeHeight, set at the start of SetMapActive. Every scroll-window check
	/// widens or narrows by it.
	/// </summary>
	private float activeHalf;
	/// <summary>
	/// Height unit for all vertical layout, computed in Callback_GetWorldValue. activeMag is
	/// activeScale / 1000 and scales world and player positions.
	/// </summary>
	private float activeScale;
	private float activeMag;
	
	/// <summary>
	/// Depth of the cleared world's BeforeWorld before WorldClear lowers it to -2.
	/// CommemorativePhotoCoroutine restores it.
	/// </summary>
	private int clearedWorldDepth;
	
	/// <summary>
	/// Makes the worldHalo appear only once per world clear.
	/// </summary>
	private bool isDispWorldHalo;
	private bool isStatusOpen;
	/// <summary>
	/// Inclusive range of world numbers expected to be loaded. It moves as SetMapActive and
	/// SetMapActiveCase load or destroy worlds.
	/// </summary>
	private int minDispWorld;
	private int maxDispWorld;
	/// <summary>
	/// WorldBase of the world being cleared, found in Callback_GetWorldValue. Update polls it for
	/// idling and after-state during the clear.
	/// </summary>
	private WorldBase clearWorldBase;
	/// <summary>
	/// Becomes true when the year dialog's slide-in tween finishes (StopYearDialog). It stays true
	/// until OutYearDialog starts the slide-out.
	/// </summary>
	private bool isActiveYearDialog;
	/// <summary>
	/// Pointer y from the previous frame. SetYearDialog uses it to get the drag direction.
	/// </summary>
	private float lastMouseY;
	/// <summary>
	/// Seconds the year dialog has been fully shown. It is reset when the dialog slides out.
	/// </summary>
	private float YearDialogTimer;
	private int _debugCount;
	
	#endregion Member Variables.

	#region Unity Messages

	/// <summary>
	/// This function is called when the object becomes enabled and active.
	/// </summary>
	private void Awake()
	{
		//デバッグのため暫定的に
		for(int i = 1; i <= Singleton<TestGlobalData>.Instance.MaxStageID/10; i++)
		{
			// Marks worlds 1 through MaxStageID/10 as cleared before anything reads the table. For
			// example, MaxStageID 23 marks worlds 1 and 2.
			Singleton<TestGlobalData>.Instance.SaveWorldClear(i, true);
		}
		Singleton<YearDialogSingleton>.Instance.SetYearDialog();
		// Reset here so that only UpdateGlobalData, when the stage just played is beyond
		// MaxStageID, can set it to 1. A value of 1 means "walk to the next stage".
		Singleton<TestGlobalData>.Instance.NextStageFlag = 0;

		if (LoginBonusObject != null)
		{
			// The login bonus check runs as a coroutine on this component, so it stops if this
			// object is destroyed.
			StartCoroutine(LoginBonusObject.GetComponent<LoginBonusManager>().checkLoginBonus());
		}
		
		isAwakeLoad = true;
		loadingPrefab = GameObject.Find("LoadBackground");
		
		//header setting
		HeaderSet();
		
		// 命数が0以下の場合にダイアログを表示する
		if(GameObject.Find("NoLifeRetry") != null && Singleton<LifeRepositories>.Instance.GetAvailableLifeCount() < 1)
		{
			// Waits for the loading animation to go away before showing the no-life dialog, so the
			// dialog does not appear under it.
			StartCoroutine(SetNoLifeDialogCoroutine());
		}
		
		//Array for World prefab
		worldObject = new GameObject[worldPrefab.Length];
		
		//Array for showing world
		isMapActive = new bool[worldPrefab.Length];
		
		//create Array for Stage ID
		for (int i = 0; i < (worldPrefab.Length * 10); i++)
		{
			// Makes NextStageID[i] equal i + 1 for every stage index.
			NextStageID.Add(i + 1);
		}
		
		// Must run before LoadWorldValue, because isWorldClear, MaxStageID and MaxWorldID decide
		// which worlds load and where the player stands.
		UpdateGlobalData();
		
		Action GetWorldValue = () =>
		{
			for (int worldID = 1; worldID <= worldPrefab.Length; worldID++)
			{
				Singleton<MapRepositories>.Instance.GetWorldData(Callback_GetWorldValue, worldID);
			}
		};
		
		// Loads the player's world and its two neighbours, then sets depths and the camera. It
		// runs either now or after the Yurushito data arrives.
		Action LoadWorldValue = () =>
		{
			//キャラクター付近のデータを読み込む
			int playerWorldID;
			
			//共通処理
			if (Singleton<TestGlobalData>.Instance.StageID % 10 == 0 && ((Singleton<TestGlobalData>.Instance.StageID > 0 && isWorldClear) || Singleton<TestGlobalData>.Instance.StageID == (worldPrefab.Length * 10)))
			{
				playerWorldID = (Singleton<TestGlobalData>.Instance.StageID / 10);
			}
			else
			{
				playerWorldID = (Singleton<TestGlobalData>.Instance.StageID / 10) + 1;
			}
			//ボスステージ以外
			maxDispWorld = playerWorldID + 1;
			minDispWorld = playerWorldID - 1;
			if (minDispWorld >= 1 || isWorldClear)
			{
				Singleton<MapRepositories>.Instance.GetWorldData(Callback_GetWorldValue, minDispWorld);
			}
			Singleton<MapRepositories>.Instance.GetWorldData(Callback_GetWorldValue ,playerWorldID);
			
			if (maxDispWorld <= worldPrefab.Length)
			{
				Singleton<MapRepositories>.Instance.GetWorldData(Callback_GetWorldValue, maxDispWorld);
			}
			
			if (minDispWorld <= 0)
			{
				minDispWorld = 1;
			}
			if (maxDispWorld > worldPrefab.Length)
			{
				maxDispWorld = worldPrefab.Length;
			}
			
			// The loop reads worldObject right after the requests, so it relies on GetWorldData
			// having called Callback_GetWorldValue by then. Lower worlds get higher depth: with
			// range 2..4, world 2 gets 2, world 3 gets 1 and world 4 gets 0. World 5's sea is
			// drawn one above its background and the waves two above.
			for (int worldID = minDispWorld; worldID <= maxDispWorld; worldID++)
			{
				if(worldObject[worldID-1].transform.FindChild("BeforeWorld") != null)
				{
					worldObject[worldID-1].transform.FindChild("BeforeWorld").gameObject.GetComponent<UI2DSprite>().depth = maxDispWorld - worldID;
				}
				if(worldObject[worldID-1].transform.FindChild("AfterWorld") != null)
				{
					worldObject[worldID-1].transform.FindChild("AfterWorld").gameObject.GetComponent<UI2DSprite>().depth = maxDispWorld - worldID;
				}
				if(worldID == 5)
				{
					if(worldObject[worldID-1].transform.FindChild("BeforeSea") != null)
					{
						worldObject[worldID-1].transform.FindChild("BeforeSea").gameObject.GetComponent<UI2DSprite>().depth = maxDispWorld - worldID +1;
						worldObject[worldID-1].transform.FindChild("BeforeSea/BeforeWave").gameObject.GetComponent<UI2DSprite>().depth = maxDispWorld - worldID + 2;
					}
					if(worldObject[worldID-1].transform.FindChild("AfterSea") != null)
					{
						worldObject[worldID-1].transform.FindChild("AfterSea").gameObject.GetComponent<UI2DSprite>().depth = maxDispWorld - worldID +1;
						worldObject[worldID-1].transform.FindChild("AfterSea/AfterWave").gameObject.GetComponent<UI2DSprite>().depth = maxDispWorld - worldID + 2;
					}
				}
			}
			// Runs after the worlds are placed, because it reads activeScale and stage positions
			// that the callbacks set.
			WorldCameraSet();
		};
		
		// If the Yurushito data is not loaded yet, LoadWorldValue is passed as the completion
		// callback. Otherwise it is called directly.
		if (!Singleton<YurushitoRepositories>.Instance.IsAllDataLoad())
		{
			// ゆるしと付近のデータ読み込み
			Singleton<YurushitoRepositories>.Instance.AllLoadYurushitoData(LoadWorldValue);
		}
		else
		{
			LoadWorldValue();//ゆるしとのデータが既にあれば直接読み込む
		}
		
		WorldHeight = 1110;
	}
	
	/// <summary>
	/// 命がないダイアログを表示するため、読み込み完了まで待機するコルーチン
	/// </summary>
	private IEnumerator SetNoLifeDialogCoroutine()
	{
		// Checks once per frame until the loading-animation clone is gone, then shows the dialog
		// and ends.
		while (true)
		{
			if (GameObject.Find("LoadingAnim_Dance(Clone)") == null)
			{
				noLifeDialog.SetActive(true);
				break;
			}
			yield return null;
		}
	}

	private void OnApplicationPause(bool pauseStatus)
	{
	}

	/// <summary>
	/// グローバルデータを更新する
	/// </summary>
	private void UpdateGlobalData()
	{
		//ワールドの一番最後のステージをクリアしたら、ワールドクリア分岐フラグ立たせて移動させない。
		if (Singleton<TestGlobalData>.Instance.MaxStageID < Singleton<TestGlobalData>.Instance.StageID)
		{
			//今のステージがプレイヤーのいる場所よりも大きかったら数字を更新する。
			Singleton<TestGlobalData>.Instance.MaxStageID = Singleton<TestGlobalData>.Instance.StageID;
			// Applies only when the stage just played is a new multiple of 10, for example a first
			// clear of stage 30. Scrolling is disabled so the world-clear sequence in WorldClear
			// is not dragged away.
			if (Singleton<TestGlobalData>.Instance.MaxStageID % 10 == 0 && Singleton<TestGlobalData>.Instance.MaxStageID != 0)//クリアしたステージが10の倍数
			{
				//ワールドクリアならtrue入れる
				isWorldClear = true;
				worldsObject.GetComponent<UIScrollView>().enabled = false;
			}
			// A world clear too: the walk after its photo ends at the next stage's dialog.
			Singleton<TestGlobalData>.Instance.NextStageFlag = 1;
		}
		
		// An empty clear table is filled with false for every world.
		if (Singleton<TestGlobalData>.Instance.IsWorldClear.Count == 0)
		{
			for (int i = 0; i < worldPrefab.Length; i++)
			{
				Singleton<TestGlobalData>.Instance.SaveWorldClear(i + 1, false);
			}
		}
		else if (Singleton<TestGlobalData>.Instance.MaxStageID / 10 == 0)
		{
			Singleton<TestGlobalData>.Instance.SaveWorldClear(WorldID, false);
		}
		else if (Singleton<TestGlobalData>.Instance.MaxStageID < (worldPrefab.Length * 10))
		{
			MaxWorldID = (Singleton<TestGlobalData>.Instance.MaxStageID / 10) + 1;

			Singleton<TestGlobalData>.Instance.SaveWorldClear(MaxWorldID - 1, true);
			Singleton<TestGlobalData>.Instance.SaveWorldClear(MaxWorldID, false);
		}
		else
		{
			MaxWorldID = (Singleton<TestGlobalData>.Instance.MaxStageID / 10);
			Singleton<TestGlobalData>.Instance.SaveWorldClear(MaxWorldID, true);
		}
		
		// The stage dialog and the shortcut both need MaxWorldID, so they run only after it has
		// been derived above.
		stageSelectDialogObject.GetComponent<StageSelect>().GetStageData(worldPrefab.Length);
		shortCutObject.GetComponent<StageShortCut>().SetShortCut(MaxWorldID);
	}
	
	/// <summary>
	/// Callback function for "Map_get" JSON API causes.
	/// </summary>
	/// <param name="worldInfo">World's infomation loaded from server</param>
	/// <param name="worldID">World ID</param>
	private void Callback_GetWorldValue(WorldInformation worldInfo, int worldID)
	{
		// A world is created only when its slot is empty. A repeat request for a loaded world
		// skips creation but still redoes positioning, boss handling and player placement below.
		if (worldObject[worldID - 1] == null)
		{
			//指定のワールドデータを持ってくる
			worldObject[worldID - 1] = NGUITools.AddChild(worldGrid, worldPrefab[worldID - 1]);
			
			isMapActive[worldID - 1] = true;
			
			// A cleared world drops its BeforeWorld sprite and an uncleared one drops AfterWorld,
			// and world 5 hides the matching sea layer. While a world clear is pending, both
			// sprites are kept so WorldClear can fade between them.
			if (Singleton<TestGlobalData>.Instance.IsWorldClear[worldID.ToString()])//clear
			{
				if (!isWorldClear)
				{
					DeleteUnClearSprite(worldID);
					if(worldID == 5)
					{
						worldObject[worldID - 1].transform.FindChild("BeforeSea").gameObject.SetActive(false);
					}
				}
			}
			else//UnClear
			{
				if (!isWorldClear)
				{
					DeleteClearSprite(worldID);
					if(worldID == 5)
					{
						worldObject[worldID - 1].transform.FindChild("AfterSea").gameObject.SetActive(false);
					}
				}
			}
		}
		
		// Removes "(Clone)" so that paths such as "World3/30/ClearEffect" used with
		// GameObject.Find match.
		worldObject[worldID - 1].name = worldObject[worldID - 1].name.Replace("(Clone)", string.Empty);
		
		// activeScale keeps heights of 1000 or more and inverts smaller ones. activeHeight 1280
		// gives activeScale 1280 and activeMag 1.28. activeHeight 800 gives 1000/800*1000 = 1250
		// and activeMag 1.25.
		if(gameObject.GetComponent<UIRoot>().activeHeight / 1000f >= 1f)
		{
			activeScale = gameObject.GetComponent<UIRoot>().activeHeight;
		}
		else
		{
			activeScale = 1000f / gameObject.GetComponent<UIRoot>().activeHeight * 1000;
		}
		activeMag = activeScale / 1000f;
		// World bases are stacked upward. World 1 is at 0, world 2 at 1.542*activeScale, and world
		// N at 1.542*activeScale + 1.85*activeScale*(N-2). With activeScale 1000, world 3 is at
		// 3392 and world 4 at 5242.
		if (worldID == 1)
		{
			worldObject[worldID - 1].transform.localPosition = new Vector3(0f, 0f, 0f);
		}
		else if (worldID == 2)
		{
			worldObject[worldID - 1].transform.localPosition = new Vector3(0f, (int) (activeScale * 1.542f), 0f);
		}
		else
		{
			worldObject[worldID - 1].transform.localPosition = new Vector3(0f, (int) ((activeScale * 1.542f) + (activeScale*1.85f * (worldID - 2))), 0f);
		}
		// z is -(10 - N)*10, so world 1 gets -90 and world 8 gets -20. The player's z formula
		// below adds 5 more to stand just past its own world.
		worldObject[worldID - 1].transform.localPosition -= new Vector3(0f,0f,(9-(worldID-1))*10);
		worldObject[worldID - 1].transform.localScale = new Vector3(activeMag,activeMag,1);
		//それぞれのステージデータを生成する。（ステージ数、背景素材）

		worldObject[worldID - 1].GetComponent<WorldManager>().CreateContents(worldInfo, this);
		// The world just cleared keeps its WorldBase in clearWorldBase. Update polls it for the
		// clear animation.
		if(isWorldClear && Singleton<TestGlobalData>.Instance.MaxStageID / 10 == worldID)
		{
			clearWorldBase = GameObject.Find("World"+(Singleton<TestGlobalData>.Instance.MaxStageID / 10)+"/Swf").GetComponent<WorldBase>();
		}
		
		//次の「？」マークを消す。ワールドクリア時は消さない
		if (worldID * 10 <= Singleton<TestGlobalData>.Instance.MaxStageID)
		{
			if(GameObject.Find((worldID*10)+"/Halo") != null)
			{
				GameObject.Find((worldID*10)+"/Halo").SetActive(false);
			}
		}
		else
		{
			GameObject.Find((worldID*10)+"/Halo").GetComponent<TweenRotation>().enabled = true;
		}
		// With MaxStageID 23, stageIndex becomes 22 and MaxWorldID 3. With MaxStageID 80 and 8
		// worlds, MaxWorldID would be 9 and is capped to 8. The further decrement applies only
		// when MaxStageID is not a multiple of 10 and equals this world's last StageID minus 10.
		if (Singleton<TestGlobalData>.Instance.MaxStageID != 0)
		{
			//ステージのインデックスをプレイヤーの移動GameObjectから取得
			stageIndex = Singleton<TestGlobalData>.Instance.MaxStageID - 1;
			
			//ワールドのインデックスを計算
			MaxWorldID = (Singleton<TestGlobalData>.Instance.MaxStageID / 10) + 1;
			
			//ワールドの最終ステージ(レベル)に居るとき
			if (MaxWorldID > worldPrefab.Length)
			{
				MaxWorldID = worldPrefab.Length;
			}
			else if (Singleton<TestGlobalData>.Instance.MaxStageID % 10 != 0 && Singleton<TestGlobalData>.Instance.MaxStageID == worldInfo.StageID[worldInfo.StageID.Length - 1] - 10)
			{
				MaxWorldID--;
			}
		}
		else
		{
			//ステージのインデックスをプレイヤーの移動GameObjectから取得
			stageIndex = 0;
			
			//ワールドのインデックスを計算
			MaxWorldID = 1;
		}
		//捕まってないボスは移動させる
		if(worldID < MaxWorldID || Singleton<TestGlobalData>.Instance.MaxStageID == worldPrefab.Length*10)
		{
			List<YurushitoData.YurushitoPlayerData> yurushitoList = Singleton<YurushitoRepositories>.Instance.GetUserYurushitoPlayerDataList();
			YurushitoData.YurushitoCapturedType capType = yurushitoList[worldID].YurushitoCapturedType;
			if(capType == YurushitoData.YurushitoCapturedType.Captured)
			{
				worldObject[worldID - 1].transform.FindChild(worldID*10+"/Boss").gameObject.SetActive(false);
			}
			else
			{
				worldObject[worldID - 1].transform.FindChild(worldID*10+"/Boss").localPosition = new Vector3(115, worldObject[worldID - 1].transform.FindChild(worldID*10+"/Boss").localPosition.y, -5);
			}
		}
		
		// The player is placed once, during the callback for MaxWorldID, provided the last world
		// is not loaded yet or this is the last world. isAwakeLoad is then cleared, so later
		// callbacks take the else branch.
		if (isAwakeLoad)//Start時などマップを読んだ時に実行
		{
			if (worldID == MaxWorldID)
			{
				if (worldObject[worldPrefab.Length - 1] == null || worldID == worldPrefab.Length)
				{
					//一番強いゆるしとがおいてあるステージナンバー
					if (bossStageID != worldInfo.StageID[worldInfo.StageID.Length - 1])
					{
						bossStageID = worldInfo.StageID[worldInfo.StageID.Length - 1];
					}
					
					PlayerSet();
					//配置したステージのセットアッパーを呼ぶ
					isAwakeLoad = false;
				}
			}
		}
		else
		{
			// On reloading the player's world, if the next stage is a boss stage (a multiple of
			// 10), its halo and boss are shifted 115 to the right. PlayerSet applies the same
			// shift on first placement.
			if (worldID == MaxWorldID && bossStageID == worldInfo.StageID[worldInfo.StageID.Length - 1])
			{
				//ワールド最後のステージをクリアしたら
				GameObject bossHalo = GameObject.Find((worldID*10)+"/Halo");
				//次にプレイヤーが進むステージがボスだったら
				if (Singleton<TestGlobalData>.Instance.MaxStageID < (worldPrefab.Length * 10))
				{
					if (NextStageID[stageIndex + 1] % 10 == 0)
					{
						//次の"?"を移動させている
						bossHalo.transform.localPosition += new Vector3(115f * 1, 0f, 0f);
						
						if(GameObject.Find(NextStageID[stageIndex + 1] + "/Boss") != null)
						{
							GameObject.Find(NextStageID[stageIndex + 1] + "/Boss").transform.localPosition += new Vector3(115f * 1, 0f, 0f);
						}
					}
				}
			}
		}
		
		// After this, NextStageID[stageIndex] names stage MaxStageID + 1, which PlayerMove walks
		// to.
		stageIndex++;
		
		//オリキャラ情報が読み終わったら、そこにいるオリキャラ情報を更新する
		for (int i = 0; i < worldPrefab.Length; i++)
		{
			if (Singleton<YurushitoRepositories>.Instance.GetUserYurushitoPlayerDataList()[i+1].YurushitoCapturedType == YurushitoData.YurushitoCapturedType.UnKnown)
			{
				Singleton<YurushitoRepositories>.Instance.MeetedYurushitoPlayerData(i + 1);
			}
		}
	}
	
	private void PlayerSet()
	{
		//プレイヤーのセット
		Vector3 standPos;
		// && binds tighter than ||. The first branch covers a just-cleared normal stage (flag 1)
		// and also no progress at all; it stands on NextStageID[stageIndex], which is MaxStageID
		// or stage "1" at zero. The second branch is for idle returns: it stands on MaxStageID +
		// 1. Anything else stands 25 above the MaxStageID stage.
		if (Singleton<TestGlobalData>.Instance.MaxStageID % 10 != 0 && Singleton<TestGlobalData>.Instance.NextStageFlag == 1 || Singleton<TestGlobalData>.Instance.MaxStageID == 0)
		{
			standPos = GameObject.Find(NextStageID[stageIndex].ToString()).gameObject.transform.localPosition;
		}
		else if (!isWorldClear && Singleton<TestGlobalData>.Instance.NextStageFlag == 0 && Singleton<TestGlobalData>.Instance.MaxStageID < (worldPrefab.Length * 10))
		{
			standPos = GameObject.Find(NextStageID[stageIndex + 1].ToString()).gameObject.transform.localPosition;
		}
		else
		{
			standPos = new Vector3(GameObject.Find(Singleton<TestGlobalData>.Instance.MaxStageID.ToString()).gameObject.transform.localPosition.x,
			                       GameObject.Find(Singleton<TestGlobalData>.Instance.MaxStageID.ToString()).gameObject.transform.localPosition.y + 25);
		}

		// Once every stage is cleared, the player stands on the last stage, overriding the choices
		// above.
		if (Singleton<TestGlobalData>.Instance.MaxStageID == (worldPrefab.Length * 10))
		{
			standPos = GameObject.Find(NextStageID[worldPrefab.Length * 10 - 1].ToString()).gameObject.transform.localPosition;
		}

		// Converts a stage position inside its world into the player's parent space. World 1 adds
		// 50, world 2 adds 1.142*activeScale + 455, and other worlds add 1.85*activeScale + 50. z
		// is -((10 - MaxWorldID)*10 + 5); for world 3 that is -85, 5 past the world's own -80.
		if (MaxWorldID == 2)
		{
			playerObject.transform.localPosition = new Vector3(standPos.x * activeMag, standPos.y * activeMag + (activeScale * 1.142f) + 455f, ((9-(MaxWorldID - 1)) * 10 + 5) * -1);
		}
		else if (MaxWorldID == 1)
		{
			playerObject.transform.localPosition = new Vector3(standPos.x * activeMag, standPos.y * activeMag + 50f, ((9-(MaxWorldID - 1)) * 10 + 5) * -1);
		}
		else
		{
			playerObject.transform.localPosition = new Vector3(standPos.x * activeMag, standPos.y * activeMag + ((activeScale*1.85f)+50), ((9-(MaxWorldID - 1)) * 10 + 5) * -1);
		}
		
		if (Singleton<TestGlobalData>.Instance.MaxStageID == (worldPrefab.Length * 10))
		{
			playerObject.transform.localPosition = new Vector3(standPos.x*activeMag, standPos.y*activeMag + 50f, ((9 - (MaxWorldID - 1)) * 10 + 5) * -1);
		}
		
		//ゆるしとのセット
		playerObject.GetComponent<PlayerObject>().Initialize(Singleton<YurushitoRepositories>.Instance.GetCurrentYurushitoPlayerData().YurushitoID);

		GameObject player = GameObject.FindGameObjectWithTag("Player");
		if (GameObject.Find("PlayerYurushito") == null)
		{
			playerObject.GetComponent<PlayerObject>().SetPlayer(playerObject.GetComponent<PlayerObject>().shitoIndex);
			player.name = "PlayerYurushito";
			player.transform.parent = playerObject.transform;
			player.transform.localPosition = new Vector3(0, 0f, 0f);
		}
		
		// WorldID follows MaxWorldID, capped at the world count. When they already match after a
		// boss clear that did not play the clear sequence, the player is moved onto the next stage
		// instead.
		if (WorldID != MaxWorldID)
		{
			WorldID = MaxWorldID;
			if (WorldID > worldPrefab.Length)
			{
				WorldID = worldPrefab.Length;
			}
		}
		else //ワールドクリアのまま、強制的に離れていた場合の処理を行う
		{
			if (Singleton<TestGlobalData>.Instance.MaxStageID % 10 == 0 && Singleton<TestGlobalData>.Instance.MaxStageID != 0 && Singleton<TestGlobalData>.Instance.MaxStageID < (worldPrefab.Length * 10))
			{
				standPos = GameObject.Find(NextStageID[stageIndex + 1].ToString()).gameObject.transform.localPosition;
				if (MaxWorldID == 2)
				{
					playerObject.transform.localPosition = new Vector3(standPos.x * activeMag, standPos.y * activeMag + (activeScale * 1.142f) + 455f, ((9-(MaxWorldID - 1)) * 10 + 5) * -1);
				}
				else
				{
					playerObject.transform.localPosition = new Vector3(standPos.x * activeMag, standPos.y * activeMag + ((activeScale*1.85f)+50), ((9-(MaxWorldID - 1)) * 10 + 5) * -1);
				}
			}
		}
		
		// After a boss clear, the player only idles. Otherwise the walk from the cleared stage to
		// the next one is prepared.
		if (Singleton<TestGlobalData>.Instance.MaxStageID % 10 == 0)//ボスステージをクリアしている
		{
			StartCoroutine(player.GetComponent<AddYurushitoScaleform>().SetYurushitoPlayer(YurushitoData.YurushitoMotion.Map_Wait));
		}
		else //通常通りに進行している
		{
			//プレイヤーの移動
			Vector3 next = GameObject.Find(NextStageID[stageIndex + 1].ToString()).gameObject.transform.localPosition;
			GameObject nextHalo = GameObject.Find(NextStageID[stageIndex + 1].ToString() + "/Halo");
			if (NextStageID[stageIndex + 1] % 10 == 0)
			{
				nextHalo.transform.localPosition += new Vector3(115f * 1, 0f, 0f);
				if (GameObject.Find(NextStageID[stageIndex + 1] + "/Boss") != null)
				{
					GameObject.Find(NextStageID[stageIndex + 1] + "/Boss").transform.localPosition += new Vector3(115f * 1, 0f, 0f);
				}
					
				//ボスステージの表示位置補正
				next -= new Vector3(70f, 15, ((9-(MaxWorldID - 1)) * 10 + 5) * -1);
				if(NextStageID[stageIndex + 1] == (worldObject.Length * 10))
				{
					next -= new Vector3(0, 20f, ((9-(MaxWorldID - 1)) * 10 + 5) * -1);
				}
			}
			
			if (WorldID == 2)
			{
				nextPos = new Vector3(next.x * activeMag, next.y  * activeMag + (activeScale * 1.142f) + 455f, ((9-(MaxWorldID - 1)) * 10 + 5) * -1);
			}
			else if (WorldID == 1)
			{
				nextPos = new Vector3(next.x * activeMag, next.y * activeMag + 50f, ((9-(MaxWorldID - 1)) * 10 + 5) * -1);
			}
			else
			{
				nextPos = new Vector3(next.x * activeMag, next.y * activeMag + ((activeScale*1.85f)+50), ((9-(MaxWorldID - 1)) * 10 + 5) * -1);
			}

			// Flips the player to face left when the target's scaled x is left of the current x.
			if ((next.x * activeMag) - playerObject.transform.localPosition.x < 0f)
			{
				playerObject.transform.localScale = new Vector3(-1f, 1f, 1f);
			}
			else
			{
				playerObject.transform.localScale = new Vector3(1f, 1f, 1f);
			}
			
			// A just-cleared normal stage switches to ClearAfter_Immediately. Every call also adds
			// the stage-clear effect prefab as a child of the MaxStageID stage.
			GameObject clearedStage = GameObject.Find(Singleton<TestGlobalData>.Instance.MaxStageID.ToString()).gameObject;
			if (Singleton<TestGlobalData>.Instance.MaxStageID % 10 != 0 && Singleton<TestGlobalData>.Instance.NextStageFlag == 1)
			{
				//ステージクリア!! を出す処理
				clearedStage.GetComponentInChildren<Animator>().SetInteger("Motion", (int) StageMotion.ClearAfter_Immediately);
			}
			//ステージクリア!! を出す処理
			NGUITools.AddChild(clearedStage, stageClearPrefab);

			// Scrolling and the footer stay locked during the walk. OpenStageDialogCoroutine, or
			// PlayerMove on arrival, unlock them.
			if (Singleton<TestGlobalData>.Instance.NextStageFlag == 1)
			{
				worldsObject.GetComponent<UIScrollView>().enabled = false;
				SingletonMonoBehaviour<FooterManager>.Instance.IsPush = false;
			}
		}
	}

	/// <summary>
	/// 新しくワールドを読み込んだ時に実行
	/// </summary>
	private void WorldCameraSet()
	{
		// Runs past stage 9, or at stage 9 without a pending world clear. At stage 0 the initial
		// scrollPos of -100 stays, unless the check at the end overrides it.
		if (Singleton<TestGlobalData>.Instance.StageID >= 10 || (!isWorldClear && Singleton<TestGlobalData>.Instance.StageID == 9))//初期ステージ以降かワールドをクリアした
		{
			float worldOffsetY = 0;
			// worldOffsetY is the base y of the world holding StageID, and 0 while a world clear
			// is pending. With activeScale 1000: StageID 23 gives 1542 + 1850*1 = 3392 (world 3).
			// StageID 30 with world 4 already cleared gives 30/10 - 2 = 1, also world 3.
			if (!isWorldClear)
			{
				if(Singleton<TestGlobalData>.Instance.StageID < (worldPrefab.Length * 10))
				{
					if(Singleton<TestGlobalData>.Instance.StageID % 10 == 0 && Singleton<TestGlobalData>.Instance.IsWorldClear[(Singleton<TestGlobalData>.Instance.StageID / 10 + 1).ToString()])//クリアワールドのボスステージ
					{
						worldOffsetY = (activeScale * 1.542f) + ( (activeScale * 1.85f) * ((Singleton<TestGlobalData>.Instance.StageID / 10) - 2) );
					}
					else
					{
						worldOffsetY = (activeScale * 1.542f) + ( (activeScale * 1.85f) * ((Singleton<TestGlobalData>.Instance.StageID / 10 + 1) - 2) );
					}
				}
				else
				{
					worldOffsetY = (activeScale * 1.542f) + ( (activeScale * 1.85f) * ((Singleton<TestGlobalData>.Instance.StageID / 10 + 1) - 2) );
				}
			}
			// Stage 9 gives 1542 - 1850 < 0, so the offset is clamped to 0.
			if(worldOffsetY < 0)
			{
				worldOffsetY = 0;
			}
			float playPos = 0;
			//スクロール位置をプレイヤーの足元に合わせる。初期ステージ(0)の場合には合わせない。
			if (Singleton<TestGlobalData>.Instance.StageID != 0)
			{
				playPos = worldOffsetY + GameObject.Find(Singleton<TestGlobalData>.Instance.StageID.ToString()).transform.localPosition.y;
			}
			
			// scrollPos is the world base plus a stage's local y. During a world clear it uses
			// WorldID - 3 and the boss stage. At the last stage it uses WorldID - 2 and that
			// stage. Otherwise it uses the stage after StageID. Each branch caps scrollPos at
			// scrollMax, the base of StageID's world plus a third of activeScale, except the
			// last-stage branch.
			if (Singleton<TestGlobalData>.Instance.StageID % 10 == 0)
			{
				if (isWorldClear && Singleton<TestGlobalData>.Instance.StageID != (worldPrefab.Length * 10))
				{
					scrollPos = (int) ((activeScale * 1.542f) + ((activeScale * 1.85f) * (WorldID - 3))) + GameObject.Find(Singleton<TestGlobalData>.Instance.StageID.ToString()).transform.localPosition.y;
					//ワールドの最大のスクロール幅を計算する
					scrollMax = (activeScale * 1.542f) + ((activeScale * 1.85f) * ((Singleton<TestGlobalData>.Instance.StageID / 10) - 2)) + (activeScale / 3); // 300は足りなくなる
					if (scrollMax < 0)
					{
						scrollMax = 0;
					}
					
					if (scrollMax < scrollPos)
					{
						scrollPos = scrollMax;
					}
				}
				else if (Singleton<TestGlobalData>.Instance.StageID == (worldPrefab.Length * 10))
				{
					scrollPos = (int) ((activeScale * 1.542f) + ((activeScale * 1.85f) * (WorldID - 2))) + GameObject.Find(Singleton<TestGlobalData>.Instance.StageID.ToString()).transform.localPosition.y;
					//ワールドの最大のスクロール幅を計算する
					scrollMax = (activeScale * 1.542f) + ((activeScale * 1.85f) * ((Singleton<TestGlobalData>.Instance.StageID / 10) - 2)) + (activeScale / 3); // 300は足りなくなる
				}
				else
				{
					// 本来は要らないがScrollViewのUIPanelの範囲外を指定していると移動が行われないのでUIPanel内を指すように補正する
					scrollPos = (int) ((activeScale * 1.542f) + ((activeScale * 1.85f) * (WorldID - 2))) + GameObject.Find((Singleton<TestGlobalData>.Instance.StageID + 1).ToString()).transform.localPosition.y;
					//ワールドの最大のスクロール幅を計算する
					scrollMax = (activeScale * 1.542f) + ((activeScale * 1.85f) * ((Singleton<TestGlobalData>.Instance.StageID + 1) / 10 - 2)) + (activeScale / 3); // 300は足りなくなる
				}
			}
			else
			{
				// Example with activeScale 1000, WorldID 3, StageID 23: scrollPos is 3392 plus
				// stage 24's y, and scrollMax is 1542 + 1850*1 + 333.3 = 3725.3.
				scrollPos = (int) ((activeScale * 1.542f) + ((activeScale * 1.85f) * (WorldID - 2))) + GameObject.Find((Singleton<TestGlobalData>.Instance.StageID + 1).ToString()).transform.localPosition.y;
				//ワールドの最大のスクロール幅を計算する
				scrollMax = (activeScale * 1.542f) + ((activeScale * 1.85f) * (((Singleton<TestGlobalData>.Instance.StageID / 10) + 1) - 2)) + (activeScale / 3); // 300は足りなくなる
				if (scrollMax < 0)
				{
					scrollMax = activeMag * 50;
				}
				
				if (scrollMax < scrollPos)
				{
					scrollPos = scrollMax;
				}
			}
		}
		
		// Integer division truncates toward zero, so StageID 0 through 10 all give 0 here. Those
		// stages pin scrollPos to 10*activeMag.
		if ((Singleton<TestGlobalData>.Instance.StageID - 1) / 10 == 0)
		{
			scrollPos = (10*activeMag);
		}
		Debug.Log("scrollPos:" + scrollPos);
		// clipOffset and the negated localPosition must change together so the NGUI panel shows
		// the same region it was moved to.
		worldsObject.GetComponent<UIPanel>().clipOffset = new Vector2(0f, scrollPos);
		worldsObject.transform.localPosition = new Vector3(worldsObject.transform.localPosition.x,-scrollPos,worldsObject.transform.localPosition.z);
		
		// From world 3 on, the "Yurushito" child is moved to the base of world WorldID - 1, or of
		// world WorldID at the last stage. With activeScale 1000 and WorldID 3, that is y 1542.
		if (WorldID >= 3)
		{
			if (Singleton<TestGlobalData>.Instance.StageID == (worldPrefab.Length * 10))
			{
				worldsObject.transform.FindChild("Yurushito").localPosition = new Vector3(0f, (activeScale * 1.542f) + ((activeScale * 1.85f) * (WorldID - 2)), -2);
			}
			else
			{
				worldsObject.transform.FindChild("Yurushito").localPosition = new Vector3(0f, (activeScale * 1.542f) + ((activeScale * 1.85f) * (WorldID - 3)), -2);
			}
		}
	}
	
	private IEnumerator WaitMovie()
	{
		// Waits frame by frame for StageSelectDialog.instance, then reparents the tagged
		// StageSelectDialog under the first child of stageSelectDialogObject.
		while (true)
		{
			if (StageSelectDialog.instance != null)
			{
				break;
			}
			yield return null;
		}
		GameObject.FindGameObjectWithTag("StageSelectDialog").transform.parent = stageSelectDialogObject.transform.GetChild(0).transform;
	}
	
	private IEnumerator SeasonReleaseStopper()
	{
		// After the 10 seconds of the season-release BGM started in WorldClear, switches to its
		// loop version.
		yield return new WaitForSeconds(10f);
		SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM(CommonBGM.BGM_PUZZLE_SEASON_RELEASE_LOOP);
	}
	
	private IEnumerator WorldClear()
	{
		// Waits a single frame if the previous world is not found. It does not check again.
		if(GameObject.Find("World"+(WorldID-1)) == null)
		{
			yield return null;
		}
		
		//ワールドクリアのエフェクト処理を行う
		if (Singleton<TestGlobalData>.Instance.MaxStageID % 10 == 0 && Singleton<TestGlobalData>.Instance.MaxStageID != 0 && isWorldClear)
		{
			SingletonMonoBehaviour<FooterManager>.Instance.IsPush = false;
			worldsObject.GetComponent<UIScrollView>().enabled = false;
			// The shared "HaloSWF" object is moved onto the cleared boss stage. Later steps find
			// it by the path "<MaxStageID>/HaloSWF".
			GameObject halo = GameObject.Find("HaloSWF");
			halo.transform.parent = GameObject.Find(Singleton<TestGlobalData>.Instance.MaxStageID.ToString()).transform;
			halo.transform.localPosition = Vector3.zero;
			
			// Season of the cleared world: stage 30 gives 3, 40 gives 4 (0 mapped to 4) and 50
			// gives 1.
			int season = (Singleton<TestGlobalData>.Instance.MaxStageID / 10) % 4;
			if(season == 0)
			{
				season = 4;
			}
			
			SeasonRelease = true;
			// Starts the cleared world's object setup at step 10. Only worlds 1 to 8 have a case.
			switch(Singleton<TestGlobalData>.Instance.MaxStageID / 10)
			{
				case 1:
					StartCoroutine(GameObject.Find("World1").GetComponentInChildren<World1>().ObjectSet(10));
					break;
				case 2:
					StartCoroutine(GameObject.Find("World2").GetComponentInChildren<World2>().ObjectSet(10));
					break;
				case 3:
					StartCoroutine(GameObject.Find("World3").GetComponentInChildren<World3>().ObjectSet(10));
					break;
				case 4:
					StartCoroutine(GameObject.Find("World4").GetComponentInChildren<World4>().ObjectSet(10));
					break;
				case 5:
					StartCoroutine(GameObject.Find("World5").GetComponentInChildren<World5>().ObjectSet(10));
					break;
				case 6:
					StartCoroutine(GameObject.Find("World6").GetComponentInChildren<World6>().ObjectSet(10));
					break;
				case 7:
					StartCoroutine(GameObject.Find("World7").GetComponentInChildren<World7>().ObjectSet(10));
					break;
				case 8:
					StartCoroutine(GameObject.Find("World8").GetComponentInChildren<World8>().ObjectSet(10));
					break;
			}
			
			// Waits frame by frame for a Halo instance, then starts its season effect.
			while(true)
			{
				if(Halo.instance != null)
				{
					StartCoroutine(Halo.instance.SetSeason(season));
					break;
				}
				yield return null;
			}
			//コルーチンを１フレーム呼ぶ間にアニメーション終了してしまうことがあるので一定時間待機
			yield return new WaitForSeconds(2f);
			
			SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM(CommonBGM.BGM_PUZZLE_SEASON_RELEASE);
			StartCoroutine(SeasonReleaseStopper());
			StartCoroutine(CommemorativePhotoCoroutine());
			
			// A state machine on isClearAnim. Each pass runs one step and yields a frame at the
			// end, and step 0 also waits inside itself. Steps 0 to 3 run in order and step 3 ends
			// the coroutine.
			while(true)
			{
				switch(isClearAnim)
				{
					// Step 0 marks the world cleared and puts the player on the boss stage. After
					// 2 seconds it saves BeforeWorld's depth and drops both world sprites to depth
					// -2 while the photo runs; CommemorativePhotoCoroutine restores the depth when
					// it ends. Then it plays the season-release motion, waits until YurushitoMan
					// has at least one entry, and starts the halo release.
					case 0:
						//ウェルカムアニメーションが終わり次第動かす設定に変更
						SingletonMonoBehaviour<FooterManager>.Instance.IsPush = false;
						Singleton<TestGlobalData>.Instance.SaveWorldClear(Singleton<TestGlobalData>.Instance.MaxStageID / 10, true);
						playerObject.transform.localPosition = GameObject.Find(Singleton<TestGlobalData>.Instance.MaxStageID.ToString()).transform.localPosition + new Vector3(0f, 0f, ((9 - (MaxWorldID - 2)) * 10 + 5) * -1);
						halo = GameObject.Find(Singleton<TestGlobalData>.Instance.MaxStageID.ToString() + "/HaloSWF");
						halo.gameObject.renderer.material.renderQueue = 3023;

						halo.transform.localPosition = new Vector3(-30f, 0f, -5f);
						yield return new WaitForSeconds(2f);
						clearedWorldDepth = worldObject[Singleton<TestGlobalData>.Instance.MaxStageID / 10 - 1].transform.FindChild("BeforeWorld").GetComponent<UI2DSprite>().depth;
						worldObject[Singleton<TestGlobalData>.Instance.MaxStageID / 10 - 1].transform.FindChild("BeforeWorld").GetComponent<UI2DSprite>().depth = -2;
						worldObject[Singleton<TestGlobalData>.Instance.MaxStageID / 10 - 1].transform.FindChild("AfterWorld").GetComponent<UI2DSprite>().depth = -2;
						halo.gameObject.renderer.material.renderQueue = 3023;
						
						StartCoroutine(playerObject.GetComponentInChildren<AddYurushitoScaleform>().SetYurushitoPlayer(YurushitoData.YurushitoMotion.Map_SeasonRelease));
						while(true)//アニメーションが終わり次第次のコルーチンに移る
						{
							if (YurushitoMan.Count() != 0)
							{
								break;
							}
							yield return null;
						}
						
						StartCoroutine(Halo.instance.Release());
						isClearAnim = 1;
						break;

					// Step 1 waits until the ClearEffect movie, started with "Release" by
					// WorldClear_Effect, reaches "BackgroundOn". Here WorldID equals MaxWorldID,
					// the world after the cleared one, so WorldID - 1 names the cleared world. For
					// example, MaxStageID 30 uses "World3/30/ClearEffect".
					case 1:
						if (Singleton<TestGlobalData>.Instance.MaxStageID == (worldObject.Length * 10))
						{
							if(GameObject.Find("World"+(worldObject.Length)+"/"+(worldObject.Length*10)+"/ClearEffect").GetComponent<MovieClipBehaviour>().movieClip.currentLabel == "BackgroundOn")
							{
								if (Singleton<TestGlobalData>.Instance.MaxStageID == (worldObject.Length * 10))
								{
									GameObject.Find("World"+(WorldID)+"/Swf").GetComponent<WorldBase>().ClearSeason();
								}
								else
								{
									GameObject.Find("World"+(WorldID-1)+"/Swf").GetComponent<WorldBase>().ClearSeason();
								}
								isClearAnim = 2;
							}
						}
						else
						{
							if(GameObject.Find("World"+(WorldID-1)+"/"+((WorldID-1)*10)+"/ClearEffect").GetComponent<MovieClipBehaviour>().movieClip.currentLabel == "BackgroundOn")
							{
								if(Singleton<TestGlobalData>.Instance.MaxStageID == (worldObject.Length * 10))
								{
									GameObject.Find("World"+(WorldID)+"/Swf").GetComponent<WorldBase>().ClearSeason();
								}
								else
								{
									GameObject.Find("World"+(WorldID-1)+"/Swf").GetComponent<WorldBase>().ClearSeason();
								}
								isClearAnim = 2;
							}
						}
						break;
					
					// Step 2 fades AfterWorld in by 0.0417 per frame, so about 24 frames reach 1
					// (24 × 0.0417 = 1.0008). Then BeforeWorld, and for world 5 BeforeSea, are
					// disabled.
					case 2:
						//ビフォアをアルファ0にしてアフターをアルファ100
						if (Singleton<TestGlobalData>.Instance.MaxStageID == (worldObject.Length * 10))
						{
							GameObject.Find("World"+(worldObject.Length)+"/AfterWorld").GetComponent<UI2DSprite>().alpha += 0.0417f;
							if(GameObject.Find("World"+(worldObject.Length)+"/AfterWorld").GetComponent<UI2DSprite>().alpha >= 1f)
							{
								isClearAnim = 3;
							}
						}
						else
						{
							GameObject.Find("World"+(WorldID-1)+"/AfterWorld").GetComponent<UI2DSprite>().alpha += 0.0417f;
							if(WorldID-1 == 5)
							{
								GameObject.Find("World"+(WorldID-1)+"/AfterSea").GetComponent<UI2DSprite>().alpha += 0.0417f;
							}
							if(GameObject.Find("World"+(WorldID-1)+"/AfterWorld").GetComponent<UI2DSprite>().alpha >= 1f)
							{
								GameObject.Find("World"+(WorldID-1)+"/BeforeWorld").GetComponent<UI2DSprite>().enabled = false;
								if(WorldID-1 == 5)
								{
									GameObject.Find("World"+(WorldID-1)+"/BeforeSea").GetComponent<UI2DSprite>().enabled = false;
								}
								isClearAnim = 3;
							}
						}
						break;
					
					// Step 3 hides the halo unless this was the final stage. If MaxStageID equals
					// maxstage, it stops here. Otherwise, after 1 second it sets nextPos to stage
					// MaxStageID + 1, using the same world offsets as PlayerSet.
					case 3:
						if (Singleton<TestGlobalData>.Instance.MaxStageID != (worldObject.Length * 10))
						{
							GameObject nextHalo = GameObject.Find(Singleton<TestGlobalData>.Instance.MaxStageID.ToString() + "/HaloSWF");
							nextHalo.gameObject.renderer.material.renderQueue = 3000;
							nextHalo.GetComponent<Animator>().enabled = false;
							nextHalo.SetActive(false);
						}
						
						Vector3 pos = Vector3.zero;
						if (Singleton<TestGlobalData>.Instance.MaxStageID == Singleton<TestGlobalData>.Instance.maxstage)
						{
							pos = GameObject.Find(Singleton<TestGlobalData>.Instance.MaxStageID.ToString()).gameObject.transform.localPosition;
							yield break;
						}
						
						yield return new WaitForSeconds(1f);
						if (Singleton<TestGlobalData>.Instance.MaxStageID != Singleton<TestGlobalData>.Instance.maxstage)
						{
							pos = GameObject.Find((Singleton<TestGlobalData>.Instance.MaxStageID + 1).ToString()).gameObject.transform.localPosition;
						}
						else
						{
							pos = GameObject.Find(Singleton<TestGlobalData>.Instance.MaxStageID.ToString()).gameObject.transform.localPosition;
						}
						
						if (WorldID == 2)
						{
							nextPos = new Vector3(pos.x * activeMag, pos.y * activeMag + (activeScale * 1.142f) + 455f, ((9-(MaxWorldID - 1)) * 10 + 5) * -1);
						}
						else if (WorldID == 1)
						{
							nextPos = new Vector3(pos.x * activeMag, pos.y * activeMag + 50f, ((9-(MaxWorldID - 1)) * 10 + 5) * -1);
						}
						else
						{
							nextPos = new Vector3(pos.x * activeMag, pos.y * activeMag + (activeScale * 1.85f) + 50, ((9 - (MaxWorldID - 1)) * 10 + 5) * -1);
						}
						yield break;
				}
				yield return null;
			}
		}
	}
	
	private IEnumerator CommemorativePhotoCoroutine()
	{
		// The camera sound is scheduled with offset 10, and after the matching 10-second wait the
		// depths saved by WorldClear step 0 are restored. Step 0 saves them 2 seconds after this
		// coroutine starts, well before that.
		StartCoroutine(SingletonMonoBehaviour<CommonSE>.Instance.TimeoffsetChangeSE(CommonSE.SE_CAMERA, 10));
		yield return new WaitForSeconds(10f);
		worldObject[Singleton<TestGlobalData>.Instance.MaxStageID / 10 - 1].transform.FindChild("BeforeWorld").GetComponent<UI2DSprite>().depth = clearedWorldDepth;
		worldObject[Singleton<TestGlobalData>.Instance.MaxStageID / 10 - 1].transform.FindChild("AfterWorld").GetComponent<UI2DSprite>().depth = clearedWorldDepth;
		commemorativePhotoObject.SetActive(true);

		commemorativePhotoObject.GetComponent<CommemorativePhoto>().PrepareDialog(this);
	}
	
	/// <summary>
	/// Called every frame from Update, so the ObjectSet and ObjectAnimation coroutines below are
	/// started again each frame their conditions hold.
	/// </summary>
	private void WorldAnim()
	{
		//ワールドの数だけアニメさせる。番号はワールドの数値と同じにする。
		for (int i = 1; i <= worldObject.Length; i++)
		{
			if (worldObject[i - 1] == null || !worldObject[i - 1].activeSelf)
			{
				continue;
			}
			
			if (!Singleton<TestGlobalData>.Instance.IsWorldClear.ContainsKey(i.ToString()))
			{
				continue;
			}
			
			// && binds tighter than ||. This branch takes worlds not yet cleared when no clear is
			// pending, and worlds above the cleared one when a clear is pending. The next check
			// keeps only worlds up to MaxStageID/10 + 1; with MaxStageID 23, world 3 animates and
			// world 4 is skipped.
			if (!isWorldClear && !Singleton<TestGlobalData>.Instance.IsWorldClear[i.ToString()] || isWorldClear && Singleton<TestGlobalData>.Instance.MaxStageID / 10 < i)
			{
				if (Singleton<TestGlobalData>.Instance.MaxStageID / 10 < (i - 1))
				{
					continue;
				}
				
				switch (i)
				{
					case 1:
						// After a stage clear, the world's objects are set to MaxStageID % 10.
						// Their animation starts only if no loading animation is present;
						// otherwise the whole method returns for this frame.
						if (Singleton<TestGlobalData>.Instance.NextStageFlag == 1)
						{
							StartCoroutine(GameObject.Find("World1").GetComponentInChildren<World1>().ObjectSet(Singleton<TestGlobalData>.Instance.MaxStageID % 10));
							if (GameObject.Find("LoadingAnim_Dance(Clone)") != null)
							{
								return;
							}
							// With 6 or more stars and the tutorial at or before GO_YURUSHITO, the
							// tutorial mode is moved to GO_YURUSHITO.
							if (Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.STAR) >= 6 && TutorialController.mymode <= TutorialController.Tutorialmode.GO_YURUSHITO)
								TutorialController.mymode = TutorialController.Tutorialmode.GO_YURUSHITO;
							StartCoroutine(GameObject.Find("World1").GetComponentInChildren<World1>().ObjectAnimation(Singleton<TestGlobalData>.Instance.MaxStageID % 10));
						}
						else if (!isWorldClear)//プレイ後など
						{
							StartCoroutine(GameObject.Find("World1").GetComponentInChildren<World1>().ObjectSet(Singleton<TestGlobalData>.Instance.MaxStageID % 10));
						}
						
						break;
					
					case 2:
						if (Singleton<TestGlobalData>.Instance.NextStageFlag == 1)
						{
							StartCoroutine(GameObject.Find("World2").GetComponentInChildren<World2>().ObjectSet(Singleton<TestGlobalData>.Instance.MaxStageID % 10));
							if (GameObject.Find("LoadingAnim_Dance(Clone)") != null)
							{
								return;
							}
							StartCoroutine(GameObject.Find("World2").GetComponentInChildren<World2>().ObjectAnimation(Singleton<TestGlobalData>.Instance.MaxStageID % 10));
						}
						else if (!isWorldClear)
						{
							StartCoroutine(GameObject.Find("World2").GetComponentInChildren<World2>().ObjectSet(Singleton<TestGlobalData>.Instance.MaxStageID % 10));
						}
						break;

					case 3:
						if (Singleton<TestGlobalData>.Instance.NextStageFlag == 1)
						{
							StartCoroutine(GameObject.Find("World3").GetComponentInChildren<World3>().ObjectSet(Singleton<TestGlobalData>.Instance.MaxStageID % 10));
							if (GameObject.Find("LoadingAnim_Dance(Clone)") != null)
							{
								return;
							}
							StartCoroutine(GameObject.Find("World3").GetComponentInChildren<World3>().ObjectAnimation(Singleton<TestGlobalData>.Instance.MaxStageID % 10));
						}
						else if (!isWorldClear)
						{
							StartCoroutine(GameObject.Find("World3").GetComponentInChildren<World3>().ObjectSet(Singleton<TestGlobalData>.Instance.MaxStageID % 10));
						}
						
						break;
					
					case 4:
						if (Singleton<TestGlobalData>.Instance.NextStageFlag == 1)
						{
							StartCoroutine(GameObject.Find("World4").GetComponentInChildren<World4>().ObjectSet(Singleton<TestGlobalData>.Instance.MaxStageID % 10));
							if (GameObject.Find("LoadingAnim_Dance(Clone)") != null)
							{
								return;
							}
							StartCoroutine(GameObject.Find("World4").GetComponentInChildren<World4>().ObjectAnimation(Singleton<TestGlobalData>.Instance.MaxStageID % 10));
						}
						else if (!isWorldClear)
						{
							StartCoroutine(GameObject.Find("World4").GetComponentInChildren<World4>().ObjectSet(Singleton<TestGlobalData>.Instance.MaxStageID % 10));
						}
						
						break;
					
					case 5:
						
						if (Singleton<TestGlobalData>.Instance.NextStageFlag == 1)
						{
							StartCoroutine(GameObject.Find("World5").GetComponentInChildren<World5>().ObjectSet(Singleton<TestGlobalData>.Instance.MaxStageID % 10));
							if (GameObject.Find("LoadingAnim_Dance(Clone)") != null)
							{
								return;
							}
							StartCoroutine(GameObject.Find("World5").GetComponentInChildren<World5>().ObjectAnimation(Singleton<TestGlobalData>.Instance.MaxStageID % 10));
						}
						else if (!isWorldClear)
						{
							StartCoroutine(GameObject.Find("World5").GetComponentInChildren<World5>().ObjectSet(Singleton<TestGlobalData>.Instance.MaxStageID % 10));
						}
						
						break;
					
					case 6:
						
						if (Singleton<TestGlobalData>.Instance.NextStageFlag == 1)
						{
							StartCoroutine(GameObject.Find("World6").GetComponentInChildren<World6>().ObjectSet(Singleton<TestGlobalData>.Instance.MaxStageID % 10));
							if (GameObject.Find("LoadingAnim_Dance(Clone)") != null)
							{
								return;
							}
							StartCoroutine(GameObject.Find("World6").GetComponentInChildren<World6>().ObjectAnimation(Singleton<TestGlobalData>.Instance.MaxStageID % 10));
						}
						else if (!isWorldClear)
						{
							StartCoroutine(GameObject.Find("World6").GetComponentInChildren<World6>().ObjectSet(Singleton<TestGlobalData>.Instance.MaxStageID % 10));
						}
						
						break;
					
					case 7:
						
						if (Singleton<TestGlobalData>.Instance.NextStageFlag == 1)
						{
							StartCoroutine(GameObject.Find("World7").GetComponentInChildren<World7>().ObjectSet(Singleton<TestGlobalData>.Instance.MaxStageID % 10));
							if (GameObject.Find("LoadingAnim_Dance(Clone)") != null)
							{
								return;
							}
							StartCoroutine(GameObject.Find("World7").GetComponentInChildren<World7>().ObjectAnimation(Singleton<TestGlobalData>.Instance.MaxStageID % 10));
						}
						else if (!isWorldClear)
						{
							StartCoroutine(GameObject.Find("World7").GetComponentInChildren<World7>().ObjectSet(Singleton<TestGlobalData>.Instance.MaxStageID % 10));
						}
						
						break;
					
					case 8:
						
						if (Singleton<TestGlobalData>.Instance.NextStageFlag == 1)
						{
							StartCoroutine(GameObject.Find("World8").GetComponentInChildren<World8>().ObjectSet(Singleton<TestGlobalData>.Instance.MaxStageID % 10));
							if (GameObject.Find("LoadingAnim_Dance(Clone)") != null)
							{
								return;
							}
							StartCoroutine(GameObject.Find("World8").GetComponentInChildren<World8>().ObjectAnimation(Singleton<TestGlobalData>.Instance.MaxStageID % 10));
						}
						else if (!isWorldClear)
						{
							StartCoroutine(GameObject.Find("World8").GetComponentInChildren<World8>().ObjectSet(Singleton<TestGlobalData>.Instance.MaxStageID % 10));
						}
						
						break;
						
					default:
						
						break;
				}
			}
			else
			{
				// Cleared worlds show AfterWorld fully, and world 5 its after-sea. With no walk
				// and no clear pending, the world's after-season coroutine is started. During a
				// clear, this runs only after step 3 and only for worlds below WorldID.
				if (!isWorldClear || (isClearAnim == 3 && i < WorldID)) //ワールド前に戻った時
				{
					GameObject.Find("World" + i + "/AfterWorld").GetComponent<UI2DSprite>().alpha = 1f;
					if(i == 5)
					{
						if(worldObject[i-1].transform.FindChild("AfterSea") != null)
						{
							worldObject[i-1].transform.FindChild("AfterSea").GetComponent<UI2DSprite>().alpha = 1f;
						}
						if(worldObject[i-1].transform.FindChild("BeforeSea") != null)
						{
							worldObject[i-1].transform.FindChild("BeforeSea").GetComponent<UI2DSprite>().enabled = false;
						}
					}
					if (Singleton<TestGlobalData>.Instance.NextStageFlag == 0 && !isWorldClear)
					{
						StartCoroutine(GameObject.Find("World" + i).GetComponentInChildren<WorldBase>().AfterSeason());
					}
				}
			}
		}
	}
	
	void Start()
	{
		//ステージで破棄しきれていない物を解放
		System.GC.Collect();
		if (!isWorldClear)
		{
			SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM(CommonBGM.BGM_NORMAL); 
		}
		StartCoroutine(WorldClear());
		StartCoroutine(SetMapActive());
		StartCoroutine(MoveFlagChange());
		
		Singleton<TestGlobalData>.Instance.SetIsInGame(false);
	}
	
	/// <summary>
	/// Update is called every frame, if the MonoBehaviour is enabled.
	/// </summary>
	private void Update()
	{
		System.GC.GetTotalMemory(false);
		
		WorldAnim();
		if (GameObject.Find("LoadingAnim_Dance(Clone)") == null)
		{
			PlayerMove();
			StopOutsideWindowSWF();
			SetYearDialog();
			OutYearDialog();
		}
		ScrollViewSet();
		WorldScrollLimit();
		// During a world clear, after step 0 and outside world 1, the cleared world's WorldBase
		// decides when the player idles and when worldHalo appears. worldHalo hides at "Out_end"
		// and isDispWorldHalo keeps it from showing again.
		if (isClearAnim != 0 && worldObject[WorldID - 1] != null && WorldID - 1 != 0)//ワールドクリア動作時
		{
			if (clearWorldBase.CheckGoIdling())
			{
				YurushitoMan.Get(0).M_Idling();
			}
			if (clearWorldBase.CheckAfter() && (!worldHalo.activeSelf && !isDispWorldHalo))
			{
				worldHalo.SetActive(true);
				worldHalo.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Display");
			}
			if (worldHalo.activeSelf && worldHalo.GetComponent<MovieClipBehaviour>().movieClip.currentLabel == "Out_end")
			{
				worldHalo.SetActive(false);
				isDispWorldHalo = true;
			}
		}
	}

	private IEnumerator MoveFlagChange()
	{
		//一度ロード中かタイトルロードを確認するコルーチンを入れないとゆるしとが表示されない
		yield return null;
		//ロード中は即終了
		if (GameObject.Find("LoadingAnim_Dance(Clone)") != null || GameObject.Find("BlackOutAnim(Clone)") != null)
		{
			StartCoroutine(MoveFlagChange());
			yield break;
		}
		
		// Waits until the player's world is loaded and active.
		while (true)
		{
			if (worldObject[GetMaxWorldID() - 1] == null || !worldObject[GetMaxWorldID() - 1].activeSelf)
			{
				yield return null;
			}
			else
			{
				break;
			}
		}
		
		// Waits until the player's world reports that its intro animation has ended. Only worlds 1
		// to 8 have a case.
		bool animEndFlag = false;
		while (!animEndFlag)
		{
			switch (GetMaxWorldID())
			{
				case 1:
					if (GameObject.Find("World1").GetComponentInChildren<World1>().AnimEndCheck())
					{
						animEndFlag = true;
					}
					break;
				
				case 2:
					if (GameObject.Find("World2").GetComponentInChildren<World2>().AnimEndCheck())
					{
						animEndFlag = true;
					}
					break;

				case 3:
					if (GameObject.Find("World3").GetComponentInChildren<World3>().AnimEndCheck())
					{
						animEndFlag = true;
					}
					break;
				
				case 4:
					if (GameObject.Find("World4").GetComponentInChildren<World4>().AnimEndCheck())
					{
						animEndFlag = true;
					}
					break;
				
				case 5:
					if (GameObject.Find("World5").GetComponentInChildren<World5>().AnimEndCheck())
					{
						animEndFlag = true;
					}
					break;
				
				case 6:
					if (GameObject.Find("World6").GetComponentInChildren<World6>().AnimEndCheck())
					{
						animEndFlag = true;
					}
					
					break;

				case 7:
					if (GameObject.Find("World7").GetComponentInChildren<World7>().AnimEndCheck())
					{
						animEndFlag = true;
					}
					
					break;

				case 8:
					if (GameObject.Find("World8").GetComponentInChildren<World8>().AnimEndCheck())
					{
						animEndFlag = true;
					}
					
					break;
			}
			yield return null;
		}
		while (true)
		{
			// The loop body runs once. A normal-stage clear, or no progress at all, with
			// NextStageFlag 1 starts the walk. With no walk and no clear pending, the status tween
			// runs and scrolling and the footer are unlocked.
			if (Singleton<TestGlobalData>.Instance.MaxStageID % 10 != 0 || Singleton<TestGlobalData>.Instance.MaxStageID == 0)
			{
				if (Singleton<TestGlobalData>.Instance.NextStageFlag == 1)
				{
					isMove = true;
					yield break; //号数が切り替わった段階でplayが更新されている
				}
			}
			if (!isWorldClear && Singleton<TestGlobalData>.Instance.NextStageFlag == 0)
			{
				SingletonMonoBehaviour<YurushitoStatusview>.Instance.StartTweenAnim();
				worldsObject.GetComponent<UIScrollView>().enabled = true;
				SingletonMonoBehaviour<FooterManager>.Instance.IsPush = true;
			}
			isMove = false;
			yield break;
		}
	}
	
	private void PlayerMove()
	{
		if (!isMove)
		{
			return;
		}

		// Once every stage is cleared, nothing moves. All flags are reset, input is restored, and
		// a stop dialog prefab is created by MaxStageClear.
		if (Singleton<TestGlobalData>.Instance.MaxStageID == (worldObject.Length * 10))//一番奥のワールドの一番最後
		{
			//最終移動フラグをオフにする
			isMove = false;
			
			if(!worldsObject.GetComponent<UIScrollView>().enabled)
			{
				worldsObject.GetComponent<UIScrollView>().enabled = true;
			}

			if (SeasonRelease)
			{
				SeasonRelease = false;
			}
			
			if (isWorldClear)
			{
				isWorldClear = false;
			}
			SingletonMonoBehaviour<FooterManager>.Instance.IsPush = true;
			gameObject.GetComponentInChildren<UICamera>().eventType = UICamera.EventType.UI_2D;
			isMove = false;
			
			Singleton<TestGlobalData>.Instance.NextStageFlag = 0;
			
			StartCoroutine(MaxStageClear());
			return;
		}
		
		//プレイヤーの移動
		worldsObject.GetComponent<UIScrollView>().enabled = false;
		
		// After a boss clear, the next world (index MaxStageID/10) gets depth 0 and the cleared
		// world gets depth 1. For MaxStageID 30, that puts world 3 above world 4 during the walk.
		if (Singleton<TestGlobalData>.Instance.MaxStageID % 10 == 0)//ボスをクリアしてるかどうか
		{
			if (worldObject[Singleton<TestGlobalData>.Instance.MaxStageID / 10].transform.FindChild("BeforeWorld") != null)
			{
				worldObject[Singleton<TestGlobalData>.Instance.MaxStageID / 10].transform.FindChild("BeforeWorld").gameObject.GetComponent<UI2DSprite>().depth = 0;
			}
			if (worldObject[Singleton<TestGlobalData>.Instance.MaxStageID / 10].transform.FindChild("AfterWorld") != null)
			{
				worldObject[Singleton<TestGlobalData>.Instance.MaxStageID / 10].transform.FindChild("AfterWorld").gameObject.GetComponent<UI2DSprite>().depth = 0;
			}
			
			if (worldObject[Singleton<TestGlobalData>.Instance.MaxStageID / 10 - 1].transform.FindChild("BeforeWorld") != null)
			{
				worldObject[Singleton<TestGlobalData>.Instance.MaxStageID / 10 - 1].transform.FindChild("BeforeWorld").gameObject.GetComponent<UI2DSprite>().depth = 1;
			}
			if (worldObject[Singleton<TestGlobalData>.Instance.MaxStageID / 10 - 1].transform.FindChild("AfterWorld") != null)
			{
				worldObject[Singleton<TestGlobalData>.Instance.MaxStageID / 10 - 1].transform.FindChild("AfterWorld").gameObject.GetComponent<UI2DSprite>().depth = 1;
			}
		}
		
		playerObject.GetComponent<PlayerObject>().SetMotion(YurushitoData.YurushitoMotion.Map_Walk, playerObject.GetComponentInChildren<AddYurushitoScaleform>(),true);

		// MoveTowards moves at most 100 units per second and returns nextPos exactly once it is
		// within reach, so the equality checks below can succeed. The camera uses 3D events while
		// walking and switches back to 2D on arrival.
		playerObject.transform.localPosition = Vector3.MoveTowards(playerObject.transform.localPosition, nextPos, 100f * Time.deltaTime);
		gameObject.GetComponentInChildren<UICamera>().eventType = UICamera.EventType.UI_3D;
		
		// For each frame of a walk toward stage 65 or 68, World7's leaf effect is told to come in
		// or go out. On arrival it is set to idle.
		if (NextStageID[stageIndex] == 65)
		{
			GameObject.Find("World7/Swf").GetComponent<WorldBase>().LeafIn();
		}
		else if (NextStageID[stageIndex] == 68)
		{
			GameObject.Find("World7/Swf").GetComponent<WorldBase>().LeafOut();
		}
		
		// On the walk after a world clear, the view moves at up to 150 units per second toward the
		// next world. The target is -0.8*activeScale - 1.85*activeScale*(WorldID - 2), 200 lower
		// for worlds 7 and 8. With activeScale 1000 and WorldID 4, that is -4500.
		if(isClearAnim == 3)
		{
			Vector3 nextStagePos = GameObject.Find(NextStageID[stageIndex].ToString()).gameObject.transform.localPosition;
			if ((nextStagePos.x * activeMag) - playerObject.transform.localPosition.x < 0f)
			{
				playerObject.transform.localScale = new Vector3(-1f, 1f, 1f);
			}
			else
			{
				playerObject.transform.localScale = new Vector3(1f, 1f, 1f);
			}
		
			Vector3 aim = new Vector3(worldsObject.transform.localPosition.x, activeScale * 0.8f * -1 - (activeScale * 1.85f) * (WorldID - 2), 0);
			if(MaxWorldID == 7 || MaxWorldID == 8)
			{
				aim -= new Vector3 (0,200f, 0);
			}
			if (MaxWorldID == 7 || MaxWorldID == 8)
			{
				worldsObject.transform.localPosition = Vector3.MoveTowards(worldsObject.transform.localPosition, aim, 150f * Time.deltaTime);
			}
			else
			{
				worldsObject.transform.localPosition = Vector3.MoveTowards(worldsObject.transform.localPosition, aim, 150f * Time.deltaTime);
			}
			worldsObject.GetComponent<UIPanel>().clipOffset = new Vector2(0f,Vector3.MoveTowards(worldsObject.transform.localPosition, aim, 150f * Time.deltaTime).y *-1);
		}
		else if (stageIndex > 10)
		{
			if (playerObject.transform.position.y >= 0)
			{
				if (worldsObject.transform.localPosition.y >= -scrollMax)
				{
					float halfStepY;
					halfStepY =  (GameObject.Find(NextStageID[stageIndex].ToString()).transform.localPosition.y - GameObject.Find(stageIndex.ToString()).transform.localPosition.y) / 2 ;
					Vector3 aim = new Vector3(worldsObject.transform.localPosition.x, worldsObject.transform.localPosition.y - halfStepY, 0);
					worldsObject.transform.localPosition = Vector3.MoveTowards(worldsObject.transform.localPosition, aim, 150f * Time.deltaTime);
					worldsObject.GetComponent<UIPanel>().clipOffset = new Vector2(0f,Vector3.MoveTowards(worldsObject.transform.localPosition, aim, 150f * Time.deltaTime).y *-1);
				}
			}
		}
		
		// On arrival, a normal stage gets the wait motion. A boss stage gets the attack motion at
		// 0.8 scale, facing the boss.
		if (playerObject.transform.localPosition.x == nextPos.x)
		{
			if (playerObject.transform.localPosition.y == nextPos.y)
			{
				gameObject.GetComponentInChildren<UICamera>().eventType = UICamera.EventType.UI_2D;
				isMove = false;
				SingletonMonoBehaviour<FooterManager>.Instance.IsPush = true;
				
				//プレイヤーを待機状態にする
				if (NextStageID[stageIndex] % 10 != 0)
				{
					playerObject.GetComponent<PlayerObject>().SetMotion(YurushitoData.YurushitoMotion.Map_Wait, playerObject.GetComponentInChildren<AddYurushitoScaleform>(), true);
				}
				else
				{
					if (GameObject.Find(NextStageID[stageIndex].ToString()).transform.localPosition.x * activeMag < playerObject.transform.localPosition.x)
					{
						playerObject.transform.localScale = new Vector3(-0.8f, 0.8f, 1f);
					}
					else
					{
						playerObject.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
					}

					playerObject.GetComponent<PlayerObject>().SetMotion(YurushitoData.YurushitoMotion.Battle_Attack,playerObject.GetComponentInChildren<AddYurushitoScaleform>(),true);
				}
				
				if (NextStageID[stageIndex] == 65 || NextStageID[stageIndex] == 68)
				{
					GameObject.Find("World7/Swf").GetComponent<WorldBase>().LeafIdling();
				}
				
				GameObject arrivedStage = GameObject.Find(NextStageID[stageIndex].ToString()).gameObject;
				
				// A stage beyond MaxStageID switches to ClearBefore_Arrivals when the player
				// reaches it.
				if (NextStageID[stageIndex] > Singleton<TestGlobalData>.Instance.MaxStageID)
				{
					arrivedStage.GetComponentInChildren<Animator>().SetInteger("Motion", (int) StageMotion.ClearBefore_Arrivals);
				}
				
				if (Singleton<TestGlobalData>.Instance.NextStageFlag == 1)
				{
					// The stage dialog opens unless the tutorial is at GO_YURUSHITO_END (only the
					// footer's Yurushito leads on then). After stage 40's first clear a one-time
					// alert shows as well and sets FirstStage41Flag so it never shows again.
					if (TutorialController.mymode != TutorialController.Tutorialmode.GO_YURUSHITO_END)
					{
						StartCoroutine(OpenStageDialogCoroutine());
					}
					
					if (Singleton<TestGlobalData>.Instance.StageID == 40 && TutorialController.FirstStage41Flag == 0)
					{
						SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialogFlexible(SingletonMonoBehaviour<AlertDialog>.Instance.AlertDialogCloseCallback,AlertDialog.ButtonType.OK,"にねん目の夏が到来！\n\n同じ「夏」の季節のゆるしとで\nステージに挑戦すると、\n属性効果が発動！！\n季節の光の効果が\n倍増するよ！",580, string.Empty);
						TutorialController.FirstStage41Flag = 1;
					}
				}
				
				// The walk is over, so the season-release and world-clear states end here.
				if (SeasonRelease)
				{
					SeasonRelease = false;
				}
				
				if (isWorldClear)
				{
					isWorldClear = false;
				}
			}
		}
	}
	
	private IEnumerator OpenStageDialogCoroutine()
	{
		// Waits 0.6 seconds and then until the year dialog is hidden, so the two dialogs do not
		// overlap. Then it opens the dialog for stage MaxStageID + 1 and clears NextStageFlag.
		yield return new WaitForSeconds(0.6f);
		
		while (true)
		{
			if (!yearDialog.activeSelf)
			{
				break;
			}
			yield return null;
		}
		
		stageSelectDialogObject.GetComponent<StageSelect>().PrepareDialog((Singleton<TestGlobalData>.Instance.MaxStageID + 1), MaxWorldID);
		Singleton<TestGlobalData>.Instance.NextStageFlag = 0;
		if(!worldsObject.GetComponent<UIScrollView>().enabled)
		{
			worldsObject.GetComponent<UIScrollView>().enabled = true;
		}
	}
	
	/// <summary>
	/// For each loaded world, compares worldsObject.y with a window around that world. The world is
	/// playing and active only inside the window, and paused and inactive outside it. It returns at
	/// the first null slot, so worlds after a gap are skipped that frame.
	/// </summary>
	private void StopOutsideWindowSWF()
	{
		for (int i = minDispWorld; i <= maxDispWorld; i++)
		{
			if(worldObject[i - 1] == null)
			{
				return;
			}
			if (i == 1)
			{
				// World 1 has only a lower bound, the last world only an upper bound, and middle
				// worlds both. With activeScale 1000 and activeHalf 500, world 3 plays while y is
				// between -1542 - 3700 + 500 = -4742 and -1542 - 0 - 500 + 200 = -1842.
				if (worldsObject.transform.localPosition.y >= -(activeScale * 1.542f) - (activeScale * 1.85f) * (i - 1) + activeHalf)
				{
					worldObject[i - 1].transform.FindChild("Swf").GetComponent<WorldBase>().PlaySWF();
					worldObject[i - 1].SetActive(true);

					if (Singleton<TestGlobalData>.Instance.IsWorldClear[i.ToString()] || (Singleton<TestGlobalData>.Instance.MaxStageID / 10) + 1 == i)
					{
						// For cleared worlds and the player's world, stages up to MaxStageID
						// within that world are resized to 116x96 and set to ClearAfter_Normal, at
						// most 9. With MaxStageID 23, world 3 updates stages 21–23 and world 2
						// updates 11–19. The boss stage is never included.
						int stage = Singleton<TestGlobalData>.Instance.MaxStageID - ((i - 1) * 10);
						if (stage >= 10)
						{
							stage = 9;
						}
						
						for (int k = 1; k <= stage; k++)
						{
							worldObject[i - 1].transform.FindChild((k + ((i - 1) * 10)).ToString()).GetComponent<UI2DSprite>().SetDimensions(116, 96);
							worldObject[i - 1].transform.FindChild((k + ((i - 1) * 10)).ToString()).GetComponent<Animator>().SetInteger("Motion", (int) StageMotion.ClearAfter_Normal);
						}
					}
				}
				else
				{
					worldObject[i - 1].transform.FindChild("Swf").GetComponent<WorldBase>().StopSWF();
					worldObject[i - 1].SetActive(false);
				}
			}
			else if (i == worldPrefab.Length)
			{
				if (worldsObject.transform.localPosition.y <= -(activeScale * 1.542f) - (activeScale * 1.85f) * (i - 3) - activeHalf + 200f)
				{
					worldObject[i - 1].transform.FindChild("Swf").GetComponent<WorldBase>().PlaySWF();
					worldObject[i - 1].SetActive(true);

					if (Singleton<TestGlobalData>.Instance.IsWorldClear[i.ToString()] || (Singleton<TestGlobalData>.Instance.MaxStageID / 10) + 1 == i)
					{
						int stage = Singleton<TestGlobalData>.Instance.MaxStageID - ((i - 1) * 10);
						if (stage >= 10)
						{
							stage = 9;
						}
						
						for (int k = 1; k <= stage; k++)
						{
							worldObject[i - 1].transform.FindChild((k + ((i - 1) * 10)).ToString()).GetComponent<UI2DSprite>().SetDimensions(116, 96);
							worldObject[i - 1].transform.FindChild((k + ((i - 1) * 10)).ToString()).GetComponent<Animator>().SetInteger("Motion", (int) StageMotion.ClearAfter_Normal);
						}
					}
				}
				else
				{
					worldObject[i - 1].transform.FindChild("Swf").GetComponent<WorldBase>().StopSWF();
					worldObject[i - 1].SetActive(false);
				}
			}
			else
			{
				if (worldsObject.transform.localPosition.y >= -(activeScale * 1.542f) - (activeScale * 1.85f) * (i - 1) + activeHalf)
				{
					if (worldsObject.transform.localPosition.y <= -(activeScale * 1.542f) - (activeScale * 1.85f) * (i - 3) - activeHalf + 200f)
					{
						worldObject[i - 1].transform.FindChild("Swf").GetComponent<WorldBase>().PlaySWF();
						worldObject[i - 1].SetActive(true);

						if (Singleton<TestGlobalData>.Instance.IsWorldClear[i.ToString()] || (Singleton<TestGlobalData>.Instance.MaxStageID / 10) + 1 == i)
						{
							int stage = Singleton<TestGlobalData>.Instance.MaxStageID - ((i - 1) * 10);
							if (stage >= 10)
							{
								stage = 9;
							}
							
							for (int k = 1; k <= stage; k++)
							{
								worldObject[i - 1].transform.FindChild((k + ((i - 1) * 10)).ToString()).GetComponent<UI2DSprite>().SetDimensions(116, 96);
								worldObject[i - 1].transform.FindChild((k + ((i - 1) * 10)).ToString()).GetComponent<Animator>().SetInteger("Motion", (int) StageMotion.ClearAfter_Normal);
							}
						}
						continue;
					}
				}
				
				// A middle world out of view stays active if it is the player's world during a
				// world clear, so the clear sequence keeps its objects.
				if (i != MaxWorldID || !isWorldClear)
				{
					worldObject[i - 1].transform.FindChild("Swf").GetComponent<WorldBase>().StopSWF();
					worldObject[i - 1].SetActive(false);
				}
			}
		}
	}
	
	private void ScrollViewSet()
	{
		UIPanel panel = worldsObject.GetComponent<UIPanel>();
		// With an advertisement shown, the clip region is centred 50 up and 100 shorter; with
		// WorldHeight 1110, that is 1010. Otherwise it is centred at 0 with the full WorldHeight.
		if(SingletonMonoBehaviour<AdvertisementManager>.Instance.isAdvertisement)
		{
			panel.baseClipRegion = new Vector4(panel.baseClipRegion.x, 50, panel.baseClipRegion.z, WorldHeight-100);
		}
		else
		{
			panel.baseClipRegion = new Vector4(0, 0, panel.baseClipRegion.z, WorldHeight);
		}
	}
	
	private void WorldScrollLimit()
	{
		// This local scrollMax is the base y of the last world. worldsObject is kept between that
		// base minus 350 and +100. With activeScale 1000 and 8 worlds, the lower bound is -(1542 +
		// 11100) - 350 = -12992. A clamp also zeroes x and clipOffset.
		float scrollMax = (activeScale * 1.542f) + ((activeScale * 1.85f) * (worldPrefab.Length - 2));
		if (worldsObject.transform.localPosition.y < -scrollMax - 350)
		{
			worldsObject.transform.localPosition = new Vector3(0f, -scrollMax - 350f, 0f);
			worldsObject.GetComponent<UIPanel>().clipOffset = Vector2.zero;
		}
		if (worldsObject.transform.localPosition.y > 100)
		{
			worldsObject.transform.localPosition = new Vector3(0, 100, 0);
			worldsObject.GetComponent<UIPanel>().clipOffset = Vector2.zero;
		}
	}
	
	private IEnumerator SetMapActive()
	{
		// activeHalf is set here. Each restart below sets it again and yields a frame first, so
		// restarting works as per-frame polling.
		activeHalf = gameObject.GetComponent<UIRoot>().activeHeight / 2;
		yield return null;
		while (true)
		{
			// The view is near the lowest loaded world. With activeScale 1000 and activeHalf 500,
			// minDispWorld 3 triggers at y >= -1542 - 1850 + 500 = -2892. Nothing is done at world
			// 1 or when the worlds below are already active.
			if (worldsObject.transform.localPosition.y >= -(activeScale * 1.542f) - (activeScale * 1.85f) * (minDispWorld - 2) + activeHalf)
			{
				if (minDispWorld == 1)
				{
					StartCoroutine(SetMapActive());
					yield break;
				}
				else if (minDispWorld == 2)
				{
					if (isMapActive[minDispWorld - 2])
					{
						StartCoroutine(SetMapActive());
						yield break;
					}
				}
				else if (isMapActive[minDispWorld - 2] && isMapActive[minDispWorld - 3])
				{
					StartCoroutine(SetMapActive());
					yield break;
				}
				
				worldsObject.GetComponent<UIScrollView>().enabled = false;
				
				// moveLimit keeps the old minDispWorld. Up to two worlds are loaded below, and the
				// top world is destroyed only while maxDispWorld is at least 4 and not below
				// moveLimit. The loading panel covers the view for the 0.6-second slide and the
				// load.
				int moveLimit = minDispWorld;
				
				loadingPrefab.transform.localPosition = new Vector3(0, -1000, -5);
				loadingPrefab.transform.FindChild("Loading").localPosition = new Vector3(0, 0.4f, 0);
				if(SingletonMonoBehaviour<AdvertisementManager>.Instance.isAdvertisement)
				{
					TweenPosition.Begin(loadingPrefab, 0.5f, new Vector3(0, -activeHalf*1.38f + 100, -5));
				}
				else
				{
					TweenPosition.Begin(loadingPrefab, 0.5f, new Vector3(0, -activeHalf*1.38f, -5));
				}
				EventDelegate LoadDelegate = new EventDelegate(this,"EndLoadDialogMove");
				loadingPrefab.GetComponent<TweenPosition>().onFinished.Clear();
				loadingPrefab.GetComponent<TweenPosition>().onFinished.Add(LoadDelegate);
				yield return new WaitForSeconds(0.6f);
				for (int i = 1; i <= 2; i++)
				{
					if (minDispWorld - 1 > 0)
					{
						Singleton<MapRepositories>.Instance.GetWorldData(Callback_GetWorldValue, minDispWorld - 1);
						isMapActive[minDispWorld - 1] = true;
						minDispWorld = minDispWorld - 1;
						yield return null;
					}
					if (maxDispWorld - 1 > 2 && maxDispWorld >= moveLimit && isMapActive[maxDispWorld - 1])
					{
						Destroy(worldObject[maxDispWorld - 1]);
						worldObject[maxDispWorld - 1] = null;
						isMapActive[maxDispWorld - 1] = false;
						maxDispWorld = maxDispWorld - 1;
						yield return null;
					}
				}

				TweenPosition.Begin(loadingPrefab, 0.5f, new Vector3(0, -1000, -5));
				LoadDelegate = new EventDelegate(this,"EndLoadDialogMove");
				loadingPrefab.GetComponent<TweenPosition>().onFinished.Clear();
				loadingPrefab.GetComponent<TweenPosition>().onFinished.Add(LoadDelegate);
				// Depths are reassigned for the new range, with the same rule Awake uses: lower
				// worlds are drawn above higher ones.
				for (int i = minDispWorld; i <= maxDispWorld; i++)
				{
					if (worldObject[i - 1].transform.FindChild("BeforeWorld") != null)
					{
						worldObject[i - 1].transform.FindChild("BeforeWorld").gameObject.GetComponent<UI2DSprite>().depth = maxDispWorld - i;
					}
					if (worldObject[i - 1].transform.FindChild("AfterWorld") != null)
					{
						worldObject[i - 1].transform.FindChild("AfterWorld").gameObject.GetComponent<UI2DSprite>().depth = maxDispWorld - i;
					}
					if(i == 5)
					{
						if(worldObject[i-1].transform.FindChild("BeforeSea") != null)
						{
							worldObject[i-1].transform.FindChild("BeforeSea").gameObject.GetComponent<UI2DSprite>().depth = maxDispWorld - i +1;
							worldObject[i-1].transform.FindChild("BeforeSea/BeforeWave").gameObject.GetComponent<UI2DSprite>().depth = maxDispWorld - i + 2;
						}
						if(worldObject[i-1].transform.FindChild("AfterSea") != null)
						{
							worldObject[i-1].transform.FindChild("AfterSea").gameObject.GetComponent<UI2DSprite>().depth = maxDispWorld - i +1;
							worldObject[i-1].transform.FindChild("AfterSea/AfterWave").gameObject.GetComponent<UI2DSprite>().depth = maxDispWorld - i + 2;
						}
					}
				}
			}
			// The view is near the highest loaded world. With maxDispWorld 4, that is y <= -1542 -
			// 3700 - 500 + 200 = -5542. Up to two worlds are loaded above, and the bottom world is
			// destroyed while it is active, with the same guards mirrored.
			if (worldsObject.transform.localPosition.y <= -(activeScale * 1.542f) - (activeScale * 1.85f) * (maxDispWorld - 2) - activeHalf + 200f)
			{
				if (maxDispWorld == worldObject.Length)
				{
					StartCoroutine(SetMapActive());
					yield break;
				}
				else if (maxDispWorld == worldObject.Length - 1)
				{
					if (isMapActive[maxDispWorld])
					{
						StartCoroutine(SetMapActive());
						yield break;
					}
				}
				else if (isMapActive[maxDispWorld] && isMapActive[maxDispWorld + 1])
				{
					StartCoroutine(SetMapActive());
					yield break;
				}
				
				worldsObject.GetComponent<UIScrollView>().enabled = false;
				
				int moveLimit = maxDispWorld;
				loadingPrefab.transform.FindChild("Loading").localPosition = new Vector3(0, -0.4f, 0);
				loadingPrefab.transform.localPosition = new Vector3(0, 1000, -5);
				TweenPosition.Begin(loadingPrefab, 0.5f, new Vector3(0, activeHalf*1.38f, -5));
				
				EventDelegate LoadDelegate = new EventDelegate(this,"EndLoadDialogMove");
				loadingPrefab.GetComponent<TweenPosition>().onFinished.Clear();
				loadingPrefab.GetComponent<TweenPosition>().onFinished.Add(LoadDelegate);
				yield return new WaitForSeconds(0.6f);
				for (int i = 1; i <= 2; i++)
				{
					if (maxDispWorld + 1 <= worldPrefab.Length)
					{
						Singleton<MapRepositories>.Instance.GetWorldData(Callback_GetWorldValue, maxDispWorld + 1);
						isMapActive[maxDispWorld] = true;
						maxDispWorld = maxDispWorld + 1;
						yield return null;
					}
					if (minDispWorld + 1 <= worldPrefab.Length - 2 && minDispWorld + 1 <= moveLimit && isMapActive[minDispWorld - 1])
					{
						Destroy(worldObject[minDispWorld - 1]);
						worldObject[minDispWorld - 1] = null;
						isMapActive[minDispWorld - 1] = false;
						minDispWorld = minDispWorld + 1;
						yield return null;
					}
				}
				
				TweenPosition.Begin(loadingPrefab, 0.5f, new Vector3(0, 1000, -5));
				LoadDelegate = new EventDelegate(this,"EndLoadDialogMove");
				loadingPrefab.GetComponent<TweenPosition>().onFinished.Clear();
				loadingPrefab.GetComponent<TweenPosition>().onFinished.Add(LoadDelegate);
				for (int i = minDispWorld; i <= maxDispWorld; i++)
				{
					if (worldObject[i - 1].transform.FindChild("BeforeWorld") != null)
					{
						worldObject[i - 1].transform.FindChild("BeforeWorld").gameObject.GetComponent<UI2DSprite>().depth = maxDispWorld - i;
					}
					if (worldObject[i - 1].transform.FindChild("AfterWorld") != null)
					{
						worldObject[i - 1].transform.FindChild("AfterWorld").gameObject.GetComponent<UI2DSprite>().depth = maxDispWorld - i;
					}
					if(i == 5)
					{
						if(worldObject[i-1].transform.FindChild("BeforeSea") != null)
						{
							worldObject[i-1].transform.FindChild("BeforeSea").gameObject.GetComponent<UI2DSprite>().depth = maxDispWorld - i + 1;
							worldObject[i-1].transform.FindChild("BeforeSea/BeforeWave").gameObject.GetComponent<UI2DSprite>().depth = maxDispWorld - i + 2;
						}
						if(worldObject[i-1].transform.FindChild("AfterSea") != null)
						{
							worldObject[i-1].transform.FindChild("AfterSea").gameObject.GetComponent<UI2DSprite>().depth = maxDispWorld - i +1;
							worldObject[i-1].transform.FindChild("AfterSea/AfterWave").gameObject.GetComponent<UI2DSprite>().depth = maxDispWorld - i + 2;
						}
					}
				}
			}
			yield return null;
		}
	}
	
	private void EndLoadDialogMove()
	{
		// Called by name when the loading panel's tween finishes. Scrolling comes back only when
		// the panel has slid back out to ±1000, not when it arrives on screen.
		if (loadingPrefab.transform.localPosition.y == 1000 || loadingPrefab.transform.localPosition.y == -1000)
		{
			worldsObject.GetComponent<UIScrollView>().enabled = true;
		}
	}
	
	private void SetYearDialog()
	{
		float dragDelta = 0f;
		float scrollPos = 0f;
		if(yearDialog.activeSelf && yearDialog.GetComponent<TweenPosition>().enabled)
		{
			return;
		}
		// dragDelta is the pointer's y change since the previous frame, and is 0 without a press.
		// Negative means the pointer moved down.
		if(Input.GetMouseButtonDown(0))
		{
			lastMouseY = Input.mousePosition.y;
			scrollPos = worldsObject.transform.localPosition.y;
		}
		if(Input.GetMouseButton(0))
		{
			dragDelta = Input.mousePosition.y - lastMouseY;
			lastMouseY = Input.mousePosition.y;
		}
		
		// Among loaded worlds, the last one divisible by 4 is nextTarget and the last one leaving
		// remainder 3 is prevTarget. They default to 4 and 3, and being fields, they keep old
		// values between frames.
		for(int i = minDispWorld; i <= maxDispWorld; i++)
		{
			if(i%4 == 0)
			{
				nextTarget = i;
			}
			if(i%4 == 3)
			{
				prevTarget = i;
			}
		}
		if(nextTarget == -1)
		{
			nextTarget = 4;
		}
		if(prevTarget == -1)
		{
			prevTarget = 3;
			nowTarget = prevTarget;
		}

		// Outside a world clear, the drag direction chooses which target the dialog refers to:
		// down chooses next, up chooses prev.
		if (dragDelta < 0 && !isWorldClear)
		{
			nowTarget = nextTarget;
		}
		else if (dragDelta > 0 && !isWorldClear)
		{
			nowTarget = prevTarget;
		}
		
		if(nowTarget == -1)
		{
			nowTarget = nextTarget;
		}
		
		// If the view is already inside a target's band on the first frame, the season is recorded
		// without showing the dialog. OnYearDialog shows a dialog only when the season differs
		// from dispYearDialog.
		if(dispYearDialog == -1)
		{
			if(worldsObject.transform.localPosition.y <= -(activeScale * 1.542f) - (activeScale * 1.85f) * (nowTarget-3) - activeHalf * 1.3f - 200f)
			{
				if(worldsObject.transform.localPosition.y >= -(activeScale * 1.542f)- (activeScale * 1.85f) * (nowTarget-3) - activeHalf * 1.3f - 2000f)
				{
					nowTarget = nextTarget;
					dispYearDialog = nextTarget / 4;
				}
				else
				{
					if(worldsObject.transform.localPosition.y >= -(activeScale * 1.542f) - (activeScale * 1.85f) * (nowTarget-1) + activeHalf * 0.7f + 800f)
					{
						if (worldsObject.transform.localPosition.y <= -(activeScale * 1.542f) - (activeScale * 1.85f) * (nowTarget-1) + activeHalf * 0.7f + 2000f)
						{
							nowTarget = prevTarget;
							dispYearDialog = prevTarget / 4;
						}
					}
				}
			}
			else
			{
				if(worldsObject.transform.localPosition.y >= -(activeScale * 1.542f) - (activeScale * 1.85f) * (nowTarget-1) + activeHalf * 0.7f + 800f)
				{
					if (worldsObject.transform.localPosition.y <= -(activeScale * 1.542f) - (activeScale * 1.85f) * (nowTarget-1) + activeHalf * 0.7f + 2000f)
					{
						nowTarget = prevTarget;
						dispYearDialog = prevTarget / 4;
					}
				}
			}
		}
		
		Debug.Log("nextTarget" + nextTarget);
		Debug.Log("prevTarget" + prevTarget);
		Debug.Log("nowTarget" + nowTarget);
		Debug.Log("dispYearDialog" + dispYearDialog);
		OnYearDialog(nowTarget,dragDelta);
	}
	
	private void OnYearDialog(int nextid, float dragDelta)
	{
		// Season index is world number divided by 4: world 4 gives 1, world 7 gives 1 and world 8
		// gives 2.
		SeasonID = nextid / 4;
		Debug.Log("SeasonID" + SeasonID);
		if(dispYearDialog != SeasonID)
		{
			// Scrolling up into the band below the target world shows the dialog. With activeScale
			// 1000, activeHalf 500 and target 4, the band is y from -6042 to -4242. It needs a
			// downward drag or a pending clear, a hidden dialog, and no running tween.
			if(worldsObject.transform.localPosition.y <= -(activeScale * 1.542f) - (activeScale * 1.85f) * (nextid-3) - activeHalf * 1.3f - 200f)
			{
				if(worldsObject.transform.localPosition.y >= -(activeScale * 1.542f) - (activeScale * 1.85f) * (nextid-3) - activeHalf * 1.3f - 2000f)
				{
					if(!yearDialog.activeSelf)
					{
						if(isWorldClear || dragDelta < 0)
						{
							if(!yearDialog.GetComponent<TweenPosition>().enabled)
							{
								dispYearDialog = SeasonID;
								yearDialog.transform.localPosition = new Vector3(0f, -1100f, 0f);
								yearDialog.GetComponent<UI2DSprite>().sprite2D = Singleton<YearDialogSingleton>.Instance.GetYearDialog(SeasonID);
								yearDialog.SetActive(true);
								TweenPosition.Begin(yearDialog, 0.5f, new Vector3(0f,0f,0f));
								yearDialog.GetComponent<TweenPosition>().onFinished.Clear();
								EventDelegate StopDelegate = new EventDelegate(this,"StopYearDialog");
								yearDialog.GetComponent<TweenPosition>().onFinished.Add(StopDelegate);
								return;
							}
						}
					}
				}
			}
			// Scrolling down into the band above the target world shows the dialog. With target 3,
			// activeScale 1000 and activeHalf 500, the band is y from -4092 to -2892, and an
			// upward drag is needed.
			if(worldsObject.transform.localPosition.y >= -(activeScale * 1.542f) - (activeScale * 1.85f) * (nextid-1) + activeHalf * 0.7f + 800f)
			{
				if (worldsObject.transform.localPosition.y <= -(activeScale * 1.542f) - (activeScale * 1.85f) * (nextid-1) + activeHalf * 0.7f + 2000f)
				{
					if(!yearDialog.activeSelf)
					{
						if(isWorldClear || dragDelta > 0)
						{
							if(!yearDialog.GetComponent<TweenPosition>().enabled)
							{
								dispYearDialog = SeasonID;
								yearDialog.transform.localPosition = new Vector3(0f, -1100f, 0f);
								yearDialog.GetComponent<UI2DSprite>().sprite2D = Singleton<YearDialogSingleton>.Instance.GetYearDialog(SeasonID);
								yearDialog.SetActive(true);
								TweenPosition.Begin(yearDialog, 0.5f, new Vector3(0f,0f,0f));
								yearDialog.GetComponent<TweenPosition>().onFinished.Clear();
								EventDelegate StopDelegate = new EventDelegate(this,"StopYearDialog");
								yearDialog.GetComponent<TweenPosition>().onFinished.Add(StopDelegate);
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Shows the dialog for the prev target when the view is in a band 800 to 3000 above that
	/// world's base during an upward drag. It applies only if that season is not already recorded.
	/// </summary>
	private void SetPrevYearDialog(int previd, float dragDelta)
	{
		SeasonID = previd / 4;
		if(dispYearDialog != SeasonID)
		{
			if(worldsObject.transform.localPosition.y >= -(activeScale * 1.542f) - (activeScale * 1.85f) * (previd-1) + activeHalf * 0.7f + 800f)
			{
				if (worldsObject.transform.localPosition.y <= -(activeScale * 1.542f) - (activeScale * 1.85f) * (previd-1) + activeHalf * 0.7f + 3000f)
				{
					if(!yearDialog.activeSelf && dragDelta > 0)
					{
						if(!yearDialog.GetComponent<TweenPosition>().enabled)
						{
							dispYearDialog = SeasonID;
							yearDialog.transform.localPosition = new Vector3(0f, -1100f, 0f);
							yearDialog.GetComponent<UI2DSprite>().sprite2D = Singleton<YearDialogSingleton>.Instance.GetYearDialog(SeasonID);
							yearDialog.SetActive(true);
							TweenPosition.Begin(yearDialog, 0.5f, new Vector3(0f,0f,0f));
							yearDialog.GetComponent<TweenPosition>().onFinished.Clear();
							EventDelegate StopDelegate = new EventDelegate(this,"StopYearDialog");
							yearDialog.GetComponent<TweenPosition>().onFinished.Add(StopDelegate);
						}
					}
				}
			}
		}
	}
	
	private void OutYearDialog()
	{
		int nextTarget = -1;
		int prevTarget = -1;
		for(int i = minDispWorld; i <= maxDispWorld; i++)
		{
			if(i%4 == 0)
			{
				nextTarget = i;
			}
			if(i%4 == 3)
			{
				prevTarget = i;
			}
		}
		
		// The timer counts only while the dialog is fully shown. The dialog slides out after 1
		// second, or at a tap once 0.2 seconds have passed.
		if(isActiveYearDialog)
		{
			YearDialogTimer += Time.deltaTime;
		}
		if(YearDialogTimer >= 1f || (Input.GetMouseButtonDown(0) && !yearDialog.GetComponent<TweenPosition>().enabled && YearDialogTimer >= 0.2f))
		{
			if(isActiveYearDialog)
			{
				StopCoroutine(isActiveYearDialogWait());
				yearDialog.transform.localPosition = new Vector3(0f, 0f, 0f);
				TweenPosition.Begin(yearDialog, 0.5f, new Vector3(0f,1100f,0f));
				yearDialog.GetComponent<TweenPosition>().onFinished.Clear();
				EventDelegate EndDelegate = new EventDelegate(this,"EndYearDialog");
				yearDialog.GetComponent<TweenPosition>().onFinished.Add(EndDelegate);
				isActiveYearDialog = false;
				YearDialogTimer = 0f;
			}
		}
	}
	
	/// <summary>
	/// Shows the dialog when the view crosses a target's threshold during a press, comparing the
	/// press-start y with the current y. It slides the dialog out near the next world's start or at
	/// a tap.
	/// </summary>
	private void SetYearDialogPrev()
	{
		int nextTarget = -1;
		int prevTarget = -1;
		float dragDelta = 0f;
		float scrollPos = 0f;
		if(yearDialog.activeSelf && yearDialog.GetComponent<TweenPosition>().enabled)
		{
			return;
		}
		if(Input.GetMouseButtonDown(0))
		{
			lastMouseY = Input.mousePosition.y;
			scrollPos = worldsObject.transform.localPosition.y;
		}
		if(Input.GetMouseButton(0))
		{
			dragDelta = Input.mousePosition.y - lastMouseY;
			lastMouseY = Input.mousePosition.y;
		}
		for(int i = minDispWorld; i <= maxDispWorld; i++)
		{
			if(i%4 == 0)
			{
				nextTarget = i;
			}
			if(i%4 == 3)
			{
				prevTarget = i;
			}
		}
		
		if(nextTarget != -1)
		{
			if(worldsObject.transform.localPosition.y <= -(activeScale * 1.542f) - (activeScale * 1.85f) * (nextTarget-3) - activeHalf * 1.3f && scrollPos >= -(activeScale * 1.542f) - (activeScale * 1.85f) * (nextTarget-3) - activeHalf * 1.3f
			   && !yearDialog.activeSelf && dispYearDialog != nextTarget && dragDelta < 0 && !yearDialog.GetComponent<TweenPosition>().enabled)
			{
				yearDialog.transform.localPosition = new Vector3(0f, -1100f, 0f);
				yearDialog.GetComponent<UI2DSprite>().sprite2D = Singleton<YearDialogSingleton>.Instance.GetYearDialog(nextTarget/4);
				yearDialog.SetActive(true);
				TweenPosition.Begin(yearDialog, 0.8f, new Vector3(0f,0f,0f));
				yearDialog.GetComponent<TweenPosition>().onFinished.Clear();
				EventDelegate StopDelegate = new EventDelegate(this,"StopYearDialog");
				yearDialog.GetComponent<TweenPosition>().onFinished.Add(StopDelegate);
				dispYearDialog = nextTarget;
			}
			else
			{
				if(worldsObject.transform.localPosition.y <= -(activeScale * 1.542f) - (activeScale * 1.85f) * (nextTarget-2) + activeHalf * 0.7f + 200f
				   && worldsObject.transform.localPosition.y >= -(activeScale * 1.542f) - (activeScale * 1.85f) * (nextTarget-2) + activeHalf * 0.7f - 200f
				   && isActiveYearDialog && !yearDialog.GetComponent<TweenPosition>().enabled)
				{
					yearDialog.transform.localPosition = new Vector3(0f, 0f, 0f);
					TweenPosition.Begin(yearDialog, 0.8f, new Vector3(0f,1100f,0f));
					yearDialog.GetComponent<TweenPosition>().onFinished.Clear();
					EventDelegate EndDelegate = new EventDelegate(this,"EndYearDialog");
					yearDialog.GetComponent<TweenPosition>().onFinished.Add(EndDelegate);
					isActiveYearDialog = false;
				}
				else if(isActiveYearDialog && Input.GetMouseButtonDown(0) && !yearDialog.GetComponent<TweenPosition>().enabled)
				{
					TweenPosition.Begin(yearDialog, 0.8f, new Vector3(0f,1100f,0f));
					yearDialog.GetComponent<TweenPosition>().onFinished.Clear();
					EventDelegate EndDelegate = new EventDelegate(this,"EndYearDialog");
					yearDialog.GetComponent<TweenPosition>().onFinished.Add(EndDelegate);
					isActiveYearDialog = false;
				}
			}
		}
		
		
		if(prevTarget != -1)
		{
			if(scrollPos <= -(activeScale * 1.542f) - (activeScale * 1.85f) * (prevTarget-1) + activeHalf * 1.3f
			   && worldsObject.transform.localPosition.y >= -(activeScale * 1.542f) - (activeScale * 1.85f) * (prevTarget-1) + activeHalf * 1.3f
			   && !yearDialog.activeSelf && dispYearDialog != prevTarget && dragDelta > 0 && !yearDialog.GetComponent<TweenPosition>().enabled)
			{
				yearDialog.transform.localPosition = new Vector3(0f, -1100f, 0f);
				yearDialog.GetComponent<UI2DSprite>().sprite2D = Singleton<YearDialogSingleton>.Instance.GetYearDialog(prevTarget/4);
				yearDialog.SetActive(true);
				TweenPosition.Begin(yearDialog, 0.5f, new Vector3(0f,0f,0f));
				yearDialog.GetComponent<TweenPosition>().onFinished.Clear();
				EventDelegate StopDelegate = new EventDelegate(this,"StopYearDialog");
				yearDialog.GetComponent<TweenPosition>().onFinished.Add(StopDelegate);
				dispYearDialog = prevTarget;
			}
			else if (worldsObject.transform.localPosition.y <= -(activeScale * 1.542f) - (activeScale * 1.85f) * (prevTarget-2) - activeHalf * 0.7f + 200f
			         && worldsObject.transform.localPosition.y >= -(activeScale * 1.542f) - (activeScale * 1.85f) * (prevTarget-2) - activeHalf * 0.7f - 200f
			         && isActiveYearDialog && !yearDialog.GetComponent<TweenPosition>().enabled)
			{
				yearDialog.transform.localPosition = new Vector3(0f, 0f, 0f);
				TweenPosition.Begin(yearDialog, 0.8f, new Vector3(0f,1100f,0f));
				yearDialog.GetComponent<TweenPosition>().onFinished.Clear();
				EventDelegate EndDelegate = new EventDelegate(this,"EndYearDialog");
				yearDialog.GetComponent<TweenPosition>().onFinished.Add(EndDelegate);
				isActiveYearDialog = false;
			}
			else if(isActiveYearDialog && Input.GetMouseButtonDown(0) && !yearDialog.GetComponent<TweenPosition>().enabled)
			{
				TweenPosition.Begin(yearDialog, 0.8f, new Vector3(0f,1100f,0f));
				yearDialog.GetComponent<TweenPosition>().onFinished.Clear();
				EventDelegate EndDelegate = new EventDelegate(this,"EndYearDialog");
				yearDialog.GetComponent<TweenPosition>().onFinished.Add(EndDelegate);
				isActiveYearDialog = false;
			}
		}
	}
	
	/// <summary>
	/// Tween callback that starts the OutYearDialog timer.
	/// </summary>
	private void StopYearDialog()
	{
		isActiveYearDialog = true;
	}
	
	private IEnumerator isActiveYearDialogWait()
	{
		// Marks the dialog active after a 1-second wait, the same state StopYearDialog sets.
		yield return new WaitForSeconds(1.0f);
		isActiveYearDialog = true;
	}
	
	private void EndYearDialog()
	{
		yearDialog.SetActive(false);
	}
	
	#endregion Unity Messages.
	
	/// <summary>
	/// ヘッダーボタンの登録
	/// </summary>
	private void HeaderSet()
	{
		GameObject header = GameObject.Find("Header"); // Header 取得
		
		SingletonMonoBehaviour<HeaderFooterManager>.Instance.ShowHeaderFooter();
	}
	
	/// <summary>
	/// ステージがクリックされた時にステージ選択ダイアログを開く
	/// </summary>
	/// <param name="obj">クリックされたステージ</param>
	private void StageClick(GameObject obj)
	{
		// A tap does nothing while the world clear plays, during the GO_YURUSHITO_END tutorial,
		// during a walk or a pending walk, or while the year dialog is shown.
		if (SeasonRelease)
		{
			return;
		}
		if (TutorialController.mymode == TutorialController.Tutorialmode.GO_YURUSHITO_END)
		{
			return;
		}
		if (isWorldClear || isMove || (!isMove && Singleton<TestGlobalData>.Instance.NextStageFlag == 1 || yearDialog.activeSelf))
		{
			return;
		}
		if (Singleton<TestGlobalData>.Instance.NextStageFlag == 1)
		{
			return;
		}
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNRELEASE);
		SingletonMonoBehaviour<TutorialController>.Instance.StageSelectDialogDelete();
		stageSelectDialogObject.SetActive(true);
		// The current scroll offset is saved before the dialog opens. The world number comes from
		// the parent name "WorldN" and the stage number from the clicked object's name.
		scrollPos = worldsObject.GetComponent<UIPanel>().clipOffset.y;
		int worldID = Convert.ToInt32(obj.transform.parent.name.Replace("World", string.Empty));
		stageSelectDialogObject.GetComponent<StageSelect>().PrepareDialog(int.Parse(obj.name), worldID);
	}
	
	public void Post()
	{
		postDialogObject.GetComponent<Post>().ShowDialog();
	}


	/// <summary>
	/// Get World's ID now displaying.
	/// </summary>
	/// <returns>World's ID now displaying</returns>
	public int GetWorldID()
	{
		return WorldID;
	}

	/// <summary>
	/// Get Max World's ID that has been cleared.
	/// </summary>
	/// <returns>Max World's ID that has been cleared</returns>
	public int GetMaxWorldID()
	{
		return MaxWorldID;
	}
	
	public void WorldClear_Effect()
	{
		// Scales up the halo and draws it above everything. Then it plays "Release" on the cleared
		// world's ClearEffect, which step 1 of WorldClear waits on.
		Animator halo = GameObject.Find(Singleton<TestGlobalData>.Instance.MaxStageID.ToString() + "/HaloSWF").GetComponent<Animator>();
		halo.enabled = true;
		halo.SetTrigger("ScaleUp");
		halo.gameObject.renderer.material.renderQueue = 10000;
		
		if (Singleton<TestGlobalData>.Instance.MaxStageID == (worldObject.Length * 10))
		{
			GameObject.Find("World"+worldObject.Length+"/"+(worldObject.Length*10)+"/ClearEffect").GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Release");
		}
		else
		{
			GameObject.Find("World"+(WorldID-1)+"/"+((WorldID-1)*10)+"/ClearEffect").GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Release");
		}
	}
	
	/// <summary>
	/// Jumps straight to a fixed set of loaded worlds: case 1 loads 1–3, case 2 loads 5–8, and
	/// cases 3 and 4 load 3–5. Cases 1 and 4 slide the loading panel up from below, cases 2 and 3
	/// down from above. Each ends with minDispWorld and maxDispWorld set to the new range.
	/// </summary>
	public IEnumerator SetMapActiveCase(int loadCase)
	{
		EventDelegate LoadDelegate = null;
		yield return null;
		while (true)
		{
			switch (loadCase)
			{
				case 1:
					if (isMapActive[0] && isMapActive[1] && isMapActive[2])
					{
						yield break;
					}
					
					worldsObject.GetComponent<UIScrollView>().enabled = false;
					
					loadingPrefab.transform.localPosition = new Vector3(0, -1000, -5);
					loadingPrefab.transform.FindChild("Loading").localPosition = new Vector3(0, 0.4f, 0);
					if(SingletonMonoBehaviour<AdvertisementManager>.Instance.isAdvertisement)
					{
						TweenPosition.Begin(loadingPrefab, 0.5f, new Vector3(0, -activeHalf*1.38f + 100, -5));
					}
					else
					{
						TweenPosition.Begin(loadingPrefab, 0.5f, new Vector3(0, -activeHalf*1.38f, -5));
					}
					LoadDelegate = new EventDelegate(this,"EndLoadDialogMove");
					loadingPrefab.GetComponent<TweenPosition>().onFinished.Clear();
					loadingPrefab.GetComponent<TweenPosition>().onFinished.Add(LoadDelegate);
					yield return new WaitForSeconds(0.6f);
					for (int i = 1; i <= 3; i++)
					{
						if (isMapActive[i - 1])
						{
							continue;
						}
						Singleton<MapRepositories>.Instance.GetWorldData(Callback_GetWorldValue, i);
						isMapActive[i - 1] = true;
						yield return null;
					}

					for (int i = 1; i <= 3; i++)
					{
						if (worldObject[i - 1].transform.FindChild("BeforeWorld") != null)
						{
							worldObject[i - 1].transform.FindChild("BeforeWorld").gameObject.GetComponent<UI2DSprite>().depth = 3-i;
						}
						if (worldObject[i - 1].transform.FindChild("AfterWorld") != null)
						{
							worldObject[i - 1].transform.FindChild("AfterWorld").gameObject.GetComponent<UI2DSprite>().depth = 3-i;
						}
					}
					for (int i = 4; i <= 8; i++)
					{
						if (!isMapActive[i - 1])
						{
							continue;
						}
						// Before a world is destroyed, its boss is removed and its boss halo is
						// moved under worldsObject, so the halo outlives the world.
						if(worldObject[i-1].transform.FindChild((i * 10)+"/Halo") != null)
						{
							Destroy(worldObject[i-1].transform.FindChild((i*10)+"/Boss").gameObject);
							worldObject[i-1].transform.FindChild((i*10)+"/Halo").parent = worldsObject.transform;
						}
						Destroy(worldObject[i - 1]);
						worldObject[i - 1] = null;
						isMapActive[i - 1] = false;
						yield return null;
					}
					minDispWorld = 1;
					maxDispWorld = 3;
					TweenPosition.Begin(loadingPrefab, 0.5f, new Vector3(0, -1000, -5));
					yield break;
				
				case 2:
					if (isMapActive[4] && isMapActive[5] && isMapActive[6] && isMapActive[7])
					{
						yield break;
					}
					
					worldsObject.GetComponent<UIScrollView>().enabled = false;

					loadingPrefab.transform.FindChild("Loading").localPosition = new Vector3(0, -0.4f, 0);
					loadingPrefab.transform.localPosition = new Vector3(0, 1000, -5);
					TweenPosition.Begin(loadingPrefab, 0.5f, new Vector3(0, activeHalf*1.38f, -5));

					LoadDelegate = new EventDelegate(this,"EndLoadDialogMove");
					loadingPrefab.GetComponent<TweenPosition>().onFinished.Clear();
					loadingPrefab.GetComponent<TweenPosition>().onFinished.Add(LoadDelegate);
					yield return new WaitForSeconds(0.6f);
					for (int i = 5; i <= 8; i++)
					{
						if (isMapActive[i - 1])
						{
							continue;
						}
						Singleton<MapRepositories>.Instance.GetWorldData(Callback_GetWorldValue, i);
						isMapActive[i - 1] = true;
						yield return null;
					}

					for (int i = 5; i <= 8; i++)
					{
						if (worldObject[i - 1].transform.FindChild("BeforeWorld") != null)
						{
							worldObject[i - 1].transform.FindChild("BeforeWorld").gameObject.GetComponent<UI2DSprite>().depth = maxDispWorld-i;
						}
						if (worldObject[i - 1].transform.FindChild("AfterWorld") != null)
						{
							worldObject[i - 1].transform.FindChild("AfterWorld").gameObject.GetComponent<UI2DSprite>().depth = maxDispWorld-i;
						}
						if(i==5)
						{
							if(worldObject[i - 1].transform.FindChild("BeforeSea") != null)
							{
								worldObject[i - 1].transform.FindChild("BeforeSea").gameObject.GetComponent<UI2DSprite>().depth = maxDispWorld-i + 1;
								worldObject[i - 1].transform.FindChild("BeforeSea/BeforeWave").gameObject.GetComponent<UI2DSprite>().depth = maxDispWorld-i + 2;
							}
							if(worldObject[i - 1].transform.FindChild("AfterSea") != null)
							{
								worldObject[i - 1].transform.FindChild("AfterSea").gameObject.GetComponent<UI2DSprite>().depth = maxDispWorld-i + 1;
								worldObject[i - 1].transform.FindChild("AfterSea/AfterWave").gameObject.GetComponent<UI2DSprite>().depth = maxDispWorld-i + 2;
							}
						}
					}
					for (int i = 1; i <= 4; i++)
					{
						if (!isMapActive[i - 1])
						{
							continue;
						}
						if(worldObject[i-1].transform.FindChild((i*10)+"/Halo") != null)
						{
							Destroy(worldObject[i-1].transform.FindChild((i*10)+"/Boss").gameObject);
							worldObject[i-1].transform.FindChild((i*10)+"/Halo").parent = worldsObject.transform;
						}
						Destroy(worldObject[i - 1]);
						worldObject[i - 1] = null;
						isMapActive[i - 1] = false;
						yield return null;
					}
					minDispWorld = 5;
					maxDispWorld = 8;
					TweenPosition.Begin(loadingPrefab, 0.5f, new Vector3(0, 1000, -5));
					yield break;

				case 3:
					if (isMapActive[2] && isMapActive[3] && isMapActive[4])
					{
						yield break;
					}
					
					worldsObject.GetComponent<UIScrollView>().enabled = false;

					loadingPrefab.transform.FindChild("Loading").localPosition = new Vector3(0, -0.4f, 0);
					loadingPrefab.transform.localPosition = new Vector3(0, 1000, -5);
					TweenPosition.Begin(loadingPrefab, 0.5f, new Vector3(0, activeHalf*1.38f, -5));

					LoadDelegate = new EventDelegate(this,"EndLoadDialogMove");
					loadingPrefab.GetComponent<TweenPosition>().onFinished.Clear();
					loadingPrefab.GetComponent<TweenPosition>().onFinished.Add(LoadDelegate);
					yield return new WaitForSeconds(0.6f);
					for (int i = 3; i <= 5; i++)
					{
						if (isMapActive[i - 1])
						{
							continue;
						}
						Singleton<MapRepositories>.Instance.GetWorldData(Callback_GetWorldValue, i);
						isMapActive[i - 1] = true;
						yield return null;
					}

					for (int i = 3; i <= 5; i++)
					{
						if (worldObject[i - 1].transform.FindChild("BeforeWorld") != null)
						{
							worldObject[i - 1].transform.FindChild("BeforeWorld").gameObject.GetComponent<UI2DSprite>().depth = maxDispWorld-i;
						}
						if (worldObject[i - 1].transform.FindChild("AfterWorld") != null)
						{
							worldObject[i - 1].transform.FindChild("AfterWorld").gameObject.GetComponent<UI2DSprite>().depth = maxDispWorld-i;
						}
						if(i==5)
						{
							if(worldObject[i - 1].transform.FindChild("BeforeSea") != null)
							{
								worldObject[i - 1].transform.FindChild("BeforeSea").gameObject.GetComponent<UI2DSprite>().depth = maxDispWorld-i + 1;
								worldObject[i - 1].transform.FindChild("BeforeSea/BeforeWave").gameObject.GetComponent<UI2DSprite>().depth = maxDispWorld-i + 2;
							}
							if(worldObject[i - 1].transform.FindChild("AfterSea") != null)
							{
								worldObject[i - 1].transform.FindChild("AfterSea").gameObject.GetComponent<UI2DSprite>().depth = maxDispWorld-i + 1;
								worldObject[i - 1].transform.FindChild("AfterSea/AfterWave").gameObject.GetComponent<UI2DSprite>().depth = maxDispWorld-i + 2;
							}
						}
					}
					for (int i = 1; i <= 2; i++)
					{
						if (!isMapActive[i - 1])
						{
							continue;
						}
						if(worldObject[i-1].transform.FindChild((i*10)+"/Halo") != null)
						{
							Destroy(worldObject[i-1].transform.FindChild((i*10)+"/Boss").gameObject);
							worldObject[i-1].transform.FindChild((i*10)+"/Halo").parent = worldsObject.transform;
						}
						Destroy(worldObject[i - 1]);
						worldObject[i - 1] = null;
						isMapActive[i - 1] = false;
						yield return null;
					}
					for (int i = 6; i <= 8; i++)
					{
						if (!isMapActive[i - 1])
						{
							continue;
						}
						if(worldObject[i-1].transform.FindChild((i*10)+"/Halo") != null)
						{
							Destroy(worldObject[i-1].transform.FindChild((i*10)+"/Boss").gameObject);
							worldObject[i-1].transform.FindChild((i*10)+"/Halo").parent = worldsObject.transform;
						}
						Destroy(worldObject[i - 1]);
						worldObject[i - 1] = null;
						isMapActive[i - 1] = false;
						yield return null;
					}
					minDispWorld = 3;
					maxDispWorld = 5;
					TweenPosition.Begin(loadingPrefab, 0.5f, new Vector3(0, 1000, -5));
					yield break;

				case 4:
					if (isMapActive[2] && isMapActive[3] && isMapActive[4])
					{
						yield break;
					}
					
					worldsObject.GetComponent<UIScrollView>().enabled = false;
					
					loadingPrefab.transform.localPosition = new Vector3(0, -1000, -5);
					loadingPrefab.transform.FindChild("Loading").localPosition = new Vector3(0, 0.4f, 0);
					if(SingletonMonoBehaviour<AdvertisementManager>.Instance.isAdvertisement)
					{
						TweenPosition.Begin(loadingPrefab, 0.5f, new Vector3(0, -activeHalf*1.38f + 100, -5));
					}
					else
					{
						TweenPosition.Begin(loadingPrefab, 0.5f, new Vector3(0, -activeHalf*1.38f, -5));
					}
					LoadDelegate = new EventDelegate(this,"EndLoadDialogMove");
					loadingPrefab.GetComponent<TweenPosition>().onFinished.Clear();
					loadingPrefab.GetComponent<TweenPosition>().onFinished.Add(LoadDelegate);
					yield return new WaitForSeconds(0.6f);
					for (int i = 3; i <= 5; i++)
					{
						if (isMapActive[i - 1])
						{
							continue;
						}
						Singleton<MapRepositories>.Instance.GetWorldData(Callback_GetWorldValue, i);
						isMapActive[i - 1] = true;
						yield return null;
					}

					for (int i = 3; i <= 5; i++)
					{
						if (worldObject[i - 1].transform.FindChild("BeforeWorld") != null)
						{
							worldObject[i - 1].transform.FindChild("BeforeWorld").gameObject.GetComponent<UI2DSprite>().depth = maxDispWorld-i;
						}
						if (worldObject[i - 1].transform.FindChild("AfterWorld") != null)
						{
							worldObject[i - 1].transform.FindChild("AfterWorld").gameObject.GetComponent<UI2DSprite>().depth = maxDispWorld-i;
						}
						if(i==5)
						{
							if(worldObject[i - 1].transform.FindChild("BeforeSea") != null)
							{
								worldObject[i - 1].transform.FindChild("BeforeSea").gameObject.GetComponent<UI2DSprite>().depth = maxDispWorld-i + 1;
								worldObject[i - 1].transform.FindChild("BeforeSea/BeforeWave").gameObject.GetComponent<UI2DSprite>().depth = maxDispWorld-i + 2;
							}
							if(worldObject[i - 1].transform.FindChild("AfterSea") != null)
							{
								worldObject[i - 1].transform.FindChild("AfterSea").gameObject.GetComponent<UI2DSprite>().depth = maxDispWorld-i + 1;
								worldObject[i - 1].transform.FindChild("AfterSea/AfterWave").gameObject.GetComponent<UI2DSprite>().depth = maxDispWorld-i + 2;
							}
						}
					}
					for (int i = 1; i <= 2; i++)
					{
						if (!isMapActive[i - 1])
						{
							continue;
						}
						if(worldObject[i-1].transform.FindChild((i*10)+"/Halo") != null)
						{
							Destroy(worldObject[i-1].transform.FindChild((i*10)+"/Boss").gameObject);
							worldObject[i-1].transform.FindChild((i*10)+"/Halo").parent = worldsObject.transform;
						}
						Destroy(worldObject[i - 1]);
						worldObject[i - 1] = null;
						isMapActive[i - 1] = false;
						yield return null;
					}
					for (int i = 6; i <= 8; i++)
					{
						if (!isMapActive[i - 1])
						{
							continue;
						}
						if(worldObject[i-1].transform.FindChild((i*10)+"/Halo") != null)
						{
							Destroy(worldObject[i-1].transform.FindChild((i*10)+"/Boss").gameObject);
							worldObject[i-1].transform.FindChild((i*10)+"/Halo").parent = worldsObject.transform;
						}
						Destroy(worldObject[i - 1]);
						worldObject[i - 1] = null;
						isMapActive[i - 1] = false;
						yield return null;
					}
					minDispWorld = 3;
					maxDispWorld = 5;
					TweenPosition.Begin(loadingPrefab, 0.5f, new Vector3(0, -1000, -5));
					yield break;
			}
		}
	}
	
	public void DeleteAllWorld()
	{
		// Destroys every loaded world and empties its slot in worldObject.
		for (int k = 0; k < worldPrefab.Length; k++)
		{
			if (worldObject[k] == null)
			{
				continue;
			}
			Destroy(worldObject[k]);
			worldObject[k] = null;
		}
	}
	
	public int GetMaxWorldNum()
	{
		return worldPrefab.Length;
	}
	
	public void GoDebug()
	{
		SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadStart("Debugroom", SceneLoadManager.AnimMode.Normal, false);
	}

	#region -=-=-=-=-=-=-=-=-=-=- ワールド生成 -=-=-=-=-=-=-=-=-=-=-
	
	private void DeleteUnClearSprite(int id)
	{
		// Builds the texture name from the world number. Worlds 1–4 are year "001" and seasons
		// 1–4; world 6 is year "002", season 2, giving "Map/Textures/World/002y_2s_bg".
		string year = ((id - 1) / 4 + 1).ToString("000");
		string season = ((id - 1) % 4 + 1).ToString();
		
		string path = "Map/Textures/World/" + year + "y_" + season + "s_bg";
		Sprite sp = (Sprite)Resources.Load(path, typeof(Sprite));
		Resources.UnloadAsset(sp);
		sp = null;
		// BeforeWorld is destroyed and the "_bg" and "_bg_clear" sprite assets are unloaded.
		Destroy(worldObject[id - 1].transform.FindChild("BeforeWorld").gameObject);
		path += "_clear";
		sp = (Sprite)Resources.Load(path, typeof(Sprite));
		Resources.UnloadAsset(sp);
		sp = null;
	}
	
	
	
	private void DeleteClearSprite(int id)
	{
		string year = ((id - 1) / 4 + 1).ToString("000");
		string season = ((id - 1) % 4 + 1).ToString();

		string path = "Map/Textures/World/" + year + "y_" + season + "s_bg_clear";
		// Destroys AfterWorld and unloads the "_bg_clear" sprite.
		Destroy(worldObject[id - 1].transform.FindChild("AfterWorld").gameObject);
		Sprite sp = (Sprite)Resources.Load(path, typeof(Sprite));
		Resources.UnloadAsset(sp);
		sp = null;
	}
		
	#endregion -=-=-=-=-=-=-=-=-=-=-
	
	private IEnumerator MaxStageClear()
	{
		// Loads a dialog prefab from Resources and creates one instance, shown once every stage is
		// cleared.
		GameObject stopDialogPrefab = Resources.Load("Wonfes/stagestopdialog") as GameObject;
		Instantiate(stopDialogPrefab);
		yield return null;
	}

	public void move()
	{
		// Moves the halo on the MaxStageID stage by (45, 170).
		GameObject halo = GameObject.Find(Singleton<TestGlobalData>.Instance.MaxStageID.ToString()+"/HaloSWF");
		halo.transform.localPosition += new Vector3(45f,170f,0f);
	}
}
