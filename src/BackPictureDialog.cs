/*
 * Wallpaper gallery driven by DialogBase's Phase. On ShowBefore it fills the grid with PictureMax
 * entries and hides the preview; on Exit it destroys them and deactivates itself. Each entry's
 * click reaches Receive with the entry as argument, and the wallpaper number is read back from the
 * entry's name. pictureContentList is only created by GetSelectData, so that must run before the
 * dialog shows.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 壁紙ギャラリー。壁紙（LanguageOfFlower の 0〜15）を一覧に並べ、タップした一枚を
/// BackPicturePreview に出す。保存はプレビューのダウンロードボタン（BackPicturePreview.pushdownload）。
/// 閉じ終わると自分を非アクティブにする（YurushitoBringManager はそれを見て入力を戻す）。
/// </summary>
public class BackPictureDialog : DialogBase {

	const int PictureMax = 16;	// 壁紙の枚数

	[SerializeField]
	private GameObject pictureContentPrefab;	// 一覧の一枚

	[SerializeField]
	private UIGrid pictureGrid;		// 親Grid

	[SerializeField]
	private BackPicturePreview preview;	// プレビュー

	private List<GameObject> pictureContentList;

	#region public method

	// セレクト情報の取得
	public void GetSelectData() {
		Callback_GetSelectValue();
	}

	// キャンセル（閉じ始める）
	public void CancelButton() {
		CloseDialog();
	}

	#endregion

	#region MonoBehaviour
	// Update is called once per frame
	protected override void Update () {
		base.Update ();

		switch (Phase) {
		case DialogPhase.None:
			break;

		case DialogPhase.ShowBefore:
			// 開くたびに一覧を作る。プレビューは一枚選ぶまで出さない
			SetSelectValue();
			preview.gameObject.SetActive(false);
			Phase = DialogPhase.Showing;
			break;

		case DialogPhase.Showing:
			break;

		// Cleanup and deactivation happen one frame later, in Exit.
		case DialogPhase.ShowAfter:
			Phase = DialogPhase.Exit;
			break;

		case DialogPhase.Exit:
			DestSelectContent();
			Phase = DialogPhase.None;
			gameObject.SetActive(false);
			break;

		default:
			Debug.LogError("BackPictureDialog / Unknown Phase : " + Phase);
			break;
		}
	}

	#endregion

	#region private method

	private void Callback_GetSelectValue() {
		pictureContentList = new List<GameObject>();
	}

	// 壁紙を一枚ずつ並べる。名前の末尾が壁紙の番号
	private void SetSelectValue() {
		for (int i = 0; i < PictureMax; i++) {
			GameObject pictureContent = NGUITools.AddChild(pictureGrid.gameObject, pictureContentPrefab);
			// Receive strips the prefab name back off, e.g. a prefab named "Picture" with i = 7
			// gives "Picture7", read back as 7.
			pictureContent.name = pictureContentPrefab.name + i.ToString();
			pictureContent.GetComponent<UISprite>().spriteName = LanguageOfFlower.Instance.ReturnViewingname(i);

			// Receive is bound by name, and its one parameter is set to this entry so the handler
			// knows which picture was tapped.
			EventDelegate ed = new EventDelegate(this, "Receive");
			ed.parameters[0].obj = pictureContent;
			pictureContent.GetComponent<UIEventTrigger>().onClick.Add(ed);
			pictureContentList.Add(pictureContent);
		}
		pictureGrid.enabled = true;
	}

	private void DestSelectContent() {
		foreach (GameObject item in pictureContentList) {
			Destroy(item);
		}
		pictureContentList.Clear();
	}

	// 選んだ壁紙をプレビューに出す
	void Receive(GameObject obj) {
		// Taps while the dialog is opening or closing are ignored.
		if (Phase != DialogPhase.Showing) { return; }

		int pictureNumber = int.Parse(obj.name.Remove(0, pictureContentPrefab.name.Length));
		preview.gameObject.SetActive(true);
		preview.SetPreview(pictureNumber);
	}

	#endregion
}
