/*
 * Implements the challenge "起家になれ！" within the card's BaseGameNum games, reading ChichaScore
 * entries from the score history. UpdateScore turns the counter's IsChicha flag into a decided
 * ChichaScore. IsSuccess looks for any Chicha entry among the games counted so far. IsFailure
 * fails the card in the last game once its current score says NotChicha without a success, or once
 * all games are used without success.
 */
namespace MJM.CardItem.ChallengeContents
{
    using System;
    using System.Linq;
    using UnityEngine;
    using ChichaScore = MJM.CardItem.ChallengeScore.ChichaScore;
    using ScoreCounter = MJM.CardItem.ChallengeScore.ChallengeScoreCounter;

    public class ChichaChallenge : ChallengeContentsBase<ChichaChallenge>
    {
        protected override string toString()
        {
            return "起家になれ！";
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

            // Once more games than BaseGameNum have been used, the card no longer succeeds.
            if (challengeCard.UsedGameNum > challengeCard.BaseGameNum)
            {
                return false;
            }

            // Checks the games used plus the one in progress, capped at BaseGameNum. With
            // UsedGameNum 2 and BaseGameNum 4, the first three scores are checked.
            var scores
                = GetScoreList<ChichaScore>(challengeCard)
                    .Take(Math.Min(challengeCard.UsedGameNum + 1, challengeCard.BaseGameNum));
            return scores.Any(score => score.MyStatus == ChichaScore.Status.Chicha);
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

            // 終局まで残り1局で失敗が確定
            if (challengeCard.UsedGameNum + 1 == challengeCard.BaseGameNum)
            {
                // In the last game, failure needs both no success so far and a current score
                // already decided as NotChicha. An Undecided current score, or one that isn't a
                // ChichaScore, keeps the outcome open.
                var score = challengeCard.CurrentGameScore as ChichaScore;
                var notChicha = score != null && score.MyStatus == ChichaScore.Status.NotChicha;
                return !this.IsSuccess(challengeCard) && notChicha;
            }

            // Before the last game, failure is never declared.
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

            // Reached when UsedGameNum exceeds BaseGameNum, or equals it without success.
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
            // Null is returned as null, and other score types or a missing counter return the
            // score unchanged. Only a ChichaScore is replaced, always with a decided status.
            if (score == null)
            {
                return null;
            }

            if (!(score is ChichaScore))
            {
                return score;
            }

            if (scoreCounter == null)
            {
                return score;
            }

            return new ChichaScore(
                scoreCounter.IsChicha
                ? ChichaScore.Status.Chicha
                : ChichaScore.Status.NotChicha);
        }

        protected override IChallengeContents deepClone()
        {
            return new ChichaChallenge();
        }

        protected override bool equals(ChichaChallenge other)
        {
            if (other == null)
            {
                return false;
            }

            if (this.GetType() != other.GetType())
            {
                return false;
            }

            // The challenge has no parameters, so any two instances of the same type are equal.
            return true;
        }
    }
}
