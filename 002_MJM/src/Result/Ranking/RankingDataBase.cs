using System.Collections.Generic;

namespace Result.Ranking
{
    /// <summary>
    /// ランキングデータ
    /// </summary>
    public class RankingDataBase<T1,T2> where T1 : RankingMemberBase where T2 : RankingElementBase
    {
        /// <summary>
        /// 参加したスペースランカー
        /// </summary>
        public readonly List<T1> Members;

        /// <summary>
        /// 移動前のランキング
        /// </summary>
        public readonly List<T2> Before;

        /// <summary>
        /// 移動後のランキング
        /// </summary>
        public readonly List<T2> After;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="members">参加したスペースランカー</param>
        /// <param name="before">移動前のランキング</param>
        /// <param name="after">移動後のランキング</param>
        public RankingDataBase(List<T1> members, List<T2> before, List<T2> after)
        {
            // The lists are stored as given, not copied, so changes made by the caller show up
            // here.
            this.Members = members;
            this.Before = before;
            this.After = after;
        }
    }
}
