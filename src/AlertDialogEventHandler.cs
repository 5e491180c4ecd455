/*
 * Drives a pop-up alert dialog built from named scene objects, which are found with
 * GameObject.Find on each call, so they must be active under those names. SetDialogHeight and the
 * offset setters shift the layout, SetButtonType picks which buttons show and take hits, and the
 * touch handlers enlarge a pressed button and play a sound. A tap locks further taps through
 * _isTapped and reports to the AlertDialog in _callbackObject until EnableTap unlocks them.
 * _currentScale is a shared alpha: the open effects reset it to 0 so Update fades in, and
 * StartCloseEffect sets it to 1 so Update fades out and then calls OnNotifyCloseEffectIsFin.
 */
using UnityEngine;

/// AlertDialog Event 定義用のスクリプト
public class AlertDialogEventHandler : MonoBehaviour
{

	/// イベント通知先のAlertDialog
	public	AlertDialog	_callbackObject;

	/// タップされたかフラグ
	private	bool		_isTapped		= false;

	/// 閉じる直前フラグ
	private	bool		_startCloseEffect	= false;

	/// スケール値
	private	float		_currentScale		= 0f;

	/// 元背景サイズ
	private	int			_orgSize		= 600;

	/// <summary>
	/// 画像(背景、ボタン等)の座標を変更する
	/// </summary>
	/// <param name="dialogHeight">Dialog height.</param>
	public void SetDialogHeight (int dialogHeight){
		// 追加サイズ
		int plusSize = (dialogHeight - _orgSize) / 2;

		// マイナスのサイズ
		int minusSize = dialogHeight - plusSize -  _orgSize;

		// 「はい」の座標修正
		GameObject target = GameObject.Find ("YesButton");
		// The height change is split between top and bottom so that plusSize + minusSize equals
		// dialogHeight - 600. For 800, plusSize = 100 and minusSize = 100. For 801, integer
		// division gives plusSize = 100 and minusSize = 101, so the bottom takes the odd pixel.
		// For 500 both are -50, and the bottom items move up instead of down.
		UI2DSprite targetSprite = target.GetComponent<UI2DSprite>();
		Vector3 pos = targetSprite.transform.localPosition;
		// Subtracting moves the Yes button down by minusSize, the same amount the footer moves.
		// Every shift here is relative to the current position, so calling SetDialogHeight twice
		// applies the shift twice.
		pos.y -= minusSize;
		targetSprite.transform.localPosition = pos;

		// 「いいえ」の座標修正
		target = GameObject.Find ("NoButton");
		targetSprite = target.GetComponent<UI2DSprite>();
		pos = targetSprite.transform.localPosition;
		pos.y -= minusSize;
		targetSprite.transform.localPosition = pos;

		// 「閉じる」の座標修正
		target = GameObject.Find("closeButton");
		targetSprite = target.GetComponent<UI2DSprite>();
		pos = targetSprite.transform.localPosition;
		// The close button rises by plusSize, matching the header shift below, so the two keep
		// their relative placement.
		pos.y += plusSize;
		targetSprite.transform.localPosition = pos;

		// ダイアログ本文
		target = GameObject.Find("AlertLabel");
		UILabel label = target.GetComponent<UILabel>();
		// The body label grows by the whole difference, plusSize + minusSize, filling the gap
		// opened between header and footer. Like the positions, this adds to the current height.
		label.height += dialogHeight - _orgSize;

		// 「OK」の座標修正
		target = GameObject.Find("OkButton");
		// OK moves with Yes and No by minusSize, so whichever bottom button set is shown lands in
		// the same place.
		targetSprite = target.GetComponent<UI2DSprite>();
		pos = targetSprite.transform.localPosition;
		pos.y -= minusSize;
		targetSprite.transform.localPosition = pos;
		
		// 「受取」の座標修正
		target = GameObject.Find ("AlertReceiveButton");
		// The receive button is moved through its own transform, with no UI2DSprite lookup, so it
		// needs no sprite component.
		pos = target.transform.localPosition;
		pos.y -= minusSize;
		target.transform.localPosition = pos;

		// 画像(背景)サイズ変更
		target = GameObject.Find("bg_center");
		targetSprite = target.GetComponent<UI2DSprite>();
		// Unlike the other steps, this sets an absolute height of dialogHeight - 200. The centre
		// strip is 400 for the base 600 and 600 for 800, and repeated calls do not build on each
		// other here.
		targetSprite.height = dialogHeight-200;

		// 画像(背景上部)の座標修正
		target = GameObject.Find("bg_header");
		targetSprite = target.GetComponent<UI2DSprite>();
		pos = targetSprite.transform.localPosition;
		// The header rises by plusSize as the centre strip grows upward.
		pos.y += plusSize;
		targetSprite.transform.localPosition = pos;

		// 画像(背景下部)の座標修正
		target = GameObject.Find("bg_footer");
		targetSprite = target.GetComponent<UI2DSprite>();
		pos = targetSprite.transform.localPosition;
		// The footer moves down with the buttons, by minusSize, so header and footer part by the
		// whole difference, as the center strip grows.
		pos.y -= minusSize;
		targetSprite.transform.localPosition = pos;

	}

	/// <summary>「はい」をTouchDown
	/// </summary>
	public void OnTouchDownYes (){
		// すでにボタン押されている
		if( _isTapped==true )
			return;

		// YesButtonのデフォルトスケールは1.0f
		GameObject yesButton = GameObject.Find("YesButton");
		// The pressed look is a 1.2 scale, and the matching touch-up handler restores 1.0. The
		// UI2DSprite's transform is the same transform as its GameObject's.
		UI2DSprite yesButtonSprite = yesButton.GetComponent<UI2DSprite>();
		yesButtonSprite.transform.localScale = new Vector3(1.2f,1.2f,1.2f);
		// Plays the shared push sound through the CommonSE singleton. The touch-up handlers play
		// SE_BTNRELEASE instead.
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
	}

	/// <summary>「はい」をTouchUp
	/// </summary>
	public void OnTouchUpYes (){
		// YesButtonのデフォルトスケールは1.0f
		GameObject yesButton = GameObject.Find("YesButton");
		// Touch-up is not gated by _isTapped. A button pressed before a tap locked the dialog
		// still returns to normal size and still plays the release sound.
		UI2DSprite yesButtonSprite = yesButton.GetComponent<UI2DSprite>();
		yesButtonSprite.transform.localScale = new Vector3(1f,1f,1f);
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNRELEASE);
	}

	/// 「はい」をタップした
	public void	onTapYes()
	{
		// すでにボタン押されている
		if( _isTapped==true )
			return;
		
		// タップフラグON
		_isTapped = true;

		// イベント通知
		if( _callbackObject!=null ){
			// Yes is the only button that reports 1. No, Close and OK all report 0, so the
			// receiver cannot tell those three apart from this value. The lock was set above even
			// when there is no receiver, so later taps stay ignored until EnableTap.
			_callbackObject.OnNotifyAlertDialogClose(1);
		}
	}

	/// <summary>「いいえ」をTouchDown
	/// </summary>
	public void onTouchDownNo (){
		// すでにボタン押されている
		if( _isTapped==true )
			return;
		
		// NoButtonのデフォルトスケールは1.0f
		GameObject noButton = GameObject.Find("NoButton");
		// Same press treatment as Yes, applied to NoButton.
		UI2DSprite noButtonSprite = noButton.GetComponent<UI2DSprite>();
		noButtonSprite.transform.localScale = new Vector3(1.2f,1.2f,1.2f);
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
	}

	/// <summary>「いいえ」をTouchUp
	/// </summary>
	public void onTouchUpNo (){
		// NoButtonのデフォルトスケールは1.0f
		GameObject noButton = GameObject.Find("NoButton");
		UI2DSprite noButtonSprite = noButton.GetComponent<UI2DSprite>();
		noButtonSprite.transform.localScale = new Vector3(1f,1f,1f);
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNRELEASE);
	}

	/// 「いいえ」をタップした
	public void	onTapNo()
	{
		// すでにボタン押されている
		if( _isTapped==true )
			return;
		
		// タップフラグON
		_isTapped = true;

		// イベント通知
		if( _callbackObject!=null ){
			// Reports 0, the same value as Close and OK.
			_callbackObject.OnNotifyAlertDialogClose(0);
		}
	}

	/// <summary>「閉じる」をTouchDown
	/// </summary>
	public void onTouchDownClose (){
		// すでにボタン押されている
		if( _isTapped==true )
			return;
		
		// closeButtonのデフォルトスケールは1.0f
		GameObject closeButton = GameObject.Find("closeButton");
		// SetButtonType leaves closeButton untouched, so this press handling does not depend on
		// the chosen button type.
		UI2DSprite closeButtonSprite = closeButton.GetComponent<UI2DSprite>();
		closeButtonSprite.transform.localScale = new Vector3(1.2f,1.2f,1.2f);
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
	}
	
	/// <summary>「閉じる」をTouchUp
	/// </summary>
	public void onTouchUpClose (){
		// closeButtonのデフォルトスケールは1.0f
		GameObject closeButton = GameObject.Find("closeButton");
		UI2DSprite closeButtonSprite = closeButton.GetComponent<UI2DSprite>();
		closeButtonSprite.transform.localScale = new Vector3(1f,1f,1f);
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNRELEASE);
	}
	
	/// 「閉じる」をタップした
	public void	onTapClose()
	{
		// すでにボタン押されている
		if( _isTapped==true )
			return;
		
		// タップフラグON
		_isTapped = true;

		// イベント通知
		if( _callbackObject!=null ){
			// Close reports 0, the same result as No.
			_callbackObject.OnNotifyAlertDialogClose(0);
		}
	}

	/// <summary>「OK」をTouchDown
	/// </summary>
	public void onTouchDownOk (){
		// The OK press is refused once any tap has been accepted, like the other touch-down
		// handlers.
		if( _isTapped==true )
			return;
		
		// OKButtonのデフォルトスケールは1.0f
		GameObject okButton = GameObject.Find("OkButton");
		UI2DSprite okButtonSprite = okButton.GetComponent<UI2DSprite>();
		okButtonSprite.transform.localScale = new Vector3(1.2f,1.2f,1.2f);
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
	}
	
	/// <summary>「OK」をTouchUp
	/// </summary>
	public void onTouchUpOk (){
		// OKButtonのデフォルトスケールは1.0f
		GameObject okButton = GameObject.Find("OkButton");
		UI2DSprite okButtonSprite = okButton.GetComponent<UI2DSprite>();
		okButtonSprite.transform.localScale = new Vector3(1f,1f,1f);
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNRELEASE);
	}
	
	/// 「OK」をタップした
	public void	onTapOk()
	{
		// すでにボタン押されている
		if( _isTapped==true )
			return;
		
		// タップフラグON
		_isTapped = true;
		
		// イベント通知
		if( _callbackObject!=null ){
			// OK reports 0, the same value as No and Close.
			_callbackObject.OnNotifyAlertDialogClose(0);
		}
	}
	
	/// アラートをタップされていない状態にする
	public void	EnableTap()
	{
		// This is the only way in this class to clear the tap lock. Without it, after one accepted
		// tap every later touch-down and tap handler returns at once.
		_isTapped = false;
	}

	/// ボタンのタイプ変更
	public void SetButtonType(int type)
	{
		// はい・いいえ
		if( type == 0 ){
			// 「OK」ボタンを非表示
			GameObject okButton = GameObject.Find("OkButton");
			// Each branch sets the enabled state of all eight buttons, so the result does not
			// depend on which type was set before. A type other than 0 to 4 changes nothing and
			// leaves the previous set in place. Sprite buttons are hidden by turning off only
			// their UI2DSprite.
			UI2DSprite okButtonSprite = okButton.GetComponent<UI2DSprite>();
			okButtonSprite.enabled = false;
			
			// 「はい」ボタンを表示
			GameObject yesButton = GameObject.Find("YesButton");
			UI2DSprite yesButtonSprite = yesButton.GetComponent<UI2DSprite>();
			yesButtonSprite.enabled = true;
			
			// 「いいえ」ボタンを表示
			GameObject noButton = GameObject.Find("NoButton");
			UI2DSprite noButtonSprite = noButton.GetComponent<UI2DSprite>();
			noButtonSprite.enabled = true;

			// 受取ボタン非表示
			GameObject goAlertReceiveButton = GameObject.Find("AlertReceiveButton");
			// For mesh-drawn buttons, the MeshRenderer and the BoxCollider2D are switched
			// together, so the button's visibility and its collider stay in step.
			goAlertReceiveButton.GetComponent<MeshRenderer>().enabled = false;
			goAlertReceiveButton.GetComponent<BoxCollider2D>().enabled = false;

			//スキップボタン非表示
			GameObject goSkipButton = GameObject.Find("SkipButton");
			goSkipButton.GetComponent<MeshRenderer>().enabled = false;
			goSkipButton.GetComponent<BoxCollider2D>().enabled = false;

			//リトライボタン非表示
			GameObject goRetryButton = GameObject.Find("RetryButton");
			goRetryButton.GetComponent<MeshRenderer>().enabled = false;
			goRetryButton.GetComponent<BoxCollider2D>().enabled = false;

			//あきらめるボタン非表示
			GameObject goAlertGiveUpButton = GameObject.Find("AlertGiveUpButton");
			goAlertGiveUpButton.GetComponent<MeshRenderer>().enabled = false;
			goAlertGiveUpButton.GetComponent<BoxCollider2D>().enabled = false;

			//続けるボタン非表示
			GameObject goNeverGiveUpButton = GameObject.Find("NeverGiveUpButton");
			goNeverGiveUpButton.GetComponent<MeshRenderer>().enabled = false;
			goNeverGiveUpButton.GetComponent<BoxCollider2D>().enabled = false;
		}
		// OK
		else if( type == 1 ){
			// 「OK」ボタンを表示
			GameObject okButton = GameObject.Find("OkButton");
			// Type 1 shows only OK among the eight buttons.
			UI2DSprite okButtonSprite = okButton.GetComponent<UI2DSprite>();
			okButtonSprite.enabled = true;
			
			// 「はい」ボタンを非表示
			GameObject yesButton = GameObject.Find("YesButton");
			UI2DSprite yesButtonSprite = yesButton.GetComponent<UI2DSprite>();
			yesButtonSprite.enabled = false;
			
			// 「いいえ」ボタンを非表示
			GameObject noButton = GameObject.Find("NoButton");
			UI2DSprite noButtonSprite = noButton.GetComponent<UI2DSprite>();
			noButtonSprite.enabled = false;

			// 受取ボタン非表示
			GameObject goAlertReceiveButton = GameObject.Find("AlertReceiveButton");
			goAlertReceiveButton.GetComponent<MeshRenderer>().enabled = false;
			goAlertReceiveButton.GetComponent<BoxCollider2D>().enabled = false;

			//スキップボタン非表示
			GameObject goSkipButton = GameObject.Find("SkipButton");
			goSkipButton.GetComponent<MeshRenderer>().enabled = false;
			goSkipButton.GetComponent<BoxCollider2D>().enabled = false;

			//リトライボタン非表示
			GameObject goRetryButton = GameObject.Find("RetryButton");
			goRetryButton.GetComponent<MeshRenderer>().enabled = false;
			goRetryButton.GetComponent<BoxCollider2D>().enabled = false;

			//あきらめるボタン非表示
			GameObject goAlertGiveUpButton = GameObject.Find("AlertGiveUpButton");
			goAlertGiveUpButton.GetComponent<MeshRenderer>().enabled = false;
			goAlertGiveUpButton.GetComponent<BoxCollider2D>().enabled = false;

			//続けるボタン非表示
			GameObject goNeverGiveUpButton = GameObject.Find("NeverGiveUpButton");
			goNeverGiveUpButton.GetComponent<MeshRenderer>().enabled = false;
			goNeverGiveUpButton.GetComponent<BoxCollider2D>().enabled = false;
		}
		// AlertReceive
		else if( type == 2 ){
			// 「OK」ボタンを非表示
			GameObject okButton = GameObject.Find("OkButton");
			// Type 2 shows only the receive button.
			UI2DSprite okButtonSprite = okButton.GetComponent<UI2DSprite>();
			okButtonSprite.enabled = false;
			
			// 「はい」ボタンを非表示
			GameObject yesButton = GameObject.Find("YesButton");
			UI2DSprite yesButtonSprite = yesButton.GetComponent<UI2DSprite>();
			yesButtonSprite.enabled = false;
			
			// 「いいえ」ボタンを非表示
			GameObject noButton = GameObject.Find("NoButton");
			UI2DSprite noButtonSprite = noButton.GetComponent<UI2DSprite>();
			noButtonSprite.enabled = false;

			// 受取ボタン表示
			GameObject goAlertReceiveButton = GameObject.Find("AlertReceiveButton");
			goAlertReceiveButton.GetComponent<MeshRenderer>().enabled = true;
			goAlertReceiveButton.GetComponent<BoxCollider2D>().enabled = true;

			//スキップボタン非表示
			GameObject goSkipButton = GameObject.Find("SkipButton");
			goSkipButton.GetComponent<MeshRenderer>().enabled = false;
			goSkipButton.GetComponent<BoxCollider2D>().enabled = false;

			//リトライボタン非表示
			GameObject goRetryButton = GameObject.Find("RetryButton");
			goRetryButton.GetComponent<MeshRenderer>().enabled = false;
			goRetryButton.GetComponent<BoxCollider2D>().enabled = false;

			//あきらめるボタン非表示
			GameObject goAlertGiveUpButton = GameObject.Find("AlertGiveUpButton");
			goAlertGiveUpButton.GetComponent<MeshRenderer>().enabled = false;
			goAlertGiveUpButton.GetComponent<BoxCollider2D>().enabled = false;

			//続けるボタン非表示
			GameObject goNeverGiveUpButton = GameObject.Find("NeverGiveUpButton");
			goNeverGiveUpButton.GetComponent<MeshRenderer>().enabled = false;
			goNeverGiveUpButton.GetComponent<BoxCollider2D>().enabled = false;
		}
		// RetryButton
		else if( type == 3 )
		{
			// 「OK」ボタンを非表示
			GameObject okButton = GameObject.Find("OkButton");
			// Type 3 shows Skip and Retry as a pair.
			UI2DSprite okButtonSprite = okButton.GetComponent<UI2DSprite>();
			okButtonSprite.enabled = false;
			
			// 「はい」ボタンを非表示
			GameObject yesButton = GameObject.Find("YesButton");
			UI2DSprite yesButtonSprite = yesButton.GetComponent<UI2DSprite>();
			yesButtonSprite.enabled = false;
			
			// 「いいえ」ボタンを非表示
			GameObject noButton = GameObject.Find("NoButton");
			UI2DSprite noButtonSprite = noButton.GetComponent<UI2DSprite>();
			noButtonSprite.enabled = false;

			// 受取ボタン非表示
			GameObject goAlertReceiveButton = GameObject.Find("AlertReceiveButton");
			goAlertReceiveButton.GetComponent<MeshRenderer>().enabled = false;
			goAlertReceiveButton.GetComponent<BoxCollider2D>().enabled = false;

			//スキップボタン表示
			GameObject goSkipButton = GameObject.Find("SkipButton");
			goSkipButton.GetComponent<MeshRenderer>().enabled = true;
			goSkipButton.GetComponent<BoxCollider2D>().enabled = true;

			//リトライボタン表示
			GameObject goRetryButton = GameObject.Find("RetryButton");
			goRetryButton.GetComponent<MeshRenderer>().enabled = true;
			goRetryButton.GetComponent<BoxCollider2D>().enabled = true;

			//あきらめるボタン非表示
			GameObject goAlertGiveUpButton = GameObject.Find("AlertGiveUpButton");
			goAlertGiveUpButton.GetComponent<MeshRenderer>().enabled = false;
			goAlertGiveUpButton.GetComponent<BoxCollider2D>().enabled = false;

			//続けるボタン非表示
			GameObject goNeverGiveUpButton = GameObject.Find("NeverGiveUpButton");
			goNeverGiveUpButton.GetComponent<MeshRenderer>().enabled = false;
			goNeverGiveUpButton.GetComponent<BoxCollider2D>().enabled = false;
		}
		// AlertGiveUpButton
		else if( type == 4 )
		{
			// 「OK」ボタンを非表示
			GameObject okButton = GameObject.Find("OkButton");
			// Type 4 shows the give-up and never-give-up pair.
			UI2DSprite okButtonSprite = okButton.GetComponent<UI2DSprite>();
			okButtonSprite.enabled = false;
			
			// 「はい」ボタンを非表示
			GameObject yesButton = GameObject.Find("YesButton");
			UI2DSprite yesButtonSprite = yesButton.GetComponent<UI2DSprite>();
			yesButtonSprite.enabled = false;
			
			// 「いいえ」ボタンを非表示
			GameObject noButton = GameObject.Find("NoButton");
			UI2DSprite noButtonSprite = noButton.GetComponent<UI2DSprite>();
			noButtonSprite.enabled = false;

			// 受取ボタン非表示
			GameObject goAlertReceiveButton = GameObject.Find("AlertReceiveButton");
			goAlertReceiveButton.GetComponent<MeshRenderer>().enabled = false;
			goAlertReceiveButton.GetComponent<BoxCollider2D>().enabled = false;

			//スキップボタン非表示
			GameObject goSkipButton = GameObject.Find("SkipButton");
			goSkipButton.GetComponent<MeshRenderer>().enabled = false;
			goSkipButton.GetComponent<BoxCollider2D>().enabled = false;

			//リトライボタン非表示
			GameObject goRetryButton = GameObject.Find("RetryButton");
			goRetryButton.GetComponent<MeshRenderer>().enabled = false;
			goRetryButton.GetComponent<BoxCollider2D>().enabled = false;

			//あきらめるボタン表示
			GameObject goAlertGiveUpButton = GameObject.Find("AlertGiveUpButton");
			goAlertGiveUpButton.GetComponent<MeshRenderer>().enabled = true;
			goAlertGiveUpButton.GetComponent<BoxCollider2D>().enabled = true;

			//続けるボタン表示
			GameObject goNeverGiveUpButton = GameObject.Find("NeverGiveUpButton");
			goNeverGiveUpButton.GetComponent<MeshRenderer>().enabled = true;
			goNeverGiveUpButton.GetComponent<BoxCollider2D>().enabled = true;
		}
	}

	/// ラベルに指定のテキストをセット
	public void SetLabelText(string label, string label_Title="")
	{
		// ダイアログ本文
		GameObject target = GameObject.Find("AlertLabel");
		// The body label must exist, since it has no null check here, unlike the title.
		UILabel targetLabel = target.GetComponent<UILabel>();
		targetLabel.text = label;
		
		// ダイアログタイトル
		GameObject target_title = GameObject.Find("AlertLabel_Title");
		// The title label is optional, and the step is skipped when no AlertLabel_Title object is
		// found. With the default argument, an existing title is set to the empty string.
		if(target_title != null){
			UILabel targetLabel_title = target_title.GetComponent<UILabel>();
			targetLabel_title.text = label_Title;
		}
	}

	/// コイン画像分ラベルをずらす
	public void SetCoinOffset(int offset)
	{
		// コイン画像のオフセット分ずらす
		GameObject target = GameObject.Find("coinMark");
		UI2DSprite targetSprite = target.GetComponent<UI2DSprite>();
		Vector3 pos = targetSprite.transform.localPosition;
		// Adds to the coin mark's x, so offsets build up over calls: after 30 and then -10, the
		// mark ends 20 to the right of where it started.
		pos.x += offset;
		targetSprite.transform.localPosition = pos;
	}

	/// ラベルをずらす
	public void SetLabelOffset(int offset)
	{
		// ラベルをオフセット分ずらす
		GameObject target = GameObject.Find("AlertLabel");
		UILabel targetLabel = target.GetComponent<UILabel>();
		Vector3 pos = targetLabel.transform.localPosition;
		// The same additive x shift, applied to the body label independently of the coin mark.
		pos.x += offset;
		targetLabel.transform.localPosition = pos;
	}

	/// 開くエフェクト開始
	public void StartOpenEffect()
	{
		// Alpha 0 hides the parts now and restarts Update's fade-in, which runs while
		// _currentScale is below 1 and no close is flagged. This does not clear _startCloseEffect,
		// so once a close has started, Update stays in the fade-out.
		_currentScale = 0f;
		Color col;

		col = new Color(1.0f, 1.0f, 1.0f, _currentScale);

		GameObject target = GameObject.Find("bg");
		UI2DSprite targetSprite;
		// A dialog has either a single "bg" background or the three-part bg_center, bg_header and
		// bg_footer layout. bg_center may be missing, but header and footer are used without a
		// null check.
		if(target != null){
			targetSprite = target.GetComponent<UI2DSprite>();
			targetSprite.color = col;
		}
		else {
			target = GameObject.Find("bg_center");
			if(target != null){
				targetSprite = target.GetComponent<UI2DSprite>();
				targetSprite.color = col;
			}
			
			target = GameObject.Find("bg_footer");
			targetSprite = target.GetComponent<UI2DSprite>();
			targetSprite.color = col;
			
			target = GameObject.Find("bg_header");
			targetSprite = target.GetComponent<UI2DSprite>();
			targetSprite.color = col;
		}
		
		// The halftone and every part below must exist, because each is dereferenced without a
		// null check.
		target = GameObject.Find("alert_halftone");
		targetSprite = target.GetComponent<UI2DSprite>();
		targetSprite.color = col;

		target = GameObject.Find("OkButton");
		targetSprite = target.GetComponent<UI2DSprite>();
		targetSprite.color = col;

		target = GameObject.Find("YesButton");
		targetSprite = target.GetComponent<UI2DSprite>();
		targetSprite.color = col;

		target = GameObject.Find("NoButton");
		targetSprite = target.GetComponent<UI2DSprite>();
		targetSprite.color = col;

		target = GameObject.Find("closeButton");
		targetSprite = target.GetComponent<UI2DSprite>();
		targetSprite.color = col;

		target = GameObject.Find("coinMark");
		targetSprite = target.GetComponent<UI2DSprite>();
		targetSprite.color = col;

		// The label takes the same transparent white, so its text colour becomes white here.
		target = GameObject.Find("AlertLabel");
		UILabel targetLabel = target.GetComponent<UILabel>();
		targetLabel.color = col;

		// 受取ボタン初期化
		target = GameObject.Find ("AlertReceiveButton");
		// The receive button's alpha is set here through its material colour, while Update later
		// drives it through MovieClipBehaviour.
		MeshRenderer targetMesh = target.GetComponent<MeshRenderer>();
		targetMesh.material.color = col;
	}

	/// <summary>
	/// Tutorial variant of the open effect. It sets the "bg" height to heightscale and the body
	/// label height to labelheight as absolute sizes, then makes the header, footer, halftone and
	/// label transparent. Here "bg" must exist. Buttons are not reset, so on Update's first frame
	/// they jump to its first alpha.
	/// </summary>
	public void StartTutorialOpenEffect(int heightscale, int labelheight)
	{
		_currentScale = 0f;
		Color col;
		
		col = new Color(1.0f, 1.0f, 1.0f, _currentScale);
		
		GameObject target = GameObject.Find("bg");
		UI2DSprite targetSprite = target.GetComponent<UI2DSprite>();
		targetSprite.height = heightscale;
		
		target = GameObject.Find("bg_footer");
		targetSprite = target.GetComponent<UI2DSprite>();
		targetSprite.color = col;
		
		target = GameObject.Find("bg_header");
		targetSprite = target.GetComponent<UI2DSprite>();
		targetSprite.color = col;
		
		target = GameObject.Find("alert_halftone");
		targetSprite = target.GetComponent<UI2DSprite>();
		targetSprite.color = col;

		target = GameObject.Find("AlertLabel");
		UILabel targetLabel = target.GetComponent<UILabel>();
		targetLabel.height = labelheight;
		targetLabel.color = col;

	}

	/// 閉じるエフェクト開始
	public void StartCloseEffect()
	{
		// Starts the fade-out from fully opaque, whatever alpha the fade-in had reached.
		_currentScale = 1f;
		// Nothing in this class clears this flag, so Update stays in the fade-out branch for the
		// life of this component.
		_startCloseEffect = true;
	}
	
	// Update is called once per frame
	public void Update () 
	{
		// エフェクト直前でない場合
		if( !_startCloseEffect && _currentScale<1f ){
			// だんだん見えるように
			_currentScale += 0.1f;
			// Each frame adds 0.1, so the fade-in goes from 0 to 1 in about ten frames. The test
			// compares floats, so the last value may land slightly above or below 1.
			Color col;

			col = new Color(1.0f, 1.0f, 1.0f, _currentScale);

			// tutorialのとき字を多くしたので少し透過度を変更
			if(transform.parent.name == "AlertDialogTutorial(Clone)"){
				col = new Color(1.0f, 1.0f, 1.0f, _currentScale*0.9f);
			}

			// In the fade-in, every lookup except the header and footer is null-checked, so
			// dialogs lacking some parts still fade.
			GameObject target = GameObject.Find("bg");
			UI2DSprite targetSprite;
			if(target != null){
				targetSprite = target.GetComponent<UI2DSprite>();
				targetSprite.color = col;
			}
			else {
				target = GameObject.Find("bg_center");
				if(target != null){
					targetSprite = target.GetComponent<UI2DSprite>();
					targetSprite.color = col;
				}
				
				target = GameObject.Find("bg_footer");
				targetSprite = target.GetComponent<UI2DSprite>();
				targetSprite.color = col;
				
				target = GameObject.Find("bg_header");
				targetSprite = target.GetComponent<UI2DSprite>();
				targetSprite.color = col;
			}
			
			// This halftone write is replaced a few lines below by the dimmed colour, so the
			// halftone ends each frame at col * 0.8.
			target = GameObject.Find("alert_halftone");
			if(target != null){
				targetSprite = target.GetComponent<UI2DSprite>();
				targetSprite.color = col;
			}
			
			target = GameObject.Find("OkButton");
			if(target != null){
				targetSprite = target.GetComponent<UI2DSprite>();
				targetSprite.color = col;
			}

			target = GameObject.Find("alert_halftone");
			if(target != null){
				targetSprite = target.GetComponent<UI2DSprite>();
				// Multiplying a Color scales all four channels, so the halftone turns grey with
				// 80% of the alpha. At alpha 1 that is (0.8, 0.8, 0.8, 0.8), and about 0.72 alpha
				// for a tutorial dialog.
				targetSprite.color = col*0.8f;
			}
			
			target = GameObject.Find("YesButton");
			if(target != null){
				targetSprite = target.GetComponent<UI2DSprite>();
				targetSprite.color = col;
			}
			
			target = GameObject.Find("NoButton");
			if(target != null){
				targetSprite = target.GetComponent<UI2DSprite>();
				targetSprite.color = col;
			}
			
			target = GameObject.Find("closeButton");
			if(target != null){
				targetSprite = target.GetComponent<UI2DSprite>();
				targetSprite.color = col;
			}
			
			target = GameObject.Find("coinMark");
			if(target != null){
				targetSprite = target.GetComponent<UI2DSprite>();
				targetSprite.color = col;
			}
			
			target = GameObject.Find("AlertLabel");
			if(target != null){
				UILabel targetLabel = target.GetComponent<UILabel>();
				targetLabel.color = col;
			}
			
			// The title fades with the body when the dialog has one.
			target = null;
			target = GameObject.Find("AlertLabel_Title");
			if(target != null){
				UILabel targetLabel = target.GetComponent<UILabel>();
				targetLabel.color = col;
			}

			// 受取ボタンのアルファ変更
			target = null;
			target = GameObject.Find ("AlertReceiveButton");
			if(target != null){
				// Mesh-drawn buttons take only the alpha, through their movie clip, so each found
				// object must carry a MovieClipBehaviour.
				MovieClipBehaviour targetClip = target.GetComponent<MovieClipBehaviour>();
				targetClip.movieClip.alpha = col.a;
			}
			
			// スキップボタンのアルファ変更
			target = null;
			target = GameObject.Find ("SkipButton");
			if(target != null){
				MovieClipBehaviour targetClip = target.GetComponent<MovieClipBehaviour>();
				targetClip.movieClip.alpha = col.a;
			}
			
			// リトライボタンのアルファ変更
			target = null;
			target = GameObject.Find ("RetryButton");
			if(target != null){
				MovieClipBehaviour targetClip = target.GetComponent<MovieClipBehaviour>();
				targetClip.movieClip.alpha = col.a;
			}
			
			// あきらめるボタンのアルファ変更
			target = null;
			target = GameObject.Find ("AlertGiveUpButton");
			if(target != null){
				MovieClipBehaviour targetClip = target.GetComponent<MovieClipBehaviour>();
				targetClip.movieClip.alpha = col.a;
			}
			
			// 続けるボタンのアルファ変更
			target = null;
			target = GameObject.Find ("NeverGiveUpButton");
			if(target != null){
				MovieClipBehaviour targetClip = target.GetComponent<MovieClipBehaviour>();
				targetClip.movieClip.alpha = col.a;
			}
		}
		// 閉じるエフェクト開始直後
		else if( _startCloseEffect ){
			// だんだん見えなく
			_currentScale -= 0.15f;
			// From 1, the fade-out alpha runs 0.85, 0.70 and so on down to about 0.10 over six
			// frames. The seventh step would reach about -0.05 and ends the fade here, so the last
			// alpha drawn is about 0.1, not 0.
			if( _currentScale<0f ){
				_currentScale = 0f;
				// イベント通知
				if( _callbackObject!=null ){
					// The flag stays set, so the next frame subtracts 0.15 from 0, falls below 0
					// and notifies again. The receiver gets OnNotifyCloseEffectIsFin on every
					// frame while this component keeps updating.
					_callbackObject.OnNotifyCloseEffectIsFin();
				}
				// Returning skips the colour writes, so the parts keep the alpha from the previous
				// frame.
				return;
			}
			Color col;
			
			col = new Color(1.0f, 1.0f, 1.0f, _currentScale);

			// In the fade-out, only "bg" is handled among the background parts, and bg_center,
			// bg_header and bg_footer are not faded here.
			GameObject target = GameObject.Find("bg");
			UI2DSprite targetSprite;
			// bgは現在なくなってる
			if(target != null){
				targetSprite = target.GetComponent<UI2DSprite>();
				targetSprite.color = col;
			}

			// The halftone gets plain col here, without the 0.8 dimming used while fading in, so
			// the first frame raises it from 0.8 to 0.85. It must exist, as must OkButton below.
			target = GameObject.Find("alert_halftone");
			targetSprite = target.GetComponent<UI2DSprite>();
			targetSprite.color = col;

			target = GameObject.Find("OkButton");
			targetSprite = target.GetComponent<UI2DSprite>();
			targetSprite.color = col;
			
			target = GameObject.Find("YesButton");
			if(target != null){
				targetSprite = target.GetComponent<UI2DSprite>();
				targetSprite.color = col;
			}

			target = GameObject.Find("NoButton");
			if(target != null){
				targetSprite = target.GetComponent<UI2DSprite>();
				targetSprite.color = col;
			}

			target = GameObject.Find("closeButton");
			if(target != null){
				targetSprite = target.GetComponent<UI2DSprite>();
				targetSprite.color = col;
			}

			target = GameObject.Find("coinMark");
			if(target != null){
				targetSprite = target.GetComponent<UI2DSprite>();
				targetSprite.color = col;
			}
			
			// The tutorial 0.9 factor is not applied in the fade-out, so a tutorial label goes
			// from about 0.9 to 0.85 on the first frame.
			target = GameObject.Find("AlertLabel");
			if(target != null){
				UILabel targetLabel = target.GetComponent<UILabel>();
				targetLabel.color = col;
			}
			
			target = null;
			target = GameObject.Find("AlertLabel_Title");
			if(target != null){
				UILabel targetLabel = target.GetComponent<UILabel>();
				targetLabel.color = col;
			}

			// 受取ボタンのアルファ変更
			target = null;
			// The same movie-clip alpha path as the fade-in, so each found button must carry a
			// MovieClipBehaviour.
			target = GameObject.Find ("AlertReceiveButton");
			if(target != null){
				MovieClipBehaviour targetClip = target.GetComponent<MovieClipBehaviour>();
				targetClip.movieClip.alpha = col.a;
			}
			
			// スキップボタンのアルファ変更
			target = null;
			target = GameObject.Find ("SkipButton");
			if(target != null){
				MovieClipBehaviour targetClip = target.GetComponent<MovieClipBehaviour>();
				targetClip.movieClip.alpha = col.a;
			}
			
			// リトライボタンのアルファ変更
			target = null;
			target = GameObject.Find ("RetryButton");
			if(target != null){
				MovieClipBehaviour targetClip = target.GetComponent<MovieClipBehaviour>();
				targetClip.movieClip.alpha = col.a;
			}
			
			// あきらめるボタンのアルファ変更
			target = null;
			target = GameObject.Find ("AlertGiveUpButton");
			if(target != null){
				MovieClipBehaviour targetClip = target.GetComponent<MovieClipBehaviour>();
				targetClip.movieClip.alpha = col.a;
			}
			
			// 続けるボタンのアルファ変更
			target = null;
			target = GameObject.Find ("NeverGiveUpButton");
			if(target != null){
				MovieClipBehaviour targetClip = target.GetComponent<MovieClipBehaviour>();
				targetClip.movieClip.alpha = col.a;
			}
		}
	}
}
