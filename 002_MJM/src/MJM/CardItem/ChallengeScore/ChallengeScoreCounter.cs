/*
 * Holds one player's statistics used to judge challenge cards, filled in two phases. OnHaipaiEnd
 * records dealing-time facts, and OnPlayKyokuEnd copies running totals from an SpAPI.PDplayer
 * together with chain counts the caller supplies. All properties have private setters, so only
 * these methods and the private copy constructor change them. The copy constructor and MakeDiff
 * together allow a snapshot to be taken and compared with a later state as readable text.
 */
using System.Text;
using BribeVex;

namespace MJM.CardItem.ChallengeScore
{
	public class ChallengeScoreCounter
    {
        public ChallengeScoreCounter()
        { }
        /// <summary>
        /// Copies every property from other; a null other leaves all properties at their defaults.
        /// </summary>
        private ChallengeScoreCounter(ChallengeScoreCounter other): this()
        {
            if (other == null) return;
            this.AgariCount = other.AgariCount;
            this.ChainOfAgariMax = other.ChainOfAgariMax;
            this.ChainOfAgari = other.ChainOfAgari;
            this.MaxHan = other.MaxHan;
            this.MaxManganNum = other.MaxManganNum;

            this.HaipaiDoraMax = other.HaipaiDoraMax;
            this.FurikomiCount = other.FurikomiCount;
            this.IsChicha = other.IsChicha;
            this.IsKill = other.IsKill;
        }

        /// <summary>
        /// アガり回数
        /// </summary>
        public int AgariCount { get; private set; }
        /// <summary>
        /// 最大連続アガり回数
        /// </summary>
        public int ChainOfAgariMax { get; private set; }
        /// <summary>
        /// 現在の連続アガり回数
        /// </summary>
        public int ChainOfAgari { get; private set; }
        /// <summary>
        /// アガった最大翻数
        /// </summary>
        public int MaxHan { get; private set; }
        /// <summary>
        /// アガった最大満貫タイプ
        /// </summary>
        public NORLATEC.ManganNum MaxManganNum { get; private set; }


        /// <summary>
        /// 配牌時の最大ドラ枚数
        /// </summary>
        public int HaipaiDoraMax { get; private set; }
        /// <summary>
        /// 振込み回数
        /// </summary>
        public int FurikomiCount { get; private set; }
        /// <summary>
        /// 起家になったか？
        /// </summary>
        public bool IsChicha { get; private set; }
        /// <summary>
        /// 飛ばしたか？
        /// </summary>
        public bool IsKill { get; private set; }
        
        
        
        /// <summary>
        /// 配牌終了直後に呼ぶこと
        /// </summary>
        public void OnHaipaiEnd(int haipaiDoraMax, bool isChicha)
        {
            // Both values are replaced on each call, so only the latest deal is kept.
            this.HaipaiDoraMax = haipaiDoraMax;
            this.IsChicha = isChicha;
        }
		/// <summary>
		/// 一局終了直後に呼ぶこと
		/// </summary>
		public void OnPlayKyokuEnd(SpAPI.PDplayer pd, int chainOfAgariMax, int chainOfAgari)
        {
            // The pd values are assigned, not added, so pd has to carry totals for the whole game.
            this.AgariCount = pd.nb_agari;
            this.ChainOfAgariMax = chainOfAgariMax;
            this.ChainOfAgari = chainOfAgari;
            this.MaxHan = pd.max_han;
            // The raw integer is cast straight to the enum without any range check.
            this.MaxManganNum = (NORLATEC.ManganNum)pd.max_mangan_num;
            this.FurikomiCount = pd.nb_furikomi;

            // Reset to false at the end of every hand.
            this.IsKill = false;
        }


        /// <summary>
        /// Writes one line per property as "name : before → after" ending in CRLF, for example
        /// "アガり回数 : 2 → 3"; both arguments have to be non-null.
        /// </summary>
        private static string MakeDiff(ChallengeScoreCounter before, ChallengeScoreCounter after)
        {
            StringBuilder sb = new StringBuilder();
            System.Action<string, object, object> func = (name, a, b) =>
            {
                sb.Append($"{name} : {a} → {b}\r\n");
            };

            func("アガり回数", before.AgariCount, after.AgariCount);
            func("最大連続アガリ回数", before.ChainOfAgariMax, after.ChainOfAgariMax);
            func("現在の連続アガり回数", before.ChainOfAgari, after.ChainOfAgari);
            func("アガった最大翻数", before.MaxHan, after.MaxHan);
            func("アガった最大満貫タイプ", before.MaxManganNum, after.MaxManganNum);

            func("配牌時の最大ドラ枚数", before.HaipaiDoraMax, after.HaipaiDoraMax);
            func("振込み回数", before.FurikomiCount, after.FurikomiCount);
            func("起家になったか？", before.IsChicha, after.IsChicha);
            func("飛ばしたか？", before.IsKill, after.IsKill);

            return sb.ToString();
        }


    }
}
