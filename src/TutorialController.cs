using UnityEngine;

/// <summary>
/// チュートリアルの進行管理
/// The step and the stage flags are static, so every scene reads the same state. The game's code
/// moves some steps itself (login bonus: NONE to POST; 6 stars: to GO_YURUSHITO; the grow dialog:
/// BRINGSTAR_END to POWERUP, POWERUP_END to LEVELUP, LEVELUP_END to GO_MAP). This controller moves
/// each step X to X_END at the end of the frame, after every script has seen X once, and leaves
/// the footer steps when the footer's one allowed button has loaded its scene.
/// The step and the one-time flags are kept in PlayerPrefs: until TUTORIAL_END the footer and
/// header stay locked, and the one-time dialogs must not come back after a restart.
/// </summary>
public class TutorialController : SingletonMonoBehaviour<TutorialController>
{
	// The order matters: MapManager moves every step up to GO_YURUSHITO on to GO_YURUSHITO with
	// "<=", so NONE and POST come before it and every later step after it.
	public enum Tutorialmode
	{
		NONE,
		POST,
		GO_YURUSHITO,
		GO_YURUSHITO_END,
		YURUSHITO_BRINGSTAR,
		YURUSHITO_BRINGSTAR_END,
		YURUSHITO_POWERUP,
		YURUSHITO_POWERUP_END,
		YURUSHITO_LEVELUP,
		YURUSHITO_LEVELUP_END,
		GO_MAP,
		GO_MAP_END,
		TUTORIAL_END,
	}

	// チュートリアルのあるステージ
	public enum TutorialStage
	{
		NONE,
		STAGE1,
		STAGE6,
		STAGE10,
	}

	// 現在のチュートリアルの段階
	public static Tutorialmode mymode
	{
		get { return (Tutorialmode)PlayerPrefs.GetInt("__TutorialController__mymode__", (int)Tutorialmode.NONE); }
		set { SaveInt("__TutorialController__mymode__", (int)value); }
	}

	// 現在挑戦中のチュートリアルステージ
	public static TutorialStage nowStage;

	// ステージ1のチュートリアルダイアログを表示した
	public static int Tutorial1EndFlag
	{
		get { return PlayerPrefs.GetInt("__TutorialController__Tutorial1EndFlag__", 0); }
		set { SaveInt("__TutorialController__Tutorial1EndFlag__", value); }
	}

	// ステージ1のターンボーナスの説明を表示した
	public static int Tutorial1EndBonusflag
	{
		get { return PlayerPrefs.GetInt("__TutorialController__Tutorial1EndBonusflag__", 0); }
		set { SaveInt("__TutorialController__Tutorial1EndBonusflag__", value); }
	}

	// ステージ6のアイテムのチュートリアルが終わった
	public static int Tutorial6EndFlag
	{
		get { return PlayerPrefs.GetInt("__TutorialController__Tutorial6EndFlag__", 0); }
		set { SaveInt("__TutorialController__Tutorial6EndFlag__", value); }
	}

	// ステージ10の捕獲のチュートリアルが終わった
	public static int Tutorial10EndFlag
	{
		get { return PlayerPrefs.GetInt("__TutorialController__Tutorial10EndFlag__", 0); }
		set { SaveInt("__TutorialController__Tutorial10EndFlag__", value); }
	}

	// ステージ40クリア後のお知らせを表示した
	public static int FirstStage41Flag
	{
		get { return PlayerPrefs.GetInt("__TutorialController__FirstStage41Flag__", 0); }
		set { SaveInt("__TutorialController__FirstStage41Flag__", value); }
	}

	private static void SaveInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}

	public bool isTutorialEnd()
	{
		return mymode == Tutorialmode.TUTORIAL_END;
	}

	// ゆるしとのレベルアップの段階か（成長の決定ボタンを押せる）
	public bool isYurushitoLevelUp()
	{
		return mymode == Tutorialmode.YURUSHITO_LEVELUP || mymode == Tutorialmode.YURUSHITO_LEVELUP_END;
	}

	/// <summary>
	/// ステージ選択ダイアログの上のチュートリアルの指示を消す
	/// </summary>
	public void StageSelectDialogDelete()
	{
		GameObject hint = GameObject.Find("StageSelectHint");
		if (hint != null) {
			Destroy(hint);
		}
	}

	// Runs after every Update, so the scripts that watch step X (the plus icon of
	// YurushitoPushManager) see it for one frame before it becomes X_END.
	void LateUpdate()
	{
		switch (mymode) {
		case Tutorialmode.GO_YURUSHITO:
			mymode = Tutorialmode.GO_YURUSHITO_END;
			break;
		case Tutorialmode.YURUSHITO_BRINGSTAR:
			mymode = Tutorialmode.YURUSHITO_BRINGSTAR_END;
			break;
		case Tutorialmode.YURUSHITO_POWERUP:
			mymode = Tutorialmode.YURUSHITO_POWERUP_END;
			break;
		case Tutorialmode.YURUSHITO_LEVELUP:
			mymode = Tutorialmode.YURUSHITO_LEVELUP_END;
			break;
		case Tutorialmode.GO_MAP:
			mymode = Tutorialmode.GO_MAP_END;
			break;
		}
	}

	// In GO_YURUSHITO_END the footer lets only "Yurushito" through, in GO_MAP_END only "Map".
	void OnLevelWasLoaded(int level)
	{
		if (mymode == Tutorialmode.GO_YURUSHITO_END && Application.loadedLevelName == "Yurushito") {
			mymode = Tutorialmode.YURUSHITO_BRINGSTAR;
		} else if (mymode == Tutorialmode.GO_MAP_END && Application.loadedLevelName == "Map") {
			mymode = Tutorialmode.TUTORIAL_END;
		}
	}
}
