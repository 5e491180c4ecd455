// Stand-in for Scaleform's SFMovieCreationParams: the settings a movie is created with, only kept.
using System;
using System.IO;
using UnityEngine;

namespace Scaleform
{
	public class SFMovieCreationParams
	{
		public string MoviePath;
		public string MovieName;
		public int RenderStage;
		public int OX;
		public int OY;
		public int Width;
		public int Height;
		public IntPtr MovieData;
		public int MovieDataLength;
		public bool LoadInMipMap;
		public RenderTexture RenderTarget;
		public Color32 BackgroundColor;
		public bool IsRenderToTexture;
		public ScaleModeType ScaleMode;
		public bool AutoCalcLocation;

		/// <summary>The movie name defaults to the file name without its extension.</summary>
		public SFMovieCreationParams(string path, int renderStage, int x, int y, int width, int height,
			IntPtr data, int length, bool loadInMipMap, RenderTexture target, Color32 background,
			bool renderToTexture, ScaleModeType scaleMode, bool autoCalcLocation)
		{
			MoviePath = path;
			MovieName = Path.GetFileNameWithoutExtension(path);
			RenderStage = renderStage;
			OX = x;
			OY = y;
			Width = width;
			Height = height;
			MovieData = data;
			MovieDataLength = length;
			LoadInMipMap = loadInMipMap;
			RenderTarget = target;
			BackgroundColor = background;
			IsRenderToTexture = renderToTexture;
			ScaleMode = scaleMode;
			AutoCalcLocation = autoCalcLocation;
		}
	}
}
