/*
 * Turns the tournament v2 part of a game result from the network into display objects: schedule,
 * good-order scores, ranking and pro match info. Each nested class has a constructor that takes
 * its network counterpart and copies its values, and TournamentV2Data builds a section only when
 * the server sent it. The ranking turns missing lists into empty ones so that their counts can be
 * read. Every class renders itself through ToJSONString, which its ToString returns, and the outer
 * string nests the section strings, writing null for absent ones.
 */
using MJM.Network.Playdata;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Result
{
	/// <summary>
	/// トーナメントv2結果画面表示用データのラッパーです。
	/// </summary>
	public class TournamentV2Data
	{
		public readonly V2ScheduleData Schedule;
		public readonly V2GoodOrderScoreData GoodOrderScore;
		public readonly V2RankingData Ranking;
		public readonly V2ProVsInfoData ProVsInfo;

		/// <summary>
		/// Creates an instance with all four sections null.
		/// </summary>
		public TournamentV2Data() { }
		public TournamentV2Data(GameResultReceiveData.TournamentV2ResultData networkParam)
		{
			if (networkParam == null)
			{
				throw new ArgumentNullException();
			}

			// Each section is built only when the server sent it; otherwise the field stays null,
			// and callers must check before use.
			this.Schedule = networkParam.Schedule != null ? new V2ScheduleData(networkParam.Schedule) : null;
			this.GoodOrderScore = networkParam.GoodOrderScore != null ? new V2GoodOrderScoreData(networkParam.GoodOrderScore) : null;
			this.Ranking = networkParam.Ranking != null ? new V2RankingData(networkParam.Ranking) : null;
			this.ProVsInfo = networkParam.ProVsInfo != null ? new V2ProVsInfoData(networkParam.ProVsInfo) : null;
		}

		public string ToJSONString()
		{
			// Absent sections are written as the bare token null; the output holds the schedule,
			// good-order score and ranking sections.
			return String.Format("{{\"schedule\":{0}, \"good_order_score\":{1}, \"ranking_data\":{2}}}",
				this.Schedule != null ? this.Schedule.ToJSONString() : "null",
				this.GoodOrderScore != null ? this.GoodOrderScore.ToJSONString() : "null",
				this.Ranking != null ? this.Ranking.ToJSONString() : "null");
		}

		public override string ToString()
		{
			// ToString forwards to ToJSONString, as in every class of this file.
			return this.ToJSONString();
		}

		public class V2ScheduleData
		{
			public readonly int TournamentID;
			public readonly Tournament.StageID CurrentStageID;
			public readonly string RemainDay;

			public V2ScheduleData() { }
			private V2ScheduleData(int tournamentID, Tournament.StageID currentStageID, string remainDay)
			{
				this.TournamentID = tournamentID;
				this.CurrentStageID = currentStageID;
				this.RemainDay = remainDay;
			}
			public V2ScheduleData(GameResultReceiveData.TournamentV2ResultData.V2ScheduleData networkParam) :
				this(networkParam.TournamentID, networkParam.CurrentStageID, networkParam.RemainDay) { }

			public string ToJSONString()
			{
				// The stage enum is written as its integer under stage_num, and RemainDay is
				// quoted as a string.
				return String.Format("{{\"tournament_id\":{0}, \"stage_num\":{1}, \"remain_day\":\"{2}\"}}",
					this.TournamentID, (int)this.CurrentStageID, this.RemainDay);
			}

			public override string ToString()
			{
				return this.ToJSONString();
			}
		}

		public class V2GoodOrderScoreData
		{
			/// <summary>
			/// 表示する対局数
			/// </summary>
			public readonly int RegulationGameNum;
			/// <summary>
			/// 表示するスコア
			/// </summary>
			public readonly int[] Scores;
			/// <summary>
			/// 今回のスコアのいれてある場所
			/// </summary>
			public readonly int CurrentScoreIndex;
			/// <summary>
			/// 今回のスコア
			/// </summary>
			public readonly int BestScore;
			/// <summary>
			/// 今回ハイスコアを出したかどうか
			/// </summary>
			public readonly int BestScoreVariation;

			private V2GoodOrderScoreData()
			{

			}
			/// <summary>
			/// Keeps the scores array itself, not a copy, so changes to the caller's array show
			/// through Scores.
			/// </summary>
			public V2GoodOrderScoreData(int dispGameNum, int[] scores, int currentScoreIndex, int bestScore, int bestScoreVariation)
			{
				this.RegulationGameNum = dispGameNum;
				this.Scores = scores;
				this.CurrentScoreIndex = currentScoreIndex;
				this.BestScore = bestScore;
				this.BestScoreVariation = bestScoreVariation;
			}
			/// <summary>
			/// League results carry their own RegulationGameNum, which is passed through unchanged.
			/// </summary>
			public V2GoodOrderScoreData(GameResultReceiveData.LeagueData.GoodOrderScoreData networkParam) :
				this(networkParam.RegulationGameNum, networkParam.Scores, networkParam.CurrentScoreIndex, networkParam.BestScore, networkParam.BestScoreVariation)
			{

			}
			/// <summary>
			/// For tournament v2 results the displayed game count is fixed at 10 instead of being
			/// read from the network data.
			/// </summary>
			public V2GoodOrderScoreData(GameResultReceiveData.TournamentV2ResultData.V2GoodOrderScoreData networkParam) :
				this(10, networkParam.Scores, networkParam.CurrentScoreIndex, networkParam.BestScore, networkParam.BestScoreVariation)
			{

			}


			public string ToJSONString()
			{
				// RegulationGameNum is written under disp_game_num and BestScoreVariation under
				// score_variation.
				return String.Format("{{\"disp_game_num\":{0}, \"score_list\":[{1}], \"current_score_index\":{2}, \"best_score\":{3}, \"score_variation\":{4}}}",
					RegulationGameNum,
					MJM.PrjStringUtil.ConcatWithDelimiter(Scores, ", "),
					CurrentScoreIndex,
					BestScore,
					BestScoreVariation);
			}

			public override string ToString()
			{
				return this.ToJSONString();
			}
		}

		public class V2RankingData
		{
			private readonly List<V2MemberData> members;
			/// <summary>
			/// 本対局前のランキング（自分より上位のＮ名）
			/// </summary>
			private readonly List<V2RankingElement> before;
			/// <summary>
			/// 本対局後のランキング（自分より上１名〜下３名 $ 上の者の中に勝ち上がりＩＤあり）
			/// </summary>
			private readonly List<V2RankingElement> after;
			/// <summary>
			/// ランキング報酬リスト
			/// </summary>
			private readonly List<int> rank_reward_list;

			/// <summary>
			/// Leaves all four lists null; only the private constructor fills them.
			/// </summary>
			public V2RankingData() { }
			/// <summary>
			/// Each array is copied into a new list and a null array becomes an empty list, so
			/// after this constructor none of the four lists is null and their Count can be read.
			/// </summary>
			private V2RankingData(V2MemberData[] members, V2RankingElement[] before, V2RankingElement[] after, int[] rank_reward_list)
			{
				if(members != null)
				{
					this.members = new List<V2MemberData>(members);
				}
				else
				{
					this.members = new List<V2MemberData>();
				}

				if(before != null)
				{
					this.before = new List<V2RankingElement>(before);
				}
				else
				{
					this.before = new List<V2RankingElement>();
				}

				if(after != null)
				{
					this.after = new List<V2RankingElement>(after);
				}
				else
				{
					this.after = new List<V2RankingElement>();
				}

				if(rank_reward_list != null)
				{
					this.rank_reward_list = new List<int>(rank_reward_list);
				}
				else
				{
					this.rank_reward_list = new List<int>();
				}
			}

			/// <summary>
			/// A null Members, Before, After or RankRewardList from the server is passed on as
			/// null, so the private constructor turns it into an empty list.
			/// </summary>
			public V2RankingData(GameResultReceiveData.TournamentV2ResultData.V2RankingData networkParam) :
				this(networkParam.Members != null ? networkParam.Members.Select(a => new V2MemberData(a)).ToArray() : null,
					networkParam.Before != null ? networkParam.Before.Select(a => new V2RankingElement(a)).ToArray() : null,
					networkParam.After != null ? networkParam.After.Select(a => new V2RankingElement(a)).ToArray() : null,
					networkParam.RankRewardList != null ? networkParam.RankRewardList.ToArray() : null)
			{ }

			/// <summary>
			/// The getters return the stored lists themselves, so a caller can add or remove
			/// entries and change this object.
			/// </summary>
			public List<V2MemberData> Members { get { return this.members; } }
			public List<V2RankingElement> Before { get { return this.before; } }
			public List<V2RankingElement> After { get { return this.after; } }
			public List<int> RankRewardList { get { return this.rank_reward_list; } }

			public bool IsRankingEmpty
			{
				get
				{
					// Returns true as soon as any one of members, before or after is empty;
					// rank_reward_list is not checked, so an empty reward list alone still gives
					// false. Example: 4 members, 3 before and 0 after gives true.
					if(this.members.Count == 0)
					{
						return true;
					}

					if(this.before.Count == 0)
					{
						return true;
					}

					if(this.after.Count == 0)
					{
						return true;
					}

					return false;
				}
			}

			public string ToJSONString()
			{
				// Each list is written through ConcatWithDelimiter inside square brackets, so
				// members and ranking elements appear as their own ToString output.
				return String.Format("{{\"members\":[{0}], \"before\":[{1}], \"after\":[{2}], \"rank_reward_list\":[{3}]}}",
					MJM.PrjStringUtil.ConcatWithDelimiter(this.members, ", "),
					MJM.PrjStringUtil.ConcatWithDelimiter(this.before, ", "),
					MJM.PrjStringUtil.ConcatWithDelimiter(this.after, ", "),
					MJM.PrjStringUtil.ConcatWithDelimiter(this.rank_reward_list, ", "));
			}

			public override string ToString()
			{
				return this.ToJSONString();
			}


			public class V2MemberData
			{
				/// <summary>
				/// ユーザーのＩＤ
				/// </summary>
				public readonly int UserID;
				/// <summary>
				/// ニックネーム
				/// </summary>
				public readonly string Nickname;
				/// <summary>
				/// 段位データ
				/// </summary>
				public MJM.DaniData Dani;
				/// <summary>
				/// 各自の対局数
				/// </summary>
				public int StagePlayCount;
				/// <summary>
				/// 今回の最高スコア
				/// </summary>
				public int BestScore;

				public V2MemberData() { }
				private V2MemberData(int userID, string nickname, MJM.DaniLevel dani, int stagePlayCount, int bestScore)
				{
					this.UserID = userID;
					this.Nickname = nickname;
					// Only the dan level is taken from the network data, and a new DaniData is
					// built from it.
					this.Dani = new MJM.DaniData(dani);
					this.StagePlayCount = stagePlayCount;
					this.BestScore = bestScore;
				}
				/// <summary>
				/// Reads networkParam.Dani.daniLevel, so a null Dani in the network member throws
				/// NullReferenceException before any field is set.
				/// </summary>
				public V2MemberData(GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2MemberData networkParam) :
					this(networkParam.UserID, networkParam.Nickname, networkParam.Dani.daniLevel, networkParam.StagePlayCount, networkParam.BestScore)
				{
				}

				public string ToJSONString()
				{
					// Nickname is inserted between quotes as it stands, and the dan is written as
					// the integer value of its DaniLevel.
					return String.Format("{{\"user_id\":{0}, \"nickname\":\"{1}\", \"dani\":{2}, \"stage_play_count\":{3}, \"best_score\":{4}}}",
						this.UserID, this.Nickname, (int)this.Dani.daniLevel, this.StagePlayCount, this.BestScore);
				}

				public override string ToString()
				{
					return ToJSONString();
				}
			}

			public class V2RankingElement
			{
				public int UserID;
				public bool IsCurrentRankWin;

				public V2RankingElement() { }
				private V2RankingElement(int userID, bool isCurrentRankWin)
				{
					this.UserID = userID;
					this.IsCurrentRankWin = isCurrentRankWin;
				}
				public V2RankingElement(GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2RankingElement networkParam) :
					this(networkParam.UserID, networkParam.IsCurrentRankWin)
				{
				}

				public string ToJSONString()
				{
					// The boolean goes through NetworkUtil.ToJsonBooleanString rather than through
					// bool's own formatting.
					return String.Format("{{\"user_id\":{0}, \"is_current_rank_win\":{1}}}",
						this.UserID,
						MJM.Network.NetworkUtil.ToJsonBooleanString(this.IsCurrentRankWin));
				}

				public override string ToString()
				{
					return this.ToJSONString();
				}
			}
		}

		public class V2ProVsInfoData
		{
			public readonly int ProUserID;
			public readonly int RewardChip;

			private V2ProVsInfoData()
			{

			}

			public V2ProVsInfoData(int proUserID, int rewardChip)
			{
				this.ProUserID = proUserID;
				this.RewardChip = rewardChip;
			}
			public V2ProVsInfoData(GameResultReceiveData.TournamentV2ResultData.V2ProVsInfoData networkParam) :
				this(networkParam.ProUserID, networkParam.RewardChip)
			{

			}

			public string ToJSONString()
			{
				// RewardChip is written between quotes, so it appears as a JSON string while
				// ProUserID stays a number.
				return String.Format("{{\"pro_user_id\":{0}, \"reward_chip\":\"{1}\"}}",
					this.ProUserID, this.RewardChip);
			}

			public override string ToString()
			{
				return this.ToJSONString();
			}
		}
	}
}
