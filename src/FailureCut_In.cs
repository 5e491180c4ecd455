using UnityEngine;
using System;

/// <summary>
/// Failure演出クラス
/// </summary>
public class FailureCut_In : DialogBase 
{

	// Delegate
	private delegate void phaseEventDelegate();

	// phaseEvent用配列
	private phaseEventDelegate [] phaseEventList;
	
	/// <summary>
	/// FailureCut_Inのテストテキスト用ラベル
	/// </summary>
	[SerializeField]
	private UILabel testLabel;
	/// <summary>
	/// 最後に呼ばれるコールバック関数
	/// </summary>
	private Action closeCallback;

	/// <summary>
	/// 失敗演出を表示する
	/// </summary>
	public void ShowFailureCut_In(StageData.StageType type)
	{

		if (type == StageData.StageType.MoveLimit) {
			testLabel.text = "Failure - MoveLimit- Test";
		} else {
			testLabel.text = "Failure - TimeLimit - Test";
		}
		
		ShowDialog();
	}
		
	/// <summary>
	/// 演出が消える時のコールバックを登録する
	/// </summary>
	/// <param name="closeCallback">Close callback.</param>
	public void CloseFailureCut_In(Action closeCallback)
	{
		this.closeCallback = closeCallback;
		CloseDialog();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	void Awake () 
	{
		// The position of each method is its DialogPhase value, so insert or reorder entries only
		// together with the enum.
		phaseEventList = new phaseEventDelegate[] { Phase_None 
			, Phase_ShowBefore
			, Phase_None
			, Phase_Showing 
			, Phase_ShowAfter 
			, Phase_None
			, Phse_Exit 
		}; // 対象メソッド登録。登録順番に注意
	}

	// Update is called once per frame
	protected override void Update () {
		base.Update ();

		// The flag is cleared on the first frame after showing, so it is only true for a single
		// Update.
		if (IsShowDialog) {
			IsShowDialog = false;
		}

		// The array is indexed by the DialogPhase value, so its order must match the enum: None,
		// ShowBefore, ShowAnim, Showing, ShowAfter, EndAnim, Exit.
		phaseEventList[(int)Phase]();
	}

	#region 各フェーズ処理

	private void Phase_None()
	{
	}
		
	private void Phase_ShowBefore()
	{
		Phase = DialogPhase.Showing;
	}
		
	private void Phase_Showing()
	{
	}
		
	private void Phase_ShowAfter()
	{
		Phase = DialogPhase.Exit;
	}
		
	private void Phse_Exit()
	{
		// closeCallback is set only by CloseFailureCut_In, so the Exit phase must be reached
		// through that method. It is called before Destroy, so the callback runs while this object
		// still exists.
		closeCallback ();
		Destroy(gameObject);
		Phase = DialogPhase.None;
	}
	#endregion
}
