using UnityEngine;

/// <summary>
/// ゆるしと交代のときのカーテンの uniSWF クリップ。同じオブジェクトの MovieClipBehaviour を動かす。
/// </summary>
public class UniCurtain : MonoBehaviour {

	/// <summary>
	/// カーテンが開くアニメーション再生
	/// </summary>
	public void OpenAnim(){
		gameObject.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Open");
	}

	/// <summary>
	/// カーテンが閉じるアニメーション再生
	/// </summary>
	public void CloseAnim(){
		gameObject.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Close");
	}
}
