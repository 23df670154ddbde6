/*
 * Stores a plain count, shown in Times units, that counts as successful as soon as it is above
 * zero.
 */
namespace MJM.CardItem.ChallengeScore
{
    using System;
    using System.Linq;
    using ChallengeContent = MJM.CardItem.ChallengeContents;

    public class AgariCountScore : ScoreBase<AgariCountScore>, IScore
    {
        public readonly int Count;

        public AgariCountScore(int count)
        {
            this.Count = count;
        }

        public ScoreUnitType UnitType(CardItemChallenge card)
        {
            return ScoreUnitType.Times;
        }

        public int GetScoreValue(CardItemChallenge card)
        {
            // The raw count is the displayed value.
            return this.Count;
        }

        public bool IsSuccess(CardItemChallenge card)
        {
            // The card argument is not used, so a count of 1 succeeds for every card and 0 for
            // none.
            return this.Count > 0;
        }

        protected override string toString()
        {
            return string.Format("アガリ回数 : {0}", this.Count);
        }

        protected override IScore deepClone()
        {
            return new AgariCountScore(this.Count);
        }

        protected override bool equals(AgariCountScore other)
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
