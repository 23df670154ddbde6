/*
 * Stores a count that succeeds while at or below NoFurikomiChallenge.FurikomiLimit, a shared limit
 * that is not read from the card.
 */
namespace MJM.CardItem.ChallengeScore
{
    using System;
    using System.Linq;
    using ChallengeContent = MJM.CardItem.ChallengeContents;

    public class FurikomiCountScore : ScoreBase<FurikomiCountScore>, IScore
    {
        public readonly int Count;

        public FurikomiCountScore(int count)
        {
            this.Count = count;
        }

        public ScoreUnitType UnitType(CardItemChallenge card)
        {
            return ScoreUnitType.SuccessAndFailure;
        }

        public int GetScoreValue(CardItemChallenge card)
        {
            // Returns the raw count even though the unit is SuccessAndFailure.
            return this.Count;
        }

        public bool IsSuccess(CardItemChallenge card)
        {
            // The limit is inclusive, so a count equal to FurikomiLimit still succeeds. The card's
            // contents are not checked.
            if (this.Count <= ChallengeContent.NoFurikomiChallenge.FurikomiLimit)
            {
                return true;
            }

            return false;
        }

        protected override string toString()
        {
            return string.Format("振込み回数 : {0}", this.Count);
        }

        protected override IScore deepClone()
        {
            return new FurikomiCountScore(this.Count);
        }

        protected override bool equals(FurikomiCountScore other)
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
