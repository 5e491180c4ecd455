/*
 * Answers menu button touches: touch-down enlarges the button to 1.2 scale and plays the push
 * sound, touch-up puts it back to 1 and plays the release sound, and a tap opens the matching page
 * or dialog. Start caches each button by the same scene names Menu moves, so it needs those
 * objects present when it runs. The title and opening taps first ask for confirmation through
 * AlertDialog and change scene in a callback only when button 1 is chosen. The opening button uses
 * UniBtn over and out animations instead of scaling.
 */
using UnityEngine;

public class MenuEventHandler : MonoBehaviour
{
    /// <summary>
    /// お知らせボタン
    /// </summary>
    private UI2DSprite _noticeButton;

    /// <summary>
    /// 贈り物ボタン
    /// </summary>
    private UI2DSprite _postButton;

    /// <summary>
    /// ヘルプボタン
    /// </summary>
    private UI2DSprite _helpButton;

    /// <summary>
    /// ボーナスボタン
    /// </summary>
    private UI2DSprite _bonusButton;

    /// <summary>
    /// オプションボタン
    /// </summary>
    private UI2DSprite _optionButton;

    /// <summary>
    /// スタートボタン
    /// </summary>
    private UI2DSprite _startButton;

    /// <summary>
    /// オープニング
    /// </summary>
    private GameObject _openingButton;

    /// <summary>
    /// 投函完了ダイアログ
    /// </summary>
    [SerializeField]
    private GameObject PostDialog;

    /// <summary>
	/// Start this instance.
	/// </summary>
    void Start()
    {
        // Every lookup assumes the named object exists and carries a UI2DSprite; the opening
        // button is kept as a GameObject because only its UniBtn is used.
        GameObject go;

        go = GameObject.Find("NoticeButton");
        this._noticeButton = go.GetComponent<UI2DSprite>();

        go = GameObject.Find("PresentButton");
        this._postButton = go.GetComponent<UI2DSprite>();

        go = GameObject.Find("HelpButton");
        this._helpButton = go.GetComponent<UI2DSprite>();

        go = GameObject.Find("BonusButton");
        this._bonusButton = go.GetComponent<UI2DSprite>();

        go = GameObject.Find("OptionButton");
        this._optionButton = go.GetComponent<UI2DSprite>();

        go = GameObject.Find("TitleButton");
        this._startButton = go.GetComponent<UI2DSprite>();

        go = GameObject.Find("OpeningButton");
        this._openingButton = go;
    }

    /// <summary>
	/// Update this instance.
	/// </summary>
    void Update()
    {

    }

    /// <summary>
    /// お知らせボタンタッチDown
    /// </summary>
    public void onTouchDownNotice()
    {
        // Scale 1.2 here is undone by onTouchUpNotice; each button below follows the same down/up
        // pair.
        this._noticeButton.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        CommonSE.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
    }

    /// <summary>
    /// お知らせボタンタッチUp
    /// </summary>
    public void onTouchUpNotice()
    {
        this._noticeButton.transform.localScale = new Vector3(1f, 1f, 1f);
		CommonSE.Instance.ChangeSE (CommonSE.SE_BTNRELEASE);
    }

    /// <summary>
    /// お知らせボタンタップ
    /// </summary>
    public void onTapNotice()
    {
        // The notice tap opens a web view and plays no sound, like the help tap.
        PluginManager.Instance.ShowWebView("http://info.example/angel_info/index.html");
    }

    /// <summary>
    /// 贈り物ボタンタッチDown
    /// </summary>
    public void onTouchDownPost()
    {
        this._postButton.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
		CommonSE.Instance.ChangeSE (CommonSE.SE_BTNPUSH);
    }

    /// <summary>
    /// 贈り物ボタンタッチUp
    /// </summary>
    public void onTouchUpPost()
    {
        this._postButton.transform.localScale = new Vector3(1f, 1f, 1f);
		CommonSE.Instance.ChangeSE (CommonSE.SE_BTNRELEASE);
    }

    /// <summary>
    /// 贈り物ボタンタップ
    /// </summary>
    public void onTapPost()
    {
        // The post dialog comes from the serialized PostDialog field, not from a scene lookup, and
        // the tap plays the push sound again.
        this.PostDialog.GetComponent<Post>().ShowDialog();

		CommonSE.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
    }

    /// <summary>
    /// ヘルプボタンタッチDown
    /// </summary>
    public void onTouchDownHelp()
    {
        this._helpButton.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        CommonSE.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
    }

    /// <summary>
    /// ヘルプボタンタッチUp
    /// </summary>
    public void onTouchUpHelp()
    {
        this._helpButton.transform.localScale = new Vector3(1f, 1f, 1f);
		CommonSE.Instance.ChangeSE (CommonSE.SE_BTNRELEASE);
    }

    /// <summary>
    /// ヘルプボタンタップ
    /// </summary>
    public void onTapHelp()
    {
        PluginManager.Instance.ShowWebView("http://info.example/angel_help/index.html");
    }

    /// <summary>
    /// ボーナスボタンタッチDown
    /// </summary>
    public void onTouchDownBonus()
    {
        this._bonusButton.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        CommonSE.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
    }

    /// <summary>
    /// ボーナスボタンタッチUp
    /// </summary>
    public void onTouchUpBonus()
    {
        this._bonusButton.transform.localScale = new Vector3(1f, 1f, 1f);
		CommonSE.Instance.ChangeSE (CommonSE.SE_BTNRELEASE);
    }

    /// <summary>
    /// ボーナスボタンタップ
    /// </summary>
    public void onTapBonus()
    {
        // Bonus and option dialogs are opened with no callback object.
        BonusDialog.Instance.OpenDialog(null);
    }

    /// <summary>
    /// オプションボタンタッチDown
    /// </summary>
    public void onTouchDownOption()
    {
        this._optionButton.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        CommonSE.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
    }

    /// <summary>
    /// オプションボタンタッチUp
    /// </summary>
    public void onTouchUpOption()
    {
        this._optionButton.transform.localScale = new Vector3(1f, 1f, 1f);
		CommonSE.Instance.ChangeSE (CommonSE.SE_BTNRELEASE);
    }

    /// <summary>
    /// オプションボタンタップ
    /// </summary>
    public void onTapOption()
    {
        OptionDialog.Instance.OpenDialog(null);
    }

    /// <summary>
    /// はじめからボタンタッチDown
    /// </summary>
    public void onTouchDownStart()
    {
        this._startButton.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        CommonSE.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
    }

    /// <summary>
    /// はじめからボタンタッチUp
    /// </summary>
    public void onTouchUpStart()
    {
        this._startButton.transform.localScale = new Vector3(1f, 1f, 1f);
		CommonSE.Instance.ChangeSE (CommonSE.SE_BTNRELEASE);
    }

    /// <summary>
    /// はじめからボタンタップ
    /// </summary>
    public void onTapStart()
    {
        // The "return to title" prompt offers yes and no; the answer reaches StartCallback.
        AlertDialog.Instance.OpenDialog(StartCallback, AlertDialog.ButtonType.YES_NO, "タイトルに戻りますか？", 0);
    }

    public bool StartCallback(AlertDialog.CurrentStatus sts, int buttonIndex)
    {

        // Only button index 1 loads the Title scene, with the ThinkYurushito transition; any other
        // index does nothing.
        if (buttonIndex == 1)
        {
            SceneLoadManager.Instance.LoadStart("Title", SceneLoadManager.AnimMode.ThinkYurushito, false);
        }

        // Returns true for every answer.
        return true;
    }

    /// <summary>
    /// Same shape as StartCallback: index 1 loads OpeningMovie with the normal transition.
    /// </summary>
    public bool OpeningCallback(AlertDialog.CurrentStatus sts, int buttonIndex)
    {

        if (buttonIndex == 1)
        {
            SceneLoadManager.Instance.LoadStart("OpeningMovie", SceneLoadManager.AnimMode.Normal, false);
        }

        return true;
    }

    /// <summary>
    /// オープニングタッチDown
    /// </summary>
    public void onTouchDownOpening()
    {
        // The opening button has no touch sounds, unlike the other buttons.
        this._openingButton.GetComponent<UniBtn>().OverAnim();
    }

    /// <summary>
    /// オープニングタッチUp
    /// </summary>
    public void onTouchUpOpening()
    {
        this._openingButton.GetComponent<UniBtn>().OutAnim();
    }

    /// <summary>
    /// オープニングタップ
    /// </summary>
    public void onTapOpening()
    {
        AlertDialog.Instance.OpenDialog(OpeningCallback, AlertDialog.ButtonType.YES_NO, "オープニングムービーを\n再生しますか？", 0);
    }

}
