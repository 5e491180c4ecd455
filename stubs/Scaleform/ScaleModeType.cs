// Stand-in for Scaleform's ScaleModeType: how a movie is fitted to its area (only kept).
namespace Scaleform
{
	public enum ScaleModeType
	{
		SM_ShowAll
	}
}
