/*
 * Picks spoken commentary when a seat other than the player's discards. CallCommentaryOtherDahai
 * stores the discarding seat, the tile and the tsumogiri flag in fields. It then asks
 * Manager.CallSubFlowCommentary to try the constructor-built entries one sub-category at a time,
 * moving to the next only while the result is still Failed. Each judge function reads those fields
 * and the shared game state, and either returns a Failed_* result or requests one voice, usually
 * after a seat call. The genbutsu rotation counter lives across discards and is reset by
 * onInitKyoku.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Commentary
{
	public class Judge_OtherDahai : IJudgeBase
	{
		/// <summary>
		/// Built once in the constructor, then handed to the Manager on every discard and exposed
		/// through TalkList.
		/// </summary>
		CommentTalkList[] m_talk_list;

		/// <summary>
		/// Set by CallCommentaryOtherDahai before any sub-flow runs; the judges use it to read that
		/// seat's discard history and melds and to target the seat call.
		/// </summary>
		uint m_dahai_seat;

		MJM.PaiData m_last_dahai;

		/// <summary>
		/// Only func40 reads this field; func_h_awaseuchi checks LatestDahaiInfo.IsTsumogiri
		/// instead.
		/// </summary>
		bool m_is_tsumogiri;

		/// <summary>
		/// One rotating counter per CommonTalkKind value, so the array length must cover every enum
		/// value used as an index.
		/// </summary>
		int[] m_common_talk_count = new int[1];

		enum CommonTalkKind
		{
			GenbutsuOtoshi = 0,
		}


		public Judge_OtherDahai ()
		{
			// Every entry here shares this NeverFollow flag and names END as its follow category.
			const TalkEntryFlag prio = TalkEntryFlag.NeverFollow;

			List<CommentTalkList> temp_list = new List<CommentTalkList> ();

			
			temp_list.Add (new CommentTalkList (new CommentFunction (func_h_awaseuchi),
				TalkCategoryMain.OTHER_DAHAI_START, TalkCategorySub.OTHER_DAHAI_AWASE_UCHI, TalkCategoryMain.END,
				prio));
			temp_list.Add (new CommentTalkList (new CommentFunction (func_h_dora_kabutta),
				TalkCategoryMain.OTHER_DAHAI_START, TalkCategorySub.OTHER_DAHAI_DORA, TalkCategoryMain.END,
				prio));


			temp_list.Add (new CommentTalkList (new CommentFunction (func14_15_16),
				TalkCategoryMain.OTHER_DAHAI_START, TalkCategorySub.OTHER_DAHAI_PL_REACH_DEFENSIVE, TalkCategoryMain.END,
				prio));

			// The awase-uchi and dora checks are registered a second time under
			// PL_REACH_DEFENSIVE, so they can also fire when only that sub-category is requested.
			temp_list.Add (new CommentTalkList (new CommentFunction (func_h_awaseuchi),
				TalkCategoryMain.OTHER_DAHAI_START, TalkCategorySub.OTHER_DAHAI_PL_REACH_DEFENSIVE, TalkCategoryMain.END,
				prio));
			temp_list.Add (new CommentTalkList (new CommentFunction (func_h_dora_kabutta),
				TalkCategoryMain.OTHER_DAHAI_START, TalkCategorySub.OTHER_DAHAI_PL_REACH_DEFENSIVE, TalkCategoryMain.END,
				prio));

			

			// The ILLEGAL and OTHER groups are requested only when nobody has declared reach.
			temp_list.Add (new CommentTalkList (new CommentFunction (func_h_chunchanpai),
				TalkCategoryMain.OTHER_DAHAI_START, TalkCategorySub.OTHER_DAHAI_ILLEGAL, TalkCategoryMain.END,
				prio));
			temp_list.Add (new CommentTalkList (new CommentFunction (func34),
				TalkCategoryMain.OTHER_DAHAI_START, TalkCategorySub.OTHER_DAHAI_ILLEGAL, TalkCategoryMain.END,
				prio));
			temp_list.Add (new CommentTalkList (new CommentFunction (func35),
				TalkCategoryMain.OTHER_DAHAI_START, TalkCategorySub.OTHER_DAHAI_ILLEGAL, TalkCategoryMain.END,
				prio));
			temp_list.Add (new CommentTalkList (new CommentFunction (func36),
				TalkCategoryMain.OTHER_DAHAI_START, TalkCategorySub.OTHER_DAHAI_ILLEGAL, TalkCategoryMain.END,
				prio));

			
			
			temp_list.Add (new CommentTalkList (new CommentFunction (func_c_kan_shinai),
				TalkCategoryMain.OTHER_DAHAI_START, TalkCategorySub.OTHER_DAHAI_OTHER, TalkCategoryMain.END,
				prio));
			temp_list.Add (new CommentTalkList (new CommentFunction (func40),
				TalkCategoryMain.OTHER_DAHAI_START, TalkCategorySub.OTHER_DAHAI_OTHER, TalkCategoryMain.END,
				prio));

			m_talk_list = temp_list.ToArray ();
		}

		/*
		[共通処理]
		項目14,15,16で使用.
		*/
		CommentFuncResult func14_15_16(CommentFuncArgs param)
		{
			// Seat 0 is the player's own seat throughout this class; the discard only qualifies if
			// it also appears in seat 0's discards.
			Game.Player.PlayerBase player_one = Manager.GameParam.getRefPlayerBySeat(0);

			List<MJM.PaiNum> genbutsu_list = player_one.bakyou.my_sutehai;
			bool is_my_genbutsu = false;
			// This is plain enum equality, unlike the comparePaiNumWithoutRED5 matching used by
			// the other judges here.
			foreach (MJM.PaiNum pai_num in genbutsu_list)
			{
				if (pai_num == m_last_dahai.paiNum)
				{
					is_my_genbutsu = true;
					break;
				}
			}
			if (!is_my_genbutsu)
			{
				// 現物である時にしか該当しない項目14-16.
				return CommentFuncResult.Failed_InCheck;
			}

			CVID[] genbutsu_otoshi_list = new CVID[]{
				CVID.H_SUF_OPPDAHAI_GENBUTSU,
				CVID.H_SUF_OPPDAHAI_REACH_KEIKAI,
				CVID.H_SUF_OPPDAHAI_SHINCHOU
			};

			// Rotates through the three lines: counts 0, 1, 2 and 3 pick GENBUTSU, REACH_KEIKAI,
			// SHINCHOU, then GENBUTSU again. The counter advances before the already-played check,
			// so a blocked line is passed over on the next call instead of being retried.
			CVID target_cvid = genbutsu_otoshi_list[m_common_talk_count[(int)CommonTalkKind.GenbutsuOtoshi] % genbutsu_otoshi_list.Length];
			++m_common_talk_count[(int)CommonTalkKind.GenbutsuOtoshi];

			if (Manager.getNumOfVoicePlayedInKyoku(target_cvid) > 0)
			{
				return CommentFuncResult.Failed_AlreadyTalked;
			}


			TalkEntryFlag first_flag = param.m_flag; // 括弧で先頭のみ付いているので,このタイミングで.

			// The seat call is requested with the caller's full flag. PrioChecker is then cleared,
			// so only the first of the two requests carries it. The other judges in this class
			// repeat this two-step pattern, except func_c_kan_shinai.
			Manager.requestSeatCallVoice(m_dahai_seat, Util.SeatCallKind.CallOfHost, 0.0f, first_flag);
			first_flag &= ~TalkEntryFlag.PrioChecker;
			return Manager.RequestVoice_WithLoadCheck(target_cvid, 0.0f, first_flag);
		}

		/// <summary>
		/// Shared by func34, func35 and func36. It needs at least five discards and looks at the
		/// four entries just before the newest. At least three of them must be in the given suit,
		/// and at least two must be 3 to 7 of it. Example: a history ending 2m,5m,9s,7m,4m checks
		/// 7m,9s,5m,2m. That gives 3 in the suit and 2 in range, so it returns true.
		/// </summary>
		bool check_common_34_35_36(MJM.PaiCol in_paicol)
		{
			// The bounds start as manzu and are overwritten for souzu or pinzu. The range tests
			// assume each suit's PaiNum values run consecutively from 1 to 9.
			MJM.PaiNum START_1 = MJM.PaiNum.PN_MAN_1;
			MJM.PaiNum END_9 = MJM.PaiNum.PN_MAN_9;

			MJM.PaiNum START_3 = MJM.PaiNum.PN_MAN_3;
			MJM.PaiNum END_7 = MJM.PaiNum.PN_MAN_7;

			if (in_paicol == MJM.PaiCol.PC_MANZU)
			{
			}
			else if (in_paicol == MJM.PaiCol.PC_SOUZU)
			{
				START_1 = MJM.PaiNum.PN_SOU_1;
				END_9 = MJM.PaiNum.PN_SOU_9;
				START_3 = MJM.PaiNum.PN_SOU_3;
				END_7 = MJM.PaiNum.PN_SOU_7;
			}
			else if (in_paicol == MJM.PaiCol.PC_PINZU)
			{
				START_1 = MJM.PaiNum.PN_PIN_1;
				END_9 = MJM.PaiNum.PN_PIN_9;
				START_3 = MJM.PaiNum.PN_PIN_3;
				END_7 = MJM.PaiNum.PN_PIN_7;
			}
			else
			{
				// Any other colour, such as honour tiles, never qualifies.
				return false;
			}

			Game.Player.PlayerBase opponent_player = Manager.GameParam.getRefPlayerBySeat(m_dahai_seat);
			List<MJM.PaiNum> dahai_hist = opponent_player.bakyou.my_sutehai;

			if (dahai_hist.Count < 5)
			{
				return false;
			}

			int num_of_manzu_first_three = 0;
			int num_of_manzu_lower_four = 0;

			for (int i=0; i<4; ++i)
			{
				// For i from 0 to 3 this reads indices Count-2 down to Count-5, skipping the
				// newest entry. The Count < 5 check above keeps every index in range.
				MJM.PaiNum pai_num = dahai_hist[dahai_hist.Count - 2 - i];
				if (pai_num >= START_1 && pai_num <= END_9)
				{
					num_of_manzu_first_three++;
				}

				if (pai_num >= START_3 && pai_num <= END_7)
				{
					num_of_manzu_lower_four++;
				}
			}

			if (num_of_manzu_first_three < 3 || num_of_manzu_lower_four < 2)
			{
				return false;
			}

			return true;
		}

		CommentFuncResult func34(CommentFuncArgs param)
		{
			if (Manager.getNumOfVoicePlayedInKyoku(CVID.H_SUF_OPPDAHAI_RENDA_MANZU) > 0)
			{
				// 基準の見直しが入ったとしても同じ条件では鳴らないように.
				return CommentFuncResult.Failed_AlreadyTalked;
			}

			// Only the manzu variant is blocked when IsSanma() is true; func35 and func36 have no
			// such check.
			if (MJM.GameModeUtil.IsSanma())
			{
				return CommentFuncResult.Failed_InCheck;
			}

			// 項目34
			if (!NORLATEC.Utility.IS_MANZU(m_last_dahai.paiNum))
			{
				return CommentFuncResult.Failed_InCheck;
			}

			if (!check_common_34_35_36(MJM.PaiCol.PC_MANZU))
			{
				return CommentFuncResult.Failed_InCheck;
			}

			TalkEntryFlag first_flag = param.m_flag; // 括弧で先頭のみ付いているので,このタイミングで.

			Manager.requestSeatCallVoice(m_dahai_seat, Util.SeatCallKind.CallOfHost, 0.0f, first_flag);
			first_flag &= ~TalkEntryFlag.PrioChecker;
			return Manager.RequestVoice_WithLoadCheck(CVID.H_SUF_OPPDAHAI_RENDA_MANZU, 0.0f, first_flag);
		}

		CommentFuncResult func35(CommentFuncArgs param)
		{
			if (Manager.getNumOfVoicePlayedInKyoku(CVID.H_SUF_OPPDAHAI_RENDA_SOUZU) > 0)
			{
				// 基準の見直しが入ったとしても同じ条件では鳴らないように.
				return CommentFuncResult.Failed_AlreadyTalked;
			}

			// 項目35
			if (!NORLATEC.Utility.IS_SOUZU(m_last_dahai.paiNum))
			{
				return CommentFuncResult.Failed_InCheck;
			}

			if (!check_common_34_35_36(MJM.PaiCol.PC_SOUZU))
			{
				return CommentFuncResult.Failed_InCheck;
			}

			TalkEntryFlag first_flag = param.m_flag; // 括弧で先頭のみ付いているので,このタイミングで.

			Manager.requestSeatCallVoice(m_dahai_seat, Util.SeatCallKind.CallOfHost, 0.0f, first_flag);
			first_flag &= ~TalkEntryFlag.PrioChecker;
			return Manager.RequestVoice_WithLoadCheck(CVID.H_SUF_OPPDAHAI_RENDA_SOUZU, 0.0f, first_flag);
		}

		CommentFuncResult func36(CommentFuncArgs param)
		{
			if (Manager.getNumOfVoicePlayedInKyoku(CVID.H_SUF_OPPDAHAI_RENDA_PINZU) > 0)
			{
				// 基準の見直しが入ったとしても同じ条件では鳴らないように.
				return CommentFuncResult.Failed_AlreadyTalked;
			}

			if (!NORLATEC.Utility.IS_PINZU(m_last_dahai.paiNum))
			{
				return CommentFuncResult.Failed_InCheck;
			}

			if (!check_common_34_35_36(MJM.PaiCol.PC_PINZU))
			{
				return CommentFuncResult.Failed_InCheck;
			}

			TalkEntryFlag first_flag = param.m_flag; // 括弧で先頭のみ付いているので,このタイミングで.

			Manager.requestSeatCallVoice(m_dahai_seat, Util.SeatCallKind.CallOfHost, 0.0f, first_flag);
			first_flag &= ~TalkEntryFlag.PrioChecker;
			return Manager.RequestVoice_WithLoadCheck(CVID.H_SUF_OPPDAHAI_RENDA_PINZU, 0.0f, first_flag);
		}

		// 項目40
		CommentFuncResult func40(CommentFuncArgs param)
		{
			// Fires when the last two history entries are the same PaiNum and the one before them
			// differs. For example, ...,3p,6s,6s passes, while 6s,6s,6s fails. It applies to hand
			// discards only.
			if (m_is_tsumogiri)
			{
				return CommentFuncResult.Failed_InCheck;
			}

			Game.Player.PlayerBase opponent_player = Manager.GameParam.getRefPlayerBySeat(m_dahai_seat);
			List<MJM.PaiNum> dahai_hist = opponent_player.bakyou.my_sutehai;

			// A history shorter than two counts as Failed_Other rather than Failed_InCheck.
			if (dahai_hist.Count < 2)
			{
				return CommentFuncResult.Failed_Other;
			}

			if (dahai_hist[dahai_hist.Count - 1] != dahai_hist[dahai_hist.Count - 2])
			{
				return CommentFuncResult.Failed_InCheck;
			}

			if (dahai_hist.Count >= 3)
			{
				if (dahai_hist[dahai_hist.Count - 2] == dahai_hist[dahai_hist.Count - 3])
				{
					return CommentFuncResult.Failed_InCheck;
				}
			}

			// The already-played check comes after the pattern tests here. A failed pattern
			// therefore reports Failed_InCheck even once the line has been used in this kyoku.
			if (Manager.getNumOfVoicePlayedInKyoku(CVID.H_SUF_OPPDAHAI_TOITSU_OTOSHI) > 0)
			{
				return CommentFuncResult.Failed_AlreadyTalked;
			}

			TalkEntryFlag first_flag = param.m_flag; // 括弧で先頭のみ付いているので,このタイミングで.

			Manager.requestSeatCallVoice(m_dahai_seat, Util.SeatCallKind.CallOfHost, 0.0f, first_flag);
			first_flag &= ~TalkEntryFlag.PrioChecker;
			return Manager.RequestVoice_WithLoadCheck(CVID.H_SUF_OPPDAHAI_TOITSU_OTOSHI, 0.0f, first_flag);
		}

		CommentFuncResult func_h_awaseuchi(CommentFuncArgs param) {
			GameParameters game_param = Manager.GameParam;

            // Only an honour tile or a dora gets past this point; anything else fails before any
            // seat lookup.
            if( NORLATEC.Utility.IS_JIHAI( this.m_last_dahai.paiNum ) || game_param.isDora( this.m_last_dahai, false ) ) {
                // pass through if honour tile or dora is discarded
            }
            else {
                return( CommentFuncResult.Failed_InCheck );
            }

			if( game_param.LatestDahaiInfo.IsTsumogiri ) {
				return( CommentFuncResult.Failed_InCheck );
			}

			Game.Player.PlayerBase current_player = game_param.getRefPlayerBySeat( m_dahai_seat );

			if( current_player == null ) {
				return CommentFuncResult.Failed_Other;
			}

            // The discarder must be at junme 6 or later.
            if( current_player.junme < 6 ) {
				return CommentFuncResult.Failed_InCheck;
			}

			// Compares against the newest discard of seat (seat+3)%4, falling back to (seat+2)%4
			// when that seat has no player. For seat 1 that means seat 0, then seat 3.
			Game.Player.PlayerBase opponent = game_param.getRefPlayerBySeat((m_dahai_seat + 3) % 4);
			
			if (opponent == null) {
                opponent = game_param.getRefPlayerBySeat((m_dahai_seat + 2) % 4);

                if (opponent == null)
                {
                    return CommentFuncResult.Failed_Other;
                }
			}

			List<MJM.PaiNum> opponent_list = opponent.bakyou.my_sutehai;
			// The match uses comparePaiNumWithoutRED5 rather than ==.
			if (!ObjDisp.PaiControlUtil.comparePaiNumWithoutRED5(opponent_list[opponent_list.Count - 1], m_last_dahai.paiNum))
             {
                return CommentFuncResult.Failed_InCheck;
			}

			{
				TalkEntryFlag first_flag = param.m_flag;  // 括弧で先頭のみ付いているので,このタイミングで.
				
				Manager.requestSeatCallVoice(m_dahai_seat, Util.SeatCallKind.CallOfHost, 0.0f, first_flag);
				first_flag &= ~TalkEntryFlag.PrioChecker;
				
				 return( Manager.RequestVoice_WithLoadCheck( CVID.H_SUF_OPPDAHAI_AWASEUCHI, 0.0f, first_flag ) );
			}
		}

		CommentFuncResult func_h_dora_kabutta(CommentFuncArgs param) {
			GameParameters game_param = Manager.GameParam;

			// Fires only when the discard is a dora and the discarder's history holds exactly two
			// entries of that kind that are also dora. A count of one or three fails.
			if( game_param.isDora( this.m_last_dahai, false ) != true ) {
				return CommentFuncResult.Failed_InCheck;
			}

			Game.Player.PlayerBase current_player = game_param.getRefPlayerBySeat( m_dahai_seat );

			if( current_player == null ) {
				return CommentFuncResult.Failed_Other;
			}
		
			int doraKindCount = 0;

			List<MJM.PaiNum> opponent_list = current_player.bakyou.my_sutehai;
			foreach (MJM.PaiNum elem in opponent_list) {
				// Each history entry is wrapped in a new PaiData so isDora can test it the same
				// way as m_last_dahai.
				if(( ObjDisp.PaiControlUtil.comparePaiNumWithoutRED5( elem, this.m_last_dahai.paiNum ) == true ) &&
                    (game_param.isDora( new MJM.PaiData( elem ), false ) == true ) ) {
                    doraKindCount++;
				}
			}

            if( doraKindCount != 2 ) {
				return CommentFuncResult.Failed_InCheck;
			}

			{
				TalkEntryFlag first_flag = param.m_flag;  // 括弧で先頭のみ付いているので,このタイミングで.
				
				Manager.requestSeatCallVoice(m_dahai_seat, Util.SeatCallKind.CallOfHost, 0.0f, first_flag);
				first_flag &= ~TalkEntryFlag.PrioChecker;
				
				return Manager.RequestVoice_WithLoadCheck( CVID.H_SUF_OPPDAHAI_DORA_KABUTTA, 0.0f, first_flag );
			}
		}

		CommentFuncResult func_h_chunchanpai(CommentFuncArgs param) {
			GameParameters game_param = Manager.GameParam;
			// At most once per kyoku, since any earlier play returns Failed_AlreadyTalked.
			if (Manager.getNumOfVoicePlayedInKyoku(CVID.H_SUF_OPPDAHAI_CHUNCHANPAI) > 0) {
				return CommentFuncResult.Failed_AlreadyTalked;
			}

			if (!NORLATEC.Utility.IS_CHUNCHAN_HAI(this.m_last_dahai.paiNum)) {
				return CommentFuncResult.Failed_InCheck;
			}

			Game.Player.PlayerBase current_player = game_param.getRefPlayerBySeat( m_dahai_seat );
			
			if (current_player == null) {
				return CommentFuncResult.Failed_Other;
			}

			List<MJM.PaiNum> opponent_list = current_player.bakyou.my_sutehai;

            if( opponent_list.Count < 5 ) {
				return CommentFuncResult.Failed_InCheck;
			}

			int countCyunchanDiscardNum = 0;
			// Reads indices Count-5 to Count-2, the four entries before the newest. Any
			// non-chunchan among them fails at once, and at least two must have a number from 3 to
			// 7. Example: ...,2p,6m,4s,8m,newest counts 6m and 4s, giving 2, so the voice is
			// requested.
			for (int i = opponent_list.Count - 5; i < opponent_list.Count - 1; i++) {
				MJM.PaiNum elem = opponent_list[i];
				if (!NORLATEC.Utility.IS_CHUNCHAN_HAI(elem)) {
					return CommentFuncResult.Failed_InCheck;
				}

				int num = NORLATEC.Utility.GET_NUM(elem);
				if (3 <= num && num <= 7) {
					countCyunchanDiscardNum++;
				}
			}

			if (countCyunchanDiscardNum < 2) {
				return CommentFuncResult.Failed_InCheck;
			}

			{
				TalkEntryFlag first_flag = param.m_flag;  // 括弧で先頭のみ付いているので,このタイミングで.
				
				Manager.requestSeatCallVoice(m_dahai_seat, Util.SeatCallKind.CallOfHost, 0.0f, first_flag);
				first_flag &= ~TalkEntryFlag.PrioChecker;
				
				return Manager.RequestVoice_WithLoadCheck( CVID.H_SUF_OPPDAHAI_CHUNCHANPAI, 0.0f, first_flag );
			}
		
		}

		CommentFuncResult func_c_kan_shinai(CommentFuncArgs param) {
			GameParameters game_param = Manager.GameParam;
			Game.Bakyou my_bakyou = game_param.getRefPlayerBySeat(0).bakyou;
			
			// No comment is made once seat 0's YamaRemain reaches 0.
			if( my_bakyou.YamaRemain == 0 ) {
				return CommentFuncResult.Failed_InCheck;
			}

			bool discard_nakared_pai = false;

			// Looks through the discarder's melds for a pon whose called tile matches this
			// discard; the first match is enough.
			List<GameParameters.NakiInfo> naki_list = game_param.ListupSeatNakiInfo(this.m_dahai_seat);

			foreach (GameParameters.NakiInfo elem in naki_list)
			{
				if (elem.NakiType != NORLATEC.NakiType.PON)
				{
					continue;
				}

				if (ObjDisp.PaiControlUtil.comparePaiNumWithoutRED5( elem.NakarePai, this.m_last_dahai.paiNum ) == true ) {
					discard_nakared_pai = true;
					break;
				}
			}
		
			if( discard_nakared_pai == false ) {
				return CommentFuncResult.Failed_InCheck;
			}

			// Unlike the other judges here, no seat call is made and the flag is passed on
			// unchanged, PrioChecker included.
			return Manager.RequestVoice_WithLoadCheck( CVID.C_OPPDAHAI_KAN_SHINAI, 0.0f, param.m_flag );
		}

		
		public CommentTalkList[] TalkList
		{
			get
			{
				return m_talk_list;
			}
		}

		/// <summary>
		/// Called once per kyoku so that the genbutsu rotation starts again from its first line.
		/// </summary>
		public void onInitKyoku()
		{
			this.m_common_talk_count[(int)CommonTalkKind.GenbutsuOtoshi] = 0;
		}

		/// <summary>
		/// Returns without any commentary when GameParam, seat 0's player or bakyou, or the
		/// discarder's player, bakyou or discard list is missing. The fields below are already
		/// overwritten before the last of these checks.
		/// </summary>
		public void CallCommentaryOtherDahai(uint in_seat, MJM.PaiData in_pd, bool in_is_tsumogiri )
		{
			if (Manager.GameParam == null) {
				return;
			}

			Game.Player.PlayerBase my_player = Manager.GameParam.getRefPlayerBySeat(0);
			if (my_player == null || my_player.bakyou == null) {
				return;
			}

			// These must be stored before any sub-flow runs, because every judge reads them rather
			// than its argument.
			m_dahai_seat = in_seat;
			m_last_dahai = in_pd;
			m_is_tsumogiri = in_is_tsumogiri;

			SubFlowResult ret_result = SubFlowResult.Failed;

			Game.Player.PlayerBase current_player = Manager.GameParam.getRefPlayerBySeat(m_dahai_seat);
			if (current_player == null || current_player.bakyou == null) {
				return;
			}

			List<MJM.PaiNum> dahai = current_player.bakyou.my_sutehai;
			if (dahai == null) {
				return;
			}

			// Each later sub-category is tried only while ret_result is still Failed. Any other
			// result stops the fall-through.
			ret_result = Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.OTHER_DAHAI_START, TalkCategorySub.OTHER_DAHAI_AWASE_UCHI, true);
			if (ret_result == SubFlowResult.Failed){
				ret_result = Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.OTHER_DAHAI_START, TalkCategorySub.OTHER_DAHAI_DORA, true);
			}

			if (ret_result == SubFlowResult.Failed) {
				// The defensive group runs only when seat 0 is in reach and getNumOfReach() is
				// exactly 1.
				if (my_player.bakyou.isReach &&
							Manager.GameParam.getNumOfReach() == 1) {
					// 自分がリーチしている場合
					ret_result = Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.OTHER_DAHAI_START, TalkCategorySub.OTHER_DAHAI_PL_REACH_DEFENSIVE, true);
				}
			}

			// ILLEGAL and OTHER are checked only when there is no reach at all, so they never run
			// in the same call as the defensive group.
			if (Manager.GameParam.getNumOfReach() == 0) {	// 簡易処理
				if (ret_result == SubFlowResult.Failed) {
					ret_result = Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.OTHER_DAHAI_START, TalkCategorySub.OTHER_DAHAI_ILLEGAL, true);
				}

				if (ret_result == SubFlowResult.Failed) {
					ret_result = Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.OTHER_DAHAI_START, TalkCategorySub.OTHER_DAHAI_OTHER, true);
				}
			}
			
			// Called even when every sub-flow has failed.
			Manager.StartVoice();
		}
	}
}
