/*
 * Drives the first 14 clips of the under list through staged grow and idle animations chosen by an
 * integer clearID. Update fetches the top and under lists from WorldBase, one per frame, then
 * stops each flagged clip once it reaches an idling label. ObjectSet jumps clips straight to idle
 * poses, while ObjectAnimation plays grow labels and flags the moving slots in playing, which
 * Update clears and AnimEndCheck reads. Both coroutines wait for both lists and return at once
 * when isSet is true.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent( typeof( WorldBase ) )]
public class World6 : MonoBehaviour
{
	[ SerializeField ]
	WorldBase worldBase;
	
	int count;
	
	/// <summary>
	/// Set at the end of any ObjectAnimation run that passes its guards, whatever clearID was;
	/// after that both coroutines return immediately.
	/// </summary>
	bool isSet;
	
	pumpkin.display.MovieClip[] top;
	pumpkin.display.MovieClip[] under;
	
	/// <summary>
	/// One flag per under slot, true from when ObjectAnimation starts a grow label until Update
	/// stops that clip on an idling label.
	/// </summary>
	bool[] playing;
	
	// Use this for initialization
	void Start () {
		worldBase.LoadChildMovieList();
		playing = new bool[ 14 ];
		for ( int i = 0; i < 14; ++i ) {
			playing[ i ] = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Each list is fetched on its own frame and the frame ends there, so the stop loop runs
		// only once both are non-null.
		if ( top == null ) {
			top = worldBase.GetTopChildMovieList();
			return;
		}
		if ( under == null ) {
			under = worldBase.GetUnderChildMovieList();
			return;
		}
		for ( int i = 0; i < 14; ++i ) {
			if ( under[ i ] == null ) {
				continue;
			}
			// Only flagged clips count as finishing, so clips placed directly by ObjectSet are
			// ignored here.
			if ( ( under[ i ].currentLabel == "02_Idling" && playing[ i ] ) ||
				( under[ i ].currentLabel == "03_Idling" && playing[ i ] ) ||
				( under[ i ].currentLabel == "04_Idling" && playing[ i ] ) ) {
				under[ i ].stop();
				playing[ i ] = false;
			}
		}
	}
	
	/// <summary>
	/// True only when no slot is flagged, meaning every grow started by ObjectAnimation has been
	/// stopped by Update.
	/// </summary>
	public	bool	AnimEndCheck()
	{
		foreach ( bool flag in playing ) {
			if ( flag ) {
				return false;
			}
		}
		return true;
	}
	
	public	System.Collections.IEnumerator	ObjectSet( int clearID )
	{
		if ( isSet ) {
			yield break;
		}
		// Polls once per frame until Update has fetched both lists.
		for ( ; ; ) {
			if ( top == null || under == null ) {
				yield return null;
				continue;
			}
			break;
		}
		// Slots form groups 0-2, 3-4, 5, 6-7, 8-9, 10-11 and 12-13, and a higher clearID moves
		// earlier groups to later idling labels. For example clearID 4 puts 0-2 on "04_Idling",
		// 3-4 on "03_Idling" and 5 on "02_Idling", leaving the rest as they are. IDs without a
		// case change nothing, and no flags are set.
		switch ( clearID ) {
		case 2:
			for ( int i = 0; i < 3; ++i ) {
				under[ i ].gotoAndStop( "02_Idling" );
			}
			break;
		case 3:
			for ( int i = 0; i < 3; ++i ) {
				under[ i ].gotoAndStop( "03_Idling" );
			}
			for ( int i = 3; i < 5; ++i ) {
				under[ i ].gotoAndStop( "02_Idling" );
			}
			break;
		case 4:
			for ( int i = 0; i < 3; ++i ) {
				under[ i ].gotoAndStop( "04_Idling" );
			}
			for ( int i = 3; i < 5; ++i ) {
				under[ i ].gotoAndStop( "03_Idling" );
			}
			for ( int i = 5; i < 6; ++i ) {
				under[ i ].gotoAndStop( "02_Idling" );
			}
			break;
		case 5:
			for ( int i = 0; i < 5; ++i ) {
				under[ i ].gotoAndStop( "04_Idling" );
			}
			for ( int i = 5; i < 6; ++i ) {
				under[ i ].gotoAndStop( "03_Idling" );
			}
			for ( int i = 6; i < 8; ++i ) {
				under[ i ].gotoAndStop( "02_Idling" );
			}
			break;
		case 6:
			for ( int i = 0; i < 6; ++i ) {
				under[ i ].gotoAndStop( "04_Idling" );
			}
			for ( int i = 6; i < 8; ++i ) {
				under[ i ].gotoAndStop( "03_Idling" );
			}
			for ( int i = 8; i < 10; ++i ) {
				under[ i ].gotoAndStop( "02_Idling" );
			}
			break;
		case 7:
			for ( int i = 0; i < 8; ++i ) {
				under[ i ].gotoAndStop( "04_Idling" );
			}
			for ( int i = 8; i < 10; ++i ) {
				under[ i ].gotoAndStop( "03_Idling" );
			}
			for ( int i = 10; i < 12; ++i ) {
				under[ i ].gotoAndStop( "02_Idling" );
			}
			break;
		case 8:
			for ( int i = 0; i < 10; ++i ) {
				under[ i ].gotoAndStop( "04_Idling" );
			}
			for ( int i = 10; i < 12; ++i ) {
				under[ i ].gotoAndStop( "03_Idling" );
			}
			break;
		case 9:
			for ( int i = 0; i < 12; ++i ) {
				under[ i ].gotoAndStop( "04_Idling" );
			}
			for ( int i = 12; i < 14; ++i ) {
				under[ i ].gotoAndStop( "02_Idling" );
			}
			break;
		case 10:
			for ( int i = 0; i < 12; ++i ) {
				under[ i ].gotoAndStop( "04_Idling" );
			}
			for ( int i = 12; i < 14; ++i ) {
				under[ i ].gotoAndStop( "03_Idling" );
			}
			break;
		}
	}
	
	public	System.Collections.IEnumerator	ObjectAnimation( int clearID )
	{
		if ( isSet ) {
			yield break;
		}
		// playing is created in Start, so a call before then ends here.
		if ( playing == null ) {
			yield break;
		}
		// While any grow is still in progress a new call does nothing and leaves isSet unchanged.
		for ( int i = 0; i < playing.Length; ++i ) {
			if ( playing[ i ] ) {
				yield break;
			}
		}
		for ( ; ; ) {
			if ( top == null || under == null ) {
				yield return null;
				continue;
			}
			break;
		}
		// Uses the same groups as ObjectSet. For example clearID 3 plays "03_Grow" on slots 0-2,
		// "02_Grow" on 3-4 and "01_Grow" on 5, flagging slots 0 to 5.
		switch ( clearID ) {
		case 1:
			for ( int i = 0; i < 3; ++i ) {
				under[ i ].gotoAndPlay( "01_Grow" );
				playing[ i ] = true;
			}
			break;
		case 2:
			for ( int i = 0; i < 3; ++i ) {
				under[ i ].gotoAndPlay( "02_Grow" );
				playing[ i ] = true;
			}
			for ( int i = 3; i < 5; ++i ) {
				under[ i ].gotoAndPlay( "01_Grow" );
				playing[ i ] = true;
			}
			break;
		case 3:
			for ( int i = 0; i < 3; ++i ) {
				under[ i ].gotoAndPlay( "03_Grow" );
				playing[ i ] = true;
			}
			for ( int i = 3; i < 5; ++i ) {
				under[ i ].gotoAndPlay( "02_Grow" );
				playing[ i ] = true;
			}
			for ( int i = 5; i < 6; ++i ) {
				under[ i ].gotoAndPlay( "01_Grow" );
				playing[ i ] = true;
			}
			break;
		case 4:
			for ( int i = 3; i < 5; ++i ) {
				under[ i ].gotoAndPlay( "03_Grow" );
				playing[ i ] = true;
			}
			for ( int i = 5; i < 6; ++i ) {
				under[ i ].gotoAndPlay( "02_Grow" );
				playing[ i ] = true;
			}
			for ( int i = 6; i < 8; ++i ) {
				under[ i ].gotoAndPlay( "01_Grow" );
				playing[ i ] = true;
			}
			break;
		case 5:
			for ( int i = 5; i < 6; ++i ) {
				under[ i ].gotoAndPlay( "03_Grow" );
				playing[ i ] = true;
			}
			for ( int i = 6; i < 8; ++i ) {
				under[ i ].gotoAndPlay( "02_Grow" );
				playing[ i ] = true;
			}
			for ( int i = 8; i < 10; ++i ) {
				under[ i ].gotoAndPlay( "01_Grow" );
				playing[ i ] = true;
			}
			break;
		case 6:
			for ( int i = 6; i < 8; ++i ) {
				under[ i ].gotoAndPlay( "03_Grow" );
				playing[ i ] = true;
			}
			for ( int i = 8; i < 10; ++i ) {
				under[ i ].gotoAndPlay( "02_Grow" );
				playing[ i ] = true;
			}
			for ( int i = 10; i < 12; ++i ) {
				under[ i ].gotoAndPlay( "01_Grow" );
				playing[ i ] = true;
			}
			break;
		case 7:
			for ( int i = 8; i < 10; ++i ) {
				under[ i ].gotoAndPlay( "03_Grow" );
				playing[ i ] = true;
			}
			for ( int i = 10; i < 12; ++i ) {
				under[ i ].gotoAndPlay( "02_Grow" );
				playing[ i ] = true;
			}
			break;
		case 8:
			for ( int i = 10; i < 12; ++i ) {
				under[ i ].gotoAndPlay( "03_Grow" );
				playing[ i ] = true;
			}
			for ( int i = 12; i < 14; ++i ) {
				under[ i ].gotoAndPlay( "01_Grow" );
				playing[ i ] = true;
			}
			break;
		case 9:
			for ( int i = 12; i < 14; ++i ) {
				under[ i ].gotoAndPlay( "02_Grow" );
				playing[ i ] = true;
			}
			break;
		}
		// Reached even when clearID matches no case, so any completed call locks out both
		// coroutines from then on.
		isSet = true;
	}
}
