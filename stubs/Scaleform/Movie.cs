// Stand-in for Scaleform's Movie: a blank movie known to its manager. When it is made, the
// registration callback that ActionScript would send (a method OnRegisterSWFCallback(Value) on
// the subclass) is called with the movie's Value.
using System.Reflection;

namespace Scaleform
{
	public class Movie
	{
		public SFManager SFMgr;

		readonly int id;

		internal SFMovieCreationParams Params { get; private set; }
		internal bool Focused { get; private set; }

		public Movie(SFManager sfmgr, SFMovieCreationParams cp)
		{
			SFMgr = sfmgr;
			Params = cp;
			id = sfmgr.Add(this);
			MethodInfo callback = GetType().GetMethod("OnRegisterSWFCallback",
				BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(Value) }, null);
			if (callback != null)
				callback.Invoke(this, new object[] { new Value(this) });
		}

		public int GetID()
		{
			return id;
		}

		public void SetFocus(bool focus)
		{
			Focused = focus;
		}
	}
}
