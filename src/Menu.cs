/*
 * Slides the menu buttons into place over the first frames after load, counting frames in
 * _currentFrame and moving each button by a fixed step inside its own frame window. Start moves
 * YurushitoAnimation 1000 units left and sets render queues on three animations; frame 5 moves
 * YurushitoAnimation back. Steps are per frame, not per second, so how long the slide takes
 * depends on frame rate. After frame 14 every mover has stopped and Update only counts.
 */
using UnityEngine;

/// <summary>
/// メニュー演出コントローラー
/// </summary>
public class Menu : MonoBehaviour
{

    /// <summary>
	/// 初回起動フラグ
	/// </summary>
    private bool _isFirstConnecting;

    /// <summary>
    /// 現在のフレーム
    /// </summary>
    private int _currentFrame;

    // Use this for initialization
    void Start()
    {

        //ゆるしとアニメ
        GameObject go = GameObject.Find("YurushitoAnimation");
        // The 1000-unit shift is undone on frame 5 by UpdateAngelAnimation, so the animation sits
        // off its spot for the first four updates.
        Transform cachedTransform = go.transform;
        Vector3 v = cachedTransform.localPosition;
        v.x -= 1000.0f;
        cachedTransform.localPosition = v;
        AddScaleform addScaleform = go.GetComponent<AddScaleform>();
        addScaleform.SetRenderQueue(3002);

        //オプションUI
        go = GameObject.Find("OptionAnimation");
        addScaleform = go.GetComponent<AddScaleform>();
        addScaleform.SetRenderQueue(0);

        //ボーナスUI
        go = GameObject.Find("BonusAnimation");
        addScaleform = go.GetComponent<AddScaleform>();
        addScaleform.SetRenderQueue(0);

    }

    /// <summary>
    /// Angelアニメーションの更新
    /// </summary>
    private void UpdateAngelAnimation()
    {
        // Start runs before the first Update, so frame 1 is the first update and the restore
        // happens exactly once, on the fifth.
        if (this._currentFrame == 5)
        {
            GameObject go = GameObject.Find("YurushitoAnimation");
            Transform cachedTransform = go.transform;
            Vector3 v = cachedTransform.localPosition;
            v.x += 1000.0f;
            cachedTransform.localPosition = v;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The counter goes up before the movers run, so each window below is an inclusive range of
        // frame numbers.
        ++this._currentFrame;

        UpdateAngelAnimation();
        UpdateNoticePos();
        UpdatePresentPos();
        UpdateHelpPos();
        UpdateBonusPos();
        UpdateOptionPos();
        UpdateTitlePos();
        UpdateOpeningPos();
    }

    void UpdateNoticePos()
    {
        // Frames 1 to 7 move it: 7 steps of 90 give +630 in x.
        if (this._currentFrame > 7)
        {
            return;
        }

        GameObject go = GameObject.Find("NoticeButton");
        Transform cachedTransform = go.transform;
        Vector3 v = cachedTransform.localPosition;
        v.x += 90.0f;
        cachedTransform.localPosition = v;
    }

    void UpdatePresentPos()
    {

        // Frames 3 to 9 move it: 7 steps give +630 in x.
        if (this._currentFrame < 3)
        {
            return;
        }

        if (this._currentFrame > 9)
        {
            return;
        }

        GameObject go = GameObject.Find("PresentButton");
        Transform cachedTransform = go.transform;
        Vector3 v = cachedTransform.localPosition;
        v.x += 90.0f;
        cachedTransform.localPosition = v;
    }

    void UpdateHelpPos()
    {

        // Frames 5 to 11 move it: 7 steps give +630 in x.
        if (this._currentFrame < 5)
        {
            return;
        }

        if (this._currentFrame > 11)
        {
            return;
        }

        GameObject go = GameObject.Find("HelpButton");
        Transform cachedTransform = go.transform;
        Vector3 v = cachedTransform.localPosition;
        v.x += 90.0f;
        cachedTransform.localPosition = v;
    }

    void UpdateOptionPos()
    {
        // Frames 1 to 7 move it left: 7 steps give -630 in x.
        if (this._currentFrame > 7)
        {
            return;
        }

        GameObject go = GameObject.Find("OptionButton");
        Transform cachedTransform = go.transform;
        Vector3 v = cachedTransform.localPosition;
        v.x -= 90.0f;
        cachedTransform.localPosition = v;
    }

    void UpdateBonusPos()
    {

        // Frames 3 to 9 move it left, -630 in x in all.
        if (this._currentFrame < 3)
        {
            return;
        }

        if (this._currentFrame > 9)
        {
            return;
        }

        GameObject go = GameObject.Find("BonusButton");
        Transform cachedTransform = go.transform;
        Vector3 v = cachedTransform.localPosition;
        v.x -= 90.0f;
        cachedTransform.localPosition = v;
    }

    void UpdateTitlePos()
    {

        // Frames 11 to 14 move it up: 4 steps of 45 give +180 in y, the last movement of the menu.
        if (this._currentFrame < 11)
        {
            return;
        }

        if (this._currentFrame > 14)
        {
            return;
        }

        GameObject go = GameObject.Find("TitleButton");
        Transform cachedTransform = go.transform;
        Vector3 v = cachedTransform.localPosition;
        v.y += 45.0f;
        cachedTransform.localPosition = v;
    }

    void UpdateOpeningPos()
    {
        // Frames 3 to 9 move it left, -630 in x in all.
        if (this._currentFrame < 3)
        {
            return;
        }

        if (this._currentFrame > 9)
        {
            return;
        }

        GameObject go = GameObject.Find("OpeningButton");
        Transform cachedTransform = go.transform;
        Vector3 v = cachedTransform.localPosition;
        v.x -= 90.0f;
        cachedTransform.localPosition = v;
    }

    public void GoDebug()
    {
        // Loads the "Debugroom" scene with the normal transition animation.
        SceneLoadManager.Instance.LoadStart("Debugroom", SceneLoadManager.AnimMode.Normal, false);
    }

}
