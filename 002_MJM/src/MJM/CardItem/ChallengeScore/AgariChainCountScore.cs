/*
 * Holds two chain counts for AgariChainChallenge cards: the best chain reached and the chain
 * currently running. IsSuccess compares either count with the card's TargetChain. GetScoreValue
 * shows the best chain once the card's contents report success, and otherwise the running one.
 */
namespace MJM.CardItem.ChallengeScore
{
    public class AgariChainCountScore : ScoreBase<AgariChainCountScore>, IScore
    {
        public readonly int BestChainCount;
        public readonly int CurrentChainCount;

        public AgariChainCountScore(int bestChainCount, int currentChainCount)
        {
            this.BestChainCount = bestChainCount;
            this.CurrentChainCount = currentChainCount;
        }

        public ScoreUnitType UnitType(CardItemChallenge card)
        {
            return ScoreUnitType.Renchan;
        }

        public int GetScoreValue(CardItemChallenge card)
        {
            // Delegates to the card's contents, so the shown value depends on the challenge state
            // and not on this score alone. With best 3 and current 1, the value is 3 only after
            // the contents succeed.
            if (card.Contents.IsSuccess(card))
            {
                return this.BestChainCount;
            }
            else
            {
                return this.CurrentChainCount;
            }
        }

        public bool IsSuccess(CardItemChallenge card)
        {
            // Any other contents type never counts as success.
            if (!(card.Contents is ChallengeContents.AgariChainChallenge))
            {
                return false;
            }

            var contents = card.Contents as ChallengeContents.AgariChainChallenge;
            // A running chain is treated as success once it reaches the target.
            if (this.CurrentChainCount >= contents.TargetChain)
            {
                return true;
            }
            
            // Either count meeting the target is enough, so target 3 with best 3 and current 0
            // succeeds.
            if (this.BestChainCount >= contents.TargetChain)
            {
                return true;
            }

            return false;
        }

        protected override string toString()
        {
            return string.Format(
                "Best連続アガリ回数 : {0}, 現在の連続アガり回数 : {1}",
                this.BestChainCount, this.CurrentChainCount);
        }

        protected override IScore deepClone()
        {
            return new AgariChainCountScore(this.BestChainCount, this.CurrentChainCount);
        }

        protected override bool equals(AgariChainCountScore other)
        {
            if (other == null)
            {
                return false;
            }

            if (this.GetType() != other.GetType())
            {
                return false;
            }

            // Both counts must match for equality.
            return 
                this.BestChainCount == other.BestChainCount
                && this.CurrentChainCount == other.CurrentChainCount;
        }
    }
}
