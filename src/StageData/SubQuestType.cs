namespace StageData
{
    /// <summary>
    /// サブクエストタイプ
    /// </summary>
    public enum SubQuestType
    {
        /// <summary>
        /// 無し
        /// </summary>
        None = -1,

        /// <summary>
        /// 障害物消去
        /// </summary>
        DeleteHindranceField = 1,

        /// <summary>
        /// 目的となるパネル破壊
        /// </summary>
        TargetPieceDelete = 2,

        /// <summary>
        /// パネルドロップ(下までいくパネル)
        /// </summary>
        DropPiece = 3,
    }
}
