/*
 * Retry dialog: PrepareDialog stores the character ID and two callbacks, shows the dialog and
 * moves the Player-tagged object under the dialog's camera. ChangeMap and the no-life path of
 * ToRetry clear the movies on the dialog, index and result screens before calling the map
 * callback. Update steps through the DialogBase phases and destroys the dialog on Exit.
 */
#define DEBUG_LOG_OVERWRAP
using UnityEngine;

public class Retry : DialogBase {

	[SerializeField, Header("Objects")]
	private ShitoObject battleShitoObject;
	private int yurushitoID;

	private System.Action onChangeMap;
	private System.Action onRetry;

    /// <summary>
    /// Must run before SetRetryValue, which needs the ID and battleShitoObject set here. The player
    /// object is moved to layer 12 and placed at the local origin of Camera/BattleShitoObject.
    /// </summary>
    public void PrepareDialog(int yurushitoID, System.Action onChangeMapCallback, System.Action onRetryCallback)
	{
		this.yurushitoID = yurushitoID;
		onChangeMap = onChangeMapCallback;
		onRetry = onRetryCallback;
        ShowDialog();
        battleShitoObject = GameObject.Find("BattlePlayerObject").GetComponent<PlayerObject>();
        GameObject obj = GameObject.FindGameObjectWithTag("Player");
        obj.layer = 12;
        obj.transform.parent = gameObject.transform.FindChild("Camera/BattleShitoObject");
        obj.transform.localPosition = Vector3.zero;

        YurushitoMan.Get(0).R_Fail01();
	}

	public void ChangeMap()
	{
        // Dialogs and Result instances may be absent and are skipped when null.
        if (Dialogs.instance != null) Dialogs.instance.ClearMovie();
        Index.instance.ClearMovie();
        if (Result.instance != null) Result.instance.ClearMovie();
		onChangeMap();
	}

	public void ToRetry()
	{
        // Retries at once only when at least one life is available or the Debug room's infinite
        // lives are on. Otherwise it goes to the map and leaves an empty NoLifeRetry object that
        // survives scene loads.
        if (Singleton<LifeRepositories>.Instance.GetAvailableLifeCount() > 0 || Singleton<TestGlobalData>.Instance.LifeFlag == 1) {
			// もう一度、すぐに戦う
			onRetry();
		} else {
			// ライフじゅうぶん回復が終わってからあらためて戦う
			DontDestroyOnLoad(new GameObject(){ name = "NoLifeRetry" });
            if (Dialogs.instance != null) Dialogs.instance.ClearMovie();
            Index.instance.ClearMovie();
            if (Result.instance != null) Result.instance.ClearMovie();
            onChangeMap();
		}
    }

    /// <summary>
    /// ShowBefore moves straight to Showing and ShowAfter to Exit; Exit destroys the dialog and
    /// parks the phase at None.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        switch (Phase)
        {
            case DialogPhase.None:
                break;

            // ダイアログ表示前処理
            case DialogPhase.ShowBefore:
                Phase = DialogPhase.Showing;
                break;

            // ダイアログ表示中
            case DialogPhase.Showing:
                break;

            // ダイアログ表示後処理
            case DialogPhase.ShowAfter:
                Phase = DialogPhase.Exit;
                break;

            // ダイアログ Exit 中
            case DialogPhase.Exit:
                Destroy(gameObject);
                Phase = DialogPhase.None;
                break;

            default:
                Debug.LogError("StageSelect / Unknown Phase : " + Phase);
                break;
        }

    }

    /// <summary>
    /// Prefers the data handed over by PazzleScenePassParameter when IsDataSet; otherwise looks up
    /// player data by the ID stored in PrepareDialog.
    /// </summary>
    public void SetRetryValue()
    {
        YurushitoData.YurushitoPlayerData yurushitoPlayerData;
        if (SingletonMonoBehaviour<PazzleScenePassParameter>.Instance.IsDataSet)
            yurushitoPlayerData = SingletonMonoBehaviour<PazzleScenePassParameter>.Instance.YurushitoPlayerData;
        else
            yurushitoPlayerData = Singleton<YurushitoRepositories>.Instance.GetYurushitoPlayerData(yurushitoID);
        battleShitoObject.Initialize(yurushitoPlayerData);
    }
}
