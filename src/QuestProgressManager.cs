using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// クエストの進み具合。目標スコアとサブクエスト（障害物消去、目的のピース消去、ドロップピース）を数え、
/// 達成したクエストを返す。
/// </summary>
public class QuestProgressManager : MonoBehaviour
{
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
		clearedQuest = new bool[quests.Count];
		achievedQuest = new bool[quests.Count];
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
		foreach (StageData.QuestParameter param in quest.QuestParameterList)
		{
			if (param.GoalScore > 0 && score < param.GoalScore)
			{
				return false;
			}
			switch (param.SubQuestType)
			{
			case StageData.SubQuestType.DeleteHindranceField:
				if (GetCount(deleteHindranceFieldCount, param.ID) < param.Number) return false;
				break;
			case StageData.SubQuestType.TargetPieceDelete:
				if (GetCount(deletePieceCount, param.ID) < param.Number) return false;
				break;
			case StageData.SubQuestType.DropPiece:
				if (dropPieceCount < param.Number) return false;
				break;
			}
		}
		return true;
	}

	/// <summary>
	/// 新しく達成したクエストを知らせる
	/// </summary>
	private void CheckProgress()
	{
		for (int i = 0; i < questList.Count; i++)
		{
			if (!achievedQuest[i] && IsAchieved(questList[i]))
			{
				achievedQuest[i] = true;
				Debug.Log("クエスト" + (i + 1) + "達成");
			}
		}
	}
}
