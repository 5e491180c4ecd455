using UnityEngine;

/// <summary>
/// マップの年バナーの絵
/// ワールド4つで1年。越えた年の数（ワールド3まで 0、ワールド4 → 1、ワールド8 → 2）ごとに1枚持つ
/// </summary>
public class YearDialogSingleton
{
	// 年の数ごとのバナー（0 が 1年目）
	private Sprite[] yearDialog;

	/// <summary>
	/// バナーの絵を読み込む
	/// </summary>
	public void SetYearDialog()
	{
		yearDialog = new Sprite[3];
		for (int i = 0; i < yearDialog.Length; i++)
		{
			// 1年目は Map/Textures/Year/001y_dialog
			yearDialog[i] = (Sprite)Resources.Load("Map/Textures/Year/" + (i + 1).ToString("000") + "y_dialog", typeof(Sprite));
		}
	}

	/// <summary>
	/// 年の数のバナーを返す
	/// </summary>
	public Sprite GetYearDialog(int year)
	{
		return yearDialog[year];
	}
}
