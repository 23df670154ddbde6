/*
 * Static helpers for the challenge card currently held by CardItemManager. getCardItem casts that
 * card to CardItemChallenge and gives null when there is no card or the card is of another kind.
 * UpdateCardScore lets the card's Contents fold a ChallengeScoreCounter into its current-game
 * score, builds an updated card with CardItemChallenge.UpdateScore and writes it back with
 * CardItemManager.SetCardItem. It does this only while CardItemManager reports a target mode.
 */
using UnityEngine;
using CardItemHeaderClass = MJM.CardItem.CardItemHeader;

namespace MJM.CardItem
{
    /// <summary>
    /// 挑戦についてのカードアイテム管理ツール
    /// </summary>
    static class ChallengeCardItemManager
    {
        /// <summary>現在装着している挑戦の種類</summary>
        public static ChallengeType EquipChallengeType
        {
            get
            {
                var challengeCard = getCardItem();
                if (challengeCard == null)
                {
                    // With no challenge card equipped, Unknown is reported.
                    return ChallengeType.Unknown;
                }
                return challengeCard.ChallengeType;
            }
        }

        /// <summary>
        /// スコアカウンターを使用したスコア記録
        /// </summary>
        /// <param name="scoreCounter">挑戦用スコアカウンター</param>
        public static void UpdateCardScore(ChallengeScore.ChallengeScoreCounter scoreCounter)
        {
            //対象モードでなければ終了
            if (CardItemManager.IsPlayingTargetMode == false)
            {
                return;
            }
            if (scoreCounter == null)
            {
                return;
            }

            var challengeCard = getCardItem();
            if (challengeCard == null)
            {
                return;
            }

            // Contents works out the new current-game score from the old score and the counter.
            var newCurrentGameScore = challengeCard.Contents.UpdateScore(
                challengeCard.CurrentGameScore, scoreCounter
            );

            // The card object returned by CardItemChallenge.UpdateScore is what gets stored back,
            // not challengeCard itself.
            var newCard = CardItemChallenge.UpdateScore(challengeCard, newCurrentGameScore);

            CardItemManager.SetCardItem(newCard);
        }

        /// <summary>
        /// スコアカウンターを使用したスコア記録。再開時の処理
        /// </summary>
        /// <param name="scoreCounter">挑戦用スコアカウンター</param>
        /// <remarks>挙動はUpdateCardScoreと同一</remarks>
        public static void UpdateCardScoreResume(ChallengeScore.ChallengeScoreCounter scoreCounter)
        {
            // The resume path runs exactly the same guards and update as UpdateCardScore.
            UpdateCardScore(scoreCounter);
        }

        /// <summary>
        /// チャレンジのカード情報を取得
        /// </summary>
        /// <returns>チャレンジのカード情報</returns>
        private static CardItemChallenge getCardItem()
        {
            var ret = CardItemManager.GetCardItem();
            if (ret == null)
            {
                return null;
            }

            // The as cast returns null for any non-challenge card, which the callers treat the
            // same as no card.
            var challengeCard = ret as CardItemChallenge;
            return challengeCard;
        }
    }
}
