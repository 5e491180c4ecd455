/*
 * Loads three master character lists (base, player and enemy) from JSON strings in PlayerPrefs,
 * then copies names and types from the base list into the other two. It also keeps a separate user
 * list of player entries that records capture state and the selected character. Set methods parse
 * incoming JSON and store it under the same keys the Load methods read, and each Load method sets
 * one bit of loadFlag. AllLoadYurushitoData is the full start-up path: load and merge the masters,
 * mark the data as saved when all three bits are set, then load, create or refresh the user list
 * and save it.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;
using System.Text ;
using YurushitoData;

/// <summary>
/// YurushitoRepositories – 緩キャラ情報処理のレポジトリ
/// YurushitoRepositories, これは、緩キャラのデータを取得したり、ユーザーデータを処理する
/// レポジトリクラスです。
/// </summary>
public class YurushitoRepositories : Singleton<YurushitoRepositories> {

    public List<YurushitoBaseData> YurushitoBaseDataList { get; private set; }
    public List<YurushitoPlayerData> YurushitoPlayerDataList { get; private set; }
    public List<YurushitoPlayerData> UserYurushitoPlayerDataList { get; private set; }
    public List<YurushitoEnemyData> YurushitoEnemyDataList { get; private set; }
    /// <summary>
    /// The Load methods OR LoadFlags bits into this value, and nothing clears it. It therefore
    /// records only the loads made since this object was created.
    /// </summary>
    private byte loadFlag = 0; // どのファイルがロードされたかを判別するフラグ

	private enum LoadFlags : byte{
        BaseData = 1,
        PlayerData = 2,
        EnemyData = 4,
        AllLoad = 7,
    }
	
	public bool IsAllDataLoad(){
        // AllLoad is BaseData | PlayerData | EnemyData, so all three master lists must have loaded in
        // this run.
        return (this.loadFlag == (byte)LoadFlags.AllLoad);
    }
	
	/// <summary>
	/// Unlike IsAllDataLoad, this reads a persisted flag, so it stays true across restarts once
	/// SetHasAllData has run.
	/// </summary>
	public bool HasAllData(){
		int hasData = PlayerPrefs.GetInt("__YurushitoRepositories__IsSaved__",0) ;
		if( hasData == 1 ){
			return true;
		}
		return false;
	}
	
	public void SetHasAllData(){
		PlayerPrefs.SetInt("__YurushitoRepositories__IsSaved__",1) ;
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Loads the saved user list, or builds one from the master player list when none is saved.
	/// Unlike AllLoadYurushitoData, it does not save afterwards.
	/// </summary>
	public void CheckAllData(){
        // データが保存されているか確認し、ユーザーデータをロード、無ければ生成に分岐
        this.UserYurushitoPlayerDataList = this.LoadUserYurushitoPlayerDataList();
        if( this.UserYurushitoPlayerDataList == null ) {
            this.UserYurushitoPlayerDataList = this.CreateUserYurushitoPlayerDataList();
        }
        
	}


    /// <summary>
    /// 緩キャラデータのロード、統合、ユーザーデータの生成
    /// </summary>
    public void AllLoadYurushitoData( System.Action callback )
    {
        // Each merge runs right after its own load because it reads YurushitoBaseDataList, which
        // the first load puts in place.
        this.LoadYurushitoBaseDataList( null );
        this.LoadYurushitoPlayerDataList ( null );
        this.MergeYurushitoPlayerData ();
        this.LoadYurushitoEnemyDataList ( null );
        this.MergeYurushitoEnemyData ();

        // The persisted flag is set only when every master list loaded in this run. A flag set by
        // an earlier run still lets the user-list step below go ahead.
        if (this.IsAllDataLoad ()) {
            this.SetHasAllData ();
        }

        if( this.HasAllData() ) {
            this.UserYurushitoPlayerDataList = this.LoadUserYurushitoPlayerDataList();
            if( this.UserYurushitoPlayerDataList == null ){
            	// 無いなら作成
                this.UserYurushitoPlayerDataList = this.CreateUserYurushitoPlayerDataList();
			}else{
            	// あるならデータをマージ
				this.MergeUserYurushitoPlayerDataList( this.UserYurushitoPlayerDataList );
			}
        }

        // Runs whether or not the user-list step above ran, writing back whatever list is current.
        this.SaveUserYurushitoPlayerDataList();

        if (callback != null)
            callback();
    }

    /// <summary>
    /// ユーザーの緩キャラデータリストを返します
    /// </summary>
    /// <returns></returns>
    public List<YurushitoPlayerData> GetUserYurushitoPlayerDataList()
    {
        return this.UserYurushitoPlayerDataList;
    }


    /// <summary>
    /// 緩キャラをキャプチャ済みに変更する
    /// </summary>
    /// <param name="id"></param>
    public void CaptureYurushitoPlayerData( int id ) {
        // id is used as a position in the user list; it is not compared with YurushitoID.
        this.UserYurushitoPlayerDataList[id].YurushitoCapturedType = YurushitoCapturedType.Captured;
        this.SaveUserYurushitoPlayerDataList();
    }

    /// <summary>
    /// 緩キャラを遭遇済みに変更する
    /// </summary>
    /// <param name="id"></param>
    public void MeetedYurushitoPlayerData( int id ) {
        UserYurushitoPlayerDataList[id].YurushitoCapturedType = YurushitoCapturedType.Meeted;
        this.SaveUserYurushitoPlayerDataList();
    }

    /// <summary>
    /// ユーザーデータをリセットする(PlayerPrefから)
    /// </summary>
    public void ResetUserData() {
        string saveKey = "__YurushitoRepositories__UserData__";

        // Storing an empty string makes LoadUserYurushitoPlayerDataList return null. The next
        // AllLoadYurushitoData or CheckAllData call then builds a fresh user list.
        PlayerPrefs.SetString( saveKey, string.Empty );
        PlayerPrefs.Save();
    }


    /// <summary>
    /// ユーザーデータをPlayerPrefsから読みだす
    /// </summary>
    /// <returns></returns>
    public List<YurushitoPlayerData> LoadUserYurushitoPlayerDataList() {
        string saveKey = "__YurushitoRepositories__UserData__";
        string jsonStr = PlayerPrefs.GetString( saveKey, string.Empty );

        // もし、jsonStr が null か、空だったら、Nullを返す
        if( jsonStr == null || jsonStr.Length <= 0 ) {
            return null;
        }

        List<YurushitoPlayerData> list = JsonMapper.ToObject<List<YurushitoPlayerData>>( jsonStr );

        return list;
    }

    /// <summary>
    /// ユーザーデータを保存する(PlayerPrefs)
    /// </summary>
    public void SaveUserYurushitoPlayerDataList()
    {
        string saveKey = "__YurushitoRepositories__UserData__";
        string jsonStr = JsonMapper.ToJson( this.UserYurushitoPlayerDataList );

        PlayerPrefs.SetString( saveKey, jsonStr );
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 元緩キャラデータを使用してユーザーデータを新規生成します
    /// </summary>
    /// <returns></returns>
    public List<YurushitoPlayerData> CreateUserYurushitoPlayerDataList()
    {
        List<YurushitoPlayerData> list = new List<YurushitoPlayerData>();

        bool once = false;
        // Each master entry is copied so that user changes do not alter the master list. The first
        // entry becomes the starting character, captured and selected. Every other entry starts as
        // UnKnown and keeps the master's IsSelected value.
        foreach( YurushitoPlayerData data in this.YurushitoPlayerDataList ) {
            YurushitoPlayerData userData = new YurushitoPlayerData( data );
            userData.YurushitoCapturedType = YurushitoCapturedType.UnKnown;
            if( !once ) {
                once = true;
                userData.YurushitoCapturedType = YurushitoCapturedType.Captured;
                userData.IsSelected = true;
            }
            list.Add( userData );
        }

        // Refreshes types and tables from the masters. This replaces the lists copied above with
        // the master list objects themselves.
        this.MergeUserYurushitoPlayerDataList(list);

        return list;
    }

    /// <summary>
    /// ユーザーデータリストをマージする
    /// </summary>
    /// <param name="list"></param>
    private void MergeUserYurushitoPlayerDataList( List<YurushitoPlayerData> list ) {
    	// The first pass takes the type from the base list; saved names are left as they are.
    	foreach( YurushitoPlayerData data in list ){
	    	YurushitoBaseData baseData = this.GetYurushitoBaseData( data.YurushitoID );
	    	if( baseData != null ) {
	    		data.YurushitoType = baseData.YurushitoType;
	    	}
    	}

    	// The second pass assigns the master's list references. User entries and master entries
    	// then share the same power and charge list objects.
    	foreach( YurushitoPlayerData data in list ) {
    		YurushitoPlayerData masterData = this.GetYurushitoPlayerData( data.YurushitoID );
    		if( masterData != null ) {
                data.ChargeList = masterData.ChargeList;
    			data.PowerList = masterData.PowerList;
    		}
    	}
    }

	/// <summary>
    /// BaseDataをPlayerDataにマージする
    /// </summary>
	private void MergeYurushitoPlayerData()
    {
        // Entries whose YurushitoID has no base record keep the name and type from their own JSON.
        foreach( YurushitoPlayerData data in this.YurushitoPlayerDataList )
        {
            YurushitoBaseData baseData = this.GetYurushitoBaseData( data.YurushitoID );
            if ( baseData != null ) {
                data.YurushitoName = baseData.YurushitoName;
                data.YurushitoType = baseData.YurushitoType;
            }
        }
    }

    /// <summary>
    /// BaseDataをEnemyDataにマージする
    /// </summary>
    private void MergeYurushitoEnemyData()
    {
        foreach( YurushitoEnemyData data in this.YurushitoEnemyDataList )
        {
            YurushitoBaseData baseData = this.GetYurushitoBaseData( data.YurushitoID );
            if ( baseData != null ) {
                data.YurushitoName = baseData.YurushitoName;
                data.YurushitoType = baseData.YurushitoType;
            }
        }
    }
    
	#region デバッグ用

    /// <summary>
    /// すべてのデータのロードとマージを実行関数（デバッグ用）
    /// </summary>
	public void LoadAllData()
	{
		// Unlike AllLoadYurushitoData, this merges only after all three loads. It catches any
		// exception and logs it instead of passing it up.
		try{
			this.LoadYurushitoBaseDataList( null );
			this.LoadYurushitoPlayerDataList( null );
			this.LoadYurushitoEnemyDataList( null );

			this.MergeYurushitoPlayerData ();
			
			this.MergeYurushitoEnemyData ();
		} catch(Exception e){
			Debug.LogError("After Merge EnemyData: Exception throw:" + e.ToString());
		}

	}
	
	#endregion
	
	
	#region Load
	
	public void LoadYurushitoBaseDataList( System.Action callback ) {
		try{
		
			// PlayerPrefsからデータをロード
			string saveKey = "__YurushitoRepositories__BasData__" ;
			string jsonStr = PlayerPrefs.GetString(saveKey);

			// Strings shorter than 10 characters, such as a missing value or "[]", count as not
			// saved. In that case the list keeps its previous value, no flag bit is set and the
			// callback is not called.
			if( jsonStr == null || jsonStr.Length < 10 ) {
				return;
			}

			this.YurushitoBaseDataList = JsonMapper.ToObject<List<YurushitoBaseData>>(jsonStr);
			
			
			// フラグ立て
			this.loadFlag |= ( (byte)LoadFlags.BaseData );
			
			// コールバック
			if( callback != null )
				callback();
		} catch(Exception e){
			Debug.LogError("After Merge EnemyData: Exception throw:" + e.ToString());
		}
	}

	public void SetYurushitoBaseData( string jsonStr ){
		// Parsing comes first, so if it throws, the save below does not run.
		this.YurushitoBaseDataList = JsonMapper.ToObject<List<YurushitoBaseData>>(jsonStr);

		// PlayerPrefsにデータを保存
		string saveKey = "__YurushitoRepositories__BasData__" ;
		// The raw string goes under the key that LoadYurushitoBaseDataList reads, so the next load
		// restores the same list.
		PlayerPrefs.SetString(saveKey, jsonStr);
		PlayerPrefs.Save();

	}

	public YurushitoBaseData GetYurushitoBaseData(int yurushitoID)
	{
		// Returns the first entry with that ID, or null when none matches.
		return this.YurushitoBaseDataList.Find( entry => entry.YurushitoID == yurushitoID );
	}

	public YurushitoPlayerData GetYurushitoPlayerData(int yurushitoID)
	{
		return this.YurushitoPlayerDataList.Find( entry => entry.YurushitoID == yurushitoID );
	}
	
	public void LoadYurushitoPlayerDataList( System.Action callback ) {
		string saveKey = "__YurushitoRepositories__PlayerData__" ;
		string jsonStr = PlayerPrefs.GetString(saveKey);
		if( jsonStr == null || jsonStr.Length < 10 ) {
			return;
		}

		YurushitoPlayerDataList = JsonMapper.ToObject<List<YurushitoPlayerData>>(jsonStr) ;

		loadFlag |= ((byte)LoadFlags.PlayerData);

		if (callback != null)
			callback ();
	}

	public void SetYurushitoPlayerData( string jsonStr ){
		this.YurushitoPlayerDataList = JsonMapper.ToObject<List<YurushitoPlayerData>>(jsonStr);

		// PlayerPrefsにデータを保存
		string saveKey = "__YurushitoRepositories__PlayerData__" ;
		PlayerPrefs.SetString(saveKey, jsonStr);
		PlayerPrefs.Save();
	}

	public void LoadYurushitoEnemyDataList( System.Action callback ) {
		string saveKey = "__YurushitoRepositories__EnemyData__" ;
		string jsonStr = PlayerPrefs.GetString(saveKey);

		if( jsonStr == null || jsonStr.Length < 10 ) {
			return;
		}

		YurushitoEnemyDataList = JsonMapper.ToObject<List<YurushitoEnemyData>>(jsonStr) ;
		
		loadFlag |= ((byte)LoadFlags.EnemyData);
		
		if (callback != null)
			callback ();
	}

	public void SetYurushitoEnemyData( string jsonStr ){
		this.YurushitoEnemyDataList = JsonMapper.ToObject<List<YurushitoEnemyData>>(jsonStr);

		// PlayerPrefsにデータを保存
		string saveKey = "__YurushitoRepositories__EnemyData__" ;
		PlayerPrefs.SetString(saveKey, jsonStr);
		PlayerPrefs.Save();

	}

	public YurushitoEnemyData GetYurushitoEnemyData( int ID ){
		
		if( this.YurushitoEnemyDataList == null ){
			return null;
		}
		
		// Enemies are found by their own ID field. YurushitoID is then used for the base lookup.
		YurushitoEnemyData enemyData = this.YurushitoEnemyDataList.Find( entry => entry.ID == ID );
		if( enemyData != null && enemyData.YurushitoType == 0 )
		{
			// YurushitoTypeを2次元データ生成時に入力していないので、再度収得する
			YurushitoBaseData baseData = this.GetYurushitoBaseData( enemyData.YurushitoID );
			if( baseData != null ) {
				enemyData.YurushitoType = baseData.YurushitoType;
			}
		}
		
		return enemyData;
	}

	public void SetCurrentYurushitoPlayerData( YurushitoPlayerData selectData ) {
		// Every selection flag is cleared first. With unique YurushitoIDs, at most one entry ends
		// up selected.
		this.ClearSelectedYurushito();
		foreach( YurushitoPlayerData data in this.UserYurushitoPlayerDataList ) {
			if( data.YurushitoID == selectData.YurushitoID && data.YurushitoID == selectData.YurushitoID) {
				data.IsSelected = true;
			}
		}
		this.SaveUserYurushitoPlayerDataList();
	}

	public List<YurushitoPlayerData> GetCaptureYurushitoPlayerData() {
		//ユーザーの捕獲済みのキャラを格納するためのリストを生成
        List<YurushitoPlayerData> capturedList = new List<YurushitoPlayerData>();

		foreach( YurushitoPlayerData data in this.UserYurushitoPlayerDataList ) {
			if( data.YurushitoCapturedType == YurushitoCapturedType.Captured ) {
				capturedList.Add( data );
			}
		}
		//ユーザーの捕獲済みのキャラのリストを返す
        return capturedList;
    }


	public YurushitoPlayerData GetCurrentYurushitoPlayerData() {

		// Lazy path for callers that run before the user list exists: load the saved list or build
		// a new one, without saving it.
		if( this.UserYurushitoPlayerDataList == null ) {
			this.UserYurushitoPlayerDataList = this.LoadUserYurushitoPlayerDataList();
			if( this.UserYurushitoPlayerDataList == null ) {
				this.UserYurushitoPlayerDataList = this.CreateUserYurushitoPlayerDataList();
			}
		}

		// Returns the first selected entry. Returns null when none is selected, for example after
		// SetCurrentYurushitoPlayerData was given an ID not in the list.
		foreach( YurushitoPlayerData data in this.UserYurushitoPlayerDataList ) {
			if( data.IsSelected ) {
				return data;
			}
		}
        return null;
	}

    /// <summary>
    /// ユーザーデータセーブ時に一旦ユーザーから全ての緩キャラデータの選択済みフラグを解除します。
    /// </summary>
    private void ClearSelectedYurushito(){
		foreach( YurushitoPlayerData data in this.UserYurushitoPlayerDataList ) {
			data.IsSelected = false;
		}
	}

	/// <summary>
	/// データを確認して破損している可能性を見る
	/// </summary>
	public bool CheckDataFilesIsSaved(){
		string jsonStr = null;

		// Checks the stored base, player and enemy lists in that order. Returns false at the first
		// one that is null or empty, and any exception also gives false.
		try{
			jsonStr = PlayerPrefs.GetString( "__YurushitoRepositories__BasData__" );
			
			List<YurushitoBaseData> baseData = JsonMapper.ToObject<List<YurushitoBaseData>>(jsonStr);
			if (baseData == null) {
				return false;
			} else if ( baseData.Count == 0 ) {
				// なんかロードされていない！
				return false;
			}
			
			jsonStr = PlayerPrefs.GetString( "__YurushitoRepositories__PlayerData__" );
			
			List<YurushitoPlayerData> playerData = JsonMapper.ToObject<List<YurushitoPlayerData>>(jsonStr);
			if (playerData == null) {
				return false;
			} else if ( playerData.Count == 0 ) {
				// なんかロードされていない！
				return false;
			}
			
			jsonStr = PlayerPrefs.GetString( "__YurushitoRepositories__EnemyData__" );
			
			List<YurushitoEnemyData> enemyData = JsonMapper.ToObject<List<YurushitoEnemyData>>(jsonStr);
			if (enemyData == null) {
				return false;
			} else if ( enemyData.Count == 0 ) {
				// なんかロードされていない！
				return false;
			}
		}catch{
			return false;
		}
		
		return true;
	}

    /// <summary>
    /// ユーザーのキャプチャー済みの人数のカウント数を処理して返します。
    /// </summary>
    /// <returns>The captured yurushito count.</returns>
    public int GetCapturedYurushitoCount() {
        int capturedCount = 0;
        int length = this.UserYurushitoPlayerDataList.Count;
        for( int i = 0; i < length; i++ ) {
            // Only Captured entries are counted; Meeted and UnKnown entries are not.
            if( this.UserYurushitoPlayerDataList[i].YurushitoCapturedType == YurushitoCapturedType.Captured ) {
                capturedCount++;
            }
        }

        return capturedCount;
    }

	/// <summary>
	/// Because of Conditional, calls to this method are removed unless ON_DEBUG_YURUSHITO is
	/// defined, and the caller's jsonStr is then left unchanged. When compiled in, it reads the
	/// text of the Resources asset at the given path.
	/// </summary>
	[System.Diagnostics.Conditional ("ON_DEBUG_YURUSHITO")]
	public void GetTestYurushitoBaseData_JSONStr( ref string jsonStr )
	{
		TextAsset textAsset = (TextAsset)UnityEngine.Resources.Load ("Tests/Common/TestYurushitoBaseData", typeof(TextAsset));

		jsonStr = textAsset.text;

		textAsset = null;
	}



	[System.Diagnostics.Conditional ("ON_DEBUG_YURUSHITO")]
	public void GetTestYurushitoPlayerData_JSONStr( ref string jsonStr )
	{
		TextAsset textAsset = (TextAsset)UnityEngine.Resources.Load ("Tests/Common/TestYurushitoPlayerData", typeof(TextAsset));

		jsonStr = textAsset.text;

		textAsset = null;
	}


	[System.Diagnostics.Conditional ("ON_DEBUG_YURUSHITO")]
	public void GetTestYurushitoEnemyData_JSONStr( ref string jsonStr )
	{
		TextAsset textAsset = (TextAsset)UnityEngine.Resources.Load ("Tests/Common/TestYurushitoEnemyData", typeof(TextAsset));

		jsonStr = textAsset.text;

		textAsset = null;
	}
	
	#endregion
}
