/*
 * Sets a 30 fps target at start, then destroys its own GameObject.
 */
using UnityEngine;

public class SetFramerate : MonoBehaviour {
    void Start() 
    {
        Application.targetFrameRate = 30;
		Destroy(this.gameObject);
    }
}
