/*
 * Represents one game's finishing rank. Undecided is 0 and the ranks 1 to 4 are numbered so that a
 * lower number is better. IsSuccess reads the rank according to the card's ChallengeType: 1st for
 * the 1st-place challenges, at or above a target rank, or a single game's rank against an average
 * target. The comparison methods order two decided ranks, and WorstScore gives the last place for
 * a mode.
 */
namespace MJM.CardItem.ChallengeScore
{
    using System;
    using UnityEngine;
    using ChallengeContent = MJM.CardItem.ChallengeContents;

    public class RankScore : ScoreBase<RankScore>, IScore
    {
        public enum RankType
        {
            Undecided = 0,
            _1st = 1, _2nd = 2, _3rd = 3, _4th = 4,
        };

        public readonly RankType Rank;

        public RankScore(RankType rank)
        {
            // Rejects integer casts outside 0 to 4, so (RankType)5 throws.
            if ((int)rank < 0 || 4 < (int)rank)
            {
                throw new ArgumentOutOfRangeException("RankTypeの範囲外");
            }

            this.Rank = rank;
        }

        public ScoreUnitType UnitType(CardItemChallenge card)
        {
            return ScoreUnitType.Rank;
        }

        public int GetScoreValue(CardItemChallenge card)
        {
            // The rank number itself is the score, with Undecided giving 0.
            return (int) this.Rank;
        }

        public bool IsSuccess(CardItemChallenge card)
        {
            // Dispatches on ChallengeType rather than on the contents type. Each case checks the
            // contents before reading a target, and every path that doesn't match ends at false.
            switch (card.ChallengeType)
            {
                case ChallengeType.Rank1stCount :
                case ChallengeType.Rank1stChain :
                    if (this.Rank == RankType._1st)
                    {
                        return true;
                    }

                    break;

                case ChallengeType.NoRankLast :
                case ChallengeType.NoRankUnder3rd :
                    // Both NoRankLast and NoRankUnder3rd need NoRankLastChallenge contents; any
                    // other contents fall through to false.
                    if (!(card.Contents is ChallengeContent.NoRankLastChallenge))
                    {
                        break;
                    }

                    var content = card.Contents as ChallengeContent.NoRankLastChallenge;

                    if (content == null)
                    {
                        break;
                    }

                    if (this.Rank == RankType.Undecided)
                    {
                        return false;
                    }

                    // A lower number is better, so with a target of 3rd, a rank of 1st, 2nd or 3rd
                    // succeeds.
                    if ((int)this.Rank <= (int)content.TargetRank.Rank)
                    {
                        return true;
                    }

                    break;

                case ChallengeType.Average :
                    if (!(card.Contents is ChallengeContent.AverageChallenge))
                    {
                        break;
                    }

                    var content2 = card.Contents as ChallengeContent.AverageChallenge;

                    if (content2 == null)
                    {
                        break;
                    }

                    if (this.Rank == RankType.Undecided)
                    {
                        return false;
                    }

                    const float SCORE = 100;

                    // A single game's rank is scaled by 100 and compared with the scaled average
                    // target, so rank 2 gives 200, which passes a target of 250.
                    var value = (int)this.Rank * SCORE;

                    if (value <= content2.TargetAverageMultipledBy100)
                    {
                        return true;
                    }

                    break;
                default :
                    break;
            }

            return false;
        }

        /// <summary>
        /// Higher means a smaller rank number. Both ranks must be decided: an Undecided argument
        /// throws ArgumentOutOfRangeException and an Undecided receiver throws
        /// InvalidOperationException.
        /// </summary>
        public bool IsHigherThan(RankScore other)
        {
            if (other.Rank == RankType.Undecided)
            {
                throw new ArgumentOutOfRangeException();
            }

            if (this.Rank == RankType.Undecided)
            {
                throw new InvalidOperationException();
            }

            // 1st is higher than 2nd because 1 < 2.
            return (int)this.Rank < (int)other.Rank;
        }

        public bool IsHigherThanOrEqualTo(RankScore other)
        {
            if (other.Rank == RankType.Undecided)
            {
                throw new ArgumentOutOfRangeException();
            }

            if (this.Rank == RankType.Undecided)
            {
                throw new InvalidOperationException();
            }

            // Equal ranks also count as higher-or-equal.
            return (int)this.Rank <= (int)other.Rank;
        }

        /// <summary>
        /// Less means worse, a larger rank number, and it throws the same exceptions as
        /// IsHigherThan.
        /// </summary>
        public bool IsLessThan(RankScore other)
        {
            if (other.Rank == RankType.Undecided)
            {
                throw new ArgumentOutOfRangeException();
            }

            if (this.Rank == RankType.Undecided)
            {
                throw new InvalidOperationException();
            }

            return (int)this.Rank > (int)other.Rank;
        }

        public bool IsLessThanOrEqualTo(RankScore other)
        {
            if (other.Rank == RankType.Undecided)
            {
                throw new ArgumentOutOfRangeException();
            }

            if (this.Rank == RankType.Undecided)
            {
                throw new InvalidOperationException();
            }

            return (int)this.Rank >= (int)other.Rank;
        }

        /// <summary>
        /// An Unknown mode throws. OfficialSanma returns 3rd and every other mode returns 4th.
        /// </summary>
        public static RankType WorstScore(TargetMode targetMode)
        {
            if (targetMode == TargetMode.Unknown)
            {
                throw new ArgumentOutOfRangeException();
            }

            return (targetMode == TargetMode.OfficialSanma ? RankType._3rd : RankType._4th);
        }

        protected override string toString()
        {
            return string.Format("順位 : {0}", this.Rank);
        }

        protected override IScore deepClone()
        {
            return new RankScore(this.Rank);
        }

        protected override bool equals(RankScore other)
        {
            if (other == null)
            {
                return false;
            }

            if (this.GetType() != other.GetType())
            {
                return false;
            }

            // Only the rank is compared.
            return this.Rank == other.Rank;
        }
    }
}
