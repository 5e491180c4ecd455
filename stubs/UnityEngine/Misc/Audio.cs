// Stand-ins for Unity's AudioSource and AudioClip: a source keeps its clip, volume and loop flag
// and "plays" on the game clock for the clip's length; no sound is made. Clips are blank
// (length 0), so a sound ends as soon as game time moves on. A sound that does not loop is
// logged as "<object> plays <clip>" when it starts.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get { return 0f; } }
	}

	public class AudioSource : Behaviour
	{
		float volumeValue = 1f;
		bool playing;
		float playStart;
		float oneShotEnd = float.NegativeInfinity;

		public AudioClip clip;
		public bool loop;

		public float volume
		{
			get { return volumeValue; }
			set { volumeValue = Mathf.Clamp01(value); }
		}

		/// <summary>True while the clip (or a one-shot) has not yet run its length; a looping clip plays until stopped.</summary>
		public bool isPlaying
		{
			get
			{
				if (playing && clip != null && (loop || Time.time - playStart <= clip.length))
					return true;
				return Time.time <= oneShotEnd;
			}
		}

		public void Play()
		{
			playing = true;
			playStart = Time.time;
			if (!loop && clip != null)
				Debug.Log(gameObject.name + " plays " + clip.name);
		}

		public void Stop()
		{
			playing = false;
			oneShotEnd = float.NegativeInfinity;
		}

		/// <summary>Plays a clip once alongside the source's own clip.</summary>
		public void PlayOneShot(AudioClip oneShot)
		{
			if (oneShot == null)
				return;
			oneShotEnd = System.Math.Max(oneShotEnd, Time.time + oneShot.length);
			Debug.Log(gameObject.name + " plays " + oneShot.name);
		}
	}
}
