/*
 * Places a status panel, and in one case a raise object, at start, based on whether advertisement
 * mode is on. It then runs scale and slide tweens on the status, raise, select and optional
 * farewell objects. StartAnim and RestartAnim scale the status in and slide the objects onto the
 * screen. EndAnim scales the status out and slides raise and farewell off to x 650. CheckAnimEnd
 * is polled to find when raise has passed x 430, and that clears the flag EndAnim uses to ignore
 * repeat calls.
 */
using UnityEngine;

public class YurushitoPushManager : MonoBehaviour
{

	[SerializeField]
	private GameObject Status;
	[SerializeField]
	private GameObject Farewell;

	[SerializeField]
	private GameObject Raise;
	[SerializeField]
	private GameObject Select;

	private Vector3 BringStartPos;
	private Vector3 StatusStartPos;
	private Vector3 BringEndPos;
	private Vector3 StatusEndPos;

	private Vector3 FarewellStartPos;

	/// <summary>
	/// Set by EndAnim and cleared only by CheckAnimEnd. Between those two calls, further EndAnim
	/// calls do nothing.
	/// </summary>
	private bool IsAnimnow;

	// Use this for initialization
	void Start()
	{
		//今回使っているのは画面下中に移動させるタイプのもの
		if (SingletonMonoBehaviour<AdvertisementManager>.Instance.isAdvertisement)
		{
			// BringStartPos is assigned only when advertisements are on and Farewell is null.
			// Otherwise it keeps its default of zero, so StartAnim slides raise from (0,0) to
			// (170,0).
			if(Farewell == null)
            {
				BringStartPos = new Vector3(0, -120, 0);
				Raise.transform.localPosition = BringStartPos;
			}
			//ステータスの位置を設定
			Status.transform.localPosition = new Vector3(-151, -120, 0);
		}
		else
		{
			Status.transform.localPosition = new Vector3(-151, -183, 0);
		}
	}

	// Update is called once per frame
	private void Update()
	{
		//スキルチュート時は＋アイコンを表示する。
		if (TutorialController.mymode == TutorialController.Tutorialmode.YURUSHITO_BRINGSTAR)
		{
			// Child 0 is switched on every frame while this tutorial mode lasts. Nothing here
			// switches it off again.
			Raise.transform.GetChild(0).gameObject.SetActive(true);
		}
	}

	public void StartAnim()
	{
		TweenScale TS = Status.GetComponent<TweenScale>();
		TS.from = Vector3.zero;
		TS.to = Vector3.one;
		TS.ResetToBeginning();
		TS.enabled = true;

		TweenPosition TP;

		if(Farewell != null)
        {
			TP = Farewell.GetComponent<TweenPosition>();
			TP.from = new Vector3(650, -227, 0);
			TP.to = new Vector3(170, -227, 0);
			TP.ResetToBeginning();
			TP.enabled = true;
		}

		TP = Raise.GetComponent<TweenPosition>();
		TP.from = BringStartPos;
		// The start's y is kept so the slide is purely horizontal. For example, with ads on and no
		// farewell, raise moves from (0,-120) to (170,-120).
		TP.to = new Vector3(170, BringStartPos.y, 0);
		TP.ResetToBeginning();
		TP.enabled = true;

		TP = Select.GetComponent<TweenPosition>();
		TP.from = new Vector3(166, 725, 0);
		TP.to = new Vector3(166, 331, 0);
		TP.ResetToBeginning();
		TP.enabled = true;
	}

	public bool CheckAnimEnd()
	{
		// 430 lies between the on-screen x of 170 and the off-screen x of 650. So this is true
		// once an exit slide has gone more than halfway, and also early in RestartAnim's slide in
		// from 650.
		if(Raise.transform.localPosition.x >= 430.0f)
        {
			IsAnimnow = false;
			return true;
		}
			

		return false;
	}

	public void EndAnim()
	{
		if (IsAnimnow)
			return;

		IsAnimnow = true;
		TweenScale TS = Status.GetComponent<TweenScale>();
		TS.from = Vector3.one;
		TS.to = Vector3.zero;
		TS.ResetToBeginning();
		TS.enabled = true;

		TweenPosition TP;

		if (Farewell != null)
		{
			TP = Farewell.GetComponent<TweenPosition>();
			TP.from = new Vector3(170, -227, 0);
			TP.to = new Vector3(650, -227, 0);
			TP.ResetToBeginning();
			TP.enabled = true;
		}

		TP = Raise.GetComponent<TweenPosition>();
		// The exit uses a fixed y of -152 rather than BringStartPos.y.
		TP.from = new Vector3(170, -152, 0);
		TP.to = new Vector3(650, -152, 0);
		TP.ResetToBeginning();
		TP.enabled = true;
	}

	//再開時はアニメーションにステータスを含める
	public void RestartAnim()
	{
		// Status is activated before its scale tween so the tween is visible even if the object
		// was turned off.
		Status.SetActive(true);

		TweenScale TS = Status.GetComponent<TweenScale>();
		TS.from = Vector3.zero;
		TS.to = Vector3.one;
		TS.ResetToBeginning();
		TS.enabled = true;

		TweenPosition TP;

		if (Farewell != null)
		{
			TP = Farewell.GetComponent<TweenPosition>();
			TP.from = new Vector3(650, -227, 0);
			TP.to = new Vector3(170, -227, 0);
			TP.ResetToBeginning();
			TP.enabled = true;
		}

		TP = Raise.GetComponent<TweenPosition>();
		TP.from = new Vector3(650, -152, 0);
		TP.to = new Vector3(170, -152, 0);
		TP.ResetToBeginning();
		TP.enabled = true;
	}
}
