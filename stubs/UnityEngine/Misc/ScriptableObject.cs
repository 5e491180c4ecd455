// Stand-in for Unity's ScriptableObject: a base for data assets that live outside scenes.
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public ScriptableObject()
		{
		}
	}
}
