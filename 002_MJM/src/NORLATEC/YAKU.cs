using System.Collections.Generic;

namespace NORLATEC {
	/// <summary>
	/// MAX gives the count and must stay last.
	/// </summary>
	public enum AgariType {
		TUMO, // ツモ
		RON, // ロン

		MAX
	}

	public enum DivType {
		NORMAL, // 通常

		CHITOI, // 七対子
		KOKUSHI, // 国士

		MAX
	}

	/// <summary>
	/// 上がり面子の種別.
	/// </summary>
	public enum MentuType {
		NONE, // 面子未格納
		KANTU, // 槓子
		SHUNTU, // 順子
		KOUTU, // 刻子
		TOITU, // 対子
		RYANMEN, // 両面待ち
		PENCHAN, // 辺張待ち
		KANCHAN, // 嵌張待ち
		TANKI // 単騎待ち
	}

	//アガリの面子格納用
	public struct AgariMentu {
		/// <summary>
		/// This holds the tile numbers that make up the winning sets. It is null until it is
		/// assigned.
		/// </summary>
		public List<MJM.PaiNum> pais; //面子構成牌番号（牌データにはいれていない）

		public MJM.PaiNum head;
		public List<MJM.PaiNum> shuntu;
		public List<MJM.PaiNum> koutu;
		public List<MJM.PaiNum> ankan;
		public List<MJM.PaiNum> kan;
		public List<MJM.PaiNum> pon;
		public List<MJM.PaiNum> chi;
	}

	//アガリの役
	public struct AgariYaku {
		public int han;
		public int yakuman;
		public YakuName yaku;
	}

	public enum NakiType {
		/// <summary>
		/// These values are explicit and run from 1 to 5. MAX becomes 6.
		/// </summary>
		NONE = 0x00,
		CHI = 0x01,
		PON = 0x02,

		MINKAN = 0x03, // 大明槓
		KAKAN = 0x04, // 加槓
		ANKAN = 0x05, // 暗槓

		MAX
	}

	/// <summary>
	/// These are han thresholds for each limit hand. For example, 6 to 7 han counts as haneman and
	/// 8 to 10 as baiman.
	/// </summary>
	public enum Han {
		MANGAN = 5,
		HANEMAN = 6,
		BAIMAN = 8,
		SANBAIMAN = 11,
		YAKUMAN = 13
	}

	public enum MachiType {
		NONE,
		TANKI, // 単騎待ち
		RYANMEN, // 両面待ち
		KANCHAN, // 嵌張待ち
		PENCHAN, // 辺張待ち
		SHANPON, // シャンポン待ち

		MAX
	}

	public struct MjMentu {
		public MentuType type;
		public MJM.PaiNum pn;
	}

	//アガリった牌の役、役満
	public enum YakuName {
		/// <summary>
		/// The order of the entries is significant. YakuNameBorder.YN_YAKUMAN is 35, which is the
		/// ordinal of YN_TUISOU. Everything from that point on is treated as yakuman, so inserting
		/// an entry above it shifts the border.
		/// </summary>
		YN_NULL,
		YN_REACH, // リーチ
		YN_W_REACH, // Wリーチ
		YN_IPPATSU, // 一発
		YN_TUMO, // ツモ
		YN_PINFU, // 平和
		YN_TANYAO, // タンヤオ
		YN_CHANKAN, // 槍槓
		YN_HAITEI, // 海底
		YN_HOUTEI, // 河底
		YN_RINSHAN, // 嶺上開花
		YN_IIPEIKOU, // 一盃口
		YN_CHITOI, // 七対子
		YN_DORA, // ドラ
		YN_HAKU, // 白
		YN_HATSU, // 発
		YN_CHUN, // 中
		YN_TON, // 東
		YN_NAN, // 南
		YN_SHA,
		YN_PEI, // 北
		YN_CHANTA, // チャンタ
		YN_ITTSU, // 一通
		YN_3_DOUJUN, // 三色同順
		YN_TOITOI, // 対々和
		YN_3_DOUKOU, // 三色同刻
		YN_HONROU, // 混老頭
		YN_3_ANKOU, // 三暗刻
		YN_3_KANTU, // 三槓子
		YN_SHOUSANGEN, // 小三元
		YN_RYANPEIKOU, // 二盃口
		YN_HONITU, // 混一色
		YN_JUNCHAN, // 純チャン
		YN_NAGASHI_MANGAN, // 流し満貫

		YN_CHINITU, // 清一色

		YN_TUISOU, // 字一色
		YN_4_ANKOU, // 四暗刻
		YN_RYUISOU, // 緑一色
		YN_SHO_4_SHI, // 小四喜
		YN_DAI_3_GEN, // 大三元
		YN_CHIN_ROUTOU, // 清老頭
		YN_4_KANTU, // 四槓子
		YN_9_REN, // 九蓮宝燈
		YN_KOKUSHI, // 国士無双
		YN_TEN_HOU, // 天和
		YN_CHI_HOU, // 地和
		YN_REN_HOU, // 人和

		YN_DAI_4_SHI, // 大四喜
		YN_4_ANKOU_TANKI, // 四暗刻 単騎
		YN_KOKUSHI_13_MEN, // 国士無双 13面
		YN_9_REN_9_MACHI, // 純正九蓮宝燈 9面待ち

		YN_YAKU_MAX,
	}

	public enum YakuNameBorder {
		/// <summary>
		/// This must equal the ordinal of the first yakuman in YakuName.
		/// </summary>
		YN_YAKUMAN = 35,
	}

	public enum PlMachiYakuType {
		/// <summary>
		/// The tiers go up in threes: chance, fixed, more. For example, 4 to 6 covers haneman.
		/// </summary>
		PL_MACHI_YAKU_TYPE_NONE = 0, //◆満貫未満
		/* 満貫以上 */
		PL_MACHI_YAKU_TYPE_CHANCE_MANGAN = 1,
		PL_MACHI_YAKU_TYPE_FIXED_MANGAN = 2,
		PL_MACHI_YAKU_TYPE_MORE_MANGAN = 3,
		/* ◆跳満以上 */
		PL_MACHI_YAKU_TYPE_CHANCE_HANEMAN = 4,
		PL_MACHI_YAKU_TYPE_FIXED_HANEMAN = 5,
		PL_MACHI_YAKU_TYPE_MORE_HANEMAN = 6,
		/* ◆倍満以上 */
		PL_MACHI_YAKU_TYPE_CHANCE_BAIMAN = 7,
		PL_MACHI_YAKU_TYPE_FIXED_BAIMAN = 8,
		PL_MACHI_YAKU_TYPE_MORE_BAIMAN = 9,
		/* ◆三倍満以上 */
		PL_MACHI_YAKU_TYPE_CHANCE_3BAIMAN = 10,
		PL_MACHI_YAKU_TYPE_FIXED_3BAIMAN = 11,
		PL_MACHI_YAKU_TYPE_MORE_3BAIMAN = 12,
		/* ◆役満 */
		PL_MACHI_YAKU_TYPE_CHANCE_YAKUMAN = 13,
		PL_MACHI_YAKU_TYPE_FIXED_YAKUMAN = 14,

		PL_MACHI_YAKU_TYPE_MAX,

		/// <summary>
		/// NOTEN is placed after MAX, so MAX does not count it.
		/// </summary>
		PL_MACHI_YAKU_TYPE_NOTEN = -1

	}
}
