/*
 * Component singleton. Instance returns the cached component, otherwise finds one in the scene,
 * otherwise creates a new GameObject carrying it. Awake destroys duplicates and keeps the
 * surviving one across scene loads.
 */
using UnityEngine; 

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour 
{
	private static T _instance;
	
	public static T Instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = (T)FindObjectOfType( typeof( T ) );

				if( _instance == null )
				{
					var singletonObject	=	new GameObject( typeof( T ).ToString() );
					_instance = singletonObject.AddComponent<T>();
					
					Debug.Log( "Create " + typeof( T ) );
				}
			}
			
			return _instance;
		}
	}
	
	protected void Awake()
	{
		if( this != Instance )
		{
			Destroy( gameObject );
			return;
		}
		
		DontDestroyOnLoad( this );
	}
}
