/*
 * Fetches a fixed text resource and reads from it a maintenance flag and an optional
 * comma-separated list of user IDs. CheckMaintenance resets the stored result and starts the
 * PostId coroutine, so callers poll GetStatus until it leaves IN_CONNECTING and then read
 * IsMaintenance and GetUserIdList. PostId waits up to five seconds through
 * ResponceCheckForTimeOutWWW and then parses the body: the first field is the flag and the rest
 * are IDs. A timeout, a network error, a null body or a parse failure ends in ERROR.
 */
#define DEBUG_LOG_OVERWRAP

using UnityEngine;
using System.Collections; 
using System.Collections.Generic;

public class MaintenanceRepositories: MonoBehaviour {
	private const string CONNECT_URL = "http://app.maintenance-host.example/maintenance.txt";
	
	public enum CurrentStatus
	{
		IN_CONNECTING,
		ERROR,
		SUCCESS,
	}
	
	//接続状況
	private CurrentStatus _currentStatus;
	//メンテナンス状態
	private bool _isMaintenance;
	//ユーザーIDリスト
	ArrayList _userIdList;

	//接続状況の取得
	public CurrentStatus GetStatus()
	{
		return this._currentStatus;
	}
	
	//メンテナンス状態の取得
	public bool IsMaintenance()
	{
		return this._isMaintenance;
	}
	
	public ArrayList GetUserIdList() {
		
		// Null until a response sets the flag to 1; empty when no IDs follow it.
		return this._userIdList;
	}

	// Use this for initialization
	void Start () {
	}
	
	//メンテナンス確認
	public void CheckMaintenance() {
		// Clears the earlier result before a new request so its flag and list are not read while
		// this one is in flight.
		this._currentStatus = CurrentStatus.IN_CONNECTING;
		this._isMaintenance = false;
		this._userIdList = null;
		this.StartWWW ();
	}

	private void StartWWW()
	{
		WWWForm wwwForm = new WWWForm ();	
		StartCoroutine ( PostId(CONNECT_URL,null) );
	}

	private IEnumerator PostId( string url, WWWForm wwwForm )
	{
		WWW www = null;
		
		if(wwwForm != null)
		{
			www = new WWW( url, wwwForm );
		}
		else
		{
			www = new WWW( url );
		}
		
		// Resumes once the download finishes or five seconds pass, whichever comes first.
		yield return StartCoroutine( ResponceCheckForTimeOutWWW( www , 5.0f ) );
		
		// Still not done here means the timeout ended the wait, so the request is treated as
		// failed.
		if( www.isDone == false )
		{
			this._currentStatus = CurrentStatus.ERROR;
			www.Dispose();
			yield break;
		}
		
		if(www.error == null)
		{
			if(www.text != null)
			{
				if( www.text.Length > 0 )
				{
					// Starts as ERROR, so a parse exception swallowed below leaves ERROR; SUCCESS
					// is set only when the flag is 1, with or without IDs after it.
					this._currentStatus = CurrentStatus.ERROR;
					try
					{
						string maintenanceString = www.text;						
						// Removes line breaks and spaces before splitting, e.g. "1, 100,\r\n200"
						// becomes "1,100,200", giving flag 1 and IDs "100" and "200".
						maintenanceString = maintenanceString.Replace("\n", string.Empty);
						maintenanceString = maintenanceString.Replace("\r", string.Empty);
						maintenanceString = maintenanceString.Replace(" ", string.Empty);
						string[] stringList = maintenanceString.Split(',');
						if(stringList.Length > 0)
						{
							// A non-numeric first field throws here, and the empty catch below
							// leaves the status at ERROR.
							int isMaintenance = int.Parse( stringList[0] );
							if(isMaintenance == 1)
							{
								this._isMaintenance = true;
								Debug.LogError("_isMaintenance = "+this._isMaintenance);
								this._userIdList = new ArrayList();
								this._currentStatus = CurrentStatus.SUCCESS;
								if(stringList.Length > 1)
								{
									// IDs are stored as strings exactly as split, without numeric
									// parsing.
									int idListCount = stringList.Length - 1;
									for (int i = 0; i < idListCount; ++i)
									{
										Debug.LogError("UserId = "+stringList[i+1]);
										_userIdList.Add(stringList[i+1]);
									}
								}
							}
						}

					}
					catch
					{}
				}
			}
			else
			{
				Debug.LogError ("www.text == null");

				this._currentStatus = CurrentStatus.ERROR;
			}
			
		}
		else
		{
			Debug.LogError ("www.error != null:"+www.error.ToString());
			
			this._currentStatus = CurrentStatus.ERROR;
		}
		www.Dispose();
	}

	private IEnumerator ResponceCheckForTimeOutWWW(WWW www, float timeout)
	{
		float requestTime = Time.time;
		
		// Checks once per frame, comparing elapsed game time in seconds with the timeout.
		while (false == www.isDone)
		{
			if (Time.time - requestTime < timeout)
			{
				Debug.LogError ("ResponceCheckForTimeOutWWW Time Out:"+ (Time.time - requestTime ));
				
				yield return null;
			}
			else
			{
				Debug.LogError ("ResponceCheckForTimeOutWWW Happens");

				this._currentStatus = CurrentStatus.ERROR;
				break;
			}
		}
		
		// Waits one more frame before control returns to PostId.
		yield return null;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
