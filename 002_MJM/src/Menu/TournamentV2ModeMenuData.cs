/*
 * Carries the tournament mode data the menu reads: the schedule, the user's per-stage results and
 * rank, the entry ticket needs and the selectable pros, grouped by TournamentV2ModeMenuData. The
 * constructors replace null lists with empty lists, and the schedule also replaces null strings
 * with empty strings. Lists are exposed as read-only wrappers over the stored list. Fields are
 * readonly except CurrentRank and IsCurrentRankWin. Each class's ToString returns its
 * ToJSONString, so the outer ToJSONString can embed the parts directly as format arguments.
 */
using System.Collections;
using System.Collections.Generic;
using MJM;
using MJM.Network;
using Tournament;

namespace Menu
{
    public class TournamentV2ModeMenuData
    {
        /// <summary>
        /// CurrentStageID, cast to int, is compared by the menu against stage numbers 1 to 4, and
        /// IsStageFinished tells whether that stage has closed.
        /// </summary>
        public class TournamentV2Schedule
        {
            public readonly int TournamentID;
            public readonly int SeasonNum;
            public readonly GameMode GameMode;
            public readonly StageID CurrentStageID;
            public readonly bool IsStageFinished;
            public readonly string RemainDay;
            public readonly string InSessionDate;
            public readonly List<int> proUsers;

            /// <summary>
            /// AsReadOnly wraps the stored list without copying, so callers cannot add or remove
            /// items through this property.
            /// </summary>
            public IList<int> ProUserIDList { get { return proUsers.AsReadOnly(); } }

            public TournamentV2Schedule(int tournamentID, int seasonNum, GameMode gameMode, StageID currentStageID,
                                    bool isStageFinished, string remainDayStr, string stagePeriodStr, int[] proUserIDList)
            {
                this.TournamentID = tournamentID;
                this.SeasonNum = seasonNum;
                this.GameMode = gameMode;
                this.CurrentStageID = currentStageID;
                this.IsStageFinished = isStageFinished;
                // Null strings become empty, so the menu can put RemainDay straight into a text
                // layer.
                this.RemainDay = remainDayStr ?? string.Empty;
                this.InSessionDate = stagePeriodStr ?? string.Empty;
                if (proUserIDList != null)
                {
                    // The array is copied, so later changes to the caller's array do not reach the
                    // schedule.
                    this.proUsers = new List<int>(proUserIDList);
                }
                else
                {
                    this.proUsers = new List<int>();
                }
            }

            public string ToJSONString()
            {
                // Strings are quoted as-is and the pro IDs are joined with ", ". For example, IDs
                // {7, 9} give "pro_user_id_list":[7, 9].
                return string.Format("{{\"season_num\":{0}, \"game_mode\":{1}, \"stage_num\":{2}, \"is_stage_finished\":{3}, \"remain_day\":\"{4}\", \"in_session_date\":\"{5}\", \"pro_user_id_list\":[{6}], \"tournament_id\":{7}}}",
                    this.SeasonNum,
                    GameModeUtil.ToModeNumber(this.GameMode),
                    (int)this.CurrentStageID,
                    NetworkUtil.ToJsonBooleanString(this.IsStageFinished),
                    this.RemainDay,
                    this.InSessionDate,
                    PrjStringUtil.ConcatWithDelimiter( proUsers,", "),
                    this.TournamentID
                    );
            }
            public override string ToString()
            {
                return ToJSONString();
            }

        }
        /// <summary>
        /// ResultList index i is shown as stage i+1 on the menu map. A shorter list leaves the
        /// later stages without a result.
        /// </summary>
        public class TournamentV2UserData
        {
            public readonly List<StageResult> results;
            public int? CurrentRank;
            public bool? IsCurrentRankWin;


            public IList<StageResult> ResultList { get { return results.AsReadOnly(); } }

            public TournamentV2UserData(StageResult[] resultList, int? currentRank, bool? isCurrentRankWin)
            {
                if (resultList != null)
                {
                    this.results = new List<StageResult>(resultList);
                }else{
                    this.results = new List<StageResult>();
                }
                this.CurrentRank = currentRank;
                this.IsCurrentRankWin = isCurrentRankWin;
            }

            public string ToJSONString()
            {
                // Results are written as their enum integers. A null IsCurrentRankWin is written
                // as false.
                return string.Format("{{\"results\":[{0}], \"current_rank\":\"{1}\", \"is_current_rank_win\":{2}}}",
                    PrjStringUtil.ConcatWithDelimiter(results.ConvertAll(x => (int)x), ", "),
                    CurrentRank.HasValue ? CurrentRank.Value.ToString() : "null",
                    IsCurrentRankWin.HasValue ? NetworkUtil.ToJsonBooleanString(IsCurrentRankWin.Value) : NetworkUtil.ToJsonBooleanString(false)
                    );
            }
            public override string ToString()
            {
                return ToJSONString();
            }
        }
        /// <summary>
        /// Ticket requirement; ExpireDaysStr is stored without substituting an empty string for
        /// null.
        /// </summary>
        public class TournamentV2EntryTicketData
        {
            public readonly int NeedTicketNum;
            public readonly string ExpireDaysStr;

            public TournamentV2EntryTicketData(int needTicketNum, string expireDaysStr)
            {
                this.NeedTicketNum = needTicketNum;
                this.ExpireDaysStr = expireDaysStr;
            }

            public string ToJSONString()
            {
                return string.Format("{{\"need_ticket_num\":{0}, \"expire_days_str\":\"{1}\"}}",
                    this.NeedTicketNum,
                    this.ExpireDaysStr
                    );
            }
            public override string ToString()
            {
                return ToJSONString();
            }
        }
        /// <summary>
        /// Unlike the other parts, the given list is stored itself rather than copied; a null list
        /// becomes an empty one. The menu searches it by UserID to find the bet amount and the name
        /// label.
        /// </summary>
        public class TournamentV2SelectProData
        {
            public readonly List<Element> pro_list;
            public readonly bool IsAvailableSelect;

            public IList<Element> ProList { get { return pro_list.AsReadOnly(); } }

            public TournamentV2SelectProData(List<Element> proList, bool isAvailableSelect)
            {
                if(proList != null)
                {
                    this.pro_list = proList;
                }else{
                    this.pro_list = new List<Element>();
                }
                this.IsAvailableSelect = isAvailableSelect;
            }

            public string ToJSONString()
            {
                // Each element is serialised through its ToString, and the results are joined with
                // ", " inside the brackets.
                return string.Format("{{\"pro_list\":[{0}], \"is_available_select\":{1}}}",
                    PrjStringUtil.ConcatWithDelimiter( pro_list.ConvertAll( x => x.ToString() ), ", "),
                    NetworkUtil.ToJsonBooleanString( this.IsAvailableSelect )
                    );
            }

            public override string ToString()
            {
                return ToJSONString();
            }

            /// <summary>
            /// One selectable pro: UserID matches SelectedProUserID, NickName labels the avatar and
            /// RewardChip is shown as the bet.
            /// </summary>
            public class Element
            {
                public readonly int UserID;
                public readonly string NickName;
                public readonly int RewardChip;

                public Element(int userID, string nickName, int rewardChip)
                {
                    this.UserID = userID;
                    this.NickName = nickName;
                    this.RewardChip = rewardChip;
                }

                public string ToJSONString()
                {
                    return string.Format("{{\"user_id\":{0}, \"nickname\":\"{1}\", \"reward_chip\":{2}}}",
                        this.UserID,
                        this.NickName,
                        this.RewardChip
                        );
                }

                public override string ToString()
                {
                    return ToJSONString();
                }

            }
        }


        public readonly TournamentV2Schedule Schedule;
        /// <summary>
        /// May be null; the menu checks it before reading results or rank, and ToJSONString writes
        /// null for it.
        /// </summary>
        public readonly TournamentV2UserData UserData;
        public readonly TournamentV2EntryTicketData EntryTicketData;
        public readonly TournamentV2SelectProData SelectProData;

        public TournamentV2ModeMenuData(TournamentV2Schedule schedule,
                                        TournamentV2UserData userData,
                                        TournamentV2EntryTicketData entryTicketData,
                                        TournamentV2SelectProData selectProData)
        {
            this.Schedule = schedule;
            this.UserData = userData;
            this.EntryTicketData = entryTicketData;
            this.SelectProData = selectProData;
        }

        /// <summary>
        /// The other parts are passed as objects, so string.Format inserts them through their
        /// ToString, which returns the same JSON text.
        /// </summary>
        public string ToJSONString()
        {
            return string.Format("{{\"schedule\":{0}, \"user_data\":{1}, \"entry_ticket_data\":{2}, \"select_pro_data\":{3}}}",
                this.Schedule,
                this.UserData != null ? this.UserData.ToJSONString() : "null",
                this.EntryTicketData,
                this.SelectProData
                );
        }

        public override string ToString()
        {
            return ToJSONString();
        }
    }

}
