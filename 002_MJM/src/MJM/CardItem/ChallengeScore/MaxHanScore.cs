/*
 * Keeps a han value and succeeds when it reaches the TargetHan of the card's HanChallenge
 * contents. For any other contents it reports no success.
 */
namespace MJM.CardItem.ChallengeScore
{
    using ChallengeContent = MJM.CardItem.ChallengeContents;

    public class MaxHanScore : ScoreBase<MaxHanScore>, IScore
    {
        public readonly int Score;

        public MaxHanScore(int count)
        {
            this.Score = count;
        }

        public ScoreUnitType UnitType(CardItemChallenge card)
        {
            return ScoreUnitType.SuccessAndFailure;
        }

        public int GetScoreValue(CardItemChallenge card)
        {
            // The stored value is shown directly.
            return this.Score;
        }

        public bool IsSuccess(CardItemChallenge card)
        {
            if (!(card.Contents is ChallengeContent.HanChallenge))
            {
                return false;
            }

            var contents = card.Contents as ChallengeContent.HanChallenge;
            
            if (contents == null)
            {
                return false;
            }

            // The comparison is inclusive, so a value equal to TargetHan succeeds.
            if (this.Score >= contents.TargetHan)
            {
                return true;
            }

            return false;
        }

        protected override string toString()
        {
            return string.Format("最大翻数 : {0}", this.Score);
        }

        protected override IScore deepClone()
        {
            return new MaxHanScore(this.Score);
        }

        protected override bool equals(MaxHanScore other)
        {
            if (other == null)
            {
                return false;
            }

            if (this.GetType() != other.GetType())
            {
                return false;
            }

            // Equal when the values match.
            return this.Score == other.Score;
        }
    }
}
