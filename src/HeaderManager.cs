using UnityEngine;

/// <summary>
/// ヘッダーマネージャー
/// </summary>
public class HeaderManager : SingletonMonoBehaviour<HeaderManager>
{
	//画面上左にライフが表示されるのでこの値の組み換えに必要
	[SerializeField]
	private UILabel lifeLabel;
	
	[SerializeField]
	private UILabel starLabel;
	
	private int life;
	
	private int star;
	
	private bool isUpdate;
	
	/// <summary>
	/// 情報を表示したいタイミング1フレームバッファ式
	/// </summary>
	public void SetHeaderValue (int life, int star)
	{
		// Values are stored now and applied in Update, so several calls in one frame result in a
		// single redraw with the last values.
		this.life = life;
		this.star = star;
		
		//書き換えが可能な状態である
		isUpdate = true;
	}

	// Update is called once per frame
	void Update()
	{
		if (isUpdate)
		{
			Debug.Log("Lifeianfpoiasop:" + life);
			// Only the star label is written; the life value is logged and never drawn on
			// lifeLabel.
			starLabel.text = star.ToString();

			//一回の書き換えが済んだので書き換えが不可能な状態に変更
			isUpdate = false;
		}
	}
}
