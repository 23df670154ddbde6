/*
 * Builds IScore objects for each ChallengeType, either from a server JSON hashtable or as an
 * undecided placeholder. Both overloads cover the same types, and Unknown or any type not listed
 * throws NotImplementedException. Rank-based challenges share RankScore and differ only by type.
 */
using System;
using System.Collections;

namespace MJM.CardItem.ChallengeScore
{
	public static class ScoreFactory
	{
		/// <summary>
		/// チャレンジスコア作成
		/// </summary>
		public static IScore Create(ChallengeType type, Hashtable score)
		{
			// A null hashtable throws before the type is even looked at.
			if (score == null) throw new ArgumentNullException();

			switch (type)
			{
				// Numbers are read through JSONUtil.GetNumberFromJSON and cast to int; the chain
				// score's second argument is always 0 from this path.
				case ChallengeType.AgariCount: return new AgariCountScore((int)JSONUtil.GetNumberFromJSON(score, "agari_count"));
				case ChallengeType.AgariChain: return new AgariChainCountScore((int)JSONUtil.GetNumberFromJSON(score, "agari_chain_count"), 0);
				case ChallengeType.AgariHan: return new MaxHanScore((int)JSONUtil.GetNumberFromJSON(score, "max_han"));
				// Cast twice, number to int and then to enum, with no check that the value is
				// defined.
				case ChallengeType.AgariMangan: return new MaxManganScore((NORLATEC.ManganNum)(int)JSONUtil.GetNumberFromJSON(score, "max_mangan_num"));
				case ChallengeType.HaipaiDoraCount: return new MaxHaipaiDoraCountScore((int)JSONUtil.GetNumberFromJSON(score, "max_haipai_dora_count"));

				// Rank1stCount, Rank1stChain, NoRankLast, NoRankUnder3rd and Average all read the
				// same "rank" key into a RankScore.
				case ChallengeType.Rank1stCount: return new RankScore((RankScore.RankType)(int)JSONUtil.GetNumberFromJSON(score, "rank"));
				case ChallengeType.Rank1stChain: return new RankScore((RankScore.RankType)(int)JSONUtil.GetNumberFromJSON(score, "rank"));

				case ChallengeType.NoFurikomi: return new FurikomiCountScore((int)JSONUtil.GetNumberFromJSON(score, "furikomi_count"));

				case ChallengeType.NoRankLast: return new RankScore((RankScore.RankType)(int)JSONUtil.GetNumberFromJSON(score, "rank"));
				case ChallengeType.NoRankUnder3rd: return new RankScore((RankScore.RankType)(int)JSONUtil.GetNumberFromJSON(score, "rank"));

				case ChallengeType.Average: return new RankScore((RankScore.RankType)(int)JSONUtil.GetNumberFromJSON(score, "rank"));

				// The boolean maps only to Chicha or NotChicha, so a score parsed from JSON is
				// never Undecided.
				case ChallengeType.Chicha: return new ChichaScore(JSONUtil.GetBooleanFromJSON(score, "is_chicha") ? ChichaScore.Status.Chicha : ChichaScore.Status.NotChicha);

				case ChallengeType.Rank1stWithTobi: return new Rank1stWithTobiScore((RankScore.RankType)(int)JSONUtil.GetNumberFromJSON(score, "rank"), JSONUtil.GetBooleanFromJSON(score, "is_kill"));

				case ChallengeType.Unknown:
				default: throw new NotImplementedException();
			}
		}


		/// <summary>
		/// 未確定スコアを作る時はこっち
		/// </summary>
		public static IScore Create(ChallengeType type)
		{
			// Placeholders use zero counts, MN_NULL, Undecided rank or status, and a false kill
			// flag.
			switch (type)
			{
				case ChallengeType.AgariCount: return new AgariCountScore(0);
				case ChallengeType.AgariChain: return new AgariChainCountScore(0, 0);
				case ChallengeType.AgariHan: return new MaxHanScore(0);
				case ChallengeType.AgariMangan: return new MaxManganScore(NORLATEC.ManganNum.MN_NULL);
				case ChallengeType.HaipaiDoraCount: return new MaxHaipaiDoraCountScore(0);

				case ChallengeType.Rank1stCount: return new RankScore(RankScore.RankType.Undecided);
				case ChallengeType.Rank1stChain: return new RankScore(RankScore.RankType.Undecided);

				case ChallengeType.NoFurikomi: return new FurikomiCountScore(0);

				case ChallengeType.NoRankLast: return new RankScore(RankScore.RankType.Undecided);
				case ChallengeType.NoRankUnder3rd: return new RankScore(RankScore.RankType.Undecided);

				case ChallengeType.Average: return new RankScore(RankScore.RankType.Undecided);

				case ChallengeType.Chicha: return new ChichaScore(ChichaScore.Status.Undecided);
				// With Undecided rank and IsKill false, IsSuccess returns false until this
				// placeholder is replaced.
				case ChallengeType.Rank1stWithTobi: return new Rank1stWithTobiScore(RankScore.RankType.Undecided, false);


				case ChallengeType.Unknown:
				default: throw new NotImplementedException();
			}
		}
	}
}
