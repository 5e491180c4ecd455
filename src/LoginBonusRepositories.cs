using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// ログインボーナスの賞品表と受け取り履歴
/// 賞品表は Resources "LoginBonus/LoginBonusData"（JSON）から読む。履歴は今の15日の区切りで受け取った
/// 賞品を日の順に持ち、PlayerPrefs に保存する（カレンダーの i 番目の枠が i 番目の履歴）。
/// </summary>
public class LoginBonusRepositories : MonoBehaviour
{
	public enum CurrentStatus
	{
		LOADING,
		SUCCESS,
		ERROR,
	}

	private const string TABLE_PATH = "LoginBonus/LoginBonusData";
	private const string HISTORY_KEY = "__LoginBonusRepositories__History__";

	private CurrentStatus _status;
	private LoginBonusDataMan _loginData;
	private List<LoginBonusData> _historyList;

	/// <summary>
	/// 前回受け取った時刻（サーバー時間）から日付が変わっていれば true
	/// The year is not saved: the saved day is taken in the current year, or in the year before when
	/// that would lie after now (31 Dec then 1 Jan is a new day).
	/// </summary>
	public bool CheckPast(int savedDay, int savedMonth, int savedHour)
	{
		System.DateTime now = Singleton<LifeRepositories>.Instance.GetCurrentDateTime();
		System.DateTime saved = new System.DateTime(now.Year, savedMonth, 1).AddDays(savedDay - 1).AddHours(savedHour);
		if (saved > now)
		{
			saved = saved.AddYears(-1);
		}
		return now.Date > saved.Date;
	}

	// 賞品表と履歴の読み込み。賞品表が無ければ ERROR
	public void LoadLoginBonusHistoryList()
	{
		_status = CurrentStatus.LOADING;
		TextAsset table = Resources.Load(TABLE_PATH, typeof(TextAsset)) as TextAsset;
		if (table == null)
		{
			_status = CurrentStatus.ERROR;
			return;
		}
		_loginData = JsonMapper.ToObject<LoginBonusDataMan>(table.text);
		_historyList = JsonMapper.ToObject<List<LoginBonusData>>(PlayerPrefs.GetString(HISTORY_KEY, "[]"));
		_status = CurrentStatus.SUCCESS;
	}

	public CurrentStatus GetStatus()
	{
		return _status;
	}

	public LoginBonusDataMan GetLoginData()
	{
		return _loginData;
	}

	public List<LoginBonusData> GetUserLoginBonusHistoryList()
	{
		return _historyList;
	}

	/// <summary>
	/// 今日の賞品を履歴に足して保存する
	/// It is called before ContinuityLoginDay counts today, so today is slot (ContinuityLoginDay - 1) % 15;
	/// on slot 0 a new 15-day block starts and the earlier block's prizes are dropped.
	/// </summary>
	public void AddLoginBonusHistoryList(LoginBonusData data)
	{
		if ((Singleton<TestGlobalData>.Instance.ContinuityLoginDay - 1) % 15 == 0)
		{
			_historyList.Clear();
		}
		_historyList.Add(data);
		PlayerPrefs.SetString(HISTORY_KEY, JsonMapper.ToJson(_historyList));
		PlayerPrefs.Save();
	}
}
