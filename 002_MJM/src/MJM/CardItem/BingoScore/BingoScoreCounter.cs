/*
 * Keeps the winning tiles of the last round for bingo scoring. OnPlayKyokuEnd replaces the stored
 * list with PaiData built from the given PaiNum values, and readers see it only through the
 * read-only IAgariHaiScore view. The private copy constructor and MakeDiff build a copy and a
 * before-and-after line of text.
 */
using System.Linq;
using System.Collections.Generic;

namespace MJM.CardItem.BingoScore
{
    public class BingoScoreCounter
    {
        #region フィールド

        private AgariHaiScoreData agariHaiScore = new AgariHaiScoreData();

        #endregion
        #region インナークラス

        /// <summary>
        /// Wraps the list so outside code gets only the indexer and Count.
        /// </summary>
        private class AgariHaiScoreData : IAgariHaiScore
        {
            #region フィールド
            private List<PaiData> agariHaiList = new List<PaiData>();
            #endregion
            #region コンストラクタ
            public AgariHaiScoreData() { }

            /// <summary>
            /// Copies the list, so a later Overwrite on either object leaves the other unchanged.
            /// </summary>
            public AgariHaiScoreData(AgariHaiScoreData src)
            {
                agariHaiList.AddRange(src.agariHaiList);
            }
            #endregion
            #region プロパティ群
            /// <summary>
            /// インデックスアクセサ
            /// </summary>
            public PaiData this[int index]
            {
                get
                {
                    return agariHaiList[index];
                }
            }

            /// <summary>
            /// アガり牌の数
            /// </summary>
            public int Count
            {
                get
                {
                    return agariHaiList.Count;
                }
            }
            #endregion
            #region 主要処理
            /// <summary>
            /// 過去データを上書きする
            /// </summary>
            /// <param name="newList"></param>
            public void Overwrite(List<PaiData> newList)
            {
                // Clearing first means each round replaces the list instead of adding to it; an
                // empty input leaves it empty.
                agariHaiList.Clear();
                agariHaiList.AddRange(newList);
            }
            #endregion
            #region その他
            public override string ToString()
            {
                // Produces the tiles separated by spaces inside brackets, for example [a b].
                return string.Format("[{0}]"
                    , PrjStringUtil.ConcatWithDelimiter(agariHaiList.Select(pd => pd.ToString()), " ")
                    );
            }

            #endregion
        }
        #endregion
        #region コンストラクタ
        public BingoScoreCounter() { }

        private BingoScoreCounter(BingoScoreCounter src)
        {
            agariHaiScore = new AgariHaiScoreData(src.agariHaiScore);
        }
        #endregion
        #region プロパティ群
        /// <summary>
        /// アガり牌データ
        /// </summary>
        public IAgariHaiScore AgariHaiScore
        {
            get
            {
                return agariHaiScore;
            }
        }

        #endregion
        #region 主要処理
        public void OnPlayKyokuEnd(List<PaiNum> agariPaiList)
        {
            // Each PaiNum becomes a PaiData; the argument must not be null.
            agariHaiScore.Overwrite(agariPaiList.Select(pn => new PaiData(pn)).ToList());
        }
        #endregion
        #region その他
        private static string MakeDiff(BingoScoreCounter before, BingoScoreCounter after)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            System.Action<string, object, object> append = (name, a, b) =>
            {
                sb.Append(string.Format("{0} : {1} → {2}\r\n", name, a, b));
            };

            // 変化のあった要素を列挙して文字列にする
            append("アガリ牌リスト", before.agariHaiScore, after.agariHaiScore);

            return sb.ToString();
        }
        #endregion
    }
}
