/*
 * Runs scene transitions as a coroutine. It spawns a loading animation that survives scene loads,
 * waits until the animation reports the screen covered, and asks SceneManager for the next scene.
 * It then waits for OnLevelWasLoaded, plays the closing effect and destroys the animation.
 * loadingSceneName blocks repeated requests for the same scene until the transition ends.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// シーン遷移マネージャー
/// ロードアニメ（通常は LoadingAnim_Dance、タイトルへは BlackOutAnim）で画面を覆ってからシーンを読み込み、
/// 読み込み後にロード終了演出を流してアニメを消す。
/// </summary>
public class SceneLoadManager : SingletonMonoBehaviour<SceneLoadManager>
{
	public enum AnimMode
	{
		Normal,
		ThinkYurushito
	}

	// 読み込み中のシーン名（読み込み中でなければ null）
	private string loadingSceneName;
	private bool isLoaded;

	/// <summary>
	/// シーン遷移開始。同じシーンを読み込み中の呼び出しは何もしない。
	/// The last argument is passed by some callers and changes nothing here.
	/// </summary>
	public void LoadStart(string sceneName, AnimMode mode = AnimMode.Normal, bool flag = true)
	{
		// A different scene name starts a second coroutine even while one is running.
		if (loadingSceneName == sceneName)
		{
			return;
		}
		loadingSceneName = sceneName;
		StartCoroutine(Load(sceneName, mode));
	}

	private IEnumerator Load(string sceneName, AnimMode mode)
	{
		string prefabName = (mode == AnimMode.ThinkYurushito) ? "BlackOutAnim" : "LoadingAnim_Dance";
		GameObject animObject = (GameObject)Instantiate(Resources.Load("Loading/" + prefabName));
		DontDestroyOnLoad(animObject);
		Debug.Log("SceneLoadManager: " + animObject.name + " -> " + sceneName);
		LoadingAnim anim = animObject.GetComponent<LoadingAnim>();

		// 画面が覆われるまで待つ
		anim.NomalLoadSart();
		while (!anim.LoadOk())
		{
			yield return null;
		}

		// Reset before Next so that a flag left true by an earlier load does not end this wait
		// early.
		isLoaded = false;
		SceneManager.Instance.Next(sceneName);
		while (!isLoaded)
		{
			yield return null;
		}
		Debug.Log("SceneLoadManager: " + Application.loadedLevelName + " loaded");

		// ロード終了演出
		anim.LoadClear();
		while (!anim.checkLoadEffectEnd())
		{
			yield return null;
		}
		Destroy(animObject);
		// Cleared so the same scene can be requested again.
		loadingSceneName = null;
	}

	void OnLevelWasLoaded(int level)
	{
		isLoaded = true;
	}
}
