/*
 * Holds a battle enemy's state. Initialize loads the enemy data by ID, fills hitPoint to MaxLife
 * and finds the same Yurushito in the user's list. AddDamage lowers hitPoint, and the rate, death
 * and capture checks all compare it with MaxLife. SetEnemy, called after Initialize, adds an
 * AddYurushitoScaleform to the "Enemy"-tagged object, but only in the Pazzle_Boss scene.
 */
using UnityEngine;

/// <summary>
/// 敵オブジェクトクラス
/// </summary>
public class BattleEnemyObject : ShitoObject
{
	//敵の悠人情報データ
	private YurushitoData.YurushitoEnemyData enemyShito;

	//残りHP
	private int hitPoint;

	/// <summary>
	/// ユーザーの悠人リストでの位置（捕獲したときに CaptureYurushitoPlayerData に渡す）
	/// </summary>
	public int shitoIndex {
		get; private set;
	}

	/// <summary>
	/// 残りHPの割合（ゲージの fillAmount）
	/// </summary>
	public float HitPointRate {
		get {
			// Initialize must run first; e.g. 30 of 120 HP gives 0.25.
			return (float)hitPoint / GetMaxHP();
		}
	}

	public bool IsDead {
		get {
			return hitPoint <= 0;
		}
	}

	/// <summary>
	/// 捕獲ボタンを出せるか。ダメージを受けたら（倒れるまで）いつでも。
	/// チュートリアルは止めを最大HPの半分のダメージにしてからボタンを待つ。
	/// </summary>
	public bool CanCapture {
		get {
			return hitPoint < GetMaxHP();
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="enemyShitoID">敵データのID（ステージの EnemyID）</param>
	public void Initialize(int enemyShitoID)
	{
		this.enemyShito
			= Singleton<YurushitoRepositories>.Instance.GetYurushitoEnemyData(enemyShitoID);
		// Starts at full life. The lookup that follows leaves shitoIndex at -1 when the user's
		// list has no Yurushito with this ID.
		hitPoint = enemyShito.MaxLife;

		// 同じ悠人がユーザーのリストの何番目か
		shitoIndex = Singleton<YurushitoRepositories>.Instance.GetUserYurushitoPlayerDataList().FindIndex(data => data.YurushitoID == enemyShito.YurushitoID);
	}

	/// <summary>
	/// 敵のYurushitoを設定
	/// ボスは悠人のswfで表示する。通常ステージの敵はシーンに置いてあるものをそのまま使う。
	/// </summary>
	public void SetEnemy(int enemyShitoID){
		if(Application.loadedLevelName != "Pazzle_Boss"){
			return;
		}
		GameObject X = GameObject.FindGameObjectWithTag("Enemy");
		// The SWF path pads the ID to two digits, e.g. ID 3 gives "Yurushito/Yurushito03.swf"; the
		// component makes the movie once an SFCamera exists.
		AddYurushitoScaleform comp = X.AddComponent<AddYurushitoScaleform>();

		//悠人のIDから、適用させるswfを決定
		comp.SwfName = "Yurushito/Yurushito"+enemyShito.YurushitoID.ToString("00")+".swf";
		comp.MovieClassName = "Yurushito";
		comp.RenderTextureHeight = 512;
		comp.RenderTextureWidth = 512;

		//ボスは戦闘待機
		StartCoroutine(comp.SetYurushitoEnemy(YurushitoData.YurushitoMotion.Battle_Wait));
	}

	/// <summary>
	/// 捕獲確率（0～1）。HPが少ないほど上がり、ネットが良いほど上がる。
	/// ゆるボールはHP半分以上で0、HP0で1。スーパーは+0.5、エンジェルは+1（HP半分以下なら必ず）。
	/// </summary>
	public float GetCaptureProbability(CaptureManager.NetType net)
	{
		// Example: at an HP rate of 0.3 the base is 0.4; Net_B makes it 0.9, and Net_C makes it
		// 1.4, clamped to 1. Other net types add nothing.
		float probability = 1.0f - HitPointRate * 2.0f;
		switch(net)
		{
			case CaptureManager.NetType.Net_B:
				probability += 0.5f;
				break;
			case CaptureManager.NetType.Net_C:
				probability += 1.0f;
				break;
		}
		return Mathf.Clamp01(probability);
	}

	/// <summary>
	/// そのダメージで倒れるか（HPは変えない）
	/// </summary>
	public bool CheckDead(int damage)
	{
		// As with IsDead, a result of exactly zero counts as dead.
		return hitPoint - damage <= 0;
	}

	public int GetMaxHP()
	{
		return enemyShito.MaxLife;
	}

	/// <summary>
	/// ダメージを与える（HPは0より下がらない）
	/// </summary>
	public void AddDamage(int damage)
	{
		hitPoint -= damage;
		// Clamping at zero keeps HitPointRate from going negative.
		if(hitPoint < 0){
			hitPoint = 0;
		}
		Debug.Log("敵HP: " + hitPoint + "/" + GetMaxHP());
	}

	/// <summary>
	/// 悠人の属性を返す
	/// </summary>
	public int GetYurushitoAttribute(){
		// Tests run in this order, so a type that matches several gets the first: moon 6, then
		// spring 1 through winter 4, anything else 5.
		if(enemyShito.isMoon(enemyShito.YurushitoType)){
			return 6;
		}
		if(enemyShito.isSpring(enemyShito.YurushitoType)){
			return 1;
		}
		if(enemyShito.isSummer(enemyShito.YurushitoType)){
			return 2;
		}
		if(enemyShito.isAutumn(enemyShito.YurushitoType)){
			return 3;
		}
		if(enemyShito.isWinter(enemyShito.YurushitoType)){
			return 4;
		}
		return 5;
	}
}
