/*
 * Tracks one play's quest progress. Counters for score, broken hindrance fields by type, deleted
 * pieces by attribute and dropped pieces feed GetProgress. Each setter recomputes the values
 * through CheckProgress, which fills each quest's gauge. Initialize must come first, because it
 * sizes the cleared and achieved arrays to the quest list, and gauges needs at least as many
 * entries as there are quests. GetQuestClearList merges clears from earlier plays, recorded by
 * QuestClear, with quests met in this play.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// クエストの進み具合。目標スコアとサブクエスト（障害物消去、目的のピース消去、ドロップピース）を数えてゲージに出し、
/// 達成したクエストを返す。
/// </summary>
public class QuestProgressManager : MonoBehaviour
{
	/// <summary>
	/// クエストごとの進み具合のゲージ
	/// </summary>
	[SerializeField]
	private UI2DSprite[] gauges;

	private List<StageData.QuestInfomation> questList = new List<StageData.QuestInfomation>();

	/// <summary>
	/// 前のプレイまでにクリアしたクエスト
	/// </summary>
	private bool[] clearedQuest = new bool[0];

	/// <summary>
	/// 今回のプレイで達成したクエスト
	/// </summary>
	private bool[] achievedQuest = new bool[0];

	private int score;
	private int dropPieceCount;

	/// <summary>
	/// 壊した障害物の数（FieldTypeの値ごと）
	/// </summary>
	private Dictionary<int, int> deleteHindranceFieldCount = new Dictionary<int, int>();

	/// <summary>
	/// 消したピースの数（PieceAttributeの値ごと）
	/// </summary>
	private Dictionary<int, int> deletePieceCount = new Dictionary<int, int>();

	public void Initialize(List<StageData.QuestInfomation> quests)
	{
		questList = quests;
		// Fresh arrays reset both cleared and achieved flags, while score and the counters keep
		// their values.
		clearedQuest = new bool[quests.Count];
		achievedQuest = new bool[quests.Count];
		CheckProgress();
	}

	/// <summary>
	/// 前のプレイまでにクリアしたクエスト
	/// </summary>
	public void QuestClear(int index)
	{
		clearedQuest[index] = true;
	}

	/// <summary>
	/// クエストごとのクリア（前のプレイまでのクリアを含む）
	/// </summary>
	public bool[] GetQuestClearList()
	{
		bool[] clearList = new bool[questList.Count];
		for (int i = 0; i < questList.Count; i++)
		{
			clearList[i] = clearedQuest[i] || IsAchieved(questList[i]);
		}
		return clearList;
	}

	public void SetScore(int score)
	{
		this.score = score;
		CheckProgress();
	}

	public void AddDeleteHindranceField(StageData.FieldType type)
	{
		AddCount(deleteHindranceFieldCount, (int)type);
		CheckProgress();
	}

	public void AddDeletePiece(StageData.PieceAttribute attribute)
	{
		AddCount(deletePieceCount, (int)attribute);
		CheckProgress();
	}

	public void AddDropPiece()
	{
		dropPieceCount++;
		CheckProgress();
	}

	private void AddCount(Dictionary<int, int> counts, int id)
	{
		int count;
		// TryGetValue leaves count at 0 for an unseen id, so the first call stores 1.
		counts.TryGetValue(id, out count);
		counts[id] = count + 1;
	}

	private int GetCount(Dictionary<int, int> counts, int id)
	{
		int count;
		counts.TryGetValue(id, out count);
		return count;
	}

	/// <summary>
	/// クエストの目標をすべて満たしたか
	/// </summary>
	private bool IsAchieved(StageData.QuestInfomation quest)
	{
		// A quest with an empty parameter list keeps progress at 1, so it counts as achieved at
		// once.
		return GetProgress(quest) >= 1f;
	}

	/// <summary>
	/// クエストの進み具合（目標ごとの割合のいちばん小さいもの、満たせば1）
	/// </summary>
	private float GetProgress(StageData.QuestInfomation quest)
	{
		float progress = 1f;
		foreach (StageData.QuestParameter param in quest.QuestParameterList)
		{
			// A GoalScore of 0 or less means the parameter sets no score goal.
			if (param.GoalScore > 0)
			{
				// Example: a score of 1500 against a GoalScore of 3000 gives 0.5. Progress keeps
				// the smallest ratio across all goals, and starting at 1 caps it there.
				progress = System.Math.Min(progress, (float)score / param.GoalScore);
			}
			switch (param.SubQuestType)
			{
			case StageData.SubQuestType.DeleteHindranceField:
				progress = System.Math.Min(progress, (float)GetCount(deleteHindranceFieldCount, param.ID) / param.Number);
				break;
			case StageData.SubQuestType.TargetPieceDelete:
				progress = System.Math.Min(progress, (float)GetCount(deletePieceCount, param.ID) / param.Number);
				break;
			case StageData.SubQuestType.DropPiece:
				// Example: 3 dropped pieces against a Number of 5 gives 0.6.
				progress = System.Math.Min(progress, (float)dropPieceCount / param.Number);
				break;
			}
		}
		return progress;
	}

	/// <summary>
	/// 新しく達成したクエストを知らせる
	/// </summary>
	private void CheckProgress()
	{
		for (int i = 0; i < questList.Count; i++)
		{
			gauges[i].fillAmount = GetProgress(questList[i]);
			// achievedQuest makes the log fire once per quest after Initialize, while the gauge is
			// refreshed on every call.
			if (!achievedQuest[i] && IsAchieved(questList[i]))
			{
				achievedQuest[i] = true;
				Debug.Log("クエスト" + (i + 1) + "達成");
			}
		}
	}
}
