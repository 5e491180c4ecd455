namespace StageData
{
	using System;
	using System.Collections.Generic;
	
	/// <summary>
	/// (lspファイルシステム用)ドロップピースの情報
	/// </summary>
	public class NextAdventDeletePieceNumberList
	{
		/// <summary>
		/// ID
		/// </summary>
		public DropPieceType ID;
		
		/// <summary>
		/// NextAdventDeletePieceNumber
		/// </summary>
		public int NextAdventDeletePieceNumber;		
	}
	
	/// <summary>
	/// ピース一覧
	/// </summary>
	public class DropPieceList
	{
		/// <summary>
		/// ID
		/// </summary>
		public DropPieceType ID;
		
		/// <summary>
		/// InitialIndex
		/// </summary>
		public int InitialIndex;				
	}
	
	/// <summary>
	/// ドロップピースの情報
	/// </summary>
	public class DropPieceParameter
	{
		/// <summary>
		/// (lspファイルシステム用)ドロップピースの情報
		/// </summary>
		public List<NextAdventDeletePieceNumberList> NextAdventDeletePieceNumberList;
		
		/// <summary>
		/// ピース一覧
		/// </summary>
		public List<DropPieceList> DropPieceList;				
	}
	
	/// <summary>
	/// One goal of a quest; GoalScore, ID and Number are read according to SubQuestType.
	/// </summary>
	public class QuestParameter
	{
		public int GoalScore;      	

		public SubQuestType SubQuestType; 	
		
		public int ID; 

		public int Number; 

	}    
	
    /// <summary>
    /// ミッション
    /// </summary>
    public class QuestInfomation
    {
		/// <summary>
		/// Quest entry: QuestType selects the kind of mission and QuestParameterList holds its
		/// individual goals.
		/// </summary>
		public int Index;
        
		public QuestType QuestType;

		public List<QuestParameter> QuestParameterList;
    } 		
}
