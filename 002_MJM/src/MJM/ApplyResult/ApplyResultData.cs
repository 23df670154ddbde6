/*
 * Builds hand-formatted JSON describing tournament results. It has one object for each result
 * kind, a stage list and one object per stage. Each class's ToString returns its JSON, so nesting
 * works by formatting child objects into the parent's string.
 */
namespace MJM.ApplyResult
{
    using Prj;
    using System.Collections.Generic;

    internal class ApplyResultData
    {
        public readonly TournamentResult Tournament;
        public readonly TournamentV2Result TournamentV2;

        public ApplyResultData(TournamentResult tournament, TournamentV2Result tournamentV2)
        {
            this.Tournament = tournament;
            this.TournamentV2 = tournamentV2;
        }

        public string ToJSONString()
        {
            // Doubled braces in the format are literal JSON braces. A missing result is written as
            // the bare token null, e.g. {"tournament_result":null, "tournament_v2_result":{…}}.
            return string.Format("{{\"tournament_result\":{0}, \"tournament_v2_result\":{1}}}", ((this.Tournament != null) ? this.Tournament.ToJSONString() : "null"), ((this.TournamentV2 != null) ? this.TournamentV2.ToJSONString() : "null"));
        }

        public override string ToString()
        {
            return this.ToJSONString();
        }
    }

    internal class TournamentResult
    {
        public readonly List<TournamentStageResult> stageResults;

        /// <summary>
        /// The input is copied into a new list, so later changes to the caller's collection do not
        /// show here. A null input becomes an empty list and serializes as "stage_result_list":[].
        /// </summary>
        public TournamentResult(IEnumerable<TournamentStageResult> stageResults)
        {
            if (stageResults != null)
            {
                this.stageResults = new List<TournamentStageResult>(stageResults);
            }
            else
            {
                this.stageResults = new List<TournamentStageResult>();
            }
        }

        public IList<TournamentStageResult> StageResults
        {
            get
            {
                // Returns a read-only wrapper over the same list rather than a copy.
                return this.stageResults.AsReadOnly();
            }
        }

        public string ToJSONString()
        {
            // Stages are joined with ", " inside brackets; the text for each stage comes from
            // ConcatWithDelimiter, and each stage's ToString returns its JSON.
            return string.Format("{{\"stage_result_list\":[{0}]}}", PrjStringUtil.ConcatWithDelimiter<TournamentStageResult>(stageResults, ", "));
        }

        public override string ToString()
        {
            return this.ToJSONString();
        }
    }

    internal class TournamentStageResult
    {
        public readonly Tournament.StageID StageID;
        public readonly Tournament.StageResult Result;
        public readonly int AddChip;
        public readonly int Rank;

        public TournamentStageResult(Tournament.StageID stageID, Tournament.StageResult result, int addChip, int rank)
        {
            this.StageID = stageID;
            this.Result = result;
            this.AddChip = addChip;
            this.Rank = rank;
        }

        public string ToJSONString()
        {
            // Both enums are written as their integer values, so a stage whose StageID has value 2
            // produces "stage_num":2.
            return string.Format("{{\"stage_num\":{0}, \"result\":{1}, \"add_chip\":{2}, \"rank\":{3}}}", new object[] { (int) this.StageID, (int) this.Result, this.AddChip, this.Rank });
        }

        public override string ToString()
        {
            return this.ToJSONString();
        }
    }
}
