using UnityEngine;

/// <summary>
/// ユニスターの枠（と背景）の uniSWF クリップ。同じオブジェクトの MovieClipBehaviour を動かす。
/// "Display" で開き "Display_end" で開ききる。"Out" で閉じ "Out_end" で閉じきる。
/// </summary>
public class UnistarFrame : MonoBehaviour {

	/// <summary>
	/// 枠が開くアニメーション再生
	/// </summary>
	public void StartAnim(){
		gameObject.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Display");
	}

	/// <summary>
	/// 枠が閉じるアニメーション再生
	/// </summary>
	public void EndAnim(){
		gameObject.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Out");
	}

	/// <summary>
	/// 開ききったか（毎フレーム確認する）
	/// </summary>
	public bool CheckDisp(){
		return ((pumpkin.swf.MovieClipPlayer)gameObject.GetComponent<MovieClipBehaviour>().movieClip).currentLabel == "Display_end";
	}

	/// <summary>
	/// 閉じきったか（毎フレーム確認する）
	/// </summary>
	public bool CheckClose(){
		return ((pumpkin.swf.MovieClipPlayer)gameObject.GetComponent<MovieClipBehaviour>().movieClip).currentLabel == "Out_end";
	}
}
