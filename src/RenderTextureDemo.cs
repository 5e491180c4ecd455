/*
 * Wraps a Scaleform movie whose SWF passes its root to OnRegisterSWFCallback. After that, other
 * code can open or close a gate by invoking functions in the SWF with no arguments.
 */
using UnityEngine;
using Scaleform;
using AnimationOrTween;
using System.Runtime.InteropServices; // Marshaling stuffs

public class RenderTextureDemo : Movie 
{
    protected Value theMovie;
    /// <summary>
    /// Refers to the most recently constructed instance.
    /// </summary>
    public static RenderTextureDemo instance;

    public RenderTextureDemo(SFManager sfmgr, SFMovieCreationParams cp)
        : base(sfmgr, cp)
    {
        SFMgr = sfmgr;
        SetFocus(true);
        instance = this;
    }


    //-------------------------------------------------
    public void OnRegisterSWFCallback(Value movieRef)
    {
        theMovie = movieRef;
    }

    public void OpenGate()
    {
        // Works only after OnRegisterSWFCallback has stored theMovie.
        theMovie.Invoke("openGate", new object[0]);
    }

    public void CloseGate()
    {
        theMovie.Invoke("closeGate", new object[0]);
    }
}
