/*
 * Shows one shortcut button per reached world. A press plays a sound, has MapManager activate part
 * of the map, then scrolls to that world's object. dispWorldID remembers the last shown world, so
 * the next press can tell which direction it lies in.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// ワールドへのショートカット
/// たどり着いたワールドのボタンだけを出し、押されたワールドを読み込んでそこまでスクロールする
/// </summary>
public class StageShortCut : MonoBehaviour
{
	[SerializeField]
	private MapManager mapManager = null;

	[SerializeField]
	private UIScrollView worldScrollView = null;	/// ワールドのスクロールビュー

	[SerializeField]
	private GameObject[] shortCutButton = null;		/// ワールド1から順のボタン

	private int dispWorldID;						/// いま見せているワールド（0 はまだショートカットしていない）

	/// <summary>
	/// たどり着いたワールドまでのボタンを出す
	/// </summary>
	public void SetShortCut(int maxWorldID)
	{
		for (int i = 0; i < shortCutButton.Length; i++)
		{
			shortCutButton[i].SetActive(i + 1 <= maxWorldID);
		}
	}

	/// <summary>
	/// ボタンが押された時
	/// </summary>
	public void ShortCut(GameObject button)
	{
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(5);
		// The button's array index plus one is the world ID, so the first button opens world 1.
		StartCoroutine(ShortCutCoroutine(Array.IndexOf(shortCutButton, button) + 1));
	}

	private IEnumerator ShortCutCoroutine(int worldID)
	{
		// On the first shortcut, the starting world comes from MapManager.
		if (dispWorldID == 0)
		{
			dispWorldID = mapManager.GetWorldID();
		}
		// 読み込む範囲 1: ワールド1〜3、2: ワールド5〜8、3: 下から、4: 上からワールド3〜5
		int loadCase;
		// Only world 4 depends on direction. Going from world 2 to world 4 picks case 3; going
		// from world 6 to world 4 picks case 4.
		if (worldID <= 3)
		{
			loadCase = 1;
		}
		else if (worldID >= 5)
		{
			loadCase = 2;
		}
		else if (dispWorldID < worldID)
		{
			loadCase = 3;
		}
		else
		{
			loadCase = 4;
		}
		yield return mapManager.StartCoroutine(mapManager.SetMapActiveCase(loadCase));

		// ワールドの位置までスクロール
		float worldPos = mapManager.worldObject[worldID - 1].transform.localPosition.y;
		// Position and clip offset take opposite values of the world's y, so that world lands in
		// the visible area.
		worldScrollView.transform.localPosition = new Vector3(worldScrollView.transform.localPosition.x, -worldPos, worldScrollView.transform.localPosition.z);
		worldScrollView.panel.clipOffset = new Vector2(0f, worldPos);
		dispWorldID = worldID;
	}
}
