/*
 * Stores a plain cleared-stage number on a singleton; Start and Update do nothing.
 */
using UnityEngine;

public class TesterSingleton : Singleton<TesterSingleton> {
	private int _clearStage;

	public int clearStage {
		get {
			return _clearStage;			
		}
		set {
			_clearStage = value;
		}
	}

	void Start () {
		
	}
	
	void Update () {
		
	}
}
