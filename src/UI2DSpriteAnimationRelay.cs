/*
 * Mirrors the SpriteRenderer's sprite and color onto the UI2DSprite every frame, also in edit
 * mode, while keeping the renderer itself disabled. Optional pixel-perfect resizing runs after
 * each copy. When isShaderAnimation is on, the hue, saturation and value fields are written to the
 * shader properties _Hue, _Sat and _Val on the widget's material. Only values that changed since
 * the last write are sent, and the material is then reassigned.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
[RequireComponent(typeof(SpriteRenderer))]
[RequireComponent(typeof(UI2DSprite))]
[RequireComponent(typeof(Animator))]
public class UI2DSpriteAnimationRelay : MonoBehaviour {

    [SerializeField]
    private bool isPixelPerfect;

    [Header("ShaderAnimation")]
    [SerializeField]
    private bool isShaderAnimation = false;

    public float hue = 0f;
    public float saturation = 1f;
    public float value = 1f;

    /// <summary>
    /// Components are cached through weak references and fetched again with GetComponent whenever
    /// the target is null.
    /// </summary>
    WeakReference spriteRenderer_ = new WeakReference(null); 
    WeakReference ui2dSprite_ = new WeakReference(null); 

    /// <summary>
    /// NaN never equals any float, so the first shader update writes all three properties.
    /// </summary>
    float prevHue = float.NaN;
    float prevSaturation = float.NaN;
    float prevValue = float.NaN;

    SpriteRenderer spriteRenderer
    {
        get
        {
            object v = spriteRenderer_.Target;
            if (v == null)
            {
                v = GetComponent<SpriteRenderer>();
                spriteRenderer_.Target = v;
            }
            return (v as SpriteRenderer);
        }
    }

    UI2DSprite ui2dSprite
    {
        get
        {
            object v = ui2dSprite_.Target;
            if (v == null)
            {
                v = GetComponent<UI2DSprite>();
                ui2dSprite_.Target = v;
            }
            return (v as UI2DSprite);
        }
    }

    /// <summary>
    /// Reset runs when the component is added or reset in the editor. It hides the renderer so only
    /// the widget draws.
    /// </summary>
    void Reset()
    {
        if (spriteRenderer)
        {
            spriteRenderer.enabled = false;
        }
    }

    void Start()
    {
        InitializeShaderAnimation();
    }

    void Update()
    {
        // Unity's bool conversion is false for missing or destroyed components, so nothing runs
        // without both.
        if (!spriteRenderer || !ui2dSprite)
        {
            return;
        }

        spriteRenderer.enabled = false;
        ui2dSprite.nextSprite = spriteRenderer.sprite;
        ui2dSprite.color = spriteRenderer.color;
        if (isPixelPerfect)
        {
            ui2dSprite.MakePixelPerfect();
        }

        UpdateShaderAnimation();
    }

    private static int HueID
    {
        get
        {
            if (_HueID == int.MinValue)
            {
                _HueID = Shader.PropertyToID("_Hue");
            }
            return _HueID;
        }
    }
    /// <summary>
    /// int.MinValue marks a property ID not yet looked up, so each ID is fetched on first use and
    /// shared by all instances.
    /// </summary>
    private static int _HueID = int.MinValue;

    private static int SaturationID
    {
        get
        {
            if (_SaturationID == int.MinValue)
            {
                _SaturationID = Shader.PropertyToID("_Sat");
            }
            return _SaturationID;
        }
    }
    private static int _SaturationID = int.MinValue;

    private static int ValueID
    {
        get
        {
            if (_ValueID == int.MinValue)
            {
                _ValueID = Shader.PropertyToID("_Val");
            }
            return _ValueID;
        }
    }
    private static int _ValueID = int.MinValue;

    private void InitializeShaderAnimation()
    {
        if (Application.isPlaying)
        {
            // In play mode, renderer.material gives a per-renderer copy, so animating it leaves
            // other users of the shared material untouched. Without shader animation, and in edit
            // mode, sharedMaterial is used so no copy is created.
            ui2dSprite.material = isShaderAnimation ? spriteRenderer.material : spriteRenderer.sharedMaterial;
        }
        else
        {
            ui2dSprite.material = spriteRenderer.sharedMaterial;
        }
    }

    private void UpdateShaderAnimation()
    {
        if (!isShaderAnimation)
        {
            return;
        }

        if (ui2dSprite.material == null)
        {
            return;
        }

        bool shouldUpdateMaterial = false;
        if (hue != prevHue)
        {
            ui2dSprite.material.SetFloat(HueID, hue);
            prevHue = hue;
            shouldUpdateMaterial = true;
        }
        if (saturation != prevSaturation)
        {
            ui2dSprite.material.SetFloat(SaturationID, saturation);
            prevSaturation = saturation;
            shouldUpdateMaterial = true;
        }
        if (value != prevValue)
        {
            ui2dSprite.material.SetFloat(ValueID, value);
            prevValue = value;
            shouldUpdateMaterial = true;
        }

        // Only when a property changed and the widget has a panel is the same material cleared and
        // assigned again, passing it through the widget's material setter.
        if (shouldUpdateMaterial && (ui2dSprite.panel != null))
        {
            var tempMaterial = ui2dSprite.material;
            ui2dSprite.material = null;
            ui2dSprite.material = tempMaterial;
        }
    }
}
