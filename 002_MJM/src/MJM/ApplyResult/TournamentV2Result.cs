/*
 * Holds one player's per-stage tournament results and turns them into JSON text by plain string
 * formatting. Each TournamentV2StageResult is fixed once constructed and writes a single object in
 * which enum fields appear as their integer values. TournamentV2Result copies the given stages
 * into its own list and wraps their texts in a "stage_result_list" array. ToString forwards to
 * ToJSONString on both types, so any code that formats them as text gets the JSON.
 */
using System;
using System.Collections.Generic;

namespace MJM.ApplyResult
{
    /// <summary>
    /// 勝ち上がりトーナメント(大会アップデート4.0)ステージリザルト情報.
    /// </summary>
    internal class TournamentV2StageResult
    {
        /// <summary>大会タイプ</summary>
        public readonly Tournament.TournamentV2Type Type;
        /// <summary>大会ID</summary>
        public readonly int TournamentID;
        /// <summary>プロUID</summary>
        public readonly int ProUserID;
        /// <summary>ステージID</summary>
        public readonly Tournament.StageID StageID;
        /// <summary>リザルト情報</summary>
        public readonly Tournament.StageResult Result;
        /// <summary>自分の順位</summary>
        public readonly int MyRank;
        /// <summary>相手の順位</summary>
        public readonly int ProRank;
        /// <summary>加算ポイント</summary>
        public readonly int AddChip;
        /// <summary>対戦相手(プロ)ポイント</summary>
        public readonly int VsChip;

        /// <summary>コンストラクタ</summary>
        public TournamentV2StageResult(
        Tournament.TournamentV2Type type, int tournamentID, int proUID,
            Tournament.StageID stageID, Tournament.StageResult result,
            int myRank, int proRank, int addChip, int vsChip
        )
        {
            this.Type = type;
            this.TournamentID = tournamentID;
            this.ProUserID = proUID;
            this.StageID = stageID;
            this.Result = result;
            this.MyRank = myRank;
            this.ProRank = proRank;
            this.AddChip = addChip;
            this.VsChip = vsChip;
        }

        /// <summary>json形式への変換</summary>
        public string ToJSONString()
        {
            // Doubled braces are literal braces in String.Format, and doubled quotes are quotes in
            // the verbatim string. For example, type 1, tournament 10 and stage 2 begin the text
            // as {"type":1, "tournament_id":10, ... "stage_num":2, ...}. StageID is written under
            // the key stage_num as its integer value.
            return String.Format(
        @"{{""type"":{0}, ""tournament_id"":{1}, ""pro_uid"":{2}, ""stage_num"":{3}, ""result"":{4}, ""my_rank"":{5}, ""pro_rank"":{6}, ""add_chip"":{7}, ""vs_chip"":{8}}}",
                (int)this.Type,
                this.TournamentID,
                this.ProUserID,
                (int)this.StageID,
                (int)this.Result,
                this.MyRank,
                this.ProRank,
                this.AddChip,
                this.VsChip
            );
        }

        public override string ToString()
        {
            return ToJSONString();
        }
    }

    internal class TournamentV2Result
    {
        private readonly List<TournamentV2StageResult> stageResults;

        /// <summary>コンストラクタ</summary>
        public TournamentV2Result(IEnumerable<TournamentV2StageResult> stageResults)
        {
            // A null sequence gives an empty list, so the rest of the class always has a list to
            // enumerate.
            if (stageResults != null)
            {
                // The list is copied, so later changes to the caller's collection don't reach this
                // result; the stage objects themselves are shared.
                this.stageResults = new List<TournamentV2StageResult>(stageResults);
            }
            else
            {
                this.stageResults = new List<TournamentV2StageResult>();
            }
        }

        /// <summary>格納しているリザルト情報のリスト.</summary>
        public IList<TournamentV2StageResult> StageResults
        {
            // Callers get a read-only wrapper over the internal list, so Add or Remove through it
            // throws NotSupportedException.
            get { return this.stageResults.AsReadOnly(); }
        }

        public string ToJSONString()
        {
            return String.Format(@"{{""stage_result_list"":[{0}]}}",
          PrjStringUtil.ConcatWithDelimiter(this.stageResults, ", "));
        }

        public override string ToString()
        {
            return this.ToJSONString();
        }
    }
}
