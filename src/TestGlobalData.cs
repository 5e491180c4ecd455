/*
 * Holds the player's progress as one shared object and mirrors the changes made through its
 * setters and Save methods into PlayerPrefs. The constructor reads each scalar under its own key.
 * It rebuilds the world-clear, quest and high-score dictionaries from JSON strings, and uses empty
 * dictionaries when nothing is stored. Each scalar setter except Life writes its value and calls
 * PlayerPrefs.Save straight away. Each Save method rewrites the whole matching dictionary as JSON,
 * so no separate flush step is needed. Life is not stored here but forwarded to
 * ItemDataRepositories.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;


public class TestGlobalData : Singleton<TestGlobalData>
{
	public int maxstage = 80 ;

	int _stageID ;
	int _prestageID ;

	int _maxStageID;
	/// <summary>
	/// This field is public, so a direct write to it is not saved to PlayerPrefs. Only the
	/// NextStageFlag property persists the value.
	/// </summary>
	public int _NextStageFlag ;

	float _prevShitoPosY ;
	float _prevShitoPosX ;
	int _ContinuityLoginDay ;

	int _LifeFlag ;

	// ワールドクリアしているかどうか
	// Key はワールドID
	public Dictionary<string,bool> IsWorldClear ;

	/// <summary>
	/// Keyed by stage ID string, with one flag per quest. SaveQuest only ever turns flags on.
	/// </summary>
	public Dictionary<string,bool[]> IsQuestClear ;
	/// <summary>
	/// Best score per stage ID string, for example stage 12 under "12". The whole dictionary is
	/// stored as one JSON string.
	/// </summary>
	public Dictionary<string,int> HighScores ;
	/// <summary>
	/// This class never writes it to PlayerPrefs, so it lasts only for the running session.
	/// </summary>
	public int SelectedYurushitoID;

	/// <summary>
	/// Each dictionary load returns null when its key holds no string. The null checks then swap in
	/// empty dictionaries, so later indexing and saves work. Scalar reads default to 0, except the
	/// login streak, which starts at 1.
	/// </summary>
	public TestGlobalData(){
		IsWorldClear = LoadWorldClearData();
		if( IsWorldClear == null ){
			IsWorldClear = new Dictionary<string,bool>();
		}

		IsQuestClear = LoadQuestData();
		if (IsQuestClear == null) {
			IsQuestClear = new Dictionary<string,bool[]>();
		}

		_stageID        = PlayerPrefs.GetInt("__TestGlobalData__StageID__", 0);
		_maxStageID     = PlayerPrefs.GetInt("__TestGlobalData__MaxStageID__", 0);
		_prestageID        = PlayerPrefs.GetInt("__TestGlobalData__prestageID__", 0);
		_ContinuityLoginDay = PlayerPrefs.GetInt("LoginBonus_ContinuityLoginDay", 1) ;
		_LifeFlag = PlayerPrefs.GetInt("__TestGlobalData__LifeFlag__", 0);
		_NextStageFlag = PlayerPrefs.GetInt("__TestGlobalData__NextStageFlag__", 0);

		_prevShitoPosX = PlayerPrefs.GetFloat("__TestGlobalData__prevShitoPosX", 0f);
		_prevShitoPosY = PlayerPrefs.GetFloat("__TestGlobalData__prevShitoPosY", 0f);

		HighScores = LoadHiScoresData();
		if (HighScores == null) {
			HighScores = new Dictionary<string,int>() ;
		}
	}

	public int StageID
	{
		get{
			return _stageID;
		}
		// Writes through to PlayerPrefs and saves on every assignment, so the value survives a
		// restart without any other save. The other scalar setters below follow the same pattern.
		set{
			_stageID = value;

			PlayerPrefs.SetInt("__TestGlobalData__StageID__", _stageID);
			PlayerPrefs.Save();
		}
	}
	
	public int preStageID
	{
		get {
			return _prestageID ;
		}
		
		set{
			_prestageID = value ;
			
			PlayerPrefs.SetInt ("__TestGlobalData__prestageID__", _prestageID);
			PlayerPrefs.Save();
		}
	}

	public int MaxStageID
	{
		get{
			return _maxStageID;
		}
		set{
			_maxStageID = value;
			PlayerPrefs.SetInt("__TestGlobalData__MaxStageID__", _maxStageID);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// No backing field: reads and writes go to the item count kept under
	/// ItemDataRepositories.LIFE_MAX, and this class does not save it to PlayerPrefs.
	/// </summary>
	public int Life
	{
		get{
			return Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.LIFE_MAX);
		}
		set{
			Singleton<ItemDataRepositories>.Instance.SetItemCount(ItemDataRepositories.LIFE_MAX, value);
		}
	}

	public int NextStageFlag
	{
		get { return _NextStageFlag; }
		set {
			_NextStageFlag = value ;
			PlayerPrefs.SetInt( "__TestGlobalData__NextStageFlag__", _NextStageFlag ) ;
			PlayerPrefs.Save();
		}
	}

	public float prevShitoPosY
	{
		get { return _prevShitoPosY; }
		set {
			_prevShitoPosY = value ;
			PlayerPrefs.SetFloat( "__TestGlobalData__prevShitoPosY", _prevShitoPosY ) ;
			PlayerPrefs.Save();
		}
	}
	public float prevShitoPosX
	{
		get { return _prevShitoPosX; }
		set {
			_prevShitoPosX = value ;
			PlayerPrefs.SetFloat( "__TestGlobalData__prevShitoPosX", _prevShitoPosX ) ;
			PlayerPrefs.Save();
		}
	}

	public int ContinuityLoginDay
	{
		set{
			_ContinuityLoginDay = value ;

			PlayerPrefs.SetInt( "LoginBonus_ContinuityLoginDay", _ContinuityLoginDay ) ;
			PlayerPrefs.Save();
		}
		get {
			return _ContinuityLoginDay ;
		}
	}

	public int LifeFlag
	{
		set{
			_LifeFlag = value ;
			
			PlayerPrefs.SetInt( "__TestGlobalData__LifeFlag__", _LifeFlag ) ;
			PlayerPrefs.Save();

		}
		get {
			return _LifeFlag ;
		}
	}

	#region SAVE/LOAD

	/// <summary>
	/// すべての保存しているデータを初期化します
	/// </summary>
	public void Allinit()
	{
		// データの初期化
		IsWorldClear.Clear();
		// Writing world IDs 1 to 10 as false leaves ten explicit false entries rather than an
		// empty dictionary. Each of these calls saves the whole JSON again.
		IsWorldClear = new Dictionary<string, bool>();
		for(int i = 1; i<= 10;i++){
			SaveWorldClear(i, false);
		}
		// The quest dictionary is replaced and saved as an empty JSON object.
		IsQuestClear  = new Dictionary<string, bool[]>();
		SaveQuestData();

		// The prestage ID, streak, life flag and positions are left as they are.
		HighScores = new Dictionary<string, int>();
		// Assigning through the properties writes the zeros to PlayerPrefs as well.
		StageID     = 0;
		MaxStageID  = 0;
		HighScores.Clear();
		SaveHighScoreData();
	}

	// ハイスコア
	public void SaveHighScore( int stageID, int highScores ){
		// Turns the ID into its string key, so 12 becomes "12". The new value replaces whatever
		// was stored, even a higher score, and the whole dictionary is saved again.
		string keyStageID = string.Empty + stageID;
		HighScores[ keyStageID ] = highScores;

		SaveHighScoreData();
	}

	/// <summary>
	/// ハイスコアをPlayerPrefsからロード
	/// </summary>
	/// <returns>The hi scores data.</returns>
	private Dictionary<string, int> LoadHiScoresData(){
		string saveKey = "__TestGlobalData__HiScores__";

		string jsonStr = PlayerPrefs.GetString( saveKey, string.Empty );

		// An empty string means nothing has been saved yet. Returning null lets the constructor
		// put an empty dictionary in its place.
		if( jsonStr == null || jsonStr.Length <= 0 ){
			return null;
		}

		return JsonMapper.ToObject<Dictionary<string,int>>(jsonStr);

	}

	/// <summary>
	/// PlayerPrefsにハイスコアを保存
	/// </summary>
	public void SaveHighScoreData(){
		string saveKey = "__TestGlobalData__HiScores__";
		// Serializes the entire dictionary on every call, so the cost grows with the number of
		// stages stored.
		string jsonStr = JsonMapper.ToJson(HighScores);

		PlayerPrefs.SetString( saveKey, jsonStr );
		PlayerPrefs.Save();
	}

	// クエスト
	public void SaveQuest( int stageID, bool[] isQuestClear ){
		// If the stage already has an entry, values becomes that stored array itself, so the OR
		// below updates it in place. Otherwise values is a fresh all-false array as long as the
		// input.
		bool[] values     = new bool[isQuestClear.Length]; 
		string keyStageID = string.Empty + stageID;

		if( IsQuestClear.ContainsKey(keyStageID) ){
			Debug.Log ("key 対応済み");
			values = IsQuestClear[keyStageID];
		}

		// Merging with OR keeps a cleared quest cleared. For example, stored [true,false,false]
		// plus input [false,true,false] gives [true,true,false].
		for( int i = 0; i < isQuestClear.Length; i++ ){
			values[i] |= isQuestClear[i];
		}

		IsQuestClear[keyStageID] = values;

		SaveQuestData();
	}

	/// <summary>
	/// クエストのデータをPlayerPrefsからロード
	/// </summary>
	/// <returns>The quest data.</returns>
	private Dictionary<string, bool[]> LoadQuestData(){
		string saveKey = "__TestGlobalData__IsQuestClear__";
		
		string jsonStr = PlayerPrefs.GetString( saveKey, string.Empty );
		
		if( jsonStr == null || jsonStr.Length <= 0 ){
			return null;
		}
		
		return JsonMapper.ToObject<Dictionary<string,bool[]>>(jsonStr);
	}
	
	/// <summary>
	/// クエストのデータをPlayerPrefsにセーブ
	/// </summary>
	private void SaveQuestData(){
		string saveKey = "__TestGlobalData__IsQuestClear__";
		string jsonStr = JsonMapper.ToJson( IsQuestClear );

		PlayerPrefs.SetString( saveKey, jsonStr );
		PlayerPrefs.Save();
	}

	// ワールドクリア保存処理
	public void SaveWorldClear( int worldID, bool isWorldClear ){
		// World IDs are keyed as strings, so 3 becomes "3". This matches the lookup shown in
		// LoadWorldClearData's summary.
		string keyWorldID = string.Empty + worldID;
		IsWorldClear[keyWorldID] = isWorldClear ;
		
		SaveWorldClearData();
	}

	/// <summary>
	/// ワールドクリアをPlayerPrefsからロードして返します
	/// 
	/// キーから値を取り出すことができます
	/// 
	/// int id = 1 ;
	/// Dictionary dic = data ;
	/// 
	/// dic[string.Empty + id];
	/// </summary>
	/// <returns>The world clear data.</returns>
	private Dictionary<string, bool> LoadWorldClearData(){
		string saveKey = "__TestGlobalData__WorldClearData__";
		
		string jsonStr = PlayerPrefs.GetString( saveKey, string.Empty );
		
		if( jsonStr == null || jsonStr.Length <= 0 ){
			return null;
		}
		
		return JsonMapper.ToObject<Dictionary<string,bool>>(jsonStr);
		
	}
	
	/// <summary>
	/// ワールドクリア情報をPlayerPrefsに保存
	/// </summary>
	private void SaveWorldClearData(){
		string saveKey = "__TestGlobalData__WorldClearData__";
		string jsonStr = JsonMapper.ToJson(IsWorldClear);
		
		PlayerPrefs.SetString( saveKey, jsonStr );
		PlayerPrefs.Save();
	}

	public void SetIsInGame( bool isInGame ){

		// Stored as an int flag: 1 for true, 0 for false.
		int value = isInGame ? 1 : 0  ;

		PlayerPrefs.SetInt("__TestGlobalData__IsInGame__", value);
		PlayerPrefs.Save();
	}

	public bool IsInGame(){
		int value =  PlayerPrefs.GetInt("__TestGlobalData__IsInGame__", 0);

		// Only an exact 1 counts as in game. A missing key reads as 0 and so returns false.
		if( value == 1 ){
			return true;
		}

		return false;
	}


	#endregion
}
