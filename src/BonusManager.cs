using UnityEngine;

/// <summary>
/// ボーナスサーバーのユーザー情報
/// The user ID and access token that the bonus server gave at registration, and the number of
/// friends introduced, kept across runs in PlayerPrefs. An empty ID or token means the user is
/// not registered yet.
/// </summary>
public class BonusManager : Singleton<BonusManager>
{
	private const string USER_ID_KEY = "__BonusManager__UserId__";
	private const string ACCESS_TOKEN_KEY = "__BonusManager__AccessToken__";
	private const string INTRODUCE_FRIEND_COUNT_KEY = "__BonusManager__IntroduceFriendCount__";

	public string GetUserId()
	{
		return PlayerPrefs.GetString(USER_ID_KEY, "");
	}

	public void SetUserId(string userId)
	{
		PlayerPrefs.SetString(USER_ID_KEY, userId);
		PlayerPrefs.Save();
	}

	public string GetAccessToken()
	{
		return PlayerPrefs.GetString(ACCESS_TOKEN_KEY, "");
	}

	public void SetAccessToken(string accessToken)
	{
		PlayerPrefs.SetString(ACCESS_TOKEN_KEY, accessToken);
		PlayerPrefs.Save();
	}

	// 紹介したフレンドの数
	public int GetIntroduceFriendCount()
	{
		return PlayerPrefs.GetInt(INTRODUCE_FRIEND_COUNT_KEY, 0);
	}

	// フレンド紹介ボーナスを受け取ったら1つ数える
	public void AddIntroduceFriendCount()
	{
		PlayerPrefs.SetInt(INTRODUCE_FRIEND_COUNT_KEY, GetIntroduceFriendCount() + 1);
		PlayerPrefs.Save();
	}
}
