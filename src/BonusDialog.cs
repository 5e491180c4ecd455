using UnityEngine;

/// ボーナスダイアログ.

/// シーン共通するダイアログなのでシングルトンとして実装する.
/// 実際にアクセスするのはInstanceメソッドを利用する.

/// <summary>
/// Bonus dialog: the bonus code and friend code prefab. Its handler registers the user with the
/// bonus server, and tells this object when its close effect has ended.
/// </summary>
public class BonusDialog : SingletonMonoBehaviour<BonusDialog>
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

		// プレハブを取得して生成（インスタンス名は BonusDialog(Clone)）
		this._prefab = (GameObject)Instantiate( Resources.Load( "BonusDialog/BonusDialog" ) );

		// プレハブ内のイベントハンドラのコールバック先に指定
		BonusDialogEventHandler c = this._prefab.GetComponentInChildren<BonusDialogEventHandler>();
		c._callbackObject = this;
	}

	/// <summary>
	/// イベントハンドラからのコールバック（閉じるエフェクト終了）.
	/// ダイアログを閉じる.
	/// </summary>
	public void OnNotifyCloseEffectIsFin()
	{
		Destroy( _prefab );
		_prefab = null;
	}
}
