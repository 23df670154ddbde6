namespace Menu
{
    /// <summary>
    /// メインモードタイプ
    /// (注意事項：値の末尾を増やす場合は Menu.Component.ModeDataDispControllerのModeDataControllerList配列に項目追加をしてください)
    /// </summary>
    public enum MainModeType
    {
        /// <summary>ドカ勝ちフリー【多人数】</summary>
        FreeMulti = 0,  /// ’Free_Multi'
        /// <summary>ドカ勝ちフリー【１人用】</summary>
        FreeSingle,     /// ’Free_Single'
        /// <summary>段位認定</summary>
        OfficialDani,   /// ’Offical_Dani'
        /// <summary>
        /// RESERVED1 and RESERVED2 keep their slots so that the numbers of the members after them
        /// do not change. Removing either one shifts every later value.
        /// </summary>
        RESERVED1,
        /// <summary>公式イベント</summary>
        OfficialEvent,  /// ’Official_Event'
        /// <summary>フリーPV</summary>
        FreePV,  /// ’Free_PV'
        /// <summary>高段位企画</summary>
        OfficialHighRank,       /// ’Official_highRank'
        /// <summary>スペシャルモード</summary>
        OfficialSpecial,    /// ’Official_sp'
        /// <summary>
        /// If a member is appended, Menu.Component.ModeDataDispController's ModeDataControllerList
        /// must be extended as well.
        /// </summary>
        RESERVED2,
        /// <summary>トーナメント</summary>
        Tournament,     /// ’tour'
        /// <summary>公式イベントモードC【通常】キャラは通常の通常対局内では変わらない</summary>
        OfficialEventC,     /// ’official_event_c'
        /// <summary>トーナメントモードver2</summary>
        TournamentV2,    /// ’tour_v2'
        /// <summary>カジノ</summary>
        Casino,
        /// <summary>公式イベントモードD【公式リーグ戦】キャラは公式戦リーグ用のキャラ限定</summary>
        OfficialEventD,     /// ’official_event_d'
    }
}
