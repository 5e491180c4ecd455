using UnityEngine;

/// <summary>
/// パズル
/// </summary>
public class AngelDropCut_in : DialogBase
{
	/// <summary>
	/// フェーズ関数群
	/// </summary>
    private delegate void phaseEventDelegate();
    /// <summary>
    /// This array is indexed by (int)Phase, so its order must match the DialogPhase values.
    /// </summary>
    private phaseEventDelegate[] phaseEventList;
    private System.Action closeCallback;


    #region PublicMethod
    /// <summary>
    /// ダイアログの表示
    /// </summary>
    public void ShowAngelDropCut_in()
    {
        ShowDialog();
    }

    /// <summary>
    /// ダイアログを閉じる
    /// </summary>
    public void CloseAngelDropCut_in(System.Action closeCallback)
    {
        // The callback is run in the Exit phase, so it must not be null when that phase is
        // reached.
        this.closeCallback = closeCallback;
        CloseDialog();
    }
    #endregion

    /// <summary>
    /// アタッチ時前処理
    /// </summary>
    private void Awake()
    {
        phaseEventList = new phaseEventDelegate[] {
            Phase_None,
            Phase_ShowBefore,
            Phase_None,
            Phase_Showing,
            Phase_ShowAfter,
            Phase_None,
            Phse_Exit
        };
    }

    /// <summary>
    /// 稼働中
    /// </summary>
    override protected void Update()
    {
        base.Update();
        
        // リザルトダイアログ側でボタン押下時にCloseDialogが2回連続で呼ばれてノベルゲーム中に不具合が発生するので
        // 重複コールされた場合は無視するようにループガードをかける
        if ( IsShowDialog )
        {
            // Clearing the flag every frame lets a second CloseDialog call in a row be ignored.
            IsShowDialog = false;
        }

        phaseEventList[(int)Phase]();
    }

    /// <summary>
    /// 非表示状態
    /// </summary>
    private void Phase_None()
    {
    }

    /// <summary>
    /// 表示前
    /// </summary>
    private void Phase_ShowBefore()
    {
        // 即時表示
        Phase = DialogPhase.Showing;
    }

    /// <summary>
    /// 表示中
    /// </summary>
    private void Phase_Showing()
    {
    }

    /// <summary>
    /// 表示後
    /// </summary>
    private void Phase_ShowAfter()
    {
        // 即時終了
        Phase = DialogPhase.Exit;
    }

    /// <summary>
    /// 終了時
    /// </summary>
    private void Phse_Exit()
    {
        // The callback runs before Destroy, which only takes effect at the end of the frame, so
        // the callback can still use this object.
        closeCallback();
        Destroy(gameObject);
        // フェーズを停止
        Phase = DialogPhase.None;
    }

}
