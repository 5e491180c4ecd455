using UnityEngine;


/// <summary>
/// オプションのリポジトリ
/// </summary>
public class OptionRepositories : Singleton<OptionRepositories>
{
	/// <summary>
	/// BGMフラグ
	/// </summary>
	private bool _bgmOption;
	/// <summary>
	/// SEオプション
	/// </summary>
	private bool _seOption;
	/// <summary>
	/// オートセーブオプション
	/// </summary>
	private bool _autoSaveOption;


	/// <summary>
	/// コンストラクタ
	/// </summary>
	public OptionRepositories()
		: base()
	{
		_bgmOption = LoadBGMOption();
		_seOption = LoadSEOption();
		_autoSaveOption = LoadAutoSaveOption();
	}


	/// <summary>
	/// BGMオプションを取得
	/// </summary>
	/// <returns></returns>
	public bool GetBGMOption()
	{
		return _bgmOption;
	}
	/// <summary>
	/// SEオプションを取得
	/// </summary>
	/// <returns></returns>
	public bool GetSEOption()
	{
		return _seOption;
	}
	/// <summary>
	/// オートセーブオプションを取得
	/// </summary>
	/// <returns></returns>
	public bool GetAutoSaveOption()
	{
		return _autoSaveOption;
	}
	
	
	/// <summary>
	/// BGMの再生を行うかどうかの情報を読み込む
	/// </summary>
	/// <returns></returns>
	public bool LoadBGMOption()
	{
		// Defaults to 1, so BGM is on when nothing has been stored yet; any stored value other
		// than 1 reads as off.
		int value = PlayerPrefs.GetInt("__OptionRepositories__BGM__", 1);
		if (value == 1)
			return true;
		else
			return false;
	}
	/// <summary>
	/// BGMの再生を行うかどうかのフラグを書き込む
	/// </summary>
	/// <param name="newValue"></param>
	public void SetBGMOption(bool newValue)
	{
		// The cached field is updated first so the getter agrees with the stored value at once.
		_bgmOption = newValue;
		if (newValue == true)
		{
			PlayerPrefs.SetInt("__OptionRepositories__BGM__", 1);
		}
		else
		{
			PlayerPrefs.SetInt("__OptionRepositories__BGM__", 0);
		}
		// Saves right away so the setting survives even if the app is killed before a normal save.
		PlayerPrefs.Save();
	}


	/// <summary>
	/// SEの再生を行うかどうかを読み込む
	/// </summary>
	/// <returns></returns>
	public bool LoadSEOption()
	{
		// Same rule as BGM: on by default, and only a stored 1 counts as on.
		int value = PlayerPrefs.GetInt("__OptionRepositories__SE__", 1);
		if (value == 1)
			return true;
		else
			return false;
	}
	/// <summary>
	/// SEの再生を行うかどうかを書き込む
	/// </summary>
	/// <param name="newValue"></param>
	public void SetSEOption(bool newValue)
	{
		_seOption = newValue;
		if (newValue == true)
		{
			PlayerPrefs.SetInt("__OptionRepositories__SE__", 1);
		}
		else
		{
			PlayerPrefs.SetInt("__OptionRepositories__SE__", 0);
		}
		// Saves right away so the setting is kept even if the app stops unexpectedly.
		PlayerPrefs.Save();
	}
	
	
	/// <summary>
	/// オートセーブを行うかどうかのオプションを読み込む
	/// </summary>
	/// <returns></returns>
	public bool LoadAutoSaveOption()
	{
		// Autosave is on by default until the player turns it off.
		int value = PlayerPrefs.GetInt("__OptionRepositories__AutoSave__", 1);
		if (value == 1)
			return true;
		else
			return false;
	}
	/// <summary>
	/// オートセーブを行うかどうかのオプションを書き込む
	/// </summary>
	/// <param name="newValue"></param>
	public void SetAutoSaveOption(bool newValue)
	{
		_autoSaveOption = newValue;
		if (newValue == true)
		{
			PlayerPrefs.SetInt("__OptionRepositories__AutoSave__", 1);
		}
		else
		{
			PlayerPrefs.SetInt("__OptionRepositories__AutoSave__", 0);
		}
		// Saves right away so the change is kept even if the app exits early.
		PlayerPrefs.Save();
	}
}
