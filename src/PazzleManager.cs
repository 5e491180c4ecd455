/*
 * Runs the puzzle's shuffle, hint and end-of-game flow, mainly by swapping the single handler held
 * in gameProgressManagementEvent. The handlers shown advance by Time.deltaTime each time they run.
 * ClearCheck locks the game, waits through StartWaitUntilPieceStop until pieces settle, and then
 * installs gameEndCallback as that handler. The handler is either the angel drop cut-in
 * (move-limit stages then turn leftover turns into beam pieces before ShowClearResult) or the
 * failure cut-in that ends in ShowFailure. Shared flags such as isForeverLock,
 * shuffleFinishedCallback and isSecondImpactDuringExplosion gate when hints, shuffles and these
 * waits may proceed.
 */
#region define

#define DEBUG_LOG_OVERWRAP

#endregion

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// ゲーム開始処理と終了処理を呼び出したり、ドロップ追加のコルーチンを定義しているクラス
/// </summary>
public partial class PazzleManager : MonoBehaviour
{
	// Inspecterで設定できるパラメータ...////////////////////////////////////////////////

	/// <summary>
	/// ピースのサイズ
	/// </summary>
	[Tooltip("ピースのサイズ")]
	[SerializeField]
	private int pieceSize;

	/// <summary>
	/// シャッフル結果を表示するまでの待ち時間
	/// </summary>
	[Tooltip("シャッフル結果を表示するまでの待ち時間")]
	[SerializeField]
	private float pieceShuffleWaitTime;

	/// <summary>
	/// フィールドの横幅
	/// </summary>
	[Header("Field")]
	[Tooltip("フィールドの横幅")]
	[SerializeField]
	private int fieldWidth;

	/// <summary>
	/// フィールドの縦幅
	/// </summary>
	[Tooltip("フィールドの縦幅")]
	[SerializeField]
	private int fieldHeight;

	/// <summary>
	/// [お題]ダイアログのオブジェクト
	/// </summary>
	[Tooltip("[お題]ダイアログのオブジェクト")]
	[SerializeField]
	[Header("Dialog Prefabs")]
	private GameObject topicDialogPrefab;

	/// <summary>
	/// [クリアリザルト]ダイアログのオブジェクト
	/// </summary>
	[Tooltip("[クリアリザルト]ダイアログのオブジェクト")]
	[SerializeField]
	private GameObject clearResultPrefab;

	/// <summary>
	/// [失敗画面]ダイアログのオブジェクト
	/// </summary>
	[Tooltip("[失敗画面]ダイアログのオブジェクト")]
	[SerializeField]
	private GameObject failureDialogPrefab;

	/// <summary>
	/// スコア管理クラス
	/// </summary>
	[Tooltip("スコア管理クラス")]
	[SerializeField]
	[Header("Managers")]
	private ScoreManager scoreManager;

	/// <summary>
	/// クエスト進捗管理クラス
	/// </summary>
	[Tooltip("クエスト進捗管理クラス")]
	[SerializeField]
	private QuestProgressManager questProgressManager;

	/// <summary>
	/// 戦闘管理クラス
	/// </summary>
	[Tooltip("戦闘管理クラス")]
	[SerializeField]
	private BattleManager battleManager;

	/// <summary>
	/// カウンタ管理クラス
	/// </summary>
	[Tooltip("カウンタ管理クラス")]
	[SerializeField]
	private CounterManager counterManager;

	/// <summary>
	/// リザルト画面でDestroyするGameObjectたち
	/// </summary>
	[Tooltip("リザルト画面でDestroyするGameObjectたち")]
	[SerializeField]
	[Header("Others")]
	private GameObject[] resultDestroyObjects;

	/// <summary>
	/// シャッフル時に表示するSWF
	/// </summary>
	[Tooltip("シャッフル時に表示するSWF")]
	[SerializeField]
	private GameObject shuffleTelop;

	/// <summary>
	/// カウンタエフェクト
	/// </summary>
	[Tooltip("カウンタエフェクト")]
	[SerializeField]
	private MovieClipBehaviour counterEffect;

	// ゲーム進行管理関連...////////////////////////////////////////////////////////////

	/// <summary>
	/// ゲーム進行管理クラスのイベント
	/// </summary>
	private Action gameProgressManagementEvent;

	/// <summary>
	/// ステージ情報
	/// </summary>
	private StageData.StageInformation stageInfo;

	/// <summary>
	/// ディソード減少停止フラグ
	/// </summary>
	private bool breakErosion;

	/// <summary>
	/// 加算されたディソード
	/// </summary>
	private int addErosion;

	/// <summary>
	/// 消去誘発中の2発目の消去が始まったか（消去誘発中にボスのカウンターを受けたか）
	/// </summary>
	private bool isSecondImpactDuringExplosion;

	/// <summary>
	/// システム上の操作をすべて禁止するフラグ
	/// </summary>
	private bool isForeverLock;

	/// <summary>
	/// シャッフル終了後に実行するコールバック
	/// </summary>
	private Action shuffleFinishedCallback;

	/// <summary>
	/// シャッフルを実行するさらに前のシャッフル時間を保持するためのキャッシュ変数
	/// </summary>
	private float pieceShuffleWaitTimeCache;

	/// <summary>
	/// CheckDeletableHint()が呼ばれてからIsCancelCheckDeletableHint()が呼ばれるまでのあいだ立てるフラグ
	/// </summary>
	private bool isExclusiveCheckDeletableHint;

	/// <summary>
	/// EgameProgressManagementExecuterが管理する、時間またはターン数を保持する変数
	/// </summary>
	private float gameProgressManagementCounter;

	/// <summary>
	/// 残りターン数を経過時間で減らしていくために保持する変数
	/// </summary>
	private float gameClearCounter;

	/// <summary>
	/// エンジェルドロップカットインを表示している時間のカウンタ
	/// </summary>
	private float angelDropCut_inDisplayTimeCount;

	/// <summary>
	/// 失敗カットインを表示している時間のカウンタ
	/// </summary>
	private float failureCut_InDisplayTimeCount;

	/// <summary>
	/// 残りターン数を消費して発生するビームピースの消費間隔のカウンタ
	/// </summary>
	private float setResultBeamPieceWaitTimeCount;

	/// <summary>
	/// 残りターン数を消費して発生するビームピースの消費間隔
	/// </summary>
	[Header("Result")]
	[Tooltip("残りムーブ数の分だけビームピースを生成する際の間隔")]
	[SerializeField]
	private float setResultBeamPieceWaitTime;

	/// <summary>
	/// 残りターン数を消費して発生するビームピースの消費間隔を一回ごとに除算するための除数
	/// </summary>
	[Tooltip("残りムーブ数の分だけビームピースを生成する際の間隔に対する除数")]
	[SerializeField]
	private float setResultBeamPieceWaitTimeDivisor;

	/// <summary>
	/// 残りターン数を消費して発生するビームピースを起動させるまでの待機時間
	/// </summary>
	[Tooltip("残りムーブ数の分に応じて生成したビームピースを発動させるまでの待機時間")]
	[SerializeField]
	private float setResultBeamPieceBreakWaitTime;

	/// <summary>
	/// 事前に生成するビームピースの生成情報キュー
	/// </summary>
	private Queue<PieceIndexSet> preResultBeamPieceInfoQueue;
	/// <summary>
	/// Holds shuffled board indices of normal, non-drop pieces, rebuilt after the angel drop cut-in
	/// once existing special pieces have been invoked.
	/// </summary>
	private Queue<int> canCreateResultBeamPieceIndexQueue;

	/// <summary>
	/// ピースの消去を待つ処理のフラグ
	/// </summary>
	private bool isPieceDeletedWait;

	/// <summary>
	/// ゲーム終了時のコールバック
	/// </summary>
	private Action gameEndCallback;

	/// <summary>
	/// エンジェルドロップカットインの表示時間
	/// </summary>
	[Tooltip("エンジェルドロップカットインの表示時間")]
	[SerializeField]
	[Header("Dialog Parameters")]
	private float angelDropCut_inDisplayTime;

	/// <summary>
	/// 失敗時カットインの表示時間
	/// </summary>
	[Tooltip("失敗時カットインの表示時間")]
	[SerializeField]
	private float failureCut_InDisplayTime;

	/// <summary>
	/// ピースを格納するリスト
	/// </summary>
	private List<PieceBase> pieces;

	/// <summary>
	/// 消去ヒントを表示した座標を登録しておくリスト
	/// </summary>
	private List<int> showDeleteHintList;

	/// <summary>
	/// ピース自体をシャッフルするためのリスト
	/// </summary>
	private List<PieceBase> pieceShuffleList;

	/// <summary>
	/// シャッフル開始時に所属するワールドのクリアフラグを参照する処理が実施済みであるフラグ
	/// </summary>
	private bool isInitializeShuffle;

	/// <summary>
	/// UI上部のポーズテキスト
	/// </summary>
	[SerializeField]
	private Pause PauseButton;

	/// <summary>
	/// 存在する特殊ピースのリスト
	/// </summary>
	private List<PieceBase> existSpecialPieceList;

	/// <summary>
	/// When true, the move-limit angel drop cut-in is shown for 1 second instead of 3.0.
	/// </summary>
	private bool _finByImpactImact = false;

	/// <summary>
	/// Set when the shuffle telop is spawned; while true, StartShuffle spawns no further telop.
	/// </summary>
	private bool _isInShuffleMovie = false;

	/// <summary>
	/// Incremented on every OnCheckDeletableHint call and appended to its log lines, so the
	/// messages from one call can be matched up.
	/// </summary>
	private int _debugA;

	/// <summary>
	/// Last value sent to the counter, so the glow effect fires only on the step into 5 and not on
	/// every frame that shows 5.
	/// </summary>
	private int prevCount;

    /// <summary>
    /// Looked up here by the keys "Dialogs" and "DialogBack"; a missing key throws
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<string, GameObject> flashDict;

	/// <summary>
	/// Rebuilds the board until no match exists. Shufflable pieces are pulled out, shuffled and
	/// merged back around the fixed cells, and each pass is rejected while any line can already be
	/// cleared.
	/// </summary>
	private void StartShuffle()
	{
		// Outside the initial shuffle, pieces still in motion defer the whole shuffle to a
		// per-frame retry.
		if (!CheckWaitUntilPiece() && !isInitializeShuffle)
		{
			// ピースが完全に止まるのを待つ
			StartCoroutine(ShuffleWaitCoroutine());
			return;
		}

		// The initial shuffle has no scale-out animation, so it needs no display wait and sets no
		// resume callback.
		if (isInitializeShuffle)
		{
			// 初期化時のシャッフルでは避けるアニメーションを行わないため、直ちに実行
			pieceShuffleWaitTimeCache = 0;
		}
		else
		{
			// シャッフル結果を表示するのを待つ
			pieceShuffleWaitTimeCache = pieceShuffleWaitTime;

			// シャッフル終了後にコールバックを実行して、ゲーム再開処理を行う
			shuffleFinishedCallback = ShuffleFinished_GameResume;
		}

		// シャッフル前に入力を受け付けなくロック
		SetMainEvent(Event_None);

		// Only time-limit stages have a running progress handler to pause, so the countdown cannot
		// expire mid-shuffle.
		if( stageInfo.StageType == StageData.StageType.TimeLimit)
		{
			// シャッフル前にディソード減少を止める
			SetGameProgressManagementEvent(Event_None);
		}


		// シャッフル開始の演出
		if (!isSecondImpactDuringExplosion && !isInitializeShuffle && !_isInShuffleMovie)
		{
			// The flag is set before spawning, so a second StartShuffle call while it is true
			// skips the telop.
			_isInShuffleMovie = true;
			GameObject shuffleTelopObject = Instantiate(shuffleTelop) as GameObject;
			MovieClipBehaviour mc = shuffleTelopObject.GetComponent<MovieClipBehaviour>();
			mc.movieClip.gotoAndPlay("Display");
		}

		// The list holds shuffled pieces; the dictionary maps each index that must not move to the
		// piece that stays there.
		pieceShuffleList.Clear();
		Dictionary<int, PieceBase> pieceShuffleDict = new Dictionary<int, PieceBase>();

		// シャッフルする
		while (true)
		{
			// ピースの個数に満たないダミーのピース情報が生成されていた場合空の配列要素になるので、シャッフルリストのクリアを行う
			pieceShuffleDict.Clear();
			pieceShuffleList.Clear();
			// Each pass reads the pieces currently on the board, which the previous pass has
			// already rearranged through SetPiece.
			for (int i = 0; i < pieces.Count; i++)
			{
				PieceBase piece = GetPieceBase(i);
				if (isInitializeShuffle)
				{
					// For the initial shuffle, flickable cells holding normal non-drop pieces are
					// shuffled, and their pieces are hidden until placed.
					if (GetField(i).IsFlickPossible() && piece != null && piece.SpecialPieceType == SpecialPieceType.Normal && piece.Attribute != StageData.PieceAttribute.DropPiece)
					{
						// シャッフルはシャッフルリストに移す
						piece.gameObject.SetActive(false);
						pieceShuffleList.Add(piece);
						continue;
					}
				}
				else
				{
					// During play, only normal-only cells are shuffled. The collider is disabled
					// so the piece cannot be grabbed while it shrinks to zero scale over 0.6 s.
					if (GetField(i).IsNormalOnly() && piece != null && piece.SpecialPieceType == SpecialPieceType.Normal && piece.Attribute != StageData.PieceAttribute.DropPiece)
					{
						// シャッフルはシャッフルリストに移す
						piece.GetComponent<BoxCollider2D>().enabled = false;
						TweenScale.Begin(piece.gameObject, 0.6f, Vector3.zero);
						pieceShuffleList.Add(piece);
						continue;
					}
				}

				// シャッフルされないマスはディクショナリに入れる
				pieceShuffleDict.Add(i, piece);
			}

			// シャッフルリストをシャッフルする
			ListValueShuffle(ref pieceShuffleList);

			// シャッフルされないマスにふさわしいピースをシャッフルリストに挿入
			foreach (var info in pieceShuffleDict)
			{
				// Inserting by key restores fixed pieces to their own index when keys come in
				// ascending order, as the loop above adds them. For example, fixed X at 0 and Y at
				// 3 with shuffled [c,a,b] become [X,c,a,b] and then [X,c,a,Y,b].
				pieceShuffleList.Insert(info.Key, info.Value);
			}


			for (int count = 0; count < pieceShuffleList.Count; count++)
			{
				// Writes the merged order back, so index n of the list becomes board cell n.
				SetPiece(count, pieceShuffleList[count]);
			}

			// 消去パターンができるか判定する
			bool isDeletePossible = true;
			for (int i = 0; i < pieceShuffleList.Count; i++)
			{
				// A match is checked through cell i from both sides: horizontally at i and i-1,
				// and vertically at i and the cell one row up. Any hit sets isDeletePossible to
				// false and forces another pass.
				if (CheckHorizon(i) || CheckHorizon(i - 1) || CheckVertical(i - fieldWidth) || CheckVertical(i))
				{
					// 消去パターンあり
					isDeletePossible = false;
					break;
				}
			}

			// ループ終了のフラグを立てる
			if (isDeletePossible)
			{
				// ピースのセットが終わったので、所定の座標に戻す
				if (isInitializeShuffle)
				{
					// Initial placement puts every piece one board-height above its cell. With
					// fieldWidth 7, fieldHeight 7 and pieceSize 100, index 9 (column 2, row 1)
					// goes to (200, 800), and PieceRegenerateStart then takes over.
					for (int cnt = 0; cnt < pieceShuffleList.Count; cnt++)
					{
						if (pieceShuffleList[cnt] == null)
						{
							continue;
						}
						pieceShuffleList[cnt].transform.localPosition = new Vector2(cnt % fieldWidth * pieceSize, cnt / fieldWidth * pieceSize + (pieceSize * fieldHeight));
					}

					PieceRegenerateStart();
				}
				else
				{
					for (int cnt = 0; cnt < pieceShuffleList.Count; cnt++)
					{
						if (pieceShuffleList[cnt] == null)
						{
							continue;
						}
						// In-play placement puts each piece directly on its cell with fixed
						// offsets. With fieldWidth 7 and pieceSize 100, index 9 goes to (244,
						// 145).
						pieceShuffleList[cnt].transform.localPosition = new Vector2(cnt % fieldWidth * pieceSize + 44, cnt / fieldWidth * pieceSize + 45);
					}
				}

				break;
			}
		}
		// Hints are re-evaluated against the new arrangement as soon as it is in place.
		CheckDeletableHint();
	}

	/// <summary>
	/// Polls once per frame. Each retry starts a fresh coroutine instead of looping, and
	/// StartShuffle runs the first frame every piece reports the Wait state.
	/// </summary>
	IEnumerator ShuffleWaitCoroutine()
	{
		yield return null;

		if (CheckWaitUntilPiece())
		{
			// シャッフルを開始
			StartShuffle();
		}
		else
		{
			StartCoroutine(ShuffleWaitCoroutine());
		}
	}

	/// <summary>
	/// ヒント表示を行っていい状態かどうかをチェックし、行っていい状態であればヒント表示を行う
	/// </summary>
	private void OnCheckDeletableHint()
	{
		// Counts calls, including the rejected ones, for the log lines below.
		_debugA++;
		// 排他中やロック中でないかをチェックする
		if (isExclusiveCheckDeletableHint)
		{
			Debug.LogError("OnCheckDeletableHint isExclusiveCheckDeletableHint:" + _debugA);
			return;
		}
		if (isForeverLock)
		{
			Debug.LogError("OnCheckDeletableHint forever locak:" + _debugA);
			return;
		}

		// 排他フラグを立てる
		isExclusiveCheckDeletableHint = true;
		Debug.LogError("OnCheckDeletableHint 1:" + _debugA);
		// 残りターン数に応じたピースを生成する際にピースの生成待ちを行うかどうかのフラグを立てる
		SetPieceDeletedWaitEvent(PieceDeletedWait);

		Debug.LogError("OnCheckDeletableHint 2::" + _debugA);
		StartCoroutine(WaitUntilPieceStop(() =>
		{
			// 止まったらチェックする
			Debug.LogError("OnCheckDeletableHint 3:" + _debugA);
			// The game may have been locked while pieces were settling, so the lock is checked
			// again. Every exit from this callback lowers the exclusive flag.
			if (isForeverLock)
			{
				Debug.LogError("OnCheckDeletableHint forever locak 2");
				isExclusiveCheckDeletableHint = false;
				return;
			}

			Debug.LogError("OnCheckDeletableHint 4:" + _debugA);
			// キャンセル処理に関わる内容を先にチェックする
			if (IsCancelCheckDeletableHint())
			{
				isExclusiveCheckDeletableHint = false;
				Debug.LogError("OnCheckDeletableHint Cancel:" + _debugA);
				
				return;
			}

			CheckDeletableHint();


			Debug.LogError("OnCheckDeletableHint 5:" + _debugA);
			// チェック終わったので判定フラグを降ろす
			isExclusiveCheckDeletableHint = false;
		}));
	}

	/// <summary>
	/// ヒントを表示したピースを元のマテリアルに戻すメソッド
	/// </summary>
	private void LockDeletableHint()
	{
		// ヒントを表示したピースをすべて非表示にする
		SetDeletableHintEvent(Event_None);
		// Positions whose piece has since been removed are skipped, and the whole list is cleared
		// afterwards either way.
		foreach (int pos in showDeleteHintList)
		{
			PieceBase piece = GetPieceBase(pos);
			if (piece == null)
				continue;

            if (GetPieceBase(pos) != null)
            {
				GetPieceBase(pos).HideHint();
            }
		}
		// ヒント表示のリストにたまったピースを削除
		showDeleteHintList.Clear();
	}

	/// <summary>
	/// ゲーム進行管理クラスのイベント
	/// </summary>
	/// <param name="setEvent">イベントのデリゲート</param>
	private void SetGameProgressManagementEvent(Action setEvent)
	{
		// Only one handler is held, so setting a new one drops the previous handler, and
		// Event_None effectively pauses progress.
		gameProgressManagementEvent = setEvent;
	}

	/// <summary>
	/// Invoked when the tutorial bonus dialog closes. It unpauses and re-enters ClearCheck, which
	/// re-runs the angel drop handler with the bonus flag already set.
	/// </summary>
	public bool TutorialBonusEndCallback(AlertDialog.CurrentStatus sts, int buttonIndex)
	{
		NoticeGamePause(false, false);
		ClearCheck();
		return true;
	}

	/// <summary>
	/// During the initial shuffle the timer is held at the stage's full StageParameter. Time-up is
	/// detected on the ceiling of the remaining time. For example, 0.01 s gives 1 and keeps
	/// running, but after subtracting 0.016 the ceiling is 0 and time is up.
	/// </summary>
	private void GameProgressManagementEvent_TimeCount()
	{
		if (isInitializeShuffle)
		{
			gameProgressManagementCounter = stageInfo.StageParameter;
		}
		int cnt = (int)Mathf.Ceil(gameProgressManagementCounter);
		if (cnt <= 0)
		{
			// 時間切れ
			gameProgressManagementCounter = 0;

			// The shuffle callback is cleared first so that LockGame also hides the hints and no
			// resume runs after time-up.
			shuffleFinishedCallback = null;
			LockGame();

			// 制限時間切れ後にディソード増減イベントを消して処理負荷を軽減する
			SetGameProgressManagementEvent(Event_None);

			// With special pieces still on the board, the telop and dialog are shown before those
			// pieces are invoked.
			if (existSpecialPieceList.Count != 0)
			{
				Dialogs.instance.AD_Telop_UP();
                flashDict["Dialogs"].SetActive(true);
			}

			// A second impact in progress must finish before the remaining special pieces are
			// invoked.
			if (isSecondImpactDuringExplosion)
			{
				Debug.LogError("isSecondImpactDuringExplosion isSecondImpactDuringExplosion isSecondImpactDuringExplosion");
				StartCoroutine(WaitSecondImpactDuringExplosionFin());
			}
			else
			{
				StartWaitUntilPieceStop(() =>
					{
						Debug.LogError("StartExistingSpecialPieceInvocation Begin 1");
						StartExistingSpecialPieceInvocation(ClearCheck);
					});
			}
		}
		else
		{
			// The displayed value is refreshed every frame while time remains, which is also what
			// can trigger the glow at 5.
			gameProgressManagementCounter -= Time.deltaTime;
			SetCounterManagerCount();
		}
	}

	/// <summary>
	/// Polls the flag each frame, then takes the same settle-and-invoke path as the normal time-up
	/// branch, ending in ClearCheck.
	/// </summary>
	public IEnumerator WaitSecondImpactDuringExplosionFin()
	{
		while (true)
		{
			if (!isSecondImpactDuringExplosion)
			{
				break;
			}
			yield return null;
		}

		StartWaitUntilPieceStop(
						() =>
						{
							Debug.LogError("StartExistingSpecialPieceInvocation Begin");
							StartExistingSpecialPieceInvocation(ClearCheck);
						});
	}

	/// <summary>
	/// Only watches for the turn count reaching zero; turns are deducted in AddingMoveCount.
	/// </summary>
	private void GameProgressManagementEvent_MoveCount()
	{
		// 0以下になったら終了
		if (gameProgressManagementCounter <= 0)
		{
			// 終了時のコールバック
			gameEndCallback = GameProgressManagementEvent_ShowFailureCut_In;

			// ClearCheck swaps the running handler out through StartWaitUntilPieceStop, so this
			// check does not fire again on later frames.
			ClearCheck();
		}

		// ムーブ数の場合、実際に動作を起こした場合に減算処理が走る（StartShuffle or MouseDrop or TouchDrop）
		// ムーブ数の減算処理...AddMove()
	}

	/// <summary>
	/// エンジェルドロップカットイン表示処理
	/// </summary>
	private void GameProgressManagementEvent_ShowAngelDropCut_in()
	{
		// Snapshots the remaining turns so FixedCountScroll can count the display down separately
		// while the real counter is spent on beam pieces.
		gameClearCounter = gameProgressManagementCounter;

		// ディソード減少停止フラグ
		breakErosion = true;

		// ディソード注入を0にする
		addErosion = 0;

		// The stage-1 tutorial shows its bonus explanation once. The flag is set to 1 before
		// returning, so when TutorialBonusEndCallback re-enters through ClearCheck the normal path
		// runs.
		if (TutorialController.nowStage == TutorialController.TutorialStage.STAGE1 && TutorialController.Tutorial1EndBonusflag == 0)
        {
			NoticeGamePause(true, false);
			SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialogFlexible(TutorialBonusEndCallback,
				AlertDialog.ButtonType.OK,
				"やったね！ゲームクリア！" + "\n" + "左上の「ターン」が" + "\n" + "残っていると" + "\n" + "ターンボーナスが発動！" + "\n" +
					"残っているターン数が" + "\n" + "ビームピースに変化するぞ！", 600, string.Empty);
			TutorialController.Tutorial1EndBonusflag = 1;
			return;
		}
		// For move-limit stages the inspector value of the display time is overridden here on
		// every run.
		if (stageInfo.StageType == StageData.StageType.MoveLimit)
		{
			// インパクトインパクトで終わった場合の特例
			if (_finByImpactImact)
			{
				angelDropCut_inDisplayTime = 1;
			}
			else
			{
				angelDropCut_inDisplayTime = 3.0f;
			}
			Debug.LogError("angelDropCut_inDisplayTime:" + angelDropCut_inDisplayTime);
		}
		// The counter runs down from at least the display time. The first run sets up the telop,
		// input block and beam-piece queue. Middle runs keep the dialog visible. Reaching zero
		// hands over to special-piece invocation. With display time 3, this takes about 3 seconds
		// of frames.
		if (angelDropCut_inDisplayTimeCount >= angelDropCut_inDisplayTime)
		{
			Dialogs.instance.AD_Telop_UP();
			// Disabling every collider under "Origin" stops further board input during the clear
			// sequence.
			BoxCollider2D[] box = GameObject.Find("Origin").GetComponentsInChildren<BoxCollider2D>();
			foreach (BoxCollider2D b in box) b.enabled = false;
			if (stageInfo.StageType == StageData.StageType.MoveLimit)
			{
				StartCoroutine(PreCreateResultBeamPiece());
			}
			else
			{
				// Time-limit stages need no precreated beam pieces, but an empty queue lets the
				// null check below pass.
				preResultBeamPieceInfoQueue = new Queue<PieceIndexSet>();
			}

            flashDict["Dialogs"].SetActive(true);
		}
		else
		{
			if (angelDropCut_inDisplayTimeCount <= 0)
			{
				// Move-limit stages hold at zero until preResultBeamPieceInfoQueue has been
				// assigned. Returning here also skips the decrement, so the count stays at or
				// below zero.
				if (preResultBeamPieceInfoQueue == null && stageInfo.StageType == StageData.StageType.MoveLimit)
				{
					// 事前生成が終わるまで待つ
					return;
				}

				// フラグを降ろす
				angelDropCut_inDisplayTimeCount = 0;

				// カットイン表示終了だから、残りターンを示るカウンタの用途で使用していたディソードの処理を終了
				SetGameProgressManagementEvent(Event_None);

				// 消去誘発の実行を待つ
				StartExistingSpecialPieceInvocation(() =>
					{
						if (stageInfo.StageType == StageData.StageType.TimeLimit)
						{
							// クリアリザルトの表示
							ShowClearResult();
						}
						else
						{
							// 残りターンをビームピースに変換してからクリアリザルト表示

							// 特殊ピース以外で、ドロップではないピースのインデックス配列を取得
							List<int> curPiecesIndexList = (from piece in pieces
															where piece != null &&
																  piece.SpecialPieceType == SpecialPieceType.Normal &&
																  piece.Attribute != StageData.PieceAttribute.DropPiece
															select GetPieceIndex(piece)
															).ToList();
							// それらをシャッフルしてキューに入れる
							ListValueShuffle(ref curPiecesIndexList);
							canCreateResultBeamPieceIndexQueue = new Queue<int>(curPiecesIndexList);
							// Updateに残りターン数を生成するイベントを設定
							SetGameProgressManagementEvent(GameProgressManagementEvent_SetResultBeamPiece);
							// ターンカウンタのカウントを減少
							StartCoroutine(FixedCountScroll());
						}

					});
				// Returns without decrementing, because the handler has already been replaced by
				// Event_None or the beam-piece handler.
				return;
			}
			else
			{
				// ダイアログを表示する
				if (!flashDict["Dialogs"].GetComponent<MeshRenderer>().enabled)
				{
					flashDict["Dialogs"].GetComponent<MeshRenderer>().enabled = true;
				}
			}
		}
		angelDropCut_inDisplayTimeCount -= Time.deltaTime;
	}

	/// <summary>
	/// ゲームクリアで対象のModeに合わせて処理し仕様が被ってる処理を固定する
	/// </summary>
	/// <returns>The count scroll.</returns>
	private IEnumerator FixedCountScroll()
	{
		// The first loop waits until the first beam piece has consumed a turn, then shows the
		// snapshot minus one. The second loop counts the display down to 0, pacing by the
		// shrinking interval with a 0.1 s floor. For example, a snapshot of 5 shows 4 when the
		// real counter reaches 4, then 3, 2, 1, 0.
		while (true)
		{
			// ターン前のカウンター以下になったらカウントダウン開始
			if (gameClearCounter > gameProgressManagementCounter)
			{
				gameClearCounter--;
				SetCounterManagerCount_Clear();
				break;
			}
			yield return null;
		}
		while (true)
		{
			// カウントが0になるまで表示を更新する
			if (setResultBeamPieceWaitTime >= 0.1f)
			{
				gameClearCounter--;
				yield return new WaitForSeconds(setResultBeamPieceWaitTime);
			}
			else
			{
				gameClearCounter--;
				yield return new WaitForSeconds(0.1f);
			}

			SetCounterManagerCount_Clear();
			if (gameClearCounter <= 0)
				break;
		}
	}

	/// <summary>
	/// 残りターン数を消去しつつビームを発生させる処理（残りターン数が0になったら発生させたビームが起動するまで待つのもここで）
	/// </summary>
	private void GameProgressManagementEvent_SetResultBeamPiece()
	{
		// 残りターン数が0になったらビームピースを発動させるまでの待ち時間(演出関連含む)を設けて、待ち時間がたったらクリアセレモニー生成
		if (gameProgressManagementCounter <= 0)
		{
			// Once the turns are spent, the elapsed time keeps accumulating from the last spawn
			// until setResultBeamPieceBreakWaitTime, then the result is shown after the special
			// pieces fire.
			if (setResultBeamPieceWaitTimeCount >= setResultBeamPieceBreakWaitTime)
			{
				// 時間カウント初期化
				setResultBeamPieceWaitTimeCount = 0;
				// 残りターン数を示すためのディソードの処理を終了
				SetGameProgressManagementEvent(Event_None);

				// 発動待機終了だからクリアリザルト表示へ移行する
				StartExistingSpecialPieceInvocation(ShowClearResult);
				return;
			}
		}
		else
		{
			// 残りターン回してピース発生させるタイミングはSEと合わせておく
			if (setResultBeamPieceWaitTimeCount >= setResultBeamPieceWaitTime)
			{
				// Each interval plays the beam SE, places one precreated piece if any remain, and
				// always spends one turn, even when the queue is already empty.
				SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_ADDBEAM);
				// 時間カウント初期化
				setResultBeamPieceWaitTimeCount = 0;

				if (preResultBeamPieceInfoQueue.Count > 0)
				{
					// ソートされた後のキューからピースを作っていく
					PieceIndexSet indexAndPiece = preResultBeamPieceInfoQueue.Dequeue();
				
					// The piece currently at the target index is destroyed before the prepared
					// beam piece is activated there and registered as an existing special piece.
					DirectPieceDestroy(GetPieceBase(indexAndPiece.Index), false);
                    indexAndPiece.Piece.gameObject.SetActive(true);
					SetPiece(indexAndPiece.Index, indexAndPiece.Piece);
					existSpecialPieceList.Add(indexAndPiece.Piece);

				}

				gameProgressManagementCounter -= 1;

				// 残りターン数を消費する間隔を減らしてすごい勢いでビームピース生成するようにする
				setResultBeamPieceWaitTime -= setResultBeamPieceWaitTime / setResultBeamPieceWaitTimeDivisor;
			}
		}
		// 経過時間の加算
		setResultBeamPieceWaitTimeCount += Time.deltaTime;
	}

	/// <summary>
	/// 失敗カットインの表示
	/// </summary>
	private void GameProgressManagementEvent_ShowFailureCut_In()
	{
		// The counter starts at the display time, and the first run builds the failure dialog.
		// Once it drops below 0, it is reset to the display time so a later failure starts with
		// setup again, and the handler stops.
		if (failureCut_InDisplayTimeCount >= failureCut_InDisplayTime)
		{
            GameObject.Find("PauseButton").GetComponent<UIButton>().enabled = false;
			BoxCollider2D[] box = GameObject.Find("Origin").GetComponentsInChildren<BoxCollider2D>();
			foreach (var b in box) b.enabled = false;
			SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM(CommonBGM.BGM_PUZZLE_LOSE_JINGLE, true);

            GameObject failureDialog = flashDict["Dialogs"];
            failureDialog.SetActive(true);
			failureDialog.transform.localPosition = new Vector3(0,0,0);

            GameObject failureDialogBack = flashDict["DialogBack"];
            failureDialogBack.SetActive(true);
            // The delegate is bound to OnTapAnimation by its name as a string, so renaming that
            // method breaks the tap. The failure dialog is passed as its first parameter.
            EventDelegate del = new EventDelegate(this, "OnTapAnimation");
			del.parameters[0].obj = failureDialog;
            failureDialogBack.GetComponentInChildren<UIEventTrigger>().onClick.Add(del);

			failureDialog.GetComponent<MeshRenderer>().enabled = true;
		}
		else if (failureCut_InDisplayTimeCount < 0)
		{
			// フラグを戻す
			failureCut_InDisplayTimeCount = failureCut_InDisplayTime;

			// タイムアップ処理の終了
			SetGameProgressManagementEvent(Event_None);
			return;
		}

		failureCut_InDisplayTimeCount -= Time.deltaTime;
	}

	/// <summary>
	/// Slides the dialog to y=420 over 0.5 s. onFinished is cleared before adding OnTweenEnd, so
	/// repeated taps do not stack multiple finish handlers on the tween component.
	/// </summary>
	private void OnTapAnimation(GameObject noTimeDialog)
	{
		TweenPosition.Begin(noTimeDialog, 0.5f, new Vector3(0, 420, 0));

		noTimeDialog.GetComponent<TweenPosition>().onFinished.Clear();
		EventDelegate del = new EventDelegate(this, "OnTweenEnd");
		noTimeDialog.GetComponent<TweenPosition>().onFinished.Add(del);
	}

	private void OnTweenEnd()
	{
		// Removes the tap handler so a tap cannot restart the slide, then opens the failure
		// screen.
		GameObject failureDialogBack = flashDict["DialogBack"];
		failureDialogBack.GetComponentInChildren<UIEventTrigger>().onClick.Clear();
		ShowFailure();
	}

	/// <summary>
	/// 戦闘後であればムーブ数の消費を行う
	/// </summary>
	private void AddingMoveCount()
	{
		// ムーブ数制限タイプのときだけ減算処理を通す
		if (stageInfo.StageType != StageData.StageType.MoveLimit)
		{
			// Only move-limit stages spend turns here. Each call otherwise removes one turn and
			// refreshes the counter, which can start the glow at 5.
			return;
		}

		// ターンを減らしていく
		gameProgressManagementCounter -= 1;

		// ターン減ったので表示更新
		SetCounterManagerCount();
	}

	/// <summary>
	/// ゲーム残りターン数を示すイベントの初期化
	/// </summary>
	private void GameProgressManagementEventInit()
	{
		// Time-limit stages get no handler here, so only move-limit stages start with the turn
		// watcher installed.
		if (stageInfo.StageType == StageData.StageType.MoveLimit)
		{
			SetGameProgressManagementEvent(GameProgressManagementEvent_MoveCount);
		}
	}

	/// <summary>
	/// カウンターの表示値を設定する
	/// </summary>
	private void SetCounterManagerCount()
	{
		// Shows the ceiling of the counter and fires the glow once on entering 5 unless
		// CheckEjection is true. For example, prevCount 6 and counter 4.99 give 5 and start the
		// effect. The next frame still shows 5 but does not restart it.
		int count = (int)Mathf.Ceil(gameProgressManagementCounter);
		counterManager.SetCount(count);
        if(count == 5 && prevCount != 5 && battleManager.CheckEjection() == false)
        {
            StartCoroutine(SetCounterManagerCount_Effect());
        }
		prevCount = count;
	}

	/// <summary>
	/// クリア直前のカウンターの表示値を設定する
	/// </summary>
	private void SetCounterManagerCount_Clear()
	{
		// Uses the separate clear-time counter, so the display can lag behind the turns already
		// spent on beam pieces.
		int count = (int)Mathf.Ceil(gameClearCounter);
		counterManager.SetCount(count);
	}

	private IEnumerator SetCounterManagerCount_Effect()
	{
		// カウンターの数値が残り5になってから0.4秒後にかがやかせる
		yield return new WaitForSeconds(0.4f);
		counterEffect.movieClip.gotoAndPlay("Display");
	}
	
    /// <summary>
	/// ステージクリア時のお題を表示する
	/// </summary>
	private void ShowTopic()
	{
		// CloseTopicDialog runs when the topic dialog reports it is closed.
		GameObject topicDialog = (GameObject)Instantiate(topicDialogPrefab);
		topicDialog.GetComponent<Topic>().PrepareDialog(stageInfo, () => CloseTopicDialog());
	}

	/// <summary>
	/// クリアリザルトを表示する
	/// </summary>
	private void ShowClearResult()
	{
		// タップ中にクリアしても処理が走らないようにする
		// 二回通らないようにする
		if (GameObject.Find(clearResultPrefab.name + "(Clone)") != null)
		{
			return;
		}
		Singleton<TestGlobalData>.Instance.SetIsInGame(false);
        GameObject dialogsFlash = flashDict["Dialogs"];
        dialogsFlash.transform.localPosition = new Vector3(0,-900,0);

        Animator anim = dialogsFlash.GetComponent<Animator>();
        anim.SetBool("clear", true);
        anim.enabled = true;

		// The world clear flag indexes the stage's background ID list, falling back to index 0
		// when no scene parameters were passed.
		int worldClearFlag = SingletonMonoBehaviour<PazzleScenePassParameter>.Instance.IsDataSet ? SingletonMonoBehaviour<PazzleScenePassParameter>.Instance.BelongWorldClearFlag : 0;
		GameObject clearResult = (GameObject)Instantiate(clearResultPrefab);
		clearResult.transform.position = GameObject.Find("SceneLoadMan").transform.position;
        clearResult.GetComponent<ClearResult>().PrepareDialog(stageInfo.StageID, scoreManager.Score, questProgressManager.GetQuestClearList(), () => OnChangeMap(), () => OnRetry(), this, resultDestroyObjects);

		// The list entry is parsed as an integer, so it must be numeric, and the result's
		// background sprite is swapped in later.
		StartCoroutine(SetResultBackgroundSprite(int.Parse(stageInfo.StageBackgroundSpriteIDList[worldClearFlag]), clearResult.transform.FindChild("Camera/Root/Background").GetComponent<UI2DSprite>()));
	}

	private IEnumerator SetResultBackgroundSprite(int stageBackgroundSpriteID, UI2DSprite resultBackgroundSprite)
	{
		// リザルト画面のアニメーションが終わったタイミングで設定を行う
		yield return new WaitForSeconds(2.8f);

		// The ID is zero-padded to three digits, so 7 loads "..._007". The load is asynchronous
		// and SetSpriteLoad applies it, followed by one frame and a GC.Collect.
		string spritePath = string.Format("Pazzle/StageBackground/StageBackground_PazzleBack_{0:d3}", stageBackgroundSpriteID);
		ResourceRequest request = Resources.LoadAsync<Sprite>(spritePath);
		yield return StartCoroutine(SetSpriteLoad(request, resultBackgroundSprite));

		yield return null;

		System.GC.Collect();
    }

	/// <summary>
	/// ゲーム失敗時のセレモニーを表示する
	/// </summary>
	private void ShowFailure()
	{
		// Falls back to YurushitoID 1 when no scene parameters were passed.
		int playerYurushitoID = SingletonMonoBehaviour<PazzleScenePassParameter>.Instance.IsDataSet ? SingletonMonoBehaviour<PazzleScenePassParameter>.Instance.YurushitoPlayerData.YurushitoID : 1;

		GameObject failureDialog = (GameObject)Instantiate(failureDialogPrefab);
		int itemType = -1;
		BoxCollider2D[] box = GameObject.Find("Origin").GetComponentsInChildren<BoxCollider2D>();
		foreach (BoxCollider2D b in box) b.gameObject.layer = 9;
		// The offered item matches the stage type: AddTurn for move limits, AddTime otherwise.
		if (stageInfo.StageType == StageData.StageType.MoveLimit)
		{
			itemType = (int)Item.Kind.AddTurn;
		}
		else
		{
			itemType = (int)Item.Kind.AddTime;
		}

		failureDialog.GetComponent<Failure>()
					.PrepareDialog(
						stageInfo.StageType,
					playerYurushitoID,
					itemType,
					new Action<int>(OnUseItemRetry),
					new Action(OnChangeMap),
					new Action(OnRetry),
					this);
	}

	/// <summary>
	/// ピースの生成終了を待ってコールバックを実行する外向けコルーチンを起動
	/// </summary>
	/// <param name="callback">実行するメソッドのデリゲート</param>
	private void StartWaitUntilPieceStop(Action callback)
	{
		// ピースが生成終了するまで、ゲーム進行を止める
		SetGameProgressManagementEvent(Event_None);

		// 残りターン数に応じたピースを生成する際にピースの生成待ちを行うかどうかのフラグを立てる
		SetPieceDeletedWaitEvent(PieceDeletedWait);

		// Progress is paused and the piece-deleted wait event is set before the coroutine starts,
		// so WaitUntilPieceStop has that state when it polls.
		StartCoroutine(WaitUntilPieceStop(callback));
	}
	/// <summary>
	/// Same preparation as StartWaitUntilPieceStop, but it runs ExistingSpecialPieceInvocation with
	/// the callback instead of a plain settle wait.
	/// </summary>
	private void StartExistingSpecialPieceInvocation(Action callback)
	{
		// ピースが生成終了するまで、ゲーム進行を止める
		SetGameProgressManagementEvent(Event_None);

		// 残りターン数に応じたピースを生成する際にピースの生成待ちを行うかどうかのフラグを立てる
		SetPieceDeletedWaitEvent(PieceDeletedWait);

		StartCoroutine(ExistingSpecialPieceInvocation(callback));
	}
	/// <summary>
	/// システム上の操作を無効にしてゲーム処理をすべて止める
	/// </summary>
	private void LockGame()
	{
		// メインイベントを止める
		SetMainEvent(Event_None);

		// システム上の操作をすべて禁止にするフラグを立てる
		isForeverLock = true;

		// シャッフル中であればヒント表示のみを止めておくことでシャッフル解除後に表示可能としておく
		if (shuffleFinishedCallback == null)
		{
			// ヒント表示を止める
			LockDeletableHint();
		}
	}

	/// <summary>
	/// システム上の操作を有効にしてゲーム処理の制限をかけない
	/// </summary>
	private void UnlockGame()
	{
		// メインイベントを動作させる
		SetMainEvent(MainEvent_Main);

		// システム上の操作をすべて許可にするフラグを降ろす
		isForeverLock = false;

		// ヒントを表示させる
		CheckDeletableHint();
	}

	/// <summary>
	/// ゲーム終了時の各クリア条件チェック
	/// </summary>
	private void ClearCheck()
	{
		// シャッフル中にクリアとなった場合、シャッフル後にクリア条件判定が走らないようにここでシャッフル時のコールバックをつぶしておく
		shuffleFinishedCallback = null;

		// ゲームを操作不能に
		LockGame();

		// After pieces settle, a pending failure becomes an angel drop clear when CheckEjection is
		// true; otherwise the time-up or turn-end text is set. Whichever callback remains is
		// installed as the running handler.
		StartWaitUntilPieceStop(
			() =>
			{
				// モーション中の状態をゲーム終了時に書き換える
				if (gameEndCallback == GameProgressManagementEvent_ShowFailureCut_In)
				{
					if (battleManager.CheckEjection())
					{
						// A zero count sends ShowAngelDropCut_in straight to its finishing branch,
						// skipping the cut-in display on time-limit stages.
						if (stageInfo.StageType == StageData.StageType.TimeLimit)
						{
							// カットイン表示時間をスキップする
							angelDropCut_inDisplayTimeCount = 0;
						}
						gameEndCallback = GameProgressManagementEvent_ShowAngelDropCut_in;
					}
					else
					{
						if (stageInfo.StageType == StageData.StageType.TimeLimit)
						{
							//テキスト修正
							Dialogs.instance.TimeUp();
						}
						else if (stageInfo.StageType == StageData.StageType.MoveLimit)
						{
							Dialogs.instance.TurnEnd();
						}
					}
				}

				SetGameProgressManagementEvent(gameEndCallback);
            });
	}

	/// <summary>
	/// 全部のピースが処理終了状態かチェック
	/// </summary>
	/// <returns>true:全部処理終了</returns>
	private bool CheckWaitUntilPiece()
	{
		// Null cells are ignored, so an empty or all-null board counts as fully settled.
		foreach (PieceBase pieceBase in pieces)
		{
			if (pieceBase != null && !pieceBase.CheckPieceStateFlag(PieceState.Wait))
				return false;
		}
		return true;
	}

	/// <summary>
	/// ピースが処理終了状態になるのを待ち、待ち終わったあと戻り値を返すメソッドのコルーチン
	/// </summary>
	/// <param name="callback">ピースが処理終了までの状態になったときに実行したいメソッドのデリゲート</param>
	/// <returns>コルーチン</returns>
	private IEnumerator WaitUntilPieceStop(Action callback)
	{
		// ピースが処理終了になるまで待つ
		// 特殊ピース消去処理終了フラグが降りたのち、ピースが処理終了になるまでループ
		// → シャッフル中にクリアした場合シャッフルを挟んだ消去もここで弾くようにした
		if (shuffleFinishedCallback == null && isPieceDeletedWait)
		{
			if (!CheckWaitUntilPiece())
			{
				yield return null;
				StartCoroutine(WaitUntilPieceStop(callback));
				yield break;
			}
		}
		else
		{
			yield return null;
			StartCoroutine(WaitUntilPieceStop(callback));
			yield break;
		}

		// 特殊ピース消去処理終了フラグを降ろす
		SetPieceDeletedWaitEvent(null);

		//妨害タイルの消去で止まった場合
		if (battleManager.CheckEjection() == false)
		{
			//演出は必ず見てもらう
			yield return new WaitForSeconds(1f);
		}
		// Runs after the wait event is cleared and, unless CheckEjection is true, after a further
		// 1 second pause.
		callback();
	}
}
