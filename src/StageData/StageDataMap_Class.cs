/*
 * Plain data holders for one stage and its warp zones, with no logic; the empty constructors leave
 * every list null.
 */
using System.Collections.Generic;

namespace StageData {
	/// <summary>
	/// Pairs an entrance index with an exit index; nothing here checks that either index is in
	/// range.
	/// </summary>
	public class WarpZoneSet {
		public int EntranceIndex;
		public int ExitIndex;
		
		
		public WarpZoneSet() {}
	}
	
	public class StageInformation {
		public int StageID;
		public List<string> StageBackgroundSpriteIDList;
		public StageType StageType;
		public int StageParameter;
		public int EnemyID;
		public List<QuestInfomation> QuestList;
		public List<List<int>> FieldList;
		public DropPieceParameter DropPieceParameter;
		public List<WarpZoneSet> WarpZoneSetList;

		public StageInformation(){}
	}
}
