/*
 * Declares the shared vocabulary of the commentary system. This covers result codes of comment
 * functions and sub flows, the delegate type for a comment function, and the bit flags of a talk
 * entry with the PrioChecker mask. It also holds the main and sub talk categories, voice priority
 * and queue behaviour, the queued voice Entry, and the host and commentator kinds.
 */
namespace Commentary
{
	/// <summary>
	/// Result of one commentary function: OK (0) when the line was queued, otherwise why not.
	/// </summary>
	public enum CommentFuncResult
	{
		OK = 0,
		/// <summary>
		/// The failure codes take 1 to 5 in declaration order, so any nonzero result means the line
		/// was not queued.
		/// </summary>
		Failed_InCheck,
		Failed_AlreadyTalked,
		Failed_Other,
		Failed_NoVoiceFile,
		Failed_UnderConstruction,
	}

	/// <summary>
	/// Result of a sub flow of the commentary (FlowManager.CallSubFlowCommentary).
	/// </summary>
	public enum SubFlowResult
	{
		/// <summary>
		/// Failed is 0, so an unset SubFlowResult reads as Failed.
		/// </summary>
		Failed,
		OK,
		TalkEnd,
		PLAYED_SUCCESS,
	}

	/// <summary>
	/// Signature every comment function shares: it takes the call arguments and reports whether its
	/// line was queued or why not.
	/// </summary>
	public delegate CommentFuncResult CommentFunction(CommentFuncArgs in_args);

	/// <summary>
	/// Every judge holds its list of talks.
	/// </summary>
	public interface IJudgeBase
	{
		CommentTalkList[] TalkList { get; }
	}

	/// <summary>
	/// Flags of a talk entry: one bit each; PrioChecker masks the priority bits.
	/// </summary>
	[System.Flags]
	public enum TalkEntryFlag : ulong
	{
		/// <summary>
		/// Each flag is a distinct single bit from bit 0 to bit 31 of a ulong, so flags combine
		/// with | and test with &amp;; the upper 32 bits are unused.
		/// </summary>
		Null = 0,
		CancelFlowOnKanDora = 1UL << 0,
		Prio_Interrupt = 1UL << 1,
		Follow = 1UL << 2,
		Required_Random_G10 = 1UL << 3,
		Prio_Priority = 1UL << 4,
		Prio_BanWhenSuccess = 1UL << 5,
		GuestShoutsJichaName = 1UL << 6,
		HostShoutsJichaName = 1UL << 7,
		POS_GAME_START = 1UL << 8,
		POS_NORMAL = 1UL << 9,
		SINGLE_LOTTERY_H = 1UL << 10,
		NeverFollow = 1UL << 11,
		Prio_NextSameTypeOnly = 1UL << 12,
		Flag_SE = 1UL << 13,
		TargetPlayer = 1UL << 14,
		TargetMine = 1UL << 15,
		NeverFollowOpeningVoice = 1UL << 16,
		TargetDora = 1UL << 17,
		Gikan = 1UL << 18,
		SecondCategory = 1UL << 19,
		ThirdCategory = 1UL << 20,
		WaitOpenTehai = 1UL << 21,
		HostCallsJichaName = 1UL << 22,
		CommentatorCallsJichaName = 1UL << 23,
		Prio_CancelOK = 1UL << 24,
		NakiVoice = 1UL << 25,
		OpeningVoice = 1UL << 26,
		b8 = 1UL << 27,
		b1 = 1UL << 28,
		b3 = 1UL << 29,
		b7 = 1UL << 30,
		b5 = 1UL << 31,
		/// <summary>
		/// The OR of bits 1, 4, 5, 12 and 24 is 16781362. Masking an entry's flags with it keeps
		/// only the Prio_ bits, and a newly added Prio_ flag must be added here too.
		/// </summary>
		PrioChecker = Prio_Interrupt | Prio_Priority | Prio_BanWhenSuccess | Prio_NextSameTypeOnly | Prio_CancelOK,
	}

	public enum TalkCategoryMain
	{
		AGARI_MENU,
		AGARI_CANCEL,
		AGARI,
		MY_NAGASHI_MANGAN,
		OTHER_AGARI,
		AGARI_COMMENT3,
		MY_AGARI,
		AGARI_COMMENT1,
		AGARI_COMMENT2,
		AGARI_HOST_COMMENT,
		AGARI_HOST_COMMENT2,
		DAHAI_STATE_TENPAI,
		DAHAI_STATE_GOOD,
		DAHAI_STATE_GOOD_1SHANTEN_COMMENT,
		DAHAI_STATE_GOOD_COMMENT,
		DAHAI_STATE_NO_CHANGE,
		DAHAI_STATE_BAD,
		DAHAI_STATE_BAD_COMMENT,
		DAHAI_STATE_OPL_REACH,
		KAIMAKU_KYOKU,
		KAIMAKU_DORA,
		KAIMAKU_PLAYER,
		OTHER_DAHAI_START,
		OTHER_REACH,
		REACH_KAISETSU,
		REACH_SHIME,
		RESULT_AFTER_MY_AGARI,
		RESULT_AFTER_OTHER_AGARI,
		RYUKYOKU,
		RYUKYOKU_COMMENT,
		TENPAI,
		YAKUMAN_KAISETSU,
		TENPAI_KAISETSU,
		TSUMO_TENPAI,
		TSUMO_DORA,
		TSUMO_OTHER,
		TSUMO_URAME,
		TSUMO_HAITEI,
		TSUNAGI,
		SELF_INTRODUCTION_START,
		SELF_INTRODUCTION,
		SPECIAL_HAIPAI_START,
		SPECIAL_HAIPAI,
		TENBOU_OUTRANCE,
		TENBOU_OUTRANCE_COMMENT,
		GOOD_HAIPAI_START,
		GOOD_HAIPAI_START_COMMENT,
		LAST_KYOKU_POSSITIVE_START,
		LAST_KYOKU_POSSITIVE_START_COMMENT,
		TENBOU_PROVISIONAL_TOP,
		TENBOU_PROVISIONAL_TOP_COMMENT,
		TENBOU_PROVISIONAL_2ND3RD4TH,
		TENBOU_PROVISIONAL_2ND3RD4TH_COMMENT,
		COMMON,
		/// <summary>
		/// END comes before MAX, and MAX equals the number of entries before it: 55 here, with
		/// AGARI_MENU at 0 and END at 54.
		/// </summary>
		END,
		MAX,
	}

	public enum TalkCategorySub
	{
		DAHAI_LIVELY,
		DAHAI_1SHANTEN,
		DAHAI_OTHER,
		DAHAI_TREAT_DORA,
		DAHAI_UKEIRE,
		DAHAI_STATE_GOOD,
		DAHAI_STAGNATION,
		DAHAI_TENPAI_TORAZU,
		DAHAI_SUTE_ANPAI_NO_CHANGE,
		DAHAI_JIHAI_NOKOSHI,
		DAHAI_STATE_BAD,
		DAHAI_PLURAL_OPL_REACH,
		DAHAI_OPL_TOSHI,
		DAHAI_GENBUTSU,
		DAHAI_JUN_ANZENPAI,
		DAHAI_DANGER_HAI,
		OTHER_DAHAI_AWASE_UCHI,
		OTHER_DAHAI_DORA,
		OTHER_DAHAI_PL_REACH_DEFENSIVE,
		OTHER_DAHAI_ILLEGAL,
		OTHER_DAHAI_OTHER,
		TSUNAGI_SITUATION,
		TSUNAGI_COMMON_FIRST_LINE,
		TSUNAGI_COMMON_SECOND_LINE,
		TSUNAGI_COMMON_THIRD_LINE,
		TSUNAGI_OUTRANCE,
		TSUNAGI_COMMON,
		/// <summary>
		/// MAX equals the count of sub categories, 27, since DAHAI_LIVELY starts at 0.
		/// </summary>
		MAX,
	}

	/// <summary>
	/// Priority of a queued voice.
	/// </summary>
	public enum VoicePriority
	{
		/// <summary>
		/// Underlying values rise 0 to 3 in declaration order, so reordering these changes any
		/// numeric comparison of priorities.
		/// </summary>
		WEAK,
		NORMAL,
		PRIORITY,
		INTERRUPT,
	}

	/// <summary>
	/// What a new request does to the queue.
	/// </summary>
	public enum VoiceBehaviour
	{
		ADD,
		CANCEL,
		OVERWRITE,
	}

	/// <summary>
	/// One queued voice of VoiceManager.
	/// </summary>
	public class Entry
	{
		public CVID m_voice;
		public float m_wait;
		public VoicePriority m_priority;
		/// <summary>
		/// Combination of TalkEntryFlag bits for this voice; PrioChecker selects its priority bits.
		/// </summary>
		public TalkEntryFlag m_flag;
	}

	public static class Defines
	{
		public enum HostType
		{
			/// <summary>
			/// The first member of each enum is 0, so a default-initialised field holds DEFAULT or
			/// FEMALE_DEFAULT.
			/// </summary>
			DEFAULT,
			MISA,
			KOYAMA,
		}

		public enum CommentatorType
		{
			FEMALE_DEFAULT,
			BABA,
			TSUCHIDA,
			IDE,
		}
	}
}
