/*
 * Holds what a ranking plate shows for one entry: the identifying element, a nickname and a dani
 * value, all fixed at construction.
 */
namespace Result.Ranking {
    /// <summary>
    /// ランキング表示に必要な情報
    /// </summary>
    public class RankingMemberBase {
        /// <summary>
        /// 要素の情報
        /// </summary>
        public readonly RankingElementBase Info;

        /// <summary>
        /// ニックネーム
        /// </summary>
        public readonly string Nickname;

        /// <summary>
        /// 段位
        /// </summary>
        public readonly MJM.DaniData Dani;

        public RankingMemberBase(RankingElementBase info, string nickname, MJM.DaniData dani) {
            this.Info = info;
            this.Nickname = nickname;
            this.Dani = dani;
        }

        /// <summary>
        /// Builds the element from the two IDs, so Info.UserID and Info.CPUID are the keys the
        /// display matches against list elements.
        /// </summary>
        public RankingMemberBase(int userID, int cpuID, string nickname, MJM.DaniData dani)
            : this(new RankingElementBase(userID, cpuID), nickname, dani) {
        }
    }
}
