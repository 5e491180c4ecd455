// Stand-in for Scaleform's SFRTT: a component that makes a movie meant to render into a texture.
// The movie class is made by reflection with (SFManager, SFMovieCreationParams), or with
// (SFCamera, SFManager, SFMovieCreationParams) when it has only that constructor.
using System;
using System.Reflection;
using UnityEngine;

namespace Scaleform
{
	public class SFRTT : MonoBehaviour
	{
		/// <summary>File under the Scaleform content path, e.g. "Menu.swf".</summary>
		public string SwfName;
		/// <summary>Name of the Movie subclass, resolved with Type.GetType.</summary>
		public string MovieClassName;
		public int RenderTextureWidth;
		public int RenderTextureHeight;

		public virtual void Start()
		{
		}

		public virtual void Update()
		{
		}

		/// <summary>Makes the movie; false when the type has neither constructor.</summary>
		public bool CreateRenderMovie(SFCamera camera, Type movieClassType)
		{
			SFManager manager = camera.GetSFManager();
			SFMovieCreationParams cp = new SFMovieCreationParams(SFManager.GetScaleformContentPath() + SwfName, 1,
				0, 0, RenderTextureWidth, RenderTextureHeight, IntPtr.Zero, 0, false, null,
				new Color32(0, 0, 0, 0), true, ScaleModeType.SM_ShowAll, false);
			ConstructorInfo ctor = movieClassType.GetConstructor(new[] { typeof(SFManager), typeof(SFMovieCreationParams) });
			if (ctor != null)
			{
				ctor.Invoke(new object[] { manager, cp });
				return true;
			}
			ctor = movieClassType.GetConstructor(new[] { typeof(SFCamera), typeof(SFManager), typeof(SFMovieCreationParams) });
			if (ctor != null)
			{
				ctor.Invoke(new object[] { camera, manager, cp });
				return true;
			}
			Debug.Log("Scaleform: " + movieClassType.Name + " has no movie constructor");
			return false;
		}
	}
}
