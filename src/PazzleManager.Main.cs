/*
 * Runs the puzzle scene. Start builds the flat board lists, where index = row * fieldWidth +
 * column and row 0 is the bottom row; it then locks input and starts the opening shuffle and the
 * topic dialog. Update calls the progress, input and hint delegates each frame unless the game is
 * paused; the piece-deleted wait delegate runs even while paused. A flick passes through
 * MouseTouch, MouseDrop and FlickPiece, then DeleteChain repeats delete, break, drop, collect and
 * line search until no line remains; erosion, battle damage and the hint check follow. pieces and
 * fields share indices, and pieces holds null for empty cells.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// パズル管理の本体：ステージの準備、毎フレームの処理、盤面、入力（フリック）、消去と連鎖、落下、ヒント
/// </summary>
public partial class PazzleManager : MonoBehaviour
{
	// Inspecterで設定できるパラメータ...////////////////////////////////////////////////

	/// <summary>
	/// マスのプレハブ
	/// </summary>
	[Header("Board")]
	[Tooltip("マスのプレハブ")]
	[SerializeField]
	private GameObject fieldPrefab;

	/// <summary>
	/// ピースのプレハブ
	/// </summary>
	[Tooltip("ピースのプレハブ")]
	[SerializeField]
	private GameObject piecePrefab;

	/// <summary>
	/// マスとピースを置くオブジェクト（Origin）
	/// </summary>
	[Tooltip("マスとピースを置くオブジェクト")]
	[SerializeField]
	private GameObject pieceRoot;

	/// <summary>
	/// 操作がないときにヒントを出すまでの時間
	/// </summary>
	[Tooltip("操作がないときにヒントを出すまでの時間")]
	[SerializeField]
	private float deletableHintWaitTime;

	/// <summary>
	/// ピースを消してから落下を始めるまでの時間
	/// </summary>
	[Tooltip("ピースを消してから落下を始めるまでの時間")]
	[SerializeField]
	private float pieceDeleteWaitTime;

	/// <summary>
	/// 演出のSWF（名前がflashDictのキー）
	/// </summary>
	[Tooltip("演出のSWF（名前がキー）")]
	[SerializeField]
	private GameObject[] flashObjects;

	/// <summary>
	/// ボス撃破時に動くシーズンコア（ボスステージのみ）
	/// </summary>
	[Tooltip("ボス撃破時に動くシーズンコア")]
	[SerializeField]
	private MovieClipBehaviour seasonCore;

	/// <summary>
	/// ダメージ表示用の数字を並べるグリッドのプレハブ
	/// </summary>
	[Header("Damage Number")]
	public GameObject numberGrid;

	/// <summary>
	/// ダメージ表示用の数字のプレハブ
	/// </summary>
	public GameObject numberBase;

	// 非公開...////////////////////////////////////////////////////////////////////

	/// <summary>
	/// 毎フレームの入力処理
	/// </summary>
	private Action mainEvent;

	/// <summary>
	/// 毎フレームのヒント処理
	/// </summary>
	private Action deletableHintEvent;

	/// <summary>
	/// 毎フレームのピース消去待ち処理
	/// </summary>
	private Action pieceDeletedWaitEvent;

	/// <summary>
	/// マスのリスト（ピースと同じインデックス）
	/// </summary>
	private List<Field> fields;

	/// <summary>
	/// 侵食されたマスのインデックス
	/// </summary>
	private List<int> erosionPieceIndexList;

	/// <summary>
	/// ポーズ中
	/// </summary>
	private bool isPause;

	/// <summary>
	/// 消去と連鎖の処理中
	/// </summary>
	private bool isChainRunning;

	/// <summary>
	/// シャッフル結果の表示中
	/// </summary>
	private bool isShuffleResultShowing;

	/// <summary>
	/// 操作がない時間
	/// </summary>
	private float deletableHintWaitTimeCount;

	/// <summary>
	/// タッチしたピースとタッチした位置
	/// </summary>
	private PieceBase touchPiece;
	/// <summary>
	/// World position of the touch, compared with the release point in MouseDrop. It only means
	/// something while touchPiece is set.
	/// </summary>
	private Vector3 touchPosition;

	/// <summary>
	/// これまでに消したピースの数（ドロップピースの出現に使う）
	/// </summary>
	private int deletePieceTotalCount;

	/// <summary>
	/// 次のドロップピースの出現条件のリストの位置と、出現を待っているドロップピースの数
	/// </summary>
	private int nextAdventDropPieceIndex;
	/// <summary>
	/// Raised by CountAdventDropPiece and spent by DropPieces, which makes the next refilled piece
	/// a drop piece instead of a random one.
	/// </summary>
	private int adventDropPieceCount;

	#region - Unity -

	/// <summary>
	/// Order matters here. stageInfo must be set and the lists created before CreateFields and
	/// CreatePieces fill them from the stage's field and drop data.
	/// </summary>
	private void Start()
	{
		// 演出のSWFを名前で引けるようにする
		flashDict = new Dictionary<string, GameObject>();
		foreach (GameObject flash in flashObjects)
		{
			// Dictionary.Add throws on a duplicate key, so every SWF object needs a distinct name.
			flashDict.Add(flash.name, flash);
		}

		// ステージ情報（マップから渡されていなければ最初のステージ）
		PazzleScenePassParameter passParameter = SingletonMonoBehaviour<PazzleScenePassParameter>.Instance;
		if (passParameter.IsDataSet)
		{
			stageInfo = passParameter.StageInfomation;
		}
		else
		{
			// Uses the first stage the repository returns for the argument 1. stageInfo is read a
			// few lines below, so it must already be set when this call returns.
			Singleton<StageSelectRepositories>.Instance.GetStageData(stages => stageInfo = stages[0], 1);
		}

		pieces = new List<PieceBase>();
		fields = new List<Field>();
		showDeleteHintList = new List<int>();
		pieceShuffleList = new List<PieceBase>();
		existSpecialPieceList = new List<PieceBase>();
		erosionPieceIndexList = new List<int>();

		// ゲーム終了時は失敗カットインが既定（撃破していればClearCheckでクリアに変わる）
		gameEndCallback = GameProgressManagementEvent_ShowFailureCut_In;
		// Failure is the default end. NoticeGameClear replaces it, and both OnChangeMap and
		// ExistingSpecialPieceInvocation test which callback is set.
		failureCut_InDisplayTimeCount = failureCut_InDisplayTime;

		// ターン数または秒数
		gameProgressManagementCounter = stageInfo.StageParameter;
		// The counter holds moves on move stages and seconds on time stages. GetCount rounds it up
		// for display.
		counterManager.Initialize(stageInfo.StageType, stageInfo.StageParameter);

		// 戦闘（プレイヤーはマップから渡されていなければID1）
		int playerShitoID = passParameter.IsDataSet ? passParameter.YurushitoPlayerData.YurushitoID : 1;
		battleManager.Initialize(playerShitoID, stageInfo.EnemyID);

		// 盤面
		CreateFields();
		CreatePieces();

		Singleton<TestGlobalData>.Instance.SetIsInGame(true);

		// お題を閉じるまで操作させない
		SetMainEvent(Event_None);
		SetDeletableHintEvent(Event_None);
		// With isForeverLock set, DeletableHintEvent_Wait returns early and the chain ends leave
		// input off until the game is unlocked.
		isForeverLock = true;

		// 初期配置のシャッフル（ピースを上から落とす）
		isInitializeShuffle = true;
		// isInitializeShuffle marks this shuffle as the initial placement; CloseTopicDialog clears
		// it.
		StartShuffle();

		ShowTopic();
	}

	/// <summary>
	/// Each frame runs the events in this order: progress, input, hint. pieceDeletedWaitEvent sits
	/// outside the pause check, so a wait for a finished chain keeps updating while paused.
	/// </summary>
	private void Update()
	{
		// ポーズ中は時間も入力もヒントも止める
		if (!isPause)
		{
			if (gameProgressManagementEvent != null)
			{
				gameProgressManagementEvent();
			}
			if (mainEvent != null)
			{
				mainEvent();
			}
			if (deletableHintEvent != null)
			{
				deletableHintEvent();
			}
		}
		if (pieceDeletedWaitEvent != null)
		{
			pieceDeletedWaitEvent();
		}
	}

	#endregion

	#region - 公開 -

	/// <summary>
	/// 入力を受け付けている（ロック、ポーズ、ゲーム終了でない）
	/// </summary>
	public bool IsGameEnabled
	{
		// True only while MainEvent_Main is the input delegate, so the Event_None set during
		// chains and shuffles also reads as disabled.
		get { return !isForeverLock && !isPause && mainEvent == MainEvent_Main; }
	}

	/// <summary>
	/// 演出のSWFを取得する
	/// </summary>
	public GameObject GetFlashDict(string key)
	{
		// Throws KeyNotFoundException for a name that is not among flashObjects.
		return flashDict[key];
	}

	/// <summary>
	/// 残りのターン数または秒数
	/// </summary>
	public int GetCount()
	{
		// Rounds up, so a counter of 0.2 shows as 1 and a counter of 0 shows as 0.
		return (int)Mathf.Ceil(gameProgressManagementCounter);
	}

	/// <summary>
	/// 時間制限のステージか
	/// </summary>
	public bool GetStageType()
	{
		return stageInfo.StageType == StageData.StageType.TimeLimit;
	}

	/// <summary>
	/// ゲームを一時停止する、または再開する
	/// </summary>
	public void NoticeGamePause(bool pause, bool second = false)
	{
		// Only the flag changes and Update reads it. Running coroutines such as DeleteChain or
		// WaitItemTargetPiece keep going.
		isPause = pause;
		// 停止中に離された指は無効
		touchPiece = null;
	}

	/// <summary>
	/// 入力を止める
	/// </summary>
	public void ChangeNoneEvent()
	{
		SetMainEvent(Event_None);
	}

	/// <summary>
	/// 入力を再開する
	/// </summary>
	public void ChangeMainEvent()
	{
		SetMainEvent(MainEvent_Main);
	}

	/// <summary>
	/// 敵を撃破（または捕獲）した。ゲーム終了のチェックでクリアカットインになるように準備する
	/// </summary>
	public IEnumerator NoticeGameClear()
	{
		Debug.Log("撃破: ステージクリア");
		// Switching the end callback is what turns the later end check into a clear.
		gameEndCallback = GameProgressManagementEvent_ShowAngelDropCut_in;
		// カットインの表示時間だけ待ってから残りターンの処理に進む（インパクトインパクトで終わったときは1秒）
		angelDropCut_inDisplayTimeCount = _finByImpactImact ? 1 : angelDropCut_inDisplayTime;
		ClearCheck();
		yield break;
	}

	/// <summary>
	/// ボス撃破でシーズンコアを動かす
	/// </summary>
	public void SeasonCoreMove()
	{
		seasonCore.movieClip.gotoAndPlay("Move");
	}

	/// <summary>
	/// 障害物のマスが壊れたことをクエストに伝える
	/// </summary>
	public void SendDeleteHindranceFieldToQuestProgress(StageData.FieldType type)
	{
		questProgressManager.AddDeleteHindranceField(type);
	}

	/// <summary>
	/// 侵食されたマスを登録する
	/// </summary>
	public void AddErosionPieceIndex(int index)
	{
		erosionPieceIndexList.Add(index);
	}

	/// <summary>
	/// 侵食が消えたマスを外す
	/// </summary>
	public void DeleteErosionPieceIndex(int index)
	{
		// Removes one occurrence. Setting breakErosion stops SpreadErosion for the current flick.
		erosionPieceIndexList.Remove(index);
		breakErosion = true;
	}

	/// <summary>
	/// 画像の読み込みを待って設定する
	/// </summary>
	public IEnumerator SetSpriteLoad(ResourceRequest request, UI2DSprite target)
	{
		while (!request.isDone)
		{
			yield return null;
		}
		// Runs only once the request is done. The cast throws InvalidCastException if the loaded
		// asset is not a Sprite.
		target.sprite2D = (Sprite)request.asset;
	}

	#endregion

	#region - イベント -

	private void SetMainEvent(Action e)
	{
		mainEvent = e;
	}

	private void SetDeletableHintEvent(Action e)
	{
		deletableHintEvent = e;
	}

	/// <summary>
	/// ピース消去待ちのイベントを設定する。待ちを始めるときは消去待ちのフラグを降ろす
	/// </summary>
	private void SetPieceDeletedWaitEvent(Action e)
	{
		// Lowering isPieceDeletedWait when a new wait starts keeps a true left from an earlier
		// wait from ending this one at once. Passing null leaves the flag as it is.
		pieceDeletedWaitEvent = e;
		if (e != null)
		{
			isPieceDeletedWait = false;
		}
	}

	private void Event_None()
	{
	}

	/// <summary>
	/// 消去と連鎖が終わっていれば消去待ちのフラグを立てる
	/// </summary>
	private void PieceDeletedWait()
	{
		// Runs every frame as pieceDeletedWaitEvent. The flag turns true on the first frame with
		// no chain running.
		isPieceDeletedWait = !isChainRunning;
	}

	/// <summary>
	/// 通常の入力：ピースをタッチして、隣へフリックして離す
	/// </summary>
	private void MainEvent_Main()
	{
		// A press and a release in the same frame only handle the press.
		if (Input.GetMouseButtonDown(0))
		{
			MouseTouch(Input.mousePosition);
		}
		else if (Input.GetMouseButtonUp(0))
		{
			MouseDrop(Input.mousePosition);
		}
	}

	/// <summary>
	/// 操作がない時間を数えて、たったらヒントを表示する
	/// </summary>
	private void DeletableHintEvent_Wait()
	{
		// Returns before counting, so idle time does not build up while the game is locked.
		if (isForeverLock)
		{
			return;
		}
		// CheckDeletableHint resets this to 0. For example, with a wait time of 5, the hint shows
		// on the first frame the sum reaches 5.
		deletableHintWaitTimeCount += Time.deltaTime;
		if (deletableHintWaitTimeCount < deletableHintWaitTime)
		{
			return;
		}
		foreach (int index in showDeleteHintList)
		{
			if (GetPieceBase(index) != null)
			{
				GetPieceBase(index).ShowHint();
			}
		}
		// The hint shows once; the event is armed again only when CheckDeletableHint runs again.
		SetDeletableHintEvent(Event_None);
	}

	#endregion

	#region - お題 -

	/// <summary>
	/// お題を閉じたらゲーム開始
	/// </summary>
	private void CloseTopicDialog()
	{
		// Leaves opening-shuffle mode before time or moves start counting.
		isInitializeShuffle = false;
		if (stageInfo.StageType == StageData.StageType.TimeLimit)
		{
			SetGameProgressManagementEvent(GameProgressManagementEvent_TimeCount);
		}
		else
		{
			GameProgressManagementEventInit();
		}
		Debug.Log("ゲーム開始: ステージ" + stageInfo.StageID + " " + stageInfo.StageType + " " + stageInfo.StageParameter);
		UnlockGame();
	}

	#endregion

	#region - 盤面 -

	/// <summary>
	/// インデックスのマスの中心の位置（Origin内）
	/// </summary>
	private Vector3 GetPiecePosition(int index)
	{
		// For example, with fieldWidth 7, index 9 is column 2, row 1, so its center is (2 *
		// pieceSize + 44, pieceSize + 45). y grows with the row, so row 0 is the bottom row.
		return new Vector3(index % fieldWidth * pieceSize + 44, index / fieldWidth * pieceSize + 45, 0);
	}

	private void CreateFields()
	{
		// stageInfo.FieldList needs at least fieldWidth * fieldHeight entries. Field index i
		// matches the pieces index built next.
		for (int i = 0; i < fieldWidth * fieldHeight; i++)
		{
			GameObject obj = NGUITools.AddChild(pieceRoot, fieldPrefab);
			obj.transform.localPosition = GetPiecePosition(i);
			Field field = obj.GetComponent<Field>();
			field.Initialize(i, stageInfo.FieldList[i], this, GetCornerType(i));
			fields.Add(field);
		}
	}

	/// <summary>
	/// 盤面の四隅のマスは角の絵にする（インデックス0が左下）
	/// </summary>
	private Field.CornerType? GetCornerType(int index)
	{
		// For example, with fieldWidth 7 and fieldHeight 9, the four corners are 0, 6, 56 and 62.
		if (index == 0)
		{
			return Field.CornerType.LowerLeft;
		}
		if (index == fieldWidth - 1)
		{
			return Field.CornerType.LowerRight;
		}
		if (index == fieldWidth * (fieldHeight - 1))
		{
			return Field.CornerType.UpperLeft;
		}
		if (index == fieldWidth * fieldHeight - 1)
		{
			return Field.CornerType.UpperRight;
		}
		return null;
	}

	/// <summary>
	/// ピースを置けるマスにピースを作る。ドロップピースは初期位置に置く
	/// </summary>
	private void CreatePieces()
	{
		for (int i = 0; i < fieldWidth * fieldHeight; i++)
		{
			// Cells that cannot hold a piece get null, which keeps pieces aligned with fields.
			pieces.Add(GetField(i).IsCanExistPiece() ? CreatePiece(GetRandomAttribute(), SpecialPieceType.Normal, i) : null);
		}
		foreach (StageData.DropPieceList drop in stageInfo.DropPieceParameter.DropPieceList)
		{
			// Reuses the random piece already placed at that index rather than creating a new one.
			GetPieceBase(drop.InitialIndex).Initialize(StageData.PieceAttribute.DropPiece, SpecialPieceType.Normal);
		}
	}

	private PieceBase CreatePiece(StageData.PieceAttribute attribute, SpecialPieceType type, int index)
	{
		GameObject obj = NGUITools.AddChild(pieceRoot, piecePrefab);
		obj.transform.localPosition = GetPiecePosition(index);
		PieceBase piece = obj.GetComponent<PieceBase>();
		piece.Initialize(attribute, type);
		return piece;
	}

	/// <summary>
	/// 四季と月とチャージのどれか
	/// </summary>
	private StageData.PieceAttribute GetRandomAttribute()
	{
		// The integer Random.Range excludes its maximum, so the + 1 lets Charge be drawn; each
		// value from Spring to Charge has the same chance.
		return (StageData.PieceAttribute)Random.Range((int)StageData.PieceAttribute.Spring, (int)StageData.PieceAttribute.Charge + 1);
	}

	private PieceBase GetPieceBase(int index)
	{
		return pieces[index];
	}

	private Field GetField(int index)
	{
		return fields[index];
	}

	private void SetPiece(int index, PieceBase piece)
	{
		pieces[index] = piece;
	}

	private int GetPieceIndex(PieceBase piece)
	{
		// Linear search. Returns -1 for a piece that is not on the board, such as one whose slot
		// was already set to null.
		return pieces.IndexOf(piece);
	}

	/// <summary>
	/// ピースを盤面から外して消す。isEffect なら縮んで消える演出をする
	/// </summary>
	private void DirectPieceDestroy(PieceBase piece, bool isEffect)
	{
		// The slot is cleared first, so later lookups cannot find a piece that is being removed. A
		// piece that is not on the board is still destroyed.
		int index = GetPieceIndex(piece);
		if (index >= 0)
		{
			SetPiece(index, null);
		}
		existSpecialPieceList.Remove(piece);
		if (isEffect)
		{
			piece.Delete();
		}
		else
		{
			Destroy(piece.gameObject);
		}
	}

	/// <summary>
	/// ラインになるピース（ドロップピースとインパクト以外）
	/// </summary>
	private bool IsMatchPiece(PieceBase piece)
	{
		return piece != null && piece.Attribute != StageData.PieceAttribute.DropPiece && piece.Attribute != StageData.PieceAttribute.Impact;
	}

	private bool IsSameAttribute(int a, int b)
	{
		return IsMatchPiece(GetPieceBase(a)) && IsMatchPiece(GetPieceBase(b)) && GetPieceBase(a).Attribute == GetPieceBase(b).Attribute;
	}

	/// <summary>
	/// indexから右に3つ同じ属性が並んでいる（範囲外はfalse）
	/// </summary>
	private bool CheckHorizon(int index)
	{
		// Only columns up to fieldWidth - 3 can start a run of three to the right. For example,
		// with fieldWidth 7, index 12 (column 5) returns false instead of wrapping into the next
		// row.
		if (index < 0 || index >= pieces.Count || index % fieldWidth > fieldWidth - 3)
		{
			return false;
		}
		return IsSameAttribute(index, index + 1) && IsSameAttribute(index, index + 2);
	}

	/// <summary>
	/// indexから上に3つ同じ属性が並んでいる（範囲外はfalse）
	/// </summary>
	private bool CheckVertical(int index)
	{
		// For example, with fieldWidth 7 and 63 cells, index 49 would need index 63, so starts in
		// the top two rows return false.
		if (index < 0 || index + fieldWidth * 2 >= pieces.Count)
		{
			return false;
		}
		return IsSameAttribute(index, index + fieldWidth) && IsSameAttribute(index, index + fieldWidth * 2);
	}

	/// <summary>
	/// indexを通る横と縦の並びのうち長いほうの数
	/// </summary>
	private int GetLineLength(int index)
	{
		int col = index % fieldWidth;
		int horizon = 1;
		// Walks left and then right within the row through index - col + c, stopping at the first
		// cell with a different attribute; the vertical walks step by fieldWidth. For example,
		// four matching pieces in columns 1 to 4 give 4 for any one of them.
		for (int c = col - 1; c >= 0 && IsSameAttribute(index, index - col + c); c--) horizon++;
		for (int c = col + 1; c < fieldWidth && IsSameAttribute(index, index - col + c); c++) horizon++;
		int vertical = 1;
		for (int i = index - fieldWidth; i >= 0 && IsSameAttribute(index, i); i -= fieldWidth) vertical++;
		for (int i = index + fieldWidth; i < pieces.Count && IsSameAttribute(index, i); i += fieldWidth) vertical++;
		// Crossing lines are not added together. An L of three across and three up gives 3, so
		// only a straight run of four leads to a beam.
		return Math.Max(horizon, vertical);
	}

	/// <summary>
	/// 3つ以上並んだラインのピースのインデックスとラインの数
	/// </summary>
	private List<int> FindDeleteLines(out int lineCount)
	{
		HashSet<int> result = new HashSet<int>();
		lineCount = 0;
		for (int i = 0; i < pieces.Count; i++)
		{
			// 並びの始まり（左または下が同じ属性でない）からだけ数える
			if (CheckHorizon(i) && (i % fieldWidth == 0 || !IsSameAttribute(i, i - 1)))
			{
				// Each run is counted once. A run of five passes CheckHorizon at its first three
				// cells, but only the first of those has a different left neighbour, so lineCount
				// grows by 1.
				lineCount++;
				// rowEnd is the first index of the next row, so the walk stops at the row's right
				// edge. For example, i = 9 with fieldWidth 7 gives 14.
				int rowEnd = i - i % fieldWidth + fieldWidth;
				for (int j = i; j < rowEnd && IsSameAttribute(i, j); j++)
				{
					result.Add(j);
				}
			}
			// Same rule for columns: the run counts only from a cell in the bottom row or one
			// whose lower neighbour differs.
			if (CheckVertical(i) && (i < fieldWidth || !IsSameAttribute(i, i - fieldWidth)))
			{
				lineCount++;
				for (int j = i; j < pieces.Count && IsSameAttribute(i, j); j += fieldWidth)
				{
					result.Add(j);
				}
			}
		}
		// The set drops cells shared by a crossing row and column, and the result is sorted in
		// ascending order.
		return result.OrderBy(i => i).ToList();
	}

	/// <summary>
	/// 隣どうしを入れ替えるとラインができるか、インパクトピースが発動する組（なければnull）
	/// </summary>
	private List<int> FindDeletableMove()
	{
		for (int i = 0; i < pieces.Count; i++)
		{
			// Only the right and upper neighbours are tried, which covers every adjacent pair
			// once; -1 marks a neighbour off the board.
			foreach (int j in new[] { i % fieldWidth < fieldWidth - 1 ? i + 1 : -1, i + fieldWidth < pieces.Count ? i + fieldWidth : -1 })
			{
				if (j < 0 || !CanFlick(i) || !CanFlick(j))
				{
					continue;
				}
				// A trial swap in the list only: nothing moves on screen, and the second swap
				// restores the board before any return.
				SwapPieces(i, j);
				// インパクトピースは動かせば発動する
				bool deletable = GetLineLength(i) >= 3 || GetLineLength(j) >= 3 || GetPieceBase(i).Attribute == StageData.PieceAttribute.Impact || GetPieceBase(j).Attribute == StageData.PieceAttribute.Impact;
				SwapPieces(i, j);
				if (deletable)
				{
					// Returns the first pair in index order, so the hint always points at the
					// lowest such pair.
					return new List<int> { i, j };
				}
			}
		}
		// null makes CheckDeletableHint shuffle instead of showing a hint.
		return null;
	}

	/// <summary>
	/// フリックできるマスにピースがある
	/// </summary>
	private bool CanFlick(int index)
	{
		return GetPieceBase(index) != null && GetField(index).IsFlickPossible();
	}

	private void SwapPieces(int a, int b)
	{
		PieceBase piece = GetPieceBase(a);
		SetPiece(a, GetPieceBase(b));
		SetPiece(b, piece);
	}

	/// <summary>
	/// 盤面より上に置いたピースを所定のマスへ落とす
	/// </summary>
	private void PieceRegenerateStart()
	{
		for (int i = 0; i < pieces.Count; i++)
		{
			PieceBase piece = GetPieceBase(i);
			if (piece == null)
			{
				continue;
			}
			piece.gameObject.SetActive(true);
			// Every piece on the board is shown and sent to its own cell, however far above the
			// board it starts.
			piece.Move(GetPiecePosition(i));
		}
	}

	/// <summary>
	/// 空いたマスに上のピースを落とし、上まで空いている列には新しいピースを落とす
	/// ワープゾーンの出口には入口からピースが落ちてくる（下の行から埋めるので出口が先）
	/// </summary>
	private void DropPieces()
	{
		// 列ごとに盤面の上から出てくる新しいピースの数
		int[] newCount = new int[fieldWidth];
		// Rows fill from the bottom up, so a cell emptied by pulling its piece down is reached
		// later in the loop when its own row comes up.
		for (int row = 0; row < fieldHeight; row++)
		{
			for (int index = row * fieldWidth; index < (row + 1) * fieldWidth; index++)
			{
				if (GetPieceBase(index) != null || !GetField(index).IsCanExistPiece())
				{
					continue;
				}

				// 上にある動けるピースを探す（通り抜けられないマスで止まる）
				int from = -1;
				bool isBlocked = false;
				int col = index % fieldWidth;
				// Follows GetUpperIndex, so above a warp exit the search continues at the
				// entrance. The loop ends once the index leaves the top of the board.
				for (int upper = GetUpperIndex(index); upper < pieces.Count; upper = GetUpperIndex(upper))
				{
					// col follows the last cell checked, so a new piece appears above the column
					// where the search left the board; for a warp exit, that is the entrance's
					// column.
					col = upper % fieldWidth;
					if (GetPieceBase(upper) != null)
					{
						// A piece in a cell where it cannot be flicked stops the search, and the
						// empty cell stays empty.
						if (GetField(upper).IsFlickPossible())
						{
							from = upper;
						}
						else
						{
							isBlocked = true;
						}
						break;
					}
					// An empty cell that pieces cannot fall through also blocks the search.
					if (!GetField(upper).IsSlippedThroughFallenPiece())
					{
						isBlocked = true;
						break;
					}
				}

				if (from >= 0)
				{
					PieceBase piece = GetPieceBase(from);
					SetPiece(from, null);
					SetPiece(index, piece);
					piece.Move(GetPiecePosition(index));
				}
				else if (!isBlocked && GetField(index).IsRefillable())
				{
					// 出現を待っているドロップピースがあれば先に出す
					StageData.PieceAttribute attribute = GetRandomAttribute();
					// Waiting drop pieces replace random ones, one per refilled cell, until the
					// count reaches 0.
					if (adventDropPieceCount > 0)
					{
						adventDropPieceCount--;
						attribute = StageData.PieceAttribute.DropPiece;
					}
					PieceBase piece = CreatePiece(attribute, SpecialPieceType.Normal, index);
					// New pieces stack upward in each column. The first new piece in a column
					// starts at row fieldHeight and the second at fieldHeight + 1, so they fall in
					// order.
					piece.transform.localPosition = new Vector3(col * pieceSize + 44, (fieldHeight + newCount[col]) * pieceSize + 45, 0);
					newCount[col]++;
					SetPiece(index, piece);
					piece.Move(GetPiecePosition(index));
				}
			}
		}
	}

	/// <summary>
	/// ピースが落ちてくる上のマス（ワープゾーンの出口なら入口）
	/// </summary>
	private int GetUpperIndex(int index)
	{
		foreach (StageData.WarpZoneSet warp in stageInfo.WarpZoneSetList)
		{
			if (warp.ExitIndex == index)
			{
				return warp.EntranceIndex;
			}
		}
		// Without a warp this is the cell one row up. A value of pieces.Count or more ends the
		// caller's loop.
		return index + fieldWidth;
	}

	/// <summary>
	/// 列のいちばん下まで落ちたドロップピースを回収する
	/// </summary>
	private bool CollectDropPieces()
	{
		bool isCollected = false;
		for (int col = 0; col < fieldWidth; col++)
		{
			// Looks only at the lowest cell in each column that can hold a piece. The break after
			// it means a drop piece higher in the column is not collected.
			for (int index = col; index < pieces.Count; index += fieldWidth)
			{
				if (!GetField(index).IsCanExistPiece())
				{
					continue;
				}
				PieceBase piece = GetPieceBase(index);
				if (piece != null && piece.Attribute == StageData.PieceAttribute.DropPiece)
				{
					Debug.Log("ドロップピース回収");
					questProgressManager.AddDropPiece();
					SetPiece(index, null);
					piece.Delete();
					isCollected = true;
				}
				break;
			}
		}
		// true makes DeleteChain drop pieces again, since collecting leaves a gap at the bottom.
		return isCollected;
	}

	/// <summary>
	/// 消したピースの数でドロップピースの出現を決める
	/// </summary>
	private void CountAdventDropPiece(int deleteCount)
	{
		deletePieceTotalCount += deleteCount;
		List<StageData.NextAdventDeletePieceNumberList> advents = stageInfo.DropPieceParameter.NextAdventDeletePieceNumberList;
		// This is a while rather than an if, so one large deletion can pass several thresholds.
		// For example, with thresholds 10 and 20 and a total going from 8 to 22, two drop pieces
		// start waiting.
		while (nextAdventDropPieceIndex < advents.Count && deletePieceTotalCount >= advents[nextAdventDropPieceIndex].NextAdventDeletePieceNumber)
		{
			nextAdventDropPieceIndex++;
			adventDropPieceCount++;
		}
	}

	/// <summary>
	/// リストをその場でシャッフルする
	/// </summary>
	private void ListValueShuffle<T>(ref List<T> list)
	{
		// Each position from the end swaps with a random position at or below it; the integer
		// Random.Range excludes i + 1, so every order is equally likely.
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			T value = list[i];
			list[i] = list[j];
			list[j] = value;
		}
	}

	#endregion

	#region - 入力 -

	/// <summary>
	/// タッチした位置のピースを覚える
	/// </summary>
	private void MouseTouch(Vector3 screenPosition)
	{
		// Cleared first, so a touch that misses leaves nothing for MouseDrop to act on.
		touchPiece = null;
		Vector3 position = Camera.main.ScreenToWorldPoint(screenPosition);
		Collider2D collider = Physics2D.OverlapPoint(position);
		if (collider == null)
		{
			return;
		}
		PieceBase piece = collider.GetComponent<PieceBase>();
		int index = GetPieceIndex(piece);
		// Only a resting piece on a flickable cell can be picked.
		if (piece == null || index < 0 || !piece.CheckPieceStateFlag(PieceState.Wait) || !GetField(index).IsFlickPossible())
		{
			return;
		}
		touchPiece = piece;
		touchPosition = position;
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_TOUCHPIECE);
	}

	/// <summary>
	/// 指を離した位置がピースの半分以上離れていれば、その向きの隣のピースと入れ替える
	/// </summary>
	private void MouseDrop(Vector3 screenPosition)
	{
		PieceBase piece = touchPiece;
		touchPiece = null;
		if (piece == null)
		{
			return;
		}
		Vector3 delta = Camera.main.ScreenToWorldPoint(screenPosition) - touchPosition;
		// A release within half a piece on both axes counts as a tap and does nothing.
		if (Math.Abs(delta.x) < pieceSize / 2f && Math.Abs(delta.y) < pieceSize / 2f)
		{
			return;
		}

		int from = GetPieceIndex(piece);
		int to;
		// The larger axis decides the direction; a tie goes horizontal.
		if (Math.Abs(delta.x) >= Math.Abs(delta.y))
		{
			int col = from % fieldWidth + (delta.x > 0 ? 1 : -1);
			// Guards the row edge. Without this check, moving right from the last column would
			// land on the first cell of the next row.
			to = col < 0 || col >= fieldWidth ? -1 : from + (delta.x > 0 ? 1 : -1);
		}
		else
		{
			// Vertical moves can leave the board; the range check below catches them.
			to = from + (delta.y > 0 ? fieldWidth : -fieldWidth);
		}
		// from is -1 if the touched piece left the board after the touch.
		if (from < 0 || to < 0 || to >= pieces.Count || !CanFlick(to) || !GetPieceBase(to).CheckPieceStateFlag(PieceState.Wait))
		{
			return;
		}
		StartCoroutine(FlickPiece(from, to));
	}

	/// <summary>
	/// 2つのピースを入れ替えて、ラインができれば消して1ムーブ使う。できなければ元に戻す
	/// </summary>
	private IEnumerator FlickPiece(int from, int to)
	{
		// Input goes off, the hint is locked and isChainRunning is set before anything moves. This
		// way a second flick cannot start and ExistingSpecialPieceInvocation waits.
		SetMainEvent(Event_None);
		LockDeletableHint();
		isChainRunning = true;

		// The list swap comes first; Move then sends each piece to its new cell.
		SwapPieces(from, to);
		GetPieceBase(from).Move(GetPiecePosition(from));
		GetPieceBase(to).Move(GetPiecePosition(to));
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_MOVEPIECE);
		while (!CheckWaitUntilPiece())
		{
			yield return null;
		}

		int lineCount;
		List<int> deleteList = FindDeleteLines(out lineCount);
		// 動かしたインパクトピースは発動する
		List<int> impactList = new List<int> { from, to }.Where(i => GetPieceBase(i).Attribute == StageData.PieceAttribute.Impact).ToList();
		if (deleteList.Count == 0 && impactList.Count == 0)
		{
			// ラインができないので元に戻す（ムーブは使わない）
			Debug.Log("ラインなし: 元に戻す");
			SwapPieces(from, to);
			GetPieceBase(from).Move(GetPiecePosition(from));
			GetPieceBase(to).Move(GetPiecePosition(to));
			while (!CheckWaitUntilPiece())
			{
				yield return null;
			}
			isChainRunning = false;
			if (!isForeverLock)
			{
				SetMainEvent(MainEvent_Main);
			}
			OnCheckDeletableHint();
			yield break;
		}

		// A move is spent only when something will be deleted.
		AddingMoveCount();
		if (stageInfo.StageType == StageData.StageType.MoveLimit)
		{
			Debug.Log("残りムーブ: " + GetCount());
		}

		// Reset before the chain. DeleteErosionPieceIndex sets it again if the chain breaks any
		// erosion.
		breakErosion = false;
		if (impactList.Count == 2)
		{
			// インパクトとインパクト：盤面をすべて消し、落ちてきたピースを2発目でもう一度すべて消す
			SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_GOIMPACT_IMPACT);
			// Every index, empty cells included; DeleteChain skips empty cells and drop pieces
			// itself.
			List<int> allList = Enumerable.Range(0, pieces.Count).ToList();
			yield return StartCoroutine(DeleteChain(allList, 0, -1));
			isSecondImpactDuringExplosion = true;
			// Runs over the same full index list after the first chain has dropped and refilled
			// the board.
			yield return StartCoroutine(DeleteChain(allList, 0, -1));
			isSecondImpactDuringExplosion = false;
		}
		else
		{
			// 4つ以上並んだほうにビームピースを作る
			yield return StartCoroutine(DeleteChain(deleteList.Union(impactList).ToList(), lineCount, GetLineLength(to) >= 4 ? to : from));
		}
		// Set after the chains finish; NoticeGameClear reads it to shorten the clear cut-in.
		_finByImpactImact = impactList.Count == 2;
		// Runs after the chain, so erosion spreads at most once per flick, and not at all if this
		// flick broke erosion.
		SpreadErosion();

		// If the game ended during the chain, input stays off.
		if (!isForeverLock)
		{
			SetMainEvent(MainEvent_Main);
		}
		ProcBattleDamage();
		isChainRunning = false;
		OnCheckDeletableHint();
	}

	/// <summary>
	/// 連鎖で貯めたダメージを敵に与える
	/// </summary>
	private void ProcBattleDamage()
	{
		battleManager.ProcDamage();
		battleManager.AddDamage();
	}

	#endregion

	#region - 消去 -

	/// <summary>
	/// ラインを消し、上のピースを落とし、新しくできたラインがあれば続けて消す（連鎖）
	/// createIndex のピースが4つ以上のラインにあればそこにビームピースを作る
	/// </summary>
	private IEnumerator DeleteChain(List<int> deleteList, int lineCount, int createIndex)
	{
		// chain counts rounds of this loop: the lines that started it are round 1, and each
		// cascade adds 1.
		int chain = 0;
		while (deleteList.Count > 0)
		{
			chain++;

			// 4つ以上並べたらビームピース（消す前に決めておく）
			bool isCreateBeam = createIndex >= 0 && GetLineLength(createIndex) >= 4;
			// The attribute is read before deletion, because the piece at createIndex is removed
			// with its line. Spring goes unused when no beam is made.
			StageData.PieceAttribute createAttribute = isCreateBeam ? GetPieceBase(createIndex).Attribute : StageData.PieceAttribute.Spring;

			// 消えるビームピースの行と列も消す
			HashSet<int> deleteSet = new HashSet<int>(deleteList);
			// The set is expanded before counting, so pieces swept up by beams and impacts count
			// toward damage, score and quests.
			AddSpecialPieceArea(deleteSet);

			// Empty cells and drop pieces are skipped, so DeleteChain does not delete drop pieces.
			List<int> deleteIndexList = deleteSet.Where(i => GetPieceBase(i) != null && GetPieceBase(i).Attribute != StageData.PieceAttribute.DropPiece).OrderBy(i => i).ToList();
			List<PieceBase> deletePieces = deleteIndexList.Select(i => GetPieceBase(i)).ToList();
			int chargeCount = deletePieces.Count(p => p.Attribute == StageData.PieceAttribute.Charge);

			// ダメージ、スコア、クエスト
			battleManager.AddDamage(deletePieces, chain, chargeCount);
			scoreManager.AddScore(deletePieces.Count, chain);
			questProgressManager.SetScore(scoreManager.Score);
			foreach (PieceBase piece in deletePieces)
			{
				questProgressManager.AddDeletePiece(piece.Attribute);
			}
			// Picks the combo sound by chain, capped at the last one: chain 1 plays SE_COMB1, and
			// chains beyond the range play SE_COMB13.
			SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_COMB1 + Math.Min(chain, CommonSE.SE_COMB13 - CommonSE.SE_COMB1 + 1) - 1);
			Debug.Log("消去: " + lineCount + "ライン " + deletePieces.Count + "個 連鎖" + chain + " スコア" + scoreManager.Score);

			// 障害物のマスを壊す
			BreakFields(deleteSet);

			foreach (int index in deleteIndexList)
			{
				PieceBase piece = GetPieceBase(index);
				existSpecialPieceList.Remove(piece);
				SetPiece(index, null);
				// The slot is already null, so DropPieces can refill it while Delete plays the
				// removal.
				piece.Delete();
			}
			CountAdventDropPiece(deletePieces.Count);

			// Pause between removal and falling, set in the inspector.
			yield return new WaitForSeconds(pieceDeleteWaitTime);

			// A beam is placed only if its cell was emptied. createIndex is then cleared, so
			// cascades in this call never make beams.
			if (isCreateBeam && GetPieceBase(createIndex) == null)
			{
				PieceBase beam = CreatePiece(createAttribute, SpecialPieceType.Beam, createIndex);
				SetPiece(createIndex, beam);
				existSpecialPieceList.Add(beam);
				SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_ADDBEAM);
			}
			createIndex = -1;

			// 落下（いちばん下に着いたドロップピースは回収してまた落とす）
			do
			{
				// Drops, waits until every piece has settled, and repeats as long as a drop piece
				// was collected at the bottom.
				DropPieces();
				while (!CheckWaitUntilPiece())
				{
					yield return null;
				}
			}
			while (CollectDropPieces());

			// Lines formed by the fall start the next round; an empty list ends the chain.
			deleteList = FindDeleteLines(out lineCount);
		}
	}

	/// <summary>
	/// 消えるビームピースの行と列、インパクトピースのまわりのマスを消す範囲に加える（範囲に入った特殊ピースも発動する）
	/// </summary>
	private void AddSpecialPieceArea(HashSet<int> deleteSet)
	{
		// Breadth-first spread: a special piece caught in another special's area is queued and
		// fires too. HashSet.Add returns false for a cell already in the set, so each cell is
		// handled once.
		Queue<int> queue = new Queue<int>(deleteSet);
		while (queue.Count > 0)
		{
			int index = queue.Dequeue();
			PieceBase piece = GetPieceBase(index);
			if (piece != null && piece.Attribute == StageData.PieceAttribute.Impact)
			{
				// インパクトピースはまわりのマスを消す
				SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_GOIMPACT);
				int col = index % fieldWidth;
				// Covers the 3x3 block around the impact. Columns are clamped to the board, and
				// rows past the edges are skipped by the y and index checks. For example, an
				// impact at index 0 covers 0, 1, fieldWidth and fieldWidth + 1.
				for (int y = index / fieldWidth - 1; y <= index / fieldWidth + 1; y++)
				{
					for (int x = Math.Max(col - 1, 0); x <= Math.Min(col + 1, fieldWidth - 1); x++)
					{
						int i = y * fieldWidth + x;
						if (y >= 0 && i < pieces.Count && deleteSet.Add(i)) queue.Enqueue(i);
					}
				}
				continue;
			}
			if (piece == null || piece.SpecialPieceType != SpecialPieceType.Beam)
			{
				continue;
			}
			SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_GOBEAM);
			// row is the first index of the beam's row; the two loops add the whole row and the
			// whole column.
			int row = index / fieldWidth * fieldWidth;
			for (int i = 0; i < fieldWidth; i++)
			{
				if (deleteSet.Add(row + i)) queue.Enqueue(row + i);
			}
			for (int i = index % fieldWidth; i < pieces.Count; i += fieldWidth)
			{
				if (deleteSet.Add(i)) queue.Enqueue(i);
			}
		}
	}

	/// <summary>
	/// 消したマスと、その隣のピースを置けない障害物（コンクリート、侵食）のマスを1回ずつ壊す
	/// </summary>
	private void BreakFields(HashSet<int> deleteSet)
	{
		// Breaks every deleted cell, plus neighbouring cells that cannot hold a piece, once each.
		// The set keeps a blocker that touches two deleted cells from breaking twice.
		HashSet<int> breakSet = new HashSet<int>(deleteSet);
		foreach (int index in deleteSet)
		{
			int col = index % fieldWidth;
			// The left and right neighbours are -1 at the row edges; up and down are range-checked
			// below.
			foreach (int next in new[] { col > 0 ? index - 1 : -1, col < fieldWidth - 1 ? index + 1 : -1, index - fieldWidth, index + fieldWidth })
			{
				if (next >= 0 && next < fields.Count && !GetField(next).IsCanExistPiece())
				{
					breakSet.Add(next);
				}
			}
		}
		foreach (int index in breakSet)
		{
			Field field = GetField(index);
			// Dead zones and normal-only cells are never broken here.
			if (!field.IsDeadZone() && !field.IsNormalOnly())
			{
				field.FieldBreak(field.gameObject);
			}
		}
	}

	/// <summary>
	/// 侵食を壊さなかったムーブの後、侵食されたマスの隣のピースを1つ侵食する
	/// </summary>
	private void SpreadErosion()
	{
		if (breakErosion)
		{
			return;
		}
		// Candidates are flickable, non-drop pieces next to any eroded cell. Distinct keeps a
		// piece that touches two eroded cells from doubling its chance.
		List<int> targets = (from index in erosionPieceIndexList
							 from next in new[] { index % fieldWidth > 0 ? index - 1 : -1, index % fieldWidth < fieldWidth - 1 ? index + 1 : -1, index - fieldWidth, index + fieldWidth }
							 where next >= 0 && next < pieces.Count && CanFlick(next) && GetPieceBase(next).Attribute != StageData.PieceAttribute.DropPiece
							 select next).Distinct().ToList();
		if (targets.Count == 0)
		{
			return;
		}
		// One target is chosen at random each time erosion spreads.
		int target = targets[Random.Range(0, targets.Count)];
		Debug.Log("侵食: " + target);
		// The piece is removed with its effect first, then its cell is turned into an eroded
		// field.
		DirectPieceDestroy(GetPieceBase(target), true);
		GetField(target).SetErosionField();
	}

	/// <summary>
	/// 盤面にある特殊ピースをすべて発動させて、連鎖が終わったらコールバックを呼ぶ
	/// </summary>
	private IEnumerator ExistingSpecialPieceInvocation(Action callback)
	{
		// Waits for any running chain to end and for every piece to rest before reading the list.
		while (isChainRunning || !CheckWaitUntilPiece())
		{
			yield return null;
		}

		// Positions are read after the wait, since chains move and replace pieces. Pieces no
		// longer on the board give -1 and are left out.
		List<int> invocationList = existSpecialPieceList.Select(p => GetPieceIndex(p)).Where(i => i >= 0).ToList();
		if (invocationList.Count > 0)
		{
			isChainRunning = true;
			yield return StartCoroutine(DeleteChain(invocationList, 0, -1));
			// クリアが決まった後の発動は戦闘に数えない
			if (gameEndCallback == GameProgressManagementEvent_ShowFailureCut_In)
			{
				ProcBattleDamage();
			}
			isChainRunning = false;
		}

		// The wait event is cleared before the callback, so the callback can set a new one.
		SetPieceDeletedWaitEvent(null);
		callback();
	}

	/// <summary>
	/// クリアカットインのあいだに、残りターンの数だけビームピースを作っておく（置くのは後）
	/// </summary>
	private IEnumerator PreCreateResultBeamPiece()
	{
		Queue<PieceIndexSet> queue = new Queue<PieceIndexSet>();
		// Candidates are normal pieces that are neither drop nor impact pieces. Their indices are
		// shuffled so the beams go to random cells.
		List<int> indexList = (from piece in pieces
							   where piece != null &&
									 piece.SpecialPieceType == SpecialPieceType.Normal &&
									 piece.Attribute != StageData.PieceAttribute.DropPiece &&
									 piece.Attribute != StageData.PieceAttribute.Impact
							   select GetPieceIndex(piece)).ToList();
		ListValueShuffle(ref indexList);
		// One beam per remaining count, capped by the number of candidates. For example, 3 left
		// with 10 candidates makes 3 beams, and 5 left with 2 candidates makes 2.
		int count = Math.Min(GetCount(), indexList.Count);
		for (int i = 0; i < count; i++)
		{
			int index = indexList[i];
			PieceBase beam = CreatePiece(GetPieceBase(index).Attribute, SpecialPieceType.Beam, index);
			// The beam stays hidden and off the board; the slot keeps the old piece until the beam
			// is placed from preResultBeamPieceInfoQueue.
			beam.gameObject.SetActive(false);
			queue.Enqueue(new PieceIndexSet(index, beam));
			// Creates one beam per frame.
			yield return null;
		}
		// The queue is published only once it is complete.
		preResultBeamPieceInfoQueue = queue;
	}

	#endregion

	#region - ヒントとシャッフル -

	/// <summary>
	/// ラインを作れる入れ替えを探してヒントを準備する。なければシャッフルする
	/// </summary>
	private void CheckDeletableHint()
	{
		// The hint is locked before the search; on success the hint list gets the pair and the
		// idle wait starts again.
		LockDeletableHint();
		List<int> move = FindDeletableMove();
		if (move == null)
		{
			Debug.Log("消せる組がないのでシャッフル");
			StartShuffle();
			return;
		}

		// ゲーム中のシャッフルの後なら結果を表示してから再開する
		if (shuffleFinishedCallback != null && !isShuffleResultShowing)
		{
			// isShuffleResultShowing stops a second call during the display from starting another
			// coroutine.
			StartCoroutine(ShowShuffleResult());
		}

		// These are the cells that DeletableHintEvent_Wait highlights once the idle time runs out.
		showDeleteHintList.AddRange(move);
		deletableHintWaitTimeCount = 0;
		SetDeletableHintEvent(DeletableHintEvent_Wait);
	}

	/// <summary>
	/// ムーブを使い切った後など、ヒントの確認をしない
	/// </summary>
	private bool IsCancelCheckDeletableHint()
	{
		// On move stages, 0 or fewer moves left skips the check.
		return stageInfo.StageType == StageData.StageType.MoveLimit && gameProgressManagementCounter <= 0;
	}

	/// <summary>
	/// シャッフルしたピースを元の大きさに戻して、ゲームを再開する
	/// </summary>
	private IEnumerator ShowShuffleResult()
	{
		isShuffleResultShowing = true;
		// Waits the cached shuffle time, scales the pieces back over 0.3 seconds, and waits those
		// same 0.3 seconds before calling back.
		yield return new WaitForSeconds(pieceShuffleWaitTimeCache);
		foreach (PieceBase piece in pieceShuffleList)
		{
			if (piece == null)
			{
				continue;
			}
			// Colliders come back on so the pieces can be touched again.
			piece.GetComponent<BoxCollider2D>().enabled = true;
			TweenScale.Begin(piece.gameObject, 0.3f, Vector3.one);
		}
		yield return new WaitForSeconds(0.3f);
		isShuffleResultShowing = false;
		if (shuffleFinishedCallback != null)
		{
			shuffleFinishedCallback();
		}
	}

	/// <summary>
	/// ゲーム中のシャッフルが終わったので、入力と時間を戻す
	/// </summary>
	private void ShuffleFinished_GameResume()
	{
		// Cleared first, so the next CheckDeletableHint does not show a shuffle result again.
		shuffleFinishedCallback = null;
		_isInShuffleMovie = false;
		// Finds the telop by the name Unity gives an instantiated copy: the prefab's name plus
		// (Clone).
		GameObject telop = GameObject.Find(shuffleTelop.name + "(Clone)");
		if (telop != null)
		{
			Destroy(telop);
		}
		SetMainEvent(MainEvent_Main);
		// Only the time count restarts here; move stages keep whatever progress event was already
		// set.
		if (stageInfo.StageType == StageData.StageType.TimeLimit)
		{
			SetGameProgressManagementEvent(GameProgressManagementEvent_TimeCount);
		}
	}

	#endregion
}
