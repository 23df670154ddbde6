/*
 * Implements the challenge "他家を飛ばして1位を取れ！", checked over the card's score history. IsSuccess scans
 * for a Rank1stWithTobiScore that has IsKill set and a rank of 1st. IsFailure stays open until all
 * BaseGameNum games are used and then fails unless success holds. Scores pass through UpdateScore
 * unchanged, and reach is left to ParentChallenge.
 */
namespace MJM.CardItem.ChallengeContents
{
    using System.Linq;
    using UnityEngine;
    using RankScore = MJM.CardItem.ChallengeScore.RankScore;
    using Rank1stWithTobiScore = MJM.CardItem.ChallengeScore.Rank1stWithTobiScore;
    using ScoreCounter = MJM.CardItem.ChallengeScore.ChallengeScoreCounter;

    public class Rank1stWithTobiChallenge : ChallengeContentsBase<Rank1stWithTobiChallenge>
    {
        protected override string toString()
        {
            return "他家を飛ばして1位を取れ！";
        }

        public override bool IsSuccess(CardItemChallenge challengeCard)
        {
            if (challengeCard == null)
            {
                return false;
            }

            if (challengeCard.CurrentGameScore == null)
            {
                return false;
            }

            if (challengeCard.ScoreHistory == null)
            {
                return false;
            }

            // Using more games than BaseGameNum voids success.
            if (challengeCard.UsedGameNum > challengeCard.BaseGameNum)
            {
                return false;
            }

            // Unlike ChichaChallenge there is no Take limit, so every entry GetScoreList returns
            // is checked.
            var scores = GetScoreList<Rank1stWithTobiScore>(challengeCard);
            return scores.Any(score => score.IsKill && score.Rank.Rank == RankScore.RankType._1st);
        }

        public override bool IsFailure(CardItemChallenge challengeCard)
        {
            if (challengeCard == null)
            {
                return false;
            }

            if (challengeCard.CurrentGameScore == null)
            {
                return false;
            }

            if (challengeCard.ScoreHistory == null)
            {
                return false;
            }

            // 成功も失敗もまだ未確定
            if (challengeCard.UsedGameNum < challengeCard.BaseGameNum)
            {
                return false;
            }

            // 終局の時点でまだ成功していないなら、失敗
            if (challengeCard.UsedGameNum == challengeCard.BaseGameNum
                && this.IsSuccess(challengeCard))
            {
                return false;
            }

            // Reached when UsedGameNum exceeds BaseGameNum, or equals it without a success.
            return true;
        }

        // ParentChallengeで判定されるため、ここでは判定を行わない。
        public override bool IsReach(CardItemChallenge challengeCard)
        {
            return false;
        }

        public override ChallengeScore.IScore UpdateScore(
            ChallengeScore.IScore score, ScoreCounter scoreCounter)
        {
            return score;
        }

        protected override IChallengeContents deepClone()
        {
            return new Rank1stWithTobiChallenge();
        }

        protected override bool equals(Rank1stWithTobiChallenge other)
        {
            if (other == null)
            {
                return false;
            }

            if (this.GetType() != other.GetType())
            {
                return false;
            }

            // The challenge has no parameters, so any two instances are equal.
            return true;
        }
    }
}
