namespace Menu.LoginBonus
{
    /// <summary>
    /// 枠アイテムのレアリティを表す
    /// マスターデータと揃えること
    /// </summary>
    public enum WakuColor
    {
        /// <summary>不定</summary>
        UNKNOWN = 0,

        /// <summary>青</summary>
        BLUE = 1,

        /// <summary>銀</summary>
        SILVER = 2,

        /// <summary>金</summary>
        GOLD = 3,
    }
}
