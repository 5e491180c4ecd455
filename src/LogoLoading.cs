/*
 * Attaches a behaviour whose Start and Update do nothing.
 */
using UnityEngine;

// ロゴ読み込みシーン

public class LogoLoading : MonoBehaviour {
	
	void Start () {
	}
	
	void Update () {
	}
}
