/*
 * Tracks progress on the equipped bingo card during a match. UpdateCardScore reads the winning
 * tiles from a BingoScoreCounter, turns each into a bingo value and marks matching cells that are
 * not yet filled as Kyoku. KyokuEnd turns those marks into Game, and ResultEnd rebuilds the card
 * with every NowBingoFlag entry false. Each step reads the card from CardItemManager, writes it
 * back with SetCardItem, and does nothing when the equipped card is not a CardItemBingo.
 */
using System.Linq;

namespace MJM.CardItem
{
    /// <summary>
    /// ビンゴカードアイテムマネージャー
    /// </summary>
    internal static class BingoCardItemManager
    {
        #region プロパティ
        /// <summary>
        /// 装備中のビンゴタイプ
        /// </summary>
        public static BingoType EquipBingoType
        {
            get
            {
                CardItemBingo cardItem = getCardItem();
                if (cardItem == null)
                {
                    // Unknown both when no card is equipped and when the equipped card is not a
                    // bingo card.
                    return BingoType.Unknown;
                }

                return cardItem.BingoType;
            }
        }
        #endregion
        #region 主要処理

        public static void UpdateCardScore(BingoScore.BingoScoreCounter scoreCounter)
        {
            // Runs only in IsPlayingTargetMode, with a counter and an equipped bingo card.
            if (CardItemManager.IsPlayingTargetMode == false)
                return;

            if (scoreCounter == null)
                return;

            if (getCardItem() == null)
                return;

            switch (EquipBingoType)
            {
                case BingoType.AgariHai:
                    BingoScore.IAgariHaiScore agariHaiScore = scoreCounter.AgariHaiScore;
                    for (int i = 0; i < agariHaiScore.Count; i++)
                    {
                        // Each tile is applied in turn; a value seen twice marks the same cells
                        // again with no further effect.
                        int newValue = BingoUtil.PaiDataToBingoPaiValue(agariHaiScore[i]);
                        fill(newValue);
                    }
                    break;

                case BingoType.Yaku:
                    // A Yaku card throws here, so callers with one equipped get this exception.
                    throw new System.NotImplementedException("役ビンゴはまだ");

                default:
                    break;
            }
        }

        public static void UpdateCardScoreResume(BingoScore.BingoScoreCounter scoreCounter)
        {
            // The resume path does exactly what UpdateCardScore does.
            UpdateCardScore(scoreCounter);
        }

        /// <summary>
        /// 埋める
        /// </summary>
        private static void fill(int value)
        {
            CardItemBingo cardItem = getCardItem();
            if (cardItem == null)
                return;

            // Scans the 3 by 3 grid row by row and picks every cell holding value that IsFillAll
            // reports as not filled; for example value 5 on two such cells marks both.
            var targetIndexList = Enumerable.Range(0, 3)
                .SelectMany((y) => Enumerable.Range(0, 3), (y, x) => new { y, x })
                .Where(a => cardItem.IsFillAll(a.y, a.x) == false && cardItem.GetData(a.y, a.x) == value)
                .Select(a => Prj.TupleUtil.Make(a.y, a.x));

            foreach (var index in targetIndexList)
            {
                cardItem.SetIsFillNow(index.Item1, index.Item2, FillNowStatus.Kyoku);
            }

            CardItemManager.SetCardItem(cardItem);
        }

        /// <summary>
        /// 局終了
        /// </summary>
        public static void KyokuEnd()
        {
            CardItemBingo cardItem = getCardItem();
            if (cardItem == null)
                return;

            // 局ハイライトを対戦ハイライトに変更する
            for (int i = 0; i < cardItem.IsFillNow.Length; i++)
            {
                // Only cells marked during this round change; every other status is left as it is.
                if (cardItem.IsFillNow[i] == FillNowStatus.Kyoku)
                {
                    cardItem.IsFillNow[i] = FillNowStatus.Game;
                }
            }

            CardItemManager.SetCardItem(cardItem);
        }

        /// <summary>
        /// 対戦終了
        /// </summary>
        public static void ResultEnd()
        {
            CardItemBingo cardItem = getCardItem();
            if (cardItem == null)
                return;

            // ビンゴ状態をリセットする
            // 対戦ハイライトは消さない
            bool[] nowBingoFlag = new bool[cardItem.NowBingoFlag.Length];
            // A new bool array is already all false; the loop makes the reset explicit, with the
            // length taken from the current card.
            for (int i = 0; i < nowBingoFlag.Length; i++)
            {
                nowBingoFlag[i] = false;
            }

            // コンストラクタ使用
            CardItemBingo newCardItem = new CardItemBingo(cardItem.CardID, cardItem.UCardUID, cardItem.Type, cardItem.Name, cardItem.ShortName, cardItem.Rarity, cardItem.Mode, cardItem.TradeinPrice, cardItem.UpdateTime, cardItem.Difficulty, cardItem.IsGoldItem, cardItem.BingoType, cardItem.Data, cardItem.IsFill, cardItem.TreasureBoxes, nowBingoFlag, cardItem.BaseGameNum, cardItem.UsedGameNum);
            CardItemManager.SetCardItem(newCardItem);
        }
        #endregion
        #region その他
        private static CardItemBingo getCardItem()
        {
            CardItemHeader cardItemHeader = CardItemManager.GetCardItem();
            if (cardItemHeader == null)
            {
                return null;
            }

            // The as cast yields null for any card that is not a CardItemBingo.
            return cardItemHeader as CardItemBingo;
        }
        #endregion
    }
}
