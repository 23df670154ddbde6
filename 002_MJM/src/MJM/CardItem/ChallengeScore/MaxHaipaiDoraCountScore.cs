/*
 * Keeps a count for a card whose contents are HaipaiDoraChallenge and succeeds once the count
 * reaches that challenge's TargetDoraCount. For any other contents it never succeeds.
 */
namespace MJM.CardItem.ChallengeScore
{
    using System;
    using System.Linq;
    using ChallengeContent = MJM.CardItem.ChallengeContents;

    public class MaxHaipaiDoraCountScore : ScoreBase<MaxHaipaiDoraCountScore>, IScore
    {
        public readonly int Count;

        public MaxHaipaiDoraCountScore(int count)
        {
            this.Count = count;
        }

        public ScoreUnitType UnitType(CardItemChallenge card)
        {
            return ScoreUnitType.SuccessAndFailure;
        }

        public int GetScoreValue(CardItemChallenge card)
        {
            return this.Count;
        }

        public bool IsSuccess(CardItemChallenge card)
        {
            // The type test and the as cast both lead to false for other contents.
            if (!(card.Contents is ChallengeContent.HaipaiDoraChallenge))
            {
                return false;
            }

            var contents = card.Contents as ChallengeContent.HaipaiDoraChallenge;

            if (contents == null)
            {
                return false;
            }

            // The comparison is inclusive, so a target of 3 succeeds with a count of 3.
            if (this.Count >= contents.TargetDoraCount)
            {
                return true;
            }

            return false;
        }

        protected override string toString()
        {
            return string.Format("最大配牌時ドラ枚数 : {0}", this.Count);
        }

        protected override IScore deepClone()
        {
            return new MaxHaipaiDoraCountScore(this.Count);
        }

        protected override bool equals(MaxHaipaiDoraCountScore other)
        {
            if (other == null)
            {
                return false;
            }

            if (this.GetType() != other.GetType())
            {
                return false;
            }

            // Equal when the counts match.
            return this.Count == other.Count;
        }
    }
}
