namespace StageData
{
    /// <summary>
    /// ステージタイプ
    /// </summary>
    public enum StageType
    {
        /// <summary>
        /// 手数制限型
        /// </summary>
        MoveLimit = 1,

        /// <summary>
        /// 時間制限型
        /// </summary>
        TimeLimit = 2,
    }
}
