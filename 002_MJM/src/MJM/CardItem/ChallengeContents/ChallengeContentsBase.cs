/*
 * Base for challenge rule objects. Each derived class decides success, failure and reach for a
 * challenge card, folds a score counter into a score, clones itself and compares by value.
 * ToString, DeepClone and both Equals overloads are public wrappers that forward to protected
 * abstract methods, so derived classes implement toString, deepClone and equals(Derived). The
 * casts in Equals succeed when Derived is the concrete type or one of its bases. GetScoreList
 * gathers the history scores and the current score of one score type from a card.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MJM.CardItem.ChallengeContents
{
    /// <summary>
    /// チャレンジ内容抽象クラス
    /// </summary>
    /// <typeparam name="Derived">派生クラス</typeparam>
    public abstract class ChallengeContentsBase<Derived> :
        IChallengeContents, ICloneable, IEquatable<IChallengeContents>
        where Derived : IChallengeContents
    {
        /// <summary>
        /// 文字列化
        /// </summary>
        /// <returns>文字列</returns>
        protected abstract string toString();

        /// <summary>
        /// プログラム用文字列取得
        /// </summary>
        /// <returns>プログラム用文字列取得</returns>
        public sealed override string ToString()
        {
            // ToString is sealed, so every derived class supplies its text through toString.
            return this.toString();
        }

        /// <summary>
        /// 成功しているか判定
        /// </summary>
        /// <param name="challengeCard">挑戦データ</param>
        /// <returns>判定結果</returns>
        public abstract bool IsSuccess(CardItemChallenge challengeCard);

        /// <summary>
        /// 失敗しているか判定
        /// </summary>
        /// <param name="challengeCard">挑戦データ</param>
        /// <returns>判定結果</returns>
        public abstract bool IsFailure(CardItemChallenge challengeCard);

        /// <summary>
        /// リーチ中か
        /// </summary>
        /// <remarks>リーチ中とは失敗の一歩前の状態であること</remarks>
        public abstract bool IsReach(CardItemChallenge challengeCard);

        /// <summary>
        /// スコア更新
        /// </summary>
        public abstract MJM.CardItem.ChallengeScore.IScore UpdateScore(MJM.CardItem.ChallengeScore.IScore score, MJM.CardItem.ChallengeScore.ChallengeScoreCounter scoreCounter);

        /// <summary>
        /// 深いコピー
        /// </summary>
        /// <returns>深いコピー</returns>
        /// <remarks>保持するデータが増えたら要変更</remarks>
        protected abstract IChallengeContents deepClone();

        /// <summary>
        /// 深いコピー
        /// </summary>
        /// <returns>深いコピー</returns>
        /// <remarks>保持するデータが増えたら要変更</remarks>
        public IChallengeContents DeepClone()
        {
            return this.deepClone();
        }

        /// <summary>
        /// 等しいか判定
        /// </summary>
        /// <param name="other">比較対象</param>
        /// <returns>等しければ<c>true</c></returns>
        public bool Equals(IChallengeContents other)
        {
            // Null, and any object of a different concrete type, is unequal before the derived
            // comparison runs.
            if (other == null)
            {
                return false;
            }

            if (this.GetType() != other.GetType())
            {
                return false;
            }

            // Matching runtime types are required, so a subclass object and its base object are
            // never equal, even with identical data.
            return this.equals((Derived)other);
        }

        /// <summary>
        /// 等しいか判定
        /// </summary>
        /// <param name="other">比較対象</param>
        /// <returns>等しければ<c>true</c></returns>
        public override bool Equals(object other)
        {
            if (other == null)
            {
                return false;
            }

            if (this.GetType() != other.GetType())
            {
                return false;
            }

            // The object overload applies the same null and runtime-type checks before the derived
            // comparison.
            return this.equals((Derived)other);
        }

        /// <summary>
        /// 派生クラスで等価を実装する
        /// </summary>
        /// <param name="other">比較対象</param>
        /// <returns>等しければ<c>true</c></returns>
        protected abstract bool equals(Derived other);

        /// <summary>
        /// コンストラクタ
        /// </summary>
        protected ChallengeContentsBase()
        {

        }

        /// <summary>
        /// スコア履歴を含んだスコアのリストず取得
        /// </summary>
        /// <returns>スコアのリスト</returns>
        protected static List<T> GetScoreList<T>(CardItemChallenge card) where T : class, ChallengeScore.IScore
        {
            // リストを用意
            var scores = new List<T>();

            // 履歴 + 現行 の成功条件達成回数
            foreach (var historyScore in card.ScoreHistory)
            {
                // History entries of other score types are skipped. For example, a history of
                // three with two of type T, plus a current T, gives three items.
                var castScore = historyScore as T;
                if (castScore != null)
                {
                    scores.Add(castScore);
                }
            }

            // The current-game score is appended after the history, so the list runs in history
            // order with the current score last.
            var now = card.CurrentGameScore as T;
            if (now != null)
            {
                scores.Add(now);
            }

            return scores;
        }

    }
}
