/*
 * Keeps a ManganNum and compares it with ManganChallenge.TargetManganNum by integer value, so the
 * ordering follows the enum's numeric values.
 */
namespace MJM.CardItem.ChallengeScore
{
    using ChallengeContent = MJM.CardItem.ChallengeContents;
    using NORLATEC;

    public class MaxManganScore
        : ScoreBase<MaxManganScore>, IScore
    {
        public readonly ManganNum Score;

        public MaxManganScore(ManganNum score)
        {
            this.Score = score;
        }

        public ScoreUnitType UnitType(CardItemChallenge card)
        {
            return ScoreUnitType.SuccessAndFailure;
        }

        public int GetScoreValue(CardItemChallenge card)
        {
            return (int)this.Score;
        }

        public bool IsSuccess(CardItemChallenge card)
        {
            // A single as cast covers both null contents and any other contents type, and both
            // return false.
            var contents = card.Contents as ChallengeContent.ManganChallenge;

            if (contents == null)
            {
                return false;
            }

            // Any value numerically at or above the target succeeds.
            return (int)this.Score >= (int)contents.TargetManganNum;
        }

        protected override string toString()
        {
            return string.Format("満貫の種類 : {0}", this.Score);
        }

        protected override IScore deepClone()
        {
            return new MaxManganScore(this.Score);
        }

        protected override bool equals(MaxManganScore other)
        {
            if (other == null)
            {
                return false;
            }

            if (this.GetType() != other.GetType())
            {
                return false;
            }

            // Equal when the enum values match.
            return this.Score == other.Score;
        }
    }
}
