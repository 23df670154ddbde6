using System.Collections.Generic;

namespace MJM.Network.Playdata
{
	/// <summary>
	/// The server's tournament result of the first tournament format (schedule, the player's score,
	/// the border and the ranking), as TournamentData reads it. Any section may be null.
	/// </summary>
	public class TournamentResultData
	{
		public ScheduleData Schedule;
		public UserScore Score;
		public BorderData Border;
		public RankingData Ranking;

		public class ScheduleData
		{
			public Tournament.StageID CurrentStageID;
			public string RemainDay;
			public List<Tournament.Multiplier> ScoreMultiplierList;
			public Tournament.ScoreRule ScoreRule;
		}

		public class UserScore
		{
			public List<int> RankHistoryList;
			public int? TotalScoreBefore;
			public int LastGameScore;
		}

		public class BorderData
		{
			public string LastUpdateTime;
			public int BorderScore;
		}

		public class RankingData
		{
			public MemberData[] Members;
			public RankingElement[] Before;
			public RankingElement[] After;

			public class MemberData
			{
				public int UserID;
				public string Nickname;
				public MJM.DaniData Dani;
				public int StagePlayCount;
			}

			public class RankingElement
			{
				public int UserID;
				public bool IsCurrentRankWin;
			}
		}
	}
}
