// Stand-in for Scaleform's SFManager: keeps the movies made with it, in creation order.
using System.Collections.Generic;
using UnityEngine;

namespace Scaleform
{
	public class SFManager
	{
		readonly List<Movie> movies = new List<Movie>();
		int lastId;

		/// <summary>Folder of the .swf files, ending with a separator: the StreamingAssets folder.</summary>
		public static string GetScaleformContentPath()
		{
			return Application.streamingAssetsPath + "/";
		}

		/// <summary>One-element array holding the newest live movie, or null when there is none.</summary>
		public Movie[] GetTopMovie()
		{
			return new[] { movies.Count > 0 ? movies[movies.Count - 1] : null };
		}

		/// <summary>Forgets the movie; it no longer counts as the top movie.</summary>
		public void DestroyMovie(Movie movie)
		{
			movies.Remove(movie);
		}

		/// <summary>Nothing is drawn; the replacement is only logged.</summary>
		public void ReplaceTexture(int movieId, string textureName, RenderTexture texture)
		{
			Debug.Log("Scaleform: movie " + movieId + " texture " + textureName + " replaced");
		}

		internal int Add(Movie movie)
		{
			movies.Add(movie);
			return ++lastId;
		}
	}
}
