using UnityEngine;

/// <summary>
/// オプションダイアログのイベントハンドラ.
/// BGM、SE、オートセーブの各スイッチをOptionRepositoriesに書き込み、
/// 閉じるボタンでOptionDialogへ通知する.
/// </summary>
public class OptionEventHandler : MonoBehaviour
{
	/// <summary>
	/// コールバック先（OptionDialog.OpenDialogで設定される）.
	/// </summary>
	public OptionDialog _callbackObject;

	/// <summary>
	/// Counts Update calls. Opening fades the halftone in over 10 frames; StartCloseEffect resets
	/// it to 0 for the close, which fades it out over 10 frames and ends at frame 10.
	/// </summary>
	private int _currentFrame;

	private bool _startCloseEffect;

	private UI2DSprite _dialogBg;

	private UILabel _bgmSwitch;

	private UILabel _seSwitch;

	private UILabel _autoSaveSwitch;

	private GameObject _closeButton;

	void Start()
	{
		this._dialogBg = GameObject.Find("option_dialog_halftone").GetComponent<UI2DSprite>();
		// 開く演出のため、最初は非表示
		this._dialogBg.alpha = 0f;
		this._bgmSwitch = GameObject.Find("option_dialog_bgm").GetComponent<UILabel>();
		this._seSwitch = GameObject.Find("option_dialog_se").GetComponent<UILabel>();
		this._autoSaveSwitch = GameObject.Find("option_dialog_autosave").GetComponent<UILabel>();
		this._closeButton = GameObject.Find("option_dialog_close");
		// 現在の設定をスイッチに表示
		this.UpdateSwitch();
	}

	/// <summary>
	/// Shows each switch as ON or OFF from the stored options.
	/// </summary>
	private void UpdateSwitch()
	{
		OptionRepositories option = Singleton<OptionRepositories>.Instance;
		this._bgmSwitch.text = option.GetBGMOption() ? "ON" : "OFF";
		this._seSwitch.text = option.GetSEOption() ? "ON" : "OFF";
		this._autoSaveSwitch.text = option.GetAutoSaveOption() ? "ON" : "OFF";
	}

	public void onTouchDownBGM()
	{
		this._bgmSwitch.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(4);
	}

	public void onTouchUpBGM()
	{
		this._bgmSwitch.transform.localScale = new Vector3(1f, 1f, 1f);
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(5);
	}

	/// <summary>
	/// BGMの切り替え. CommonBGM follows the option on its next Update.
	/// </summary>
	public void onTapBGM()
	{
		Singleton<OptionRepositories>.Instance.SetBGMOption(!Singleton<OptionRepositories>.Instance.GetBGMOption());
		this.UpdateSwitch();
	}

	public void onTouchDownSE()
	{
		this._seSwitch.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(4);
	}

	public void onTouchUpSE()
	{
		this._seSwitch.transform.localScale = new Vector3(1f, 1f, 1f);
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(5);
	}

	/// <summary>
	/// SEの切り替え.
	/// </summary>
	public void onTapSE()
	{
		Singleton<OptionRepositories>.Instance.SetSEOption(!Singleton<OptionRepositories>.Instance.GetSEOption());
		this.UpdateSwitch();
	}

	public void onTouchDownAutoSave()
	{
		this._autoSaveSwitch.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(4);
	}

	public void onTouchUpAutoSave()
	{
		this._autoSaveSwitch.transform.localScale = new Vector3(1f, 1f, 1f);
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(5);
	}

	/// <summary>
	/// オートセーブの切り替え.
	/// </summary>
	public void onTapAutoSave()
	{
		Singleton<OptionRepositories>.Instance.SetAutoSaveOption(!Singleton<OptionRepositories>.Instance.GetAutoSaveOption());
		this.UpdateSwitch();
	}

	public void onTouchDownClose()
	{
		this._closeButton.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(4);
	}

	public void onTouchUpClose()
	{
		this._closeButton.transform.localScale = new Vector3(1f, 1f, 1f);
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE((int)CommonSE.Kind.BACK);
	}

	/// <summary>
	/// 閉じるボタン. The owner is told before the close effect starts;
	/// OnNotifyCloseEffectIsFin follows 10 frames later.
	/// </summary>
	public void onTapClose()
	{
		this._callbackObject.OnNotifyShopDialogClose();
		this.StartCloseEffect();
	}

	/// <summary>
	/// Switches Update from the open timeline to the close timeline, starting at frame 0.
	/// </summary>
	public void StartCloseEffect()
	{
		this._currentFrame = 0;
		this._startCloseEffect = true;
	}

	void Update()
	{
		if (this._startCloseEffect)
		{
			// Frames after 10 return early, so the finish notice fires once.
			if (this._currentFrame > 10)
			{
				return;
			}
			if (this._currentFrame == 10)
			{
				this._callbackObject.OnNotifyCloseEffectIsFin();
			}
			else
			{
				// ハーフトーンを消していく
				this._dialogBg.alpha -= 0.1f;
			}
			this._currentFrame++;
		}
		else if (this._currentFrame < 10)
		{
			// ハーフトーンを表示していく
			this._dialogBg.alpha += 0.1f;
			this._currentFrame++;
		}
	}
}
