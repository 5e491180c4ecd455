// The Title scene, built from just the objects the code binds (stands in for the scene file).
namespace Player
{
	public static partial class Scenes
	{
		static void Title()
		{
			Sounds();
			Make("TitleManager", null, typeof(TitleManager));
		}
	}
}
