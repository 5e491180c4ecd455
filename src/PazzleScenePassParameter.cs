using UnityEngine;

/// <summary>
/// パズルシーンに受け渡しを行うためのパラメータ
/// </summary>
public class PazzleScenePassParameter : SingletonMonoBehaviour<PazzleScenePassParameter>
{
	/// <summary>
	/// 現在挑戦中のステージ情報
	/// </summary>
	public StageData.StageInformation StageInfomation { get; private set; }
	/// <summary>
	/// 使用するPlayer悠人情報
	/// </summary>
	public YurushitoData.YurushitoPlayerData YurushitoPlayerData { get; private set; }
	/// <summary>
	/// 対戦する悠人情報
	/// </summary>
	public YurushitoData.YurushitoEnemyData YurushitoEnemyData { get; private set; }
	/// <summary>
	/// 対戦するステージが所属するワールドのクリアフラグ
	/// </summary>
	public int BelongWorldClearFlag { get; private set; }
	/// <summary>
	/// データがセットされているかを示すフラグ
	/// </summary>
	public bool IsDataSet { get; private set; }
	
	
	/// <summary>
	/// パズルシーンに値を渡す
	/// </summary>
	/// <param name="stageInfo"></param>
	public void SetData(StageData.StageInformation stageInfo, int belongWorldClearFlag, YurushitoData.YurushitoPlayerData playerYurushito, YurushitoData.YurushitoEnemyData enemyYurushito)
	{
		// All four values are replaced together, so nothing from an earlier stage stays behind.
		this.StageInfomation = stageInfo;
		this.BelongWorldClearFlag = belongWorldClearFlag;
		this.YurushitoPlayerData = playerYurushito;
		this.YurushitoEnemyData = enemyYurushito;
		// The shown code only ever sets this to true, so the puzzle scene should check it before
		// reading the values above.
		this.IsDataSet = true;
	}
}
