/*
 * Fetches a version string once at startup and reports the outcome through polling getters. Start
 * clears the state and launches a coroutine that sends a GET request, waits up to five seconds of
 * game time, then records ERROR or SUCCESS along with the received text. Callers should poll
 * GetStatus until it leaves IN_CONNECTING before trusting GetVersion.
 */
#define DEBUG_LOG_OVERWRAP

using UnityEngine;
using System;
using System.Collections;

public class VersionRepositories : MonoBehaviour
{
	public enum CurrentStatus
	{
		IN_CONNECTING = 0,
		ERROR,
		SUCCESS
	}
	
	private CurrentStatus _currentStatus = 0;
	private string		  _versionString;
	
	// バージョンURL
	private const string CONNECT_URL = "http://app.version-host.example/version.txt";
	
	public CurrentStatus GetStatus()
	{
		return _currentStatus;
	}

	/// <summary>
	/// Returns the received text only after SUCCESS, and an empty string while connecting or after
	/// an error.
	/// </summary>
	public string GetVersion()
	{
		return _versionString;
	}
	
	void Start ()
	{
		_versionString = "";
		_currentStatus = CurrentStatus.IN_CONNECTING;
		this.StartWWW();
	}
	
	private void StartWWW ()
	{
		WWWForm form = new WWWForm();
		// Passing null makes PostId take the plain GET branch.
		StartCoroutine(PostId(VersionRepositories.CONNECT_URL,null));
	}
	
	private IEnumerator PostId (string url, WWWForm wwwForm){
		WWW www = null;
		if(null != wwwForm){
			//フォームデータがあるとき
			www = new WWW(url,wwwForm);
		}else{
			www = new WWW(url);
		}
	
		// The timeout coroutine yields one extra frame after its loop ends, so isDone below is
		// read only after that frame.
		yield return StartCoroutine(ResponceCheckForTimeOutWWW(www, 5f));
		
		// タイムアウトのチェック
		if (!www.isDone){
			_currentStatus = CurrentStatus.ERROR;
			
			www.Dispose();
			yield break;
		}

		// エラー時
		if (null != www.error){
			Debug.LogError("www.error != null:" + www.error.ToString());
			_currentStatus = CurrentStatus.ERROR;
		} else if (null == www.text){
			// データエラー
			Debug.LogError("www.text == null");
			_currentStatus = CurrentStatus.ERROR;
		} else if (www.text.Length > 0) {
			_versionString = www.text;
			Debug.LogError("Version = " + _versionString);
			_currentStatus = CurrentStatus.SUCCESS;
		} else {
			_currentStatus = CurrentStatus.ERROR;
		}
		www.Dispose();
	}
	
	// 指定時間応答が返ってくるかどうかタイムアウトチェック
	private IEnumerator ResponceCheckForTimeOutWWW(WWW www, float timeout) {
		float requestTime = Time.time;
		while(false == www.isDone){
			// Time.time is scaled game time, so a lowered Time.timeScale stretches the real-time
			// limit.
			if ( (Time.time - requestTime) < timeout ){
				Debug.LogError("ResponceCheckForTimeOutWWW Time Out:"+(Time.time-requestTime));
				yield return null;
			}else{
				Debug.LogError("ResponceCheckForTimeOutWWW Happens");
				_currentStatus = CurrentStatus.ERROR;
				break;
			}
		}
		yield return null;
	}
	
	void Update ()
	{
	
	}
}
