/*
 * Declares the score kinds for challenge cards and the IScore contract, where a score reports its
 * unit type, integer value and success for a card.
 */
using System;
using MJM.CardItem;

namespace MJM.CardItem.ChallengeScore
{
    /// <summary>
    /// チャレンジカードのスコアの種類を区別する列挙値
    /// </summary>
    public enum ScoreUnitType
    {
        SuccessAndFailure = 0,
        Rank = 1,
        Times = 2,
        Count = 3,
        Renchan = 4,
    }

    /// <summary>
    /// This local ICloneable is used instead of System.ICloneable, and it gives IScore a typed
    /// DeepClone.
    /// </summary>
    public interface ICloneable
    {
        IScore DeepClone();
    }

    /// <summary>
    /// チャレンジカードのスコアのインターフェイス
    /// </summary>
    public interface IScore : ICloneable, IEquatable<IScore>
    {
        ScoreUnitType UnitType(CardItemChallenge card);

        int GetScoreValue(CardItemChallenge card);

        bool IsSuccess(CardItemChallenge card);
    }

    /// <summary>
    /// Maps one score to a replacement score.
    /// </summary>
    public delegate IScore ScoreUpdater(IScore score);
}
