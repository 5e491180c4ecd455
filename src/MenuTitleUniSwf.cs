using UnityEngine;

public class MenuTitleUniSwf : MonoBehaviour
{
    private int _currentFrame;

	// Use this for initialization
	void Start ()
	{
	    _currentFrame = 0;
	}
	
	// Update is called once per frame

	void Update ()
	{
        _currentFrame++;
	    // On frame 8 the clip is raised to queue 4000, above the menu clips, and jumps to its
	    // Display label.
	    if (_currentFrame == 8)
	    {
            MovieClipBehaviour movieClipBehaviour = this.GetComponent<MovieClipBehaviour>();
	        movieClipBehaviour.renderer.material.renderQueue = 4000;
            this.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Display");
        }
	}
}
