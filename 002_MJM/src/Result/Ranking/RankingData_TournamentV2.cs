/*
 * Holds the V2 tournament ranking on top of the shared ranking base types: each row's score,
 * qualification and reward, each member's play count and best score, and a per-rank reward list.
 */
using System.Collections.Generic;

namespace Result.Ranking {
	public class RankingData_TournamentV2 : RankingDataBase<RankingMember_TournamentV2, RankingElement_TournamentV2> {
		public readonly List<int> RewardChipList = new List<int>();

		public RankingData_TournamentV2(List<RankingMember_TournamentV2> members, List<RankingElement_TournamentV2> before, List<RankingElement_TournamentV2> after, List<int> rankRewardList) : base(members, before, after) {
			// Copies the rewards into this object's own list, so later changes to the passed list
			// don't reach RewardChipList.
			RewardChipList.AddRange( rankRewardList );
		}
	}

	public class RankingElement_TournamentV2 : RankingElementBase {
		public readonly int Score;
		public readonly bool IsQualified;
		public readonly int Reward;

		public RankingElement_TournamentV2(int userID, int cpuID, int in_score, bool in_is_qualified, int reward) : base(userID, cpuID) {
			Score = in_score;
			IsQualified = in_is_qualified;
			Reward = reward;
		}
	}

	public class RankingMember_TournamentV2 : RankingMemberBase {
		public readonly int StagePlayCount;
		public readonly int BestScore;

		public RankingMember_TournamentV2(int userID, int cpuID, string nickname, MJM.DaniData dani, int stagePlayCount, int bestScore) : base(userID, cpuID, nickname, dani) {
			StagePlayCount = stagePlayCount;
			BestScore = bestScore;
		}
	}
}
