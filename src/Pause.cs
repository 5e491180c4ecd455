/*
 * Flips a local pause flag on each push and passes the new state to PazzleManager.NoticeGamePause,
 * so the first push pauses.
 */
using UnityEngine;

/// <summary>
/// ポーズボタン。押すたびにゲームを一時停止・再開する
/// </summary>
public class Pause : MonoBehaviour
{
	[SerializeField]
	private PazzleManager pazzleManager;

	private bool isPause;

	public void OnPush()
	{
		isPause = !isPause;
		pazzleManager.NoticeGamePause(isPause);
	}
}
