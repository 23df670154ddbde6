/*
 * Defines the goal logic of a challenge card. It judges success, failure and reach against a
 * CardItemChallenge and returns an updated IScore from a score and a ChallengeScoreCounter.
 */
using MJM.CardItem.ChallengeScore;
using System;
using MJM.CardItem;
using MJM.Item;

namespace MJM.CardItem.ChallengeContents
{
    /// <summary>
    /// 達成チャレンジカードのクラス
    /// </summary>
    public interface IChallengeContents : ICloneable, IEquatable<IChallengeContents>
    {
        /// <summary>
        /// 成功かどうか。
        /// (チャレンジカード専用インターフェイス）
        /// </summary>
        bool IsSuccess(CardItemChallenge challengeCard);

        /// <summary>
        /// 失敗かどうか。
        /// (チャレンジカード専用インターフェイス）
        /// </summary>
        bool IsFailure(CardItemChallenge challengeCard);

        bool IsReach(CardItemChallenge challengeCard);

        /// <summary>
        /// チャレンジカードのスコアの更新
        /// </summary>
        MJM.CardItem.ChallengeScore.IScore UpdateScore(MJM.CardItem.ChallengeScore.IScore score, MJM.CardItem.ChallengeScore.ChallengeScoreCounter scoreCounter);
    }

    /// <summary>
    /// This ICloneable is declared in this namespace, so it takes precedence over System.ICloneable
    /// and ChallengeScore.ICloneable in the base list above.
    /// </summary>
    public interface ICloneable
    {
        /// <summary>
        /// Returns a typed IChallengeContents copy rather than an object.
        /// </summary>
        IChallengeContents DeepClone();
    }
}
