/*
 * Applies items chosen in the item dialog and the failure dialog, and leaves the puzzle scene for
 * the map or for a reload of the same scene. Turn and time items are consumed at once through
 * UseAddCountItem, which adds to gameProgressManagementCounter and refreshes the counter display.
 * Piece items keep the game paused while the WaitItemTargetPiece coroutine reads taps itself until
 * an accepted piece is hit. The failure-dialog path also re-enables the pause button, restarts the
 * progress event for the stage type and unlocks the game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// パズル中のアイテムの使用と、ゲーム終了後の遷移（リトライ、マップへ戻る）
/// </summary>
public partial class PazzleManager
{
	/// <summary>
	/// ターンの実で増えるターン数
	/// </summary>
	private const int ItemAddTurnCount = 5;

	/// <summary>
	/// タイムの実で増える秒数
	/// </summary>
	private const float ItemAddTimeSeconds = 10f;

	/// <summary>
	/// アイテムダイアログでアイテムを使った（ItemDataBase のインデックス）
	/// 0 = ターン、4 = タイム：その場で使ってゲーム再開。6 = ロンギヌス、3 = インパクト：次にタップしたピースに使う
	/// </summary>
	public void OnUseItem(int itemDataBaseIndex)
	{
		// Indices 0 and 4 both go to UseAddCountItem, which only tells them apart by checking for
		// 4. Every other index falls through to the tap wait, where anything but 6 is handled as
		// the impact item.
		if (itemDataBaseIndex == 0 || itemDataBaseIndex == 4)
		{
			UseAddCountItem(itemDataBaseIndex);
			NoticeGamePause(false, false);
			return;
		}

		// ポーズのまま、使うピースのタップを待つ
		if (itemDataBaseIndex == 6)
		{
			SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_YARION);
		}
		// Returns at once and leaves isPause as it was, so Update keeps the input and hint events
		// stopped while the coroutine polls taps on its own.
		StartCoroutine(WaitItemTargetPiece(itemDataBaseIndex));
	}

	/// <summary>
	/// 失敗ダイアログでアイテムを使った（Item.Kind の AddTurn または AddTime）：使ってゲームを続ける
	/// </summary>
	private void OnUseItemRetry(int itemKind)
	{
		// Item.Kind の値は ItemDataBase のインデックス
		UseAddCountItem(itemKind);

		// 失敗カットインで止めたものを戻す
		GameObject.Find("PauseButton").GetComponent<UIButton>().enabled = true;
		// Time-limit stages restart the countdown event; every other stage type goes through
		// GameProgressManagementEventInit.
		if (stageInfo.StageType == StageData.StageType.TimeLimit)
		{
			SetGameProgressManagementEvent(GameProgressManagementEvent_TimeCount);
		}
		else
		{
			GameProgressManagementEventInit();
		}
		UnlockGame();
	}

	/// <summary>
	/// マップに戻る
	/// </summary>
	private void OnChangeMap()
	{
		// クリアせずに戻るときは進めない（マップは StageID が MaxStageID を超えていると次へ進む）
		TestGlobalData globalData = Singleton<TestGlobalData>.Instance;
		// A clear switches gameEndCallback to the angel-drop cut-in, so only exits without a clear
		// pull StageID back. For example, StageID 8 with MaxStageID 7 becomes 7.
		if (gameEndCallback != GameProgressManagementEvent_ShowAngelDropCut_in && globalData.StageID > globalData.MaxStageID)
		{
			globalData.StageID = globalData.MaxStageID;
		}
		SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadStart("Map");
	}

	/// <summary>
	/// 同じステージをもう一度（ステージ情報は PazzleScenePassParameter に残っている）
	/// </summary>
	private void OnRetry()
	{
		// 読み込み直すシーンの演出を外す
		if (Dialogs.instance != null) Dialogs.instance.ClearMovie();
		if (Index.instance != null) Index.instance.ClearMovie();
		if (Result.instance != null) Result.instance.ClearMovie();
		// Reloads whichever scene is loaded now, by its name.
		SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadStart(Application.loadedLevelName);
	}

	/// <summary>
	/// ターンの実（0）またはタイムの実（4）を1個使って、ターンか時間を増やす
	/// </summary>
	private void UseAddCountItem(int itemDataBaseIndex)
	{
		// Any index other than 4 is treated as the turn item. For example, with 3 turns left a
		// turn item makes the counter 8; with 2.4 seconds left a time item makes it 12.4, which
		// GetCount shows as 13.
		if (itemDataBaseIndex == 4)
		{
			Singleton<ItemDataRepositories>.Instance.ConsumeItem(ItemDataRepositories.ADD_TIME);
			gameProgressManagementCounter += ItemAddTimeSeconds;
		}
		else
		{
			Singleton<ItemDataRepositories>.Instance.ConsumeItem(ItemDataRepositories.ADD_TURN);
			gameProgressManagementCounter += ItemAddTurnCount;
		}
		SetCounterManagerCount();
	}

	/// <summary>
	/// タップしたピースにロンギヌス（6：そのピースを消す）かインパクト（3：インパクトピースにする）を使って、ゲームを再開する
	/// </summary>
	private IEnumerator WaitItemTargetPiece(int itemDataBaseIndex)
	{
		PieceBase piece = null;
		// The yield comes before the button check, so the tap that picked the item in the dialog
		// is not read here. The loop repeats until a tap lands on an accepted piece.
		while (piece == null)
		{
			yield return null;
			if (!Input.GetMouseButtonDown(0))
			{
				continue;
			}
			Collider2D collider = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
			// A hit on a collider without a PieceBase gives null, so the loop keeps waiting.
			piece = collider == null ? null : collider.GetComponent<PieceBase>();
			// 盤面で止まっている通常のピースだけ（ドロップピースには使えない）
			if (piece != null && (GetPieceIndex(piece) < 0 || !piece.CheckPieceStateFlag(PieceState.Wait) || piece.SpecialPieceType != SpecialPieceType.Normal || piece.Attribute == StageData.PieceAttribute.DropPiece || piece.Attribute == StageData.PieceAttribute.Impact))
			{
				piece = null;
			}
		}

		int index = GetPieceIndex(piece);
		// The game is unpaused before the effect so that Update resumes the progress and hint
		// events. For the removal path, input is held off by setting Event_None just below.
		NoticeGamePause(false, false);
		if (itemDataBaseIndex == 6)
		{
			Singleton<ItemDataRepositories>.Instance.ConsumeItem(ItemDataRepositories.DELETE_ONE_PIECE);
			SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_YARILAND);

			// 入れ替えで消したときと同じく、消して落として連鎖させる（ムーブは使わない）
			SetMainEvent(Event_None);
			// Mirrors FlickPiece: the hint is locked and isChainRunning is set, so
			// ExistingSpecialPieceInvocation and PieceDeletedWait wait until this chain ends.
			LockDeletableHint();
			isChainRunning = true;
			yield return StartCoroutine(DeleteChain(new List<int> { index }, 0, -1));
			// If isForeverLock was set while the chain ran, input stays off.
			if (!isForeverLock)
			{
				SetMainEvent(MainEvent_Main);
			}
			ProcBattleDamage();
			isChainRunning = false;
			OnCheckDeletableHint();
		}
		else
		{
			Singleton<ItemDataRepositories>.Instance.ConsumeItem(ItemDataRepositories.INPACT_PIECE);
			SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_ADDIMPACT);
			// Reinitializes the same object in place, so its board index does not change. Adding
			// it to existSpecialPieceList lets ExistingSpecialPieceInvocation fire it later.
			piece.Initialize(StageData.PieceAttribute.Impact, SpecialPieceType.Normal);
			existSpecialPieceList.Add(piece);
			// ヒントを出し直す
			CheckDeletableHint();
		}
	}
}
