/*
 * Steps a dialog through its phases each frame after the base update: ShowBefore moves straight to
 * Showing, and ShowAfter moves to Exit.
 */
using UnityEngine;

public class ScroungeDialog : DialogBase
{
	protected override void Update()
	{
		base.Update();

		switch( Phase )
		{
		case DialogPhase.None:
			break;
		case DialogPhase.ShowBefore:
			Phase = DialogPhase.Showing;
			break;
		case DialogPhase.Showing:
			break;
		case DialogPhase.ShowAfter:
			Phase = DialogPhase.Exit;
			break;
		case DialogPhase.Exit:
			Object.Destroy(gameObject);
			// Unity defers Destroy to the end of the frame, so resetting the phase stops a repeat
			// destroy.
			Phase = DialogPhase.None;
			break;
		default:	Debug.LogError("StageSelect / Unknown Phase : " + Phase); break;
		}
	}
}
