/*
 * Serializable record of one finished hand for the yaku display: round values, each player's seat,
 * and one YakuAgariResult per winner, each carrying its hand, melds, score, yaku list, dora and
 * chip counts. The nested classes are plain data, and readers such as YakuVoiceMakeList take a
 * result's yaku list.
 */
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// 役表示パラメータ: the wins of the last hand as the yaku display, the commentary and the
	/// result read them. 呼出側からのシリアライズ用
	/// </summary>
	[System.Serializable]
	public class YakuDisplayParam : MJM.PrjUtil.XmlsSerializeString<YakuDisplayParam>
	{
		public NORLATEC.MahjongDefine.Kaze BaKaze;	// 場風
		public int Kyoku;							// 局
		public int Honba;							// 本場
		public int KyoutakuPoint;					// 供託点
		public bool NoCheckFlag;					// Seat[4]とのチェックを行わない場合true

		// プレイヤーIDごとの座席ID
		public int[] Seat = new int[4];

		// アガリ結果（ダブロン時は複数）
		public List<YakuAgariResult> AgariResult = new List<YakuAgariResult>();

		/// <summary>
		/// プレイヤーIDの座席を返す
		/// </summary>
		public int GetSeat(int playerID)
		{
			// Indexes Seat directly, so playerID must lie inside the array (0 to 3 with the
			// default size) or an IndexOutOfRangeException is thrown.
			return Seat[playerID];
		}

		public class YakuAgariResult
		{
			public int PlayerID;
			public int Seat;
			public bool IsTsumo;
			public bool isReach;
			public bool isNagashiMangan;
			public NORLATEC.MahjongDefine.Kaze myKaze;

			public List<MJM.PaiData> Tehai = new List<MJM.PaiData>();
			public MJM.PaiData RonAgariPai;
			public List<MJM.TehaiNaki> naki = new List<MJM.TehaiNaki>();

			public int fu;
			public int han;
			public int yakuman;
			public int point;
			public NORLATEC.ManganNum manganNum;
			public List<AgariYaku> yaku = new List<AgariYaku>();
			/// <summary>
			/// Derived from the yaku list on each read, so it cannot drift from the entries.
			/// </summary>
			public int nb_yaku { get { return yaku.Count; } }

			public List<MJM.PaiNum> omo_dora = new List<MJM.PaiNum>();
			public List<MJM.PaiData> omo_dora_disp = new List<MJM.PaiData>();
			public List<MJM.PaiNum> ura_dora = new List<MJM.PaiNum>();
			public List<MJM.PaiData> ura_dora_disp = new List<MJM.PaiData>();

			public ChipParam chipParam;

			/// <summary>ロンアガリ（ツモでも流し満貫でもない）</summary>
			public bool IsRon
			{
				// A hand with IsTsumo false and isNagashiMangan true is not a ron, so both flags
				// must be clear.
				get { return !IsTsumo && !isNagashiMangan; }
			}
		}

		public class AgariYaku
		{
			public NORLATEC.YakuName yaku;
			public int han;
			public int yakuman;
		}

		/// <summary>
		/// 祝儀（チップ）の枚数
		/// </summary>
		public class ChipParam
		{
			public int Yakuman;
			public int Ippatsu;
			public int UraDora;
			public int AkaDora;
			public int Honba;
		}
	}
}
