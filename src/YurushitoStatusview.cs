/*
 * Shows a status popup for the current yurushito: its name, Power and Charge as digit sprites,
 * element and rare icons, and star-count labels. LoadStatus rebuilds this from
 * YurushitoRepositories. It runs on Start, every frame while isChanged is set, and whenever other
 * classes call it. In the "Map" scene the popup follows the player's first child and opens or
 * closes with position, scale and alpha tweens. In the "Yurushito" scene only the scale tween is
 * used. While isEndAnim is set, Update deactivates the object once its y scale reaches zero.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using LitJson;

public class YurushitoStatusview : SingletonMonoBehaviour<YurushitoStatusview>
{
	private YurushitoData.YurushitoPlayerData nowYurushito;
	   
    /// <summary>
    /// StartScale (zero) is the hidden size and EndScale the shown size; the Yurushito tween
    /// methods overwrite EndScale.x with the parent's x scale, and that value persists for later
    /// tweens.
    /// </summary>
    private Vector3 StartScale = new Vector3(0, 0, 0);
    private Vector3 EndScale = new Vector3(1,1,1);
    private TweenScale Mytween;
    private TweenPosition MytweenPos;
    private TweenAlpha MytweenAlpha;

	/// <summary>
	/// Power-digit position by scene name: Map gives (37, 165, 0), Yurushito gives (23, 10, 0), and
	/// any other scene gives (73, 165, 0).
	/// </summary>
	public Vector3 proppowermathPos {
		get {
			Vector3 pos = new Vector3 (73, 165, 0);
			if (Application.loadedLevelName == "Map") {
				pos = new Vector3 (37, 165, 0);
				return pos;
			} else if (Application.loadedLevelName == "Yurushito") {
				pos = new Vector3 (23, 10, 0);
				return pos;
			}
			return pos;
		}
	}

	[SerializeField] private UILabel ShitoName;

	[SerializeField] private GameObject ShitoPowerParent;
	[SerializeField] private GameObject ShitoChargeParent;
	private List<GameObject> ShitoPower;
	private List<GameObject> ShitoCharge;
	
	[SerializeField] private UILabel ShitoPowerLevel;
	[SerializeField] private UILabel ShitoChargeLevel;
	/// <summary>
	/// While true, Update calls LoadStatus every frame; no code in this class clears it.
	/// </summary>
	public bool isChanged;
    /// <summary>
    /// True from Start and after EndTweenAnim; StartTweenAnim does nothing while it is set, and
    /// Update clears it only after hiding the shrunk popup.
    /// </summary>
    public bool isEndAnim;
    public bool isActive;
	
	GameObject Playerobject;
	GameObject batsufont;

	/// <summary>
	/// X position for batsufont, chosen from the length of Charge's default string. Lengths 3 or 4
	/// give 37 on Map and 23 on Yurushito; any other length or scene gives 0. In those cases,
	/// reading this also moves ShitoChargeParent to x 57 on Map or x 45 on Yurushito. For example,
	/// a Charge printing as "1.5" gives 37 on Map.
	/// </summary>
	public float propbatsuposX {
		get {
			if (nowYurushito.Charge.ToString().Length == 3) {
				
				if (Application.loadedLevelName == "Map") {
					Vector3 posBase = ShitoChargeParent.transform.localPosition;
					posBase.x = 57;
					ShitoChargeParent.transform.localPosition = posBase;
					
					return 37;
				} else if (Application.loadedLevelName == "Yurushito") {
					Vector3 posBase = ShitoChargeParent.transform.localPosition;
					posBase.x = 45;
					ShitoChargeParent.transform.localPosition = posBase;
					
					return 23;
				}
				
			} else if (nowYurushito.Charge.ToString().Length == 4) {
				if (Application.loadedLevelName == "Map") {
					Vector3 posBase = ShitoChargeParent.transform.localPosition;
					posBase.x = 57;
					ShitoChargeParent.transform.localPosition = posBase;
					
					return 37;
				} else if (Application.loadedLevelName == "Yurushito") {
					Vector3 posBase = ShitoChargeParent.transform.localPosition;
					posBase.x = 45;
					ShitoChargeParent.transform.localPosition = posBase;
					
					return 23;
				}
			}
			return 0;
		}
		
	}


	// Use this for initialization
	void Start ()
	{
        // Only the Map scene uses the player parent and the position and alpha tweens, so they are
        // fetched only there.
        if (Application.loadedLevelName == "Map")
        {
            Playerobject = GameObject.FindGameObjectWithTag("PlayerParent");

            MytweenPos = GetComponent<TweenPosition>();
            MytweenAlpha = GetComponent<TweenAlpha>();
        }
        Mytween = GetComponent<TweenScale>();
        // With this set, the first Update deactivates the object if its y scale is already 0 or
        // less.
        isEndAnim = true;
        LoadStatus();

        gameObject.layer = 12;
	}

	// Update is called once per frame
	void Update ()
	{
		if (isChanged) {
			LoadStatus();
		}
        if (Application.loadedLevelName == "Map")
        {
            if (gameObject.activeSelf)
            {
                // While the position tween runs it controls the position; afterwards the popup
                // tracks the player's first child. For example, a child at (100, 20) puts it at
                // (-1350, 183, 0). Beyond x 155 the x is pinned at -1295, and below -155 it is
                // pinned at -1595, both with z 1.
                if (!MytweenPos.enabled)
                {
                    if (Playerobject.transform.GetChild(0).transform.localPosition.x > 155)
                    {
                        transform.localPosition = new Vector3(-1295, Playerobject.transform.GetChild(0).transform.localPosition.y + 60 + 103, 1);
                    }
                    else if (Playerobject.transform.GetChild(0).transform.localPosition.x < -155)
                    {
                        transform.localPosition = new Vector3(-1595, Playerobject.transform.GetChild(0).transform.localPosition.y + 60 + 103, 1);
                    }
                    else {
                        transform.localPosition = new Vector3(Playerobject.transform.GetChild(0).transform.localPosition.x - 1450, Playerobject.transform.GetChild(0).transform.localPosition.y + 60 + 103, 0);
                    }
                }
            }
        }
        if (isEndAnim)
        {
            // After EndTweenAnim, the object is hidden once the scale tween has taken y to zero;
            // clearing isEndAnim lets StartTweenAnim run again.
            if (transform.localScale.y <= StartScale.y)
            {
                gameObject.SetActive(false);
                isEndAnim = false;
            }
        }

        // Update runs only while the object is active, so any click while the popup is shown and
        // not closing starts the Map close animation.
        if (Input.GetMouseButtonDown(0))
        {
            if (!isEndAnim)
            {
                    if (Application.loadedLevelName == "Map" && Mytween != null)
                    {
                        EndTweenAnim();
                    }
            }
        }

        // On Yurushito the popup is hidden once a shrink has ended at zero scale; a grow-in that
        // starts from zero is still running, so it is left to show.
        if (transform.localScale.y <= StartScale.y)
        {
            if (Application.loadedLevelName == "Yurushito" && !Mytween.enabled)
            {
                gameObject.SetActive(false);
            }
        }
	} 

    /// <summary>
    /// Activates the object and grows it from zero to EndScale, with x taken from the parent's x
    /// scale; it does not check isEndAnim.
    /// </summary>
    public void YurushitoStartTweenAnim()
    {       
		gameObject.SetActive(true);
        Mytween.from = StartScale;
        EndScale.x = transform.parent.localScale.x;
        Mytween.to = EndScale;
        Mytween.ResetToBeginning();
        Mytween.enabled = true;
    }

    /// <summary>
    /// Shrinks from the parent-matched scale to zero but leaves the object active; the Yurushito
    /// branch of Update hides it after the tween stops.
    /// </summary>
    public void YurushitoTweenAnim()
    {       
        EndScale.x = transform.parent.localScale.x;
        Mytween.from = EndScale;
        Mytween.to = StartScale;
        Mytween.ResetToBeginning();
        Mytween.enabled = true;
    }

    /// <summary>
    /// Map open: rises 103 units from just above the player's first child while the scale goes from
    /// 0 to EndScale and alpha from 0 to 1, all starting together.
    /// </summary>
    public void StartTweenAnim()
    {
		if (isEndAnim) {
			return;
		}
		
		gameObject.SetActive(true);

		Playerobject = GameObject.FindGameObjectWithTag("PlayerParent");
		MytweenPos = GetComponent<TweenPosition>();
        MytweenAlpha = GetComponent<TweenAlpha>();
        Mytween = GetComponent<TweenScale>();
		
        // Both values of localScale.x give the same positions. The start is (x - 1450, y + 60);
        // the end adds 103 to y and pins x as Update does. For example, a child at x 200 moves
        // from (-1250, y + 60) to (-1295, y + 163).
        Vector3 posBase = Playerobject.transform.GetChild (0).transform.localPosition;
		if (Playerobject.transform.GetChild (0).transform.localScale.x > 0) {
				MytweenPos.from = new Vector3 (posBase.x - 1450, posBase.y + 60, 1);
				MytweenPos.to = new Vector3 (posBase.x - 1450, posBase.y + 60 + 103, 1);
				if (Playerobject.transform.GetChild (0).transform.localPosition.x > 155) {
					MytweenPos.from = new Vector3 (posBase.x - 1450, posBase.y + 60, 1);
					MytweenPos.to = new Vector3 (-1295, posBase.y + 60 + 103, 1);
				} else if (Playerobject.transform.GetChild (0).transform.localPosition.x < -155) {
					MytweenPos.from = new Vector3 (posBase.x - 1450, posBase.y + 60, 1);
					MytweenPos.to = new Vector3 (-1595, posBase.y + 60 + 103, 1);
				}
				MytweenPos.ResetToBeginning ();
				MytweenPos.enabled = true;
		} else {
				MytweenPos.from = new Vector3 (posBase.x - 1450, posBase.y + 60, 1);
				MytweenPos.to = new Vector3 (posBase.x - 1450, posBase.y + 60 + 103, 1);
				if (Playerobject.transform.GetChild (0).transform.localPosition.x > 155) {
					MytweenPos.from = new Vector3 (posBase.x - 1450, posBase.y + 60, 1);
					MytweenPos.to = new Vector3 (-1295, posBase.y + 60 + 103, 1);
				} else if (Playerobject.transform.GetChild (0).transform.localPosition.x < -155) {
					MytweenPos.from = new Vector3 (posBase.x - 1450, posBase.y + 60, 1);
					MytweenPos.to = new Vector3 (-1595, posBase.y + 60 + 103, 1);
				}
				MytweenPos.ResetToBeginning ();
				MytweenPos.enabled = true;
		}
        Mytween.from = StartScale;
        Mytween.to = EndScale;
        Mytween.ResetToBeginning();
        Mytween.enabled = true;

        MytweenAlpha.delay = 0.0f;
        MytweenAlpha.from = 0;
        MytweenAlpha.to = 1;
        MytweenAlpha.ResetToBeginning();
        MytweenAlpha.enabled = true;

        isActive = true;
    }

	/// <summary>
	/// Map close: moves from the current x at the raised height down to the unpinned spot above the
	/// player, shrinks to zero, and fades to 0 after a 0.1 second delay.
	/// </summary>
	public void EndTweenAnim()
	{
		Playerobject = GameObject.FindGameObjectWithTag("PlayerParent");
        Vector3 posBase = Playerobject.transform.GetChild (0).transform.localPosition;
		if (Playerobject.transform.GetChild (0).transform.localScale.x > 0) {
				MytweenPos.from = new Vector3 (transform.localPosition.x, posBase.y + 60 + 103, 1);
				MytweenPos.to = new Vector3 (posBase.x - 1450, posBase.y + 60, 1);
				MytweenPos.ResetToBeginning ();
				MytweenPos.enabled = true;
		} else {
				MytweenPos.from = new Vector3 (transform.localPosition.x, posBase.y + 60 + 103, 1);
				MytweenPos.to = new Vector3 (posBase.x - 1450, posBase.y + 60, 1);
				MytweenPos.ResetToBeginning ();
				MytweenPos.enabled = true;
		}
		Mytween.from = EndScale;
		Mytween.to = StartScale;
		Mytween.ResetToBeginning();
		Mytween.enabled = true;
		
		MytweenAlpha.delay = 0.1f;
        MytweenAlpha.from = 1;
        MytweenAlpha.to = 0;
        MytweenAlpha.ResetToBeginning();
        MytweenAlpha.enabled = true;

        // Lets Update deactivate the popup once the shrink reaches zero, and blocks StartTweenAnim
        // until then.
        isEndAnim = true;
	}


    /// <summary>
    /// Can be called repeatedly. Each call destroys the previous digit objects and clears the
    /// lists, then adds one sprite per character of Power and Charge; the lists are created on the
    /// first call.
    /// </summary>
    public void LoadStatus()
    {
        Debug.LogError("si-nn" + Application.loadedLevelName);
        nowYurushito = Singleton<YurushitoRepositories>.Instance.GetCurrentYurushitoPlayerData();
		if( ShitoPower == null )
		{
			ShitoPower = new List<GameObject>();
		}else
		{
			foreach( GameObject digit in ShitoPower )
			{
				// Unity's Destroy takes effect at the end of the frame, so old digits are still
				// children while the new ones are added.
				Destroy(digit);
			}
			ShitoPower.Clear();
		}

		if( ShitoCharge == null )
		{
			ShitoCharge = new List<GameObject>();

		}else
		{
			foreach( GameObject digit in ShitoCharge )
			{
				Destroy(digit);
			}
			ShitoCharge.Clear();

		}

		ShitoName.text = nowYurushito.YurushitoName;

		// Each character of Power becomes a sprite chosen by YurushitoType; for example, Power 305
		// gives sprites for 3, 0 and 5. The grid's cell width is then set to 27.
		for (int i = 0; i < nowYurushito.Power.ToString().Length; i++) {
			GameObject addObject = NGUITools.AddChild(ShitoPowerParent,SingletonMonoBehaviour<FontManager>.Instance.numberBase);
			
			addObject.transform.localPosition = new Vector3 (3f * i, 0, 5);
			addObject.name = "Number" + i.ToString ();
			addObject.layer = 14;
			addObject.GetComponent<UISprite> ().spriteName = SingletonMonoBehaviour<FontManager>.Instance.returnsprite (nowYurushito.YurushitoType,int.Parse ( nowYurushito.Power.ToString ().Substring (i, 1) ) ).name;
			addObject.GetComponent<UISprite>().MakePixelPerfect();
			addObject.transform.localScale = new Vector3(0.9f, 0.9f, 0.7f);
			ShitoPower.Add (addObject);
		}

		ShitoPowerParent.GetComponent<UIGrid>().cellWidth = 27f;
		ShitoPowerParent.GetComponent<UIGrid>().enabled = true;

		ShitoPowerParent.transform.localPosition = proppowermathPos;
		transform.Find("PowerIcon").GetComponent<UISprite>().spriteName = SingletonMonoBehaviour<FontManager>.Instance.GetYurushitoElementIcon(nowYurushito.YurushitoType);
		transform.Find("RareIcon").GetComponent<UISprite>().spriteName = SingletonMonoBehaviour<FontManager>.Instance.GetYurushitoRareIcon(nowYurushito.YurushitoType);
		transform.Find("RareIcon").GetComponent<UISprite>().MakePixelPerfect ();

		// batsufont is created on the first call and reused afterwards, using sprite index 11. Its
		// y is 106 on Map; on Yurushito it is -46 at creation and -51 on later calls.
		if(batsufont == null)
		{
			batsufont = NGUITools.AddChild(gameObject,SingletonMonoBehaviour<FontManager>.Instance.numberBase);
			batsufont.GetComponent<UISprite>().spriteName = SingletonMonoBehaviour<FontManager>.Instance.returnsprite(nowYurushito.YurushitoType,11).name;
			batsufont.GetComponent<UISprite>().MakePixelPerfect();
			batsufont.transform.localScale = UnityEngine.Vector3.one * 0.7f;
			if( Application.loadedLevelName == "Map" )
			{
                batsufont.transform.localPosition = new Vector3(propbatsuposX, 106, 5);
            }
            else if (Application.loadedLevelName == "Yurushito")
            {
                batsufont.transform.localPosition = new Vector3(propbatsuposX, -46, 5);
            }
        }
		else
		{
			batsufont.GetComponent<UISprite>().spriteName = SingletonMonoBehaviour<FontManager>.Instance.returnsprite(nowYurushito.YurushitoType,11).name;
			batsufont.GetComponent<UISprite>().MakePixelPerfect();
			batsufont.transform.localScale = UnityEngine.Vector3.one * 0.7f;
			if( Application.loadedLevelName == "Map" )
			{
                batsufont.transform.localPosition = new Vector3(propbatsuposX, 106, 5);
            }
            else if (Application.loadedLevelName == "Yurushito")
            {
                batsufont.transform.localPosition = new Vector3(propbatsuposX, -51, 5);
            }
        }

		// The invariant culture makes the decimal point ".". A point uses sprite index 10 at x
		// Count × 16. A digit after the first sits 18 units right of a preceding point or 22 units
		// right of a preceding digit. For example, "1.5" puts "1" at 0, "." at 16 and "5" at 34.
		for (int i = 0; i < nowYurushito.Charge.ToString(CultureInfo.InvariantCulture).Length; i++) {
			GameObject addObject = NGUITools.AddChild(ShitoChargeParent,SingletonMonoBehaviour<FontManager>.Instance.numberBase);
			
			addObject.transform.localPosition = new Vector3 (26f * i, 0, 5);
			addObject.name = "Number" + i.ToString ();
			addObject.layer = 14;

			if (nowYurushito.Charge.ToString (CultureInfo.InvariantCulture).Substring (i, 1) == ".")
            {
				addObject.GetComponent<UISprite> ().spriteName = SingletonMonoBehaviour<FontManager>.Instance.returnsprite (nowYurushito.YurushitoType,10).name;
				addObject.transform.localPosition = new Vector3 ( ShitoCharge.Count * 16f, 0, addObject.transform.localPosition.z);
				addObject.GetComponent<UISprite>().MakePixelPerfect();
			} else {

				addObject.GetComponent<UISprite> ().spriteName = SingletonMonoBehaviour<FontManager>.Instance.returnsprite (nowYurushito.YurushitoType,int.Parse ( nowYurushito.Charge.ToString (CultureInfo.InvariantCulture).Substring (i, 1) ) ).name;
				if (i != 0) {
					if (nowYurushito.Charge.ToString (CultureInfo.InvariantCulture).Substring (i - 1, 1) == ".") {
						// ShitoCharge[i - 1] is the previous character's object, because the list
						// was cleared and gets exactly one entry per character.
						float x = ShitoCharge [i - 1].transform.localPosition.x;
						addObject.transform.localPosition = new Vector3 (x + 18f, 0, 5f);
					}else{
						float x = ShitoCharge [i - 1].transform.localPosition.x;
						addObject.transform.localPosition = new Vector3 (x + 22f, 0, 5f);
					}
				}
				addObject.GetComponent<UISprite>().MakePixelPerfect();
				addObject.GetComponent<UISprite>().transform.localScale = new Vector3(0.8f, 0.9f, 0.7f);
			}
			ShitoCharge.Add (addObject);
		}
			
		// The star counts are shown as plain label text, not as digit sprites.
		ShitoPowerLevel.text = nowYurushito.StarCountForPower.ToString ();
		ShitoChargeLevel.text = nowYurushito.StarCountForCharge.ToString ();
    }

    public void ChangeName()
    {        
    }
}
