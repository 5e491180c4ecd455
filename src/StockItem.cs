using UnityEngine;
using pumpkin.display;
using pumpkin.swf;

/// <summary>
/// 道具のアイコン（uniSWF）
/// The clip on this object has one main icon slot (ItemIconMC) and four sub-slots for bundles
/// (ItemIconMC1..4), as the failure dialog's fruit. The icon slots stop on the item's frame label
/// ("NonItem" is the empty frame); the root timeline plays the entry animations, and "Out" is the
/// closing one, finished at "Out_end".
/// </summary>
public class StockItem : MonoBehaviour
{
	/// <summary>
	/// ルートのクリップ
	/// </summary>
	private MovieClip RootClip
	{
		get { return GetComponent<MovieClipBehaviour>().movieClip; }
	}

	/// <summary>
	/// 演出を再生する（"Display", "Falling", "Landing"）
	/// </summary>
	public void StartAnim(string label)
	{
		RootClip.gotoAndPlay(label);
	}

	/// <summary>
	/// メインのアイコンを道具の絵にする
	/// </summary>
	public void IdlingAnim(string itemLabel)
	{
		(RootClip.getChildByName("ItemIconMC") as MovieClip).gotoAndStop(itemLabel);
	}

	/// <summary>
	/// セット内容のアイコン（0..3）を道具の絵にする
	/// </summary>
	public void IdlingAnimByIndex(int slot, string itemLabel)
	{
		(RootClip.getChildByName("ItemIconMC" + (slot + 1)) as MovieClip).gotoAndStop(itemLabel);
	}

	/// <summary>
	/// 閉じる演出を再生する
	/// </summary>
	public void EndAnim()
	{
		RootClip.gotoAndPlay("Out");
	}

	/// <summary>
	/// 閉じる演出が終わったか
	/// </summary>
	public bool CheckAnimState()
	{
		return ((MovieClipPlayer)RootClip).currentLabel == "Out_end";
	}
}
