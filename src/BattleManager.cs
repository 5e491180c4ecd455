/*
 * Runs one puzzle battle between a player and an enemy through a phase delegate that Update
 * invokes every frame, moving between main loop, capture init, capture wait, capture success,
 * ejection and exit. While the main loop is active, callers queue one DamageParameter per cleared
 * group with AddDamage(pieces, chain, charge). ProcDamage then totals the queue into totalDamage
 * and totaldamagepre, clears it, and plays either the charge or the attack effects. The
 * parameterless AddDamage applies the stored total to the enemy, refreshes the HP gauge and starts
 * the floating-number coroutines. The capture button moves the battle into the capture phases, and
 * the capture manager reports back through NoticeCaptureProcessEnd or CallbackCaptureFinish, while
 * TutorialController stage flags cap damage and open dialogs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

/// <summary>
/// バトル中のフラグ管理を行うクラス
/// </summary>
public sealed class BattleManager : MonoBehaviour
{
#region SerializeField
    /// <summary>
    /// パズル管理クラスのプレハブ
    /// </summary>
    [Header("Manager")]
    [Tooltip("パズル管理クラス")]
    [SerializeField] private PazzleManager pazzleManager;

    /// <summary>
    /// 捕獲処理管理クラスのプレハブ
    /// </summary>
    [Tooltip("捕獲処理管理クラス")]
    [SerializeField] private CaptureManager captureManager;

    /// <summary>
    /// プレイヤ動物
    /// </summary>
    [Header("Battle Characters")]
    [Tooltip("プレイヤー")]
    [SerializeField] private PlayerObject battlePlayer;

    /// <summary>
    /// 敵動物
    /// </summary>
    [Tooltip("敵")]
    [SerializeField] private BattleEnemyObject battleEnemy;

    /// <summary>
    /// ピース削除エフェクトのプレハブ
    /// </summary>
    [Tooltip("ピース削除時のエフェクトのPrefab")]
    [Header("Prefab")]
    [SerializeField] private GameObject pieceDestroyEffectPrefab;

    /// <summary>
    /// ストックエフェクトのプレハブ
    /// </summary>
    [Tooltip("ピース削除時のエフェクトのPrefab")]
    [SerializeField] private GameObject pieceDestroyEffectPrefab_Stay;

    /// <summary>
    /// 捕獲ボタンのオブジェクト
    /// </summary>
    [Header("UI")]
    [Tooltip("捕獲ボタン")]
    [SerializeField] private GameObject captureButton;

    /// <summary>
    /// 相手の残りHPゲージ
    /// </summary>
    [Tooltip("体力ゲージ")]
    [SerializeField] private UI2DSprite hitPointGauge;

    /// <summary>
    /// ピース削除時のエフェクトを生成するGameObject
    /// </summary>
    [Header("GameObject")]
    [SerializeField] private GameObject PieceDestroyEffects;
    /// <summary>
    /// ダメージ値を格納する用のGameObject
    /// </summary>
    [SerializeField] private GameObject numberGrid;
    /// <summary>
    /// ダメージ値を格納する用のBaseGameObject
    /// </summary>
    [SerializeField] private GameObject numberBase;
#endregion

    /// <summary>
    /// 流れごとのデリゲート
    /// </summary>
    private Action phase;

    /// <summary>
    /// 合計ダメージ量
    /// チャージかかった後チェインでダメージが増えるのが被るので独立させた
    /// </summary>
    private int totalDamage;

    /// <summary>
    /// Damage from CalcpreTotalDamage, which applies the same formula as totalDamage but without
    /// the 1.5 attribute bonus; DispDamage shows this figure first and then animates it up by 1.5x
    /// when weekflag is set.
    /// </summary>
    private int totaldamagepre;
    /// <summary>
    /// フィーバーフラグ
    /// </summary>
    private bool weekflag;

    /// <summary>
    /// 削除したピースを格納する用
    /// </summary>
    private HashSet<DamageParameter> deletePiacesSet = new HashSet<DamageParameter>();

    /// <summary>
    /// チュートリアル(ゆるしと捕獲）を開始したかどうか。
    /// </summary>
    private bool Tutorial10Flag = false;

    /// <summary>
    /// チャージ率が上限を超えているかどうか
    /// </summary>
    private bool ChargeFlag = false;

    /// <summary>
    /// Pool of effect movers shared by GetSplineCurveMove and GetSplineCurveStay; a member is
    /// handed out again once its IsInit is false.
    /// </summary>
    private HashSet<SplineCurveMove> deleteEffectCache = new HashSet<SplineCurveMove>();

    /// <summary>
    /// Update reads the phase through this property, while every other method in this class assigns
    /// the phase field directly.
    /// </summary>
    private Action CurrentPhase
    {
        get
        {
            return phase;
        }
        set
        {
            phase = value;
        }
    }

#region Method

    /// <summary>
    /// 初期化メソッド
    /// </summary>
    /// <param name="playerShitoID"></param>
    /// <param name="enemyShitoID"></param>
    public void Initialize(int playerShitoID, int enemyShitoID)
    {
        // Drops any entries queued in an earlier battle so ProcDamage totals only pieces cleared
        // in this one.
        deletePiacesSet.Clear();

        // このタイミングでゆるしとの初期化も済ませる
        battleEnemy.Initialize(enemyShitoID);
        // The enemy is initialized and then set with the same id; the player gets the same two
        // calls just below.
        battleEnemy.SetEnemy(enemyShitoID);

        battlePlayer.Initialize(playerShitoID);
        battlePlayer.SetPlayer(playerShitoID);

        // Started as a coroutine because it may have to wait several frames for
        // YurushitoEffects.instance to exist.
        StartCoroutine(EffectChange());

        // ゲーム開始時はフローループから
        phase = PhaseMainLoop;
    }

    /// <summary>
    /// Clears any movie on an effects instance that already exists, then waits one frame at a time
    /// until an instance is present and starts its SetSeason coroutine with the player's attribute.
    /// If no instance ever appears, the coroutine keeps waiting.
    /// </summary>
    IEnumerator EffectChange()
    {

        if (YurushitoEffects.instance != null)
        {
            YurushitoEffects.instance.ClearMovie();
        }

        // Yields null each frame while the instance is missing and breaks out as soon as it is
        // set.
        while(true)
        {
            if(YurushitoEffects.instance == null)
            {
                yield return null;
            }
            else
            {
                break;
            }
        }
        Debug.Log("soi:" + battlePlayer.GetYurushitoAttribute());
        // Attributes 1 to 6 each pass the same number to SetSeason; any other value starts no
        // season effect.
        switch (battlePlayer.GetYurushitoAttribute())
        {
            case 1:
                StartCoroutine(YurushitoEffects.instance.SetSeason(1));
                break;
            case 2:
                StartCoroutine(YurushitoEffects.instance.SetSeason(2));
                break;
            case 3:
                StartCoroutine(YurushitoEffects.instance.SetSeason(3));
                break;
            case 4:
                StartCoroutine(YurushitoEffects.instance.SetSeason(4));
                break;
            case 5:
                StartCoroutine(YurushitoEffects.instance.SetSeason(5));
                break;
            case 6:
                StartCoroutine(YurushitoEffects.instance.SetSeason(6));
                break;
        }
        
    }

    /// <summary>
    /// ダメージを加算するメソッド
    /// </summary>
    /// <param name="deletePieces"></param>
    /// <param name="chainCount"></param>
    /// <param name="chargeCount"></param>
    public void AddDamage(IEnumerable<PieceBase> deletePieces, int chainCount, int chargeCount)
    {
        // Pieces cleared outside the main loop, such as during capture or after exit, add no
        // damage and spawn no effects.
        if (phase != PhaseMainLoop)
        {
            return;
        }

        // One flying effect is spawned per non-null piece before the pieces are counted.
        CreatePieceDestroyEffect(deletePieces);

        // Charge pieces are taken out of the damage count: 5 pieces with 2 charge pieces give a
        // deleteCount of 3.
        var deleteCount = deletePieces.Count() - chargeCount;

        // DamageParameter is a class with no equality override, so the set compares by reference
        // and every call adds its own entry, even when the counts match an earlier one.
        deletePiacesSet.Add(new DamageParameter(deleteCount, chainCount, chargeCount));
    }

    /// <summary>
    /// 指定したネットによる捕獲確率を算出して獲得するメソッド
    /// </summary>
    /// <param name="net">使用するネット</param>
    /// <returns></returns>
    public float GetCaptureProbability(CaptureManager.NetType net)
    {
        // Passes straight through to the enemy, which owns the probability for each net type.
        return battleEnemy.GetCaptureProbability(net);
    }

    /// <summary>
    /// 捕獲処理終了を通知するメソッド
    /// </summary>
    /// <param name="state"></param>
    public void NoticeCaptureProcessEnd(CaptureProcessEndState state)
    {
        // Notifications that arrive while the battle is not waiting on a capture are ignored.
        if (phase != PhaseCaptureProcessWait)
        {
            return;
        }

        // Cancel and Failure both go to PhaseMainReturn, which unpauses the puzzle and rechecks
        // the button. Both success states go to PhaseCaptureSuccess. None, or any undefined value,
        // only logs an error and leaves the phase unchanged.
        switch (state)
        {
            case CaptureProcessEndState.Cancel:
                phase = PhaseMainReturn;
                break;
            case CaptureProcessEndState.Success:
            case CaptureProcessEndState.ReversalSuccess:
                phase = PhaseCaptureSuccess;
            // The capture is recorded in the repository right away, before Update runs
            // PhaseCaptureSuccess on the next frame.
            Singleton<YurushitoRepositories>.Instance.CaptureYurushitoPlayerData(battleEnemy.shitoIndex);
                break;
            case CaptureProcessEndState.Failure:
                phase = PhaseMainReturn;
                break;
            default:
                Debug.LogError("Unknown CaptureProcessEndState: " + state);
                break;
        }
    }

    /// <summary>
    /// プレイヤのモーションを設定する。
    /// </summary>
    /// <param name="motion">設定するモーション</param>
    public void SetPlayerMotion(YurushitoData.YurushitoMotion motion)
    {
        // Uses the AddYurushitoScaleform found among the player's children; the third argument is
        // true for the player and false in the enemy version below.
        battlePlayer.SetMotion(motion, battlePlayer.GetComponentInChildren<AddYurushitoScaleform>(), true);
    }

    /// <summary>
    /// 敵のモーションを設定する。
    /// </summary>
    /// <param name="motion">設定するモーション</param>
    public void SetEnemyMotion(YurushitoData.YurushitoMotion motion)
    {
        battleEnemy.SetMotion(motion, battleEnemy.GetComponentInChildren<AddYurushitoScaleform>(), false);
    }

    /// <summary>
    /// 撃破状態かどうかを確認するメソッド
    /// </summary>
    /// <returns></returns>
    public bool CheckEjection()
    {
        // Reads totalDamage and asks the enemy whether that amount kills it. The queued entries
        // are discarded here even though they play no part in the check.
        int damage = totalDamage;
        deletePiacesSet.Clear();
        return battleEnemy.CheckDead(damage);
    }

    /// <summary>
    /// 削除したピースなどから、戦闘のダメージ処理を行うメソッド
    /// </summary>
    public void ProcDamage()
    {
        // ProcDamage does nothing outside the main loop or when nothing has been queued since the
        // last call.
        if (phase != PhaseMainLoop)
        {
            return;
        }
        if(deletePiacesSet.Count == 0)
        {
            return;
        }

        // Finds the object named "YurushitoEffects" by name on every call. If it is not already
        // under the Player-tagged object, it is moved there with a fixed local offset of (0.05,
        // 0.05, -1) and a scale of (2, 2, 1).
        if (GameObject.Find("YurushitoEffects").transform.parent != GameObject.FindGameObjectWithTag("Player").transform)
        {
            GameObject.Find("YurushitoEffects").transform.parent = GameObject.FindGameObjectWithTag("Player").transform;
            GameObject.Find("YurushitoEffects").transform.localPosition = new Vector3(0.05f, 0.05f, -1f);
            GameObject.Find("YurushitoEffects").transform.localScale = new Vector3(2f, 2f, 1f);
        }

        // The order matters. CalcTotalDamage may set ChargeFlag and weekflag, and
        // CalcpreTotalDamage then sees that ChargeFlag and starts the multiplier display. Both
        // read deletePiacesSet, so the set is cleared only after both have run.
        totalDamage = CalcTotalDamage();
        totaldamagepre = CalcpreTotalDamage();

        // Once the capture tutorial has begun, every hit is zeroed, so the code below always takes
        // the charge branch.
        if (Tutorial10Flag)
        {
            totalDamage = 0;
            totaldamagepre = 0;
        }

        deletePiacesSet.Clear();

        // In the first tutorial stage, before it is finished, damage that would kill is replaced
        // by half of max HP using integer division (101 gives 50), and weekflag is cleared so no
        // bonus animation plays.
        if (TutorialController.nowStage == TutorialController.TutorialStage.STAGE1 && TutorialController.Tutorial1EndFlag == 0 && battleEnemy.CheckDead(totalDamage))
        {
            totalDamage = battleEnemy.GetMaxHP() / 2;
            totaldamagepre = totalDamage;
            weekflag = false;
        }
        // Applies the same cap as above during the capture tutorial stage until Tutorial10EndFlag
        // is set.
        if (TutorialController.nowStage == TutorialController.TutorialStage.STAGE10 && TutorialController.Tutorial10EndFlag == 0 && battleEnemy.CheckDead(totalDamage))
        {
            totalDamage = battleEnemy.GetMaxHP() / 2;
            totaldamagepre = totalDamage;
            weekflag = false;
        }
        // Checked after the tutorial caps. On the next frame Update runs PhaseEjection, which
        // calls ProcGameClear.
        if (battleEnemy.CheckDead(totalDamage))
        {
            phase = PhaseEjection;
        }

        //攻撃かエネルギーチャージ

        if (totalDamage == 0)//エネルギー入ったよ処理
        {
            // A total that truncates to zero, for example when every queued entry was charge
            // pieces or the tutorial zeroed it, plays the charge effect and sound instead of an
            // attack.
            YurushitoEffects.instance.Charge();
            CommonSE.Instance.ChangeSE(CommonSE.SE_CHARGE);
        }
        else//攻撃処理
        {
            // A nonzero total plays the attack motion, the attack effect and the attack sound; the
            // enemy's HP changes only when the parameterless AddDamage runs.
            battlePlayer.SetMotion(YurushitoData.YurushitoMotion.Battle_Attack, battlePlayer.GetComponentInChildren<AddYurushitoScaleform>(), true);
            YurushitoEffects.instance.Attack();
            CommonSE.Instance.ChangeSE(CommonSE.SE_ATTACK);
        }
    }

    /// <summary>
    /// ゆるしとのVP表示と敵ゆるしとの体力削減をします。
    /// </summary>
    public void AddDamage()
    {
        // Applies the totalDamage stored by ProcDamage, so this overload must follow ProcDamage to
        // have any effect.
        battleEnemy.AddDamage(totalDamage);

        //ChargeFlagはフィーバー処理で使うので
        //ここで初期化
        ChargeFlag = false;
        // The gauge is refreshed from the enemy's HP rate after the damage has been applied.
        hitPointGauge.fillAmount = battleEnemy.HitPointRate;

        // Reset so that a second call without a new ProcDamage applies nothing more.
        totalDamage = 0;

        // The boss-only success handling runs only in the scene named "Pazzle_Boss" and only once
        // the enemy reports IsDead.
        if (battleEnemy.IsDead && Application.loadedLevelName == "Pazzle_Boss")
        {
            YurushitoMan.Get(1).P_Catch_Success();

            pazzleManager.SeasonCoreMove();
        }

        // Shows totaldamagepre, which excludes the attribute bonus; DispDamage adds the 1.5x step
        // visually when weekflag is set.
        StartCoroutine(DispDamage(totaldamagepre));

        // The first-stage tutorial dialog opens once: puzzle events are turned off, and the end
        // flag is set to 1 so this block is skipped afterwards. AlertDialogCloseCallback turns
        // events back on.
        if (TutorialController.nowStage == TutorialController.TutorialStage.STAGE1 && TutorialController.Tutorial1EndFlag == 0)
        {
            pazzleManager.ChangeNoneEvent();
            SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialogStage1(AlertDialogCloseCallback, AlertDialog.ButtonType.OK, string.Empty);
            TutorialController.Tutorial1EndFlag = 1;
        }

        //捕獲ボタン表示処理
        CheckCaptureButtonShow();
    }
    //AlertDialog用
    //OKを押すとボタンを有効化
    public bool AlertDialogCloseCallback(AlertDialog.CurrentStatus sts, int buttonIndex)
    {
        // Button index 0 restores the puzzle's main event handling and returns true; any other
        // index keeps events off and returns false.
        if (buttonIndex == 0)
        {
            pazzleManager.ChangeMainEvent();
            return true;
        }
        else
        {

            pazzleManager.ChangeNoneEvent();
            return false;
        }
    }

    /// <summary>
    /// ダメージを飛ばすメソッド
    /// </summary>
    /// <returns></returns>
    IEnumerator DispDamage(int damage)
    {
        // Builds one sprite per digit, starting from the ones digit: for 347, nums[0] shows 7,
        // nums[1] shows 4 and nums[2] shows 3, each using the font array picked by the player's
        // attribute.
        string damageText = damage.ToString();

        float predamage = damage;

        // Holds up to six digit objects, indexed from the ones digit upward.
        GameObject[] nums = new GameObject[6];
        // The grid is positioned relative to the enemy and then reparented to the camera; Unity's
        // parent setter keeps the world position, so the number starts at the enemy but lives
        // under the camera. The scale is reset after the move.
        GameObject numGrid = NGUITools.AddChild(battleEnemy.gameObject, pazzleManager.numberGrid);
        float AnimTimer = 0;

        numGrid.transform.localPosition = new Vector3(0, 0, -0.01f);
        numGrid.transform.parent = GameObject.Find("Flash Root/Camera").transform;
        numGrid.transform.localScale = new Vector3(1, 1, 1);

        numGrid.layer = 9;

        for (int i = 0; i < damageText.Length; i++)
        {
            nums[i] = NGUITools.AddChild(numGrid, pazzleManager.numberBase);
            nums[i].transform.localPosition -= new Vector3(3 * i, 0, -5);
            nums[i].name = "Number" + i.ToString();
            nums[i].layer = 9;
            nums[i].renderer.material.renderQueue = 3000;

            switch (battlePlayer.GetYurushitoAttribute())
            {
                case 1:
                    nums[i].GetComponent<UISprite>().spriteName = FontManager.SpringFontsName[int.Parse(damageText.Substring(damageText.Length - i - 1, 1))];
                    break;

                case 2:
                    nums[i].GetComponent<UISprite>().spriteName = FontManager.SummerFontsName[int.Parse(damageText.Substring(damageText.Length - i - 1, 1))];
                    break;

                case 3:
                    nums[i].GetComponent<UISprite>().spriteName = FontManager.AutumnFontsName[int.Parse(damageText.Substring(damageText.Length - i - 1, 1))];
                    break;

                case 4:
                    nums[i].GetComponent<UISprite>().spriteName = FontManager.WinterFontsName[int.Parse(damageText.Substring(damageText.Length - i - 1, 1))];
                    break;

                case 5:
                    nums[i].GetComponent<UISprite>().spriteName = FontManager.MoonFontsName[int.Parse(damageText.Substring(damageText.Length - i - 1, 1))];
                    break;

                case 6:
                    nums[i].GetComponent<UISprite>().spriteName = FontManager.AllFontsName[int.Parse(damageText.Substring(damageText.Length - i - 1, 1))];
                    break;
            }

            nums[i].GetComponent<UISprite>().MakePixelPerfect();
            nums[i].transform.localScale = new Vector3(0.7f, 0.7f, 1);
        }

        int predamagelength = damageText.Length;

        numGrid.GetComponent<UIGrid>().enabled = true;

        // Raises the grid 34 units over one second. When the tween finishes, the EventDelegate
        // calls MoveEndPieceDamage by name with the grid as its argument, which destroys the grid.
        TweenPosition.Begin(numGrid, 1, numGrid.transform.localPosition + new Vector3(0, 34, -0.01f));

        EventDelegate numMoveEnd = new EventDelegate(this, "MoveEndPieceDamage");
        numMoveEnd.parameters[0].obj = numGrid;
        numGrid.GetComponent<TweenPosition>().onFinished.Add(numMoveEnd);

        // The number rises alone for 0.2 seconds before any bonus animation starts.
        yield return new WaitForSeconds(0.2f);

        // The bonus animation plays the bonus sound, doubles the grid's scale over 0.5 seconds and
        // counts the value from totaldamagepre up to 1.5x over about 0.1 seconds of accumulated
        // frame time. For example, 200 counts up to 300.
        if (weekflag)
        {
            CommonSE.Instance.ChangeSE(CommonSE.SE_WEEKHIT);
            TweenScale.Begin(numGrid, 0.5f, numGrid.transform.localScale * 2);
            while (AnimTimer <= 0.1f)
            {
                if (AnimTimer < 0.1f)
                {
                    AnimTimer += Time.deltaTime;
                }
                else if (AnimTimer > 0.1f)
                {
                    AnimTimer = 0.1f;
                }

                // Linear interpolation toward 1.5x: with 200 at timer 0.05 this gives 200 + 100 *
                // 0.5 = 250, and the next check clamps any overshoot to the target.
                if (predamage < totaldamagepre * 1.5f)
                {
                    predamage = totaldamagepre + (totaldamagepre * 1.5f - totaldamagepre) * (AnimTimer / 0.1f);
                }
                if (predamage > totaldamagepre * 1.5f)
                {
                    predamage = totaldamagepre * 1.5f;
                }

                // Flooring keeps the float's text free of a decimal point, so each character can
                // go through int.Parse as a digit.
                predamage = Mathf.FloorToInt(predamage);

                // When the count gains a digit, for example from 99 to 148, one new digit object
                // is added at the next index, placed at x -100, and the grid is re-enabled so it
                // lays the digits out again.
                if (predamagelength < predamage.ToString().Length)
                {
                    predamagelength = predamage.ToString().Length;
                    nums[predamagelength - 1] = NGUITools.AddChild(numGrid, pazzleManager.numberBase);
                    nums[predamagelength - 1].transform.localPosition = new Vector3(-100, 0, -0.01f);
                    (nums[predamagelength - 1]).name = "Number" + (predamagelength - 1).ToString();
                    nums[predamagelength - 1].GetComponent<UISprite>().MakePixelPerfect();
                    nums[predamagelength - 1].transform.localScale = Vector3.one * 0.7f;

                    numGrid.GetComponent<UIGrid>().enabled = true;
                }

                // Rewrites every digit sprite for the current value and yields after each digit,
                // so one full refresh is spread over several frames.
                for (int i = 0; i < predamagelength; i++)
                {
                    if (nums[i] != null) {
                        nums[i].layer = 9;
                        nums[i].renderer.material.renderQueue = 40000;

                        switch (battlePlayer.GetYurushitoAttribute())
                        {
                            case 1:
                                nums[i].GetComponent<UISprite>().spriteName = FontManager.SpringFontsName[int.Parse(predamage.ToString().Substring(predamage.ToString().Length - i - 1, 1))];
                                break;

                            case 2:
                                nums[i].GetComponent<UISprite>().spriteName = FontManager.SummerFontsName[int.Parse(predamage.ToString().Substring(predamage.ToString().Length - i - 1, 1))];
                                break;

                            case 3:
                                nums[i].GetComponent<UISprite>().spriteName = FontManager.AutumnFontsName[int.Parse(predamage.ToString().Substring(predamage.ToString().Length - i - 1, 1))];
                                break;

                            case 4:
                                nums[i].GetComponent<UISprite>().spriteName = FontManager.WinterFontsName[int.Parse(predamage.ToString().Substring(predamage.ToString().Length - i - 1, 1))];
                                break;

                            case 5:
                                nums[i].GetComponent<UISprite>().spriteName = FontManager.MoonFontsName[int.Parse(predamage.ToString().Substring(predamage.ToString().Length - i - 1, 1))];
                                break;

                            case 6:
                                nums[i].GetComponent<UISprite>().spriteName = FontManager.AllFontsName[int.Parse(predamage.ToString().Substring(predamage.ToString().Length - i - 1, 1))];
                                break;
                        }
                    }
                    yield return null;
                }
            }
            // Cleared once the animation ends; only CalcTotalDamage sets it again.
            weekflag = false;
            yield return null;
        }
    }

    /// <summary>
    /// 数値を飛ばしたあと数値を消すメソッド
    /// </summary>
    /// <param name="numgrid"></param>
    void MoveEndPieceDamage(GameObject numgrid)
    {
        // Destroying the grid also removes every digit object under it; assigning null only
        // affects the local parameter.
        Destroy(numgrid);
        numgrid = null;
    }

    public PlayerObject GetPlayerObject()
    {
        return battlePlayer;
    }

    /// <summary>
    /// Hides the capture button before any battle starts. If the repository has not loaded every
    /// record, it starts a load with an empty callback and does not wait for it.
    /// </summary>
    private void Awake()
    {
        // 捕獲ボタン非表示
        SetCaptureButtonActive(false);

        // 全ゆるしと読み込んでない場合は読んでおく
        if (!Singleton<YurushitoRepositories>.Instance.IsAllDataLoad())
        {
            Singleton<YurushitoRepositories>.Instance.AllLoadYurushitoData(() =>
            {
            });
        }
    }

    private void Update()
    {
        // While the capture tutorial is running, the puzzle's events are turned off again on every
        // frame.
        if (Tutorial10Flag)
        {
            pazzleManager.ChangeNoneEvent();
        }
        // A null phase, set by PhaseExit, stops all per-frame battle work.
        if (CurrentPhase != null)
        {
            CurrentPhase();
        }
    }

    /// <summary>
    /// ダメージを計算するメソッド
    /// </summary>
    /// <param name="param"></param>
    /// <returns></returns>
    private int CalcDamage(DamageParameter param)
    {
        // Base damage is attack power times deleted pieces. The chain multiplier is 0.25 * (chain
        // + 3), so chain 1 gives 1.0 and chain 5 gives 2.0, and ChargePower is applied when
        // ChargeFlag is set. With attack 10, 4 pieces and chain 1 the result is 40, and the
        // product is truncated toward zero.
        int baseDamage = battlePlayer.AttackPower * param.DeleteCount;
        float chainMagnification = 0.25f * (param.ChainCount + 3);
        double chargeMagnification = 1.0d;

        if (ChargeFlag)
        {
            chargeMagnification = battlePlayer.ChargePower;
        }

        double value = baseDamage * chainMagnification * chargeMagnification;
        return (int)value;
    }

    /// <summary>
    /// Starts the puzzle manager's game-clear coroutine and moves to PhaseExit, so the next Update
    /// hides the button and clears the phase.
    /// </summary>
    private void ProcGameClear()
    {
        StartCoroutine(pazzleManager.NoticeGameClear());
        phase = PhaseExit;
    }

    /// <summary>
    /// 捕獲ボタンが押せるのかチェックするメソッド
    /// </summary>
    private void CheckCaptureButtonShow()
    {
        // The button is shown only when the enemy is alive, can be captured and the game is
        // enabled; this method never hides it.
        bool isEnableButton = !battleEnemy.IsDead && battleEnemy.CanCapture && pazzleManager.IsGameEnabled;
        if (isEnableButton)
        {
            //捕獲ボタン表示される条件になったときチュートリアルフラグ発動
            if ((TutorialController.nowStage == TutorialController.TutorialStage.STAGE10) && (TutorialController.Tutorial10EndFlag == 0))
            {
                // The capture tutorial dialog opens each time the button qualifies, as long as
                // Tutorial10EndFlag is still 0; this file never changes that flag.
                SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialogTutorial(SingletonMonoBehaviour<AlertDialog>.Instance.AlertDialogCloseCallback, 
                                                                                AlertDialog.ButtonType.OK, 
                                                                                "「Catch!」の表示が出たら\n捕獲のチャンス！\nゆるボールを使って捕獲して\nゆるしと仲間にしよう！\n\nゆるしとのHPが少ないほど\n捕獲できる確率がアップ！\n",
                                                                                SingletonMonoBehaviour<AlertDialog>.Instance.pazzledialogPosY, 323, 252);
                if (TutorialController.Tutorial10EndFlag == 0)
                {
                    // Gives one capture ball when the player holds none, so at least one is
                    // available for the tutorial capture.
                    if (Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.CAPTURE_BALL) < 1)
                    {
                        Singleton<ItemDataRepositories>.Instance.AddItem(ItemDataRepositories.CAPTURE_BALL, true);
                    }
                }


                // 捕獲ボタン付近の光る表示を上に持っていきたいので、デシジョン用のボタンを実体化

                //ボタンをSetActive(false)すると、表示・挙動は消えるため、下記でボタンを2つ実体化して、表示を使い回して使用。

                GameObject captureDecisionPrefab = (GameObject)Resources.Load("Pazzle/capturehint");
                // Loads the hint prefab from Resources, adds it under the capture button, moves it
                // 4 units back in z and narrows its x scale to 0.8.
                GameObject captureDecision = NGUITools.AddChild(captureButton, captureDecisionPrefab);
                captureDecision.transform.localPosition = Vector3.back * 4;
                
                Vector3 localScale = captureDecision.transform.localScale;
                localScale.x = 0.8f;
                captureDecision.transform.localScale = localScale;

                // Once set, ProcDamage zeroes all damage and Update disables puzzle events every
                // frame; nothing in this file clears the flag again.
                Tutorial10Flag = true;
            }
            SetCaptureButtonActive(true);
        }
    }

    /// <summary>
    /// 捕獲ボタンの表示を更新するメソッド
    /// </summary>
    /// <param name="isActive"></param>
    private void SetCaptureButtonActive(bool isActive)
    {
        captureButton.SetActive(isActive);
    }

    /// <summary>
    /// ピースを削除した際のエフェクトを実体化するメソッド
    /// </summary>
    /// <param name="deletePieces"></param>
    private void CreatePieceDestroyEffect(IEnumerable<PieceBase> deletePieces)
    {
        // Each non-null piece gets one pooled mover that starts at the piece's world position and
        // follows the player's transform.
        foreach (var piece in deletePieces)
        {
            // チャージの消去に関して、オブジェクトが存在しない、アクティブでない場合に
            // 省いているだけ
            if (piece == null)
            {
                continue;
            }

            var move = GetSplineCurveMove();
            move.Initialize(piece.transform.position, battlePlayer.transform, SplineCurveMove.PositionType.Position);
        }
    }

    /// <summary>
    /// ゆるしとに吸い込まれる動きをする移動クラスを返すメソッド
    /// </summary>
    /// <returns></returns>
    private SplineCurveMove GetSplineCurveMove()
    {
        // Reuses any pooled mover whose IsInit is false; HashSet order is unspecified, so which
        // idle one is picked is arbitrary. If none is idle, a new one is created from the moving
        // prefab under PieceDestroyEffects and added to the pool.
        var result = deleteEffectCache.FirstOrDefault(a => !a.IsInit);

        if (result == null)
        {
            var obj = NGUITools.AddChild(PieceDestroyEffects, pieceDestroyEffectPrefab);
            result = obj.GetComponent<SplineCurveMove>();
            deleteEffectCache.Add(result);
        }

        return result;
    }

    /// <summary>
    /// ゆるしとに吸い込まれずその場に止まる動きをする移動クラスを返すメソッド
    /// </summary>
    /// <returns></returns>
    private SplineCurveMove GetSplineCurveStay()
    {
        // Draws from the same pool as GetSplineCurveMove, so an idle mover made from either prefab
        // may be returned; the stay prefab is used only when a new mover has to be created.
        var result = deleteEffectCache.FirstOrDefault(a => !a.IsInit);

        if (result == null)
        {
            var obj = NGUITools.AddChild(PieceDestroyEffects, pieceDestroyEffectPrefab_Stay);
            result = obj.GetComponent<SplineCurveMove>();
            deleteEffectCache.Add(result);
        }

        return result;
    }

    /// <summary>
    /// 削除したピースからダメージ量を計算し返すメソッド
    /// </summary>
    /// <returns></returns>
    int CalcTotalDamage()
    {
        // Sums DeleteCount * AttackPower over all entries and applies 1.0 + 0.05 per entry beyond
        // the first. ChargePower applies once ChargeFlag is set, and a 1.5x bonus applies, also
        // setting weekflag, when the attributes match and are not 5, or when the player's
        // attribute is 6. Example: attack 10, entries of 3 and 4, attribute 2 on both sides gives
        // 70 * 1.05 * 1.5 = 110.25, which becomes 110.
        int deleteTotalCount = 0;
        int chargeTotalCount = 0;

        float endDamageValue = 0;
        float normalDamage = 1.0f;
        float ChargeDamage = 1.0f;
        float AttackRateDamage = 1.0f;

        foreach (var param in deletePiacesSet)
        {
            deleteTotalCount += param.DeleteCount * battlePlayer.AttackPower;
            if (param.ChargeCount > 0)
            {
                chargeTotalCount += param.ChargeCount;
            }
        }

        // ProcDamage returns before calling this on an empty set, so the count is at least 1 here;
        // three entries give 1.10.
        normalDamage = 1.0f + ((deletePiacesSet.Count - 1) * 0.05f);

        // Charge pieces are pooled across entries, so 2 plus 1 reaches the threshold of 3.
        // ChargeFlag stays true until the parameterless AddDamage resets it.
        if (chargeTotalCount >= 3)
        {
            ChargeFlag = true;
        }

        if (ChargeFlag)
        {
            ChargeDamage = (float)battlePlayer.ChargePower;
        }

        if ((battlePlayer.GetYurushitoAttribute() == battleEnemy.GetYurushitoAttribute() && 
            battlePlayer.GetYurushitoAttribute() != 5) || 
            battlePlayer.GetYurushitoAttribute() == 6)
        {
            AttackRateDamage = 1.5f;
            weekflag = true;
        }

        endDamageValue = deleteTotalCount * normalDamage * ChargeDamage * AttackRateDamage;

        return (int)endDamageValue;
    }

    /// <summary>
    /// Repeats the CalcTotalDamage total without the attribute bonus and without touching weekflag,
    /// and starts the multiplier display for a nonzero base. With the example above it returns
    /// (int)73.5, which is 73.
    /// </summary>
    int CalcpreTotalDamage()
    {
        int deleteTotalCount = 0;
        int chargeTotalCount = 0;

        float endDamageValue = 0;
        float normalDamage = 1.0f;
        float ChargeDamage = 1.0f;
        float AttackRateDamage = 1.0f;

        foreach (var param in deletePiacesSet)
        {
            deleteTotalCount += param.DeleteCount * battlePlayer.AttackPower;
            if (param.ChargeCount > 0)
            {
                chargeTotalCount += param.ChargeCount;
            }
        }

        normalDamage = 1.0f + ((deletePiacesSet.Count - 1) * 0.05f);

        if (chargeTotalCount >= 3)
        {
            ChargeFlag = true;
        }

        if (ChargeFlag)
        {
            ChargeDamage = (float)battlePlayer.ChargePower;
        }

        if (deleteTotalCount != 0)
        {
            // Rounds the combined rate to two decimals through an invariant "f2" round trip, so
            // the display receives a value such as 1.05 instead of float noise; normal 1.05 with
            // charge 2 gives "2.10", which parses to 2.1.
            float calcrate = float.Parse((normalDamage * ChargeDamage).ToString("f2", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            StartCoroutine(DispPlayerMath(deleteTotalCount, calcrate, deletePiacesSet.Count));
        }

        endDamageValue = deleteTotalCount * normalDamage * ChargeDamage * AttackRateDamage;

        return (int)endDamageValue;
    }


    /// <summary>
    /// Next to the player it shows the base damage, the combined rate with a prefix sprite and the
    /// combo count. After 0.3 seconds it grows and fades the rate, grows the combo, and counts the
    /// base up to damage * rate over 0.3 seconds, then destroys the three grids half a second
    /// later.
    /// </summary>
    IEnumerator DispPlayerMath(int damage,float AttackRate,int chaincount)
    {
        string damageText = damage.ToString();
        float predamage = damage;

        GameObject[] damagenums = new GameObject[6];
        GameObject[] AttackRatenums = new GameObject[6];
        GameObject[] ChainCounts = new GameObject[6];

        GameObject numGrid_Damage = NGUITools.AddChild(battlePlayer.gameObject, pazzleManager.numberGrid);
        numGrid_Damage.transform.localPosition = new Vector3(14, 24, 0);

        GameObject numGrid_AttackRate = NGUITools.AddChild(battlePlayer.gameObject, pazzleManager.numberGrid);
        numGrid_AttackRate.transform.localPosition = new Vector3(24, -22, 0);

        GameObject batsufont = NGUITools.AddChild(battlePlayer.gameObject, pazzleManager.numberBase);
        batsufont.transform.localPosition =  new Vector3(-28, -22, 0);
        batsufont.GetComponent<UISprite>().spriteName = FontManager.AttackRateFontsName[11];
        batsufont.GetComponent<UISprite>().MakePixelPerfect();

        GameObject numGrid_Combo = NGUITools.AddChild(battlePlayer.gameObject, pazzleManager.numberGrid);
        numGrid_Combo.transform.localPosition = new Vector3(102, 112, 0);

        GameObject combofont = NGUITools.AddChild(battlePlayer.gameObject, pazzleManager.numberBase);
        combofont.transform.localPosition = new Vector3(20, 114, 0);
        combofont.GetComponent<UISprite>().spriteName = FontManager.comboFontName;
        combofont.GetComponent<UISprite>().MakePixelPerfect();

        #region BaseAttackPowerFont
        for (int i = 0; i < damageText.Length; i++)
        {
            damagenums[i] = NGUITools.AddChild(numGrid_Damage, pazzleManager.numberBase);
            // Digits are placed 24 units apart from right to left, starting from the ones digit at
            // x 24.
            damagenums[i].transform.localPosition = new Vector3(24 + (-24) * i, 0, 5);
            damagenums[i].name = "Attack";
            damagenums[i].layer = 9;
            damagenums[i].renderer.material.renderQueue = 40000;

            damagenums[i].GetComponent<UISprite>().spriteName = SingletonMonoBehaviour<FontManager>.Instance.ReturnSpriteName(battlePlayer.GetYurushitoAttribute(), int.Parse(damageText.Substring(damageText.Length - i - 1, 1)));
            damagenums[i].GetComponent<UISprite>().MakePixelPerfect();
            damagenums[i].transform.localScale = new Vector3(0.7f, 0.7f, 1);
        }

        #endregion

        #region AttackRateFont

        // Invariant formatting guarantees a '.' separator: 2.1 becomes "2.1", so i 0 is '1', i 1
        // is '.' and i 2 is '2'.
        for (int i = 0; i < AttackRate.ToString(CultureInfo.InvariantCulture).Length; i++)
        {
            AttackRatenums[i] = NGUITools.AddChild(numGrid_AttackRate, pazzleManager.numberBase);
            AttackRatenums[i].name = "AttackRate";
            AttackRatenums[i].layer = 9;
            AttackRatenums[i].renderer.material.renderQueue = 40000;
            
            //ピリオドだけしずくに変換
            if (AttackRate.ToString(CultureInfo.InvariantCulture).Substring(AttackRate.ToString(CultureInfo.InvariantCulture).Length - i - 1, 1) == ".")
            {
                // The separator gets its own sprite and sits 10 units lower than the digits.
                AttackRatenums[i].GetComponent<UISprite>().spriteName = FontManager.AttackRateFontsName[10];
                AttackRatenums[i].transform.localPosition = new Vector3(24 - 24 * i, -10, 5);
            }
            else
            {
                AttackRatenums[i].GetComponent<UISprite>().spriteName = FontManager.AttackRateFontsName[int.Parse(AttackRate.ToString(CultureInfo.InvariantCulture).Substring(AttackRate.ToString(CultureInfo.InvariantCulture).Length - i - 1, 1))];
                AttackRatenums[i].transform.localPosition = new Vector3(24 - 24 * i, 0, 5);
            }
            AttackRatenums[i].GetComponent<UISprite>().MakePixelPerfect();
            AttackRatenums[i].transform.localScale = new Vector3(0.7f, 0.7f, 1);
        }
        #endregion

        #region combo

        // The combo figure is the number of queued entries, drawn digit by digit from the right.
        for (int i = 0; i < chaincount.ToString().Length; i++)
        {
            ChainCounts[i] = NGUITools.AddChild(numGrid_Combo, pazzleManager.numberBase);
            ChainCounts[i].transform.localPosition -= new Vector3(-24 + 24 * i, 0, 5);
            ChainCounts[i].name = "chaincount";
            ChainCounts[i].layer = 9;
            ChainCounts[i].renderer.material.renderQueue = 40000;

            ChainCounts[i].GetComponent<UISprite>().spriteName = FontManager.ComboFontsName[int.Parse(chaincount.ToString().Substring(chaincount.ToString().Length - i - 1, 1))];
            ChainCounts[i].GetComponent<UISprite>().MakePixelPerfect();
        }
        #endregion

        #region PlayerTeccku
        
        numGrid_Combo.GetComponent<UIGrid>().enabled = true;
        numGrid_Combo.GetComponent<UIGrid>().enabled = false;

        // The prefix sprites become children of their grids, so the scale tweens and the fade loop
        // below also affect them, and destroying the grids removes them too.
        combofont.transform.parent = numGrid_Combo.transform;
        batsufont.transform.parent = numGrid_AttackRate.transform;

        //各部が表示されてから移動を開始する
        //そうでないと移動しているように見えない

        yield return new WaitForSeconds(0.3f);

        // The rate grows to 1.6x over 0.6 seconds while the combo grows to 1.2x over 0.3 seconds.
        TweenScale.Begin(numGrid_AttackRate.gameObject, 0.6f, Vector3.one * 1.6f);
        TweenScale.Begin(numGrid_Combo.gameObject, 0.3f, Vector3.one * 1.2f);

        for (int i = 0; i < numGrid_AttackRate.transform.childCount; i++)
        {
            TweenAlpha.Begin(numGrid_AttackRate.transform.GetChild(i).gameObject, 0.4f, 0f);
        }

        float timer = 0;

        // For the first 0.3 seconds the value is interpolated. Once the timer reaches 0.3 it jumps
        // to 0.5 with the final value, which ends the loop after that frame. Damage 70 at rate
        // 1.05 reads 71 at 0.15 seconds and 73 at the end.
        while (timer < 0.5f)
        {
            timer += Time.deltaTime;

            if (timer < 0.3f)
            {
                predamage = damage + (damage * AttackRate - damage) * (timer / 0.3f);
            }
            else if (timer <= 0.5f)
            {
                timer = 0.5f;
                predamage = damage * AttackRate;
            }

            predamage = Mathf.FloorToInt(predamage);

            for (int i = 0; i < predamage.ToString().Length; i++)
            {
                // Digits added by the count-up are created at x -100, and the grid is re-enabled
                // so it places them.
                if (damagenums[i] == null)
                {
                    damagenums[i] = NGUITools.AddChild(numGrid_Damage, pazzleManager.numberBase);
                    damagenums[i].transform.localPosition = new Vector3(-100, 0, 0);
                }

                damagenums[i].GetComponent<UISprite>().spriteName = SingletonMonoBehaviour<FontManager>.Instance.ReturnSpriteName(battlePlayer.GetYurushitoAttribute(), int.Parse(predamage.ToString().Substring(predamage.ToString().Length - i - 1, 1)));
                damagenums[i].GetComponent<UISprite>().MakePixelPerfect();
                damagenums[i].transform.localScale = new Vector3(0.7f, 0.7f, 1);
                numGrid_Damage.GetComponent<UIGrid>().enabled = true;
           }

           yield return null;
        }
        #endregion

        yield return new WaitForSeconds(0.5f);

        // Destroying the three grids also removes their digit children and both prefix sprites.
        Destroy(numGrid_Damage);
        Destroy(numGrid_Combo);
        Destroy(numGrid_AttackRate);
        yield return null;
    }

    /// <summary>
    /// メインフローに戻るメソッド
    /// </summary>
    private void PhaseMainReturn()
    {
        // Runs for a single frame after a cancelled or failed capture: it unpauses the puzzle,
        // re-evaluates the capture button and returns to the main loop.
        pazzleManager.NoticeGamePause(false);
        CheckCaptureButtonShow();
        phase = PhaseMainLoop;
    }

    /// <summary>
    /// メインフローループフェーズ
    /// </summary>
    private void PhaseMainLoop()
    {
    }

    /// <summary>
    /// 撃退時フェーズ
    /// </summary>
    private void PhaseEjection()
    {
        // Runs once, because ProcGameClear immediately replaces the phase with PhaseExit.
        ProcGameClear();
    }

    /// <summary>
    /// 捕獲行動の初期化メソッド
    /// </summary>
    private void PhaseCaptureInit()
    {
        // Runs once: it hides the button, pauses the puzzle, starts the capture with this manager
        // as the owner, gives the capture manager to the effects object and then waits for the
        // capture to report back.
        SetCaptureButtonActive(false);
        pazzleManager.NoticeGamePause(true);
        captureManager.CaptureStart(this);
        YurushitoEffects.instance.SetCaptureManager(captureManager);
        phase = PhaseCaptureProcessWait;
    }

    /// <summary>
    /// 捕獲成功時フェーズ
    /// </summary>
    private void PhaseCaptureSuccess()
    {
        // The puzzle is unpaused before the clear is reported, since PhaseCaptureInit had paused
        // it.
        pazzleManager.NoticeGamePause(false);
        ProcGameClear();
    }

    /// <summary>
    /// 捕獲プロセス待機時フェーズ
    /// </summary>
    private void PhaseCaptureProcessWait()
    {
    }

    /// <summary>
    /// 終了時実行フェーズ
    /// </summary>
    private void PhaseExit()
    {
        // Hides the button one last time and clears the phase, after which Update runs no phase at
        // all.
        SetCaptureButtonActive(false);
        phase = null;
    }

    /// <summary>
    /// 捕獲ボタンコールバック
    /// </summary>
    public void CallbackCaptureButton()
    {
        //チュートリアルの処理
        if ((TutorialController.nowStage == TutorialController.TutorialStage.STAGE10) && (TutorialController.Tutorial10EndFlag == 0) && (phase == PhaseMainLoop))
        {
            // During the capture tutorial the button works without checking IsGameEnabled and also
            // closes the tutorial dialog.
            phase = PhaseCaptureInit;
            SingletonMonoBehaviour<AlertDialog>.Instance.CloseDialog();
            return;
        }

        // Outside that case, presses are ignored while the game is disabled or when the main loop
        // is not running.
        if (!pazzleManager.IsGameEnabled)
        {
            return;
        }
        if (phase == PhaseMainLoop)
        {
            phase = PhaseCaptureInit;

            if ((TutorialController.nowStage == TutorialController.TutorialStage.STAGE10) && (TutorialController.Tutorial10EndFlag == 0))
            {
                SingletonMonoBehaviour<AlertDialog>.Instance.CloseDialog();
            }
        }
    }


    /// <summary>
    /// 捕獲終了時コールバック
    /// </summary>
    public void CallbackCaptureFinish()
    {
        // Finishing is accepted only while waiting on a capture, and it goes straight to PhaseExit
        // without passing through the success or return phases.
        if (phase == PhaseCaptureProcessWait)
        {
            phase = PhaseExit;
        }
    }

    // ダメージ表示一時保存 class
    class DamageParameter
    {
        /// <summary>
        /// Holds one cleared group: the non-charge piece count, its chain count and its charge
        /// piece count, as queued by AddDamage.
        /// </summary>
        public DamageParameter(int deleteCount, int chainCount, int chargeCount)
        {
            this.DeleteCount = deleteCount;
            this.ChainCount = chainCount;
            this.ChargeCount = chargeCount;
        }

        public int DeleteCount
        {
            get;
            set;
        }

        public int ChainCount
        {
            get;
            set;
        }

        public int ChargeCount
        {
            get;
            set;
        }
    }

    /// <summary>
    /// NoticeCaptureProcessEnd handles every value except None, which reaches its default branch
    /// and is logged as unknown.
    /// </summary>
    public enum CaptureProcessEndState
    {
        None = 0,
        Success = 1,
        Failure = 2,
        ReversalSuccess = 3,
        Cancel = 4
    }
#endregion
}
