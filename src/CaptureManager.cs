/*
 * Runs the capture mini-game during a battle. CaptureStart opens the net-selection dialog and
 * wires it to Capture and CancelButton. Capture spends one net, or offers to trade coins for one
 * through an alert handled by CallbackAlertDialog. It then has Judgment roll the outcome into
 * captureState, starts the matching effects, and sets isCapture. While isCapture is set, Update
 * spawns tap effects and StartRunSe repeats a sound. CheckAnimationEndState ends that phase, plays
 * the outcome and reports it to the BattleManager; for a reversal, the report waits for
 * CheckAnimationReverseEndState.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// キャプチャーゲームのロジックを管理します.
/// </summary>
public class CaptureManager : MonoBehaviour {
	/// <summary>
	/// Set by CaptureStart; every later step dereferences it, so CaptureStart has to run before any
	/// of them.
	/// </summary>
	private BattleManager battleManager = null;

	/// <summary>
	/// None until the first Judgment. It is only ever assigned inside Judgment, so it keeps the
	/// last outcome after a capture ends.
	/// </summary>
	private BattleManager.CaptureProcessEndState captureState = BattleManager.CaptureProcessEndState.None;

	private Animator effectAnimator = null;
	[SerializeField]
	private GameObject touchEffectPrefab = null;

	/// <summary>
	/// True from a successful Capture until CheckAnimationEndState. It gates the tap effects in
	/// Update and keeps the StartRunSe loop running.
	/// </summary>
	private bool isCapture = false;

// ダイアログ
	[Header("Dialogs")]
	[SerializeField]
	private GameObject captureSelectDialogPrefab = null;
	private GameObject dialog = null;
	/// <summary>
	/// Remembers the chosen net so CallbackAlertDialog knows which item to buy when the alert
	/// answers later.
	/// </summary>
	private NetType itemIndex;

	/// <summary>
	/// Every tap effect spawned during one capture, so CheckAnimationEndState can destroy them all.
	/// </summary>
	private List < GameObject > touchEffectList = new List<GameObject>();

	/// <summary>
	/// Starts at 20 and rises by one per tap, so each new tap effect draws above the earlier ones.
	/// It is not reset between captures.
	/// </summary>
	private int touchEffectDepth = 20;

	public enum CaptureEffectMotion {
		Capture_Catch = 1,
		Capture_Success,
		Capture_Miss,
		Capture_Reverse,
	};

	public enum NetType {
		Net_A = 1,
		Net_B,
		Net_C,
	}

	/// <summary>
	/// CaptureManagerを初期化し、キャプチャーゲーム開始時に実行.
	/// </summary>
	/// <param name="manager">ゲームを管理するバトルマネージャー</param>
	public void CaptureStart(BattleManager manager) {
		this.battleManager = manager;
		// The dialog instance is kept because Capture closes it and CallbackAlertDialog refreshes
		// it after a purchase.
		dialog = (GameObject)Instantiate(captureSelectDialogPrefab);
		dialog.GetComponent<CaptureSelectDialog>().PrepareDialog(Capture,CancelButton);
	}

	/// <summary>
	/// キャプチャーゲームを開始する.
	/// </summary>
	/// <param name="type">使用する捕獲ネットを選択.</param>
	private void Capture(NetType type) {
		// Stored before the stock check, because the early-return path relies on
		// CallbackAlertDialog reading it.
		itemIndex = type;
		switch (type) {
		case NetType.Net_A:
			// With none of this net left, the alert offers an exchange and the method returns.
			// Nothing is judged and the selection dialog stays open, so the player must pick again
			// after buying.
			if (ItemDataBase.ReturnItemCount(1, false) <= 0) {
				SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog (CallbackAlertDialog,AlertDialog.ButtonType.YES_NO,ItemDataBase.ReturnItemName(1, false)+"を\n"+Singleton<ItemDataRepositories>.Instance.GetItemPrice(ItemDataRepositories.CAPTURE_BALL).ToString()+"と交換しますか？",4);
				return;
			} else {
				Singleton<ItemDataRepositories>.Instance.ConsumeItem(ItemDataRepositories.CAPTURE_BALL);
			}
			break;
		case NetType.Net_B:
			if (ItemDataBase.ReturnItemCount(5, false) <= 0) {
				SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog (CallbackAlertDialog,AlertDialog.ButtonType.YES_NO,ItemDataBase.ReturnItemName(5, false)+"を\n"+Singleton<ItemDataRepositories>.Instance.GetItemPrice(ItemDataRepositories.SUPER_CAPTURE_BALL).ToString()+"と交換しますか？",4);
				return;
			} else {
				Singleton<ItemDataRepositories>.Instance.ConsumeItem(ItemDataRepositories.SUPER_CAPTURE_BALL);
			}
			break;
		case NetType.Net_C:
			if (ItemDataBase.ReturnItemCount(2, false) <= 0) {
				SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog (CallbackAlertDialog,AlertDialog.ButtonType.YES_NO,ItemDataBase.ReturnItemName(2, false)+"を\n"+Singleton<ItemDataRepositories>.Instance.GetItemPrice(ItemDataRepositories.ANGEL_BALL).ToString()+"と交換しますか？",4);
				return;
			} else {
				Singleton<ItemDataRepositories>.Instance.ConsumeItem(ItemDataRepositories.ANGEL_BALL);
			}
			break;
		}
		// Judgment has to run before the effect switch below, which reads the captureState it
		// sets.
		Judgment(type);

		dialog.GetComponent<CaptureSelectDialog>().CloseDialog();

		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_CAPSTART);
		battleManager.SetEnemyMotion(YurushitoData.YurushitoMotion.Battle_Capture);
		
		// Moves the shared effect object under the enemy and places it slightly in front of it.
		// The x scale of -2 mirrors it horizontally.
		GameObject effectParent = GameObject.Find("YurushitoEffects");
		effectParent.transform.parent = GameObject.FindGameObjectWithTag("Enemy").transform;
		effectParent.transform.localPosition = new Vector3(0f,0.1f,-1f);
		effectParent.transform.localScale = new Vector3(-2f,2f,1f);
		// Each outcome plays its own effect, and the net type is passed on as its integer value.
		switch(captureState) {
		case BattleManager.CaptureProcessEndState.Success:
			YurushitoEffects.instance.Catch((int)type);
			break;
		case BattleManager.CaptureProcessEndState.Failure:
			YurushitoEffects.instance.Miss((int)type);
			break;
		case BattleManager.CaptureProcessEndState.ReversalSuccess:
			YurushitoEffects.instance.Reverse((int)type);
			break;
		}

		GameObject.Find("CatchEffectBack").GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Catching");

		// Set before the coroutine starts; otherwise the StartRunSe loop would exit at once.
		isCapture = true;

		StartCoroutine(StartRunSe());
	}

	private void Judgment(NetType netType) {
		// A single roll against probability p from the BattleManager. Reversal is tested first, so
		// it takes the lowest fifth of the success band. For p = 0.5, a rand of 0.1 or less is a
		// reversal, up to 0.5 is a success, and above 0.5 is a failure.
		float rand = UnityEngine.Random.Range(0.0f, 1.0f);
		if (rand <= battleManager.GetCaptureProbability(netType) * 0.2f) { // 逆転昇天
			captureState = BattleManager.CaptureProcessEndState.ReversalSuccess;
		}
		else if (rand > battleManager.GetCaptureProbability(netType)) { // 失敗
			captureState = BattleManager.CaptureProcessEndState.Failure;
		}
		else { // 成功
			captureState = BattleManager.CaptureProcessEndState.Success;
		}

		// In tutorial stage 10, the first capture is forced to succeed whatever the roll. The flag
		// makes this happen only once.
		if(TutorialController.nowStage == TutorialController.TutorialStage.STAGE10 && TutorialController.Tutorial10EndFlag == 0) {
			captureState = BattleManager.CaptureProcessEndState.Success;
			TutorialController.Tutorial10EndFlag = 1;
		}
	}

	void Update() {
		if (isCapture) {
                // Only clicks whose world position hits a 2D collider count as taps.
                if (Input.GetMouseButtonDown(0) &&
                    Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition))
                ) {
					GameObject touchEffect = NGUITools.AddChild(gameObject,touchEffectPrefab);
					touchEffectList.Add(touchEffect);
				

					SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_CAPTAP);
					// Raises the depth so the newest effect is drawn on top.
					touchEffect.GetComponentInChildren<UI2DSprite>().depth = touchEffectDepth;
					touchEffectDepth++;
                }
		}
		else if (captureState != BattleManager.CaptureProcessEndState.None) {
			// Because captureState stays set after a capture, this stop call repeats every frame
			// while no capture is running.
			SingletonMonoBehaviour<CommonSE>.Instance.CaptureRunStop();
		}
	}

	public void CheckAnimationEndState() {
		// Destroys the effects and empties the list. Clearing isCapture ends the StartRunSe loop
		// at its next wake-up and switches Update to stopping the sound.
		for(int i = 0; i < touchEffectList.Count; i++) {
			Destroy(touchEffectList[i]);
			touchEffectList[i] = null;
		}
		touchEffectList.Clear();
		isCapture = false;

		if (captureState == BattleManager.CaptureProcessEndState.Success) {
			battleManager.SetPlayerMotion(YurushitoData.YurushitoMotion.Battle_ClearInBattleScreen);
			battleManager.SetEnemyMotion(YurushitoData.YurushitoMotion.Battle_CaptureSuccess);
			GameObject.Find("SeasonCore").GetComponent<Animator>().enabled = true;
			// The effect moves down by 0.05, while CatchEffectBack is placed at an absolute y of
			// 0.05 rather than being offset.
			GameObject.FindGameObjectWithTag("Enemy").transform.FindChild("YurushitoEffects").localPosition -= new Vector3(0f,0.05f,0f);
			GameObject.FindGameObjectWithTag("Enemy").transform.FindChild("CatchEffectBack").localPosition = new Vector3(0f,0.05f,0f);
			GameObject.Find("CatchEffectBack").GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Success");
			SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_CAPCOMP);
		}
		else if (captureState == BattleManager.CaptureProcessEndState.Failure) {
			battleManager.SetPlayerMotion(YurushitoData.YurushitoMotion.Battle_UnderAttack);
			battleManager.SetEnemyMotion(YurushitoData.YurushitoMotion.Battle_CaptureFailure);
			GameObject.Find("CatchEffectBack").GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Miss");
			SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_CAPFAIL);
		}
		else if (captureState == BattleManager.CaptureProcessEndState.ReversalSuccess) {
			battleManager.SetPlayerMotion(YurushitoData.YurushitoMotion.Battle_UnderAttack);
			battleManager.SetEnemyMotion(YurushitoData.YurushitoMotion.Battle_CaptureFailure);
			GameObject.Find("CatchEffectBack").GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Reverse");
			SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_CAPFAIL);
		}

		// A reversal only plays its "Reverse" clip here. The BattleManager is notified later, by
		// CheckAnimationReverseEndState.
		if (captureState != BattleManager.CaptureProcessEndState.ReversalSuccess) {
			battleManager.NoticeCaptureProcessEnd(captureState);
		}
	}

	/// <summary>
	/// Completes a reversal: it shows the same player and enemy motions as a normal success and
	/// reports the stored ReversalSuccess state. Unlike the success path, it adds 0.05 to
	/// CatchEffectBack's y instead of setting it.
	/// </summary>
	public void CheckAnimationReverseEndState() {
		battleManager.SetPlayerMotion(YurushitoData.YurushitoMotion.Battle_ClearInBattleScreen);
		battleManager.SetEnemyMotion(YurushitoData.YurushitoMotion.Battle_CaptureSuccess);
		GameObject.Find("SeasonCore").GetComponent<Animator>().enabled = true;
		battleManager.NoticeCaptureProcessEnd(captureState);
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_CAPCOMP);
		GameObject.FindGameObjectWithTag("Enemy").transform.FindChild("YurushitoEffects").localPosition -= new Vector3(0f,0.05f,0f);
		GameObject.FindGameObjectWithTag("Enemy").transform.FindChild("CatchEffectBack").localPosition += new Vector3(0f,0.05f,0f);
	}

	/// <summary>
	/// 捕獲をやめる
	/// </summary>
	private void CancelButton() {
		// During the forced tutorial capture, cancelling is ignored, so the player has to throw a
		// net.
		if(TutorialController.nowStage == TutorialController.TutorialStage.STAGE10 && TutorialController.Tutorial10EndFlag == 0) {
			return;
		}
		battleManager.NoticeCaptureProcessEnd(BattleManager.CaptureProcessEndState.Cancel);
	}

	public bool StopCallback(AlertDialog.CurrentStatus sts,int buttonIndex ) {
		return true;
	}

	public IEnumerator StartRunSe() {
		// Replays the run sound every 2.5 s. The flag is checked after each wait, so no further
		// replay happens once isCapture goes false.
		while(isCapture) {
			SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_CAPRUN);
			yield return new WaitForSeconds(2.5f);
		}
		yield return null;
	}


	public bool ShopCallback(AlertDialog.CurrentStatus sts,int buttonIndex) {
		// Acts only when the alert is closing. Button 0 just closes it, and button 1 opens the
		// coin shop with this object as the target.
		if(sts != AlertDialog.CurrentStatus.IN_CLOSING) {
			return true;
		}
		if(buttonIndex == 0) {
			return true;
		}
		else if(buttonIndex == 1) {
			SingletonMonoBehaviour<ShopDialog>.Instance.OpenDialog(gameObject);
			return true;
		}
		return false;
	}

	// ゆるコインショップからの通知（ShopDialog が SendMessage で送る）
	public void OnNotifyBuyItem(string itemName) {
	}

	public void OnNotifyShopDialogClose() {
	}

	public void OnNotifyCloseEffectIsFin() {
	}

	public bool CallbackAlertDialog(AlertDialog.CurrentStatus sts, int buttonIndex) {
		// Button 1 tries to buy the net remembered in itemIndex, using its coin price from
		// ItemDataBase. If the coins fall short, the alert turns into the shop prompt. Otherwise
		// one ball is added, the selection dialog is refreshed, the coins are spent, and a
		// confirmation is shown. The capture itself is not restarted here.
		if(buttonIndex == 1) {
			switch(itemIndex) {
			case NetType.Net_A:
				if(Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.COIN) < ItemDataBase.ReturnItemPrice(1, false)) {
					SingletonMonoBehaviour<AlertDialog>.Instance.ChangeDialog(ShopCallback,AlertDialog.ButtonType.YES_NO,"ゆるコインが不足しています。\n購入しますか？",0);
					return false;
				} else {
					// The ball is added before UpdateFont, so the refreshed dialog shows the new
					// count.
					Singleton<ItemDataRepositories>.Instance.AddItem(ItemDataRepositories.CAPTURE_BALL,true);
					dialog.GetComponent<CaptureSelectDialog>().UpdateFont();
					Singleton<ItemDataRepositories>.Instance.ConsumeItems(ItemDataRepositories.COIN,ItemDataBase.ReturnItemPrice(1, false));
					SingletonMonoBehaviour<AlertDialog>.Instance.ChangeDialog(StopCallback,AlertDialog.ButtonType.OK,ItemDataBase.ReturnItemName(1, false)+"を\n追加しました",0);
				}
				break;
			case NetType.Net_B:
				if(Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.COIN) < ItemDataBase.ReturnItemPrice(5, false)) {
					SingletonMonoBehaviour<AlertDialog>.Instance.ChangeDialog(ShopCallback,AlertDialog.ButtonType.YES_NO,"ゆるコインが不足しています。\n購入しますか？",0);
					return false;
				} else {
					Singleton<ItemDataRepositories>.Instance.AddItem(ItemDataRepositories.SUPER_CAPTURE_BALL,true);
					dialog.GetComponent<CaptureSelectDialog>().UpdateFont();
					Singleton<ItemDataRepositories>.Instance.ConsumeItems(ItemDataRepositories.COIN,ItemDataBase.ReturnItemPrice(5, false));
					SingletonMonoBehaviour<AlertDialog>.Instance.ChangeDialog(StopCallback,AlertDialog.ButtonType.OK,ItemDataBase.ReturnItemName(5, false)+"を\n追加しました",0);
				}
				break;
			case NetType.Net_C:
				if(Singleton<ItemDataRepositories>.Instance.GetItemCount(ItemDataRepositories.COIN) < ItemDataBase.ReturnItemPrice(2, false)) {
					SingletonMonoBehaviour<AlertDialog>.Instance.ChangeDialog(ShopCallback,AlertDialog.ButtonType.YES_NO,"ゆるコインが不足しています。\n購入しますか？",0);
					return false;
				} else {
					Singleton<ItemDataRepositories>.Instance.AddItem(ItemDataRepositories.ANGEL_BALL,true);
					dialog.GetComponent<CaptureSelectDialog>().UpdateFont();
					Singleton<ItemDataRepositories>.Instance.ConsumeItems(ItemDataRepositories.COIN,ItemDataBase.ReturnItemPrice(2, false));
					SingletonMonoBehaviour<AlertDialog>.Instance.ChangeDialog(StopCallback,AlertDialog.ButtonType.OK,ItemDataBase.ReturnItemName(2, false)+"を\n追加しました",0);
				}
				break;
			}
			return false;
		} else if(buttonIndex == 0) {
			return true;
		}
		return false;
	}

}
