using UnityEngine;

public partial class MapManager : MonoBehaviour
{
	/// <summary>
	/// Infomation class for one World
	/// </summary>
	public class WorldInformation
	{
		public int WorldID;							/// ID of this world
		public int[] StageID;						/// Array of stage ID
		public float[][] StagePos;					/// Array for array of X and Y-coordinate for each stage(X:0,Y:1)
		public int[] BackgroundAnimationType;		/// Array of background animation type
		public float[][] BackgroundAnimationPos;	/// Array of background animation position(X:0,Y:1)
		public int[][] BackgroundMotion;			/// Array of "stage position motion"
	}
}
