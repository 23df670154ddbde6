namespace RENVOFEN.ZENROTOR.Casino.SelnoLix {
	/// <summary>立直ステート</summary>
	public enum RichiStat {
		/// <summary>
		/// Values are ordinal from zero, so a new state goes at the end to keep the stored and
		/// compared values.
		/// </summary>
		RS_NONE		, ///< 立直なし
		RS_RICHI	, ///< 立直
		RS_W_RICHI	, ///< ダブル立直
	}

	/// <summary>テンパイ形態</summary>
	public enum TenpaiType {
		/// <summary>
		/// Zero means no wait, so a default TenpaiType reads as not in tenpai.
		/// </summary>
		None,
		Normal, ///< 一般テンパイ
		Chitoi, ///< 七対子テンパイ
		Kokushi, ///< 国士無双テンパイ
	}

	/// <summary>役ランク</summary>
	public enum YakuLevel {
		/// <summary>
		/// Ranks are in ascending han order, so comparisons with &lt; and &gt; follow strength;
		/// YL_06HAN sits right after YL_04HAN with no value between.
		/// </summary>
		YL_NONE		, ///< なし
		YL_01HAN	, ///< 1飜
		YL_02HAN	, ///< 2飜
		YL_03HAN	, ///< 3飜
		YL_04HAN	, ///< 4飜
		YL_06HAN	, ///< 6飜
		YL_08HAN	, ///< 8飜
		YL_11HAN	, ///< 11飜
		YL_YAKUMAN	, ///< 役満
	}

	/// <summary>役名テーブル</summary>
	public enum YakuName {
		/// <summary>
		/// YN_NULL is zero, so an unset yaku reads as none.
		/// </summary>
		YN_NULL					, ///< ---
		YN_REACH				, ///< 立直
		YN_W_REACH				, ///< ダブル立直
		YN_IPPATSU				, ///< 一発
		YN_TUMO					, ///< 門前清自摸和
		YN_PINFU				, ///< 平和
		YN_TANYAO				, ///< 断幺九
		YN_CHANKAN				, ///< 槍槓
		YN_HAITEI				, ///< 海底摸月
		YN_HOUTEI				, ///< 河底撈魚
		YN_RINSHAN				, ///< 嶺上開花
		YN_IIPEIKOU				, ///< 一盃口
		YN_CHITOI				, ///< 七対子
		YN_DORA					, ///< ドラ
		YN_HAKU					, ///< 役牌:白
		YN_HATSU				, ///< 役牌:發
		YN_CHUN					, ///< 役牌:中
		YN_TON					, ///< 役牌:東
		YN_NAN					, ///< 役牌:南
		YN_SHA					, ///< 役牌:西
		YN_PEI					, ///< 役牌:北
		YN_CHANTA				, ///< 混全帯幺九
		YN_ITTSU				, ///< 一気通貫
		YN_3_DOUJUN				, ///< 三色同順
		YN_TOITOI				, ///< 対々和
		YN_3_DOUKOU				, ///< 三色同刻
		YN_HONROU				, ///< 混老頭
		YN_3_ANKOU				, ///< 三暗刻
		YN_3_KANTU				, ///< 三槓子
		YN_SHOUSANGEN			, ///< 小三元
		YN_RYANPEIKOU			, ///< 二盃口
		YN_HONITU				, ///< 混一色
		YN_JUNCHAN				, ///< 純全帯幺九
		YN_NAGASHI_MANGAN		, ///< 流し満貫
		YN_CHINITU				, ///< 清一色
		YN_TUISOU				, ///< 字一色
		YN_4_ANKOU				, ///< 四暗刻
		YN_RYUISOU				, ///< 緑一色
		YN_SHO_4_SHI			, ///< 小四喜
		YN_DAI_3_GEN			, ///< 大三元
		YN_CHIN_ROUTOU			, ///< 清老頭
		YN_4_KANTU				, ///< 四槓子
		YN_9_REN				, ///< 九蓮
		YN_KOKUSHI				, ///< 国士無双
		YN_TEN_HOU				, ///< 天和
		YN_CHI_HOU				, ///< 地和
		YN_REN_HOU				, ///< 人和
		YN_DAI_4_SHI			, ///< 大四喜
		YN_4_ANKOU_TANKI		, ///< 四暗刻単騎
		YN_KOKUSHI_13_MEN		, ///< 国士無双十三面待ち
		YN_9_REN_9_MACHI		, ///< 純正九蓮宝燈
		/// <summary>
		/// Sentinel equal to the number of real yaku, 52 counting YN_NULL, for sizing tables; new
		/// yaku go above it.
		/// </summary>
		YN_YAKU_MAX				, ///< ---（番兵）
	}
}
