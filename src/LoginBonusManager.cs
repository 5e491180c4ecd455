/*
 * Runs the daily login bonus screen as a state machine that Update advances once per frame. The
 * checkLoginBonus coroutine is the entry point: it waits for LifeRepositories to load, compares
 * the saved last login time, and then either hides this object or prepares the background and sets
 * LOADING. From there Update waits for bonus data, slides the background in, lays out nine bags
 * and waits for a click. TouchBonus then rolls a weighted item, grants it, records it in the
 * history and saves the login time. Later states wait on bag animation labels, show what the other
 * bags held, place the chosen bag on a 15-day calendar, and slide everything out after a final
 * click.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using pumpkin.events;
using pumpkin.display;

//ログインボーナスの進行担当
//このプレハブの直下の子が進行担当かも（暫定）
public class LoginBonusManager : MonoBehaviour
{
    GameObject _prefab;
    #region  プレハブのまとめ
    //進行状況
    enum CurrentStatus
    {
        NONE,
        LOADING,
        MOVINGBEFORE,
        MOVING,
        LANDING,
        SHOWING,
        SELECT,
        SELECTED,
        SELECT_ALL,
        SCALEMOTION,
        CALENDER,
        RESULT,
        CLOSING,
        CLOSED,
    }

    /// <summary>
    /// Starts as NONE, the first enum value, which no case in Update handles. Nothing happens per
    /// frame until checkLoginBonus sets LOADING.
    /// </summary>
    CurrentStatus MyStatus;
    //選んだ箱を取り入れるリスト
    List<GameObject> SelectBonus;

    //アイテムボーナスのプレハブ取り込み
    [SerializeField]
    GameObject BonusContentPrefab;

    //アイテム箱の親
    [SerializeField]
    GameObject ItemParent;

    //背景オブジェクト取り込み
    [SerializeField]
    GameObject LoginBG;

    //ハンドラオブジェクト取り込み
    [SerializeField]
    GameObject LoginEventHendler;
    #endregion

    //ログインボーナスに使うカレンダーの親
    [SerializeField]
    GameObject CalendarParent;



    int TodayMath;
    //選んだボーナス
    GameObject selectedBonus;
    //ログインボーナスJSONの中身
    LoginBonusDataMan bonusList;
    int loginMath;
    /// <summary>
    /// Sum of every item's itemrate, added up in SetBonus. It is the exclusive upper bound of
    /// TouchBonus's random roll.
    /// </summary>
    int RateMax;
    /// <summary>
    /// Tween on the background. MOVING and CLOSED treat it as finished once it is no longer
    /// enabled.
    /// </summary>
    TweenPosition BackPos;

    private System.DateTime _LastTime;
    //前回のログイン時間
    private int savedYear;
    private int savedMonth;
    private int savedDay;
    private int savedHour;
    private int savedMinute;
    private int savedSecond;

    private int logintoday;
    /// <summary>
    /// Counts seconds spent in LANDING. It is set to 0 only in Start.
    /// </summary>
    private float timer;



    //PlayerPrefsから取り出し
    public void GetLastDay()
    {

        // Defaults to 0 when nothing was ever saved. checkLoginBonus treats savedYear 0 as a first
        // run and shows the bonus.
        savedYear = PlayerPrefs.GetInt("__LifeRepositories__LastTime__Year", 0);
        savedMonth = PlayerPrefs.GetInt("__LifeRepositories__LastTime__Month", 0);
        savedDay = PlayerPrefs.GetInt("__LifeRepositories__LastTime__Day", 0);
        savedHour = PlayerPrefs.GetInt("__LifeRepositories__LastTime__Hour", 0);
        savedMinute = PlayerPrefs.GetInt("__LifeRepositories__LastTime__Minute", 0);
        savedSecond = PlayerPrefs.GetInt("__LifeRepositories__LastTime__Second", 0);
        logintoday = PlayerPrefs.GetInt("LoginBonus_ContinuityLoginDay", 1);

        Debug.Log(savedYear + ":" + savedMonth + ":" + savedDay + ":" + savedHour + ":" + savedMinute + ":" + savedSecond);
    }

    //PlayerPrefsに保存
    public void SaveLastDay()
    {
        // Stores the current time from LifeRepositories field by field, under the same keys that
        // GetLastDay reads. The next checkLoginBonus compares against this moment.
        System.DateTime LastTime = Singleton<LifeRepositories>.Instance.GetCurrentDateTime();
        PlayerPrefs.SetInt("__LifeRepositories__LastTime__Year", LastTime.Year);
        PlayerPrefs.SetInt("__LifeRepositories__LastTime__Month", LastTime.Month);
        PlayerPrefs.SetInt("__LifeRepositories__LastTime__Day", LastTime.Day);
        PlayerPrefs.SetInt("__LifeRepositories__LastTime__Hour", LastTime.Hour);
        PlayerPrefs.SetInt("__LifeRepositories__LastTime__Minute", LastTime.Minute);
        PlayerPrefs.SetInt("__LifeRepositories__LastTime__Second", LastTime.Second);

        //ログインを保存
        Singleton<TestGlobalData>.Instance.ContinuityLoginDay++;


        // Writes the changed prefs to disk. The ContinuityLoginDay increment above goes to
        // TestGlobalData, not to a PlayerPrefs key.
        PlayerPrefs.Save();
    }





    //ログインボーナス受け取る確認関数
    public System.Collections.IEnumerator checkLoginBonus()
    {

        logintoday = PlayerPrefs.GetInt("LoginBonus_ContinuityLoginDay", 1);

        // Starts the load. The loop below checks its status once per frame through yield return
        // null until it succeeds or fails.
        Singleton<LifeRepositories>.Instance.LoadData();

        while (true)
        {


            if (Singleton<LifeRepositories>.Instance.GetStatus() == LifeRepositories.DownloadStatus.Success)
            {

                // The saved time is read only after LifeRepositories reports success, and each
                // branch below leaves the loop after running once.
                GetLastDay();

                //ログインしてから日付が変わってなかったらやらない
                if (savedYear == 0 ||
                    LoginEventHendler.GetComponent<LoginBonusRepositories>().CheckPast(savedDay, savedMonth, savedHour))
                {
                    // 読み込み中は非表示なので、表示
                    gameObject.SetActive(true);


                    // ログインボーナス背景を初期化
                    var LoginBGScaleform = LoginBG.GetComponent<AddScaleform>();
                    // Points the background at its SWF and movie class and sets an 800x800 render
                    // texture before the screen is shown.
                    LoginBGScaleform.SwfName = "LoginBonusBack.swf";
                    LoginBGScaleform.MovieClassName = "LoginBonusBack";
                    LoginBGScaleform.RenderTextureHeight = 800;
                    LoginBGScaleform.RenderTextureWidth = 800;

                    // Starts the history load. The LOADING state then polls this same component's
                    // status.
                    LoginEventHendler.GetComponent<LoginBonusRepositories>().LoadLoginBonusHistoryList();

                    MyStatus = CurrentStatus.LOADING;
                    
                    //選んだ箱を入れる配列の準備
                    SelectBonus = new List<GameObject>();
                    
                    BackPos = LoginBG.GetComponent<TweenPosition>();

                    Debug.Log("いきます");
                    break;

                }
                else
                {
                    //前回ログインから日付が変わってなかったらやらない
                    gameObject.SetActive(false);

                    break;
                }

            }
            else if (Singleton<LifeRepositories>.Instance.GetStatus() == LifeRepositories.DownloadStatus.Failure)
            {


                // On a failed load the screen stays hidden and the coroutine ends without starting
                // any state.
                gameObject.SetActive(false);

                yield break;
            }
            yield return null;
        }
    }

    void Start()
    {
        timer = 0;
    }
    // Update is called once per frame
    void Update()
    {
        //ステータスを確認して進行
        switch (MyStatus)
        {
            //読み込み
            case CurrentStatus.LOADING:
                Debug.Log("いきます");
                Debug.Log("LoginEventHendler.GetComponent<LoginBonusRepositories>().GetStatus()" + LoginEventHendler.GetComponent<LoginBonusRepositories>().GetStatus());
                // If the load succeeds but the data is still null, the state stays LOADING and
                // checks again next frame. An ERROR status hides this object.
                if (LoginEventHendler.GetComponent<LoginBonusRepositories>().GetStatus() == LoginBonusRepositories.CurrentStatus.SUCCESS)
                {

                    if (LoginEventHendler.GetComponent<LoginBonusRepositories>().GetLoginData() != null)
                    {
                        bonusList = LoginEventHendler.GetComponent<LoginBonusRepositories>().GetLoginData();

                        MyStatus = CurrentStatus.MOVINGBEFORE;
                    }
                    else
                    {
                        Debug.Log("nuilllllll");
                    }

                }
                else if (LoginEventHendler.GetComponent<LoginBonusRepositories>().GetStatus() == LoginBonusRepositories.CurrentStatus.ERROR)
                {
                    gameObject.SetActive(false);
                }
                break;

            //のぼってくる
            case CurrentStatus.MOVINGBEFORE:
                //図の登場
                BackPos.from = LoginBG.transform.localPosition;
                BackPos.to = Vector3.zero;
                BackPos.ResetToBeginning();
                BackPos.enabled = true;

                // ContinuityLoginDay has not been incremented yet at this point, because
                // SaveLastDay runs later in TouchBonus.
                LoginBonusBack.instance.SetTotalDay(Singleton<TestGlobalData>.Instance.ContinuityLoginDay);
                MyStatus = CurrentStatus.MOVING;
                break;
            //地面にたどり着いたか判定
            case CurrentStatus.MOVING:

                // Waits for the slide-in tween to stop before playing the landing.
                if (!BackPos.enabled)
                {
                    LoginBonusBack.instance.Landing();
                    MyStatus = CurrentStatus.LANDING;
                }
                break;
            //老婆とやり取り
            case CurrentStatus.LANDING:
                timer += Time.deltaTime;

                // Adds a 0.3 second pause after landing before the bags appear.
                if (timer >= 0.3f)
                {
                    MyStatus = CurrentStatus.SHOWING;
                }
                break;
            //アニメーションが終わって
            case CurrentStatus.SHOWING:

                // ShowAnim sets SELECT right away, so this case runs only once.
                LoginBonusBack.instance.Select();
                ShowAnim();
                break;

            //ここでタッチで選択
       

            case CurrentStatus.SELECT:
                // Does nothing here. TouchBonus, called by a bag's click event, moves the state to
                // SELECTED.
                break;
            //選んだボーナスアイテムにポインタが合わさって確定する
            case CurrentStatus.SELECTED:

                // Waits for the chosen bag to reach TurnUp_Get_end. bagIndex then walks through
                // SelectBonus and skips the chosen bag, and every item whose itemtype list is not
                // the same object as getitem opens in the next unchosen bag. For example, with
                // items A, B, C, B drawn and bag 0 chosen: A goes to bag 1, B is skipped, and C
                // goes to bag 2. Bags after the last item are not touched.
                if (selectedBonus.transform.Find("Picture").GetComponent<LoginBonusItemBag>().CheckGetAnim("TurnUp_Get_end"))
                {
                    int bagIndex = 0;
                    //ここで、それぞれの箱の中身をセットしていく
                    foreach (LoginBonusData bonusData in bonusList.item)
                    {
                        if (selectedBonus == SelectBonus[bagIndex])
                            bagIndex++;
                        if (getitem != bonusData.itemtype)
                        {
                            SelectBonus[bagIndex].transform.Find("Picture").GetComponent<LoginBonusItemBag>().NotGetAnim(bonusData.itemtype, bonusData.itemtype.Count);
                            bagIndex++;
                        }
                    }
                    MyStatus = CurrentStatus.SELECT_ALL;
                }
                break;
            //開いた巾着.アイスを押して次に進む
            case CurrentStatus.SELECT_ALL:
                // On the first click, every bag except the chosen one plays Out. Bags are matched
                // by name, and SetBonus gives each one a unique name.
                if (Input.GetMouseButtonDown(0))
                {

                    //選ばれた袋以外の袋アニメーションを流す
                    for (int i = 0; i < SelectBonus.Count; i++)
                    {
                        if (SelectBonus[i].name == selectedBonus.name)
                        {
                            continue;
                        }

                        SelectBonus[i].transform.Find("Picture").GetComponent<LoginBonusItemBag>().EndAnim();
                    }
                    MyStatus = CurrentStatus.RESULT;
                }
                break;
            //衝撃波が終わるので袋が縮小する
            case CurrentStatus.RESULT:


                // Each frame, this scans all bags for Go_ScaleMotion. Once any bag reaches it, the
                // chosen bag moves to (0, 34) over 0.35 s and starts its ScaleMotion.
                foreach (var unit in SelectBonus)
                {
                    if (unit.transform.Find("Picture").GetComponent<LoginBonusItemBag>().CheckGetAnim("Go_ScaleMotion"))
                    {
                        //既読の処理　縮小して表示する
                        TweenPosition unitPos = selectedBonus.GetComponent<TweenPosition>();
                        unitPos.from = selectedBonus.transform.localPosition;
                        unitPos.to = new Vector3(0, 34, 0);
                        unitPos.duration = 0.35f;
                        unitPos.ResetToBeginning();
                        unitPos.enabled = true;

                        selectedBonus.transform.Find("Picture").GetComponent<LoginBonusItemBag>().ScaleAnim();

                        MyStatus = CurrentStatus.SCALEMOTION;
                    }
                }
                break;
            //袋の縮小が終わったらダイアログが出現する
            case CurrentStatus.SCALEMOTION:
                // Once the chosen bag reaches Dialog_Get, the background shows what was drawn.
                if (selectedBonus.transform.Find("Picture").GetComponent<LoginBonusItemBag>().CheckGetAnim("Dialog_Get"))
                {
                    //老婆がダイアログに入ってる
                    LoginBonusBack.instance.TestGet(getitem);

                    MyStatus = CurrentStatus.CALENDER;

                }
                break;
            case CurrentStatus.CALENDER:
                //カレンダーが終わったら袋を動かして
                if (selectedBonus.transform.Find("Picture").GetComponent<LoginBonusItemBag>().CheckGetAnim("Dialog_Calendar"))
                {
                    Debug.Log(bonusList.sp_item );
                    // For example, with ContinuityLoginDay 3 this gives 3, and with 7 it gives 4.
                    LoginBonusBack.instance.Calendar(((5 - (Singleton<TestGlobalData>.Instance.ContinuityLoginDay) + 1) % 5 + 5) % 5, bonusList.sp_item.itemtype);
                    // Lays out all 15 calendar cells before the chosen bag is moved under
                    // CalendarParent.
                    SetCalendar();

                    //カレンダーの配置する場所に移動させる
                    selectedBonus.transform.parent = CalendarParent.transform;

                    // The target follows SetCalendar's grid, using the index (ContinuityLoginDay -
                    // 2) % 15. For example, day 9 gives index 7, which is column 2 and row 1, so
                    // the target is (1, 41).
                    TweenPosition unitPos = selectedBonus.GetComponent<TweenPosition>();
                    unitPos.from = selectedBonus.transform.localPosition;
                    //その日によって配置する場所が変わる
                    unitPos.to = new Vector3(-207 + 104 * ((Singleton<TestGlobalData>.Instance.ContinuityLoginDay - 2) % 5) ,
                        141 - 100 * (((Singleton<TestGlobalData>.Instance.ContinuityLoginDay - 2) % 15) / 5), 0);
                    unitPos.duration = 0.4f;
                    unitPos.ResetToBeginning();
                    unitPos.enabled = true;

                    MyStatus = CurrentStatus.CLOSING;
                }
                break;
            case CurrentStatus.CLOSING:
                // The chosen bag goes back under the background so it slides out with it, to y
                // -1200.
                if (Input.GetMouseButtonDown(0))
                {
                    selectedBonus.transform.parent = LoginBG.transform;

                    BackPos.from = LoginBG.transform.localPosition;
                    BackPos.to = new Vector3(0, -1200, 0);
                    BackPos.ResetToBeginning();
                    BackPos.enabled = true;
                    MyStatus = CurrentStatus.CLOSED;
                }
                break;
            case CurrentStatus.CLOSED:
                // Once the slide-out tween stops, the tutorial mode switches to POST only if it
                // was NONE, and the screen is hidden.
                if (!(BackPos.enabled))
                {
                    if (TutorialController.mymode == TutorialController.Tutorialmode.NONE)
                    {
                        TutorialController.mymode = TutorialController.Tutorialmode.POST;
                    }
                    this.gameObject.SetActive(false);
                }
                break;

        }
    }

    //カレンダーにデータを表示させる
    //一週間分のアイテムをセットするのとも違う

    private void SetCalendar()
    {
        // Requires at least 15 children under CalendarParent. Cell i is placed in a 5-wide, 3-row
        // grid at x = -207 + 104*(i%5), y = 141 - 100*(i/5), then pushed 5 units along z.
        CalendarParent.SetActive(true);
        GameObject CalContent;

        for (int i = 0; i < 15; i++)
        {

            CalContent = CalendarParent.transform.GetChild(i).gameObject;
            CalContent.transform.localPosition = new Vector3(-207 + 104 * (i % 5), 141 - 100 * (i / 5), 0);
            CalContent.transform.localPosition += new Vector3(0, 0, 5f);
            // The label and DayContent count in the same 15-day blocks as the slot index. For
            // example, day 17 gives 16..30.
            CalContent.transform.Find("Label").GetComponent<UILabel>().text = (15 * (((Singleton<TestGlobalData>.Instance.ContinuityLoginDay - 2) / 15)) + (i + 1)).ToString();
            string DayContent = ((15 * (((Singleton<TestGlobalData>.Instance.ContinuityLoginDay - 2) / 15)) + (i + 1))).ToString();
            

            // Cells from index (ContinuityLoginDay - 2) % 15 onward show a silhouette with their
            // day number, and cells 4, 9 and 14 use the Special01–03 variants. For example, day 3
            // gives a cutoff of 1: cell 0 shows history and cells 1 to 14 show silhouettes.
            if (i >= ((Singleton<TestGlobalData>.Instance.ContinuityLoginDay - 2) % 15))
            {
                //完全シルエットにする
                //特別なやつ確認
                if (i == 4)
                    CalContent.transform.Find("Picture").GetComponent<LoginBonusItemBag>().ItemBagsilhouette("Special01", DayContent);
                else if (i == 9)
                    CalContent.transform.Find("Picture").GetComponent<LoginBonusItemBag>().ItemBagsilhouette("Special02", DayContent);
                else if (i == 14)
                    CalContent.transform.Find("Picture").GetComponent<LoginBonusItemBag>().ItemBagsilhouette("Special03", DayContent);
                else
                    CalContent.transform.Find("Picture").GetComponent<LoginBonusItemBag>().ItemBagsilhouette("Normal", DayContent);
            }
            else
            {
                // Cells before the cutoff read history entry i directly, so the history list must
                // hold at least that many entries.
                CalContent.transform.Find("Picture").GetComponent<LoginBonusItemBag>().Idling2Anim(
                    LoginEventHendler.GetComponent<LoginBonusRepositories>().GetUserLoginBonusHistoryList()[i].itemtype,
                    LoginEventHendler.GetComponent<LoginBonusRepositories>().GetUserLoginBonusHistoryList()[i].itemtype.Count);
            }
        }

    }

    //ボーナスの表示関数
    public void ShowAnim()
    {
        //ボーナスのタイプを設定してページに出力
        SetBonus();

        // Moving to SELECT here stops SHOWING from calling this again on the next frame.
        MyStatus = CurrentStatus.SELECT;
    }

    private void SetBonus()
    {

        // RateMax is added to here and never reset.
        foreach (var unit in bonusList.item)
        {
            RateMax += unit.itemrate;
        }

        //箱の数気にしないを挿入メソッドの数だけ設定する 
        for (int i = 0; i < 9; i++)
        {

            // Creates nine bags in a 3x3 grid at x = -186 + 186*(i%3), y = 119 - 134*(i/3), z =
            // -5. For example, i = 4 is placed at (0, -15).
            GameObject SelectContent = NGUITools.AddChild(ItemParent, BonusContentPrefab);

            SelectContent.transform.Find("Picture").GetComponent<LoginBonusItemBag>().IdlingAnim();
            SelectContent.name = BonusContentPrefab.name + i.ToString();
            SelectContent.transform.localPosition = new Vector3((-186 + 186 * (i % 3)), 119 - 134 * (i / 3), -5);

            //選択した際の処理を代入
            EventDelegate SelectEvt = new EventDelegate(this, "TouchBonus");
            // The delegate names TouchBonus and sets its first parameter to this bag, so clicking
            // the bag calls TouchBonus with that bag.
            SelectEvt.parameters[0].obj = SelectContent;
            SelectContent.GetComponent<UIEventTrigger>().onClick.Add(SelectEvt);
            SelectBonus.Add(SelectContent);
        }
    }

    public void CloseAnim()
    {
    }

    private List<int> getcount;
    /// <summary>
    /// The itemtype list of the drawn entry. SELECTED compares it by reference, and SCALEMOTION
    /// passes it to the background.
    /// </summary>
    private List<Dictionary<string, int>> getitem;
    private void TouchBonus(GameObject obj)
    {
        // The roll is 0..RateMax-1, and the first entry whose running total is above the roll
        // wins. For example, rates 50, 30 and 20 give 0..49, 50..79 and 80..99.
        int randomRange = UnityEngine.Random.Range(0, RateMax);
        // The roll happens before this check, but any click outside SELECT returns here, so only
        // the first valid click counts.
        if (MyStatus != CurrentStatus.SELECT)
            return;
        int rateTotal = 0;
        foreach (var unit in SelectBonus)
        {
            // The clicked bag is found by name among the nine bags.
            if (unit.name == obj.name)
            {
                selectedBonus = unit;

                foreach (var bonusData in bonusList.item)
                {

                    rateTotal += bonusData.itemrate;

                    if (randomRange < rateTotal)
                    {
                        getitem = bonusData.itemtype;
                        // Opens the chosen bag with its contents, records the entry in the
                        // history, and grants each key's amount through ItemDataRepositories.
                        selectedBonus.transform.Find("Picture").GetComponent<LoginBonusItemBag>().GetAnim(getitem,getitem.Count);

                        //今日手に入れたアイテムを履歴に入る
                        LoginEventHendler.GetComponent<LoginBonusRepositories>().AddLoginBonusHistoryList(bonusData);

                        foreach (Dictionary<string, int> Unititem in getitem)
                        {
                            foreach (string UnititemKey in Unititem.Keys)
                            {
                                Singleton<ItemDataRepositories>.Instance.AddItems(UnititemKey, Unititem[UnititemKey], true);
                            }
                        }

                        // Stops at the first entry whose running total exceeds the roll. If none
                        // does, nothing is granted, but the code below still runs.
                        break;
                    }
                }

                // Saving here makes the next checkLoginBonus compare against the time of this
                // choice.
                SaveLastDay();

                MyStatus = CurrentStatus.SELECTED;
            }
        }
    }
}
