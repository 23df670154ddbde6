/*
 * Maps a ChallengeType and its numeric parameter array to the matching challenge contents object.
 * Only vars[0] is read; it is truncated to int and, where the constructor needs one, cast on to an
 * enum. Types that take no parameter ignore the array, and Unknown or unlisted types throw
 * NotImplementedException.
 */
namespace MJM.CardItem.ChallengeContents
{
    using System;
    using UnityEngine;
    using RankScore = MJM.CardItem.ChallengeScore.RankScore;

    internal static class ContentsFactory
    {
        public static IChallengeContents Create(
            ChallengeType type, double[] vars)
        {
            // At least three values are required even though only the first is read. A null or
            // shorter array throws ArgumentException before the type is examined.
            if (vars == null || vars.Length < 3)
            {
                throw new ArgumentException();
            }

            switch (type)
            {
                case ChallengeType.AgariCount:
                    // The (int) cast truncates toward zero, so 2.9 becomes 2; the same holds for
                    // every parameterised case below.
                    return new AgariChallenge((int)vars[0]);

                case ChallengeType.AgariChain:
                    return new AgariChainChallenge((int)vars[0]);

                case ChallengeType.AgariHan:
                    return new HanChallenge((int)vars[0]);

                case ChallengeType.AgariMangan:
                    return new ManganChallenge((NORLATEC.ManganNum)(int)vars[0]);

                case ChallengeType.HaipaiDoraCount:
                    return new HaipaiDoraChallenge((int)vars[0]);

                case ChallengeType.Rank1stCount:
                    return new Rank1stCountChallenge((int)vars[0]);

                case ChallengeType.Rank1stChain:
                    return new Rank1stChainChallenge((int)vars[0]);

                case ChallengeType.NoFurikomi:
                    return new NoFurikomiChallenge();

                case ChallengeType.NoRankLast:
                    return new NoRankLastChallenge((RankScore.RankType)(int)vars[0]);

                case ChallengeType.NoRankUnder3rd:
                    return new NoRankUnder3rdChallenge();

                case ChallengeType.Average:
                    // The average target is passed on unscaled, so the value must already be
                    // multiplied by 100; for example 250.0 means 2.50.
                    return new AverageChallenge((int)vars[0]);

                case ChallengeType.Chicha:
                    return new ChichaChallenge();

                case ChallengeType.Rank1stWithTobi:
                    return new Rank1stWithTobiChallenge();

                case ChallengeType.Unknown:
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
