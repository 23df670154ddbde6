/*
 * Chooses spoken commentary when another seat declares reach. CallCommentaryOtherReach passes the
 * constructor-built list to Manager.CallSubFlowCommentary, starting at OTHER_REACH, and then calls
 * StartVoice. Each entry's third category names the group that follows it. This links OTHER_REACH
 * to REACH_KAISETSU, REACH_KAISETSU to REACH_SHIME, and REACH_SHIME to END, with the flags
 * Prio_Interrupt, Follow and Null for those three groups. Each judge tests the reach count, seat
 * info, rank, score or shanten from Manager.GameParam, and either returns a Failed_* result or
 * requests one voice.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Commentary
{
	public class Judge_OtherReach : IJudgeBase 
	{
		CommentTalkList[] m_talk_list;

		public Judge_OtherReach ()
		{
			// Only the first, OTHER_REACH group uses Prio_Interrupt.
			const TalkEntryFlag prio = TalkEntryFlag.Prio_Interrupt;

			List<CommentTalkList> temp_list = new List<CommentTalkList> ();

			// func1, func2, func3 and func4 each require an exact reach count: 4, 3, 2 and 1.
			// func_h_oya_osaekomi and func27 also require exactly one reach and are listed ahead
			// of func4.
			temp_list.Add(new CommentTalkList( new CommentFunction(func1),
			               TalkCategoryMain.OTHER_REACH, TalkCategorySub.MAX, TalkCategoryMain.REACH_KAISETSU,
			               prio));
			temp_list.Add(new CommentTalkList( new CommentFunction(func2),
			               TalkCategoryMain.OTHER_REACH, TalkCategorySub.MAX, TalkCategoryMain.REACH_KAISETSU,
			               prio));
			temp_list.Add(new CommentTalkList( new CommentFunction(func3),
			               TalkCategoryMain.OTHER_REACH, TalkCategorySub.MAX, TalkCategoryMain.REACH_KAISETSU,
			               prio));
			temp_list.Add(new CommentTalkList( new CommentFunction(func_h_oya_osaekomi),
			               TalkCategoryMain.OTHER_REACH, TalkCategorySub.MAX, TalkCategoryMain.REACH_KAISETSU,
			               prio));

			temp_list.Add(new CommentTalkList( new CommentFunction(func27),
			               TalkCategoryMain.OTHER_REACH, TalkCategorySub.MAX, TalkCategoryMain.REACH_KAISETSU,
			               prio));

			temp_list.Add(new CommentTalkList( new CommentFunction(func4),
			               TalkCategoryMain.OTHER_REACH, TalkCategorySub.MAX, TalkCategoryMain.REACH_KAISETSU,
			               prio));

			// ------------------------------------------------------------------
			// ここからリーチ開始説明項目.
			temp_list.Add (new CommentTalkList (new CommentFunction (func_c_kakeni_deta),
				TalkCategoryMain.REACH_KAISETSU, TalkCategorySub.MAX, TalkCategoryMain.REACH_SHIME,
				TalkEntryFlag.Follow));
			temp_list.Add (new CommentTalkList (new CommentFunction (func_c_mekuriai),
				TalkCategoryMain.REACH_KAISETSU, TalkCategorySub.MAX, TalkCategoryMain.REACH_SHIME,
				TalkEntryFlag.Follow));
			temp_list.Add (new CommentTalkList (new CommentFunction (func_c_koreha_pinch),
				TalkCategoryMain.REACH_KAISETSU, TalkCategorySub.MAX, TalkCategoryMain.REACH_SHIME,
				TalkEntryFlag.Follow));
			temp_list.Add (new CommentTalkList (new CommentFunction (func_c_top_murishinai),
				TalkCategoryMain.REACH_KAISETSU, TalkCategorySub.MAX, TalkCategoryMain.REACH_SHIME,
				TalkEntryFlag.Follow));
			temp_list.Add (new CommentTalkList (new CommentFunction (func_c_syoubu_ikunoka),
				TalkCategoryMain.REACH_KAISETSU, TalkCategorySub.MAX, TalkCategoryMain.REACH_SHIME,
				TalkEntryFlag.Follow));
			temp_list.Add (new CommentTalkList (new CommentFunction (func_c_oya_reach_keikai),
				TalkCategoryMain.REACH_KAISETSU, TalkCategorySub.MAX, TalkCategoryMain.REACH_SHIME,
				TalkEntryFlag.Follow));
			// func_c_douderuka has no test of its own, so only the voice request itself can make
			// it fail.
			temp_list.Add (new CommentTalkList (new CommentFunction (func_c_douderuka),
				TalkCategoryMain.REACH_KAISETSU, TalkCategorySub.MAX, TalkCategoryMain.REACH_SHIME,
				TalkEntryFlag.Follow));

			// ------------------------------------------------------------------
			temp_list.Add(new CommentTalkList( new CommentFunction(func_h_reach_gassen),
			               TalkCategoryMain.REACH_SHIME, TalkCategorySub.MAX, TalkCategoryMain.END,
			               TalkEntryFlag.Null));
			// This last group uses TalkEntryFlag.Null and ends the chain at END.
			temp_list.Add(new CommentTalkList( new CommentFunction(func19),
			               TalkCategoryMain.REACH_SHIME, TalkCategorySub.MAX, TalkCategoryMain.END,
			               TalkEntryFlag.Null));
			temp_list.Add(new CommentTalkList( new CommentFunction(func20),
			               TalkCategoryMain.REACH_SHIME, TalkCategorySub.MAX, TalkCategoryMain.END,
			               TalkEntryFlag.Null));

			m_talk_list = temp_list.ToArray ();
        }
		
		CommentFuncResult func27(CommentFuncArgs param)
		{
			if (Manager.GameParam.getNumOfReach() != 1)
			{
				return CommentFuncResult.Failed_InCheck;
			}

			// The reacher is taken from CurrentSeat here, whereas func_h_oya_osaekomi and
			// func_c_oya_reach_keikai use LatestDahaiInfo.Seat.
			uint lastReachSeat = Manager.GameParam.CurrentSeat;

			NORLATEC.MahjongDefine.Kaze lastReachKaze = Manager.GameParam.getPlayerKaze(lastReachSeat);

			if (lastReachKaze != NORLATEC.MahjongDefine.Kaze.Ton)
			{
				return CommentFuncResult.Failed_InCheck;
			}

			// Config.DELAY_FOR_REACH is passed only by the reach-count judges of the first group;
			// func_h_oya_osaekomi and the later groups pass 0.0f.
			return Manager.RequestVoice_WithLoadCheck( CVID.H_OYA_REACH_HAITTA, Config.DELAY_FOR_REACH, param.m_flag );
		}

		CommentFuncResult func4(CommentFuncArgs param)
		{
			if (Manager.GameParam.getNumOfReach() != 1)
			{
				return CommentFuncResult.Failed_InCheck;
			}
			return Manager.RequestVoice_WithLoadCheck( CVID.H_OPPREACH_KOKODE, Config.DELAY_FOR_REACH, param.m_flag );
		}

		CommentFuncResult func3(CommentFuncArgs param)
		{
			if (Manager.GameParam.getNumOfReach() != 2)
			{
				return CommentFuncResult.Failed_InCheck;
			}
			return Manager.RequestVoice_WithLoadCheck( CVID.H_TENPAI_OKKAKE_REACH, Config.DELAY_FOR_REACH, param.m_flag );
		}

		CommentFuncResult func2(CommentFuncArgs param)
		{
			if (Manager.GameParam.getNumOfReach() != 3)
			{
				return CommentFuncResult.Failed_InCheck;
			}
			return Manager.RequestVoice_WithLoadCheck( CVID.H_TENPAI_3GEN_REACH, Config.DELAY_FOR_REACH, param.m_flag );
		}

		CommentFuncResult func1(CommentFuncArgs param)
		{
			if (Manager.GameParam.getNumOfReach() != 4)
			{
				return CommentFuncResult.Failed_InCheck;
			}
			// Four reaches reuse H_OPPREACH_KOKODE, the same line func4 plays for a single reach.
			return Manager.RequestVoice_WithLoadCheck( CVID.H_OPPREACH_KOKODE, Config.DELAY_FOR_REACH, param.m_flag );
		}

		CommentFuncResult func19(CommentFuncArgs param)
		{
			// At most once per kyoku.
			if (Manager.getNumOfVoicePlayedInKyoku(CVID.H_OPPREACH_KOKOWO_SHINOGERUNOKA) > 0) {
				return CommentFuncResult.Failed_AlreadyTalked;
			}

			bool is_ok = false;
			
			// Either condition is enough: top rank (rank 0), or a shanten of 3 or more after the
			// discard. If the shanten query fails, only the rank counts.
			if (Manager.GameParam.getMyRank() == 0)
			{
				is_ok = true;
			} 

			int shanten;
			if (Manager.GameParam.getMyShantenNum_AfterDahai(out shanten))
			{
				if (shanten >= 3)
				{
					is_ok = true;
				}
			}

			if (!is_ok){
				return CommentFuncResult.Failed_InCheck;
			}

			return Manager.RequestVoice_WithLoadCheck( CVID.H_OPPREACH_KOKOWO_SHINOGERUNOKA, 0.0f, param.m_flag );
		}

		CommentFuncResult func20(CommentFuncArgs param)
		{
			if (Manager.getNumOfVoicePlayedInKyoku(CVID.H_OPPREACH_HATASHITE_OITSUKU) > 0)
			{
				return CommentFuncResult.Failed_AlreadyTalked;
			}

			bool is_ok = false;

			int shanten;
			// Needs both a rank below top and a shanten of 1 or 2. The && skips the shanten query
			// at rank 0, and no state satisfies both this and func19's condition.
			if ((Manager.GameParam.getMyRank() > 0) &&
			    Manager.GameParam.getMyShantenNum_AfterDahai(out shanten))
			{
				if (shanten == 1 || shanten == 2)
				{
					is_ok = true;
				}
			}
			
			if (!is_ok){
				return CommentFuncResult.Failed_InCheck;
			}

			return Manager.RequestVoice_WithLoadCheck(CVID.H_OPPREACH_HATASHITE_OITSUKU, 0.0f, param.m_flag );
		}

		CommentFuncResult func_h_oya_osaekomi(CommentFuncArgs param) {
			GameParameters game_param = Manager.GameParam;

			if (game_param.getNumOfReach() != 1) {
				return CommentFuncResult.Failed_InCheck;
			}


			// The reacher's seat comes from LatestDahaiInfo, and a failed TryGetSeatInfo is
			// reported as Failed_Other.
			uint lastReachSeat = game_param.LatestDahaiInfo.Seat;

			GameParameters.SeatInfo reached_player_info;

			if (game_param.TryGetSeatInfo(lastReachSeat, out reached_player_info) != true ) {
			    return( CommentFuncResult.Failed_Other );
			}

			if( reached_player_info.Kaze == NORLATEC.MahjongDefine.Kaze.Ton && reached_player_info.ReachedJunme < 6 ) {
				// 5巡目までの親リーチは指摘可能.
			} else {
				return CommentFuncResult.Failed_InCheck;
			}

			return Manager.RequestVoice_WithLoadCheck(CVID.H_OYANO_OSAEKOMI_HAITTA, 0.0f, param.m_flag );
		}

		CommentFuncResult func_c_kakeni_deta(CommentFuncArgs param)
		{
			GameParameters game_param = Manager.GameParam;

			// Shares its three-reach condition with func2, which sits in the earlier OTHER_REACH
			// group.
			if( game_param.getNumOfReach() != 3 ) {
				return CommentFuncResult.Failed_InCheck;
			}

			return Manager.RequestVoice_WithLoadCheck(CVID.C_OPPREACH_KAKENI_DETA, 0.0f, param.m_flag );
		}

		CommentFuncResult func_c_mekuriai(CommentFuncArgs param)
		{
			GameParameters game_param = Manager.GameParam;

			GameParameters.SeatInfo my_player_info;
		
			if( game_param.TryGetSeatInfo( 0 /* my seat */, out my_player_info ) != true ) {
				return CommentFuncResult.Failed_Other;
			}

			// ReachedJunme is 0 while seat 0 has not reached, so this fires only when the player
			// is in reach too.
			if( my_player_info.ReachedJunme == 0 ) {
				return CommentFuncResult.Failed_InCheck;
			}

			return Manager.RequestVoice_WithLoadCheck(CVID.C_OPPREACH_MEKURIAI, 0.0f, param.m_flag );
		}

		CommentFuncResult func_c_koreha_pinch(CommentFuncArgs param)
		{
		    GameParameters game_param = Manager.GameParam;

			GameParameters.SeatInfo my_player_info;

			if( game_param.TryGetSeatInfo( 0 /* my seat */, out my_player_info ) != true ) {
			    return( CommentFuncResult.Failed_Other );
			}

			// Fires while seat 0's score is below 8000: 7900 passes and 8000 fails.
			if( my_player_info.Score >= 8000 ) {
				return( CommentFuncResult.Failed_InCheck );
			}

		    return Manager.RequestVoice_WithLoadCheck(CVID.C_SFX_OPPREACH_KOREHA_PINCH, 0.0f, param.m_flag );
		}


		CommentFuncResult func_c_top_murishinai(CommentFuncArgs param)
		{
		    GameParameters game_param = Manager.GameParam;

		    if( game_param.getMyRank() != 0 ) {
		        return( CommentFuncResult.Failed_InCheck );
		    }

			GameParameters.SeatInfo my_player_info;

			if( game_param.TryGetSeatInfo( 0 /* my seat */, out my_player_info ) != true ) {
			    return( CommentFuncResult.Failed_Other );
			}

			if( my_player_info.ReachedJunme != 0 ) {
				// 自分が聴牌を逃した時のことを考えると,こちらのリーチ後にこの項目は流さない方が良い.
				return( CommentFuncResult.Failed_InCheck );
			}

		    // Needs a lead of at least 10000 over the seat at rank 1. For example, 35000 against
		    // 24000 gives 11000 and passes, while 33000 against 24000 gives 9000 and fails.
		    GameParameters.SeatInfo rank_two_player_info = game_param.GetSeatInfoByRank(1);
			
		    if( (my_player_info.Score - rank_two_player_info.Score) < 10000 ) {
		        return( CommentFuncResult.Failed_InCheck );
		    }

		    return Manager.RequestVoice_WithLoadCheck( CVID.C_SFX_OPPREACH_TOP_MURISHINAI, 0.0f, param.m_flag );
		}

		CommentFuncResult func_c_syoubu_ikunoka(CommentFuncArgs param)
		{
			GameParameters game_param = Manager.GameParam;

			int current_shanten;

			if( game_param.getMyShantenNum_AfterDahai(out current_shanten) != true ) {
				return( CommentFuncResult.Failed_Other );
			}

			// Accepts a shanten of 1 or 2 only, and below the check only up to junme 10; a failed
			// shanten query is Failed_Other.
			if( current_shanten < 1 || current_shanten > 2 ) {
				return( CommentFuncResult.Failed_InCheck );
			}

			int my_junme = game_param.getMyJunme();
			if( my_junme > 10 ) {
				return CommentFuncResult.Failed_InCheck;
			}

			return Manager.RequestVoice_WithLoadCheck( CVID.C_PLAYER_SYOUBU_IKUNOKA, 0.0f, param.m_flag );
		}

		CommentFuncResult func_c_oya_reach_keikai(CommentFuncArgs param)
		{
			GameParameters game_param = Manager.GameParam;

			uint lastReachSeat = game_param.LatestDahaiInfo.Seat;

			GameParameters.SeatInfo reached_player_info;
		
			if( game_param.TryGetSeatInfo( lastReachSeat, out reached_player_info ) != true ) {
				return CommentFuncResult.Failed_Other;
			}

			// Any dealer reach qualifies here, without the junme limit used by
			// func_h_oya_osaekomi.
			if( reached_player_info.Kaze != NORLATEC.MahjongDefine.Kaze.Ton ) {
				return CommentFuncResult.Failed_InCheck;
			}

			return Manager.RequestVoice_WithLoadCheck(CVID.C_OYA_REACH_KEIKAI, 0.0f, param.m_flag );
		}

		CommentFuncResult func_c_douderuka(CommentFuncArgs param)
		{
			// Requested unconditionally, so this entry acts as the group's catch-all line.
			return Manager.RequestVoice_WithLoadCheck(CVID.C_OPPREACH_PLAYER_DOUDERUKA, 0.0f, param.m_flag );
		}

		// リーチ合戦になったとき_他人リーチ
		CommentFuncResult func_h_reach_gassen(CommentFuncArgs param)
		{
			GameParameters game_param = Manager.GameParam;

			GameParameters.SeatInfo my_player_info;

			if( game_param.TryGetSeatInfo( 0 /* my seat */, out my_player_info ) != true ) {
			    return( CommentFuncResult.Failed_Other );
			}

			// Same own-reach test as func_c_mekuriai.
			if( my_player_info.ReachedJunme == 0 ) {
				return( CommentFuncResult.Failed_InCheck );
			}

			return( Manager.RequestVoice_WithLoadCheck(CVID.H_OPPREACH_REACH_GASSEN, 0.0f, param.m_flag) );
		}

		public CommentTalkList[] TalkList
		{
			get
			{
				return m_talk_list;
			}
		}

		public void CallCommentaryOtherReach()
		{
			if (Manager.GameParam == null) {
				return;
			}

			if (GameConsole.isAgariButtonActive()) {
				return;
			}

			// The sub-flow result is not checked; StartVoice runs after it either way.
			Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.OTHER_REACH, TalkCategorySub.MAX, true);
			Manager.StartVoice();
		}
	}
}
