using UnityEngine;
using pumpkin.display;

/// <summary>
/// uniSWF のボタン。同じオブジェクトの MovieClipBehaviour のクリップを "Over" / "Out" で動かし、
/// 値（単価など）をスロットごとの数字のクリップに出す。
/// </summary>
public class UniBtn : MonoBehaviour {

	/// <summary>
	/// ボタンのクリップ（呼び出し側が alpha で有効・無効を見せる）
	/// </summary>
	public MovieClip Myclip;

	// Use this for initialization
	void Start () {
		Myclip = gameObject.GetComponent<MovieClipBehaviour>().movieClip;
	}

	/// <summary>
	/// 押したときのアニメーション再生
	/// </summary>
	public void OverAnim(){
		Myclip.gotoAndPlay("Over");
	}

	/// <summary>
	/// 離したときのアニメーション再生
	/// </summary>
	public void OutAnim(){
		Myclip.gotoAndPlay("Out");
	}

	/// <summary>
	/// slot 番目の数字（"ValueMC" + slot）に value を出す。
	/// 桁数の "Pattern" + 桁数 にして、各桁の "CountMC" + 桁 を "Num" + 数字 で止める（LoginBonusItemBag と同じ作り）。
	/// </summary>
	public void AddItemButtonValue(int slot, int value){
		MovieClip valueMC = Myclip.getChildByName("ValueMC" + slot.ToString()) as MovieClip;
		string digits = value.ToString();
		valueMC.gotoAndStop("Pattern" + digits.Length.ToString());
		for (int i = 0; i < digits.Length; i++) {
			MovieClip countMC = valueMC.getChildByName("CountMC" + (i + 1).ToString()) as MovieClip;
			countMC.gotoAndStop("Num" + digits.Substring(i, 1));
		}
	}
}
