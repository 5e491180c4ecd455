/// <summary>
/// 効果音の番号（CommonSE.ChangeSE に int で渡す）
/// </summary>
public class SEData
{
	public enum SE_NO
	{
		Hidn_Glass_Small = CommonSE.SE_DAMAGEGLASS,		// ガラス（小）
		Hidn_Glass_Destroy = CommonSE.SE_BREAKGLASS,		// ガラス（大）
		Hidn_Concrete_Small = CommonSE.SE_DAMAGEBLOCK,		// ブロック（中）
		Hidn_Concrete_Destroy = CommonSE.SE_BREAKBLOCK,		// ブロック（大）
		Hidn_Erosion_Destroy = CommonSE.SE_BREAKAMBER,		// 侵食（大）
	}
}
