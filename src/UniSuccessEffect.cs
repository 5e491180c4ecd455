/*
 * Plays and stops a MovieClipBehaviour on the same GameObject by frame label: "Display" plays the
 * intro, "Idling" holds the finished image, and reaching "Display_end" marks the intro as over.
 */
using UnityEngine;

public class UniSuccessEffect : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void DispAnim(){
        //3.	ゆるしと完成動画再生(Aパターン)
        gameObject.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Display");
	}

	public void IdlingAnim(){
        //4.	ゆるしと完成画像再生
        gameObject.GetComponent<MovieClipBehaviour>().movieClip.gotoAndStop("Idling");
	}

	public void CheckAnim(){
		// Does nothing until playback reaches "Display_end", so it can be polled every frame.
		if (gameObject.GetComponent<MovieClipBehaviour>().movieClip.currentLabel == "Display_end"){
            //4.	ゆるしと完成画像再生
            gameObject.GetComponent<MovieClipBehaviour>().movieClip.gotoAndStop( "Idling" );	
		}
    }

	public bool CheckEnd(){
		if (gameObject.GetComponent<MovieClipBehaviour> ().movieClip.currentLabel == "Display_end") {
			return true;
		}
		return false;

	}
	

}
