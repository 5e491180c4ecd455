/*
 * Keeps the player's item counts in a string-to-int dictionary stored as JSON in PlayerPrefs, and
 * keeps per-kind unit prices in static fields. init must run before any count method, because
 * every one of them reads ItemDataDictionary, which init loads or creates. Counts change through
 * AddItems, SetItemCount or the consume methods, which update the dictionary and then rewrite the
 * whole JSON through SaveItemData. Adding LIFE_MAX is not stored here; it is forwarded to
 * LifeRepositories, which owns the life count. Prices start from the static defaults, and
 * UpdatePrice can replace them from shop data.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;

public class ItemDataRepositories : Singleton<ItemDataRepositories>
{
	/// <summary>
	/// Item kind keys serve both as dictionary keys and as the item_type values matched against
	/// shop data; string.Equals is used, so matching is case-sensitive.
	/// </summary>
	public static readonly string ADD_TURN = "turn";
	public static readonly string ADD_TIME = "time";
	public static readonly string DELETE_ONE_PIECE = "longinus";
	public static readonly string LIFE_MAX = "life";
	public static readonly string CAPTURE_BALL = "yuruball_n";
	public static readonly string SUPER_CAPTURE_BALL = "yuruball_s";
	public static readonly string ANGEL_BALL = "yuruball_ss";
	public static readonly string INPACT_PIECE = "impact";
	public static readonly string STAR = "star";
	public static readonly string COIN = "coin";
	public static readonly string DELETE_BANNER = "DELETE_BANNER";

	/// <summary>
	/// Default unit prices are static and not persisted, so a value set by SetPrice lasts only for
	/// the rest of the process.
	/// </summary>
	private static int _lifeMaxPrice = 100;
	private static int _starPrice = 4800;
	private static int _turnCountPrice = 100;
	private static int _turnTimePrice = 100;
	private static int _longPrice = 200;
	private static int _impactPrice = 200;
	private static int _ballPrice = 500;
	private static int _superBallPrice = 1300;
	private static int _angelBallPrice = 3200;

	/// <summary>
	/// Derived from the stored DELETE_BANNER count in init and set again when that kind is added;
	/// nothing in this class clears it.
	/// </summary>
	private bool _isBoughtDeleteBanner;

	/// <summary>
	/// An empty dictionary is saved at once, so the next LoadItemData finds stored JSON. The banner
	/// flag is derived only after loading, and a count of 0 or a missing key leaves it false.
	/// </summary>
	public void init(){
		ItemDataDictionary = LoadItemData ();
		if( ItemDataDictionary == null ){
			ItemDataDictionary = new Dictionary<string, int>();
			SaveItemData();
		}else{
			foreach( string key in ItemDataDictionary.Keys ){
				Debug.LogError( string.Format( "Key : {0} / Value : {1}", key, ItemDataDictionary[key] ) );
			}
		}
		if( GetItemCount( DELETE_BANNER ) > 0 ){
			Debug.LogError( "_isBoughtDeleteBanner = true;" );
			_isBoughtDeleteBanner = true;
		}else{
			Debug.LogError( "_isBoughtDeleteBanner = false;" );
		}
	}
	
	public Dictionary<string,int> ItemDataDictionary{get;private set;}
	/// <summary>
	/// Kinds not listed are ignored. price must parse as an int; int.Parse throws FormatException
	/// for text such as "1.5" and OverflowException for values beyond int.MaxValue, and the old
	/// price stays in place.
	/// </summary>
	public void SetPrice(string itemKind, string price){
		Debug.LogError( "SetPrice:" + itemKind + ":" + price );
		if( itemKind.Equals( LIFE_MAX ) ){
			_lifeMaxPrice = int.Parse( price );
		}else if( itemKind.Equals( STAR ) ){
			_starPrice = int.Parse( price );	
		}else if( itemKind.Equals( ADD_TURN ) ){
			_turnCountPrice = int.Parse( price );	
		}else if( itemKind.Equals( ADD_TIME ) ){
			_turnTimePrice = int.Parse( price );	
		}else if( itemKind.Equals( INPACT_PIECE ) ){
			_impactPrice = int.Parse( price );	
		}else if( itemKind.Equals( DELETE_ONE_PIECE ) ){
			_longPrice = int.Parse( price );	
		}else if( itemKind.Equals( CAPTURE_BALL ) ){
			_ballPrice = int.Parse( price );	
		}else if( itemKind.Equals( SUPER_CAPTURE_BALL ) ){
			_superBallPrice = int.Parse( price );	
		}else if( itemKind.Equals( ANGEL_BALL ) ){
			_angelBallPrice = int.Parse( price );	
		}
	}
	
	public void UpdatePrice(){
		// Only shop entries with exactly one item line whose count is 1 define a unit price, so a
		// bundle with item_count "3" or with two lines is skipped. When several single entries
		// share a kind, the last one in list order wins.
		List<ShopItemData> shopItemDataList = Singleton<ShopItemDataRepositories>.Instance.GetShopItemData();
		for (int i = 0; i < shopItemDataList.Count; ++i) {
			ShopItemData data = shopItemDataList [i];
			List<ShopItemOneData> oneDataList = data.item_set_id;
			if (oneDataList.Count == 1) {
				ShopItemOneData oneData = oneDataList [0];
				int oneCount = int.Parse (oneData.item_count);
				if (oneCount == 1) {
					SetPrice (oneData.item_type, data.price);
				}
			}
		}
	}

	public bool IsBoughtDeleteBanner(){
		return _isBoughtDeleteBanner;
	}

	/// <summary>
	/// Kinds are tested in order, and any kind not listed, including COIN, DELETE_BANNER or an
	/// unknown string, falls through to the ANGEL_BALL price.
	/// </summary>
	public int GetItemPrice(string itemKind){
		if( itemKind.Equals( LIFE_MAX ) ){
			return _lifeMaxPrice;
		}else if( itemKind.Equals( STAR ) ){
			return _starPrice;	
		}else if( itemKind.Equals( ADD_TURN ) ){
			return _turnCountPrice;	
		}else if( itemKind.Equals( ADD_TIME ) ){
			return _turnTimePrice;	
		}else if( itemKind.Equals( INPACT_PIECE ) ){
			return _impactPrice;	
		}else if( itemKind.Equals( DELETE_ONE_PIECE ) ){
			return _longPrice;	
		}else if( itemKind.Equals( CAPTURE_BALL ) ){
			return _ballPrice;
		}else if( itemKind.Equals( SUPER_CAPTURE_BALL ) ){
			return _superBallPrice;	
		}else{
			return _angelBallPrice;	
		}
	}
	
	/// <summary>
	/// A missing kind reads as 0, so callers can query a kind before it is ever added.
	/// </summary>
	public int GetItemCount(string itemKind){
		if( ItemDataDictionary.ContainsKey( itemKind ) ){
			return ItemDataDictionary[itemKind];
		}else{
			return 0;
		}
	}
	
	public void AddItem(string itemKind, bool doNotify = true){
		AddItems( itemKind, 1, doNotify);
	}

	/// <summary>
	/// DELETE_BANNER sets the cached flag and is also stored as a count, so init can restore the
	/// flag on the next launch. LIFE_MAX returns before the dictionary is touched, so nothing is
	/// saved here for it.
	/// </summary>
	public void AddItems(string itemKind, int addCount, bool doNotify = true){
		if( itemKind.Equals( DELETE_BANNER ) ){
			Debug.LogError( "AddItems _isBoughtDeleteBanner = true;" );
			_isBoughtDeleteBanner = true;
		}
		if( itemKind.Equals( LIFE_MAX ) ){
			Singleton<LifeRepositories>.Instance.NotifyAddLife( addCount );
			return;
		}

		// Example: 2 stored balls plus addCount 3 gives 5. A new kind is inserted with addCount as
		// its first value.
		if( ItemDataDictionary.ContainsKey( itemKind ) ){
			int value = ItemDataDictionary[itemKind];
			value += addCount;
			ItemDataDictionary[itemKind] = value;
		}else{
		    ItemDataDictionary.Add(itemKind,addCount);
		}
		SaveItemData();
	}

	/// <summary>
	/// Overwrites instead of adding, and leaves the banner flag and LifeRepositories alone even for
	/// those kinds.
	/// </summary>
	public void SetItemCount(string itemKind, int count){
		if( ItemDataDictionary.ContainsKey( itemKind ) ){
			ItemDataDictionary[itemKind] = count;
		}else{
			ItemDataDictionary.Add(itemKind, count);
		}
		SaveItemData();
	}
	
	/// <summary>
	/// Nothing happens, not even a save, when the kind was never stored. The count floors at 0, so
	/// consuming from 0 keeps 0. LIFE_MAX is also forwarded to LifeRepositories whenever its key
	/// exists.
	/// </summary>
	public void ConsumeItem(string itemKind){
		if( ItemDataDictionary.ContainsKey( itemKind ) ){
			int value = ItemDataDictionary[itemKind];
			value--;
			if( value < 0 ){
				value = 0;
			}
			ItemDataDictionary[itemKind] = value;

			if( itemKind.Equals( LIFE_MAX ) ){
				Singleton<LifeRepositories>.Instance.ConsumeLifeCount();
			}

			SaveItemData();
		}
	}
	public void ConsumeItems(string itemKind, int consumeCount){
		if( ItemDataDictionary.ContainsKey( itemKind ) ){
			int value = ItemDataDictionary[itemKind];
			// Caps the request at the amount held, so the number passed to LifeRepositories is
			// what was actually removed: holding 2 and asking for 5 removes 2 and leaves 0.
			if( value < consumeCount ){
				consumeCount = value;
			}
			value -= consumeCount;
			if( value < 0 ){
				value = 0;
			}
			ItemDataDictionary[itemKind] = value;

			if( itemKind.Equals( LIFE_MAX ) ){
				Singleton<LifeRepositories>.Instance.ConsumeLifeCounts( consumeCount );
			}

			SaveItemData();
		}
	}
	private Dictionary<string,int> LoadItemData(){
		string jsonString = UnityEngine.PlayerPrefs.GetString("__ItemRepositories__ItemDataDictionary__",string.Empty);
		
		// A missing key yields string.Empty and so null, which init treats as the first launch.
		if( jsonString == null || jsonString.Length<=0 ){
			return null;
		}else{
		    return JsonMapper.ToObject<Dictionary<string,int>>(jsonString);
		}
	}
	
	public void SaveItemData(){

		// The whole dictionary is serialized on every save, and PlayerPrefs.Save writes it to disk
		// now instead of waiting for the application to quit.
		string jsonString = JsonMapper.ToJson(ItemDataDictionary);
		UnityEngine.PlayerPrefs.SetString("__ItemRepositories__ItemDataDictionary__",jsonString);
		UnityEngine.PlayerPrefs.Save();
	}
}
