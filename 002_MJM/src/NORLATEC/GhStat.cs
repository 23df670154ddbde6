namespace NORLATEC {
    public enum GhStat {
        /// <summary>
        /// OK_ and NG_ prefixes mark a condition as met or failed.
        /// </summary>
        NONE,
        NG_Rasukaku,
        OK_Guuzen,          // 偶然
        OK_Orasu1st,        // オーラス 1 位
        NG_Yasume,
        OK_BaimanIjou,      // 倍満以上
        OK_Haneman,         // 跳満
        OK_Mangan,          // 満貫
        OK_3_4_Han,         // 3,4 飜
        NG_3HanMiman,       // 3 飜未満
        NG_Chusen,          // 中選択不足
        OK_Chusen,          //中選択達成
        OK_YakumanTsumo     // 役満ツモ
    }
}
