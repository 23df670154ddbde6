/*
 * Maps motion names to prebuilt MotHead records. Each record pairs a MotionType and an OfsFunc
 * with five float values, an optional array of CrossfadeStat entries and an array of
 * MotionSoundRequest entries. Those sound entries name their sounds through the public string
 * fields declared above the table. The static initializer builds the table once from those fields.
 * After that, getMotHead is the only way to read it: it scans by exact name and returns the stored
 * MotHead, or null when nothing matches.
 */
namespace ObjDisp{
	/// <summary>
	/// Everything here is static, so no instance is needed. The private table can only be reached
	/// through getMotHead, which makes that method the single place to change if lookup rules or
	/// caching ever need to differ.
	/// </summary>
	public class MotHeadDatabase{
		/// <summary>
		/// C# runs static field initializers in textual order, and m_database reads these fields
		/// while it is built. All of these sound-name fields must therefore stay declared above
		/// m_database; otherwise the table would capture null names. Each entry receives the string
		/// a field holds at the moment the table is built, so reassigning a field afterwards leaves
		/// the existing entries unchanged. DAHAI_SE is the first sound request of every STE_ST
		/// entry, at a first value between 24 and 27. Its third argument equals that entry's
		/// CrossfadeStat index, for example 0 for STE_ST00A and 5 for STE_ST00F.
		/// </summary>
		public static string DAHAI_SE = "sutehai_kiru_reach_1st_s_p";
		/// <summary>
		/// Holds the same string as DAHAI_SE but is a separate field, so the riichi discard entry
		/// can be given a different sound without touching the ordinary discards. Only STE_RCH00
		/// uses it, at first value 33, which matches the fifth float of that entry.
		/// </summary>
		public static string REACH_DAHAI_SE = "sutehai_kiru_reach_1st_s_p";
		/// <summary>
		/// Holds the same string as DAHAI_SE. It is used only by AGR_TAG01 (first value 27) and
		/// AGR_TAG02 (first value 32). In both cases the first value equals the entry's fifth
		/// float, as it does for the other TSUMOAGARI entry.
		/// </summary>
		public static string KYOUDA_SE = "sutehai_kiru_reach_1st_s_p";
		/// <summary>
		/// Used only as a second sound request in STE_ST entries, always after the DAHAI_SE
		/// request. Its third argument is one less than that entry's CrossfadeStat index in every
		/// case. For example, STE_ST00F has CrossfadeStat index 5 and a PAI_HIT_SE request with 4
		/// at first value 29. Likewise, STE_ST01B has index 1 and a request with 0.
		/// </summary>
		public static string PAI_HIT_SE = "sutehai_hai_hai_hit_s_p";
		/// <summary>
		/// Appears only in STE_ST00D, at first value 37 with third argument 2, and in STE_ST02F, at
		/// first value 38 with third argument 3. In both it is the last request and follows a
		/// DAHAI_SE request, so the sound lists stay in ascending order of their first value.
		/// </summary>
		public static string JYARA_SE = "hai_seiri_seiton_s_p";
		/// <summary>
		/// TMO_TMO00 (OfsFunc.TSUMO) requests this at first value 16. The GODHAND_TSUMO entries
		/// request it at 23 for the GHL names, 22 for TMY201 and 21 for the other TMY names. In
		/// each case the value equals the entry's fifth float. None of these entries has
		/// CrossfadeStat data; they pass null instead.
		/// </summary>
		public static string TSUMO_SE = "tsumo_put_standatd_s_p";
		/// <summary>
		/// Used by every TAOSHI entry except AGR_RT01 and AGR_RN01, which use SINGLE_TEHAI_OPEN_SE
		/// instead. These entries all have a fifth float of -1, so their sound request value does
		/// not mirror that float. For example, AGR_RT04 plays this at 29, just after its crossfade
		/// values 26 and 28.
		/// </summary>
		public static string TEHAI_OPEN_SE = "tehai_open_all_ryukyoku_s_p";
		/// <summary>
		/// Shared by AGR_TAG00, AGR_RT01, AGR_RN01, the DMK entries and every request of the
		/// RES_DRA entries. In the DMK entries the third argument follows the CrossfadeStat index:
		/// DMK_DMK00 has 0, and DMK_KDM00 through DMK_KDM03 have 1 through 4. All of them play the
		/// sound at first value 29.
		/// </summary>
		public static string SINGLE_TEHAI_OPEN_SE = "hai_kon_kororo_003";
		/// <summary>
		/// Every NKI entry plays FRICTION_SE first, at value 2, and then this sound. This one comes
		/// at 8, except in the NKI_KK entries, where it comes at 6. Both requests use third
		/// argument 0, and these entries pass null for CrossfadeStat.
		/// </summary>
		public static string NAKI_SE = "pon_chi_hai_collect_s_p";
		/// <summary>
		/// Appears only as the first of the two sound requests in the NKI entries, always at value
		/// 2. That puts it ahead of the NAKI_SE request in each list.
		/// </summary>
		public static string FRICTION_SE = "mat_kosuri_003";

		/// <summary>
		/// Entries are MotHeadInfo pairs of a motion name and its MotHead, and getMotHead searches
		/// them in this order. In each shown entry the sound requests are listed in ascending order
		/// of their first value. Only the TAOSHI entries use BOTH_HAND; they also pass -1 as both
		/// the fifth float and the CrossfadeStat index. In the SUTE entries, CrossfadeStat repeats
		/// the first float twice: STE_ST00A has 16 and (0,16,16). In the RES_DRA entries,
		/// CrossfadeStat indices are odd (1, 3, 5, and so on), and each entry has two more sound
		/// requests than CrossfadeStat entries.
		/// </summary>
		private static MotHeadInfo[] m_database = new MotHeadInfo[]{
			new MotHeadInfo("STE_ST00A", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.SUTE, 16.0f, 24.0f, 21.0f, 30.0f, 26.0f,
															new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(0,16.0f,16.0f) },
															new MotionSoundRequest[]{ new MotionSoundRequest(26.0f,DAHAI_SE,0) })),
			new MotHeadInfo("STE_ST00B", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.SUTE, 17.0f, 25.0f, 21.0f, 29.0f, 27.0f,
															new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(1,17.0f,17.0f) },
															new MotionSoundRequest[]{ new MotionSoundRequest(27.0f,DAHAI_SE,1) })),
			new MotHeadInfo("STE_ST00C", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.SUTE, 17.0f, 24.0f, 21.0f, 30.0f, 27.0f,
															new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(2,17.0f,17.0f) },
															new MotionSoundRequest[]{ new MotionSoundRequest(27.0f,DAHAI_SE,2) })),
			new MotHeadInfo("STE_ST00D", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.SUTE, 17.0f, 24.0f, 21.0f, 43.0f, 27.0f,
															new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(3,17.0f,17.0f) },
															new MotionSoundRequest[]{ new MotionSoundRequest(27.0f,DAHAI_SE,3),
														    					      new MotionSoundRequest(37.0f,JYARA_SE,2) })),
			new MotHeadInfo("STE_ST00E", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.SUTE, 17.0f, 24.0f, 21.0f, 30.0f, 27.0f,
															new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(4,17.0f,17.0f) },
															new MotionSoundRequest[]{ new MotionSoundRequest(27.0f,DAHAI_SE,4) })),
			new MotHeadInfo("STE_ST00F", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.SUTE, 16.0f, 25.0f, 21.0f, 31.0f, 27.0f,
															new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(5,16.0f,16.0f) },
															new MotionSoundRequest[]{ new MotionSoundRequest(27.0f,DAHAI_SE,5),
														    					      new MotionSoundRequest(29.0f,PAI_HIT_SE,4) })),
			new MotHeadInfo("STE_ST01A", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.SUTE, 17.0f, 25.0f, 21.0f, 29.0f, 26.0f,
															new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(0,17.0f,17.0f) },
															new MotionSoundRequest[]{ new MotionSoundRequest(26.0f,DAHAI_SE,0) })),
			new MotHeadInfo("STE_ST01B", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.SUTE, 17.0f, 26.0f, 20.0f, 31.0f, 26.0f,
															new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(1,17.0f,17.0f) },
															new MotionSoundRequest[]{ new MotionSoundRequest(26.0f,DAHAI_SE,1),
														    					      new MotionSoundRequest(29.0f,PAI_HIT_SE,0) })),
			new MotHeadInfo("STE_ST01C", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.SUTE, 17.0f, 25.0f, 21.0f, 30.0f, 27.0f,
															new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(2,17.0f,17.0f) },
															new MotionSoundRequest[]{ new MotionSoundRequest(27.0f,DAHAI_SE,2) })),
			new MotHeadInfo("STE_ST01D", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.SUTE, 17.0f, 26.0f, 21.0f, 30.0f, 27.0f,
															new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(3,17.0f,17.0f) },
															new MotionSoundRequest[]{ new MotionSoundRequest(27.0f,DAHAI_SE,3),
														    					      new MotionSoundRequest(28.0f,PAI_HIT_SE,2) })),
			new MotHeadInfo("STE_ST01E", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.SUTE, 17.0f, 26.0f, 21.0f, 41.0f, 27.0f,
															new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(4,17.0f,17.0f) },
															new MotionSoundRequest[]{ new MotionSoundRequest(27.0f,DAHAI_SE,4),
														    					      new MotionSoundRequest(38.0f,PAI_HIT_SE,3) })),
			new MotHeadInfo("STE_ST01F", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.SUTE, 17.0f, 25.0f, 21.0f, 30.0f, 27.0f,
															new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(5,17.0f,17.0f) },
															new MotionSoundRequest[]{ new MotionSoundRequest(27.0f,DAHAI_SE,5) })),
			new MotHeadInfo("STE_ST02A", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.SUTE, 17.0f, 25.0f, 21.0f, 30.0f, 26.0f,
															new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(0,17.0f,17.0f) },
															new MotionSoundRequest[]{ new MotionSoundRequest(26.0f,DAHAI_SE,0) })),
			new MotHeadInfo("STE_ST02B", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.SUTE, 17.0f, 26.0f, 21.0f, 33.0f, 27.0f,
															new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(1,17.0f,17.0f) },
															new MotionSoundRequest[]{ new MotionSoundRequest(27.0f,DAHAI_SE,1) })),
			new MotHeadInfo("STE_ST02C", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.SUTE, 17.0f, 26.0f, 21.0f, 31.0f, 27.0f,
															new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(2,17.0f,17.0f) },
															new MotionSoundRequest[]{ new MotionSoundRequest(27.0f,DAHAI_SE,2),
														    					      new MotionSoundRequest(29.0f,PAI_HIT_SE,1) })),
			new MotHeadInfo("STE_ST02D", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.SUTE, 17.0f, 25.0f, 21.0f, 31.0f, 27.0f,
															new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(3,17.0f,17.0f) },
															new MotionSoundRequest[]{ new MotionSoundRequest(27.0f,DAHAI_SE,3),
														    					      new MotionSoundRequest(29.0f,PAI_HIT_SE,2) })),
			new MotHeadInfo("STE_ST02E", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.SUTE, 17.0f, 24.0f, 20.0f, 29.0f, 26.0f,
															new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(4,17.0f,17.0f) },
															new MotionSoundRequest[]{ new MotionSoundRequest(26.0f,DAHAI_SE,4),
														    					      new MotionSoundRequest(28.0f,PAI_HIT_SE,3) })),
			new MotHeadInfo("STE_ST02F", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.SUTE, 17.0f, 23.0f, 18.0f, 53.0f, 24.0f,
															new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(5,17.0f,17.0f) },
															new MotionSoundRequest[]{ new MotionSoundRequest(24.0f,DAHAI_SE,5),
														    					      new MotionSoundRequest(27.0f,PAI_HIT_SE,4),
														    					      new MotionSoundRequest(38.0f,JYARA_SE,3) })),
			new MotHeadInfo("STE_RCH00", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.SUTE, 18.0f, 31.0f, 27.0f, 43.0f, 33.0f,
															new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(0,18.0f,18.0f) },
															new MotionSoundRequest[]{ new MotionSoundRequest(33.0f,REACH_DAHAI_SE,0) })),
			new MotHeadInfo("TMO_TMO00", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.TSUMO, 0.0f, 13.0f, 15.0f, 18.0f, 16.0f,
															null,
															new MotionSoundRequest[]{ new MotionSoundRequest(16.0f,TSUMO_SE,0) })),
			new MotHeadInfo("TMO_GHL001", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.GODHAND_TSUMO, 0.0f, 1.0f, 0.0f, 26.0f, 23.0f,
															null,
															new MotionSoundRequest[]{ new MotionSoundRequest(23.0f,TSUMO_SE,0) })),
			new MotHeadInfo("TMO_GHL004", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.GODHAND_TSUMO, 0.0f, 1.0f, 0.0f, 26.0f, 23.0f,
															null,
															new MotionSoundRequest[]{ new MotionSoundRequest(23.0f,TSUMO_SE,0) })),
			new MotHeadInfo("TMO_GHL007", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.GODHAND_TSUMO, 0.0f, 1.0f, 0.0f, 26.0f, 23.0f,
															null,
															new MotionSoundRequest[]{ new MotionSoundRequest(23.0f,TSUMO_SE,0) })),
			new MotHeadInfo("TMO_GHL010", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.GODHAND_TSUMO, 0.0f, 1.0f, 0.0f, 26.0f, 23.0f,
															null,
															new MotionSoundRequest[]{ new MotionSoundRequest(23.0f,TSUMO_SE,0) })),
			new MotHeadInfo("TMO_GHL013", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.GODHAND_TSUMO, 0.0f, 1.0f, 0.0f, 26.0f, 23.0f,
															null,
															new MotionSoundRequest[]{ new MotionSoundRequest(23.0f,TSUMO_SE,0) })),
			new MotHeadInfo("TMO_TMY201", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.GODHAND_TSUMO, 0.0f, 1.0f, 3.0f, 24.0f, 22.0f,
															null,
															new MotionSoundRequest[]{ new MotionSoundRequest(22.0f,TSUMO_SE,0) })),
			new MotHeadInfo("TMO_TMY204", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.GODHAND_TSUMO, 0.0f, 1.0f, 3.0f, 24.0f, 21.0f,
															null,
															new MotionSoundRequest[]{ new MotionSoundRequest(21.0f,TSUMO_SE,0) })),
			new MotHeadInfo("TMO_TMY207", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.GODHAND_TSUMO, 0.0f, 1.0f, 3.0f, 24.0f, 21.0f,
															null,
															new MotionSoundRequest[]{ new MotionSoundRequest(21.0f,TSUMO_SE,0) })),
			new MotHeadInfo("TMO_TMY210", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.GODHAND_TSUMO, 0.0f, 1.0f, 3.0f, 24.0f, 21.0f,
															null,
															new MotionSoundRequest[]{ new MotionSoundRequest(21.0f,TSUMO_SE,0) })),
			new MotHeadInfo("TMO_TMY213", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.GODHAND_TSUMO, 0.0f, 1.0f, 3.0f, 24.0f, 21.0f,
															null,
															new MotionSoundRequest[]{ new MotionSoundRequest(21.0f,TSUMO_SE,0) })),
			new MotHeadInfo("AGR_TAG00", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.TSUMOAGARI, 0.0f, 1.0f, 0.0f, 18.0f, 16.0f,
															new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(0,13.0f,15.0f) },
															new MotionSoundRequest[]{ new MotionSoundRequest(16.0f,SINGLE_TEHAI_OPEN_SE,0) })),
			new MotHeadInfo("AGR_TAG01", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.TSUMOAGARI, 0.0f, 1.0f, 0.0f, 31.0f, 27.0f,
															new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(0,20.0f,21.0f) },
															new MotionSoundRequest[]{ new MotionSoundRequest(27.0f,KYOUDA_SE,0) })),
			new MotHeadInfo("AGR_TAG02", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.TSUMOAGARI, 0.0f, 1.0f, 0.0f, 37.0f, 32.0f,
															new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(0,21.0f,22.0f) },
															new MotionSoundRequest[]{ new MotionSoundRequest(32.0f,KYOUDA_SE,0) })),
			new MotHeadInfo("AGR_RT01",  new MotHead(MotHead.MotionType.BOTH_HAND, MotHead.OfsFunc.TAOSHI, 0.0f, 1.0f, 0.0f, 99.0f, -1.0f,
															new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(-1,26.0f,28.0f) },
															new MotionSoundRequest[]{ new MotionSoundRequest(27.0f,SINGLE_TEHAI_OPEN_SE,0) })),
			new MotHeadInfo("AGR_RT04",  new MotHead(MotHead.MotionType.BOTH_HAND, MotHead.OfsFunc.TAOSHI, 0.0f, 1.0f, 0.0f, 99.0f, -1.0f,
															new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(-1,26.0f,28.0f) },
															new MotionSoundRequest[]{ new MotionSoundRequest(29.0f,TEHAI_OPEN_SE,0) })),
			new MotHeadInfo("AGR_RT07",  new MotHead(MotHead.MotionType.BOTH_HAND, MotHead.OfsFunc.TAOSHI, 0.0f, 1.0f, 0.0f, 99.0f, -1.0f,
															new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(-1,26.0f,28.0f) },
															new MotionSoundRequest[]{ new MotionSoundRequest(29.0f,TEHAI_OPEN_SE,0) })),
			new MotHeadInfo("AGR_RT10",  new MotHead(MotHead.MotionType.BOTH_HAND, MotHead.OfsFunc.TAOSHI, 0.0f, 1.0f, 0.0f, 99.0f, -1.0f,
															new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(-1,25.0f,27.0f) },
															new MotionSoundRequest[]{ new MotionSoundRequest(28.0f,TEHAI_OPEN_SE,0) })),
			new MotHeadInfo("AGR_RE13",  new MotHead(MotHead.MotionType.BOTH_HAND, MotHead.OfsFunc.TAOSHI, 0.0f, 1.0f, 0.0f, 99.0f, -1.0f,
															new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(-1,26.0f,28.0f) },
															new MotionSoundRequest[]{ new MotionSoundRequest(29.0f,TEHAI_OPEN_SE,0) })),
			new MotHeadInfo("AGR_RN01",  new MotHead(MotHead.MotionType.BOTH_HAND, MotHead.OfsFunc.TAOSHI, 0.0f, 1.0f, 0.0f, 99.0f, -1.0f,
															new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(-1,11.0f,13.0f) },
															new MotionSoundRequest[]{ new MotionSoundRequest(16.0f,SINGLE_TEHAI_OPEN_SE,0) })),
			new MotHeadInfo("AGR_RN04",  new MotHead(MotHead.MotionType.BOTH_HAND, MotHead.OfsFunc.TAOSHI, 0.0f, 1.0f, 0.0f, 99.0f, -1.0f,
															new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(-1,23.0f,25.0f) },
															new MotionSoundRequest[]{ new MotionSoundRequest(25.0f,TEHAI_OPEN_SE,0) })),
			new MotHeadInfo("AGR_RN07",  new MotHead(MotHead.MotionType.BOTH_HAND, MotHead.OfsFunc.TAOSHI, 0.0f, 1.0f, 0.0f, 99.0f, -1.0f,
															new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(-1,23.0f,25.0f) },
															new MotionSoundRequest[]{ new MotionSoundRequest(25.0f,TEHAI_OPEN_SE,0) })),
			new MotHeadInfo("AGR_RN10",  new MotHead(MotHead.MotionType.BOTH_HAND, MotHead.OfsFunc.TAOSHI, 0.0f, 1.0f, 0.0f, 99.0f, -1.0f,
															new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(-1,23.0f,25.0f) },
															new MotionSoundRequest[]{ new MotionSoundRequest(25.0f,TEHAI_OPEN_SE,0) })),
			new MotHeadInfo("AGR_RN13",  new MotHead(MotHead.MotionType.BOTH_HAND, MotHead.OfsFunc.TAOSHI, 0.0f, 1.0f, 0.0f, 99.0f, -1.0f,
															new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(-1,23.0f,25.0f) },
															new MotionSoundRequest[]{ new MotionSoundRequest(25.0f,TEHAI_OPEN_SE,0) })),
			new MotHeadInfo("AGR_RT001", new MotHead(MotHead.MotionType.BOTH_HAND, MotHead.OfsFunc.TAOSHI, 0.0f, 1.0f, 0.0f, 99.0f, -1.0f,
															new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(-1,26.0f,27.0f) },
															new MotionSoundRequest[]{ new MotionSoundRequest(26.0f,TEHAI_OPEN_SE,0) })),
			new MotHeadInfo("AGR_RT004", new MotHead(MotHead.MotionType.BOTH_HAND, MotHead.OfsFunc.TAOSHI, 0.0f, 1.0f, 0.0f, 99.0f, -1.0f,
															new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(-1,25.0f,27.0f) },
															new MotionSoundRequest[]{ new MotionSoundRequest(26.0f,TEHAI_OPEN_SE,0) })),
			new MotHeadInfo("AGR_RT007", new MotHead(MotHead.MotionType.BOTH_HAND, MotHead.OfsFunc.TAOSHI, 0.0f, 1.0f, 0.0f, 99.0f, -1.0f,
															new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(-1,25.0f,27.0f) },
															new MotionSoundRequest[]{ new MotionSoundRequest(26.0f,TEHAI_OPEN_SE,0) })),
			new MotHeadInfo("AGR_RT010", new MotHead(MotHead.MotionType.BOTH_HAND, MotHead.OfsFunc.TAOSHI, 0.0f, 1.0f, 0.0f, 99.0f, -1.0f,
															new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(-1,25.0f,27.0f) },
															new MotionSoundRequest[]{ new MotionSoundRequest(26.0f,TEHAI_OPEN_SE,0) })),
			new MotHeadInfo("AGR_RE013", new MotHead(MotHead.MotionType.BOTH_HAND, MotHead.OfsFunc.TAOSHI, 0.0f, 1.0f, 0.0f, 99.0f, -1.0f,
															new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(-1,25.0f,27.0f) },
															new MotionSoundRequest[]{ new MotionSoundRequest(26.0f,TEHAI_OPEN_SE,0) })),
			new MotHeadInfo("DMK_DMK00", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.YAMA, 0.0f, 1.0f, 0.0f, 33.0f, 29.0f,
														new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(0,26.0f,28.0f) },
														new MotionSoundRequest[]{ new MotionSoundRequest(29.0f,SINGLE_TEHAI_OPEN_SE,0) })),

			new MotHeadInfo("DMK_KDM00", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.YAMA, 0.0f, 1.0f, 0.0f, 33.0f, 29.0f,
														new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(1,26.0f,28.0f) },
														new MotionSoundRequest[]{ new MotionSoundRequest(29.0f,SINGLE_TEHAI_OPEN_SE,1) })),
			new MotHeadInfo("DMK_KDM01", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.YAMA, 0.0f, 1.0f, 0.0f, 33.0f, 29.0f,
														new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(2,26.0f,28.0f) },
														new MotionSoundRequest[]{ new MotionSoundRequest(29.0f,SINGLE_TEHAI_OPEN_SE,2) })),
			new MotHeadInfo("DMK_KDM02", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.YAMA, 0.0f, 1.0f, 0.0f, 33.0f, 29.0f,
														new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(3,26.0f,28.0f) },
														new MotionSoundRequest[]{ new MotionSoundRequest(29.0f,SINGLE_TEHAI_OPEN_SE,3) })),
			new MotHeadInfo("DMK_KDM03", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.YAMA, 0.0f, 1.0f, 0.0f, 33.0f, 29.0f,
														new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(4,26.0f,28.0f) },
														new MotionSoundRequest[]{ new MotionSoundRequest(29.0f,SINGLE_TEHAI_OPEN_SE,4) })),
			new MotHeadInfo("NKI_PNB00", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.NAKI, 0.0f, 1.0f, 0.0f, 9.0f, 3.0f,
														null,
														new MotionSoundRequest[]{ new MotionSoundRequest(2.0f,FRICTION_SE,0),
														    					  new MotionSoundRequest(8.0f,NAKI_SE,0) })),
			new MotHeadInfo("NKI_PNC00", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.NAKI, 0.0f, 1.0f, 0.0f, 9.0f, 3.0f,
														null,
														new MotionSoundRequest[]{ new MotionSoundRequest(2.0f,FRICTION_SE,0),
														    					  new MotionSoundRequest(8.0f,NAKI_SE,0) })),
			new MotHeadInfo("NKI_PND00", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.NAKI, 0.0f, 1.0f, 0.0f, 9.0f, 3.0f,
														null,
														new MotionSoundRequest[]{ new MotionSoundRequest(2.0f,FRICTION_SE,0),
														    					  new MotionSoundRequest(8.0f,NAKI_SE,0) })),
			new MotHeadInfo("NKI_KNB00", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.NAKI, 0.0f, 1.0f, 0.0f, 9.0f, 3.0f,
														null,
														new MotionSoundRequest[]{ new MotionSoundRequest(2.0f,FRICTION_SE,0),
														    					  new MotionSoundRequest(8.0f,NAKI_SE,0) })),
			new MotHeadInfo("NKI_KNC00", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.NAKI, 0.0f, 1.0f, 0.0f, 9.0f, 3.0f,
														null,
														new MotionSoundRequest[]{ new MotionSoundRequest(2.0f,FRICTION_SE,0),
														    					  new MotionSoundRequest(8.0f,NAKI_SE,0) })),
			new MotHeadInfo("NKI_KND00", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.NAKI, 0.0f, 1.0f, 0.0f, 9.0f, 3.0f,
														null,
														new MotionSoundRequest[]{ new MotionSoundRequest(2.0f,FRICTION_SE,0),
														    					  new MotionSoundRequest(8.0f,NAKI_SE,0) })),
			new MotHeadInfo("NKI_KKB00", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.NAKI, 0.0f, 1.0f, 0.0f, 9.0f, 3.0f,
														null,
														new MotionSoundRequest[]{ new MotionSoundRequest(2.0f,FRICTION_SE,0),
														    					  new MotionSoundRequest(6.0f,NAKI_SE,0) })),
			new MotHeadInfo("NKI_KKC00", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.NAKI, 0.0f, 1.0f, 0.0f, 9.0f, 3.0f,
														null,
														new MotionSoundRequest[]{ new MotionSoundRequest(2.0f,FRICTION_SE,0),
														    					  new MotionSoundRequest(6.0f,NAKI_SE,0) })),
			new MotHeadInfo("NKI_KKD00", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.NAKI, 0.0f, 1.0f, 0.0f, 9.0f, 3.0f,
														null,
														new MotionSoundRequest[]{ new MotionSoundRequest(2.0f,FRICTION_SE,0),
														    					  new MotionSoundRequest(6.0f,NAKI_SE,0) })),
			new MotHeadInfo("NKI_KAA00", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.NAKI, 0.0f, 1.0f, 0.0f, 9.0f, 3.0f,
														null,
														new MotionSoundRequest[]{ new MotionSoundRequest(2.0f,FRICTION_SE,0),
														    					  new MotionSoundRequest(8.0f,NAKI_SE,0) })),
		
			new MotHeadInfo("RES_DRA00", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.YAMA, 0.0f, 1.0f, 0.0f, 67.0f, 0.0f,
														new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(1,61.0f,65.0f) },
														new MotionSoundRequest[]{ new MotionSoundRequest(26.0f,SINGLE_TEHAI_OPEN_SE,1),
														   						  new MotionSoundRequest(41.0f,SINGLE_TEHAI_OPEN_SE,0),
														    					  new MotionSoundRequest(65.0f,SINGLE_TEHAI_OPEN_SE,1) })),
			new MotHeadInfo("RES_DRA01", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.YAMA, 0.0f, 1.0f, 0.0f, 92.0f, 0.0f,
														new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(1,65.0f,69.0f) ,
														                             new MotHead.CrossfadeStat(3,85.0f,88.0f) },
														new MotionSoundRequest[]{ new MotionSoundRequest(27.0f,SINGLE_TEHAI_OPEN_SE,1),
														   						  new MotionSoundRequest(45.0f,SINGLE_TEHAI_OPEN_SE,0),
														    					  new MotionSoundRequest(69.0f,SINGLE_TEHAI_OPEN_SE,1),
														    					  new MotionSoundRequest(88.0f,SINGLE_TEHAI_OPEN_SE,3) })),
			new MotHeadInfo("RES_DRA02", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.YAMA, 0.0f, 1.0f, 0.0f, 107.0f, 0.0f,
														new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(1,68.0f,71.0f) ,
														                             new MotHead.CrossfadeStat(3,85.0f,87.0f) ,
														                             new MotHead.CrossfadeStat(5,101.0f,104.0f) },
														new MotionSoundRequest[]{ new MotionSoundRequest(29.0f,SINGLE_TEHAI_OPEN_SE,3),
														   						  new MotionSoundRequest(49.0f,SINGLE_TEHAI_OPEN_SE,2),
														    					  new MotionSoundRequest(72.0f,SINGLE_TEHAI_OPEN_SE,1),
														    					  new MotionSoundRequest(87.0f,SINGLE_TEHAI_OPEN_SE,3),
														    					  new MotionSoundRequest(104.0f,SINGLE_TEHAI_OPEN_SE,5) })),
			new MotHeadInfo("RES_DRA03", new MotHead(MotHead.MotionType.RIGHT_HAND, MotHead.OfsFunc.YAMA, 0.0f, 1.0f, 0.0f, 115.0f, 0.0f,
														new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(1,62.0f,66.0f) ,
														                             new MotHead.CrossfadeStat(3,78.0f,82.0f) ,
														                             new MotHead.CrossfadeStat(5,94.0f,97.0f) ,
														                             new MotHead.CrossfadeStat(7,109.0f,112.0f) },
														new MotionSoundRequest[]{ new MotionSoundRequest(26.0f,SINGLE_TEHAI_OPEN_SE,3),
														   						  new MotionSoundRequest(45.0f,SINGLE_TEHAI_OPEN_SE,2),
														    					  new MotionSoundRequest(66.0f,SINGLE_TEHAI_OPEN_SE,1),
														    					  new MotionSoundRequest(82.0f,SINGLE_TEHAI_OPEN_SE,3),
														    					  new MotionSoundRequest(98.0f,SINGLE_TEHAI_OPEN_SE,5),
														    					  new MotionSoundRequest(113.0f,SINGLE_TEHAI_OPEN_SE,7) })),
			new MotHeadInfo("RES_DRA04", new MotHead( MotHead. MotionType.RIGHT_HAND, MotHead.OfsFunc.YAMA, 0.0f, 1.0f, 0.0f, 147.0f, 0.0f,
														new MotHead.CrossfadeStat[]{ new MotHead.CrossfadeStat(1,69.0f,74.0f) ,
														                             new MotHead.CrossfadeStat(3,88.0f,91.0f) ,
														                             new MotHead.CrossfadeStat(5,104.0f,108.0f) ,
														                             new MotHead.CrossfadeStat(7,121.0f,124.0f) ,
														                             new MotHead.CrossfadeStat(9,141.0f,144.0f) },
														new MotionSoundRequest[]{ new MotionSoundRequest(32.0f,SINGLE_TEHAI_OPEN_SE,5),
														   						  new MotionSoundRequest(51.0f,SINGLE_TEHAI_OPEN_SE,4),
														    					  new MotionSoundRequest(74.0f,SINGLE_TEHAI_OPEN_SE,1),
														    					  new MotionSoundRequest(91.0f,SINGLE_TEHAI_OPEN_SE,3),
														    					  new MotionSoundRequest(108.0f,SINGLE_TEHAI_OPEN_SE,5),
														    					  new MotionSoundRequest(125.0f,SINGLE_TEHAI_OPEN_SE,7),
														    					  new MotionSoundRequest(144.0f,SINGLE_TEHAI_OPEN_SE,9) }))
		};

		/// <summary>
		/// Returns the MotHead registered under in_name, or null when no entry has that name.
		/// Callers must handle null before using the result. The name has to match exactly,
		/// including case, because the comparison is plain string equality with no trimming. A null
		/// in_name also yields null, because string == with a null operand is false against every
		/// non-null name.
		/// </summary>
		public static MotHead getMotHead(string in_name){
			// Linear scan in table order: the time taken grows with the table size and with how
			// far down the match sits. If two entries ever shared a name, the earlier one would
			// always win and the later one could never be returned.
			foreach(MotHeadInfo wk_info in m_database){
				// Uses the string == operator, which compares contents ordinally rather than by
				// reference. So a name built at run time, for example by concatenation, still
				// matches the literal stored in the table.
				if (wk_info.m_motname == in_name) {
					// Returns the instance stored in the static table rather than a new one. Every
					// caller asking for the same name gets the same object, so changing its state
					// would affect all later lookups of that motion.
					return wk_info.m_headder;
				}
			}

			// Reached only when no entry matched. It covers unknown names, names differing only in
			// case or spacing, and a null argument.
			return null;
		}
	}

}
