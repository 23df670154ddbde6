/*
 * Voices the opening of a hand: a table of three talk entries pairs each handler with a main
 * category and entry flags, and the public Call methods ask Manager to run the entries for given
 * categories and then start playback. The handlers read round state from Manager.GameParam, pick
 * voice IDs and queue them through Manager.RequestVoice. Each handler reports failure when
 * GameParam is null.
 */
using MJM; // PaiNum
using NORLATEC; // MahjongDefine
using System; // Enum
using System.Collections.ObjectModel; // Collections.ReadOnlyCollection

namespace Commentary
{
	/// <summary>
	/// 開幕時の実況用クラス
	/// </summary>
	public class Judge_Kaimaku : IJudgeBase
	{
		/// <summary>
		/// Built once in the constructor and handed to Manager both through TalkList and by the
		/// Call methods.
		/// </summary>
		private CommentTalkList[] m_talk_list;

		/// <summary>
		/// Judge_Kaimaku 用コンストラクタです
		/// </summary>
		public Judge_Kaimaku()
		{
			// The first entry carries only POS_GAME_START; the dora and player entries also carry
			// POS_NORMAL.
			m_talk_list = new CommentTalkList[3]
			{
				new CommentTalkList(func1, TalkCategoryMain.KAIMAKU_KYOKU,    TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.POS_GAME_START),
				new CommentTalkList(func3, TalkCategoryMain.KAIMAKU_DORA,     TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.POS_GAME_START | TalkEntryFlag.POS_NORMAL),
				new CommentTalkList(func4, TalkCategoryMain.KAIMAKU_PLAYER,   TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.POS_GAME_START | TalkEntryFlag.POS_NORMAL)
			};
		}


		/// <summary>
		/// Queues the wind-and-hand-number voice, then a repeat-count voice when the count is above
		/// zero.
		/// </summary>
		CommentFuncResult func1(CommentFuncArgs param)
		{
			if (Manager.GameParam == null)
			{
				return CommentFuncResult.Failed_Other;
			}

			//場風と局数を取ってくる
			MahjongDefine.Kaze baKaze = Manager.GameParam.getBaKaze();
			int baKyoku = Manager.GameParam.getBaKyoku();
			int baHonba = Manager.GameParam.getBaHonba();

			CVID[] kyoku_ton = { CVID.H_TON_1_KYOKU, CVID.H_TON_2_KYOKU, CVID.H_TON_3_KYOKU, CVID.H_TON_4_KYOKU };
			CVID[] kyoku_nan = { CVID.H_NAN_1_KYOKU, CVID.H_NAN_2_KYOKU, CVID.H_NAN_3_KYOKU, CVID.H_NAN_4_KYOKU };
			CVID[] kyoku_sha = { CVID.H_SHA_1_KYOKU, CVID.H_SHA_2_KYOKU, CVID.H_SHA_3_KYOKU, CVID.H_TON_4_KYOKU }; //TON4と4はにている となんとなく追加
			CVID[] kyoku_pei = { CVID.H_PEI_1_KYOKU, CVID.H_PEI_2_KYOKU, CVID.H_PEI_3_KYOKU, CVID.H_PEI_4_KYOKU };

			// Keeps the index inside the four-slot tables, so a hand number of 0 uses slot 1 and 5
			// uses slot 4.
			baKyoku = UnityEngine.Mathf.Clamp(baKyoku, 1, 4);

			CVID cvidHandle = CVID.NULL;
			switch (baKaze)
			{
			case MahjongDefine.Kaze.Ton: { cvidHandle = kyoku_ton[baKyoku - 1]; } break;
			case MahjongDefine.Kaze.Nan: { cvidHandle = kyoku_nan[baKyoku - 1]; } break;
			case MahjongDefine.Kaze.Sha: { cvidHandle = kyoku_sha[baKyoku - 1]; } break;
			case MahjongDefine.Kaze.Pei: { cvidHandle = kyoku_pei[baKyoku - 1]; } break;
			// An unlisted wind leaves cvidHandle at NULL, so no hand voice is queued, but the
			// repeat-count voice below can still play.
			default: { } break;
			}


			if (cvidHandle != CVID.NULL)
			{
				if (Manager.IsVoiceLoaded(cvidHandle) == false)
				{
					return CommentFuncResult.Failed_NoVoiceFile;
				}
				Manager.RequestVoice(cvidHandle, 1.0f, param.m_flag);
			}


			//連荘がそれ以外だったらその音声も流します
			if (baHonba > 0)
			{
				// Indexed directly by the count, with slot 0 unused; a count of 3 gives H_3_HONBA.
				CVID[] honba_cvids = { CVID.NULL, CVID.H_1_HONBA, CVID.H_2_HONBA, CVID.H_3_HONBA, CVID.H_4_HONBA, CVID.H_5HONBA, CVID.H_6HONBA, CVID.H_7HONBA, CVID.H_8HONBA, CVID.H_9HONBA, CVID.H_10HONBA };
				CVID honba_cvid;
				if (baHonba < honba_cvids.Length) { // 1 本場から 10 本場の音声がます
					honba_cvid = honba_cvids[baHonba];
				}
				else{ // 一応それ以上の場合にも備えておく
					// A count of 11 or more falls past the table and uses this single voice.
					honba_cvid = CVID.H_10HONBA_OVER;
				}

				// This return can come after the hand voice was already queued above.
				if (Manager.IsVoiceLoaded(honba_cvid) == false)
				{
					return CommentFuncResult.Failed_NoVoiceFile;
				}

				Manager.RequestVoice(honba_cvid, 0.0f, param.m_flag);
			}


			return CommentFuncResult.OK;
		}

		CommentFuncResult func3(CommentFuncArgs param)
		{
			if (Manager.GameParam == null)
			{
				return CommentFuncResult.Failed_Other;
			}

			PaiNum shinDora = Manager.GameParam.getShinDora();
			// The tile is stored before the request so the value-bearing voice can read it.
			Manager.SetPresetValue(shinDora);
			Manager.RequestVoice(CVID.H_VAL_DORA_PAINUM, 0.0f, param.m_flag);

			return CommentFuncResult.OK;
		}

		CommentFuncResult func4(CommentFuncArgs param)
		{
			if (Manager.GameParam == null)
			{
				return CommentFuncResult.Failed_Other;
			}

			// プレイヤーの風取得
			MahjongDefine.Kaze kaze = Manager.GameParam.getPlayerKaze(0);

			// KAZE順
			CVID[] kaze_cvids = { CVID.H_PLAYER_OYA, CVID.H_PLAYER_NAN, CVID.H_PLAYER_SHA, CVID.H_PLAYER_PEI };
			// Indexes by the wind's integer value, so a value outside 0 to 3 throws.
			CVID kaze_cvid = kaze_cvids[(int)kaze];

			if (Manager.IsVoiceLoaded(kaze_cvid) == false)
			{
				return CommentFuncResult.Failed_NoVoiceFile;
			}
			Manager.RequestVoice(kaze_cvid, 0.0f, param.m_flag);

			return CommentFuncResult.OK;
		}


		public CommentTalkList[] TalkList
		{
			get { return m_talk_list; }
		}

		//風と局数
		public void CallCommentaryKaimaku1()
		{
			// Runs only the KAIMAKU_KYOKU entry before playback starts.
			Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.KAIMAKU_KYOKU, TalkCategorySub.MAX, true);
			Manager.StartVoice();
		}

		//ドラとプレイヤーの風
		public void CallCommentaryKaimaku2()
		{
			// Dora is queued before the player wind, so playback follows that order.
			Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.KAIMAKU_DORA, TalkCategorySub.MAX, true);
			Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.KAIMAKU_PLAYER, TalkCategorySub.MAX, true);
			Manager.StartVoice();
		}

		public void CallCommentaryKaimaku3()
		{

		}
	}
}
