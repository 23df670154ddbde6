/*
 * Defines the tournament versions of the ranking data, ranking element and ranking member types.
 * The data class only passes its member list and its before and after element lists to its base.
 * Each element adds a score and a qualified flag, and each member adds a play count.
 */
using System.Collections.Generic;
using Result;

namespace Result.Ranking
{
    public class RankingData_Tournament : RankingDataBase<RankingMember_Tournament, RankingElement_Tournament>
    {
        public RankingData_Tournament(List<RankingMember_Tournament> members, List<RankingElement_Tournament> before, List<RankingElement_Tournament> after) : base(members, before, after)
        {
        }
    }

    public class RankingElement_Tournament : RankingElementBase
    {
        public readonly int Score;
        /// <summary>
        /// The display reads this flag to choose the red bar and to show the advance or win icon.
        /// </summary>
        public readonly bool IsQualified;
        public RankingElement_Tournament(int userID, int cpuID, int in_score, bool in_is_qualified) : base(userID, cpuID)
        {
            Score = in_score;
            IsQualified = in_is_qualified;
        }
    }
    
    public class RankingMember_Tournament : RankingMemberBase
    {
        public readonly int PlayCount;
        public RankingMember_Tournament(int userID, int cpuID, string nickname, MJM.DaniData dani, int playCount) : base(userID, cpuID, nickname, dani)
        {
            // Compared against the stage's total game count to build the plate's "played/total"
            // text.
            PlayCount = playCount;
        }
    }

}
