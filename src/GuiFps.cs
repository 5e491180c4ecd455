using UnityEngine;

public class GuiFps : MonoBehaviour
{
    private float fps;

    private readonly Rect rect = new Rect(0, Screen.height - 35, 100, 15);
    private readonly GUIStyle style = new GUIStyle();

    // Use this for initialization
    void Start()
    {
		// targetFrameRate is global and stays at 30 after this object is gone.
		Application.targetFrameRate = 30;
    }

    // Update is called once per frame
    void Update()
    {
    }
}
