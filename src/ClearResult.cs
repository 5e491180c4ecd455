/*
 * Runs the stage-clear result dialog. PrepareDialog saves the clear, awards stars for newly
 * cleared quests, starts the music and shows the dialog. Update then steps through dialog phases:
 * in ShowBefore it fades the panel in and, once only, moves the enemy, effect and player objects
 * into the result display. DestroyObjects removes the objects passed in, then starts
 * ClearStarFlash, which plays the star sequence and sets the phase to Showing. ChangeMap and Retry
 * call the callbacks stored by PrepareDialog, so PrepareDialog must run first.
 */
#define DEBUG_LOG_OVERWRAP

using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// クリアリザルトダイアログ
/// </summary>
public class ClearResult : DialogBase
{
    /// <summary>
    /// すべてのクエストが終了したか
    /// </summary>
    private const string IsAllQuestClearParameterName = "IsAllClear";


    #region GameObject

    [Header("GameObject")]
    [SerializeField]
    private UI2DSprite clearResultSprite;
    [SerializeField]
    private UILabel stageIDLabel;
    [SerializeField]
    private UILabel scoreLabel;
    [SerializeField]
    private UILabel highScoresLabel;
    [SerializeField]
    private GameObject[] questObject;

    [SerializeField]
    [Header("Game Objects")]
    private GameObject rootObject;
    [SerializeField]
    private Animation cutInAnimation;

    [SerializeField]
    [Header("Clear Result Animation")]
    private ShitoObject yuruhisto;
    [SerializeField]
    private List<Animator> clearStarAnimators;
    [SerializeField]
    private Animator emptyStarAnimator;

    [SerializeField]
    private float clearStartFlashWaitTime = 1.0f;

    /// <summary>
    /// Set only outside the Pazzle_Boss level; the callback in Update plays its "03_Grow" clip in
    /// the Pazzle level.
    /// </summary>
    private GameObject hanaObject;
    /// <summary>
    /// Supplied through PrepareDialog's params array and destroyed one at a time by DestroyObjects.
    /// </summary>
    private GameObject[] destroyObjects;

    #endregion

    #region DialogPrepareParameter

    private int stageID;
    private int score;
    private bool[] questClearList;
    private Action onChangeMap;
    private Action onRetry;
    #endregion

    /// <summary>
    /// One-shot guard so the set-up at full alpha in ShowBefore runs a single time, even though
    /// ShowBefore keeps running until ClearStarFlash moves the phase on.
    /// </summary>
    private bool isDestroy;
    private bool isPush;
    private PazzleManager pazzleManager;

    protected override void Update()
    {
        base.Update();

        switch (Phase)
        {
            case DialogPhase.None:
                // Keeps the root visible while the dialog is idle, before ShowDialog moves the
                // phase on.
                rootObject.SetActive(true);

                break;
            case DialogPhase.ShowBefore:
                //Dialogフォルダ内にあるゲームオブジェクトを探す
                if (GameObject.Find("Dialogs") != null)
                {
                    // Showing waits while any object named Dialogs exists, so the result never
                    // fades in over another dialog.
                    return;
                }
                //UI Panelのフォルダ内にある表示時のアニメーションを探す
                if(transform.FindChild("Camera/Root").GetComponent<Animator>().enabled)
                {
                    // Also waits while the root Animator is enabled; DestroyObjects turns it back
                    // on later, once this branch has already run.
                    return;
                }
					
                if (GetComponent<UIPanel>().alpha < 1.0f)
                {
                    // Adds 0.12 alpha per frame: from 0 it reaches 0.96 after eight frames, and
                    // the ninth gives 1.08, clamped to 1.0.
                    GetComponent<UIPanel>().alpha += 0.12f;

                    if (GetComponent<UIPanel>().alpha > 1.0f)
                    {
                        GetComponent<UIPanel>().alpha = 1.0f;
                    }

                    // The frame that reaches full alpha only breaks; the set-up below starts on
                    // the next frame, when alpha equals 1.0 exactly.
                    break;
                }
                else if (GetComponent<UIPanel>().alpha == 1.0f && !isDestroy)
                {
										//UpperDialogを取ってくる
					GameObject upperDialog = GameObject.Find ("UpperDialog");
					
										//平花のエフェクトを取ってくる
					GameObject resultEffect = pazzleManager.GetFlashDict ("Result");
										//平花のエフェクトをフルディアログの子供に設定
					resultEffect.transform.parent = upperDialog.transform;
										//位置調整
					resultEffect.transform.localPosition = new Vector3 (0.0f, 40.0f, -5.0f);
										//描画順調整
					resultEffect.renderer.material.renderQueue = 7000;
					
										//平花の取ってくる
					GameObject enemy = GameObject.FindGameObjectWithTag ("Enemy");
										//フルディアログの子供に設定
					enemy.transform.parent = upperDialog.transform;
					// The boss level keeps the enemy as a transform target at layer 10; every
					// other level treats it as the flower object at layer 8.
					if(Application.loadedLevelName == "Pazzle_Boss"){
												//親花の位置調整
						enemy.transform.localPosition = new Vector3 (0.0f, -60.0f, 0.0f);
												//変身狙いにスーパーゆるひとに代入
						YurushitoMan.Get(1).P_Catch_Success();
												//レイヤー設定
						enemy.layer = 10;
												//描画順調整
						enemy.renderer.material.renderQueue = 3100;
						
												//エフェクトオブジェクトを取ってくる
						GameObject yurushitoEffects = null;
												//変身成功エフェクトがあれば
						if(enemy.transform.FindChild ("YurushitoEffects") != null){
														//エフェクトオブジェクトを取ってくる
							yurushitoEffects = enemy.transform.FindChild ("YurushitoEffects").gameObject;
														//レイヤー設定
							yurushitoEffects.layer = 10;
														//描画順調整
							yurushitoEffects.renderer.material.renderQueue = 6000;
						}
												//変身背景オブジェクトをとってくる
						GameObject effectBack = enemy.transform.FindChild ("CatchEffectBack").gameObject;
												//レイヤー設定
						effectBack.layer = 10;
												//描画順調整
						effectBack.renderer.material.renderQueue = 6000;
					}
					else{
						// 原花取ってくる
						hanaObject = enemy;
						// 原花の位置調整
						hanaObject.transform.localPosition = new Vector3(0.0f, -135.0f, -5.0f);

						// ステージ番号によって大きさ変更
						switch(int.Parse(hanaObject.name.Substring(4, 2)))
						{
							case 1:
							case 5:
							case 6:
							case 8:
								break;
							case 2:
							case 3:
							case 4:
							case 7:
							//親からUIRootを取ってきてactiveHeightの値を代入
							float height;
							// A height of 1000 or more is used as is; a smaller height H becomes
							// 1000 / H * 1000, so 800 gives 1250.
							if(GameObject.Find("Pazzle Root").GetComponentInParent<UIRoot>().activeHeight / 1000.0f >= 1.0f){
								height = GameObject.Find("Pazzle Root").GetComponent<UIRoot>().activeHeight;
							}else{
								height = 1000.0f / GameObject.Find("Pazzle Root").GetComponent<UIRoot>().activeHeight * 1000.0f;
							}
							//アクティブ画面から1000で割って1以下の時倍率上げて1ならそのまま
							float heightRate = height / 1000.0f;
								// With a height of 1250 the rate is 1.25, and the scale becomes
								// 0.5 on X and Y, while Z stays 1.
								hanaObject.transform.localScale = new Vector3(0.4f * heightRate, 0.4f * heightRate, 1.0f);
								break;
							default:
								break;
						}

						// 描画順調整
						hanaObject.renderer.material.renderQueue = 12000;

						//レイヤー設定
						hanaObject.layer = 8;
						//レイヤー設定
						resultEffect.layer = 8;
					}
					
					
					//ゆーるひと取ってくる
					//Yurushitoオブジェクトを取ってくる
					upperDialog = transform.FindChild("Camera/Root/Yurushito").gameObject;
					//Playerタグのゆるひとを取ってくる
					GameObject yurushitoObject = GameObject.FindGameObjectWithTag ("Player");
					//Yurushitoオブジェクトの子供に設定
					yurushitoObject.transform.parent = upperDialog.transform;
					//ゆるひとの位置を調整
					yurushitoObject.transform.localPosition = new Vector3(0.0f, 0.0f, -5.0f);
					
					// ゆるひと変身時、拡大
					yurushitoObject.transform.localScale = new Vector3(yurushitoObject.transform.localScale.x * 1.3f, yurushitoObject.transform.localScale.y * 1.3f, 1.0f);
					
					// レイヤー設定
					yurushitoObject.layer = 10;
					
					// 描画順調整
					yurushitoObject.renderer.material.renderQueue = 3100;
					
					YurushitoMan.Get(0).R_Idling();


					// The star sequence starts only after every listed object is gone, and it is
					// the star sequence that sets the phase to Showing.
					StartCoroutine(DestroyObjects(() =>
					{
						StartCoroutine(ClearStarFlash(() =>
						{
							Phase = DialogPhase.Showing;
						}));

						Result.instance.SetStageNumber (stageID);

						if (Application.loadedLevelName == "Pazzle")
						{

							// hanaObject is assigned only outside Pazzle_Boss, and this call runs
							// only in the Pazzle level.
							hanaObject.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("03_Grow");
						}


					}));

                    isDestroy = true;
                }



                break;
            case DialogPhase.Showing:
                break;
            case DialogPhase.ShowAfter:
                // ShowAfter moves to Exit on the very next frame, with no wait.
                Phase = DialogPhase.Exit;
                break;
            case DialogPhase.Exit:
                // Clears the movies held by the three singletons before the dialog destroys
                // itself.
                Dialogs.instance.ClearMovie();
                Index.instance.ClearMovie();
                Result.instance.ClearMovie();

                Destroy(gameObject);

                // The phase is reset after Destroy, which in Unity takes effect at the end of the
                // frame, so it is set even though the object is going away.
                Phase = DialogPhase.None;
                break;
            default:
                Debug.LogError("StageSelect / Unknown Phase : " + Phase);
                break;
        }
    }

    /// <summary>
    /// ダイアログの準備
    /// </summary>
    /// <param name="stageID">ステージID</param>
    /// <param name="score">ステージのスコア</param>
    /// <param name="questClearList">クエストクリアリスト</param>
    /// <param name="onChangeMapCallback">マップに切り替える時に呼ばれる</param>
    /// <param name="onRetryCallback">リトライする時に呼ばれる</param>
    public void PrepareDialog(int stageID, int score, bool[] questClearList, Action onChangeMapCallback, Action onRetryCallback, PazzleManager manager, params GameObject[] destroyObjects)
    {
        this.destroyObjects = destroyObjects;

        //クエストクリア情報保存
        this.questClearList = questClearList;

        this.stageID = stageID;
        this.score = score;

        // Holds three flags from before this clear: all false when the stage has no saved entry,
        // otherwise copied from the saved array.
        bool[] cleared = new bool[3];

        //ディクショナリがクエスト情報をなかったら新規作成
        if (!Singleton<TestGlobalData>.Instance.IsQuestClear.ContainsKey("" + stageID))
        {
            for (int i = 0; i < cleared.Length; i++)
            {
                cleared[i] = false;
            }
        }
        else
        {
            for (int i = 0; i < cleared.Length; i++)
            {
                cleared[i] = Singleton<TestGlobalData>.Instance.IsQuestClear["" + stageID][i];
            }
        }

        for (int i = 0; i < questClearList.Length; i++)
        {
            // 新しくクリアしたか確認
            if (questClearList[i] && !cleared[i])
            {
                Singleton<ItemDataRepositories>.Instance.AddItem(ItemDataRepositories.STAR, true);
            }
        }

        // The save happens after the comparison, because saving first would make every star look
        // old. It is done here, before the show, so leaving the result at once keeps the clear.
        Singleton<TestGlobalData>.Instance.SaveQuest(stageID, questClearList);
        // The high score is saved only when the stage has none yet or the new score is strictly
        // higher; an equal score is not saved.
        if (!Singleton<TestGlobalData>.Instance.HighScores.ContainsKey("" + stageID) || Singleton<TestGlobalData>.Instance.HighScores["" + stageID] < score)
        {
            Singleton<TestGlobalData>.Instance.SaveHighScore(stageID, score);
        }

        onChangeMap = onChangeMapCallback;
        onRetry = onRetryCallback;
        
		pazzleManager = manager;
        
        // Uses the player data passed from the scene when IsDataSet is true, otherwise entry 1
        // from the repository.
        YurushitoData.YurushitoPlayerData playerData = SingletonMonoBehaviour<PazzleScenePassParameter>.Instance.IsDataSet
            ? SingletonMonoBehaviour<PazzleScenePassParameter>.Instance.YurushitoPlayerData
            : Singleton<YurushitoRepositories>.Instance.GetYurushitoPlayerData(1);

        yuruhisto.Initialize(playerData);

		// Switch to the win jingle, then queue the win track to start after 3.3 seconds. The coroutine runs on
		// CommonBGM, so it is not tied to this dialog's lifetime.
		SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM(CommonBGM.BGM_PUZZLE_WIN_JINGLE, false);
		SingletonMonoBehaviour<CommonBGM>.Instance.StartCoroutine(SingletonMonoBehaviour<CommonBGM>.Instance.NextBGM(3.3f, CommonBGM.BGM_PUZZLE_WIN));

        // Runs after both saves, so the labels read the stored values.
        SetClearResultValue();
        ShowDialog();

        // リザルト演出を取ってくる
        GameObject flash = pazzleManager.GetFlashDict("Result");

        flash.SetActive(true);
        // The same flash object later gets renderQueue 7000 in Update, when it is placed under
        // UpperDialog.
        flash.renderer.material.renderQueue = 3500;

        Dialogs.instance.Clear_Dialog ();

        isPush = false;
    }

    /// <summary>
    /// マップに切り替える時に呼ばれる
    /// </summary>
    public void ChangeMap()
    {
        // If the saved MaxStageID is one less than this stage, for example 4 with stageID 5, the
        // next-stage flag becomes 1.
        if (Singleton<TestGlobalData>.Instance.MaxStageID == stageID -1 )
        {
            Singleton<TestGlobalData>.Instance.NextStageFlag = 1;
        }
        // This check comes second, so on the last stage it overrides the flag to 0 even when the
        // first check matched.
        if (stageID == Singleton<TestGlobalData>.Instance.maxstage )
        {
            Singleton<TestGlobalData>.Instance.NextStageFlag = 0;
        }
        onChangeMap();
    }

    /// <summary>
    /// リトライする時に呼ばれる
    /// </summary>
    public void Retry()
    {
        onRetry();
    }

    /// <summary>
    /// クリアスタートとフラッシュ
    /// </summary>
    /// <returns>コルーチン</returns>
    private IEnumerator ClearStarFlash(Action endCallback)
    {
        yield return new WaitForSeconds(1.0f);

        // クエスト情報入手
        bool[] clears = questClearList;
        bool isLoad = false;

        // クリアしたクエスト数
        int clearCount = 0;
        // Polls once per frame until Result.instance.theMovie exists, so IntoStar and Rotation are
        // only called once the movie is loaded.
        while (!isLoad)
        {
            if (Result.instance.theMovie != null)
            {
                isLoad = true;
            }
            else
            {
                yield return 0;
            }
        }

        for (int i = 0; i < clears.Length; i++)
        {
            if (clears[i])
            {
                clearCount++;
            }
        }

        // The player clear animation matches the number of cleared quests; with none cleared, no
        // animation plays.
        switch (clearCount)
        {
            case 0:
                break;
            case 1:
                YurushitoMan.Get(0).R_Clear01();
                break;
            case 2:
                YurushitoMan.Get(0).R_Clear02();
                break;
            case 3:
                YurushitoMan.Get(0).R_Clear03();
                break;
        }

		//SEをならして
		//その星に対して回転命令
        int starSoundCount = 0;
        // With clears {true,false,true}: IntoStar(1) with SE_STAR1, a wait of 0.5 s, then
        // IntoStar(3) with SE_STAR1 + 1 and another 0.5 s.
        for (int i = 0; i < clears.Length; i++)
        {
			//クリアしてたら
            if (clears[i])
            {
				//星を処理
	            Result.instance.IntoStar (i+1);

				//クリアした数ループしてたら
                if (clearCount > starSoundCount)
                {
			        // Star sound effects play as 1, 2, 3 in order of the cleared stars.
			        // starSoundCount can never exceed clearCount, so the guard always passes.
			        SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_STAR1 + starSoundCount);
                    starSoundCount++;
                }
				yield return new WaitForSeconds(0.5f);
            }
        }
        yield return new WaitForSeconds(1.0f);
        // After a further second, only the cleared stars are told to rotate, using the same
        // numbering, which starts at 1.
        for (int i = 0; i < clears.Length; i++)
        {
			//クリアしてたら
            if (clears[i])
            {
				//回転命令
	            Result.instance.Rotation (i+1);
            }
        }
        // The callback is run only at the very end, after about 1 s + 0.5 s per cleared star + 1
        // s, not counting the wait for the movie to load.
        endCallback();


    }

    /// <summary>
    /// オブジェクトの削除コルーチン
    /// </summary>
    /// <returns>コルーチン</returns>
    private IEnumerator DestroyObjects(Action callback = null)//ここで平花落下とクリアが始まる
    {
        foreach (GameObject obj in destroyObjects)
        {
            Destroy(obj);

            // Each destroy is followed by a 0.1 s wait, so three objects take about 0.3 s before
            // the callback.
            yield return new WaitForSeconds(0.1f);
        }

        // Forces a garbage collection once all the listed objects have been destroyed.
        GC.Collect();

        if (callback != null)
        {
            callback();
        }

		//親花のクリアアニメーションが始まる
        yield return new WaitForSeconds(0.5f);
        //トータルゲージで落とせないからここに持ってきた
        GameObject.Find("ClearResultDialog(Clone)/Camera/Root").GetComponent<Animator>().enabled = true;
    }

    /// <summary>
    /// Called as the result is shown, after this clear's quests and high score are saved.
    /// </summary>
    private void SetClearResultValue()
    {
        stageIDLabel.text = "ステージ" + stageID;
        scoreLabel.text = "スコア\n" + score;
        if (Singleton<TestGlobalData>.Instance.HighScores.ContainsKey("" + stageID))
        {
            // The high score label is left unchanged when no high score is stored for the stage.
            highScoresLabel.text = "ハイスコア\n" + Singleton<TestGlobalData>.Instance.HighScores["" + stageID];
        }
		//ディクショナリにクエスト情報が保存してあったら
        if (Singleton<TestGlobalData>.Instance.IsQuestClear.ContainsKey("" + stageID))
        {
			//クエスト情報数ループしてアクティブを設定
            for (int i = 0; i < Singleton<TestGlobalData>.Instance.IsQuestClear["" + stageID].Length; i++)
            {
                // Shows or hides each quest marker to match the saved clear flags; the loop
                // follows the length of the saved array.
                questObject[i].SetActive(Singleton<TestGlobalData>.Instance.IsQuestClear["" + stageID][i]);
            }
        }
    }
}
