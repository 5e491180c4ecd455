/*
 * Runs the bonus dialog: it gets or creates a server user, claims pending presents, redeems bonus
 * codes and friend codes, and animates the dialog's widgets one step per frame. Start hides the
 * widgets and calls StartWWW, whose PostId coroutines chain requests and end in ShowResult.
 * ShowResult fills _alertMessage, and the states in _currentStatus then lead Update through the
 * connecting overlay, the alert, the slide-in of the dialog and, after OnTapClose, the slide-out.
 * _currentFrame drives the slide-in and slide-out steps, and _currentFrameForConnecting drives the
 * overlay; items are granted through ItemDataRepositories.
 */
#define DEBUG_LOG_OVERWRAP
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BonusDialogEventHandler : MonoBehaviour
{
	/// <summary>
	/// Endpoint for every form POST in this class; SpecialBtnCallBack builds its own GET address
	/// instead.
	/// </summary>
	const string CONNECT_URL = "http://app.bonus-server.example/app/index.php";
	/// <summary>
	/// Sent as app_code and also put in front of a typed friend code once its commas are removed,
	/// which rebuilds the full ID that MakeUserIdString shortened.
	/// </summary>
	const string APP_CODE = "ADP";

	/// <summary>
	/// Tells PostId how to parse a response and which request, if any, to chain next.
	/// </summary>
	enum CONNECT_PARAM
	{
		CONNECT_USER_ID,
		CONNECT_CHECK,
		CONNECT_SPECIAL,
		CONNECT_FRIEND,
		CONNECT_GET_PRESENT,
		CONNECT_GET_PRESENT_INIT,
	}

	/// <summary>
	/// Key/value pairs from the latest key=value response; only PostId's non-special branch writes
	/// and reads it.
	/// </summary>
	Hashtable mGetParam;

	UI2DSprite _dialogBg;
	GameObject _bonusAnimation;
	GameObject _bonusCodeBar;
	GameObject _bonusInput;
	GameObject _bonusCode;
	GameObject _friendInput;
	GameObject _friendInputCode;
	GameObject _friendCodeBar;
	GameObject _dialogCaption;
	GameObject _yourId;
	GameObject _sendBonusButton;
	GameObject _sendFriendIdButton;
	GameObject _copyButton;
	GameObject _closeButton;

	
	/// <summary>
	/// Stored in _currentStatus as an int; Update does nothing in IN_NONE, and every button handler
	/// returns at once in IN_END_SHOW_DIALOG.
	/// </summary>
	enum Status{
		IN_START_CONNECTING = 1,
		IN_END_CONNECTING,
		IN_START_SHOW_DIALOG,
		IN_END_SHOW_DIALOG,
		IN_NONE,
	}

	

	/// <summary>
	/// Set to true only by AlertDialogCallback, so the slide-in is started just once through an
	/// alert.
	/// </summary>
	bool _isDialogShown = false;
	
	bool _closeButtonTapped = false;
	
	/// <summary>
	/// Frame counter for the connecting overlay; StartConnecting and EndConnecting reset it, and it
	/// is kept apart from _currentFrame.
	/// </summary>
	int _currentFrameForConnecting = 0;

	public string _initialBonusType;

	public int _initialBonusCount;

	/// <summary>
	/// Gets OnNotifyCloseEffectIsFin once the close animation reaches frame 15.
	/// </summary>
	public BonusDialog _callbackObject;

	/// <summary>
	/// Codes passed to ShowResult: negatives are failures and 0 to 2 are grants. ShowResult has no
	/// case for _statusIntroduceError, so that code leaves _alertMessage empty and the dialog
	/// slides in with no alert.
	/// </summary>
	const int _statusIntroduceError = -5;
	const int _statusBonusCodeError = -4;
	const int _statusAlreadyGetError = -3;
	const int _statusNotFoundError = -2;
	const int _statusError = -1;
	const int _statusSuccessBonus = 0;
	const int _statusSuccessFriend = 1;
	const int _statusSuccessIntroduce = 2;

	string _currentItemID;

	int _currentStatus = (int)Status.IN_NONE;

	/// <summary>
	/// One frame counter shared by the slide-in and the close animation; it starts at 0 and only
	/// OnTapClose resets it, which restarts the count for the close steps.
	/// </summary>
	int _currentFrame = 0;
	
	/// <summary>
	/// Index i names the item whose count is field i of a special-code response, so the order must
	/// match the server's comma-separated fields.
	/// </summary>
	string [] _bonusTypeString = {"turn",
									"time",
									"longinus",
									"life",
									"yuruball_n",
									"star",
									"coin",
									"yuruball_s",
									"yuruball_ss",
									"impact",
	};
	
	/// <summary>
	/// Replaced by the split response when a code succeeds; ShowResult then reads it for the
	/// message and the items to grant.
	/// </summary>
	string [] _bonusTypeArray = new string[10];
	int _bonusItemCount = 0;
	
	string _presentType = "";
	int _presentCount = 0;

	int _present = 1;
	int _alreadyPresented = 2;
	int _notFounded = 3;
	int _bonusError = 4;
	int _bonusSuccess = 5;
	int _error = 6;

	GameObject _bonusDlg;

	/// <summary>
	/// Text for the alert; an empty string makes ShowAlert skip the alert and go straight to the
	/// slide-in.
	/// </summary>
	string _alertMessage = string.Empty;

	// Use this for initialization
	void Start ()
	{
	
		// The dialog starts idle; StartWWW below moves it into the connecting state.
		_isDialogShown = false;
		_currentStatus = (int)Status.IN_NONE;

		Debug.LogWarning("BonusDialogEventHandler!!");

		// The halftone starts fully opaque, so UpdateHalftone has nothing to raise during the
		// slide-in.
		GameObject halftone = GameObject.Find("bonus_dialog_halftone");
		_dialogBg		  = halftone.GetComponent<UI2DSprite>();
		_dialogBg.alpha   = 1.0f;
		
	    // Parks the animation at y = 1050; UpdateBonusAnimation moves it down 150 on each of
	    // frames 8 to 14, and 7 × 150 = 1050 brings it to y = 0.
	    _bonusAnimation = GameObject.Find("BonusAnimation");
		Transform myTransform = _bonusAnimation.transform;
		Vector3 pos        = myTransform.localPosition;
		pos.y = 1050.0f;
		myTransform.localPosition = pos;
		AddScaleform addScaleform = _bonusAnimation.GetComponent<AddScaleform>();
		addScaleform.enabled = true;
		if (Application.loadedLevelName == "Title")
			addScaleform.SetRenderQueue(3002);
		else
		addScaleform.SetRenderQueue(3002);
		// GameObject.Find returns only active objects, so every widget must be active when Start
		// runs or the transform accesses below throw.
		_bonusCodeBar   = GameObject.Find("bonus_dialog_bonuscode_bar");
		_bonusInput     = GameObject.Find("bonus_dialog_bonus_input");
		_bonusCode      = GameObject.Find("bonus_dialog_bonus_code");
		_friendInput    = GameObject.Find("bonus_dialog_friend_input");
		_friendInputCode= GameObject.Find("bonus_dialog_friend_code");
		_friendCodeBar  = GameObject.Find("bonus_dialog_frendcode_bar");
		_dialogCaption  = GameObject.Find("bonus_dialog_caption");
		_yourId         = GameObject.Find("bonus_dialog_your_id");
		_sendBonusButton= GameObject.Find("bonus_dialog_send_bonus");
		_sendFriendIdButton	= GameObject.Find("bonus_dialog_send_friend");
		_copyButton         = GameObject.Find("bonus_dialog_copy_id");
		_closeButton        = GameObject.Find("bonus_dialog_close");

		// Each widget is lifted by 1000; UpdateScriptAnimation brings it back with 900 on frame 20
		// and 20 on each of frames 21 to 25 (900 + 5 × 20 = 1000).
		myTransform = _bonusCodeBar.transform;
		pos        = myTransform.localPosition;
		pos.y += 1000;
		myTransform.localPosition = pos;
		myTransform = _bonusInput.transform;
		pos        = myTransform.localPosition;
		pos.y += 1000;
		myTransform.localPosition = pos;	
		myTransform = _bonusCode.transform;
		pos        = myTransform.localPosition;
		pos.y += 1000;
		myTransform.localPosition = pos;
		myTransform = _friendInput.transform;
		pos        = myTransform.localPosition;
		pos.y += 1000;
		myTransform.localPosition = pos;
		myTransform = _friendInputCode.transform;
		pos        = myTransform.localPosition;
		pos.y += 1000;
		myTransform.localPosition = pos;
		myTransform = _friendCodeBar.transform;
		pos        = myTransform.localPosition;
		pos.y += 1000;
		myTransform.localPosition = pos;
		myTransform = _dialogCaption.transform;
		pos        = myTransform.localPosition;
		pos.y += 1000;
		myTransform.localPosition = pos;
		myTransform = _yourId.transform;
		pos        = myTransform.localPosition;
		pos.y += 1000;
		myTransform.localPosition = pos;
		myTransform = _sendBonusButton.transform;
		pos        = myTransform.localPosition;
		pos.y += 1000;
		myTransform.localPosition = pos;
		myTransform = _sendFriendIdButton.transform;
		pos        = myTransform.localPosition;
		pos.y += 1000;
		myTransform.localPosition = pos;
		myTransform = _copyButton.transform;
		pos        = myTransform.localPosition;
		pos.y += 1000;
		myTransform.localPosition = pos;
		// The close button is lifted only 500, which UpdateCloseButton undoes in five steps of
		// 100.
		myTransform = _closeButton.transform;
		pos        = myTransform.localPosition;
		pos.y += 500;
		myTransform.localPosition = pos;
		
		// The server request starts while the widgets are still out of view, so the dialog shows
		// only after the overlay and any alert are done.
		StartWWW();
		
	}

	void UpdateScriptAnimation()
	{
		// Frames 26 and later do nothing, which leaves the widgets where the last step put them.
		if(_currentFrame >= 26){}
		else if(_currentFrame >= 21 )
		{
			Transform myTransform = _bonusCodeBar.transform;
			Vector3 pos        = myTransform.localPosition;
			pos.y -= 20.0f;
			myTransform.localPosition = pos;
			myTransform = _bonusInput.transform;
			pos        = myTransform.localPosition;
			pos.y -= 20.0f;
			myTransform.localPosition = pos;	
			myTransform = _bonusCode.transform;
			pos        = myTransform.localPosition;
			pos.y -= 20.0f;
			myTransform.localPosition = pos;
			myTransform = _friendInput.transform;
			pos        = myTransform.localPosition;
			pos.y -= 20.0f;
			myTransform.localPosition = pos;
			myTransform = _friendInputCode.transform;
			pos        = myTransform.localPosition;
			pos.y -= 20.0f;
			myTransform.localPosition = pos;
			myTransform = _friendCodeBar.transform;
			pos        = myTransform.localPosition;
			pos.y -= 20.0f;
			myTransform.localPosition = pos;
			myTransform = _dialogCaption.transform;
			pos        = myTransform.localPosition;
			pos.y -= 20.0f;
			myTransform.localPosition = pos;
			myTransform = _yourId.transform;
			pos        = myTransform.localPosition;
			pos.y -= 20.0f;
			myTransform.localPosition = pos;
			myTransform = _sendBonusButton.transform;
			pos        = myTransform.localPosition;
			pos.y -= 20.0f;
			myTransform.localPosition = pos;
			myTransform = _sendFriendIdButton.transform;
			pos        = myTransform.localPosition;
			pos.y -= 20.0f;
			myTransform.localPosition = pos;
			myTransform = _copyButton.transform;
			pos        = myTransform.localPosition;
			pos.y -= 20.0f;
			myTransform.localPosition = pos;
		}else if(_currentFrame >= 20 ){
			Transform myTransform = _bonusCodeBar.transform;
			Vector3 pos        = myTransform.localPosition;
			pos.y -= 900.0f;
			myTransform.localPosition = pos;
			myTransform = _bonusInput.transform;
			pos        = myTransform.localPosition;
			pos.y -= 900.0f;
			myTransform.localPosition = pos;	
			myTransform = _bonusCode.transform;
			pos        = myTransform.localPosition;
			pos.y -= 900.0f;
			myTransform.localPosition = pos;
			myTransform = _friendInput.transform;
			pos        = myTransform.localPosition;
			pos.y -= 900.0f;
			myTransform.localPosition = pos;
			myTransform = _friendInputCode.transform;
			pos        = myTransform.localPosition;
			pos.y -= 900.0f;
			myTransform.localPosition = pos;
			myTransform = _friendCodeBar.transform;
			pos        = myTransform.localPosition;
			pos.y -= 900.0f;
			myTransform.localPosition = pos;
			myTransform = _dialogCaption.transform;
			pos        = myTransform.localPosition;
			pos.y -= 900.0f;
			myTransform.localPosition = pos;
			myTransform = _yourId.transform;
			pos        = myTransform.localPosition;
			pos.y -= 900.0f;
			myTransform.localPosition = pos;
			myTransform = _sendBonusButton.transform;
			pos        = myTransform.localPosition;
			pos.y -= 900.0f;
			myTransform.localPosition = pos;
			myTransform = _sendFriendIdButton.transform;
			pos        = myTransform.localPosition;
			pos.y -= 900.0f;
			myTransform.localPosition = pos;
			myTransform = _copyButton.transform;
			pos        = myTransform.localPosition;
			pos.y -= 900.0f;
			myTransform.localPosition = pos;
		}
	}

	void UpdateBonusAnimationForEnd()
	{
		// Waits until frame 5, when the close button has finished rising, then drops the animation
		// and widgets by 150 on each of frames 5 to 14, 1500 in all.
		if (_currentFrame < 5 ) {return;}
		Transform myTransform = _bonusAnimation.transform;
		Vector3 pos        = myTransform.localPosition;
		pos.y -= 150.0f;
		myTransform.localPosition = pos;
		myTransform = _bonusCodeBar.transform;
		pos        = myTransform.localPosition;
		pos.y -= 150.0f;
		myTransform.localPosition = pos;
		myTransform = _bonusInput.transform;
		pos        = myTransform.localPosition;
		pos.y -= 150.0f;
		myTransform.localPosition = pos;	
		myTransform = _bonusCode.transform;
		pos        = myTransform.localPosition;
		pos.y -= 150.0f;
		myTransform.localPosition = pos;
		myTransform = _friendInput.transform;
		pos        = myTransform.localPosition;
		pos.y -= 150.0f;
		myTransform.localPosition = pos;
		myTransform = _friendInputCode.transform;
		pos        = myTransform.localPosition;
		pos.y -= 150.0f;
		myTransform.localPosition = pos;
		myTransform = _friendCodeBar.transform;
		pos        = myTransform.localPosition;
		pos.y -= 150.0f;
		myTransform.localPosition = pos;
		myTransform = _dialogCaption.transform;
		pos        = myTransform.localPosition;
		pos.y -= 150.0f;
		myTransform.localPosition = pos;
		myTransform = _yourId.transform;
		pos        = myTransform.localPosition;
		pos.y -= 150.0f;
		myTransform.localPosition = pos;
		myTransform = _sendBonusButton.transform;
		pos        = myTransform.localPosition;
		pos.y -= 150.0f;
		myTransform.localPosition = pos;
		myTransform = _sendFriendIdButton.transform;
		pos        = myTransform.localPosition;
		pos.y -= 150.0f;
		myTransform.localPosition = pos;
		myTransform = _copyButton.transform;
		pos        = myTransform.localPosition;
		pos.y -= 150.0f;
		myTransform.localPosition = pos;							
	}
	
	// Update is called once per frame
	public void Update () 
	{

		// Dispatch on the state in _currentStatus: one call per frame to the step for the active
		// phase.
		if(_currentStatus == (int)Status.IN_START_CONNECTING)
		{
			UpdateConnecting();
		}
		else if(_currentStatus == (int)Status.IN_END_CONNECTING)
		{
			UpdateEndConnecting();
		}else if(_currentStatus == (int)Status.IN_END_SHOW_DIALOG){
			// Stops after frame 15 so the callback fires once: at frame 15 it is notified, and the
			// counter then moves to 16 and never changes again.
			if(_currentFrame > 15){return;}
			if(_currentFrame == 15){
				_callbackObject.OnNotifyCloseEffectIsFin();
			}else{
			// On frames 0 to 14 the halftone fades while the close button and widgets move off in
			// their own frame windows.
			UpdateHalftoneForEnd();
			UpdateCloseButtonForEnd();
			UpdateBonusAnimationForEnd();
			}
			++ _currentFrame;
		}
		else if(_currentStatus == (int)Status.IN_START_SHOW_DIALOG){
			// Each helper checks _currentFrame itself, so all four share the counter and run in
			// parallel.
			UpdateBonusAnimation();
			UpdateHalftone();
			UpdateCloseButton();
			UpdateScriptAnimation();						
			++ _currentFrame;
		}

	}

	void UpdateCloseButton()
	{
		// Frames 20 to 24 move the close button down 100 each, returning the 500 offset set in
		// Start.
		if(_currentFrame >= 25){}
		else if(_currentFrame >= 20){
		Transform myTransform = _closeButton.transform;
		Vector3 pos        = myTransform.localPosition;
		pos.y -= 100.0f;
		myTransform.localPosition = pos;
		}

	}

	void UpdateCloseButtonForEnd()
	{
		// Frames 0 to 4 raise the close button by 100 each, 500 in all, the reverse of the
		// slide-in.
		if (_currentFrame >= 5 ) {return;}

		Transform myTransform = _closeButton.transform;
		Vector3 pos        = myTransform.localPosition;
		pos.y += 100.0f;
		myTransform.localPosition = pos;
	}
		
	void UpdateBonusAnimation()
	{
	// Frame 15 is the first frame after the last 150 step, so BonusLanding is called once the
	// animation reaches its place.
	if(_currentFrame > 15 ){return;}
	else if(_currentFrame == 15){
		MenuDialogs.instance.BonusLanding();
		}else if(_currentFrame >= 8)
		{
			Transform myTransform = _bonusAnimation.transform;
			Vector3 pos        = myTransform.localPosition;
			pos.y -= 150.0f;
			myTransform.localPosition = pos;			
		}
		else if(_currentFrame == 4 ) 
		{
		}
	}

	void UpdateHalftone()
	{
		// Returns at once while alpha is exactly 1.0, as Start leaves it; any other value rises
		// 0.1 per frame and is clamped at 1.0.
		if(_dialogBg.alpha == 1.0f) {return;}
		_dialogBg.alpha += 0.1f;
		if(_dialogBg.alpha > 1.0f)
		{
			_dialogBg.alpha = 1.0f;
		}
	}
	
	void UpdateHalftoneForEnd()
	{
		// Lowers alpha by 0.1 on each of frames 0 to 14 of the close animation, with no clamp
		// here.
		_dialogBg.alpha -= 0.1f;
	}
		
	void StartWWW()
	{
		WWWForm wwwForm = new WWWForm();
		// With no stored user ID or access token, a new server user is created first; PostId then
		// stores both and chains the present check itself.
		if (string.IsNullOrEmpty(BonusManager.Instance.GetUserId()) || 
			string.IsNullOrEmpty(BonusManager.Instance.GetAccessToken()))
		{
			wwwForm.AddField("proc", "create_user");
			wwwForm.AddField("app_code", APP_CODE);
			wwwForm.AddField("pw", "<API_PASSWORD>");
			Debug.LogWarning("string.IsNullOrEmpty get user id");
			StartCoroutine(PostId(CONNECT_URL,wwwForm,CONNECT_PARAM.CONNECT_USER_ID));
		}
		else
		{
			
			// A user that already exists goes straight to the present check, which can chain an
			// update_present request.
			wwwForm.AddField("proc", "remuneration_check");
			wwwForm.AddField("app_code", APP_CODE);
			wwwForm.AddField("access_token", BonusManager.Instance.GetAccessToken());
			wwwForm.AddField("pw", "<API_PASSWORD>");
			Debug.LogWarning("remuneration_check user id:"+BonusManager.Instance.GetUserId());
			StartCoroutine(PostId(CONNECT_URL,wwwForm,CONNECT_PARAM.CONNECT_CHECK));
		}
		// The ID label is filled right away; on the create_user path PostId fills it again once
		// the new ID is stored.
		GameObject yourId = GameObject.Find("bonus_dialog_your_id");
		UILabel yourIdLabel = yourId.GetComponent<UILabel>();
		yourIdLabel.text = MakeUserIdString();

	}

	/// <summary>
	/// Shows characters 3 to 11 of the ID in groups of three with commas, so "ABC123456789" becomes
	/// "123,456,789"; an ID shorter than 12 characters is shown as it is.
	/// </summary>
	string MakeUserIdString()
	{
		string userId = BonusManager.Instance.GetUserId();
		Debug.LogWarning(">>>>>>>>>"+userId);
		if (userId.Length < 12)
		{
			return userId;
		}
		return userId.Substring(3, 3)+","+userId.Substring(6, 3)+","+userId.Substring(9,3);
	}

	
	/// <summary>
	/// Puts Update into the overlay phase: frame 0 shows the connecting background and frame 1 the
	/// connecting animation.
	/// </summary>
	public void StartConnecting()
	{
		_currentStatus = (int)Status.IN_START_CONNECTING;
		_currentFrameForConnecting = 0;
	}
	
	
	/// <summary>
	/// Called by ShowResult at the end of every result, so the overlay teardown always follows a
	/// response or a timeout.
	/// </summary>
	public void EndConnecting()
	{
		_currentStatus = (int)Status.IN_END_CONNECTING;
		_currentFrameForConnecting = 0;
	}

	public void UpdateConnecting()
	{
		
		// Frame 0 and frame 1 each do one thing; later frames only advance the counter until
		// EndConnecting.
		if(_currentFrameForConnecting == 0)
		{
			//通信中画像の背景透過を解除
			GameObject ConnectionBg = GameObject.Find(	"connecting_background");

			Transform myTransform = ConnectionBg.transform;
			Vector3 pos        = myTransform.localPosition;
			pos.y         = 0.0f;
			myTransform.localPosition = pos;

			UI2DSprite connectionBgSprite = ConnectionBg.GetComponent<UI2DSprite>();
			connectionBgSprite.alpha  = 1.0f;
		}
		else if(_currentFrameForConnecting == 1)
		{
			//通信中　アニメーションを動かす
			GameObject connectingAnimation = GameObject.Find(	"ConnectingAnimation");

			Transform myTransform = connectingAnimation.transform;
			Vector3 pos        = myTransform.localPosition;
			pos.y        = 0.0f;
			myTransform.localPosition = pos;
		}
		++ _currentFrameForConnecting;	
	}

	public void UpdateEndConnecting()
	{
		// The connecting animation is hidden at counter 100, and the alert is shown once the
		// counter passes 104, that is, on the 106th frame after EndConnecting.
		if(_currentFrameForConnecting == 100)
		{
			GameObject connectingAnimation = GameObject.Find(	"ConnectingAnimation");

			Transform myTransform = connectingAnimation.transform;
			Vector3 pos        = myTransform.localPosition;
			pos.y        = 2000.0f;
			myTransform.localPosition = pos;
			
		}
		else if(_currentFrameForConnecting < 104)
		{
			GameObject ConnectionBg = GameObject.Find(	"connecting_background");
			UI2DSprite connectionBgSprite  = ConnectionBg.GetComponent<UI2DSprite>();
		}
		else if(_currentFrameForConnecting == 104)
		{
			
		}else if(_currentFrameForConnecting > 104){
			
			// Going idle before ShowAlert keeps this branch from running again on the next frame.
			_currentStatus = (int) Status.IN_NONE;
			ShowAlert();
		}
		++ _currentFrameForConnecting;	
	}
	

	
	/// <summary>
	/// Returns 0 for fewer than 10 fields, which PostId treats as a bad code. Otherwise it sums the
	/// parsable counts in the first 10 fields and skips text that is not a number or is out of int
	/// range: "0,2,x,1,0,0,0,0,0,0" gives 3.
	/// </summary>
	int GetBonusItemCount(string[] countArray)
	{
		if(countArray.Length < 10)
		{
			return 0;
		}
		
		int result = 0;
		
		for(int i = 0; i < 10; i++)
		{
			int count;

			try
			{
				count = int.Parse(countArray[i]);
			}
			catch
			{
				continue;
			}
			
			 result+= count;
		}
		
		return result;
	}
	
	/// <summary>
	/// Name of the first field with a positive count: "0,0,0,2,…" gives _bonusTypeString[3]. A
	/// field that does not parse, or an index past the array's end, is caught and skipped.
	/// </summary>
	string GetBonusType(string[] countArray)
	{
		for(int i = 0; i < 10; i++)
		{
			try
			{
				int count = int.Parse(countArray[i]);
				if(count>0)
				{
					return _bonusTypeString[i];
				}
			}
			catch
			{
				continue;
			}
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Count of the same first positive field that GetBonusType picks, so the message names one
	/// item and its amount.
	/// </summary>
	int GetBonusCount(string[] countArray)
	{
		for(int i = 0; i < 10; i++)
		{
			try
			{
				int count = int.Parse(countArray[i]);
				if(count > 0)
				{
					return count;
				}
			}
			catch
			{
				continue;
			}
		}
		return 0;
	}	

	/// <summary>
	/// Grants every positive field, not only the first one that the message names.
	/// </summary>
	void AddBonusItems(string[] countArray)
	{
		for(int i = 0; i < 10; i++)
		{
			try
			{
				int count = int.Parse(countArray[i]);
				if(count > 0)
				{
					ItemDataRepositories.Instance.AddItems(_bonusTypeString[i],count, false);
				}
			}
			catch
			{
				continue;
			}
		}
	}
	

	/// <summary>
	/// サーバーにユーザーIDを要求
	/// </summary>		
	IEnumerator PostId(string url, WWWForm wwwForm,CONNECT_PARAM param)
	{
		// Works for every request in this class: posts the form, or sends a GET when the form is
		// null. The response's CONNECT_PARAM then chooses how to parse it and whether to chain
		// another PostId.
		WWW www = null;

		// Also shows the overlay for requests chained from inside PostId, which have no button
		// handler to call StartConnecting.
		StartConnecting();

		if (wwwForm != null)
		{
			www =	new WWW(url,wwwForm);
		}
		else
		{
			www =	new WWW(url);
		}
		
		// Waits up to 10 seconds; a request still running after that counts as a failed connection
		// below.
		yield return StartCoroutine(ResponceCheckForTimeOutWWW(www, 10f));
		
		if (!www.isDone)
		{
			ShowResult(_statusError);
			www.Dispose();

		}
		else
		{
			Debug.LogWarning("PostIdPostId");
			if (www.error == null)
			{
				if (www.text != null)
				{
					
					// Special-code replies are plain comma-separated counts, not key=value lines,
					// so they are parsed apart.
					if(param == CONNECT_PARAM.CONNECT_SPECIAL)
					{
						if(www.text.Equals("error")||www.text.Equals("unset password."))
						{
							
							ShowResult(_statusBonusCodeError);
						}
						else
						{
							Debug.LogWarning("CONNECT_PARAM.CONNECT_SPECIAL:"+www.text);
							string [] split =www.text.Split(',');
							
							int itemCount = GetBonusItemCount(split);
							if(itemCount == 0)
							{
								ShowResult(_statusBonusCodeError);
							}
							else
							{
								_bonusTypeArray = split;
								ShowResult(_statusSuccessBonus);
							}
						}
					}
					else
					{
						// The other replies are key=value lines; a reply without friends_status is
						// treated as if it were "NG".
						mGetParam = GetParam(www.text);
						string status = mGetParam["status"] as string;
						string friendStatus = (mGetParam.ContainsKey("friends_status")) ? mGetParam["friends_status"] as string : "NG";
						WWWForm wwwFormMore = new WWWForm();
						if(status.Equals("OK"))
						{
							switch(param)
							{
							// Stores the new ID and token, then chains the present check. This
							// chain ends in CONNECT_GET_PRESENT_INIT, whose success grants the
							// pending present.
							case CONNECT_PARAM.CONNECT_USER_ID:

								BonusManager.Instance.SetUserId(mGetParam["app_uid"] as string);
								Debug.Log("check:userid " + mGetParam["app_uid"].ToString());
							    BonusManager.Instance.SetAccessToken(mGetParam["access_token"] as string);

								//ここでチェックもする
								wwwForm.AddField("proc", "remuneration_check");
								wwwForm.AddField("app_code", APP_CODE);
								wwwForm.AddField("access_token", BonusManager.Instance.GetAccessToken());
								wwwForm.AddField("pw", "<API_PASSWORD>");

								GameObject yourId = GameObject.Find("bonus_dialog_your_id");					
								UILabel youridlabel = yourId.GetComponent<UILabel>();
								youridlabel.text = MakeUserIdString();

								StartCoroutine(PostId(CONNECT_URL,wwwForm,CONNECT_PARAM.CONNECT_CHECK));
								break;
							case CONNECT_PARAM.CONNECT_CHECK:

								// An empty friends_code makes this the claim of the user's own
								// pending present and not a friend claim.
								wwwFormMore.AddField("proc", "update_present");
								wwwFormMore.AddField("app_code", APP_CODE);
								wwwFormMore.AddField("access_token", BonusManager.Instance.GetAccessToken());
								wwwFormMore.AddField("friends_code", string.Empty);
								wwwFormMore.AddField("pw", "<API_PASSWORD>");
								wwwFormMore.AddField("present_code", mGetParam["present_code"] as string);
								wwwFormMore.AddField("item_no", mGetParam["item_no"] as string);
								wwwFormMore.AddField("item_cnt", mGetParam["item_cnt"] as string);
								StartCoroutine(PostId(CONNECT_URL,wwwFormMore,CONNECT_PARAM.CONNECT_GET_PRESENT_INIT));
								break;
							case CONNECT_PARAM.CONNECT_SPECIAL:
								break;
							case CONNECT_PARAM.CONNECT_FRIEND:
								// The friend code is read back from the label and prefixed with
								// APP_CODE, as in FriendBtnCallBack, so update_present gets the
								// same code that was checked.
								if(friendStatus.Equals("OK"))
								{
									GameObject FriendId = GameObject.Find("bonus_dialog_friend_code");					
									UILabel friendidlabel = FriendId.GetComponent<UILabel>();
									string friendId = friendidlabel.text;
									string fId = friendId.Replace(",",string.Empty);
									
									wwwFormMore.AddField("proc", "update_present");
									wwwFormMore.AddField("app_code", APP_CODE);
									wwwFormMore.AddField("access_token", BonusManager.Instance.GetAccessToken());
									wwwFormMore.AddField("friends_code", APP_CODE+fId);
									wwwFormMore.AddField("pw", "<API_PASSWORD>");
									wwwFormMore.AddField("present_code", mGetParam["present_code"] as string);
									wwwFormMore.AddField("item_no", mGetParam["item_no"] as string);
									wwwFormMore.AddField("item_cnt", mGetParam["item_cnt"] as string);
									StartCoroutine(PostId(CONNECT_URL,wwwFormMore,CONNECT_PARAM.CONNECT_GET_PRESENT));
								}
								else
								{
									ShowResult(_statusNotFoundError);
								}
								break;
							case CONNECT_PARAM.CONNECT_GET_PRESENT:
							case CONNECT_PARAM.CONNECT_GET_PRESENT_INIT:

								// Both present replies carry the item and count; only the result
								// code differs, and only the friend case raises the
								// introduced-friend count.
								_presentType = mGetParam["item_no"] as string;
								_presentCount = int.Parse(mGetParam["item_cnt"] as string);
								

								if(param == CONNECT_PARAM.CONNECT_GET_PRESENT_INIT)
								{
									ShowResult(_statusSuccessIntroduce);
								}
								else
								{
									ShowResult(_statusSuccessFriend);
								}
								break;
							default:
								break;
							}
						}
						else if(status.Equals("NG") && friendStatus.Equals("NG"))
						{
							Debug.LogWarning("dddd:" + param);

							// An NG during the user's own present check or claim gives
							// _statusIntroduceError, which has no message, so the dialog just
							// opens; any other NG is reported as a wrong friend ID.
							if(param != CONNECT_PARAM.CONNECT_GET_PRESENT_INIT && param != CONNECT_PARAM.CONNECT_CHECK){
								ShowResult(_statusNotFoundError);
							}else{
								ShowResult(_statusIntroduceError);
							}
						}
						else if(status.Equals("NG") && friendStatus.Equals("OK"))
						{
							ShowResult(_statusAlreadyGetError);
						}
					}
				}
			}
			else
			{
				Debug.LogWarning("PostIdPostId 2");
				// An HTTP error on the present check, for a user that already has an ID, still
				// opens the dialog without an alert; all other request errors show the
				// connection-failure message.
				if(param == CONNECT_PARAM.CONNECT_CHECK)
				{
					string userId = BonusManager.Instance.GetUserId();
					if (userId != null && userId.Length > 0)
					{
						ShowResult(_statusIntroduceError);
					}
					else
					{
						ShowResult(_statusError);
					}
				}
				else
				{
					ShowResult(_statusError);
				}
			}
			www.Dispose();
		}
	}
	
	/// <summary>
	/// On CLOSED it starts the slide-in the first time and moves the connecting background away; on
	/// BEFORE_CLOSING it shows again the dialog object that ShowAlert hid. It always returns true.
	/// </summary>
	bool AlertDialogCallback(AlertDialog.CurrentStatus sts , int buttonIndex) 
	{
		
		if (sts == AlertDialog.CurrentStatus.CLOSED )
		{
			if(!_isDialogShown)
			{
				_currentStatus = (int)Status.IN_START_SHOW_DIALOG;
				_isDialogShown = true;
			}
			GameObject ConnectionBg = GameObject.Find("connecting_background");

			//ConnectionBgが削除されている場合が非常に多いのでnullcheckしておく
			if(ConnectionBg != null)
			{
				Transform myTransform = ConnectionBg.transform;
				Vector3 pos        = myTransform.localPosition;
				pos.y         = 2000.0f;
				myTransform.localPosition = pos;
		
			}
			
		}else if(sts == AlertDialog.CurrentStatus.BEFORE_CLOSING){
			_bonusDlg.SetActive(true);

		}
		
		return true;
	}


	void ShowResult(int status)
	{


		// Cleared first so that a code with no case, such as _statusIntroduceError, leaves no
		// message from an earlier result.
		_alertMessage = string.Empty;
		switch(status)
		{
		case _statusBonusCodeError:
			_alertMessage = "BONUSコードが\n違います";
			break;
		case _statusAlreadyGetError:
			_alertMessage = "既に紹介済みの\nフレンドです";
			break;
		case _statusNotFoundError:
			_alertMessage = "フレンドIDが\n違います";
			break;
		case _statusError:
			_alertMessage = "サーバーとの通信に\n失敗しました";
			break;
		case _statusSuccessBonus:
			// Message and count come from the first positive field, while AddBonusItems below
			// grants every positive field.
			_presentType = GetBonusType(_bonusTypeArray);
			_presentCount = GetBonusCount(_bonusTypeArray);

			_alertMessage = ItemDataBase.ReturnItemName(_presentType, false) + "が "+_presentCount+"個\n増えました" ;
			AddBonusItems(_bonusTypeArray);
			
			break;
			
		case _statusSuccessFriend:
			_alertMessage = "友達紹介ボーナス！！ \n\n" + ItemDataBase.ReturnItemName(_presentType, false)+"が "+_presentCount+"個\n増えました";
			ItemDataRepositories.Instance.AddItems(_presentType, _presentCount, false);
			// Counts toward the limit of 5 that OnTapFriend checks before sending a friend code.
			BonusManager.Instance.AddIntroduceFriendCount();
			break;
			
		case _statusSuccessIntroduce:
			_alertMessage = "友達紹介ボーナス！！ \n\n" + ItemDataBase.ReturnItemName(_presentType, false)+"が "+_presentCount+"個\n増えました";
			ItemDataRepositories.Instance.AddItems(_presentType, _presentCount, false);
			break;
		}

		EndConnecting();	
	}
	
	/// <summary>
	/// Called from UpdateEndConnecting once the overlay countdown ends; it shows the result alert
	/// or starts the slide-in, then moves the connecting background away.
	/// </summary>
	public void ShowAlert()
	{
		Debug.LogWarning("ShowAlertShowAlertShowAlertShowAlert");
		if(_alertMessage.Length > 0)
		{
			
			Debug.LogError("alertMessage.Length > 0");
			SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(AlertDialogCallback , AlertDialog.ButtonType.OK , _alertMessage , 0 );
			// Hides the dialog object while the alert is open; AlertDialogCallback shows it again
			// at BEFORE_CLOSING.
			_bonusDlg = GameObject.Find("BonusDialog(Clone)");
			_bonusDlg.SetActive(false);

		}
		else
		{
			Debug.LogError("alertMessage.Length == 0");

			// With no message, the slide-in starts here without setting _isDialogShown.
			if(!_isDialogShown)
			{
				_currentStatus = (int)Status.IN_START_SHOW_DIALOG;
			}
		}
		
			GameObject ConnectionBg = GameObject.Find("connecting_background");
			
			Transform myTransform = ConnectionBg.transform;
			Vector3 pos        = myTransform.localPosition;
			pos.y         = 2000.0f;
			myTransform.localPosition = pos;
	}

	/// <summary>
	/// Responces the check for time out WWW.
	/// </summary>
	/// <returns>The check for time out WWW.</returns>
	/// <param name="www">Www.</param>
	/// <param name="timeout">Timeout.</param>
	private IEnumerator ResponceCheckForTimeOutWWW(WWW www, float timeout)
	{
		// Uses Time.time, so the 10-second limit counts scaled game time.
		float requestTime = Time.time;
		
		while (!www.isDone)
		{
	        if (Time.time - requestTime < timeout)
				yield return null;
			else 
			{
				break;
			}
		}
		yield return null;
	}

	private Hashtable GetParam(string text)	{
		
		// Spaces and carriage returns are removed, then the text is split on both newlines and
		// '=', so keys and values alternate: "status=OK\napp_uid=X" gives status→OK and app_uid→X.
		// A '=' inside a value shifts the pairing, and a repeated key makes Hashtable.Add throw.
		string replacedText = text.Replace(" ", string.Empty).Replace("\r", string.Empty);
		string[] split = replacedText.Split('\r', '\n','=');

		List<string> keyList = new List<string>();
		Hashtable keyValuePairs = new Hashtable();

		for(int i = 0; i < split.Length; i++)
		{
			// Even positions are keys and odd ones are values; a key with no value after it, like
			// an empty entry from a trailing newline, is left out of the table.
			if(i % 2 == 0)
			{
				keyList.Add(split[i]);
			}
			else
			{
				keyValuePairs.Add(split[i - 1], split[i]);
			}
		}
		return keyValuePairs;
	}

	void SpecialBtnCallBack()
	{
		GameObject yourIdCode = GameObject.Find("bonus_dialog_bonus_code");					
		UILabel yourIdCodelabel = yourIdCode.GetComponent<UILabel>();
		// Sends the user ID and the typed code as query parameters with no form, so PostId makes a
		// GET and handles the reply as CONNECT_SPECIAL.
		StartCoroutine(PostId("http://app.bonus-server.example/api/index.php" +
		                      "?" +
		                      "mode=SpecialPresent&" +
		                      "user_id=" + BonusManager.Instance.GetUserId() +
		                      "&" +
		                      "password=" + yourIdCodelabel.text, null,
		                     CONNECT_PARAM.CONNECT_SPECIAL));
	}
	
	void FriendBtnCallBack()
	{

		
		GameObject FriendId = GameObject.Find("bonus_dialog_friend_code");					
		UILabel friendidlabel = FriendId.GetComponent<UILabel>();
		string friendId = friendidlabel.text;
		// Removes the commas that MakeUserIdString puts in, so a typed "123,456,789" is sent as
		// APP_CODE + "123456789".
		string fId = friendId.Replace(",",string.Empty);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("proc", "inp_check_present_friends");
		wwwForm.AddField("app_code", APP_CODE);
		wwwForm.AddField("access_token", BonusManager.Instance.GetAccessToken());
		wwwForm.AddField("friends_code", APP_CODE+fId);
		wwwForm.AddField("pw", "<API_PASSWORD>");
		StartCoroutine(PostId(CONNECT_URL,wwwForm,CONNECT_PARAM.CONNECT_FRIEND));
	}

	public void OnTapCopy()
	{

		if (_currentStatus == (int)Status.IN_END_SHOW_DIALOG) {return;}
		// Copies the same nine characters that MakeUserIdString shows, without commas, so the
		// copied text can be typed back in as a friend code.
		if (BonusManager.Instance.GetUserId().Length < 12)
		{
			PluginManager.Instance.ClipboradCopy(BonusManager.Instance.GetUserId());
		}
		else
		{
			PluginManager.Instance.ClipboradCopy(BonusManager.Instance.GetUserId().Substring(3, 9));
		}
	}

	public void OnTouchDownCopy()
	{
		if (_currentStatus == (int)Status.IN_END_SHOW_DIALOG) {return;}
		// Pressing grows the button to 1.2; OnTouchUpCopy sets it back to 1.0.
		UI2DSprite buttonSprite  = _copyButton.GetComponent<UI2DSprite>();
		buttonSprite.transform.localScale = new Vector3(1.2f,1.2f,1.2f);	
	}

	public void OnTouchUpCopy()
	{
		if (_currentStatus == (int)Status.IN_END_SHOW_DIALOG) {return;}
		UI2DSprite buttonSprite  = _copyButton.GetComponent<UI2DSprite>();
		buttonSprite.transform.localScale = new Vector3(1.0f,1.0f,1.0f);	
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE((int)CommonSE.Kind.BACK);
	}
	
	public void OnTapBonus()
	{
		if (_currentStatus == (int)Status.IN_END_SHOW_DIALOG) {return;}
		// PostId calls StartConnecting again, which only resets the overlay counter a second time.
		StartConnecting();
		SpecialBtnCallBack();
	}

	public void OnTouchDownBonus()
	{
		if (_currentStatus == (int)Status.IN_END_SHOW_DIALOG) {return;}
		UI2DSprite buttonSprite  = _sendBonusButton.GetComponent<UI2DSprite>();
		buttonSprite.transform.localScale = new Vector3(1.2f,1.2f,1.2f);	
	}

	public void OnTouchUpBonus()
	{
		if (_currentStatus == (int)Status.IN_END_SHOW_DIALOG) {return;}
		UI2DSprite buttonSprite  = _sendBonusButton.GetComponent<UI2DSprite>();
		buttonSprite.transform.localScale = new Vector3(1.0f,1.0f,1.0f);	
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE((int)CommonSE.Kind.BACK);
	}
	
	public void OnTapFriend()
	{
		if (_currentStatus == (int)Status.IN_END_SHOW_DIALOG) {return;}
		// The count is raised in ShowResult after each friend grant, so the fifth success blocks
		// any further friend codes.
		if (BonusManager.Instance.GetIntroduceFriendCount() >= 5)
		{
			string result = "これ以上友達を紹介\nできません。";
			// The alert has no callback, so closing it changes no state here.
			SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(null , AlertDialog.ButtonType.OK , result , 0 );
		}
		else
		{
			StartConnecting();
			FriendBtnCallBack();
		}
	}

	public void OnTouchDownFriend()
	{
		if (_currentStatus == (int)Status.IN_END_SHOW_DIALOG) {return;}
		UI2DSprite buttonSprite  = _sendFriendIdButton.GetComponent<UI2DSprite>();
		buttonSprite.transform.localScale = new Vector3(1.2f,1.2f,1.2f);	
	}
	
	public void OnTouchUpFriend()
	{
		if (_currentStatus == (int)Status.IN_END_SHOW_DIALOG) {return;}
		UI2DSprite buttonSprite  = _sendFriendIdButton.GetComponent<UI2DSprite>();
		buttonSprite.transform.localScale = new Vector3(1.0f,1.0f,1.0f);	
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE((int)CommonSE.Kind.BACK);
	}

	public void OnTouchDownClose()
	{
		if (_currentStatus == (int)Status.IN_END_SHOW_DIALOG) {return;}
		GameObject closeButton = GameObject.Find("bonus_dialog_close");
		closeButton.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Over");
	}

	public void OnTouchUpClose()
	{
		if (_currentStatus == (int)Status.IN_END_SHOW_DIALOG) {return;}
		GameObject closeButton = GameObject.Find("bonus_dialog_close");
		closeButton.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Out");
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE((int)CommonSE.Kind.BACK);

	}

	public void OnTapClose()
	{
		if (_currentStatus == (int)Status.IN_END_SHOW_DIALOG) {return;}
		GameObject closeButton = GameObject.Find("bonus_dialog_close");
		closeButton.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Click");
		// Restarting _currentFrame at 0 starts the close steps in Update; the IN_END_SHOW_DIALOG
		// state also blocks every button handler, this one included, from running again.
		_currentFrame = 0;
		_currentStatus = (int)Status.IN_END_SHOW_DIALOG;
		Debug.LogWarning("OnTapCloseButton  OnTapCloseButton");
	}
	
}
