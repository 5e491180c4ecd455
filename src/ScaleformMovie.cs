/*
 * Base for Scaleform movie wrappers. Each subclass keeps its latest instance in the static field,
 * and the ActionScript side hands over its movie reference through OnRegisterSWFCallback.
 */
using Scaleform;

/// <summary>
/// Scaleform のムービーラッパーの共通部分。生成時に instance に登録し、ClearMovie で解放して null に戻す。
/// </summary>
public class ScaleformMovie<T> : Movie where T : ScaleformMovie<T>
{
	protected Value theMovie;
	public static T instance;

	public ScaleformMovie(SFManager sfmgr, SFMovieCreationParams cp)
		: base(sfmgr, cp)
	{
		SFMgr = sfmgr;
		SetFocus(true);
		instance = (T)this;
	}

	public void OnRegisterSWFCallback(Value movieRef)
	{
		theMovie = movieRef;
	}

	public void ClearMovie()
	{
		SFMgr.DestroyMovie(this);
		theMovie = null;
		instance = null;
	}
}
