/*
 * Shows the first error, exception or assert logged in a debug build as a full-screen overlay.
 * Awake keeps one instance alive across scene loads and subscribes to
 * LogCallbackRegister.LogCallback. LogCallbackHandler stores only the first qualifying message in
 * errorLog. Once errorLog is set, OnGUI builds the GUI styles lazily and draws a tinted box with
 * the text over the whole screen.
 */
#define DEBUG_LOG_OVERWRAP

using UnityEngine;

public class ErrorLogDrawer : MonoBehaviour
{

    public TextAnchor textAnchor;
    public Color backGroundColor = new Color(0, 0.5f, 0.0f, 0.3f);
    public int fontSize = 14;
    GUIStyle backGroundStyle;
    GUIStyle textStyle;

    string errorLog = null;

    static ErrorLogDrawer instance = null;

    void Awake()
    {
        // デバッグビルドでなければ終了
        // 既にインスタンスが存在していた場合は抹消（シーン跨いだ場合の対応パターン）
        if (!Debug.isDebugBuild || instance != null)
        {
            // Release builds and any later copy destroy their object here, so only one instance
            // ever subscribes to the log event.
            Destroy(gameObject);
        }
        else
        {
            // シーンを跨いでも呼び出したいため
            DontDestroyOnLoad(gameObject);
            // Handler を登録
            LogCallbackRegister.LogCallback += (condition, stackTrace, type) =>
            {
                LogCallbackHandler(condition, stackTrace, type);
            };
            instance = this;
        }
    }

    // ログが呼ばれたときに実行する
    void LogCallbackHandler(string condition, string stackTrace, LogType type)
    {
        // Log and Warning entries return here and never reach the overlay.
        if (type != LogType.Exception && type != LogType.Error && type != LogType.Assert)
            return;


        // Errorログ格納済ならば終了
        if (errorLog != null)
            return;


        // The placeholders are filled in order with the condition, the stack trace and the LogType
        // name.
        string log = "[condition]\n{0}\n\n[stackTrace]\n{1}\n\n[type]\n{2}";

        // スタックトレースと　LogType　にはよく使う分析用のデータが入ってるので、
        // それを文字列に追記する。
        errorLog = string.Format(log, condition, stackTrace, type.ToString());
    }

    // GUI を表示する@OnGUI()
    void OnGUI()
    {
        // errorLog が空なら何もしない
        if (errorLog == null)
            return;

        // GUIスタイルを作る
        InitBackGroundStyle();
        InitTextStyle();

        //背景として黒い板を表示する
        GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty, backGroundStyle);

        // ログを表示する	
        GUI.Label(new Rect(0, 0, Screen.width, Screen.height), errorLog, textStyle);

    }

    // 背景用のスタイル
    void InitBackGroundStyle()
    {
        // すでに作成済みなら何もしない
        if (backGroundStyle != null)
            return;

        // 黒い背景スタイルを作る
        backGroundStyle = new GUIStyle(GUI.skin.box);
        // A 2x2 texture filled with backGroundColor is stretched as the box background. The
        // default (0, 0.5, 0, 0.3) is a translucent green.
        backGroundStyle.normal.background = MakeTex(2, 2, backGroundColor);
    }

    // テキスト用のスタイル
    void InitTextStyle()
    {
        // すでに作成済みなら何もしない
        if (textStyle != null)
            return;

        // テキスト用のスタイル	
        textStyle = new GUIStyle();
        textStyle.normal.textColor = Color.white;
        textStyle.fontSize = fontSize;
        textStyle.wordWrap = true;
        // Both styles are built once, so changes to fontSize or textAnchor after the first draw
        // are not applied.
        textStyle.alignment = textAnchor;
    }

    // 1色テクスチャ作成
    Texture2D MakeTex(int width, int height, Color col)
    {
        // The array holds one entry per pixel, for example 4 for a 2x2 texture, and every entry
        // gets the same color.
        Color[] pix = new Color[width * height];
        for (int i = 0; i < pix.Length; i++)
        {
            pix[i] = col;

        }
        Texture2D result = new Texture2D(width, height);
        result.SetPixels(pix);
        result.Apply();
        return result;
    }

}
