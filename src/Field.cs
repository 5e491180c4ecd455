/*
 * Tracks one puzzle-board cell whose kind is held as bit flags in FieldParameter, with a remaining
 * hit count per obstacle type in fieldDurabilityDic. The indexed Initialize reads an alternating
 * type/durability list into both, names the GameObject "index_flags", and builds the obstacle
 * overlay objects; the name must be set first because erosion cells parse their board index back
 * out of it. FieldBreak takes one hit off every set obstacle bit and FieldAllBreak clears them
 * all. Each plays the overlay's break clip, reports removals to the PazzleManager and returns the
 * cell to the plain Normal flag: FieldAllBreak always, FieldBreak once the durability table is
 * empty. The Is* queries combine the flags into movement, refill and flick rules.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Field : MonoBehaviour
{
    /// <summary>
    /// Values are the z-axis rotation in degrees applied to the corner background sprite in
    /// Initialize.
    /// </summary>
    public enum CornerType
    {
        LowerRight = 90,
        LowerLeft = -180,
        UpperRight = 0,
        UpperLeft = -90,
    }

	/// <summary>
	/// One bit per cell kind so a cell can combine kinds, e.g. glass with erosion is 0x4 | 0x20 =
	/// 0x24. Awake caches these in ascending order, and GetInternalFieldParameter maps a
	/// StageData.FieldType whose int value is n to the nth entry.
	/// </summary>
	private enum InternalFieldParameter : uint
	{
		DeadZone = 0x1,
		Normal = 0x2,
		Galss = 0x4,
		Amber = 0x8,
		Concrete = 0x10,
        Erosion = 0x20,
	}
	
    /// <summary>
    /// Only Idling and Break have a case in SetHindranceFieldAnimation; Create falls to the default
    /// branch and plays nothing.
    /// </summary>
    private enum HindranceFieldAnimation
    {
        Idling = 1,
        Break = 2,
        Create = 3,
    }
    [SerializeField]
	private UI2DSprite backgroundSprite;

    [SerializeField]
    private Sprite cornerSprite;

    /// <summary>
    /// Overlay prefabs indexed by FieldType int value, not by flag position; the last entry is the
    /// backing layer used as the amber sub overlay.
    /// </summary>
    [SerializeField]
	private List<GameObject> hindranceFieldObjList;

	[SerializeField]
	private GameObject hindranceFieldRoot;

	/// <summary>
	/// Front overlay, created at z = -5 on layer 9; set to null when destroyed so later checks
	/// treat it as gone.
	/// </summary>
	[SerializeField]
	private GameObject hindranceFieldObj_Main;

	/// <summary>
	/// Second overlay at z = +5: the amber backing layer, or the prefab of a second obstacle type
	/// when the cell holds two.
	/// </summary>
	[SerializeField]
	private GameObject hindranceFieldObj_Sub;

	private const string AnimationParameterName = "FieldAnimation";
	private const string DurabilityParameterName = "Durability";
	private const string EndState = "Base Layer.EndState";

	/// <summary>
	/// Remaining hits per obstacle type, filled from the odd positions of the stage list;
	/// FieldBreak returns the cell to Normal when this becomes empty.
	/// </summary>
	private Dictionary<StageData.FieldType, int> fieldDurabilityDic = new Dictionary<StageData.FieldType, int>();
	private PazzleManager manager;
	/// <summary>
	/// Flag values in ascending order from Awake; position i here corresponds to FieldType i + 1 in
	/// the break loops.
	/// </summary>
	private List<uint> cacheInternalFieldParameterList;

	#region - 公開 -
		#region - プロパティ -
	/// <summary>
	/// Bitwise OR of InternalFieldParameter values; 0x2 alone means a plain cell.
	/// </summary>
	public uint FieldParameter { get; set; }
		#endregion
		
		#region - メソッド -
	/// <summary>
	/// Variant without a manager or board index: flags and overlays are built but the object keeps
	/// its current name.
	/// </summary>
	public void Initialize(List<int> fieldTypeList)
	{
		SetFieldTypeList(fieldTypeList);
        SetPazzleManager(null);
        SetHindranceFieldAnimator();
    }
	
	public void Initialize(int index, List<int> fieldTypeList, PazzleManager manager, Field.CornerType? corner)
	{
        // corner is cast to its enum value, so UpperLeft turns the corner sprite by -90 degrees
        // about z.
        if (corner != null)
        {
            backgroundSprite.sprite2D = cornerSprite;
            backgroundSprite.transform.localRotation = Quaternion.AngleAxis((float)corner, Vector3.forward);
        }

        // Runs before SetFieldTypeList, so it tests the flags held before this call; a plain cell
        // drops the serialized main overlay reference.
        if (IsNormalOnly ())
		{
			hindranceFieldObj_Main = null;
		}

        // Cleared so SetHindranceFieldAnimator decides from scratch whether a second layer is
        // needed.
        hindranceFieldObj_Sub = null;
        SetFieldTypeList(fieldTypeList);
        SetPazzleManager(manager);
		// Must follow SetFieldTypeList and precede SetHindranceFieldAnimator: the name embeds the
		// final flags, e.g. index 12 with flags 0x24 gives "12_36", and erosion registration
		// parses 12 back from it.
		SetFieldName(index);
		SetHindranceFieldAnimator();
		hindranceFieldRoot.SetActive(true);
		// Dead zones hide the background; SetHindranceFieldAnimator has already set its depth to 5
		// and built no overlay.
		if (IsDeadZone())
		{
			backgroundSprite.gameObject.SetActive(false);
		}
	}

	public bool IsDeadZone()
	{
		return CheckFieldType(StageData.FieldType.DeadZone);
	}
	
	/// <summary>
	/// True only when the Normal bit is the one bit set; normal plus an obstacle counts as the
	/// obstacle.
	/// </summary>
	public bool IsNormalOnly()
	{
		return FieldParameter == (uint)InternalFieldParameter.Normal;
	}
	
	/// <summary>
	/// Glass and amber cells may hold a piece, but any erosion bit forbids it, so 0x24 returns
	/// false.
	/// </summary>
	public bool IsCanExistPiece()
	{
        return (IsNormalOnly() || this.IsGlass() || this.IsAmber()) && !this.IsErosion();
	}
	
	public bool IsGlass()
	{
		return CheckFieldType(StageData.FieldType.Galss);
	}
	
	public bool IsAmber()
	{
		return CheckFieldType(StageData.FieldType.Amber);
	}

    public bool IsConcrete()
    {
        return CheckFieldType(StageData.FieldType.Concrete);
    }

	public bool IsErosion()
	{
		return CheckFieldType(StageData.FieldType.Erosion);
	}

    /// <summary>
    /// Constant false; InternalFieldParameter has no warp bit.
    /// </summary>
    public bool IsWarp()
    {
        return false;
    }

	/// <summary>
	/// Dead zones let a falling piece pass, unlike amber and concrete; erosion blocks it even on
	/// glass.
	/// </summary>
	public bool IsSlippedThroughFallenPiece()
	{
		return (IsNormalOnly() || IsGlass() || IsDeadZone()) && !IsErosion();
	}

    /// <summary>
    /// Glass with erosion (0x24) is not refillable, while plain glass (0x4) is.
    /// </summary>
    public bool IsRefillable()
    {
        return IsNormalOnly() || (IsGlass() && !IsErosion());
    }

    /// <summary>
    /// Unlike the other queries this ignores erosion, so 0x24 still allows a flick.
    /// </summary>
    public bool IsFlickPossible()
    {
        return IsNormalOnly() || IsGlass();
    }

	/// <summary>
	/// Clears every obstacle on this cell at once, but only when the breaking piece sits at this
	/// cell's local position; dead zones and plain cells are left alone.
	/// </summary>
	public void FieldAllBreak(GameObject breakPieceObject)
	{
		if (IsDeadZone())
		{
			return;
		}

		if (IsNormalOnly())
		{
			return;
		}

		if (transform.localPosition != breakPieceObject.transform.localPosition)
		{
			return;
		}

		// Walks flags in ascending bit order; e.g. i = 2 tests 0x4 and handles the type whose int
		// value is 3.
		for (int i = 0; i < cacheInternalFieldParameterList.Count; i++)
		{
			uint param = cacheInternalFieldParameterList[i];
			uint value = FieldParameter & param;
			if ( value > 0 )
			{
				StageData.FieldType type = (StageData.FieldType)(i + 1);
				// Zeroed before the break animation so OnHindranceFieldBreak plays the destroy
				// sound for durability 0.
				fieldDurabilityDic[type] = 0;
				manager.SendDeleteHindranceFieldToQuestProgress(type);
				// Tested on the live flags, which the else branch below may rewrite to glass only,
				// so later iterations see the changed cell.
				if (IsGlass() || IsAmber() || IsConcrete())
				{
					OnHindranceFieldBreak(hindranceFieldObj_Main, type, true);
					if (hindranceFieldObj_Sub != null)
					{
						// Amber's backing layer gets its own break clip; for glass or concrete the
						// second layer is dropped at once.
						if (IsAmber())
						{
							OnHindranceFieldBreak(hindranceFieldObj_Sub, type);
						}
						else
						{
							Destroy(hindranceFieldObj_Sub);
							hindranceFieldObj_Sub = null;
						}
					}
				}
				else
				{
					if (hindranceFieldObj_Sub == null)
					{
						Destroy(hindranceFieldObj_Main);
						hindranceFieldObj_Main = null;
					}
					else
					{
						Destroy(hindranceFieldObj_Sub);
						hindranceFieldObj_Sub = null;
						// Only the Galss bit (0x4) stays, so the cell is left as glass.
						FieldParameter = (uint)InternalFieldParameter.Galss;
					}
				}
				fieldDurabilityDic.Remove(type);
				// The board index is the part of the name before '_', as written by SetFieldName.
				if (type == StageData.FieldType.Erosion) manager.DeleteErosionPieceIndex(int.Parse(name.Split('_')[0]));
			}
		}
		// Whatever flags remain, the cell ends as plain Normal with its overlay root hidden.
		SetNormalField();
	}
	
	/// <summary>
	/// Applies one hit to every obstacle bit on this cell. Returns false for a dead zone, true for
	/// a plain cell, and otherwise true only when a glass or concrete cell was hit.
	/// </summary>
	public bool FieldBreak(GameObject breakPieceObject)
	{
		if (IsDeadZone())
		{
			return false;
		}

		if (IsNormalOnly())
		{
			return true;
		}

        Debug.Log("パリン");

        bool isConcreteBreak = false;
		for (int i = 0; i < cacheInternalFieldParameterList.Count; i++)
		{
			uint param = cacheInternalFieldParameterList[i];
			uint value = FieldParameter & param;
			if ( value > 0 )
			{
				StageData.FieldType type = (StageData.FieldType)(i + 1);
				// One hit per set bit, so a cell with two obstacle types loses a point on each.
				fieldDurabilityDic[type]--;
                // Tested on the cell's flags, not on type. Example: concrete at 5 drops to 4,
                // plays "Concrete_break" with the small sound, and durability case 4 then selects
                // "Concrete_1".
                if (IsGlass() || IsConcrete())
                {
                    if (fieldDurabilityDic[type] > 0)
                    {
                        OnHindranceFieldBreak(hindranceFieldObj_Main, type);
                        if (hindranceFieldObj_Sub != null)
                        {
                            Destroy(hindranceFieldObj_Sub);
                            hindranceFieldObj_Sub = null;
                            // With the erosion bit cleared here, the erosion iteration later in
                            // this loop recomputes value as 0 and is skipped.
                            FieldParameter = (uint)InternalFieldParameter.Galss;
                            // The dropped second layer is the erosion of a glass-plus-erosion cell.
                            fieldDurabilityDic.Remove(StageData.FieldType.Erosion);
                            manager.SendDeleteHindranceFieldToQuestProgress(StageData.FieldType.Erosion);
                            manager.DeleteErosionPieceIndex(int.Parse(name.Split('_')[0]));
                        }
                    }
                    // Set for any glass or concrete hit, whether or not the layer survived.
                    isConcreteBreak = true;
                }
				// Final hit: report the removal and play the last break clip with finality, which
				// destroys the overlay once its end label is reached.
				if (fieldDurabilityDic[type] <= 0)
				{
					manager.SendDeleteHindranceFieldToQuestProgress(type);
					if (IsGlass() || IsAmber() || IsConcrete())
					{
						OnHindranceFieldBreak(hindranceFieldObj_Main, type, true);
						if (hindranceFieldObj_Sub != null)
						{
							if (IsAmber())
							{
								OnHindranceFieldBreak(hindranceFieldObj_Sub, type);
							}
							else
							{
                                Destroy(hindranceFieldObj_Sub);
								hindranceFieldObj_Sub = null;
							}
						}
					}
					else
					{
						if (hindranceFieldObj_Sub == null)
						{
							Destroy(hindranceFieldObj_Main);
							hindranceFieldObj_Main = null;
						}
						else
						{
							Destroy(hindranceFieldObj_Sub);
							hindranceFieldObj_Sub = null;
							FieldParameter = (uint)InternalFieldParameter.Galss;
						}
					}
					fieldDurabilityDic.Remove(type);
					// Reached with the erosion bit still set; the two-character prefix gives the
					// index, e.g. "7_32" yields 7 and "12_32" yields 12.
					if (IsErosion())
					{
						int index = 0;
						string namePrefix = gameObject.name.Substring(0, 2);
						if (namePrefix.Substring(1) == "_")
						{
							index = int.Parse(namePrefix.Substring(0,1));
						}
						else
						{
							index = int.Parse(namePrefix);
						}
						manager.DeleteErosionPieceIndex(index);
					}
				}
			}
		}
		// Only when every durability entry has been removed; a cell with a layer left keeps its
		// flags and overlays.
		if (fieldDurabilityDic.Count <= 0)
		{
			SetNormalField();
		}


        return isConcreteBreak;
	}
	
	/// <summary>
	/// Makes this cell erosion with one hit of durability: a cell that is exactly glass keeps the
	/// glass bit (0x24), any other cell is replaced by erosion alone (0x20). Needs manager set and
	/// a name carrying the board index.
	/// </summary>
	public void SetErosionField()
	{
		if ( FieldParameter == GetInternalFieldParameter(StageData.FieldType.Galss))
		{
			FieldParameter = (uint)InternalFieldParameter.Galss + (uint)InternalFieldParameter.Erosion;
		}
		else
		{
			FieldParameter = GetInternalFieldParameter(StageData.FieldType.Erosion);
		}
		fieldDurabilityDic[StageData.FieldType.Erosion] = 1;
		manager.AddErosionPieceIndex(int.Parse(name.Split('_')[0]));
	}

		#endregion
	#endregion
	
	#region - 非公開 -
		#region - メソッド -
	private void Awake()
	{
		// Enum.GetValues returns values sorted ascending, so the list reads 0x1, 0x2, 0x4, 0x8,
		// 0x10, 0x20; every flag lookup indexes this list, so it has to exist before Initialize.
		Array values = Enum.GetValues(typeof(Field.InternalFieldParameter));
		cacheInternalFieldParameterList = new List<uint>();
		foreach(object value in values)
		{
			cacheInternalFieldParameterList.Add((uint)value);
		}
	}
	
	private void Start()
	{
		if (hindranceFieldRoot != null)
		{
			// The root stays visible only if some overlay was built.
			hindranceFieldRoot.SetActive(hindranceFieldObj_Main != null || hindranceFieldObj_Sub != null);
		}
	}

    private void SetPazzleManager(PazzleManager manager)
	{
		this.manager = manager;
	}
	
	private void SetFieldName(int index)
	{
		name = index + "_" + FieldParameter.ToString();
	}
	
	/// <summary>
	/// Reads pairs: even positions are FieldType values OR'd into the flags, odd positions that
	/// type's durability. E.g. [3, 3, 6, 1] gives flags 0x4 | 0x20 with durabilities 3 and 1. A
	/// dead-zone type stops the loop, so its durability and any later pairs are ignored.
	/// </summary>
	private void SetFieldTypeList(List<int> fieldTypeList)
	{
		StageData.FieldType type = (StageData.FieldType)0;
		for (int i = 0; i < fieldTypeList.Count; i++)
		{
			if (i % 2 == 0)
			{
				type = (StageData.FieldType)fieldTypeList[i];
				if (!SetFieldType(GetInternalFieldParameter(type)))
				{
					break;
				}
			}
			else
			{
				fieldDurabilityDic[type] = fieldTypeList[i];
			}
		}
	}
	
	/// <summary>
	/// A dead-zone bit replaces all flags and returns false; for any other bit the right-then-left
	/// shift clears the low 0x1 bit before the new bit is OR'd in.
	/// </summary>
	private bool SetFieldType(uint fieldParameter)
	{
		if (CheckFieldType(fieldParameter, StageData.FieldType.DeadZone))
		{
			FieldParameter = 0;
			FieldParameter = fieldParameter;
			return false;
		}

		FieldParameter >>= 1;
		FieldParameter <<= 1;
		FieldParameter |= fieldParameter;
		return true;
	}
	
	private bool CheckFieldType(StageData.FieldType type)
	{
		// Convert.ToBoolean(uint) is true for any non-zero result, so this tests whether the
		// type's bit is set.
		return Convert.ToBoolean(FieldParameter & GetInternalFieldParameter(type));
	}
	
	private bool CheckFieldType(uint targetFieldParameter, StageData.FieldType type)
	{
		return Convert.ToBoolean(targetFieldParameter& GetInternalFieldParameter(type));
	}
	
	/// <summary>
	/// A type with int value n maps to the nth cached flag; a value of 0 or above the flag count
	/// throws.
	/// </summary>
	private uint GetInternalFieldParameter(StageData.FieldType type)
	{
		return cacheInternalFieldParameterList[(int)type - 1];
	}

	private void SetNormalField()
	{
		FieldParameter = GetInternalFieldParameter(StageData.FieldType.Normal);
		hindranceFieldRoot.SetActive(false);
	}

	/// <summary>
	/// Builds overlay objects for each obstacle bit: dead zones only raise the background depth,
	/// the first matching type becomes the main overlay and a different second type becomes the sub
	/// overlay.
	/// </summary>
	private void SetHindranceFieldAnimator()
	{
		if (IsDeadZone())
		{
			backgroundSprite.depth = 5;
			return;
		}

		Array values = Enum.GetValues(typeof(StageData.FieldType));
		// Relies on the name set by SetFieldName and on manager being set.
		if (IsErosion())
		{
			int index = 0;
			string namePrefix = gameObject.name.Substring(0, 2);
			if (namePrefix.Substring(1) == "_")
			{
				index = int.Parse(namePrefix.Substring(0,1));
			}
			else
			{
				index = int.Parse(namePrefix);
			}
			manager.AddErosionPieceIndex(index);
		}

		// Type values start at 3, skipping the two that map to DeadZone and Normal under the n - 1
		// lookup; the upper bound is the number of FieldType members.
		for (int i = 3; i <= values.Length; i++)
		{
			if (CheckFieldType((StageData.FieldType)i))
			{
                // -1 tells SetHindranceFieldAnimation to pick no durability frame.
                int initNum = fieldDurabilityDic.Count == 0 ? -1 : fieldDurabilityDic[(StageData.FieldType)i];

                // Types 3 and 5, which map to the glass and concrete bits, always open at their
                // intact frames: 3 picks "Glass_0" and 5 picks "Concrete_0".
                if (i == 3) { initNum = 3; }
                if (i == 5) { initNum = 5; }

                if (hindranceFieldObj_Main == null)
				{
					hindranceFieldObj_Main = Instantiate(hindranceFieldObjList[i]) as GameObject;
					hindranceFieldObj_Main.transform.parent = this.gameObject.transform;
                    GameObject pazzleRoot = GameObject.Find("Pazzle Root");
                    // Below a UI root height of 1000 the overlay scales with it, e.g. activeHeight
                    // 800 gives 800 / 999 ≈ 0.80; 1000 or more keeps scale 1.
                    if (pazzleRoot.GetComponent<UIRoot>().activeHeight / 1000.0f >= 1.0f) { 
                        hindranceFieldObj_Main.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    }
                    else { 
                        hindranceFieldObj_Main.transform.localScale = new Vector3(pazzleRoot.GetComponent<UIRoot>().activeHeight / 999.0f, pazzleRoot.GetComponent<UIRoot>().activeHeight / 999.0f, 1.0f);
                    }
					hindranceFieldObj_Main.layer = 9;
                    SetHindranceFieldAnimation(hindranceFieldObj_Main, Field.HindranceFieldAnimation.Idling, false, initNum);
					hindranceFieldObj_Main.transform.localPosition = new Vector3(45.0f, 46.0f, -5.0f);
					// Type 4 maps to the amber bit and also gets the backing layer from the last
					// prefab, behind the main overlay at z = +5 on layer 5.
					if (i == 4)
					{
						hindranceFieldObj_Sub = Instantiate(hindranceFieldObjList[hindranceFieldObjList.Count - 1]) as GameObject;
						hindranceFieldObj_Sub.transform.parent = this.gameObject.transform;
						GameObject pazzleRootForSub = GameObject.Find("Pazzle Root");
						if (pazzleRootForSub.GetComponent<UIRoot>().activeHeight / 1000.0f >= 1.0f) { 
							hindranceFieldObj_Sub.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
						}
						else { 
							hindranceFieldObj_Sub.transform.localScale = new Vector3(pazzleRootForSub.GetComponent<UIRoot>().activeHeight / 999.0f, pazzleRootForSub.GetComponent<UIRoot>().activeHeight / 999.0f, 1.0f);
						}
						hindranceFieldObj_Sub.layer = 5;
                       SetHindranceFieldAnimation(hindranceFieldObj_Sub, Field.HindranceFieldAnimation.Idling, false, initNum);
						hindranceFieldObj_Sub.transform.localPosition = new Vector3(45.0f, 46.0f, 5.0f);
					}
				}
				else
				{
                    // The same prefab is already shown as main, so no second copy is made.
                    if (hindranceFieldObj_Main.name == hindranceFieldObjList[i].name + "(Clone)") { continue; }

					// A second obstacle type, such as erosion on glass, becomes the sub overlay.
					hindranceFieldObj_Sub = Instantiate(hindranceFieldObjList[i]) as GameObject;
					hindranceFieldObj_Sub.transform.parent = this.gameObject.transform;
					hindranceFieldObj_Sub.layer = 9;
                    SetHindranceFieldAnimation(hindranceFieldObj_Sub, Field.HindranceFieldAnimation.Idling, false, initNum);
                    GameObject pazzleRoot = GameObject.Find("Pazzle Root");
                    if (pazzleRoot.GetComponent<UIRoot>().activeHeight / 1000.0f >= 1.0f) { 
                        hindranceFieldObj_Sub.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    }
                    else { 
                        hindranceFieldObj_Sub.transform.localScale = new Vector3(pazzleRoot.GetComponent<UIRoot>().activeHeight / 999.0f, pazzleRoot.GetComponent<UIRoot>().activeHeight / 999.0f, 1.0f);
                    }
					hindranceFieldObj_Sub.transform.localPosition = new Vector3(45.0f, 46.0f, 5.0f);
				}
			}
		}
	}
	
	/// <summary>
	/// Plays a break step only when obj is a clone of this type's prefab or of the last (amber
	/// backing) prefab, using the type's current durability; finality also destroys obj after its
	/// end label.
	/// </summary>
	private void OnHindranceFieldBreak(GameObject obj, StageData.FieldType type, bool finality = false)
	{
		if (obj == null)
		{
			return;
		}
		
		if (obj.name != hindranceFieldObjList[(int)type].name + "(Clone)" &&
		    obj.name != hindranceFieldObjList[hindranceFieldObjList.Count - 1].name + "(Clone)")
		{
			return;
		}
		
		SetHindranceFieldAnimation(obj, HindranceFieldAnimation.Break, true, fieldDurabilityDic[type], finality);
	}
	
	/// <summary>
	/// Idling sets amber's rest frame; Break picks clip and sound from the cell's flags, with
	/// durability 0 selecting the destroy sound. A durability of 1 to 5 then selects a frame label,
	/// 5 and 4 naming concrete frames only. Only a one-shot call with finality starts the destroy
	/// coroutine.
	/// </summary>
	private void SetHindranceFieldAnimation(GameObject obj, Field.HindranceFieldAnimation anim, bool isOneShot = false, int durability = -1, bool finality = false)
    {
        if (obj == null)
        {
            return;
        }

        switch (anim)
        {
            // 待機
            case HindranceFieldAnimation.Idling:
                if (IsAmber()) { obj.GetComponent<MovieClipBehaviour>().movieClip.gotoAndStop("Idling"); }
                break;
                    
            // 破壊
            case HindranceFieldAnimation.Break:
                if (IsConcrete())
                {
                    obj.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Concrete_break");
                    if (durability == 0)
                    {
                        SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE((int)SEData.SE_NO.Hidn_Concrete_Destroy);  // 壊す音（大）
                    }
                    else
                    {
                        SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE((int)SEData.SE_NO.Hidn_Concrete_Small);  // 壊す音（中）
                    }
                }
                else if (IsGlass())
                {
                    obj.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Glass_break");
                    if (durability == 0)
                    {
                        SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE((int)SEData.SE_NO.Hidn_Glass_Destroy);    // 壊す音（大）
                    }
                    else
                    {
                        SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE((int)SEData.SE_NO.Hidn_Glass_Small);   // 壊す音（小）
                    }
                }
                else
                {
                    obj.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Break");
                    if (durability == 0)
                    {
                        SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE((int)SEData.SE_NO.Hidn_Erosion_Destroy);    // 壊す音（大）
                    }
                }
                break;

            default:
                break;
        }

        if ( durability != -1)
        {
            switch (durability)
            {
                case 5:
                    obj.GetComponent<MovieClipBehaviour>().movieClip.gotoAndStop("Concrete_0");
                    break;

                case 4:
                    obj.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Concrete_1");
                    break;

                case 3:
                    if (IsConcrete()) { obj.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Concrete_2"); }
                    else if (IsGlass()) { obj.GetComponent<MovieClipBehaviour>().movieClip.gotoAndStop("Glass_0"); }
                    break;

                case 2:
                    if (IsConcrete()) { obj.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Concrete_3"); }
                    else if (IsGlass()) { obj.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Glass_1"); }
                    break;

                case 1:
                    if (IsConcrete()) { obj.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Concrete_4"); }
                    else if (IsGlass()) { obj.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Glass_2"); }
                    break;

                default:
                    break;
            }
        }

        if (! isOneShot)
        {
            return;
        }

        if ( finality )
        {
            StartCoroutine(HindranceFieldAnimationWait(obj));
        }
    }

    /// <summary>
    /// Waits for the end label, then destroys the overlay.
    /// </summary>
    private IEnumerator HindranceFieldAnimationWait(GameObject obj)
    {
        yield return StartCoroutine(CheckHindranceFieldAnimationEndState(obj));
        Destroy(obj);
        obj = null;
    }

    /// <summary>
    /// Polls once per frame until the clip reaches one of the three end labels or the object has
    /// been destroyed, which Unity's null comparison reports as null.
    /// </summary>
    private IEnumerator CheckHindranceFieldAnimationEndState(GameObject obj)
    {
        while (true)
        {
            if (obj != null &&
                (obj.GetComponent<MovieClipBehaviour>().movieClip.currentLabel != "Concrete_break_end" &&
                 obj.GetComponent<MovieClipBehaviour>().movieClip.currentLabel != "Glass_break_end" &&
                 obj.GetComponent<MovieClipBehaviour>().movieClip.currentLabel != "Break_end"))
                yield return null;
            else
                break;
        }
    }
		#endregion

	#endregion
}
