using UnityEngine;

/// オプションダイアログ.

/// シーン共通するダイアログなのでシングルトンとして実装する.
/// 実際にアクセスするのはInstanceメソッドを利用する.
/// Instance以外でアクセスしないこと（アクセスできないけど）

/// <summary>
/// Option dialog.
/// </summary>
public class OptionDialog : SingletonMonoBehaviour<OptionDialog>
{
	/// <summary>
	/// 生成したプレハブ.
	/// </summary>
	private GameObject _prefab;

	/// <summary>
	/// ユーザーが指定したコールバック先.
	/// </summary>
	private GameObject _callbackObject;

	/// <summary>
	/// ダイアログ表示時.
	/// </summary>
	/// <param name="callbackObject">Callback object.</param>
	public void OpenDialog( GameObject callbackObject )
	{
		// ユーザーが指定したコールバック先のオブジェクトを保持
		this._callbackObject = callbackObject;

		// プレハブを取得して生成
		this._prefab = (GameObject)Instantiate( Resources.Load( "OptionDialog/OptionDialog" ) );

		// プレハブ内のイベントハンドラのコールバック先に指定
		GameObject handlerObject = GameObject.Find( "OptionDialogEventHandler" );
		// Find only works once the prefab has been instantiated above, so this has to follow the
		// Instantiate call.
		OptionEventHandler handler = handlerObject.GetComponent<OptionEventHandler>();
		handler._callbackObject = this;

	}

	/// <summary>
	/// ダイアログを閉じる.
	/// Emissionのコールバック経由で呼び出される
	/// </summary>
	public void CloseDialog()
	{
		// Calling Destroy on an already null prefab is allowed, so closing twice does no harm.
		Destroy( _prefab );
		_prefab = null;
	}

	/// <summary>
	/// EffectContainerからのコールバック
	/// </summary>
	public void OnNotifyShopDialogClose()
	{
	}

	/// <summary>
	/// EffectContainerからのコールバック.
	/// </summary>
	public void OnNotifyCloseEffectIsFin()
	{
		CloseDialog();
	}
}
