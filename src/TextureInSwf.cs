/*
 * Every frame, takes the render texture targeted by this object's Camera and puts it in place of
 * the texture named texture1 in the top Scaleform movie. It logs the texture's native pointer each
 * time.
 */
using UnityEngine;
using Scaleform;

public class TextureInSwf : MonoBehaviour
{


    // Use this for initialization
    public void Start()
    {
        UnityEngine.Debug.Log("Start");
    }

    // Update is called once per frame
    public void Update()
    {
        RenderTexture renderTexture = ((Camera)GetComponent("Camera")).targetTexture;

        SFCamera sfCamera = UnityEngine.Object.FindObjectOfType(typeof(SFCamera)) as SFCamera;
        // Nothing happens until an SFCamera exists in the scene.
        if (sfCamera)
        {
            SFManager sfManager = sfCamera.GetSFManager();
            Movie uiMovie = sfManager.GetTopMovie()[0];
            if (uiMovie != null)
            {
                UnityEngine.Debug.Log("GetNativeTexturePtr: " + renderTexture.GetNativeTexturePtr());
                sfManager.ReplaceTexture(uiMovie.GetID(), "texture1", renderTexture);
            }
        }
    }


}
