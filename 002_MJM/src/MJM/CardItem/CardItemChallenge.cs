/*
 * Models a challenge card as an immutable item and provides a mutable builder for it. The main
 * constructor copies everything it keeps: score history, current score and contents through
 * DeepClone, and rewards into a fresh array. Callers never change an instance; a new score goes
 * through UpdateScore, which returns a new card. The builder reads every field from an existing
 * card and rebuilds a card through the same constructor, so the same copying rules apply to
 * rebuilt cards. Equality compares the base header and then each challenge field, treating null
 * scores and contents as equal only to null.
 */
using System;
using System.Collections;
using System.Linq;
using MJM.CardItem.ChallengeScore;
using MJM.CardItem.ChallengeContents;
using MJM.Item;

namespace MJM.CardItem
{
    /// <summary>
    /// 挑戦カードを表現するクラス
    /// </summary>
    public class CardItemChallenge : CardItemHeader, IEquatable<CardItemChallenge>, ITreasureData
    {
        public readonly ChallengeType ChallengeType;
        public readonly int BaseGameNum;
        public readonly int UsedGameNum;
        public readonly string ThemeString;
        public readonly string ThumbnailText;
        /// <summary>
        /// After the main constructor this array is never null. A null argument becomes an empty
        /// array, and each element is a deep clone of the caller's score.
        /// </summary>
        public readonly IScore[] ScoreHistory;
        /// <summary>
        /// Null when the constructor got a null score. UpdateScore replaces it without cloning.
        /// </summary>
        public readonly IScore CurrentGameScore;
        public readonly IChallengeContents Contents;
        /// <summary>
        /// After the main constructor this array is never null, and it is a separate copy of the
        /// caller's array.
        /// </summary>
        public readonly TreasureBoxKind[] Rewards;

        public CardItemChallenge(int cardID, ulong uid, CardType type, string name, string shortName, ItemRarity rarity, TargetMode mode, int tradeinPrice, string updateTime, CardDifficulty difficulty, bool isGoldItem,
            ChallengeType challengeType, int baseGameNum, int usedGameNum, string themeString, string thumbnailText, IScore[] scoreHistory, IScore currentScore, IChallengeContents contents, TreasureBoxKind[] rewards) :
            base(cardID, uid, type, name, shortName, rarity, mode, tradeinPrice, updateTime, difficulty, isGoldItem)
        {
            ChallengeType = challengeType;
            BaseGameNum = baseGameNum;
            UsedGameNum = usedGameNum;
            ThemeString = themeString;
            ThumbnailText = thumbnailText;

            // A null history is accepted and stored as an empty array. A null element inside a
            // non-null history is rejected.
            if (scoreHistory!=null)
            {
                ScoreHistory = new IScore[scoreHistory.Length];
                for (int i=0; i<ScoreHistory.Length; i++)
                {
                    if (scoreHistory[i]!=null)
                    {
                        ScoreHistory[i] = scoreHistory[i].DeepClone();
                    }
                    else
                    {
                        // The message names the failing slot, for example "scoreHistory[2]", so
                        // one bad entry aborts construction of the whole card.
                        throw new ArgumentNullException(string.Format("scoreHistory[{0}]", i));
                    }
                }
            }
            else
            {
                ScoreHistory = new IScore[] { };
            }
            
            // Unlike the arrays, a null current score or null contents stays null, so Equals and
            // the display code must handle that case.
            if (currentScore != null)
            {
                CurrentGameScore = currentScore.DeepClone();
            }

            if (contents != null)
            {
                Contents = contents.DeepClone();
            }

            // The array is copied so that later changes to the caller's array do not reach this
            // card.
            if (rewards != null)
            {
                Rewards = new TreasureBoxKind[rewards.Length];
                Array.Copy(rewards, Rewards, rewards.Length);
            }
            else
            {
                Rewards = new TreasureBoxKind[] { };
            }
        }

        /// <summary>
        /// Runs the full copy through the protected constructor first, then overwrites
        /// CurrentGameScore with newScore exactly as passed. The cloned score from src is
        /// discarded.
        /// </summary>
        private CardItemChallenge(CardItemChallenge src, IScore newScore) : this(src)
        {
            CurrentGameScore = newScore;
        }

        // deepに実装する物でdeepCloneを定義していないに物で使用禁止
        protected CardItemChallenge(CardItemChallenge src) :
            this(src.CardID, src.UCardUID, src.Type, src.Name, src.ShortName, src.Rarity, src.Mode, src.TradeinPrice, src.UpdateTime, src.Difficulty, src.IsGoldItem,
                src.ChallengeType, src.BaseGameNum, src.UsedGameNum, src.ThemeString, src.ThumbnailText, src.ScoreHistory, src.CurrentGameScore, src.Contents, src.Rewards)
        {
        }

        /// <summary>
        /// Reads ChallengeType from the nested "Derrived" table, the same key that toJSONObject
        /// writes. No other challenge field is set from JSON here.
        /// </summary>
        public CardItemChallenge(Hashtable json) : base(json)
        {
            Hashtable derrivedJson = JSONUtil.GetTableFromJSON(json, "Derrived");
            ChallengeType = (ChallengeType)JSONUtil.GetNumberFromJSON(derrivedJson, "ChallengeType");
        }

        /// <summary>
        /// スコアの更新
        /// </summary>
        /// <param name="card"></param>
        /// <param name="score"></param>
        /// <returns></returns>
        public static CardItemChallenge UpdateScore(CardItemChallenge card, IScore score)
        {
            // Leaves card unchanged and returns a new card that differs only in CurrentGameScore.
            // The history, contents and rewards are deep-copied again through the copy
            // constructor.
            return new CardItemChallenge(card, score);
        }

        /// <summary>
        /// Serializes only ChallengeType, as an int, so a JSON round trip restores only the header
        /// and the challenge type.
        /// </summary>
        protected override Hashtable toJSONObject()
        {
            Hashtable json = new Hashtable();
            json.Add("ChallengeType", (int)ChallengeType);
            return json;
        }

        /// <summary>
        /// Uses the copy constructor, so every score and the contents are cloned through their own
        /// DeepClone.
        /// </summary>
        protected override CardItemHeader deepClone()
        {
            return new CardItemChallenge(this);
        }

        #region override IEquatable
        /// <summary>
        /// Compares the current score and the contents first, treating two nulls as equal and a
        /// single null as unequal. Only after that does it check the base header. The arrays match
        /// when they are the same reference or equal element by element, in order.
        /// </summary>
        public bool Equals(CardItemChallenge other)
        {
            bool isSameHas = false;
            if (CurrentGameScore == null && other.CurrentGameScore == null)
            {
                isSameHas = true;
            }
            else if (CurrentGameScore == null || other.CurrentGameScore == null)
            {
                isSameHas = false;
            }
            else
            {
                isSameHas = CurrentGameScore.Equals(other.CurrentGameScore);
            }

            bool isSameHasContents = false;
            if (Contents == null && other.Contents == null)
            {
                isSameHasContents = true;
            }
            else if (Contents == null || other.Contents == null)
            {
                isSameHasContents = false;
            }
            else
            {
                isSameHasContents = Contents.Equals(other.Contents);
            }

            // A difference in any header field ends the comparison before the challenge fields are
            // checked.
            if (base.Equals(other) == false)
            {
                return false;
            }
            return
                ChallengeType == other.ChallengeType &&
                BaseGameNum == other.BaseGameNum &&
                UsedGameNum == other.UsedGameNum &&
                ThemeString == other.ThemeString &&
                ThumbnailText == other.ThumbnailText &&
                (ScoreHistory == other.ScoreHistory || (ScoreHistory != null && other.ScoreHistory != null && System.Linq.Enumerable.SequenceEqual(ScoreHistory, other.ScoreHistory))) &&
                isSameHas &&
                isSameHasContents &&
                (Rewards == other.Rewards || (Rewards != null && other.Rewards != null && System.Linq.Enumerable.SequenceEqual(Rewards, other.Rewards)));
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return false;
            }
            // Requires an exact runtime type match, so an instance of a subclass never equals a
            // plain CardItemChallenge.
            if (GetType() != other.GetType())
            {
                return false;
            }

            return Equals((CardItemChallenge)other);
        }
        #endregion
    }

    /// <summary>
    /// A mutable counterpart of CardItemChallenge. Set fields freely, then build a card through
    /// toCardItemHeader.
    /// </summary>
    public class CardItemChallengeBuilder : CardItemHeaderBuilder
    {
        public ChallengeType ChallengeType;
        public int BaseGameNum;
        public int UsedGameNum;
        public string ThemeString;
        public string ThumbnailText;
        public IScore[] ScoreHistory;
        public IScore CurrentGameScore;
        public IChallengeContents Contents;
        public TreasureBoxKind[] Rewards;

        /// <summary>
        /// Copies references only: the arrays and score objects are shared with src until a card is
        /// built, and building copies them again.
        /// </summary>
        public CardItemChallengeBuilder(CardItemChallenge src)
        {
            CardID = src.CardID;
            UCardUID = src.UCardUID;
            Type = src.Type;
            Name = src.Name;
            ShortName = src.ShortName;
            Rarity = src.Rarity;
            Mode = src.Mode;
            TradeinPrice = src.TradeinPrice;
            UpdateTime = src.UpdateTime;
            Difficulty = src.Difficulty;
            IsGoldItem = src.IsGoldItem;

            ChallengeType = src.ChallengeType;
            BaseGameNum = src.BaseGameNum;
            UsedGameNum = src.UsedGameNum;
            ThemeString = src.ThemeString;
            ThumbnailText = src.ThumbnailText;
            ScoreHistory = src.ScoreHistory;
            CurrentGameScore = src.CurrentGameScore;
            Contents = src.Contents;
            Rewards = src.Rewards;
        }

        public CardItemChallengeBuilder()
        {
        }

        /// <summary>
        /// Sends every field through the main constructor, so a builder left with null arrays
        /// produces empty arrays, and a null history element throws.
        /// </summary>
        protected override CardItemHeader toCardItemHeader()
        {
            return new CardItemChallenge(this.CardID, this.UCardUID, this.Type, this.Name, this.ShortName, this.Rarity, this.Mode, this.TradeinPrice,
                this.UpdateTime, this.Difficulty, this.IsGoldItem, this.ChallengeType, this.BaseGameNum, this.UsedGameNum, this.ThemeString, this.ThumbnailText,
                this.ScoreHistory, this.CurrentGameScore, this.Contents, this.Rewards);
        }
    }
}
