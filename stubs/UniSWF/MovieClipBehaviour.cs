// Stand-in for uniSWF's MovieClipBehaviour: the component that holds a blank movie and moves its
// timeline one step each frame while enabled.
using System.Runtime.CompilerServices;
using pumpkin.display;
using UnityEngine;

public class MovieClipBehaviour : MonoBehaviour
{
	const string PlaceholderFolder = "Swf/";

	// Kept outside the component's fields so that a copy made by Instantiate gets its own clip.
	static readonly ConditionalWeakTable<MovieClipBehaviour, MovieClip> clips = new ConditionalWeakTable<MovieClipBehaviour, MovieClip>();

	/// <summary>Name of the movie; its placeholder is Resources "Swf/&lt;swf&gt;" (e.g. "Logo").</summary>
	public string swf;

	/// <summary>The root clip, made on first use from the movie named by <see cref="swf"/>.</summary>
	public MovieClip movieClip
	{
		get { return clips.GetValue(this, b => new MovieClip(string.IsNullOrEmpty(b.swf) ? null : PlaceholderFolder + b.swf)); }
	}

	void Update()
	{
		movieClip.Advance();
	}
}
