/*
 * Drives one character's Animator and motion changes. A RuntimeAnimatorController is requested
 * asynchronously from Resources, Update polls that request each frame until it completes, and
 * OnDestroy unloads the controller. SetMotion skips repeats of the motion it last recorded and
 * hands each new motion to a Scaleform coroutine.
 */
using UnityEngine;

public class ShitoObject : MonoBehaviour
{
	private Animator animator = null;
    private ResourceRequest request = null;
    private YurushitoData.YurushitoMotion nowMotion;

	public bool IsControllerLoaded
	{
		get { return animator.runtimeAnimatorController != null; }
	}
	
	protected YurushitoData.YurushitoBaseData Shito
	{
		get; private set;
	}
	
	void Update()
	{
		UpdateResourceRequest();
	}
	
	void OnDestroy()
	{
		DestroyController();
	}
	
	void SetAnimator(int yurushitoID)
	{
		DestroyController();
        animator = gameObject.GetComponent<Animator>();

        string path = string.Format("Yurushito{0:d2}_Animator", yurushitoID);
		// The format pads the ID to two digits, so ID 3 loads "Yurushito03_Animator".
		request = Resources.LoadAsync<RuntimeAnimatorController>(path);
	}
	
	void UpdateResourceRequest()
	{
		if (request != null && request.isDone)
		{
			// The controller is assigned exactly once, and clearing request stops later frames
			// from reassigning it.
			animator.runtimeAnimatorController = (RuntimeAnimatorController)request.asset;
			request = null;
		}
	}
	
	void DestroyController()
	{
		if (animator != null && animator.runtimeAnimatorController != null)
		{
			Resources.UnloadAsset(animator.runtimeAnimatorController);
		}
	}
	
	public GameObject Initialize(YurushitoData.YurushitoBaseData shito)
	{
		this.Shito = shito;
		
		GameObject bodyRoot = null;
		
		return bodyRoot;
	}

	public void SetMotion(YurushitoData.YurushitoMotion motion, AddYurushitoScaleform scaleform, bool player = true)
	{
		if (nowMotion == motion)
		{
			return;
		}

		if (motion == YurushitoData.YurushitoMotion.Battle_Attack || motion == YurushitoData.YurushitoMotion.Battle_UnderAttack)
		{
			// Attack and under-attack are recorded as Battle_Wait, so a second attack request
			// still differs from nowMotion and is played again.
			nowMotion = YurushitoData.YurushitoMotion.Battle_Wait;
		}
		else
		{
			nowMotion = motion;
		}

		if (player)
		{
			StartCoroutine(scaleform.SetYurushitoPlayer(motion));
		}
		else if (Application.loadedLevelName == "Pazzle_Boss")
		{
			// For the enemy side, the motion only reaches Scaleform in the "Pazzle_Boss" scene; in
			// any other scene nowMotion still changes.
			StartCoroutine(scaleform.SetYurushitoEnemy(motion));
		}
	}
}
