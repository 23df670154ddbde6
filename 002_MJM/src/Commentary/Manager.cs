/*
 * Static hub of the in-game commentary system. Create builds a voice manager, a flow manager, a
 * GameParameters snapshot and one judge object per kind of game event, and the game then forwards
 * its events through the on* methods. Most handlers first pass the event into GameParameters so
 * the judges read current state, then ask the matching judge to queue commentary. Every forwarding
 * method checks its instance for null and returns a neutral value, so if Create stops early the
 * whole system stays silent. m_is_in_kyoku is raised at the first tsumo and lowered at agari,
 * ryukyoku or dispose, and while it is raised Update lets the tsunagi judge run.
 */
using System.Collections.Generic;

using NORLATEC;
using MJM;
using Sound;

using UnityEngine;

namespace Commentary
{
	public static class Manager
	{
		/// <summary>
		/// Diagnostic record held in the static Records field. Create resets it each time it runs,
		/// even when it then stops early.
		/// </summary>
		public class RecordStatus
		{
			public int Count_ShonpaiNotInHand;

			private ShonpaiNotInHandError shonpai_not_in_hand_error;	//ツモ切りになっていない牌が現れた時の情報を最も古い情報から1つだけ保存する。(上書きしない)

			public RecordStatus()
			{
				Count_ShonpaiNotInHand = 0;
				shonpai_not_in_hand_error = new ShonpaiNotInHandError();
			}



			/// <summary>
			/// First write wins. Once exist is set, later calls return without change until Reset
			/// clears the stored error.
			/// </summary>
			public void ShonpaiNotInHandErrorSet(MahjongDefine.Kaze ba_kaze, int ba_kyoku, int ba_honba, int my_junme, PaiNum pn)
			{
				if (shonpai_not_in_hand_error == null) return;
				if (shonpai_not_in_hand_error.exist == true) return;

				//最初の 1度目だけ情報を記録する。
				shonpai_not_in_hand_error.exist = true;
				shonpai_not_in_hand_error.ba_kaze = ba_kaze;
				shonpai_not_in_hand_error.ba_kyoku = ba_kyoku;
				shonpai_not_in_hand_error.ba_honba = ba_honba;
				shonpai_not_in_hand_error.my_junme = my_junme;
				shonpai_not_in_hand_error.pn = pn;
			}



			/// <summary>
			/// out_error is always assigned. On false it gets a new cleared instance. On true it
			/// gets the stored object itself, not a copy, so changing its fields changes the
			/// record.
			/// </summary>
			public bool TryGetShonpaiNotInHandError(out ShonpaiNotInHandError out_error)
			{
				bool res = false;

				out_error = new ShonpaiNotInHandError();

				if (shonpai_not_in_hand_error == null) return false;
				if (shonpai_not_in_hand_error.exist == false) return false;

				out_error = shonpai_not_in_hand_error;
				res = true;

				return res;
			}



			/// <summary>
			/// Keeps the same error instance and clears its fields rather than replacing it.
			/// </summary>
			public void Reset()
			{
				Count_ShonpaiNotInHand = 0;
				shonpai_not_in_hand_error.Clear();
			}

			//--------------------
			//Class

			public class ShonpaiNotInHandError
			{
				public bool exist;
				public MahjongDefine.Kaze ba_kaze;
				public int ba_kyoku;
				public int ba_honba;
				public int my_junme;
				public PaiNum pn;

				public ShonpaiNotInHandError()
				{
					Clear();
				}

				/// <summary>
				/// Kaze.Max and PN_NULL serve as the no-value markers, and exist is the flag that
				/// readers check.
				/// </summary>
				public void Clear()
				{
					exist = false;
					ba_kaze = MahjongDefine.Kaze.Max;
					ba_kyoku = 0;
					ba_honba = 0;
					my_junme = 0;
					pn = PaiNum.PN_NULL;
				}
			}
		}



		//----------------------
		//static

		public static Defines.HostType CurrentHost = Defines.HostType.DEFAULT;
		public static Defines.CommentatorType CurrentCommentator = Defines.CommentatorType.FEMALE_DEFAULT;

		public static int VOICE_PLYED_COUNTER_TSUNAGI_OUTRANCE_MAX = 2;			// 0=鳴かれた  1=鳴いた
		public static int VOICE_PLYED_COUNTER_TSUNAGI_COMMON_MAX = 5;			//0=最初  1=リーチ2つ目  2=リーチ3つ目  3=カン1つ目  4=カン2つ目
		public static int VOICE_PLYED_COUNTER_COMMON_MAX = 5;					//0=最初  1=リーチ2つ目  2=リーチ3つ目  3=カン1つ目  4=カン2つ目
		/// <summary>
		/// Bit sets indexed by the enum value of the host or commentator; for example a host value
		/// of 3 uses bit 8. Neither Create nor Dispose resets them, so they last as long as the
		/// static class does.
		/// </summary>
		public static int IntroductionFlagHost = 0;
		public static int IntroductionFlagCommentator = 0;
		public static RecordStatus Records = new RecordStatus();

		private static VoiceManager m_voice_manager = null;
		private static FlowManager m_flow_manager = null;
		private static GameParameters m_game_param = null;
		private static Judge_Kaimaku m_judge_kaimaku = null;
		private static Judge_Opening m_judge_opening = null;
		private static Judge_Tsumo m_judge_tsumo = null;
		private static Judge_Tenpai m_judge_tenpai = null;
		private static Judge_Dahai m_judge_dahai = null;
		private static Judge_OtherDahai m_judge_other_dahai = null;
		private static Judge_OtherReach m_judge_other_reach = null;
		private static Judge_Agari m_judge_agari = null;
		private static Judge_Naki m_judge_naki = null;
		private static Judge_Ryukyoku m_judge_ryukyoku = null;
		private static Judge_Tsunagi m_judge_tsunagi = null;
		private static Judge_Result m_judge_result = null;

		/// <summary>
		/// Cleared by disposeInner and by onAgari, onRyukyoku, onTochuRyukyoku and onNagashiMangan.
		/// Update only evaluates tsunagi while this is true.
		/// </summary>
		private static bool m_is_in_kyoku = false;		//ツモ以降、アガリや流局の宣言フェーズまでの間に立つフラグ。

		/// <summary>
		/// A one-shot setting: Create passes it to GameParameters and then resets it to Default,
		/// and Dispose resets it too. It must therefore be set before each Create that needs it.
		/// </summary>
		public static GameParameters.StartupMode StartupMode = GameParameters.StartupMode.Default;

		//---------------------
		//Method

		public static bool IsFinishedIntroduction()
		{
			// If the host is not MISA or KOYAMA, or the commentator is not BABA, TSUCHIDA or IDE,
			// the method returns true at once. In that case it discards any false already found
			// for the host bit.
			bool isAllOK = true;


			//------------
			//Host確認
			switch (CurrentHost)
			{
				case Defines.HostType.MISA:
				case Defines.HostType.KOYAMA:
					//ok.
					break;

				default:
					//他の司会では出力先を選ばないので、常にOKを返す
					return true;
			}


			// Tests the host's bit. For example, host value 2 with IntroductionFlagHost = 0b100
			// gives a nonzero result, so the host counts as introduced.
			int result_host = IntroductionFlagHost & (1 << (int)CurrentHost);
			if (result_host == 0)
			{
				isAllOK = false;
			}



			//------------
			//Commentator確認
			switch (CurrentCommentator)
			{
				case Defines.CommentatorType.BABA:
				case Defines.CommentatorType.TSUCHIDA:
				case Defines.CommentatorType.IDE:
					//ok.
					break;

				default:
					//他の解説者では選ばないので、常にOKを返す
					return true;
			}


			int result_commentator = IntroductionFlagCommentator & (1 << (int)CurrentCommentator);
			if (result_commentator == 0)
			{
				isAllOK = false;
			}



			return isAllOK;
		}



		/// <summary>
		/// Marks the current host and commentator as introduced by setting their bits with OR, so
		/// repeated calls change nothing further.
		/// </summary>
		public static void UpdateIntroduction()
		{
			IntroductionFlagHost = IntroductionFlagHost | (1 << (int)CurrentHost);

			IntroductionFlagCommentator = IntroductionFlagCommentator | (1 << (int)CurrentCommentator);
		}



		public static void SetPresetValue(MJM.PaiNum in_painum)
		{
			if (m_voice_manager == null) return;

			m_voice_manager.SetPresetValue((uint)in_painum);
		}



		/// <summary>
		/// Returns false when no voice manager exists; otherwise it returns the voice manager's own
		/// result.
		/// </summary>
		public static bool RequestVoice(CVID in_voice_id, float in_wait, TalkEntryFlag in_flag, float in_wait_after_jicha_call = 0.0f)
		{
			if (m_voice_manager == null) return false;

			return m_voice_manager.RequestVoice(in_voice_id, in_wait, in_flag, in_wait_after_jicha_call);
		}



		/// <summary>
		/// IsVoiceLoaded is false when there is no voice manager, so that case also returns
		/// Failed_NoVoiceFile. RequestVoice's return value is ignored, so OK means only that the
		/// load check passed.
		/// </summary>
		public static CommentFuncResult RequestVoice_WithLoadCheck(CVID in_voice_id, float in_wait, TalkEntryFlag in_flag)
		{
			//読み込んでいないかチェック
			if (IsVoiceLoaded(in_voice_id) == false)
			{
				//読み込んでいない
				return CommentFuncResult.Failed_NoVoiceFile;
			}


			RequestVoice(in_voice_id, in_wait, in_flag, 0.0f);

			return CommentFuncResult.OK;
		}



		public static void requestSeatCallVoice(uint in_seat, Util.SeatCallKind in_kind, float in_wait, TalkEntryFlag in_flag)
		{
			CVID call_voice = Util.GetSeatCallVoice(in_seat, in_kind);

			// Seat-call voices are always requested with Gikan, SecondCategory and ThirdCategory
			// cleared; all other flags pass through unchanged.
			in_flag &= (~TalkEntryFlag.Gikan);			//座席呼びは上位フラグを落とす
			in_flag &= (~TalkEntryFlag.SecondCategory);
			in_flag &= (~TalkEntryFlag.ThirdCategory);

			RequestVoice(call_voice, in_wait, in_flag, 0.0f);
		}



		public static bool StartVoice()
		{
			if (m_voice_manager == null) return false;

			return m_voice_manager.StartVoice();
		}



		/// <summary>
		/// Returns an empty list rather than null when there is no flow manager.
		/// </summary>
		public static List<CommentTalkList> ListupTalk(CommentTalkList[] in_list, TalkCategoryMain in_main_category, TalkCategorySub in_sub_category)
		{
			if (m_flow_manager == null) return new List<CommentTalkList>();

			return m_flow_manager.ListupTalk(in_list, in_main_category, in_sub_category);
		}



		/// <summary>
		/// Reports TalkEnd when either the flow manager or the game parameters are missing, so
		/// callers treat the sub-flow as already finished.
		/// </summary>
		public static SubFlowResult CallSubFlowCommentary(CommentTalkList[] in_list_info, TalkCategoryMain in_main_category, TalkCategorySub in_sub_category = TalkCategorySub.MAX, bool in_link_enable = true)
		{
			if (m_flow_manager == null) return SubFlowResult.TalkEnd;

			if (m_game_param == null) return SubFlowResult.TalkEnd;

			return m_flow_manager.CallSubFlowCommentary(in_list_info, in_main_category, in_sub_category, in_link_enable);
		}



		public static GameParameters GameParam
		{
			get
			{
				return m_game_param;
			}
		}



		public static bool IsInKyoku
		{
			get
			{
				return m_is_in_kyoku;
			}
		}



		//************
		//Instance制御系
		public static void Create()
		{
			// Tears down any earlier instances first, so calling Create twice never leaves two
			// sets alive. Records is reset before the early-return checks, so it is cleared even
			// when nothing is built, for example because isAllReady fails or a replay is running.
			disposeInner();

			Records.Reset();

			//設定確認
			if (Config.isAllReady() == false) return;

			//リプレイ中は生成しない
			if (BribeVex.SpAPI.IsReplayGSE() == true) return;

			//ManagerのInstanceとIFの生成
			m_voice_manager = new VoiceManager();
			m_flow_manager = new FlowManager();

			//MJMの情報取得
			m_game_param = new GameParameters(StartupMode);
			// The startup mode is consumed here. If Create returns early above, the mode is not
			// reset and stays set until Dispose.
			StartupMode = GameParameters.StartupMode.Default;

			//JudgeCallのInstance生成
			m_judge_kaimaku = new Judge_Kaimaku();
			m_judge_opening = new Judge_Opening();
			m_judge_tsumo = new Judge_Tsumo();
			m_judge_tenpai = new Judge_Tenpai();
			m_judge_dahai = new Judge_Dahai();
			m_judge_other_dahai = new Judge_OtherDahai();
			m_judge_other_reach = new Judge_OtherReach();
			m_judge_naki = new Judge_Naki();
			m_judge_agari = new Judge_Agari();
			m_judge_ryukyoku = new Judge_Ryukyoku();
			m_judge_tsunagi = new Judge_Tsunagi();
			m_judge_result = new Judge_Result();

			m_is_in_kyoku = false;
		}



		public static void Dispose()
		{
			disposeInner();

			StartupMode = GameParameters.StartupMode.Default;
		}



		/// <summary>
		/// Only the voice manager, flow manager and game parameters have a Dispose call; the judges
		/// are simply released by setting them to null.
		/// </summary>
		private static void disposeInner()
		{
			m_is_in_kyoku = false;

			//disposeが要求されているのにInstanceがない時に、勝手にInstanceは作らない。
			if (m_voice_manager != null)
			{
				m_voice_manager.Dispose();
				m_voice_manager = null;
			}

			//disposeが要求されているのにInstanceがない時に、勝手にInstanceは作らない。
			if (m_flow_manager != null)
			{
				m_flow_manager.Dispose();
				m_flow_manager = null;
			}

			//disposeが要求されているのにInstanceがない時に、勝手にInstanceは作らない。
			if (m_game_param != null)
			{
				m_game_param.Dispose();
				m_game_param = null;
			}

			//disposeが要求されているのにInstanceがない時に、勝手にInstanceは作らない。
			if (m_judge_kaimaku != null)
			{
				m_judge_kaimaku = null;
			}

			//disposeが要求されているのにInstanceがない時に、勝手にInstanceは作らない。
			if (m_judge_opening != null)
			{
				m_judge_opening = null;
			}

			//disposeが要求されているのにInstanceがない時に、勝手にInstanceは作らない。
			if (m_judge_tsumo != null)
			{
				m_judge_tsumo = null;
			}

			//disposeが要求されているのにInstanceがない時に、勝手にInstanceは作らない。
			if (m_judge_tenpai != null)
			{
				m_judge_tenpai = null;
			}

			//disposeが要求されているのにInstanceがない時に、勝手にInstanceは作らない。
			if (m_judge_dahai != null)
			{
				m_judge_dahai = null;
			}

			//disposeが要求されているのにInstanceがない時に、勝手にInstanceは作らない。
			if (m_judge_other_dahai != null)
			{
				m_judge_other_dahai = null;
			}

			//disposeが要求されているのにInstanceがない時に、勝手にInstanceは作らない。
			if (m_judge_other_reach != null)
			{
				m_judge_other_reach = null;
			}

			//disposeが要求されているのにInstanceがない時に、勝手にInstanceは作らない。
			if (m_judge_naki != null)
			{
				m_judge_naki = null;
			}

			//disposeが要求されているのにInstanceがない時に、勝手にInstanceは作らない。
			if (m_judge_agari != null)
			{
				m_judge_agari = null;
			}

			//disposeが要求されているのにInstanceがない時に、勝手にInstanceは作らない。
			if (m_judge_ryukyoku != null)
			{
				m_judge_ryukyoku = null;
			}

			//disposeが要求されているのにInstanceがない時に、勝手にInstanceは作らない。
			if (m_judge_tsunagi != null)
			{
				m_judge_tsunagi = null;
			}

			//disposeが要求されているのにInstanceがない時に、勝手にInstanceは作らない。
			if (m_judge_result != null)
			{
				m_judge_result = null;
			}
		}



		/// <summary>
		/// Tsunagi is checked only during a kyoku and before the voice manager advances. The voice
		/// manager is updated on every call while it exists.
		/// </summary>
		public static void Update()
		{
			//繋ぎ必要条件を満たすか確認
			if (m_is_in_kyoku == true)
			{
				if (m_judge_tsunagi != null)
				{
					m_judge_tsunagi.CallCommentaryTsunagi();
				}
			}



			if (m_voice_manager != null)
			{
				m_voice_manager.Update();
			}
		}



		//************
		//VoiceArchive系
		public static bool IsVoiceLoaded(CVID in_voice_id)
		{
			if (m_voice_manager == null) return false;

			return m_voice_manager.IsVoiceLoaded(in_voice_id);
		}



		//************
		//VoicePlayedCounter系
		public static uint getNumOfVoicePlayedInKyoku(CVID in_voice)
		{
			if (m_voice_manager == null) return 0;

			// Counts requests still waiting in the entry list as well as played voices, so a voice
			// counts as soon as it is requested. For example, 1 played plus 1 queued returns 2.
			uint total = m_voice_manager.getNumOfVoicePlayedInKyoku(in_voice);			//再生済みの個数
			total = total + m_voice_manager.getNumOfVoiceInEntryList(in_voice);			//登録済みの個数

			return total;
		}



		//直前の局で放送したか
		public static uint getNumOfVoicePlayedInLastKyoku(CVID in_voice)
		{
			if (m_voice_manager == null) return 0;

			return m_voice_manager.getNumOfVoicePlayedInLastKyoku(in_voice);
		}



		public static uint getNumOfVoicePlayedInGame(CVID in_voice)
		{
			if (m_voice_manager == null) return 0;

			return m_voice_manager.getNumOfVoicePlayedInGame(in_voice);
		}



		public static float getQuietTime()
		{
			if (m_voice_manager == null) return 0;

			return m_voice_manager.QuietTime;
		}



		public static int getNumOfVoicePlayedTsunagiOutrance()
		{
			if (m_voice_manager == null) return 0;

			return m_voice_manager.m_voice_played_counter_tsunagi_outrance;
		}



		public static int getNumOfVoicePlayedTsunagiCommon()
		{
			if (m_voice_manager == null) return 0;

			return m_voice_manager.m_voice_played_counter_tsunagi_common;
		}



		public static int getNumOfVoicePlayedCommon()
		{
			if (m_voice_manager == null) return 0;

			return m_voice_manager.m_voice_played_counter_common;
		}



		/// <summary>
		/// Pre-increment returns the new count, so the first call in a counter's life returns 1.
		/// With no voice manager it returns 0 and nothing is counted.
		/// </summary>
		public static int addNumOfVoicePlayedFunc115()
		{
			if (m_voice_manager == null) return 0;

			return (++m_voice_manager.m_voice_played_counter_func115);
		}



		public static int addNumOfVoicePlayedFunc117()
		{
			if (m_voice_manager == null) return 0;

			return (++m_voice_manager.m_voice_played_counter_func117);
		}



		//Judge_Dahai:第46打牌算出関数呼び出し回数インクリメント
		public static int addNumOfVoicePlayedDahaiFunc46()
		{
			if (m_voice_manager == null) return 0;

			return (++m_voice_manager.m_voice_played_counter_dahai_func46);
		}



		//Judge_Dahai:第65打牌の算出関数呼び出し回数インクリメント
		public static int addNumOfVoicePlayedDahaiFunc65()
		{
			if (m_voice_manager == null) return 0;

			return (++m_voice_manager.m_voice_played_counter_dahai_func65);
		}



		//Judge_Dahai:アンパイ切り放送回数カウンター
		public static int getNumOfVoicePlayedDahaiAnpaigiri()
		{
			if (m_voice_manager == null) return 0;

			return m_voice_manager.m_voice_played_counter_dahai_anpaigiri;
		}



		public static void addNumOfVoicePlayedDahaiAnpaigiri()
		{
			if (m_voice_manager == null) return;

			m_voice_manager.m_voice_played_counter_dahai_anpaigiri ++;
		}



		//Judge_Dahai:【1198】自家以外がリーチ宣言している時のアンパイ切り取得関数 
		public static int getNumOfVoicePlayedDahaiAnyOneReachAnpai( PaiNum pn)
		{
			// CHK_PN guards the array index: an invalid tile reads as 0 here, and the matching add
			// method ignores it.
			if (m_voice_manager == null) return 0;

			if (Utility.CHK_PN(pn) == false) return 0;

			return m_voice_manager.m_voice_played_anyone_reach_anpai[(int)pn];
		}



		public static void addNumOfVoicePlayedDahaiAnyOneReachAnpai(PaiNum pn)
		{
			if (m_voice_manager == null) return;

			if (Utility.CHK_PN(pn) == false) return;

			m_voice_manager.m_voice_played_anyone_reach_anpai[(int)pn] ++;
		}



		//Judge_Dahai:【1200】アンパイ切り取得関数 
		public static int getNumOfVoicePlayedDahaiSomeOneReachAnpai(PaiNum pn)
		{
			if (m_voice_manager == null) return 0;

			if (Utility.CHK_PN(pn) == false) return 0;

			return m_voice_manager.m_voice_played_someone_reach_anpai[(int)pn];
		}



		//Judge_Dahai:【1200】アンパイ切り放送回数カウンター
		public static void addNumOfVoicePlayedDahaiSomeOneReachAnpai(PaiNum pn)
		{
			if (m_voice_manager == null) return;

			if (Utility.CHK_PN(pn) == false) return;

			m_voice_manager.m_voice_played_someone_reach_anpai[(int)pn] ++;
		}



		//Judge_Dahai:【1201】AnyOne（自家を除く）が聴牌した時のアンパイ切り取得関数 
		public static int getNumOfVoicePlayedDahaiReachAnpai(PaiNum pn)
		{
			if (m_voice_manager == null) return 0;

			if (Utility.CHK_PN(pn) == false) return 0;

			return m_voice_manager.m_voice_played_reach_anpai[(int)pn];
		}



		//Judge_Dahai:【1201】AnyOne（自家を除く）が聴牌した時のアンパイ切り放送回数カウンター
		public static void addNumOfVoicePlayedDahaiReachAnpai(PaiNum pn)
		{
			if (m_voice_manager == null) return;

			if (Utility.CHK_PN(pn) == false) return;

			m_voice_manager.m_voice_played_reach_anpai[(int)pn] ++;
		}



		//Judge_Dahai:【1203】自家以外がリーチ宣言の既通過スジ切り取得関数 
		public static int getNumOfVoicePlayedDahaiReachSuji(PaiNum pn)
		{
			if (m_voice_manager == null) return 0;

			if (Utility.CHK_PN(pn) == false) return 0;

			return m_voice_manager.m_voice_played_reach_suji[(int)pn];
		}



		//Judge_Dahai:【1203】自家以外がリーチ宣言の既通過スジ切り放送回数カウンター
		public static void addNumOfVoicePlayedDahaiReachSuji(PaiNum pn)
		{
			if (m_voice_manager == null) return;

			if (Utility.CHK_PN(pn) == false) return;

			m_voice_manager.m_voice_played_reach_suji[(int)pn] ++;
		}



		//Judge_Dahai:【1204】放送取得関数 
		public static int getNumOfVoicePlayedDahaiReach1Chance(PaiNum pn)
		{
			if (m_voice_manager == null) return 0;

			if (Utility.CHK_PN(pn) == false) return 0;

			return m_voice_manager.m_voice_played_reach_1chance[(int)pn];
		}



		//Judge_Dahai:【1204】放送回数カウンター
		public static void addNumOfVoicePlayedDahaiReach1Chance(PaiNum pn)
		{
			if (m_voice_manager == null) return;

			if (Utility.CHK_PN(pn) == false) return;

			m_voice_manager.m_voice_played_reach_1chance[(int)pn] ++;
		}



		public static void setNumOfVoicePlayedTsunagiOutrance()
		{
			if (m_voice_manager == null) return;

			// Increments and then wraps at the limit. With the limit of 2 the stored value goes 0,
			// 1, 0, 1 and so on.
			if ((++m_voice_manager.m_voice_played_counter_tsunagi_outrance) >= VOICE_PLYED_COUNTER_TSUNAGI_OUTRANCE_MAX)
			{
				//リセットする。
				m_voice_manager.m_voice_played_counter_tsunagi_outrance = 0;
			}
		}



		public static void setNumOfVoicePlayedTsunagiCommon()
		{
			if (m_voice_manager == null) return;

			// With the limit of 5 the stored value cycles through 0 to 4.
			if ((++m_voice_manager.m_voice_played_counter_tsunagi_common) >= VOICE_PLYED_COUNTER_TSUNAGI_COMMON_MAX)
			{
				//リセットする。
				m_voice_manager.m_voice_played_counter_tsunagi_common = 0;
			}
		}



		public static void setNumOfVoicePlayedCommon()
		{
			if (m_voice_manager == null) return;

			// Wraps against VOICE_PLYED_COUNTER_TSUNAGI_COMMON_MAX. With that value at 5, this
			// counter also cycles through 0 to 4.
			if ((++m_voice_manager.m_voice_played_counter_common) >= VOICE_PLYED_COUNTER_TSUNAGI_COMMON_MAX)
			{
				//リセットする。
				m_voice_manager.m_voice_played_counter_common = 0;
			}
		}



		//************
		//GameEvent受信系
		//InitKyoku開始前に呼ばれる
		public static void onInitKyoku()
		{
			// Reset order: the voice manager first, then the parameters, then the other-dahai
			// judge's per-kyoku state.
			if (m_voice_manager != null)
			{
				m_voice_manager.onInitKyoku();
			}

			if (m_game_param != null)
			{
				m_game_param.resetOnInitKyoku();
			}

			if (m_judge_other_dahai != null)
			{
				m_judge_other_dahai.onInitKyoku();
			}
		}



		//かいまくが呼ばれる直前に呼ばれる
		public static void onKyokuKaimaku()
		{
			if (m_voice_manager != null)
			{
				m_voice_manager.onKyokuKaimaku();
			}

			if (m_game_param != null)
			{
				// Seat scores and ranks are refreshed before the after-init reset and before the
				// first kaimaku commentary reads them.
				m_game_param.UpdateSeatInfoScoreRank();

				m_game_param.resetOnAfterInitKyoku();
			}

			if (m_judge_kaimaku != null)
			{
				m_judge_kaimaku.CallCommentaryKaimaku1();
			}
		}



		/// <summary>
		/// Second kaimaku stage, separate from onKyokuKaimaku, which calls CallCommentaryKaimaku1.
		/// </summary>
		public static void onKyokuStartDoraAuthInit()
		{
			if (m_judge_kaimaku != null)
			{
				m_judge_kaimaku.CallCommentaryKaimaku2();
			}
		}



		public static void onHaipaiEnd()
		{
			// Starting shanten and reversal info must be recorded before the opening judge runs,
			// because it reads them.
			if (m_game_param != null)
			{
				//配牌シャンテン数取得
				m_game_param.addMyHaipaiShantenNumInfo();

				//逆転情報の更新
				m_game_param.UpdateCurrentGyakutenInfo();
			}

			if (m_judge_opening != null)
			{
				m_judge_opening.CallCommentaryOpening();
			}
		}



		public static void onTsumo(uint in_seat, PaiData in_pd, ObjDisp.TSUMO_LEVEL in_tsumo_level)
		{
			if (m_is_in_kyoku == false)
			{
				//切り替わるタイミングが前後する懸念があるので、ツモ時に必要なら立てる
				m_is_in_kyoku = true;
			}



			if (m_game_param != null)
			{
				m_game_param.onTsumo(in_seat, in_pd, in_tsumo_level);
			}
		}



		public static void onJichaTsumo(bool in_is_agari_enable)
		{
			// Records shanten after the draw before the tsumo judge, which takes whether agari is
			// possible.
			if (m_game_param != null)
			{
				//ツモ直後シャンテン数取得
				m_game_param.addMyShantenNumInfo(DispManager.DispAction.TSUMO);
			}



			if (m_judge_tsumo != null)
			{
				m_judge_tsumo.CallCommentaryTsumo(in_is_agari_enable);
			}
		}



		public static void onDahai(uint in_seat, PaiData in_pd, bool in_is_reach, bool in_is_tsumogiri)
		{
			if (m_game_param != null)
			{
				//GameParametersにGameEvent情報を流す
				m_game_param.onDahai(in_seat, in_pd, in_is_reach, in_is_tsumogiri);
			}



			// Seat 0 is deferred to onAfterDahai. For the other seats, a reach discard goes only
			// to the other-reach judge and never to the other-dahai judge.
			if (in_seat == 0)
			{
				//自家の処理は onAfterDahai経由で行う
			}
			else
			{
				if (in_is_reach == true)
				{
					if (m_judge_other_reach != null)
					{
						m_judge_other_reach.CallCommentaryOtherReach();
					}
				}
				else
				{
					if (m_judge_other_dahai != null)
					{
						m_judge_other_dahai.CallCommentaryOtherDahai( in_seat, in_pd, in_is_tsumogiri );
					}
				}
			}
		}



		public static void onAfterDahai(uint in_seat)
		{
			if (m_game_param != null)
			{
				// Returns early until a discard is pending and the shanten calculation after the
				// discard has finished. The flags stay set, so a later call can retry.
				if (m_game_param.IsAfterDahai == false) return;

				ShantenWork work = m_game_param.getMyAfterDahaiShantenWork();
				if (work == null) return;

				if (work.IsDahaiShantenCalcFinished == false) return;

				// Only seat 0 gets shanten recording and the tenpai and dahai judges, with tenpai
				// running before dahai. Other seats only have the flags cleared.
				if (in_seat == 0)
				{
					//打牌シャンテン数取得
					m_game_param.addMyShantenNumInfo(DispManager.DispAction.DAHAI);

					if (m_judge_tenpai != null)
					{
						m_judge_tenpai.CallCommentaryTenpai(m_game_param.IsJustAfterReach);
					}

					if (m_judge_dahai != null)
					{
						m_judge_dahai.CallCommentaryAfterMyDahai();
					}
				}

				// Cleared only after the checks pass, so each discard is handled once.
				m_game_param.IsAfterNaki = false;
				m_game_param.IsAfterDahai = false;
				m_game_param.IsJustAfterReach = false;
			}
		}



		public static void onNakiMenuOpen(GameParameters.NakiMenuInfo info)
		{
			if (m_game_param != null)
			{
				m_game_param.onNakiMenuOpen(info);
			}

			if (m_judge_naki != null)
			{
				m_judge_naki.CallCommentaryOnNakiMenuOpen();
			}
		}



		public static void onNaki(GameParameters.NakiInfo info)
		{
			if (m_game_param != null)
			{
				m_game_param.onNaki(info);
			}

			if (m_judge_naki != null)
			{
				m_judge_naki.CallCommentaryNaki();
			}
		}



		public static void onNakiCancel(bool is_touched)
		{
			if (m_judge_naki != null)
			{
				m_judge_naki.CallCommentaryNakiCancel(is_touched);
			}
		}



		public static void onKandora()
		{
			if (m_judge_naki != null)
			{
				m_judge_naki.CallCommentaryNakiKandora();
			}
		}



		public static void onScoreDisplayParamReceived(Game.ScoreDisplayParam in_param)
		{
			if (m_game_param != null)
			{
				m_game_param.SetKyokuEndScoreInfo(in_param);
			}
		}



		public static void onBeforeAgariRyukyoku()
		{
			if (m_game_param != null)
			{
				m_game_param.ClearOldAgariInfo();
			}
		}



		public static void onAgari(uint in_agari_seat, UanAgariInfo in_uan_agari_info, bool in_is_ron)
		{
			// Leaves the kyoku first so Update stops running tsunagi. The agari seat is stored
			// before the agari judge reads it.
			m_is_in_kyoku = false;

			if (m_game_param != null)
			{
				m_game_param.addAgariSeat(in_agari_seat, in_uan_agari_info, in_is_ron);
			}

			if (m_judge_agari != null)
			{
				m_judge_agari.CallCommentaryAgari();
			}
		}



		public static void onAfterAgari()
		{
			if (m_judge_agari != null)
			{
				m_judge_agari.CallCommentaryAfterAgari();
			}
		}



		public static void onRyukyoku()
		{
			// The ryukyoku judge runs before GameParameters.onRyukyoku, the reverse of the order
			// used in onAgari.
			m_is_in_kyoku = false;

			if (m_judge_ryukyoku != null)
			{
				m_judge_ryukyoku.CallCommentaryRyukyoku();
			}

			if (m_game_param != null)
			{
				m_game_param.onRyukyoku();
			}
		}


		/// <summary>
		/// No commentary judge is called for an aborted draw; only the in-kyoku flag and the
		/// parameters are updated.
		/// </summary>
		public static void onTochuRyukyoku()
		{
			m_is_in_kyoku = false;

			if (m_game_param != null)
			{
				m_game_param.onTochuRyukyoku();
			}
		}



		public static void onNagashiMangan(bool isJichaAgari)
		{
			m_is_in_kyoku = false;

			// As with ryukyoku, the judge runs before the parameters record the nagashi mangan
			// result.
			if (m_judge_agari != null)
			{
				m_judge_agari.CallCommentaryOnNagashiMangan(isJichaAgari);
			}

			if (m_game_param != null)
			{
				m_game_param.onNagashiMangan(isJichaAgari);
			}
		}


		public static void onAgariMenu()
		{
			if (m_judge_agari != null)
			{
				m_judge_agari.CallCommentaryOnAgariMenu();
			}
		}



		public static void onAgariMenuClosed()
		{
			if (m_judge_agari != null)
			{
				m_judge_agari.CallCommentaryOnAgariMenuClosed();
			}
		}



		public static void onFinalScoreMove()
		{
			if (m_judge_result != null)
			{
				m_judge_result.CallCommentaryOnFinalScoreMove();
			}
		}



		public static void CancelPlayingVoice()
		{
			if (m_voice_manager != null)
			{
				// Stops the voice currently playing through the voice manager; with no voice
				// manager it does nothing.
				m_voice_manager.CancelVoice();
			}
		}
	}
}
