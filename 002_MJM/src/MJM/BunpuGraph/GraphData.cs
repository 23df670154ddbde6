namespace MJM.BunpuGraph
{
    /// <summary>
    /// レンダリング結果
    /// </summary>
    public enum BorderName
    {
        /// <summary>
        /// Members are ordered from the highest border down, and Max equals the count of real
        /// borders (6).
        /// </summary>
        God,    // 神
        RankIn,  //順位入り
        King,   // 王
        Man,    // 人
        Dog,    // 犬
        Entry,  // 段位戦参加ボーダー
        Max,
        /// <summary>
        /// Negative so it stays outside the 0 to Max range used for indexing.
        /// </summary>
        Unknown = -1,
    }

    /// <summary>
    /// 自分のタイプ
    /// </summary>
    public enum YouType
    {
        None,   // 選択してない
        Expect, // 期待値を選択している
        You,    // 自分を選択している
    }
}
