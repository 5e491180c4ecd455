/*
 * Each frame, zeroes local rotation unless its quaternion z component is exactly zero.
 */
using UnityEngine;

public class RotationFix : MonoBehaviour {
	void Update () 
	{
		// Pure x or y rotations keep quaternion z at zero, so they survive.
		if(transform.localRotation.z == 0f) 
		{
		}else{
			transform.localRotation = Quaternion.Euler(0, 0, 0);			
		}
	}

}
