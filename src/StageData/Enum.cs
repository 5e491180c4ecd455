/*
 * Stage definition enumerations for field tiles, piece attributes, drop pieces and quest types;
 * each starts at 1, so 0 is unassigned.
 */
namespace StageData
{
	public enum FieldType
	{
		DeadZone = 1,
		Normal,
		Galss,
		Amber,
		Concrete,
		Erosion,
	}

	public enum PieceAttribute
	{
		Spring = 1,
		Summer,
		Autumn,
		Winter,
		Moon,
		Charge,
		Impact,
		DropPiece,
	}

	public enum DropPieceType
	{
		SteelPiece_Alpha = 1,
		SteelPiece_Beta,
		SteelPiece_Gamma,
	}

	public enum QuestType
	{
		GoalScore = 1,
		SubQuestMix,
	}
}
