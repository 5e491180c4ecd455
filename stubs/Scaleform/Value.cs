// Stand-in for Scaleform's Value: the ActionScript side of a movie. Nothing runs there, so a call
// is only written to the log.
using System.Linq;
using UnityEngine;

namespace Scaleform
{
	public class Value
	{
		readonly Movie movie;

		internal Value(Movie movie)
		{
			this.movie = movie;
		}

		/// <summary>Logs "Scaleform: &lt;movie&gt;.&lt;method&gt;(args)".</summary>
		public void Invoke(string method, params object[] args)
		{
			string list = args == null ? "" : string.Join(", ", args.Select(a => a == null ? "null" : a.ToString()));
			Debug.Log("Scaleform: " + movie.Params.MovieName + "." + method + "(" + list + ")");
		}
	}
}
