using UnityEngine;

public class UniRaiseHalo : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Star出現アニメーション再生
	/// </summary>
	public void StartAnim(){
		// "Display" and "Out" must match frame labels in the UniSWF movie clip.
		gameObject.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Display");	
	}
	/// <summary>
	/// Star逃げるアニメーション再生
	/// </summary>
	public void OutAnim(){
		gameObject.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Out");
	}
}
