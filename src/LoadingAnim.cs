using UnityEngine;

/// <summary>
/// Drives the loading-screen movie clip on the same object by its frame labels; every call needs a
/// MovieClipBehaviour on this object.
/// </summary>
public class LoadingAnim : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Stop () {
		GetComponent<MovieClipBehaviour> ().movieClip.stop();
	}

	/// <summary>
	/// 通常ロードアニメループ
	/// </summary>
	public void NomalLoadSart(){
		GetComponent<MovieClipBehaviour> ().movieClip.gotoAndPlay ("NomalLoadSart");
	}

		
	/// <summary>
	/// ロード終了演出
	/// </summary>
	public void LoadClear(){
		GetComponent<MovieClipBehaviour> ().movieClip.gotoAndPlay ("LoadClear");
	}

	/// <summary>
	/// ロード完了演出の終わり硬直中に呼ぶことを想定
	/// </summary>
	/// <returns><c>true</c> "LoadOK"ラベルに到達したら</returns>
	public bool LoadOk(){
		// The label must match exactly and is read on each call, so callers poll this once per
		// frame.
		if (GetComponent<MovieClipBehaviour> ().movieClip.currentLabel == "LoadOK") {
			return true;
		}
		return false;
	}

	/// <summary>
	/// ロード完了演出終了待ち
	/// </summary>
	/// <returns><c>true</c> "LoadEffectEnd"ラベルに到達したら</returns>
	public bool checkLoadEffectEnd(){
		if (GetComponent<MovieClipBehaviour> ().movieClip.currentLabel == "LoadEffectEnd") {
			return true;
		}
		return false;
	}

	/// <summary>
	/// 通常ロード終わり演出完了待ち
	/// </summary>
	/// <returns><c>true</c> "NomalLoadEnd"ラベルに到達したら（アニメを停止する）</returns>
	public bool checkNomalLoadEnd(){
		if (GetComponent<MovieClipBehaviour> ().movieClip.currentLabel == "NomalLoadEnd") {
			// The clip is stopped at the end label so the loop does not start over while the
			// caller reacts to true.
			GetComponent<MovieClipBehaviour> ().movieClip.stop();
			return true;
		}
		return false;
	}

	/// <summary>
	/// ロード温存演出完了待ち
	/// </summary>
	/// <returns><c>true</c> "LoadEnd"ラベルに到達したら（アニメを停止する）</returns>
	public bool checkLoadEnd(){
		if (GetComponent<MovieClipBehaviour> ().movieClip.currentLabel == "LoadEnd") {
			GetComponent<MovieClipBehaviour> ().movieClip.stop();
			return true;
		}
		return false;
	}
}
