/*
 * Decides which pop message, if any, a challenge card should show when its data moves from a
 * current state to a renewed one. GetMessage first requires both cards to be challenge cards, then
 * dispatches on the current card's challenge type to a per-type check that also depends on the
 * presentation scene. Each check returns MessagePlusOne, MessageBatsu or an empty string. The only
 * state is isBatsuFlag, which lets the Chicha batsu fire at most once per instance.
 * CardItemIconChallenge.SetRenewParam passes a non-empty result on to
 * PopMessageManager.RequestMessage.
 */
using System;
using UnityEngine;
using CardItemHeaderClass = MJM.CardItem.CardItemHeader;


namespace MJM.CardItem.CardItemIcon
{
    /// <summary>
    /// ポップメッセージの生成/判定
    /// </summary>
    public class PopMessage
    {
        /// <summary>プラス1</summary>
        public const string MessagePlusOne = "+1";

        /// <summary>バツ</summary>
        public const string MessageBatsu = "batsu";

        /// <summary>追い打ちバツ処理用のバツフラグ、配牌で押したら終半で押せない</summary>
        private bool isBatsuFlag = false;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PopMessage()
        {
        }

        /// <summary>
        /// ポップメッセージの生成
        /// </summary>
        /// <param name="scene">演出</param>
        /// <param name="nowParam">現在の挑戦データ</param>
        /// <param name="renewParam">予定の挑戦データ</param>
        /// <returns>一時呼び出し予約をするメッセージ</returns>
        public string GetMessage(
            PopScene scene,
            CardItemHeaderClass nowParam,
            CardItemHeaderClass renewParam
        )
        {
            // A missing card on either side yields an empty string, so nothing gets queued.
            if (nowParam == null || renewParam == null)
            {
                return string.Empty;
            }

            // Type is checked before the cast so that a non-challenge card returns empty instead
            // of being handled as a challenge.
            if (nowParam.Type != CardType.Challenge || renewParam.Type != CardType.Challenge)
            {
                return string.Empty;
            }

            // The as casts give null when Type says Challenge but the object is not a
            // CardItemChallenge; the next check turns that case into an empty result.
            var now = nowParam as CardItemChallenge;
            var renew = renewParam as CardItemChallenge;

            if (now == null || renew == null)
            {
                return string.Empty;
            }

            var message = string.Empty;
            // The dispatch uses the current card's challenge type only; the renewed card's
            // challenge type is not compared.
            switch (now.ChallengeType)
            {
                case ChallengeType.AgariCount:
                case ChallengeType.AgariChain:
                {
                    message = this.isPopPluseOneAgari(scene, now, renew);
                    break;
                }
                case ChallengeType.Rank1stCount:
                case ChallengeType.Rank1stChain:
                {
                    message = this.isPopPluseOneRank1st(scene, now, renew);
                    break;
                }
                case ChallengeType.Chicha:
                {
                    message = this.isPopBatsuChicha(scene, now, renew);
                    break;
                }
                // These listed types, and any value not listed above, produce no message.
                case ChallengeType.AgariHan:
                case ChallengeType.HaipaiDoraCount:
                case ChallengeType.NoFurikomi:
                case ChallengeType.NoRankLast:
                case ChallengeType.NoRankUnder3rd:
                case ChallengeType.Average:
                case ChallengeType.Rank1stWithTobi:
                case ChallengeType.AgariMangan:
                default:
                {
                    break;
                }
            }

            return message;
        }

        /// <summary>
        /// カウントプラス1を表示するかどうか
        /// </summary>
        /// <param name="scene">演出</param>
        /// <param name="nowParam">現在の挑戦データ</param>
        /// <param name="renewParam">予定の挑戦データ</param>
        /// <returns>判定結果メッセージ</returns>
        private string isPopPluseOneAgari(PopScene scene, CardItemChallenge nowParam, CardItemChallenge renewParam)
        {
            string message = string.Empty;
            // Agari-based counts pop "+1" only in the Score scene, and only when
            // getScoreCountSuccessMessage sees the current-game score rise.
            switch (scene)
            {
                case PopScene.Score:
                {
                    message = this.getScoreCountSuccessMessage(nowParam, renewParam, MessagePlusOne);
                    break;
                }
                case PopScene.Result:
                case PopScene.Haipai:
                case PopScene.None:
                default:
                {
                    //余計にメッセージをだしすぎないようパス
                    break;
                }
            }

            return message;
        }

        /// <summary>
        /// カウントプラス1を表示するかどうか
        /// </summary>
        /// <param name="scene">演出</param>
        /// <param name="nowParam">現在の挑戦データ</param>
        /// <param name="renewParam">予定の挑戦データ</param>
        /// <returns>判定結果メッセージ</returns>
        private string isPopPluseOneRank1st(PopScene scene, CardItemChallenge nowParam, CardItemChallenge renewParam)
        {
            string message = string.Empty;
            switch (scene)
            {
                // Rank1st types pop only in the Result scene, and only while the renewed challenge
                // is neither succeeded nor failed.
                case PopScene.Result:
                    if (renewParam.Contents.IsSuccess(renewParam) || renewParam.Contents.IsFailure(renewParam))
                    {
                        break;
                    }

                    // Without a history array there is nothing to read, so no message is produced.
                    if (renewParam.ScoreHistory == null)
                    {
                        break;
                    }

                    // The last element of the renewed card's history is read. Only a score value
                    // of exactly 1 produces "+1"; a value of 0 or 2 produces nothing.
                    var histoData = renewParam.ScoreHistory[renewParam.ScoreHistory.Length - 1].GetScoreValue(
                        renewParam
                    );
                    if (histoData == 1)
                    {
                        message = MessagePlusOne;
                    }

                    break;

                case PopScene.Score:
                case PopScene.Haipai:
                case PopScene.None:
                default:
                {
                    //余計にメッセージをだしすぎないようパス
                    break;
                }
            }
            return message;
        }

        /// <summary>
        /// バツを表示するかどうか
        /// </summary>
        /// <param name="scene">演出</param>
        /// <param name="nowParam">現在の挑戦データ</param>
        /// <param name="renewParam">予定の挑戦データ</param>
        /// <returns>判定結果メッセージ</returns>
        private string isPopBatsuChicha(
            PopScene scene,
            CardItemChallenge nowParam,
            CardItemChallenge renewParam
        )
        {
            string message = string.Empty;
            switch (scene)
            {
                // The Chicha batsu can appear only in the Haipai scene.
                case PopScene.Haipai:
                {
                    // Once a batsu has been produced, later Haipai calls return empty for the
                    // lifetime of this instance, because this class sets the flag but never clears
                    // it.
                    if (this.isBatsuFlag == true)
                    {
                        break;
                    }

                    // A challenge that is already decided gets no batsu.
                    if (renewParam.Contents.IsSuccess(renewParam) || renewParam.Contents.IsFailure(renewParam))
                    {
                        break;
                    }

                    // While BribeVex.SpAPI.IsRecoveryMode() returns true, no batsu is produced and
                    // the flag stays unset, so a later Haipai call can still show it.
                    if (BribeVex.SpAPI.IsRecoveryMode())
                    {
                        break;
                    }

                    // The message and the flag are set together, so only the first qualifying call
                    // returns the batsu.
                    message = MessageBatsu;
                    this.isBatsuFlag = true;
                    break;
                }
                case PopScene.Score:
                case PopScene.Result:
                case PopScene.None:
                default:
                {
                    break;
                }
            }

            return message;
        }

        /// <summary>
        /// 成功確定挑戦でのplus_oneメッセージ取得
        /// </summary>
        /// <param name="nowParam">現在の挑戦データ</param>
        /// <param name="renewParam">予定の挑戦データ</param>
        /// <returns>判定結果メッセージ</returns>
        private string getScoreCountSuccessMessage(
            CardItemChallenge nowParam,
            CardItemChallenge renewParam,
            string countPlusMessage
        )
        {
            // A decided challenge gets no "+1", even if its score changed.
            if (renewParam.Contents.IsSuccess(renewParam) || renewParam.Contents.IsFailure(renewParam))
            {
                return string.Empty;
            }

            // Each card's score value is computed against its own card. For example, now 2 and
            // renew 3 give diff 1 and the message is returned; an equal or lower value returns
            // empty.
            var diff = renewParam.CurrentGameScore.GetScoreValue(renewParam)
                     - nowParam.CurrentGameScore.GetScoreValue(nowParam);
            if (diff > 0)
            {
                return countPlusMessage;
            }

            return string.Empty;
        }
    }
}
