using UnityEngine;

public class HSCShaderTest : MonoBehaviour {
	Material mat;

	private float angle = 0.0f;

	// Use this for initialization
	void Start() {
		mat = GetComponent<UI2DSprite>().material;
	}

	// Update is called once per frame
	void Update () {
		// Grows without bound, roughly one unit per second of play, and never wraps.
		angle += Time.deltaTime;
		mat.SetFloat("_Val", angle);
	}
}
