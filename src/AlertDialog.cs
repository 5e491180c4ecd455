using UnityEngine;

/// アラートダイアログ.

/// シーン共通するダイアログなのでシングルトンとして実装する.
/// 表示はプレハブ内のAlertDialogEventHandlerが行い、タップと閉じるエフェクトの終了を通知してくる.

/// <summary>
/// OK and YES/NO alert. The callback is asked first with BEFORE_CLOSING: false keeps the alert
/// open, true closes it with IN_CLOSING and, once the fade-out has ended, CLOSED.
/// </summary>
public class AlertDialog : SingletonMonoBehaviour<AlertDialog>
{
	/// <summary>
	/// コールバック時の状態.
	/// </summary>
	public enum CurrentStatus
	{
		BEFORE_CLOSING,		// 閉じる直前（falseを返すと閉じない）
		IN_CLOSING,			// 閉じるエフェクト開始
		CLOSED,				// 閉じた後
	}

	/// <summary>
	/// ボタンの種類（AlertDialogEventHandler.SetButtonTypeの値）.
	/// </summary>
	public enum ButtonType
	{
		YES_NO	= 0,
		OK		= 1,
	}

	/// <summary>
	/// ボタンが押された時のコールバック. buttonIndexは「はい」が1、「いいえ」「閉じる」「OK」が0.
	/// </summary>
	public delegate bool AlertDialogCallback(CurrentStatus sts, int buttonIndex);

	/// <summary>
	/// パズル画面のチュートリアルダイアログのY座標.
	/// </summary>
	public int pazzledialogPosY = 300;

	/// <summary>
	/// 生成したプレハブ.
	/// </summary>
	private GameObject _prefab;

	/// <summary>
	/// プレハブ内のイベントハンドラ.
	/// </summary>
	private AlertDialogEventHandler _handler;

	/// <summary>
	/// ユーザーが指定したコールバック.
	/// </summary>
	private AlertDialogCallback _callback;

	/// <summary>
	/// 押されたボタン.
	/// </summary>
	private int _buttonIndex;

	/// <summary>
	/// 現在のコイン画像分のずらし量.
	/// </summary>
	private int _coinOffset;

	/// <summary>
	/// ダイアログ表示. nはコイン画像分ずらす量（0ならコイン画像なし）.
	/// </summary>
	public void OpenDialog(AlertDialogCallback cb, ButtonType type, string message, int n)
	{
		Create("AlertDialog/AlertDialog", cb, type, message, string.Empty, n);
		_handler.StartOpenEffect();
	}

	/// <summary>
	/// 表示中のダイアログの内容（文言、ボタン、コールバック）を入れ替える.
	/// コールバック内で呼んだ後はfalseを返して、ダイアログを閉じさせない.
	/// </summary>
	public void ChangeDialog(AlertDialogCallback cb, ButtonType type, string message, int n = 0)
	{
		SetContents(cb, type, message, string.Empty, n);
	}

	/// <summary>
	/// 高さとタイトルを指定してダイアログ表示（基本の高さは600）.
	/// </summary>
	public void OpenDialogFlexible(AlertDialogCallback cb, ButtonType type, string message, int height, string title)
	{
		Create("AlertDialog/AlertDialog", cb, type, message, title, 0);
		_handler.SetDialogHeight(height);
		_handler.StartOpenEffect();
	}

	/// <summary>
	/// ステージ1のチュートリアルダイアログ表示（プレハブの大きさのまま）.
	/// </summary>
	public void OpenDialogStage1(AlertDialogCallback cb, ButtonType type, string message)
	{
		Create("AlertDialog/AlertDialogTutorial", cb, type, message, string.Empty, 0);
		_handler.StartOpenEffect();
	}

	/// <summary>
	/// チュートリアルダイアログ表示. posYの位置に、背景の高さbgHeight、本文の高さlabelHeightで出す.
	/// </summary>
	public void OpenDialogTutorial(AlertDialogCallback cb, ButtonType type, string message, int posY, int bgHeight, int labelHeight)
	{
		Create("AlertDialog/AlertDialogTutorial", cb, type, message, string.Empty, 0);
		Vector3 pos = _handler.transform.localPosition;
		pos.y = posY;
		_handler.transform.localPosition = pos;
		_handler.StartTutorialOpenEffect(bgHeight, labelHeight);
	}

	/// <summary>
	/// ダイアログ削除（コードから閉じる時も使う）.
	/// </summary>
	public void CloseDialog()
	{
		Destroy(_prefab);
		_prefab = null;
	}

	/// <summary>
	/// 閉じるだけのコールバック.
	/// </summary>
	public bool AlertDialogCloseCallback(CurrentStatus sts, int buttonIndex)
	{
		return true;
	}

	/// <summary>
	/// AlertDialogEventHandlerからのコールバック（ボタンがタップされた）.
	/// </summary>
	public void OnNotifyAlertDialogClose(int buttonIndex)
	{
		_buttonIndex = buttonIndex;

		// 閉じる直前: falseなら閉じずに、もう一度タップを受け付ける
		if( _callback!=null && !_callback(CurrentStatus.BEFORE_CLOSING, buttonIndex) ){
			_handler.EnableTap();
			return;
		}

		// 閉じる処理開始（戻り値は見ない）
		if( _callback!=null ){
			_callback(CurrentStatus.IN_CLOSING, buttonIndex);
		}
		_handler.StartCloseEffect();
	}

	/// <summary>
	/// AlertDialogEventHandlerからのコールバック（閉じるエフェクト終了）.
	/// 消えるまで毎フレーム通知されるので、一度だけ処理する.
	/// </summary>
	public void OnNotifyCloseEffectIsFin()
	{
		if( _prefab==null )
			return;

		CloseDialog();

		if( _callback!=null ){
			_callback(CurrentStatus.CLOSED, _buttonIndex);
		}
	}

	/// <summary>
	/// プレハブを生成して、イベントハンドラの通知先に指定する.
	/// </summary>
	private void Create(string path, AlertDialogCallback cb, ButtonType type, string message, string title, int n)
	{
		// プレハブを取得して生成
		_prefab = (GameObject)Instantiate(Resources.Load(path));

		// プレハブ内のイベントハンドラのコールバック先に指定
		_handler = _prefab.GetComponentInChildren<AlertDialogEventHandler>();
		_handler._callbackObject = this;

		_coinOffset = 0;
		SetContents(cb, type, message, title, n);
	}

	/// <summary>
	/// 文言、ボタン、コールバックをセット.
	/// </summary>
	private void SetContents(AlertDialogCallback cb, ButtonType type, string message, string title, int n)
	{
		_callback = cb;
		_handler.SetButtonType((int)type);
		_handler.SetLabelText(message, title);

		// コイン画像は交換の確認（n!=0）の時だけ出す
		GameObject.Find("coinMark").GetComponent<UI2DSprite>().enabled = (n != 0);

		// ずらし量は加算されるので、前回との差分だけずらす
		_handler.SetCoinOffset(n - _coinOffset);
		_handler.SetLabelOffset(n - _coinOffset);
		_coinOffset = n;
	}
}
