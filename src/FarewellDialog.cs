/*
 * Dialog that returns a partner's stars and drops it back to Meeted. SetFarewellValue runs in
 * ShowBefore and caches the current entry and its refund. FarewellButton relies on that cache, so
 * it must run after ShowBefore or GetSelectData.
 */
using UnityEngine;

public class FarewellDialog : DialogBase {
	private int ComebackStar;

	public PlayerObject playerObject;
	public GameObject Star_Math;

	private YurushitoData.YurushitoPlayerData selectData;

	#region public method

	// セレクト情報の取得
	public void GetSelectData() {
		Callback_GetSelectValue();
	}

	// ダイアログ準備
	public void PrepareDialog() {
		ShowDialog();
	}
	
	public void FarewellButton(){
		selectData.YurushitoCapturedType = YurushitoData.YurushitoCapturedType.Meeted;
		selectData.StarCountForPower = 0;
		selectData.StarCountForCharge = 0;
		Singleton<YurushitoRepositories>.Instance.SetCurrentYurushitoPlayerData(Singleton<YurushitoRepositories >.Instance.GetYurushitoPlayerData(0));
		playerObject.Initialize(0);
		CloseDialog ();
		// ComebackStar was cached before the counts were zeroed, so the refund equals the number
		// shown in the label.
		Singleton<ItemDataRepositories>.Instance.AddItems(ItemDataRepositories.STAR, ComebackStar, true);
	}
	public void CancelButton(){
		// Cancel jumps to ShowAfter; Update then passes through Exit to None and deactivates the
		// object over the next two frames.
		Phase = DialogPhase.ShowAfter;
	}

	#endregion

	#region MonoBehaviour
	// Update is called once per frame
	protected override void Update () {
		base.Update ();
		
		switch (Phase) {
		case DialogPhase.None:
			break;
			
		case DialogPhase.ShowBefore:
			SetFarewellValue();
			Phase = DialogPhase.Showing;
			break;
			
		case DialogPhase.Showing:
			break;
			
		case DialogPhase.ShowAfter:			
			Phase = DialogPhase.Exit;
			break;
			
		case DialogPhase.Exit:
			Phase = DialogPhase.None;
			gameObject.SetActive(false);
			break;
			
		default:
			Debug.LogError("StageSelect / Unknown Phase : " + Phase);
			break;
		}
	}



	#endregion

	#region private method

	private void Callback_GetSelectValue() {
		SetFarewellValue();
	}

	private void SetFarewellValue() {	
		selectData = Singleton<YurushitoRepositories>.Instance.GetCurrentYurushitoPlayerData();

		// Refund is power stars plus charge stars, passed through unchanged; e.g. 3 and 2 give 5.
		ComebackStar = CalcShitoPiece.CalcFarewell(selectData.StarCountForPower + selectData.StarCountForCharge);
		Star_Math.GetComponent<UILabel>().text = ComebackStar.ToString();
	}

	#endregion
}
