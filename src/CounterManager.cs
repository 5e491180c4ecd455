/*
 * Drives a scrolling number counter for a stage's turn or time limit. Initialize builds one row
 * for each value from 0 to 99 and sets the animator triggers for the stage type. After that,
 * SetCount or the AddCount coroutine scroll the grid to the wanted row, and Update keeps the panel
 * clipping in line with the grid's movement. prevCount holds the value last shown.
 */
using UnityEngine;
using System.Collections;

public class CounterManager : MonoBehaviour {
	[SerializeField]
	private Animator animator;

	[Header("Sprites")]
	[SerializeField]
	private Sprite[] sprites = null;

	[SerializeField]
	private UI2DSprite oneSprite = null;
	[SerializeField]
	private UI2DSprite tenSprite = null;

	// 数値のパーツ
	[SerializeField]
	private GameObject singleGrid = null;
	[SerializeField]
	private GameObject oneGrid = null;
	[SerializeField]
	private GameObject tenGrid = null;

	[SerializeField]
	private GameObject numberBase = null;
	
	[SerializeField]
	private GameObject numberParent = null;

	[SerializeField]
	private Sprite[] lastFiveTurnSprite;

	/// <summary>
	/// Absolute spacing between rows 0 and 1. It is read before Reposition, so it is the 50 set in
	/// the loop.
	/// </summary>
	private float yPosDiff = 0f;

	/// <summary>
	/// The value currently centred. SetCount compares against it to skip redundant scrolls.
	/// </summary>
	private int prevCount = 0;

	/// <summary>
	/// Has to run before SetCount or AddCount, because SetSprites looks up rows by the names
	/// created here.
	/// </summary>
	public void Initialize(StageData.StageType stageType,int count) {
		GameObject parent = null;
		GameObject child = null;

		for(int i = 0; i < 100; i++) {
			parent = NGUITools.AddChild(singleGrid,numberParent);
			
			parent.name = i+"_Parent";
			// Each row is placed 50 units below the one before, and named "i_Parent" so SetSprites
			// can find it. For example, value 37 becomes "37_Parent" at y = -1850.
			parent.transform.localPosition = new Vector3(0f,-50*i,0f);

			// Two-digit values get two sprites 35 apart: tens on the left, ones on the right. For
			// 37, that is digit 3 at -17.5 and digit 7 at 17.5.
			if(i >= 10) {
				child = NGUITools.AddChild(parent,numberBase);
				child.name = (i/10).ToString();
				child.transform.localPosition = new Vector3(-17.5f,0f,0f);
				child.GetComponent<UISprite>().spriteName = FontManager.TurnFontsName[i/10];
				child.GetComponent<UISprite>().width = 40;
				child.GetComponent<UISprite>().height = 50;
				
				child = NGUITools.AddChild(parent,numberBase);
				child.name = (i%10).ToString();
				child.transform.localPosition = new Vector3(17.5f,0f,0f);
				child.GetComponent<UISprite>().spriteName = FontManager.TurnFontsName[i%10];
				child.GetComponent<UISprite>().width = 40;
				child.GetComponent<UISprite>().height = 50;
			}
			else if(i < 6) {
				// Values 0 to 5 take their sprite from ScoreFontsName, and 6 to 9 from
				// TurnFontsName.
				child = NGUITools.AddChild(parent,numberBase);
				child.name = i.ToString();
				child.transform.localPosition = new Vector3(0f,0f,0f);
				
				child.GetComponent<UISprite>().spriteName = FontManager.ScoreFontsName[i];

				child.GetComponent<UISprite>().width = 40;
				child.GetComponent<UISprite>().height = 50;
			}
			else {
				child = NGUITools.AddChild(parent,numberBase);
				child.name = i.ToString();
				child.transform.localPosition = new Vector3(0f,0f,0f);
				
				child.GetComponent<UISprite>().spriteName = FontManager.TurnFontsName[i];
				
				child.GetComponent<UISprite>().width = 40;
				child.GetComponent<UISprite>().height = 50;
			}
		}
		
		// Uses the rows' names to read back the spacing set in the loop, made positive because
		// rows go downward.
		yPosDiff = singleGrid.transform.FindChild("0_Parent").localPosition.y - singleGrid.transform.FindChild("1_Parent").localPosition.y;
		if(yPosDiff < 0.0f) {
			yPosDiff *= -1;
		}
		
		// Lets the UIGrid lay out the rows after they have all been created.
		singleGrid.GetComponent<UIGrid>().Reposition();

		// The stage type is set on the animator before the first value is shown.
		SetInitTrigger(stageType);
		SetSprites(count);
		prevCount = count;
	}

	public void SetCount(int count) {
		// Skips a repeated value, so the grid is not centred again on the same row.
		if(prevCount == count) {
			return;
		}
		SetSprites(count);
		
		prevCount = count;
	}

	/// <summary>
	/// Counts up to pManager's current value (without a manager, to count itself, from 0) in steps
	/// of count/5 (at least 1), one step every 0.1 s, the last step stopping on the target. For
	/// count 10 and a target of 30, it starts from 20 and shows 22, 24, ... up to 30.
	/// </summary>
	public IEnumerator AddCount(int count, PazzleManager pManager = null) {
		// Without a manager, the target is count itself and the start is 0.
		int target = pManager != null ? pManager.GetCount() : count;
		int plusCount = target - count;

		while(true) {
			// The step is count/5 with a minimum of 1, so a count below 5 still moves by 1 a tick.
			// The Min stops the last step exactly on the target.
			plusCount = System.Math.Min(plusCount + System.Math.Max(count/5, 1), target);
		    SetSprites(plusCount);
			
			prevCount = plusCount;
			if(plusCount == target) {
				break;
			}
			yield return new WaitForSeconds(0.1f);
		}
	}

	private void SetInitTrigger(StageData.StageType stageType) {
		string typeTrigger = null;
		switch (stageType) {
		case StageData.StageType.MoveLimit:
			typeTrigger = "SetType_Turn";
	     	break;
		case StageData.StageType.TimeLimit:
			typeTrigger = "SetType_Time";
	     	break;
		default:
			Debug.LogError("Unknown StageType: " + stageType);
	     	break;
		}

		// "IsInit" is always set, followed by the type trigger chosen above.
		this.animator.SetTrigger("IsInit");
		this.animator.SetTrigger(typeTrigger);
	}

	private void SetTrigger(string trigger, int count) {
        this.animator.SetTrigger(trigger);
        this.animator.SetInteger("Count", count);
    }

	private void SetSprites(int count) {
        // Clamps the value to 0 to 99 so the row lookup always finds a row. For example, 120
        // centres "99_Parent" and -3 centres "0_Parent".
        if (99 < count) {
            count = 99;
        } else if (count < 0) {
            count = 0;
        }

		// The grid scrolls so that the matching row sits in the centre.
		singleGrid.GetComponent<UICenterOnChild>().CenterOn(singleGrid.transform.FindChild(count.ToString()+"_Parent"));
    }

	IEnumerator GridChange() {
		yield return new WaitForSeconds(0.5f);
		if(prevCount < 10) {

		}
	}
	
	void Update() {
		// Each frame, the clip offset is set to the negative of the grid parent's y, so the
		// visible window follows the scroll.
		singleGrid.GetComponentInParent<UIPanel>().clipOffset = new Vector2(0f, singleGrid.transform.parent.localPosition.y * -1);
	}
}
