/*
 * Tracks a life count that recovers up to 5, gaining one life every 600 seconds, with the
 * countdown tied to network time. LoadData asks NTPClient for the time; GetTimeCallback then
 * restores the saved count, timer and timestamp from PlayerPrefs, replays recovery for the
 * wall-clock gap through RecoverTime, and pairs the network time with realtimeSinceStartup. Update
 * drains _secondsToFull by real elapsed time and adds a life when it runs out. CheckLifeCount
 * starts a fresh timer whenever lives are missing and none is running. Without a successful time
 * fetch the timer never advances and only the count is saved.
 */
using System;
using UnityEngine;
using LitJson;

public class LifeRepositories: Singleton<LifeRepositories>
{

	public enum DownloadStatus{
		InLoading	,
		Success	,
		Failure	,
	}

	/// <summary>
	/// Only Success means _startDateTime and _startTime hold a network anchor; Update, the
	/// timestamp in SaveData and the timer path of ConsumeLifeCounts all depend on it.
	/// </summary>
	private DownloadStatus _downloadStatus;
	/// <summary>
	/// Seconds until the next life, not until full; 0 means no timer is running, which is the test
	/// CheckLifeCount uses.
	/// </summary>
	private float _secondsToFull;
	private const int _defaultLifeCount = 5;
	private const int _recoverTime = 600;
	/// <summary>
	/// Network time taken when realtimeSinceStartup read _startTime; the current time is derived as
	/// this plus realtimeSinceStartup minus _startTime, so it does not follow changes to the device
	/// clock.
	/// </summary>
	private System.DateTime _startDateTime;
	private float _startTime;
	/// <summary>
	/// realtimeSinceStartup at the last timer step; Update subtracts it to get the elapsed time.
	/// </summary>
	private float _lastTime;

	private int _currentLifeCount = _defaultLifeCount;

	/// <summary>
	/// Starts with no timer and Failure, so Update does nothing until a successful callback; the
	/// count keeps its initial 5 until GetTimeCallback reads the stored one.
	/// </summary>
	public void init(){
		try{
			_downloadStatus = DownloadStatus.Failure;
			_secondsToFull = 0f;
		}catch{
			Debug.LogError("LifeRepositories constructor error");
		}
	}

	/// <summary>
	/// Purchased lives may push the count above 5, and then the timer is cleared. Below 5 the
	/// running timer is kept and only _lastTime moves to now.
	/// </summary>
	public void NotifyAddLife( int count ){
		_currentLifeCount += count;
		if( _currentLifeCount < _defaultLifeCount ){
			_lastTime = UnityEngine.Time.realtimeSinceStartup;
		}else{
			_secondsToFull = 0;
			_lastTime = 0;
		}
		SaveData();
	}

	public int GetMaxLifeCount(){
		return _defaultLifeCount;
	}

	public int GetAvailableLifeCount(){
		return _currentLifeCount;
	}

	/// <summary>
	/// Example: 3 lives with 120 seconds on the timer gives 120 + (5 - 3 - 1) * 600 = 720.
	/// </summary>
	public int GetSecondsToFull(){
		if( _secondsToFull == 0 ){
			return 0;
		}
		// The field counts down to the next life only; each further missing life adds a full recovery time.
		return (int)_secondsToFull + Math.Max( _defaultLifeCount - _currentLifeCount - 1, 0 ) * _recoverTime;
	}

	/// <summary>
	/// Example: 250 seconds left returns 250; the modulo only changes values of 600 or more.
	/// </summary>
	public int GetSecondsToNext(){
		if( _secondsToFull == 0 ){
			return 0;
		}else{
			return (int)_secondsToFull%_recoverTime;
		}
	}
	
	public void SaveData(){
		// Offline only the count is written, and the saved timestamp and timer stay as they were,
		// so the next successful load measures recovery from that older timestamp. Online the
		// derived current time is stored as six separate ints, in whole seconds only.
		if( _downloadStatus != DownloadStatus.Success ){
			UnityEngine.PlayerPrefs.SetInt("__LifeRepositories__Life_Count__",_currentLifeCount);
			return;
		}
		System.DateTime currentDateTime = _startDateTime.AddSeconds( UnityEngine.Time.realtimeSinceStartup - _startTime );

		UnityEngine.PlayerPrefs.SetInt("__LifeRepositories__CurrentTime__Year",currentDateTime.Year);
		UnityEngine.PlayerPrefs.SetInt("__LifeRepositories__CurrentTime__Month",currentDateTime.Month);
		UnityEngine.PlayerPrefs.SetInt("__LifeRepositories__CurrentTime__Day",currentDateTime.Day);

		UnityEngine.PlayerPrefs.SetInt("__LifeRepositories__CurrentTime__Hour",currentDateTime.Hour);
		UnityEngine.PlayerPrefs.SetInt("__LifeRepositories__CurrentTime__Minute",currentDateTime.Minute);
		Debug.LogError( "SaveData:" + currentDateTime.Second );
		UnityEngine.PlayerPrefs.SetInt("__LifeRepositories__CurrentTime__Second",currentDateTime.Second);

		UnityEngine.PlayerPrefs.SetFloat("__LifeRepositories__SecondsToFull__",_secondsToFull );

		UnityEngine.PlayerPrefs.SetInt("__LifeRepositories__Life_Count__",_currentLifeCount);
		UnityEngine.PlayerPrefs.Save();
	}

	public DownloadStatus GetStatus(){
		return _downloadStatus;
	}

	/// <summary>
	/// secDiff is the seconds elapsed since the save and secondsToFull is the timer left at that
	/// save. Each timer used up gives a life, and the next timer is a full 600. Example: 2 lives,
	/// 100 left and 300 elapsed: the first life leaves 200 (3 lives), 200 is not more than 600, so
	/// the timer becomes 400. At 5 or more lives the timer is cleared.
	/// </summary>
	public void RecoverTime( float secDiff, float secondsToFull ){
		if( _currentLifeCount < _defaultLifeCount ){
			while( _currentLifeCount < _defaultLifeCount ){
				if( secDiff > secondsToFull ){
					secDiff -= secondsToFull;
					_currentLifeCount++;
					secondsToFull = _recoverTime;
				}else{
					secondsToFull -= secDiff;
					break;
				}
			}
			if( _currentLifeCount >= _defaultLifeCount ){
				_secondsToFull = 0;
			}else{
				_secondsToFull = secondsToFull;
			}
		}else{
			_secondsToFull = 0;
		}
	}
	
	/// <summary>
	/// Reloads the count and timer from PlayerPrefs on every call, so in-memory values that were
	/// never saved are replaced. On failure the restored timer is kept, but it does not run because
	/// Update needs Success.
	/// </summary>
	public void GetTimeCallback(NTPClient.NTPClientResult result,int year,int month, int day, int hour, int minute, int sec){

		int beforeTimeYear = UnityEngine.PlayerPrefs.GetInt("__LifeRepositories__CurrentTime__Year",0);
		int beforeTimeMonth = UnityEngine.PlayerPrefs.GetInt("__LifeRepositories__CurrentTime__Month",0);
		int beforeTimeDay = UnityEngine.PlayerPrefs.GetInt("__LifeRepositories__CurrentTime__Day",0);

		int beforeTimeHour = UnityEngine.PlayerPrefs.GetInt("__LifeRepositories__CurrentTime__Hour",0);
		int beforeTimeMinute = UnityEngine.PlayerPrefs.GetInt("__LifeRepositories__CurrentTime__Minute",0);
		int beforeTimeSecond = UnityEngine.PlayerPrefs.GetInt("__LifeRepositories__CurrentTime__Second",0);

		_currentLifeCount = UnityEngine.PlayerPrefs.GetInt("__LifeRepositories__Life_Count__",_defaultLifeCount);

		float secondsToFull = UnityEngine.PlayerPrefs.GetFloat("__LifeRepositories__SecondsToFull__",0);

		if( result != NTPClient.NTPClientResult.Success ){
			Debug.LogError( "Life DownloadStatus.Failure" );
			_downloadStatus = DownloadStatus.Failure;
			_secondsToFull = secondsToFull;
		}else{
			Debug.LogError( "Life DownloadStatus.Success" );
			_downloadStatus = DownloadStatus.Success;

			_startTime = UnityEngine.Time.realtimeSinceStartup;
			_lastTime = _startTime;
			_secondsToFull = secondsToFull;

			// DateTime's constructor throws ArgumentOutOfRangeException if the callback fields are
			// out of range, for example month 13.
			_startDateTime = new System.DateTime( year,  month,  day,  hour,  minute,  sec);
			// A stored year of 0 is the PlayerPrefs default and means no timestamp was ever saved,
			// so no recovery is replayed. A negative gap, where the network time is earlier than
			// the saved time, is also skipped.
			if( beforeTimeYear  != 0 ){
				System.DateTime savedDateTime = new System.DateTime( beforeTimeYear, beforeTimeMonth, beforeTimeDay, beforeTimeHour, beforeTimeMinute, beforeTimeSecond);
				
				double secDiff = ( _startDateTime - savedDateTime ).TotalSeconds;
				if( secDiff >= 0){
					RecoverTime( (float)secDiff, secondsToFull );
				}
			}
			// Starts a 600-second timer if lives are still missing and RecoverTime left none
			// running.
			CheckLifeCount();
		}
	}
	
	/// <summary>
	/// Cuts the start time to whole seconds before adding the elapsed float seconds; the result is
	/// meaningful only after a successful callback has set both anchors.
	/// </summary>
	public System.DateTime GetCurrentDateTime(){
		float deltaTime = UnityEngine.Time.realtimeSinceStartup - _startTime;
		System.DateTime currentDateTime = new System.DateTime( _startDateTime.Year, _startDateTime.Month, _startDateTime.Day,_startDateTime.Hour, _startDateTime.Minute, _startDateTime.Second); 
		currentDateTime = currentDateTime.AddSeconds( deltaTime );
		return currentDateTime;
	}


	/// <summary>
	/// Once network time is known, the derived current time is fed back into GetTimeCallback, which
	/// re-reads saved state and replays recovery since the last SaveData without a new request.
	/// Otherwise the status becomes InLoading and NTPClient later calls GetTimeCallback.
	/// </summary>
	public void LoadData(){
		if( _downloadStatus == DownloadStatus.Success ){
			double deltaTime = UnityEngine.Time.realtimeSinceStartup - _startTime;
			System.DateTime currentDateTime = _startDateTime.AddSeconds( deltaTime );
			GetTimeCallback( NTPClient.NTPClientResult.Success, currentDateTime.Year, currentDateTime.Month, currentDateTime.Day, currentDateTime.Hour, currentDateTime.Minute, currentDateTime.Second );
		}else{
			_downloadStatus = DownloadStatus.InLoading;
			SingletonMonoBehaviour<NTPClient>.Instance.StartGetTime( new NTPClient.ResultCallback( GetTimeCallback ) );
		}
	}

	/// <summary>
	/// Each call subtracts the real time since _lastTime. When the timer passes zero, one life is
	/// added and CheckLifeCount starts another 600 seconds if lives are still missing; with the
	/// timer at 0 nothing happens.
	/// </summary>
	public void Update(){
		if( _downloadStatus != DownloadStatus.Success ){
			return;
		}
		System.DateTime currentDateTime = GetCurrentDateTime();
		if( _secondsToFull != 0 ){
			_secondsToFull -= UnityEngine.Time.realtimeSinceStartup - _lastTime;
			if( _secondsToFull < 0 ){
				_secondsToFull = 0;
				_currentLifeCount++;
				CheckLifeCount();
			}
			_lastTime = UnityEngine.Time.realtimeSinceStartup;
		}
	}

	public void ConsumeLifeCount(){
		ConsumeLifeCounts( 1 );
	}

	/// <summary>
	/// Without network time the count is lowered and saved, but no recovery timer starts. With it,
	/// CheckLifeCount runs before SaveData, so the new timer is saved too. The count floors at 0: 1
	/// life minus 3 gives 0.
	/// </summary>
	public void ConsumeLifeCounts( int consumeCount ){
		if( _downloadStatus != DownloadStatus.Success ){
			Debug.LogError( "ConsumeLifeCounts Error:" + _currentLifeCount + ":" + _defaultLifeCount + " : " + _secondsToFull );
			_currentLifeCount -= consumeCount;
			if( _currentLifeCount < 0){
				_currentLifeCount = 0;
			}
			SaveData();
			return;
		}
		_currentLifeCount -= consumeCount;
		if( _currentLifeCount < 0){
			_currentLifeCount = 0;
		}
		Debug.LogError( "ConsumeLifeCounts:" + _currentLifeCount + ":" + _defaultLifeCount + " : " + _secondsToFull );
		CheckLifeCount();
		SaveData();
	}

	/// <summary>
	/// A timer starts only when none is running, so losing more lives during a countdown does not
	/// reset it.
	/// </summary>
	private void CheckLifeCount(){
		Debug.LogError( "CheckLifeCount:" + _currentLifeCount + ":" + _defaultLifeCount + " : " + _secondsToFull );
		if( _currentLifeCount < _defaultLifeCount &&
		   _secondsToFull == 0 ){
			_lastTime = UnityEngine.Time.realtimeSinceStartup;
			_secondsToFull = _recoverTime;
		}
	}
}
