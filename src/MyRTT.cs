/*
 * Tries once per frame, after the base update, to create a render-to-texture Scaleform movie, and
 * stops after the first success. An attempt needs an SFCamera in the scene and a non-null
 * MovieClassName. The class named there is used if it resolves to a subclass of Movie; otherwise
 * Movie itself is used.
 */
using UnityEngine;
using System;
using Scaleform;

//We must inherit from SFRTT
public class MyRTT : SFRTT
{
	/// <summary>
	/// Set once a creation succeeds, which ends the retries in Update.
	/// </summary>
	private bool bSucceeded;

    // Use this for initialization
    public override void Start()
    {
        base.Start();
    }

	public override void Update()
	{
		base.Update();
		if (!bSucceeded)
		{
            SFCamera sfCamera = UnityEngine.Object.FindObjectOfType(typeof(SFCamera)) as SFCamera;
            if (sfCamera == null)
                return;
            if (MovieClassName != null)
            {
                Type movieClassType = System.Type.GetType(MovieClassName);
                Type baseMovieClassType = System.Type.GetType(typeof(Movie).AssemblyQualifiedName);
                if (movieClassType != null && movieClassType.IsSubclassOf(baseMovieClassType))
                {
                    if (CreateRenderMovie(sfCamera, movieClassType))
                    {
                        bSucceeded = true;
                    }
                }
                else
                {
                    if (CreateRenderMovie(sfCamera, baseMovieClassType))
                    {
                        bSucceeded = true;
                    }
                }
            }
		}
	}
}
