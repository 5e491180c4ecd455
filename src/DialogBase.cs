/*
 * Base for dialogs driven by a Phase value. ShowDialog activates the GameObject and moves Phase
 * from None to ShowBefore, and CloseDialog moves Showing to ShowAfter. The remaining phases are
 * left to derived classes, which can override Update.
 */
using UnityEngine;

public abstract class DialogBase : MonoBehaviour
{
    /// <summary>
    /// ダイアログ表示のフェーズ。
    /// </summary>
	protected enum DialogPhase
    {
        None,
        ShowBefore,
        ShowAnim,
        Showing,
        ShowAfter,
        EndAnim,
        Exit,
    }

    /// <summary>
    /// ダイアログフェーズ。
    /// </summary>
	protected DialogPhase Phase;

    /// <summary>
    /// ダイアログ表示状態を制御するフラグ。
    /// </summary>
    protected bool IsShowDialog;

    public void ShowDialog()
    {
        if (!IsShowDialog)
        {
            IsShowDialog = true;

            if (Phase == DialogPhase.None)
            {
                gameObject.SetActive(true);

                Phase = DialogPhase.ShowBefore;
            }
        }
    }

    public void CloseDialog()
    {
        if (Phase == DialogPhase.Showing)
        {
            Phase = DialogPhase.ShowAfter;
        }
    }

    protected virtual void Update()
    {
        // IsShowDialog is cleared on the next Update, so it only stops a second ShowDialog call
        // within the same frame.
        if (IsShowDialog)
        {
            IsShowDialog = false;
        }
    }
}
