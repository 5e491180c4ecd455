/*
 * On start, hands the Inspector-set scene name to the scene manager's Next.
 */
using UnityEngine;

public class GameStart : MonoBehaviour {
	[SerializeField]
	private string nextScene;

	void Start () {
		SceneManager.Instance.Next(nextScene);
	}
}
