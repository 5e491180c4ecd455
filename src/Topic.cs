/*
 * Stage topic dialog: PrepareDialog stores the stage information and a close callback, and in the
 * ShowBefore phase the labels and quest list are filled in before the topic object appears. On
 * Exit the topic object is hidden, the dialog destroyed and the callback invoked.
 */
using UnityEngine;
using System;

public class Topic : DialogBase
{
    [SerializeField, Header("Manager")]
    private QuestProgressManager questProgressManager;

    [SerializeField, Header("GameObject")]
    private GameObject topicObject;

    [SerializeField, Header("UILabel")]
    private UILabel stageIDLabel;

    [SerializeField]
    private UILabel topicLabel;

    private StageData.StageInformation stageData;
    private Action closeCallback;

    /// <summary>
    /// ShowDialog starts the DialogBase phases; the labels are filled later in Update, not here.
    /// </summary>
    public void PrepareDialog(StageData.StageInformation stageInfo, Action callback)
    {
        this.stageData = stageInfo;
        closeCallback = callback;
        ShowDialog();
    }

    protected override void Update()
    {
        base.Update();
        switch (Phase)
        {
            case DialogPhase.None:
                break;

            // ダイアログ表示前処理
            case DialogPhase.ShowBefore:
                SetTopicValue();
                Phase = DialogPhase.Showing;
                break;

            // ダイアログ表示中
            case DialogPhase.Showing:
                break;

            // ダイアログ表示後処理
            case DialogPhase.ShowAfter:
                Phase = DialogPhase.Exit;
                break;

            // ダイアログ Exit 中
            case DialogPhase.Exit:
                topicObject.SetActive(false);
                Destroy(gameObject);
                // Unity destroys the object at the end of the frame, so the callback still runs
                // after Destroy is requested.
                closeCallback();
                Phase = DialogPhase.None;
                break;

            default:
                Debug.LogError("StageSelect / Unknown Phase : " + Phase);
                break;
        }
    }

    /// <summary>
    /// Each true entry in IsQuestClear under this stage ID's string marks the quest at that
    /// position cleared, e.g. [false, true] clears quest 1 only; stages with no entry get no quests
    /// marked.
    /// </summary>
    private void SetTopicValue()
    {
        stageIDLabel.text = "ステージ" + stageData.StageID.ToString();
        topicLabel.text = stageData.StageParameter.ToString() + "\n" + stageData.StageType.ToString();
        questProgressManager.Initialize(stageData.QuestList);
        if (Singleton<TestGlobalData>.Instance.IsQuestClear.ContainsKey(stageData.StageID.ToString()))
        {
            for (int count = 0; count < Singleton<TestGlobalData>.Instance.IsQuestClear[stageData.StageID.ToString()].Length; count++)
            {
                if (Singleton<TestGlobalData>.Instance.IsQuestClear[stageData.StageID.ToString()][count])
                {
                    questProgressManager.QuestClear(count);
                }
            }
        }
        topicObject.SetActive(true);
    }
}
