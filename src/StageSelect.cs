/*
 * Fills and runs the stage-select dialog. GetStageData must run first, collecting the stage
 * records of worlds 1 to worldCount into stageList. PrepareDialog then finds the tapped stage,
 * writes the labels, shows the dialog and keeps worldID for StartButton. StartButton either hands
 * over to the no-life dialog, or sets the tutorial stage, passes the stage and its data to the
 * puzzle scene and loads it. Update steps through the DialogBase phases and hides the object at
 * Exit.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ステージ選択ダイアログ
/// マップでタップしたステージ（またはクリア後に進んだ次のステージ）の目標とクリア済みのクエストを表示し、
/// スタートでパズルシーンへ値を渡してシーンを読み込む。
/// </summary>
public class StageSelect : DialogBase
{
	[SerializeField, Header("UILabel")]
	private UILabel stageIDLabel;

	[SerializeField]
	private UILabel goalLabel;

	/// <summary>
	/// クエストごとのラベル（QuestList の順）
	/// </summary>
	[SerializeField]
	private UILabel[] questLabels;

	/// <summary>
	/// 命がないダイアログ（MapManager の noLifeDialog と同じオブジェクト）
	/// </summary>
	[SerializeField, Header("GameObject")]
	private GameObject noLifeDialog;

	// 全ワールドのステージ情報
	private List<StageData.StageInformation> stageList = new List<StageData.StageInformation>();

	/// <summary>
	/// Set by PrepareDialog and read by SetDialogValue and StartButton; worldID is only used for
	/// the world-clear lookup in StartButton.
	/// </summary>
	private StageData.StageInformation stageInfo;
	private int worldID;

	/// <summary>
	/// ワールド1からworldCountまでのステージ情報を読み込む
	/// </summary>
	public void GetStageData(int worldCount)
	{
		// Clearing first keeps a repeated call from adding the same stages twice.
		stageList.Clear();
		for (int id = 1; id <= worldCount; id++)
		{
			// Each world's records are appended through the callback, so stageList ends up holding
			// the records of every requested world.
			Singleton<StageSelectRepositories>.Instance.GetStageData(data => stageList.AddRange(data), id);
		}
	}

	/// <summary>
	/// ダイアログを表示する。ラベルはすぐに書き換えるので、表示中に別のステージが選ばれてもそのステージの内容になる。
	/// </summary>
	public void PrepareDialog(int stageID, int worldID)
	{
		this.worldID = worldID;
		// The search covers all loaded worlds, so GetStageData must already have loaded this
		// stage's world.
		stageInfo = stageList.Find(stage => stage.StageID == stageID);
		SetDialogValue();
		ShowDialog();
	}

	private void SetDialogValue()
	{
		stageIDLabel.text = "ステージ" + stageInfo.StageID;
		// StageParameter counts seconds for a time-limit stage and moves for any other type. For
		// example, 60 gives 制限時間 60秒 or 手数 60手.
		if (stageInfo.StageType == StageData.StageType.TimeLimit)
		{
			goalLabel.text = "制限時間 " + stageInfo.StageParameter + "秒";
		}
		else
		{
			goalLabel.text = "手数 " + stageInfo.StageParameter + "手";
		}

		// Clear flags are keyed by the stage ID as a string, one per quest in QuestList order.
		bool[] clears = null;
		// With no entry, clears stays null and no quest gets the cleared suffix.
		if (Singleton<TestGlobalData>.Instance.IsQuestClear.ContainsKey(stageInfo.StageID.ToString()))
		{
			clears = Singleton<TestGlobalData>.Instance.IsQuestClear[stageInfo.StageID.ToString()];
		}
		for (int i = 0; i < questLabels.Length; i++)
		{
			// Labels beyond this stage's quest count are blanked so text from a previously shown
			// stage does not remain.
			if (i >= stageInfo.QuestList.Count)
			{
				questLabels[i].text = "";
				continue;
			}
			questLabels[i].text = QuestText(stageInfo.QuestList[i]);
			// For example, with clears {true, false} and three quests, only label 0 gets the
			// suffix; label 2 has no flag and shows plain.
			if (clears != null && i < clears.Length && clears[i])
			{
				questLabels[i].text += " クリア済み";
			}
		}
	}

	/// <summary>
	/// クエストの目標の文章（目標スコアとサブクエスト）
	/// </summary>
	private static string QuestText(StageData.QuestInfomation quest)
	{
		// For example, GoalScore 3000 with DeleteHindranceField and Number 5 gives
		// "スコア3000点以上、障害物を5個消す".
		List<string> texts = new List<string>();
		foreach (StageData.QuestParameter param in quest.QuestParameterList)
		{
			// A goal score of 0 or less adds no score text.
			if (param.GoalScore > 0)
			{
				texts.Add("スコア" + param.GoalScore + "点以上");
			}
			// A sub-quest type with no case here adds no text.
			switch (param.SubQuestType)
			{
			case StageData.SubQuestType.DeleteHindranceField:
				texts.Add("障害物を" + param.Number + "個消す");
				break;
			case StageData.SubQuestType.TargetPieceDelete:
				texts.Add("目的のピースを" + param.Number + "個消す");
				break;
			case StageData.SubQuestType.DropPiece:
				texts.Add("ドロップピースを" + param.Number + "個落とす");
				break;
			}
		}
		// With nothing added, the result is an empty string.
		return string.Join("、", texts.ToArray());
	}

	/// <summary>
	/// スタートボタン
	/// </summary>
	public void StartButton()
	{
		// 命がなければ始めずに、命がないダイアログを出す
		if (Singleton<LifeRepositories>.Instance.GetAvailableLifeCount() < 1 && Singleton<TestGlobalData>.Instance.LifeFlag == 0)
		{
			// This path is taken only when there are no available lives and LifeFlag is 0. Any
			// other LifeFlag lets the stage start.
			CloseDialog();
			noLifeDialog.SetActive(true);
			return;
		}

		// This is a static field, so the puzzle scene reads it after the load. Every other ID
		// resets it so an earlier tutorial does not carry over.
		switch (stageInfo.StageID)
		{
		case 1:
			TutorialController.nowStage = TutorialController.TutorialStage.STAGE1;
			break;
		case 6:
			TutorialController.nowStage = TutorialController.TutorialStage.STAGE6;
			break;
		case 10:
			TutorialController.nowStage = TutorialController.TutorialStage.STAGE10;
			break;
		default:
			TutorialController.nowStage = TutorialController.TutorialStage.NONE;
			break;
		}

		// The world's clear flag picks the stage background (0 before the clear, 1 after).
		int belongWorldClearFlag = Singleton<TestGlobalData>.Instance.IsWorldClear[worldID.ToString()] ? 1 : 0;
		// SetData runs before LoadStart so the values are waiting when the puzzle scene starts.
		SingletonMonoBehaviour<PazzleScenePassParameter>.Instance.SetData(
			stageInfo,
			belongWorldClearFlag,
			Singleton<YurushitoRepositories>.Instance.GetCurrentYurushitoPlayerData(),
			Singleton<YurushitoRepositories>.Instance.GetYurushitoEnemyData(stageInfo.EnemyID));
		Singleton<TestGlobalData>.Instance.StageID = stageInfo.StageID;

		// ボスステージ（IDが10の倍数）はボス用のシーン
		if (stageInfo.StageID % 10 == 0)
		{
			// For example, stage 30 loads Pazzle_Boss and stage 31 loads Pazzle.
			SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadStart("Pazzle_Boss");
		}
		else
		{
			SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadStart("Pazzle");
		}
	}

	/// <summary>
	/// 閉じるボタン
	/// </summary>
	public void CloseButton()
	{
		CloseDialog();
	}

	protected override void Update()
	{
		// The base phase handling runs before this switch reads Phase.
		base.Update();

		switch (Phase)
		{
		case DialogPhase.None:
			break;

		// ダイアログ表示前処理
		case DialogPhase.ShowBefore:
			// Nothing to prepare, so the dialog moves straight to Showing.
			Phase = DialogPhase.Showing;
			break;

		// ダイアログ表示中
		case DialogPhase.Showing:
			break;

		// ダイアログ表示後処理
		case DialogPhase.ShowAfter:
			// Nothing to finish, so the dialog moves straight to Exit.
			Phase = DialogPhase.Exit;
			break;

		// The object stays in the scene, hidden, for the next stage.
		case DialogPhase.Exit:
			Phase = DialogPhase.None;
			gameObject.SetActive(false);
			break;

		default:
			// A phase with no case is logged and left unchanged.
			Debug.LogError("StageSelect / Unknown Phase : " + Phase);
			break;
		}
	}
}
