/*
 * Drives Android in-app billing through a static state machine that wraps a Java service object
 * reached through AndroidJavaObject. Init gets the Unity activity and its billing service, and
 * Release frees them; the native wrappers below all call through mSvObj, so Init must come first.
 * The product is chosen with SetProductId, and a flow begins with SetState on a start state or
 * with Verify. IabUpdate is then called repeatedly, and each call does one step: it issues a
 * native start call or polls a finished flag. When the machine returns to NONE it leaves an
 * IAP_RESULT that GetResult reads until ClearResult resets it.
 */
using UnityEngine;
using System.Security.Cryptography;


namespace User.Iab
{
	/// <summary>
	/// In-App Billing
	/// </summary>
	public class IabService
	{
		// 購入 ID
		public const string SKU_GAS = "gas";

		// 購入プロセス開始のリクエストコード
		private const int RC_REQUEST = 10001;

		public const int PAYLOAD_WWW_NO = 0x1000000;
		public const int VERIFY_WWW_NO = 0x1000001;
		public const int CONSUME_WWW_NO = 0x1000002;
		public const int RESULT_POPNO_NO = 0x1000000;

		// リトライ上限
		private const int IAB_RETRY_MAX = 5;

		/// <summary>
		/// States named START issue a native call or a one-off check and move on, and their partner
		/// states poll a finished flag on each IabUpdate. PAYLOAD, VERIFY, UPDATESTART and UPDATE
		/// change nothing in IabUpdate, so the machine stays in them until SetState moves it.
		/// </summary>
		public enum IAB_STATE{
			NONE,
			SETUPSTART,
			SETUP,
			INVENTORYSTART,
			INVENTORY,
			PAYLOADSTART,
			PAYLOAD,
			FLOWSTART,
			FLOW,
			VERIFYSTART,
			VERIFY,
			CONSUMESTART,
			CONSUME,
			UPDATESTART,
			UPDATE,
			ERROR,
			CANCEL,
			SETUPSTART_VERIFY,
			SETUP_VERIFY,
			INVENTORYSTART_VERIFY,
			INVENTORY_VERIFY,
			END
		}

		/// <summary>
		/// Outcome left in mIapResult when a flow ends; IabUpdate never sets it back to
		/// IAP_RESULT_NONE, so it stays readable until ClearResult.
		/// </summary>
		public enum IAP_RESULT {
			IAP_RESULT_NONE = 0,
			IAP_RESULT_OK,
			IAP_RESULT_VERIFY_EXIST,
			IAP_RESULT_VERIFY_NONE,
			IAP_RESULT_VERIFY_ERROR,
			IAP_RESULT_CANCEL,
			IAP_RESULT_ERROR,
			IAP_RESULT_ALREADY_OWNED
		}

		/// <summary>
		/// Java billing service returned by the activity's getService; the native wrappers throw
		/// NullReferenceException before Init or after Release because they all call it.
		/// </summary>
		private static AndroidJavaObject mSvObj;
		private static AndroidJavaObject mUnityPlayerActivity = null;

		/// <summary>
		/// Current step of IabUpdate; NONE means idle, which is what isInPurchasing tests.
		/// </summary>
		private static IAB_STATE mIabState;
		// リトライ回数
		private static int mRetryCnt;
		// 購入時チェック
		private static bool mIsFrowCheck;
		/// <summary>
		/// When set, SETUPSTART goes to INVENTORYSTART instead of PAYLOADSTART, and INVENTORY
		/// clears it once the inventory has loaded.
		/// </summary>
		private static bool mIsInvUpdate;
		// 購入や消費する商品の SKU (プロダクトID)
		private static string mProductId;
		// 購入時リクエスト時に送るID
		private static string mSendOrderId;
		// WWW送信時にサーバーから送られたデータ
		private static string mSendData;
		private static bool mPopupFlag;
		private static IAP_RESULT mIapResult;
		private static bool mIsConsumeItem;


		// 購入確認結果
		public enum BILLING_RESPONSE_RESULT {
			// 成功
			RESULT_OK = 0,
			// ユーザーキャンセル
			USER_CANCELED = 1,
			// サービス利用不可
			BILLING_UNAVAILABLE = 3,
			// 商品情報無し
			ITEM_UNAVAILABLE = 4,
			/// <summary>
			/// Native purchase and consume results are compared with these values as ints; FLOW
			/// takes only RESULT_OK and ITEM_ALREADY_OWNED as success paths, and CONSUME takes only
			/// RESULT_OK.
			/// </summary>
			DEVELOPER_ERROR = 5,
			ERROR = 6,
			ITEM_ALREADY_OWNED = 7,
			ITEM_NOT_OWNED = 8
		}
		// エラーコード
		public enum IABHELPER_ERROR_CODE {
			/// <summary>
			/// These negative codes arrive through the same int result as the billing codes; FLOW
			/// checks only USER_CANCELLED, which it maps to IAP_RESULT_CANCEL, and turns every
			/// other unmatched value into IAP_RESULT_ERROR.
			/// </summary>
			ERROR_BASE =               -1000,
			REMOTE_EXCEPTION =         -1001,
			BAD_RESPONSE =             -1002,
			VERIFICATION_FAILED =      -1003,
			SEND_INTENT_FAILED =       -1004,
			USER_CANCELLED =           -1005,
			/// <summary>
			/// 受け取ったレスポンスが不明
			/// </summary>
			UNKNOWN_PURCHASE_RESPONSE =-1006,
			/// <summary>
			/// トークンをサーバー送信時にIAPトークンが不足 SubList 一例
			/// </summary>
			MISSING_TOKEN =            -1007,
			/// <summary>
			/// 原因不明のエラー　アプリ停止
			/// </summary>
			UNKNOWN_ERROR =            -1008,
			SUBSCRIPTIONS_NOT_AVAILABLE=-1009,
			INVALID_CONSUMPTION =      -1010
		}

		/// <summary>
		/// Saves to local_ IAB data.
		/// </summary>
		/// <param name="data">Data.</param>
		private static void SaveToLocal_IABData( string data, string orderId )
		{
		}

		/// <summary>
		/// 外部 公開メソッド群
		/// </summary>

		/// <summary>
		/// Gets the result.
		/// </summary>
		/// <returns>The result.</returns>
		public static IAP_RESULT GetResult() 
		{
			return mIapResult;
		}

		/// <summary>
		/// Clears the result.
		/// </summary>
		public static void ClearResult() 
		{
			// Call this after reading a result, so a later GetResult poll does not see the
			// previous flow's outcome.
			mIapResult = IAP_RESULT.IAP_RESULT_NONE;
		}

		/// <summary>
		/// インベントリを更新を行います
		/// </summary>
		public static void SetInvUpdate() {
			mIsInvUpdate = true;
		}

		/// <summary>
		/// ステータスをセットする
		/// </summary>
		/// <param name="state">State.</param>
		public static void SetState( IAB_STATE state ) 
		{
			// Any state is accepted without checks and takes effect on the next IabUpdate.
			mIabState = state;
		}
	
		/// <summary>
		/// ステータスを取得する
		/// </summary>
		/// <returns>The state.</returns>
		public static IAB_STATE GetState() 
		{
			return mIabState;
		}

		/// <summary>
		/// SendData を設定
		/// </summary>
		/// <param name="str">Order id.</param>
		/// <param name="data">Data.</param>
		public static void SetSendData( string str, string data ) 
		{
			// PAYLOADSTART resets both values to null.
			mSendOrderId = str;
			mSendData = data;
		}

		/// <summary>
		/// IABが使用可能か
		/// </summary>
		/// <returns><c>true</c>, if IAB Supported<c>false</c>.</returns>
		public static bool GetIabSupported() 
		{
			// Each check is a native call, and the first false stops the chain, so an unfinished
			// setup returns false without asking about inventory.
			if( GetSetupFinished() == false ) return false;
			if( !GetSetupResult() ) return false;
			if( !GetInventoryFinished() ) return false;
			if( !GetInAppSupported () ) return false;
			return true;
		}

		/// <summary>
		/// 商品IDをセット
		/// </summary>
		/// <param name="id">Identifier.</param>
		public static void SetProductId( string id, bool isConsumeItem ) 
		{
			// isConsumeItem decides what follows a successful or already-owned purchase: true
			// sends the flow to CONSUMESTART, false ends it.
			mProductId = id;
			mIsConsumeItem = isConsumeItem;
		}

		/// <summary>
		/// アイテム購入中か
		/// </summary>
		/// <returns><c>true</c>, if in purchasing was ised, <c>false</c> otherwise.</returns>
		public static bool isInPurchasing()
		{
			// Any state other than NONE counts as purchasing, including ERROR, CANCEL and END
			// until the next IabUpdate turns them into NONE.
			if( mIabState == IAB_STATE.NONE ){
				return false;
			}else{
				return true;
			}
		}
		
		/// <summary>
		/// 購入情報が正しいか確認
		/// </summary>
		public static void Verify()
		{
			// The verify flow always calls StartSetup again, while SETUPSTART skips setup once it
			// has finished.
			mIabState = IAB_STATE.SETUPSTART_VERIFY;
		}

		/// <summary>
		/// UIのインタラクティブを設定
		/// </summary>
		/// <param name="baseObject">Base object.</param>
		/// <param name="touch">If set to <c>true</c> touch.</param>
		protected static void SetTouchEnable(GameObject baseObject, bool touch)
		{
		}


		/// <summary>
		/// 購入処理の更新フロー
		/// </summary>
		public static void IabUpdate(){
			// Each call advances at most one step, so a full purchase takes many calls while the
			// native side works between them.
			switch (mIabState) {
	
	
			// 何もしていない
			case IAB_STATE.NONE:
				break;
				
			/*
			 * 初期化を行います
			 */
			// IABセットアップを開始します
			case IAB_STATE.SETUPSTART:
				SetTouchEnable(null, false);
				// With setup already done the flow skips it and goes to PAYLOADSTART, or to
				// INVENTORYSTART when a refresh was requested.
				if (GetSetupFinished ()) {
					// セットアップ済
					mIabState = IAB_STATE.PAYLOADSTART;
					if (mIsInvUpdate) {
						mIsFrowCheck = false;
						mIabState = IAB_STATE.INVENTORYSTART;
					}
				} else {
					// セットアップしていない
					StartSetup ();
					mIabState = IAB_STATE.SETUP;
				}
				break;
	
	
			// 購入のための初期化を行います
			case IAB_STATE.SETUP:
				// 購入のための初期化が終わっているかな？
				if (GetSetupFinished ()) {
					// 終わっているね
					// インベントリ（所持してる商品の情報）取得
					mIabState = IAB_STATE.INVENTORY;
					// Goes straight to INVENTORY polling without StartInventorySetup, and turns
					// off the owned-product check so INVENTORY continues to PAYLOADSTART.
					mIsFrowCheck = false;
					// 購入のための初期確認が失敗していたらエラー
					if (!GetSetupResult()) {
						mIabState = IAB_STATE.ERROR;
					}
				}
				break;
	
		
			// インベントリ（所持している商品の情報）を取得を開始します
			case IAB_STATE.INVENTORYSTART:
				// 購入準備確認をチェック
				bool flg = true;
				// 購入のための初期化が終わっているかな？
				if (GetSetupFinished () == false) {
					flg = false;
				}
				// 初期化が成功していたら次へ進む
				if (GetSetupResult () == false) {
					flg = false;
				}
				// 商品IDの確認が取れているかな？
				if (GetInventoryFinished () == false) {
					flg = false;
				}
				// 上の各項目が失敗していたら、エラーにしちゃう
				if( flg == false){
					// ERROR becomes IAP_RESULT_ERROR on the next IabUpdate call, not here.
					mIabState = IAB_STATE.ERROR;
					return;
				}
	
				// インベントリ 取得
				StartInventorySetup();
				mIabState = IAB_STATE.INVENTORY;
				break;
	
	
			// インベントリ（所持している商品の情報）を取得します
			case IAB_STATE.INVENTORY:
				// 処理は終わったかな？
				if( GetInventoryFinished() ){
					mIabState = IAB_STATE.PAYLOADSTART;
					mIsInvUpdate = false;
					// 初回起動時のチェック
					if( mIsFrowCheck ){
						// With the owned check on, no new purchase is made: an owned product goes
						// to VERIFYSTART and asks for another inventory refresh, and anything else
						// ends in ERROR.
						mIabState = IAB_STATE.ERROR;
						// 広告除去を既に購入していたら、購入済みの処理を行う
						// 消費管理されるタイプなので、国金はここで処理してはいけない！
						if( CheckInventoryPurchase(mProductId) ){
							mIabState = IAB_STATE.VERIFYSTART;
							SetInvUpdate();
						}
					}
				}
				break;
		
		
			/*
			 * 購入処理を起動
			 */
			// 購入処理を開始する（購入画面を表示）
			case IAB_STATE.PAYLOADSTART:
				SetTouchEnable(null, false);
				// The retry count and server data are reset here, so consume retries count from 0
				// for each purchase started through this step.
				mRetryCnt=0;
				mSendOrderId = null;
				mSendData = null;
				// When billing is not available the flow ends at once with IAP_RESULT_ERROR and
				// skips the ERROR state.
				if( !GetIabSupported() ) {
					mIabState = IAB_STATE.NONE;
					mIapResult = IAP_RESULT.IAP_RESULT_ERROR;
					return;
				}
				mIabState = IAB_STATE.FLOWSTART;
				break;
		
			// データベースの購入履歴を登録に行く。返事を待っています
			case IAB_STATE.PAYLOAD:
				break;
	
	
			// 購入画面に飛ばします
			case IAB_STATE.FLOWSTART:
				// The payload is an empty string.
				StartPurchaseFlow(mProductId, string.Empty);
				mIabState = IAB_STATE.FLOW;
				break;
	
			// 購入画面の結果を待っています
			case IAB_STATE.FLOW:
				if (GetPurchaseFinished ()) {
					// ERROR is set first as a default, but every branch below overwrites it.
					// Example: result 7 (ITEM_ALREADY_OWNED) for a consumable goes to
					// CONSUMESTART, so the owned copy is consumed; for a non-consumable it ends
					// with IAP_RESULT_ALREADY_OWNED.
					mIabState = IAB_STATE.ERROR;
					int result = GetPurchaseResult();
					if(result == (int)BILLING_RESPONSE_RESULT.RESULT_OK){
						if( mIsConsumeItem ){
							mIabState = IAB_STATE.CONSUMESTART;
						}else{
							mIapResult = IAP_RESULT.IAP_RESULT_OK;
							mIabState = IAB_STATE.NONE;
						}
					}else
					if( result == (int)BILLING_RESPONSE_RESULT.ITEM_ALREADY_OWNED ){
		
						if( !mIsConsumeItem ){
							mIapResult = IAP_RESULT.IAP_RESULT_ALREADY_OWNED;
							mIabState = IAB_STATE.NONE;
						}else{
							mIabState = IAB_STATE.CONSUMESTART;
						}
		
					}else if( result == (int)IABHELPER_ERROR_CODE.USER_CANCELLED ){
						mIapResult = IAP_RESULT.IAP_RESULT_CANCEL;
						mIabState = IAB_STATE.NONE;
	
					}else{
						mIapResult = IAP_RESULT.IAP_RESULT_ERROR;
						mIabState = IAB_STATE.NONE;
					}
				}
				break;
	
			case IAB_STATE.VERIFYSTART:
				SetTouchEnable(null, false);
				// A false CheckPurchase ends with IAP_RESULT_ERROR; when it returns true the state
				// is left at VERIFYSTART.
				if( !CheckPurchase() ){
					mIabState = IAB_STATE.NONE;
					mIapResult = IAP_RESULT.IAP_RESULT_ERROR;
				}
				break;
		
			case IAB_STATE.VERIFY:
				// ベリファイ（購入情報の正当性）の結果を確認しています
				break;
	
			// 消費処理 （消費する（消費しないと購入できないor消費すると購入できない）アイテムは消費しないと購入できない
			case IAB_STATE.CONSUMESTART:
				SetTouchEnable(null, false);
				// Consumes by product id, and CONSUME then polls for the result.
				StartConsumeById(mProductId);
				mIabState = IAB_STATE.CONSUME;
				break;
		
			case IAB_STATE.CONSUME:
				// 結果確認
				if(GetConsumeFinished()){
					int cres = GetConsumeResult();
					if (cres == (int)BILLING_RESPONSE_RESULT.RESULT_OK) {
						mIapResult = IAP_RESULT.IAP_RESULT_OK;
						mIabState = IAB_STATE.NONE;
					}else{
						// A failed consume is retried by going back to CONSUMESTART. Trace:
						// failures one to five raise mRetryCnt to 5 and retry; the sixth makes it
						// 6, which exceeds 5, so the flow ends in error after six attempts in all.
						mIabState = IAB_STATE.CONSUMESTART;
						mRetryCnt++;
						if( mRetryCnt > 5 ){
							mIabState = IAB_STATE.NONE;
							mIapResult = IAP_RESULT.IAP_RESULT_ERROR;
						}
					}
				}
				break;
		
	
			case IAB_STATE.UPDATESTART:
				// アップデートは端折る
				break;
			case IAB_STATE.UPDATE:
				break;
	
	
			/*
			 * エラー処理
			 */
			case IAB_STATE.ERROR:
				// Turns touch back on and reports IAP_RESULT_ERROR; ERROR lasts only until this
				// call.
				SetTouchEnable(null, true);
				mIabState = IAB_STATE.NONE;
				mIapResult = IAP_RESULT.IAP_RESULT_ERROR;
				break;
	
			// キャンセル処理
			case IAB_STATE.CANCEL:
				// クライアントを閉じる
				SetTouchEnable(null, true);
				// Returns to idle without setting mIapResult, so GetResult still shows whatever
				// was there before.
				mIabState = IAB_STATE.NONE;
				break;

			// 終了処理
			case IAB_STATE.END:
				// クライアントを閉じる
				SetTouchEnable(null, true);
				mIabState = IAB_STATE.NONE;
				break;
	
			/*
			 ベリファイ　個別確認
			 */
			case IAB_STATE.SETUPSTART_VERIFY:
				SetTouchEnable(null, false);
				StartSetup();
				mIabState = IAB_STATE.SETUP_VERIFY;
				break;
			// 購入のためのIABの初期化を行っています
			case IAB_STATE.SETUP_VERIFY:
				// IABのセットアップが終わっているかな？
				if( GetSetupFinished() ){
					// A setup failure ends verification with IAP_RESULT_VERIFY_ERROR; success goes
					// to INVENTORY_VERIFY, which waits for inventory without calling
					// StartInventorySetup.
					mIabState = IAB_STATE.INVENTORY_VERIFY;
					// 初期化が成功していたら次へ進む
					if( GetSetupResult() == false ){
						mIabState = IAB_STATE.NONE;
						mIapResult = IAP_RESULT.IAP_RESULT_VERIFY_ERROR;
					}
				}
				break;

			case IAB_STATE.INVENTORY_VERIFY:
				// インベントリ取得が終わっているかな？
				if( GetInventoryFinished() ){
					// 広告除去を既に購入していたら、購入済みの処理を行う
					if( CheckInventoryPurchase(mProductId) ){
						mIapResult = IAP_RESULT.IAP_RESULT_VERIFY_EXIST;
					}else{
						mIapResult = IAP_RESULT.IAP_RESULT_VERIFY_NONE;
					}
					// Either way the machine goes idle, and the result tells whether mProductId
					// was found in the inventory.
					mIabState = IAB_STATE.NONE;
				}
				break;
			}
		}

		// 処理集
		// ================================================================================
		// ネイティブメソッド呼び出し

		/// <summary>
		/// 初期化
		/// </summary>
		public static void Init()
		{
			// Takes the current activity from com.unity3d.player.UnityPlayer and calls its init,
			// then gets the billing service and starts billing with an empty second argument.
			mUnityPlayerActivity
            = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
			.GetStatic<AndroidJavaObject>( "currentActivity" );
			mUnityPlayerActivity.Call( "init" );

			mSvObj = mUnityPlayerActivity.Call<AndroidJavaObject>( "getService" );
			mSvObj.Call( "inAppBillingInit", mUnityPlayerActivity, string.Empty);
		}


		public static void Release()
		{
			// Each object is released and disposed only if present and then set to null, so a
			// second Release does nothing.
			if( mSvObj != null ){
				mSvObj.Call( "inAppBillingRelease" );
				mSvObj.Dispose();
				mSvObj = null;
			}
			if( mUnityPlayerActivity != null ){
				mUnityPlayerActivity.Call( "release" );
				mUnityPlayerActivity.Dispose();
				mUnityPlayerActivity = null;
			}
		}


		// 購入完了を待つ
		protected static void StartPurchaseFlow( string sku, string payload ) 
		{
			// Passes the activity, sku, RC_REQUEST and payload to the service; the outcome is read
			// later through GetPurchaseFinished and GetPurchaseResult.
			mSvObj.Call( "startPurchaseFlow", mUnityPlayerActivity, sku, RC_REQUEST, payload );
		}
	
		// 購入確認
		public static bool CheckPurchase() 
		{
			bool ret = false;
			ret = mSvObj.Call<bool>( "checkPurchase" );
			return ret;
		}

	
		protected static void StartConsume() 
		{
			mSvObj.Call( "startConsume");
		}

		protected static void StartConsumeById( string productId ) 
		{
			mSvObj.Call( "startConsumeById", productId );
		}
	

		// 既に購入済みか？
		public static bool CheckInventoryPurchase( string sku ) 
		{
			bool ret = false;
			// Answers from the loaded inventory; the states in IabUpdate that call it first check
			// GetInventoryFinished.
			ret = mSvObj.Call<bool>( "checkInventoryPurchase", sku );
			return ret;
		}



		// purchase の文字列
		protected static string GetPurchaseString() 
		{
			string ret = null;
			ret = mSvObj.Call<string>( "getPurchaseString" );
			return ret;
		}
		protected static string GetPurchaseOrderId() 
		{
			string ret = null;
			ret = mSvObj.Call<string>( "getPurchaseOrderId" );
			return ret;
		}
		protected static string GetPurchaseSignature() 
		{
			string ret = null;
			ret = mSvObj.Call<string>( "getPurchaseSignature" );
			return ret;
		}


		// consume の文字列
		protected static string GetConsumePurchaseString(){
			string ret = null;
			ret = mSvObj.Call<string>( "getConsumePurchaseString" );
			return ret;
		}
		protected static string GetConsumePurchaseOrderId(){
			string ret = null;
			ret = mSvObj.Call<string>( "getConsumePurchaseOrderId" );
			return ret;
		}
		protected static bool GetInAppSupported()
		{
			bool ret = false;
			ret = mSvObj.Call<bool>( "getInAppSupported" );
			return ret;
		}



		protected static bool GetSubscriptionsSupported()
		{
			bool ret = false;
			ret = mSvObj.Call<bool>( "getSubscriptionsSupported" );
			return ret;
		}


		// 購入しやすいように、セット更新とかしているメソッド群

		protected static bool GetInventoryFinished()
		{
			bool ret = false;
			ret = mSvObj.Call<bool>( "getInventoryFinished" );
			return ret;
		}

		protected static bool GetPurchaseFinished()
		{
			bool ret = false;
			ret = mSvObj.Call<bool>( "getPurchaseFinished" );
			return ret;
		}

		protected static int GetPurchaseResult()
		{
			int ret = -1;
			// The -1 start value is replaced by the native result, which is compared with
			// BILLING_RESPONSE_RESULT or IABHELPER_ERROR_CODE values.
			ret = mSvObj.Call<int>( "getPurchaseResult" );
			return ret;
		}

		protected static bool GetConsumeFinished()
		{
			bool ret = false;
			ret = mSvObj.Call<bool>( "getConsumeFinished" );
			return ret;
		}
		
		protected static int GetConsumeResult()
		{
			int ret = -1;
			ret = mSvObj.Call<int>( "getConsumeResult" );
			return ret;
		}

		protected static bool GetSetupFinished()
		{
			bool ret = false;
			// True only says that setup has ended; GetSetupResult says whether it succeeded.
			ret = mSvObj.Call<bool>( "getSetupFinished" );
			return ret;
		}

		protected static bool GetSetupResult()
		{
			bool ret = false;
			ret = mSvObj.Call<bool>( "getSetupResult");
			return ret;
		}

		protected static void StartSetup()
		{
			// Completion is seen by polling GetSetupFinished.
			mSvObj.Call( "startSetup" );
		}

		protected static void StartInventorySetup()
		{
			mSvObj.Call( "startInventorySetup" );
		}
	}

}
