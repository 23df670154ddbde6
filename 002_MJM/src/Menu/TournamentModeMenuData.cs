/*
 * Holds the tournament menu state in two parts: the schedule and the player's own progress, which
 * may be null. Both inner classes copy incoming arrays into new lists, using empty lists for null,
 * and expose them through read-only wrappers. Each part renders itself as a JSON object string,
 * and every ToString override returns that same JSON.
 */
using System;
using System.Collections.Generic;
using Tournament;
using MJM;
using MJM.Network;

namespace Menu
{
    public class TournamentModeMenuData
    {
        public readonly TournamentSchedule Schedule;
        public readonly TournamentUserData UserData;

        public TournamentModeMenuData(
            TournamentSchedule schedule,
            TournamentUserData userData)
        {
            this.Schedule = schedule;
            this.UserData = userData;
        }

        /// <summary>
        /// JSON形式で返す
        /// </summary>
        public string ToJSONString()
        {
            // Schedule is inserted through its ToString override, which returns its JSON, while a
            // null UserData is written as the literal null.
            return String.Format
            (
                "{{\"schedule\":{0}, \"user_data\":{1}}}",
                this.Schedule,
                this.UserData == null ? "null" : this.UserData.ToJSONString()
            );
        }
        public override string ToString()
        {
            return ToJSONString();
        }

        /// <summary>
        /// スケジュール部分
        /// </summary>
        public class TournamentSchedule
        {
            public readonly int TournamentID;
            public readonly int SeasonNum;
            public readonly GameMode GameMode;
            public readonly StageID CurrentStageID;
            public readonly bool IsStageFinished;
            public readonly string RemainDay;
            public readonly List<int> proUsers;
            public readonly int RegulationGameNum;

            public TournamentSchedule(
                int tournamentID,
                int seasonNum, 
                GameMode gameMode,
                StageID currentStageID, 
                bool isStageFinished, 
                string remainDay,
                int [] proUserIDList,
                int regulationGameNum)
            {
                this.TournamentID = tournamentID;
                this.SeasonNum = seasonNum;
                this.GameMode = gameMode;
                this.CurrentStageID = currentStageID;
                this.IsStageFinished = isStageFinished;
                // A null RemainDay becomes an empty string, so remain_day renders as "" and the
                // menu text is set to empty.
                this.RemainDay = remainDay ?? string.Empty;
                if (proUserIDList != null)
                {
                    // The list constructor copies the array, so later changes to the caller's
                    // array do not reach this schedule.
                    this.proUsers = new List<int>(proUserIDList);
                }
                else
                {
                    this.proUsers = new List<int>();
                }
                this.RegulationGameNum = regulationGameNum;
            }

            public IList<int> ProUserIDList
            {
                // The wrapper blocks changes made through it but still reflects the underlying
                // list.
                get { return this.proUsers.AsReadOnly(); }
            }

            /// <summary>
            /// JSON形式で返す
            /// </summary>
            public string ToJSONString()
            {
                // Fields are written in a fixed order, with the stage enum cast to its number and
                // the pro IDs joined with ", ". For example, season 3 at stage 2 yields
                // "season_num":3 and "stage_num":2.
                return String.Format
                (
                    "{{\"season_num\":{0}, \"game_mode\":{1}, \"stage_num\":{2}, \"is_stage_finished\":{3}, \"remain_day\":\"{4}\", \"pro_user_id_list\":[{5}], \"tournament_id\":{6}, \"regulation_game_num\":{7}}}", 
                    this.SeasonNum, 
                    GameModeUtil.ToModeNumber(this.GameMode),
                    (int)this.CurrentStageID,  
                    NetworkUtil.ToJsonBooleanString(this.IsStageFinished),
                    this.RemainDay,
                    PrjStringUtil.ConcatWithDelimiter(this.proUsers, ", "),
                    this.TournamentID,
                    this.RegulationGameNum
                );
            }
            public override string ToString()
            {
                return ToJSONString();
            }
        }

        /// <summary>
        /// ユーザデータ部分
        /// </summary>
        public class TournamentUserData
        {
            public readonly int RemainGame;
            public readonly List<StageResult> results;
            public readonly Multiplier NextScoreMultiplier;
            /// <summary>
            /// These two stay settable after construction; when null, they are written as JSON
            /// null.
            /// </summary>
            public int? CurrentRank;
            public bool? IsCurrentRankWin;

            public TournamentUserData(
                int remainGame,
                StageResult [] resultList,
                Multiplier nextScoremultiplier,
                int? currentRank,
                bool? isCurrentRankWin)
            {
                this.RemainGame = remainGame;
                if (resultList != null)
                {
                    // Copied like the schedule's pro ID list; index i holds the result for map
                    // stage i+1 in the menu.
                    this.results = new List<StageResult>(resultList);
                }
                else
                {
                    this.results = new List<StageResult>();
                }
                this.NextScoreMultiplier = nextScoremultiplier;
                this.CurrentRank = currentRank;
                this.IsCurrentRankWin = isCurrentRankWin;
            }

            public IList<StageResult> ResultList
            {
                get { return this.results.AsReadOnly(); }
            }

            /// <summary>
            /// JSON形式で返す
            /// </summary>
            public string ToJSONString()
            {
                // Results and the multiplier are written as their enum numbers, and a null rank or
                // win flag becomes the literal null.
                return String.Format
                (
                    "{{\"remain_game\":{0}, \"results\":[{1}], \"next_score_multiplier\":{2}, \"current_rank\":{3}, \"is_current_rank_win\":{4}}}",
                    this.RemainGame,
                    PrjStringUtil.ConcatWithDelimiter(this.results.ConvertAll<int>(x => (int)x), ", "),
                    (int)this.NextScoreMultiplier,
                    this.CurrentRank == null ? "null" : this.CurrentRank.Value.ToString(),
                    this.IsCurrentRankWin == null ? "null" : NetworkUtil.ToJsonBooleanString(this.IsCurrentRankWin.Value)
                );
            }
            public override string ToString()
            {
                return ToJSONString();
            }
        }
    }
}
