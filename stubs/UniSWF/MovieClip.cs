// Stand-in for uniSWF's MovieClip: a blank movie whose labels are read from a placeholder text
// asset (one label a line, in timeline order; "label >" for a label the timeline plays through).
// A child clip's placeholder is found under its parent's path: "<parent path>/<child name>".
using System;
using pumpkin.swf;
using UnityEngine;

namespace pumpkin.display
{
	public class MovieClip : MovieClipPlayer
	{
		readonly string path;

		/// <param name="path">Resources path of the placeholder, e.g. "Swf/Logo"; null for none.</param>
		public MovieClip(string path)
			: base(LoadLabels(path))
		{
			this.path = path;
		}

		protected override DisplayObject CreateChild(string name)
		{
			return new MovieClip(path == null ? null : path + "/" + name);
		}

		static string[] LoadLabels(string path)
		{
			if (path == null)
				return null;
			TextAsset asset = Resources.Load(path) as TextAsset;
			if (asset == null)
				return null;
			return asset.text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
		}
	}
}
