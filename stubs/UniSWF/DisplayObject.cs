// Stand-in for uniSWF's DisplayObject: the base of every display node; keeps its alpha, draws nothing.
namespace pumpkin.display
{
	public class DisplayObject
	{
		/// <summary>Opacity from 0 to 1; only kept.</summary>
		public float alpha = 1f;
	}
}
