// Stand-in for uniSWF's DisplayObjectContainer: keeps named children, each made on first ask.
using System.Collections.Generic;

namespace pumpkin.display
{
	public class DisplayObjectContainer : DisplayObject
	{
		readonly Dictionary<string, DisplayObject> children = new Dictionary<string, DisplayObject>();

		/// <summary>The child of that name; made on the first ask and kept, so a name always gives the same child.</summary>
		public DisplayObject getChildByName(string name)
		{
			DisplayObject child;
			if (!children.TryGetValue(name, out child))
			{
				child = CreateChild(name);
				children[name] = child;
			}
			return child;
		}

		internal IEnumerable<DisplayObject> Children
		{
			get { return children.Values; }
		}

		protected virtual DisplayObject CreateChild(string name)
		{
			return new DisplayObject();
		}
	}
}
