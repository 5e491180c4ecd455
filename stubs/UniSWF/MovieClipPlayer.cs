// Stand-in for uniSWF's MovieClipPlayer: a blank timeline that knows only its labels.
// Its labels come from a placeholder (the ordered labels the code expects); a played segment
// ends at the next label of that list, reached on the next Advance, and stops there. A label
// written with a trailing ">" is played through instead: the clip moves on to the next label on
// the following Advance, and from a last label played through back to the first (a timeline
// with no stop loops).
using System.Collections.Generic;
using pumpkin.display;

namespace pumpkin.swf
{
	public class MovieClipPlayer : DisplayObjectContainer
	{
		readonly string[] labels;
		readonly bool[] playsOn;
		bool playing = true;

		/// <summary>Label of the frame shown; null before any label.</summary>
		public string currentLabel { get; private set; }

		/// <param name="labels">The placeholder's labels in timeline order ("label >" for one played through), or null for a clip without one.</param>
		protected MovieClipPlayer(string[] labels)
		{
			if (labels != null)
			{
				playsOn = System.Array.ConvertAll(labels, l => l.EndsWith(">"));
				labels = System.Array.ConvertAll(labels, l => l.TrimEnd('>').TrimEnd());
			}
			this.labels = labels;
			if (labels != null && labels.Length > 0)
				currentLabel = labels[0];
		}

		public void gotoAndPlay(string label)
		{
			currentLabel = label;
			playing = true;
		}

		public void gotoAndStop(string label)
		{
			currentLabel = label;
			playing = false;
		}

		public void play()
		{
			playing = true;
		}

		public void stop()
		{
			playing = false;
		}

		/// <summary>The stand-in keeps no cache; nothing to clear.</summary>
		public static void clearEditorContextCache()
		{
		}

		/// <summary>One frame: a playing clip moves to the label after its current one and stops there, unless that label is played through; then its child clips do the same.</summary>
		internal void Advance()
		{
			if (playing && labels != null)
			{
				int i = System.Array.IndexOf(labels, currentLabel);
				if (i >= 0 && (i + 1 < labels.Length || playsOn[i]))
				{
					int next = (i + 1) % labels.Length;
					currentLabel = labels[next];
					playing = playsOn[next];
				}
			}
			foreach (DisplayObject child in new List<DisplayObject>(Children))
			{
				MovieClipPlayer clip = child as MovieClipPlayer;
				if (clip != null)
					clip.Advance();
			}
		}
	}
}
