/*
 * Exposes one public LightUp method that calls R_Fail02 on YurushitoMan.Get(0).
 */
using UnityEngine;

public class RetryLightUp : MonoBehaviour {

    public void LightUp()
    {
        YurushitoMan.Get(0).R_Fail02();
    }
}
