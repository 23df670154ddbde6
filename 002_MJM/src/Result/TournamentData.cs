/*
 * Converts the network tournament result into local copies of the schedule, the player's score,
 * the border data and the ranking, and writes them back out as JSON-style text. The network
 * constructor throws on a null argument and maps each absent section to null. Each nested class
 * has a private constructor that fills new lists from arrays and turns a null array into an empty
 * list. A public constructor takes the network type, and a parameterless one for unit tests leaves
 * every field at its default. ToJSONString nests each section's own text, and ToString returns the
 * same text.
 */
using MJM;
using MJM.Network;
using MJM.Network.Playdata;
using System;
using System.Collections.Generic;
using System.Linq;

// ネットワークから受け取ったデータ
// 送られてくる仕様が変更された場合、要変更

namespace Result
{
    public class TournamentData
    {
        public readonly ScheduleData Schedule;
        public readonly UserScore Score;
        public readonly BorderData Border;
        public readonly RankingData Ranking;
        
        // ユニットテスト用
        public TournamentData() {}
        private TournamentData(ScheduleData scheduleData, UserScore userScore, BorderData borderData, RankingData rankingData) {
            Schedule = scheduleData;
            Score = userScore;
            Border = borderData;
            Ranking = rankingData;
        }

        public TournamentData(TournamentResultData networkParam)
        {
            // A null argument throws, but a missing section becomes null instead of failing, so
            // readers must check each section.
            if (networkParam == null) { throw new ArgumentNullException(); }
            Schedule = networkParam.Schedule == null ? null : new ScheduleData(networkParam.Schedule);
            Score = networkParam.Score == null ? null : new UserScore(networkParam.Score);
            Border = networkParam.Border == null ? null : new BorderData(networkParam.Border);
            Ranking = networkParam.Ranking == null ? null : new RankingData(networkParam.Ranking);
        }

        #region ToJSONString
        public string ToJSONString() {
            // Doubled braces are literal braces in string.Format. A section that is absent is
            // written as a bare null, as in {"schedule":null, ...}.
            return string.Format("{{\"schedule\":{0}, \"user_score\":{1}, \"border_data\":{2}, \"ranking_data\":{3}}}",
                Schedule == null ? "null" : Schedule.ToJSONString(),
                Score == null ? "null" : Score.ToJSONString(),
                Border == null ? "null" : Border.ToJSONString(),
                Ranking == null ? "null" : Ranking.ToJSONString()
                );
        }
        public override string ToString() { return ToJSONString(); }
        #endregion

        public class ScheduleData
        {
            public readonly Tournament.StageID CurrentStageID;                 // 今のステージ番号
            public readonly string RemainDay;                       // 残り期間
            private readonly List<Tournament.Multiplier> scoreMultipliers; // スコアの倍率
            public readonly int RegulationGameNum;                  // レギュレーション : 全何戦か
            public readonly Tournament.ScoreRule ScoreRule;                    // スコアの算出ルール

            // ユニットテスト用
            public ScheduleData() { }
            /// <summary>
            /// Copies the array into a new list, or an empty list when the array is null, and sets
            /// RegulationGameNum from its count. For example, four multipliers give 4 games.
            /// </summary>
            private ScheduleData(Tournament.StageID currentStageID, string remainDay, Tournament.Multiplier[] scoreMultiplierList, Tournament.ScoreRule scoreRule) {
                CurrentStageID = currentStageID;
                RemainDay = remainDay;
                if (scoreMultiplierList != null) {
                    scoreMultipliers = new List<Tournament.Multiplier>(scoreMultiplierList);
                } else {
                    scoreMultipliers = new List<Tournament.Multiplier>();
                }
                RegulationGameNum = scoreMultipliers.Count;
                ScoreRule = scoreRule;
            }

            public ScheduleData(TournamentResultData.ScheduleData networkParam)
                : this(networkParam.CurrentStageID, networkParam.RemainDay, networkParam.ScoreMultiplierList.ToArray(), networkParam.ScoreRule)
            {
            }
            
            /// <summary>
            /// Returns the stored list itself, not a copy. TournamentRankingDisplay uses its Count
            /// as the stage's total games.
            /// </summary>
            public List<Tournament.Multiplier> ScoreMultiplierList { get { return scoreMultipliers; } }

            #region ToJSONString
            public string ToJSONString() {
                // The stage and rule enums are written as their integer values, and RemainDay is
                // quoted as it is. For example, multipliers 1, 1, 2 give
                // "score_multiplier_list":[1, 1, 2].
                return string.Format("{{\"stage_num\":{0}, \"remain_day\":\"{1}\", \"score_multiplier_list\":[{2}], \"score_rule\":{3}}}",
                    ((int)CurrentStageID), RemainDay, PrjStringUtil.ConcatWithDelimiter(scoreMultipliers.Select(x => (int)x), ", "), (int)(ScoreRule)
                    );
            }
            public override string ToString() { return ToJSONString(); }
            #endregion
        }
        
        public class UserScore
        {
            private readonly List<int> rankHistories;
            public readonly int StagePlayCount;
            /// <summary>
            /// Null when no previous total was sent. BorderDisplay counts that as 0.
            /// </summary>
            public readonly int? TotalScoreBefore;
            public readonly int LastGameScore;

            // ユニットテスト用
            public UserScore() { }
            /// <summary>
            /// StagePlayCount is the number of rank history entries, so three recorded ranks mean
            /// three games played this stage.
            /// </summary>
            private UserScore(int[] rankHistoryList, int? totalScoreBefore, int lastGameScore) {
                if (rankHistoryList != null) {
                    rankHistories = new List<int>(rankHistoryList);
                } else {
                    rankHistories = new List<int>();
                }
                StagePlayCount = rankHistories.Count;
                TotalScoreBefore = totalScoreBefore;
                LastGameScore = lastGameScore;
            }

            public UserScore(TournamentResultData.UserScore networkParam)
                : this(networkParam.RankHistoryList.ToArray(), networkParam.TotalScoreBefore, networkParam.LastGameScore)
            {
            }
            
            /// <summary>
            /// Returns the stored list, not a copy.
            /// </summary>
            public List<int> RankHistoryList { get { return rankHistories; } }

            #region ToJSONString
            public string ToJSONString() {
                string format = "{{\"rank_history\":[{0}], \"total_score_before\":{1}, \"last_game_score\":{2}}}";
                string rankHistory = PrjStringUtil.ConcatWithDelimiter(rankHistories, ", ");
                // A missing previous total is written as JSON null, not 0.
                string totalScoreBefore = TotalScoreBefore == null ? "null" : TotalScoreBefore.Value.ToString();
                return string.Format(format, rankHistory, totalScoreBefore, LastGameScore);
            }
            public override string ToString() { return ToJSONString(); }
            #endregion
        }
        
        public class BorderData
        {
            /// <summary>
            /// Displayed by BorderDisplay after a date prefix.
            /// </summary>
            public string LastUpdateTime;     // 最終更新日時
            /// <summary>
            /// BorderDisplay subtracts the player's total from this value to find the points still
            /// needed.
            /// </summary>
            public int BorderScore;          // ボーダーのスコア

            // ユニットテスト用
            public BorderData() { }
            private BorderData(string lastUpdateTime, int borderScore) {
                LastUpdateTime = lastUpdateTime;
                BorderScore = borderScore;
            }

            /// <summary>
            /// Copies the two network values without any change.
            /// </summary>
            public BorderData(TournamentResultData.BorderData networkParam)
                : this(networkParam.LastUpdateTime, networkParam.BorderScore)
            {
            }
            
            #region ToJSONString
            public string ToJSONString() {
                // LastUpdateTime is quoted, and BorderScore is written bare.
                return string.Format("{{\"last_update_time\":\"{0}\", \"border_score\":{1}}}",
                    LastUpdateTime, BorderScore);
            }
            public override string ToString() { return ToJSONString(); }
            #endregion
        }
        
        public class RankingData
        {
            private readonly List<MemberData> members;
            private readonly List<RankingElement> before;
            private readonly List<RankingElement> after;
            
            // ユニットテスト用
            public RankingData() { }
            /// <summary>
            /// Each of the three arrays becomes a new list, or an empty one when null, so Members,
            /// Before and After are never null for objects built here.
            /// </summary>
            private RankingData(MemberData[] members, RankingElement[] before, RankingElement[] after) {
                if (members != null) {
                    this.members = new List<MemberData>(members);
                } else {
                    this.members = new List<MemberData>();
                }
                if (before != null) {
                    this.before = new List<RankingElement>(before);
                } else {
                    this.before = new List<RankingElement>();
                }
                if (after != null) {
                    this.after = new List<RankingElement>(after);
                } else {
                    this.after = new List<RankingElement>();
                }
            }

            /// <summary>
            /// Wraps every network member and element in the local types, then passes them to the
            /// copying constructor.
            /// </summary>
            public RankingData(TournamentResultData.RankingData networkParam)
                : this(networkParam.Members.Select(a => new MemberData(a)).ToArray(),
                    networkParam.Before.Select(a => new RankingElement(a)).ToArray(),
                    networkParam.After.Select(a => new RankingElement(a)).ToArray())
            {
            }
            
            /// <summary>
            /// The three getters return the stored lists, not copies.
            /// </summary>
            public List<MemberData> Members { get { return members; } }
            public List<RankingElement> Before { get { return before; } }
            public List<RankingElement> After { get { return after; } }

            #region ToJSONString
            public string ToJSONString() {
                return string.Format("{{\"members\":[{0}], \"before\":[{1}], \"after\":[{2}]}}",
                    PrjStringUtil.ConcatWithDelimiter(members, ", "),
                    PrjStringUtil.ConcatWithDelimiter(before, ", "),
                    PrjStringUtil.ConcatWithDelimiter(after, ", ")
                    );
            }
            public override string ToString() { return ToJSONString(); }
            #endregion

            public class MemberData
            {
                public readonly int UserID;
                /// <summary>
                /// Rebuilt from the network object's dani level only, so it is a new DaniData
                /// rather than the network one.
                /// </summary>
                public DaniData Dani;
                public readonly string Nickname;
                /// <summary>
                /// Mutable, unlike UserID and Nickname, which are readonly.
                /// </summary>
                public int StagePlayCount; // ステージ内の試合数

                // ユニットテスト用
                public MemberData() { }
                private MemberData(int userID, string nickname, DaniLevel dani, int stagePlayCount) {
                    UserID = userID;
                    Nickname = nickname;
                    Dani = new DaniData(dani);
                    StagePlayCount = stagePlayCount;
                }

                public MemberData(TournamentResultData.RankingData.MemberData networkParam)
                    : this(networkParam.UserID, networkParam.Nickname, networkParam.Dani.daniLevel, networkParam.StagePlayCount)
                {
                }

                #region ToJSONString
                public string ToJSONString() {
                    // Dani is written as the integer value of its level, and Nickname is quoted as
                    // it is.
                    return string.Format("{{\"user_id\":{0}, \"nickname\":\"{1}\", \"dani\":{2}, \"stage_play_count\":{3}}}",
                                         UserID, Nickname, ((int)Dani.daniLevel), StagePlayCount);
                }
                public override string ToString() { return ToJSONString(); }
                #endregion
            }

            public class RankingElement
            {
                /// <summary>
                /// Public and mutable, unlike the readonly IDs in MemberData.
                /// </summary>
                public int UserID;
                // 現在の順位より上か（昇格か）どうか
                public bool IsCurrentRankWin;

                // ユニットテスト用
                public RankingElement() { }
                private RankingElement(int userID, bool isCurrentRankWin) {
                    UserID = userID;
                    IsCurrentRankWin = isCurrentRankWin;
                }

                public RankingElement(TournamentResultData.RankingData.RankingElement networkParam)
                    : this(networkParam.UserID, networkParam.IsCurrentRankWin)
                {
                }

                #region ToJSONString
                public string ToJSONString() {
                    // The flag is formatted by NetworkUtil instead of the default bool formatting,
                    // which would give True or False.
                    return string.Format("{{\"user_id\":{0}, \"is_current_rank_win\":{1}}}",
                                         UserID, NetworkUtil.ToJsonBooleanString(IsCurrentRankWin));
                }
                public override string ToString() { return ToJSONString(); }
                #endregion
            }
        }
    }
}
