using UnityEngine;

/// <summary>
/// 贈り物（ポスト）ダイアログ。シーンに置いたオブジェクトを ShowDialog で表示し、CloseDialog で閉じて非表示に戻す。
/// </summary>
public class Post : DialogBase
{
	// Update is called once per frame
	protected override void Update()
	{
		base.Update();

		switch (Phase)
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
			Phase = DialogPhase.None;
			gameObject.SetActive(false);
			break;

		default:
			Debug.LogError("Post / Unknown Phase : " + Phase);
			break;
		}
	}
}
