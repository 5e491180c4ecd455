using UnityEngine;

/// <summary>
/// Effect destroy.
/// </summary>
public class EffectDestroy : MonoBehaviour
{

	/// <summary>
	/// The effect time count.
	/// </summary>
    float effectTimeCount = 0;

	/// <summary>
	/// The effect end time.
	/// </summary>
    float effectEndTime = 0;

	/// <summary>
	/// Update this instance.
	/// </summary>
    private void Update ()
    {
        // A value of 0 means the animation length has not been read yet. If the clip length is
        // itself 0, the length is read again every frame and the object is never destroyed.
        if (effectEndTime == 0)
        {
            Animator anim = this.gameObject.GetComponentInChildren<Animator>();
            // Reads the length of the current state on layer 0 only.
            this.effectEndTime = anim.GetCurrentAnimatorStateInfo(0).length;
        }
        else if (this.effectTimeCount > this.effectEndTime)
        {
            this.effectTimeCount = 0;
            Object.Destroy(this.gameObject);
        }
        else
        {
            this.effectTimeCount += Time.deltaTime;
        }
    }
}
