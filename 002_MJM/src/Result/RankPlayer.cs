/*
 * Plain data holder for one player's result row: the vail flag, rank, points, kyoutaku, score,
 * player ID, totalChip and chipRate, all auto-properties with no logic.
 */
namespace Result
{
    public class RankPlayer
    {
        public RankPlayer() { }

        public bool vail { get; set; }//このプレイヤーが有効か

        // 対戦者情報
        public ResultRankType rank { get; set; }			// 順位
        public int point { get; set; }						// 獲得ポイント
        public int kyoutaku   { get; set; }                 // 残っている供託
        public float score { get; set; }					// 獲得点数

        // Crush用情報
        public int playerID { get; set; }						// プレイヤーID
        public int totalChip { get; set; }						// 経験値
        public float chipRate { get; set; }						// 補正チップ値

    }
}
