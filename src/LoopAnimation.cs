using UnityEngine;

/// <summary>
/// Makes the attached legacy animation repeat; the wrap mode is set once at start.
/// </summary>
public class LoopAnimation : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// ループ設定
		animation.wrapMode = WrapMode.Loop;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
