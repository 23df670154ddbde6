/*
 * Implements the challenge "finish with an average rank at or below a target". The target and
 * every average are kept as integers scaled by 100, so 2.50 is held as 250. Success and failure
 * follow one pattern: while games remain or a counted game is still undecided, the decided ranks
 * are padded up to BaseGameNum, with the worst rank for success and with 1st for failure. Either
 * verdict is therefore one that no later result can overturn. IsReach builds on IsSuccess by
 * trying every rank for the current game, and UpdateScore leaves scores untouched.
 */
namespace MJM.CardItem.ChallengeContents
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using RankScore = MJM.CardItem.ChallengeScore.RankScore;
    using ScoreCounter = MJM.CardItem.ChallengeScore.ChallengeScoreCounter;

    public class AverageChallenge : ChallengeContentsBase<AverageChallenge>
    {
        /// <summary>
        /// Target average rank times 100. A card succeeds when its scaled average is less than or
        /// equal to this value, so 250 accepts an average of 2.50 but not 2.51.
        /// </summary>
        public readonly int TargetAverageMultipledBy100;

        public AverageChallenge(int targetAverageMultipledBy100)
        {
            this.TargetAverageMultipledBy100 = targetAverageMultipledBy100;
        }

        public static int GetAverageBy100(CardItemChallenge card)
        {
            // Undecided entries are dropped so only games with a final rank count. With ranks 1, 2
            // and 2 the result is 500 / 3 = 166.
            var scoreList
                = GetScoreList<RankScore>(card)
                    .Where(score => score.Rank != RankScore.RankType.Undecided)
                    .ToList();
            return averageMultipledBy100(scoreList);
        }

        public static string GetAverageString(CardItemChallenge card)
        {
            var average = GetAverageBy100(card);
            // Splits the scaled value into an integer part and a two-digit fraction, so 166 prints
            // as 1.66 and 250 as 2.50.
            return string.Format("{0}.{1:D2}", average / 100, average % 100);
        }

        protected override string toString()
        {
            // Formats the target the same way GetAverageString formats a card's average.
            return string.Format(
                "平均順位を{0}.{1:D2}以下にしろ！",
                this.TargetAverageMultipledBy100 / 100,
                this.TargetAverageMultipledBy100 % 100);
        }

        public override bool IsSuccess(CardItemChallenge challengeCard)
        {
            // A card that is null or lacks a current score or a history never counts as succeeded.
            // IsFailure applies the same guards and also returns false, so such a card is neither
            // succeeded nor failed.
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

            // While games remain or a counted game is undecided, success must hold even if every
            // remaining game ends in last place.
            if (challengeCard.UsedGameNum < challengeCard.BaseGameNum || hasUndecidedScore(challengeCard))
            {
                return this.isSuccessUnderBaseGameNum(challengeCard);
            }

            // Here all BaseGameNum counted games are decided, so success is simply the opposite of
            // the final failure check.
            return !this.IsFailure(challengeCard);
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

            // While games remain or a counted game is undecided, failure is declared only when even
            // winning every remaining game cannot reach the target.
            if (challengeCard.UsedGameNum < challengeCard.BaseGameNum || hasUndecidedScore(challengeCard))
            {
                return this.isNoChance(challengeCard);
            }

            // hasUndecidedScore has already ruled out Undecided among the first BaseGameNum
            // scores, so no filter is needed. Take limits the average to those games even if the
            // list is longer.
            var scoreList
                = GetScoreList<RankScore>(challengeCard)
                    .Take(challengeCard.BaseGameNum)
                    .ToList();
            var average = averageMultipledBy100(scoreList);
            // Only strictly greater fails. With a target of 250, ranks 2, 3, 2, 3 average exactly
            // 250 and pass.
            return average > this.TargetAverageMultipledBy100;
        }

        public override bool IsReach(CardItemChallenge challengeCard)
        {
            // Reach is only reported while the outcome is still open.
            if (this.IsSuccess(challengeCard))
            {
                return false;
            }

            if (this.IsFailure(challengeCard))
            {
                return false;
            }

            var worstRank = RankScore.WorstScore(challengeCard.Mode);
            // 全体の順位履歴から追加可能な配点を列挙し、
            // 仮想的な成績に対して成功判定を行うことで、到達判定を行う。
            for (var rank = RankScore.RankType._1st; rank <= worstRank; ++rank)
            {
                // Each rank from 1st up to the mode's worst is tried on a builder made from the
                // card with CurrentGameScore replaced. The first rank that would make IsSuccess
                // true returns true.
                var replica = new CardItemChallengeBuilder(challengeCard);
                replica.CurrentGameScore = new RankScore(rank);
                if (this.IsSuccess(replica.ToCardItemHeader<CardItemChallenge>()))
                {
                    return true;
                }
            }

            return false;
        }

        public override ChallengeScore.IScore UpdateScore(
            ChallengeScore.IScore score, ScoreCounter scoreCounter)
        {
            // Rank scores need no adjustment from the counter, so the incoming score is returned
            // as is.
            return score;
        }

        private bool isSuccessUnderBaseGameNum(CardItemChallenge card)
        {
            // Example in a mode whose worst rank is 4th, with BaseGameNum 4, target 250 and
            // decided ranks 1 and 2. Padding with two 4ths gives (1+2+4+4)*100/4 = 275, so it is
            // not yet a success.
            var scoreList
                = GetScoreList<RankScore>(card)
                    .Where(score => score.Rank != RankScore.RankType.Undecided)
                    .ToList();
            while (scoreList.Count < card.BaseGameNum)
            {
                scoreList.Add(new RankScore(RankScore.WorstScore(card.Mode)));
            }

            var average = averageMultipledBy100(scoreList);
            return average <= this.TargetAverageMultipledBy100;
        }

        private bool isNoChance(CardItemChallenge card)
        {
            // The same example padded with 1sts gives (1+2+1+1)*100/4 = 125, which is at most 250,
            // so failure is not yet certain.
            var scoreList
                = GetScoreList<RankScore>(card)
                .Where(score => score.Rank != RankScore.RankType.Undecided)
                .ToList();
            while (scoreList.Count < card.BaseGameNum)
            {
                scoreList.Add(new RankScore(RankScore.RankType._1st));
            }

            var average = averageMultipledBy100(scoreList);
            return average > this.TargetAverageMultipledBy100;
        }

        private static bool hasUndecidedScore(CardItemChallenge card)
        {
            // Only the first BaseGameNum entries matter. An Undecided entry there keeps the card
            // in the provisional branches of IsSuccess and IsFailure.
            return GetScoreList<RankScore>(card)
                .Take(card.BaseGameNum)
                .Any(score => score.Rank == RankScore.RankType.Undecided);
        }

        protected override IChallengeContents deepClone()
        {
            return new AverageChallenge(this.TargetAverageMultipledBy100);
        }

        protected override bool equals(AverageChallenge other)
        {
            if (other == null)
            {
                return false;
            }

            if (this.GetType() != other.GetType())
            {
                return false;
            }

            return this.TargetAverageMultipledBy100 == other.TargetAverageMultipledBy100;
        }

        private static int averageMultipledBy100(List<RankScore> scoreList)
        {
            // An empty list averages to 0.
            if (scoreList.Count == 0)
            {
                return 0;
            }

            // Each rank is scaled before the division so that the integer division keeps two
            // decimal places. Ranks 1, 2 and 2 give 500 / 3 = 166.
            var sum = scoreList.Aggregate(
                0,
                (res, score) => res += (int)score.Rank * 100);
            return sum / scoreList.Count;
        }
    }
}
