// Stand-in for Unity's AndroidJavaClass: a Java class reached through the bridge; its statics
// are those of the C# stand-in class of the same simple name (see AndroidJavaObject).
public class AndroidJavaClass : AndroidJavaObject
{
	public AndroidJavaClass(string className)
		: base(FindClass(className))
	{
	}
}
