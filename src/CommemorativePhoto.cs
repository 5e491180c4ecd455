/*
 * World-clear photo dialog: PrepareDialog shows the cleared world's picture through
 * BackPicturePreview, and CloseButton hides the dialog and lets the map move again.
 */
using UnityEngine;

/// <summary>
/// ワールドクリアの記念写真ダイアログ
/// クリアしたワールドの季節の写真と花言葉を BackPicturePreview で見せ、閉じたらマップの歩き出しに戻す
/// </summary>
[RequireComponent(typeof(BackPicturePreview))]
public class CommemorativePhoto : MonoBehaviour
{
	private MapManager mapManager;

	/// <summary>
	/// 写真を用意する（ワールド1の写真が 0 番、春夏秋冬の順に4枚で1年）
	/// </summary>
	public void PrepareDialog(MapManager mapManager)
	{
		this.mapManager = mapManager;
		// Integer division, e.g. MaxStageID 20 gives 20 / 10 - 1 = 1.
		GetComponent<BackPicturePreview>().SetPreview(Singleton<TestGlobalData>.Instance.MaxStageID / 10 - 1);
	}

	/// <summary>
	/// 閉じるボタン。ダイアログを閉じて、止めていた移動を再開させる
	/// </summary>
	public void CloseButton()
	{
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(5);
		gameObject.SetActive(false);
		mapManager.isMove = true;
	}
}
