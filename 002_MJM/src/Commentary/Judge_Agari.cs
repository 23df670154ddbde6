/*
 * Picks spoken commentary lines when a hand is won (agari) in a mahjong game, from the menu prompt
 * through the post-win remarks. The constructor fills one table in which each row pairs a check
 * function with the category it answers to, the category named in its fourth column, and an entry
 * flag. The public Call* methods pass that table and a starting category to
 * Manager.CallSubFlowCommentary and then call Manager.StartVoice. Each check reads the shared
 * Manager.GameParam and either returns a Failed_* code or the result of requesting a voice clip.
 * Throughout, seat 0 is handled as the player's own seat: getMyAgari, isAgariSeat(0) and the MY_*
 * categories all key on it.
 */
using System.Collections.Generic;
using Game;
using NORLATEC;
using MJM;
using UnityEngine;
using YakuAgariResult = Game.YakuDisplayParam.YakuAgariResult;
using AgariYaku = Game.YakuDisplayParam.AgariYaku;

namespace Commentary
{
    /// <summary>
    /// Keeps no per-hand state of its own: every check re-reads Manager.GameParam when it runs, so
    /// results follow whatever that object holds at call time.
    /// </summary>
    public class Judge_Agari
    {
        /// <summary>
        /// Built once in the constructor and handed unchanged to every CallSubFlowCommentary call
        /// below.
        /// </summary>
        private CommentTalkList[] m_talk_list;
        public CommentTalkList[] TalkList { get { return m_talk_list; } }

        /// <summary>
        /// Binds each check method as a CommentFunction delegate, so these private methods are
        /// reached only through the table.
        /// </summary>
        public Judge_Agari()
        {
            // Columns are check, main category, sub category (always MAX here), the category named
            // next, and entry flag. The fourth column links categories into chains: MY_AGARI names
            // AGARI_COMMENT1, whose rows name AGARI_COMMENT2, whose rows name AGARI_HOST_COMMENT,
            // which names END; OTHER_AGARI names AGARI_COMMENT3, which names AGARI_HOST_COMMENT2,
            // then END. Row order within a category is kept as written, so new rows should be
            // placed deliberately.
            m_talk_list = new CommentTalkList[]
            {
                new CommentTalkList( new CommentFunction( func_h_agari_saa_kita ),       TalkCategoryMain.AGARI_MENU,        TalkCategorySub.MAX, TalkCategoryMain.END,                TalkEntryFlag.Prio_Interrupt ),

                new CommentTalkList( new CommentFunction( func1 ),                       TalkCategoryMain.AGARI_MENU,        TalkCategorySub.MAX, TalkCategoryMain.END,                TalkEntryFlag.Prio_Interrupt ),
                new CommentTalkList( new CommentFunction( func2 ),                       TalkCategoryMain.AGARI_MENU,        TalkCategorySub.MAX, TalkCategoryMain.END,                TalkEntryFlag.Prio_Interrupt ),
                new CommentTalkList( new CommentFunction( func3 ),                       TalkCategoryMain.AGARI_CANCEL,      TalkCategorySub.MAX, TalkCategoryMain.END,                TalkEntryFlag.Prio_Interrupt ),
                new CommentTalkList( new CommentFunction( func_h_ippatsu ),              TalkCategoryMain.AGARI,             TalkCategorySub.MAX, TalkCategoryMain.END,                TalkEntryFlag.Prio_Interrupt ),
                new CommentTalkList( new CommentFunction( func_h_ippatsu_kita ),         TalkCategoryMain.AGARI,             TalkCategorySub.MAX, TalkCategoryMain.END,                TalkEntryFlag.Prio_Interrupt ),
                new CommentTalkList( new CommentFunction( func_h_nagashi ),              TalkCategoryMain.MY_NAGASHI_MANGAN, TalkCategorySub.MAX, TalkCategoryMain.END,                TalkEntryFlag.Prio_Interrupt ),
                new CommentTalkList( new CommentFunction( func13 ),                      TalkCategoryMain.AGARI,             TalkCategorySub.MAX, TalkCategoryMain.END,                TalkEntryFlag.Prio_Interrupt ),
                new CommentTalkList( new CommentFunction( func15 ),                      TalkCategoryMain.AGARI,             TalkCategorySub.MAX, TalkCategoryMain.END,                TalkEntryFlag.Prio_Interrupt ),
                new CommentTalkList( new CommentFunction( func14 ),                      TalkCategoryMain.AGARI,             TalkCategorySub.MAX, TalkCategoryMain.END,                TalkEntryFlag.Prio_Interrupt ),
                new CommentTalkList( new CommentFunction( func_319 ),                    TalkCategoryMain.OTHER_AGARI,       TalkCategorySub.MAX, TalkCategoryMain.AGARI_COMMENT3,     TalkEntryFlag.Follow         ),
                new CommentTalkList( new CommentFunction( func_318 ),                    TalkCategoryMain.OTHER_AGARI,       TalkCategorySub.MAX, TalkCategoryMain.AGARI_COMMENT3,     TalkEntryFlag.Follow         ),
                new CommentTalkList( new CommentFunction( func317 ),                     TalkCategoryMain.OTHER_AGARI,       TalkCategorySub.MAX, TalkCategoryMain.AGARI_COMMENT3,     TalkEntryFlag.Follow         ),
                new CommentTalkList( new CommentFunction( func80 ),                      TalkCategoryMain.OTHER_AGARI,       TalkCategorySub.MAX, TalkCategoryMain.AGARI_COMMENT3,     TalkEntryFlag.Follow         ),
                new CommentTalkList( new CommentFunction( func81 ),                      TalkCategoryMain.OTHER_AGARI,       TalkCategorySub.MAX, TalkCategoryMain.AGARI_COMMENT3,     TalkEntryFlag.Follow         ),
                new CommentTalkList( new CommentFunction( func82 ),                      TalkCategoryMain.OTHER_AGARI,       TalkCategorySub.MAX, TalkCategoryMain.AGARI_COMMENT3,     TalkEntryFlag.Follow         ),
                new CommentTalkList( new CommentFunction( func20 ),                      TalkCategoryMain.MY_AGARI,          TalkCategorySub.MAX, TalkCategoryMain.AGARI_COMMENT1,     TalkEntryFlag.Follow         ),
                new CommentTalkList( new CommentFunction( func21 ),                      TalkCategoryMain.MY_AGARI,          TalkCategorySub.MAX, TalkCategoryMain.AGARI_COMMENT1,     TalkEntryFlag.Follow         ),
                new CommentTalkList( new CommentFunction( func_h_syuunen ),              TalkCategoryMain.MY_AGARI,          TalkCategorySub.MAX, TalkCategoryMain.AGARI_COMMENT1,     TalkEntryFlag.Prio_Interrupt ),
                new CommentTalkList( new CommentFunction( func_h_damaten ),              TalkCategoryMain.MY_AGARI,          TalkCategorySub.MAX, TalkCategoryMain.AGARI_COMMENT1,     TalkEntryFlag.Prio_Interrupt ),
                new CommentTalkList( new CommentFunction( func30 ),                      TalkCategoryMain.MY_AGARI,          TalkCategorySub.MAX, TalkCategoryMain.AGARI_COMMENT1,     TalkEntryFlag.Follow         ),
                new CommentTalkList( new CommentFunction( func30b ),                     TalkCategoryMain.MY_AGARI,          TalkCategorySub.MAX, TalkCategoryMain.AGARI_COMMENT1,     TalkEntryFlag.Follow         ),
                new CommentTalkList( new CommentFunction( func_311 ),                    TalkCategoryMain.MY_AGARI,          TalkCategorySub.MAX, TalkCategoryMain.AGARI_COMMENT1,     TalkEntryFlag.Follow         ),
                new CommentTalkList( new CommentFunction( func_310 ),                    TalkCategoryMain.MY_AGARI,          TalkCategorySub.MAX, TalkCategoryMain.AGARI_COMMENT1,     TalkEntryFlag.Follow         ),
                new CommentTalkList( new CommentFunction( func309 ),                     TalkCategoryMain.MY_AGARI,          TalkCategorySub.MAX, TalkCategoryMain.AGARI_COMMENT1,     TalkEntryFlag.Follow         ),
                new CommentTalkList( new CommentFunction( func_47 ),                     TalkCategoryMain.AGARI_COMMENT1,    TalkCategorySub.MAX, TalkCategoryMain.AGARI_COMMENT2,     TalkEntryFlag.Follow ),
                new CommentTalkList( new CommentFunction( func_c_senkou ),               TalkCategoryMain.AGARI_COMMENT1,    TalkCategorySub.MAX, TalkCategoryMain.AGARI_COMMENT2,     TalkEntryFlag.Follow ),
                new CommentTalkList( new CommentFunction( func_c_good_start ),           TalkCategoryMain.AGARI_COMMENT1,    TalkCategorySub.MAX, TalkCategoryMain.AGARI_COMMENT2,     TalkEntryFlag.Follow ),
                new CommentTalkList( new CommentFunction( func_c_oya_reach_ketta ),      TalkCategoryMain.AGARI_COMMENT1,    TalkCategorySub.MAX, TalkCategoryMain.AGARI_COMMENT2,     TalkEntryFlag.Follow ),
                new CommentTalkList( new CommentFunction( func_c_denkousekka ),          TalkCategoryMain.AGARI_COMMENT1,    TalkCategorySub.MAX, TalkCategoryMain.AGARI_COMMENT2,     TalkEntryFlag.Follow ),
                new CommentTalkList( new CommentFunction( func_c_misete ),               TalkCategoryMain.AGARI_COMMENT1,    TalkCategorySub.MAX, TalkCategoryMain.AGARI_COMMENT2,     TalkEntryFlag.Follow ),
                new CommentTalkList( new CommentFunction( func_c_umaku_kawashi ),        TalkCategoryMain.AGARI_COMMENT1,    TalkCategorySub.MAX, TalkCategoryMain.AGARI_COMMENT2,     TalkEntryFlag.Follow ),
                new CommentTalkList( new CommentFunction( func_c_tyokugeki ),            TalkCategoryMain.AGARI_COMMENT1,    TalkCategorySub.MAX, TalkCategoryMain.AGARI_COMMENT2,     TalkEntryFlag.Follow ),
                new CommentTalkList( new CommentFunction( func_c_kyouretsu ),            TalkCategoryMain.AGARI_COMMENT1,    TalkCategorySub.MAX, TalkCategoryMain.AGARI_COMMENT2,     TalkEntryFlag.Follow ),
                new CommentTalkList( new CommentFunction( func_c_migoto ),               TalkCategoryMain.AGARI_COMMENT1,    TalkCategorySub.MAX, TalkCategoryMain.AGARI_COMMENT2,     TalkEntryFlag.Follow ),
                new CommentTalkList( new CommentFunction( func_112 ),                    TalkCategoryMain.AGARI_COMMENT2,    TalkCategorySub.MAX, TalkCategoryMain.AGARI_HOST_COMMENT, TalkEntryFlag.Follow ),
                new CommentTalkList( new CommentFunction( func_114 ),                    TalkCategoryMain.AGARI_COMMENT2,    TalkCategorySub.MAX, TalkCategoryMain.AGARI_HOST_COMMENT, TalkEntryFlag.Follow ),
                new CommentTalkList( new CommentFunction( func_57 ),                     TalkCategoryMain.AGARI_COMMENT2,    TalkCategorySub.MAX, TalkCategoryMain.AGARI_HOST_COMMENT, TalkEntryFlag.Follow ),
                new CommentTalkList( new CommentFunction( func_314 ),                    TalkCategoryMain.AGARI_COMMENT2,    TalkCategorySub.MAX, TalkCategoryMain.AGARI_HOST_COMMENT, TalkEntryFlag.Follow ),
                new CommentTalkList( new CommentFunction( func_122 ),                    TalkCategoryMain.AGARI_COMMENT2,    TalkCategorySub.MAX, TalkCategoryMain.AGARI_HOST_COMMENT, TalkEntryFlag.Follow ),
                new CommentTalkList( new CommentFunction( func_123 ),                    TalkCategoryMain.AGARI_COMMENT2,    TalkCategorySub.MAX, TalkCategoryMain.AGARI_HOST_COMMENT, TalkEntryFlag.Follow ),
                new CommentTalkList( new CommentFunction( func_125 ),                    TalkCategoryMain.AGARI_COMMENT2,    TalkCategorySub.MAX, TalkCategoryMain.AGARI_HOST_COMMENT, TalkEntryFlag.Follow ),
                new CommentTalkList( new CommentFunction( func_60 ),                     TalkCategoryMain.AGARI_COMMENT2,    TalkCategorySub.MAX, TalkCategoryMain.AGARI_HOST_COMMENT, TalkEntryFlag.Follow ),
                new CommentTalkList( new CommentFunction( func_h_mazuha_ippo ),          TalkCategoryMain.AGARI_HOST_COMMENT,    TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.Follow ),
                new CommentTalkList( new CommentFunction( func_h_ikioi_tomaranai ),      TalkCategoryMain.AGARI_HOST_COMMENT,    TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.Required_Random_G10 ),
                new CommentTalkList( new CommentFunction( func_h_zekkoutyou ),           TalkCategoryMain.AGARI_HOST_COMMENT,    TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.Required_Random_G10 ),
                new CommentTalkList( new CommentFunction( func_h_omigoto ),              TalkCategoryMain.AGARI_HOST_COMMENT,    TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.Follow         ),

                new CommentTalkList( new CommentFunction( func_c_calm_start ),           TalkCategoryMain.AGARI_COMMENT3,    TalkCategorySub.MAX, TalkCategoryMain.AGARI_HOST_COMMENT2,  TalkEntryFlag.Follow ),
                new CommentTalkList( new CommentFunction( func_c_good_start2 ),          TalkCategoryMain.AGARI_COMMENT3,    TalkCategorySub.MAX, TalkCategoryMain.AGARI_HOST_COMMENT2,  TalkEntryFlag.Follow ),
                new CommentTalkList( new CommentFunction( func_c_oya_reach_ketta2 ),     TalkCategoryMain.AGARI_COMMENT3,    TalkCategorySub.MAX, TalkCategoryMain.AGARI_HOST_COMMENT2,  TalkEntryFlag.Follow ),
                new CommentTalkList( new CommentFunction( func_c_hayai_agari ),          TalkCategoryMain.AGARI_COMMENT3,    TalkCategorySub.MAX, TalkCategoryMain.AGARI_HOST_COMMENT2,  TalkEntryFlag.Follow ),
                new CommentTalkList( new CommentFunction( func_c_renchan ),              TalkCategoryMain.AGARI_COMMENT3,    TalkCategorySub.MAX, TalkCategoryMain.AGARI_HOST_COMMENT2,  TalkEntryFlag.Follow ),
                new CommentTalkList( new CommentFunction( func_c_umaku_utareta ),        TalkCategoryMain.AGARI_COMMENT3,    TalkCategorySub.MAX, TalkCategoryMain.AGARI_HOST_COMMENT2,  TalkEntryFlag.Follow ),

                new CommentTalkList( new CommentFunction( func_h_mazuha_ippo2 ),         TalkCategoryMain.AGARI_HOST_COMMENT2,   TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.Follow ),
            };
        }

        /// <summary>
        /// Menu line that is spoken at most once per kyoku: any earlier play of the same clip in
        /// the kyoku blocks it.
        /// </summary>
        private CommentFuncResult func1( CommentFuncArgs param )
        {
            // getNumOfVoicePlayedInKyoku counts plays of this clip in the current kyoku, so a
            // count of 1 or more returns Failed_AlreadyTalked instead of repeating it.
            if( Manager.getNumOfVoicePlayedInKyoku( CVID.H_ATARI_OOTTO ) > 0 )
                return CommentFuncResult.Failed_AlreadyTalked;

            return Manager.RequestVoice_WithLoadCheck( CVID.H_ATARI_OOTTO, 0.0f, param.m_flag );
        }
    
        /// <summary>
        /// Second menu line with no condition: it always requests its clip and returns whatever the
        /// request yields.
        /// </summary>
        private CommentFuncResult func2( CommentFuncArgs param )
        {
            return Manager.RequestVoice_WithLoadCheck( CVID.H_ATARI_AATTO, 0.0f, param.m_flag );
        }

        /// <summary>
        /// Answers AGARI_CANCEL, the category CallCommentaryOnAgariMenuClosed starts, and like
        /// func1 is limited to one play per kyoku.
        /// </summary>
        private CommentFuncResult func3( CommentFuncArgs param )
        {
            if( Manager.getNumOfVoicePlayedInKyoku( CVID.H_MINOGASHITA ) > 0 )
                return CommentFuncResult.Failed_AlreadyTalked;

            return Manager.RequestVoice_WithLoadCheck( CVID.H_MINOGASHITA, 0.0f, param.m_flag );
        }

        /// <summary>
        /// Fires only when someone other than seat 0 wins and CurrentSeat is either 0 or the
        /// winner's seat.
        /// </summary>
        private CommentFuncResult func13( CommentFuncArgs param )
        {
            uint agari_seat;
            // A false return means no last winner is known, reported as Failed_Other rather than a
            // failed condition.
            bool b = Manager.GameParam.getLastAgariSeat( out agari_seat );
            if( !b )
                return CommentFuncResult.Failed_Other;

            uint curr_seat = Manager.GameParam.CurrentSeat;

            bool is_ok = false;
            // Worked cases: winner 2 with CurrentSeat 0 passes; winner 2 with CurrentSeat 2
            // passes; winner 2 with CurrentSeat 1 fails; winner 0 always fails.
            if( agari_seat != 0 )
            {
                if( curr_seat == 0 )
                {
                    is_ok = true;
                }
                else if( agari_seat == curr_seat )
                {
                    is_ok = true;
                }
            }

            if( !is_ok )
                return CommentFuncResult.Failed_InCheck;

            // Unlike the menu lines, this clip is delayed by Config.DELAY_FOR_AGARI, as are func14
            // and func15.
            return Manager.RequestVoice_WithLoadCheck( CVID.H_FURIKOMI_AATTO, Config.DELAY_FOR_AGARI, param.m_flag );
        }

        /// <summary>
        /// Fires whenever the last winner's seat differs from CurrentSeat, whichever seats those
        /// are.
        /// </summary>
        private CommentFuncResult func14( CommentFuncArgs param )
        {
            uint agari_seat;
            bool b = Manager.GameParam.getLastAgariSeat( out agari_seat );
            if( !b )
                return CommentFuncResult.Failed_Other;

            uint curr_seat = Manager.GameParam.CurrentSeat;
            if( agari_seat == curr_seat )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck( CVID.H_AGARI_DETA, Config.DELAY_FOR_AGARI, param.m_flag );
        }

        /// <summary>
        /// Since isMyAgari_ForCategoryAGARI already requires the winner to be seat 0, the seat
        /// comparison below effectively requires CurrentSeat to be 0 as well.
        /// </summary>
        private CommentFuncResult func15( CommentFuncArgs param )
        {
            if( isMyAgari_ForCategoryAGARI() == false )
                return CommentFuncResult.Failed_InCheck;

            uint agari_seat;
            bool b = Manager.GameParam.getLastAgariSeat( out agari_seat );
            if( !b )
                return CommentFuncResult.Failed_Other;

            uint curr_seat = Manager.GameParam.CurrentSeat;
            // The empty branch is the passing case; only a mismatch returns early.
            if( curr_seat == agari_seat )
            {
            }
            else
            {
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck( CVID.H_AGARI_KITA, Config.DELAY_FOR_AGARI, param.m_flag );
        }

        /// <summary>
        /// Requires a win by seat 0 whose getUnAgariManganNum reaches MN_YAKUMAN.
        /// </summary>
        private CommentFuncResult func20( CommentFuncArgs param )
        {
            GameParameters.AgariInfo agari_info;
            if( !Manager.GameParam.getMyAgari( out agari_info ) )
                return CommentFuncResult.Failed_InCheck;

            // The < test relies on ManganNum ordering its members by hand size, so anything below
            // MN_YAKUMAN is rejected.
            if( agari_info.UanAgariInfo.getUnAgariManganNum() < ManganNum.MN_YAKUMAN )
                return CommentFuncResult.Failed_InCheck;
            
            return Manager.RequestVoice_WithLoadCheck( CVID.H_AGARI_KAMIGA_HOHOENDA, 0.0f, param.m_flag );
        }

        /// <summary>
        /// Requires a self-drawn (not ron) win by seat 0 of at least MN_HANEMAN by
        /// getUnAgariManganNum.
        /// </summary>
        private CommentFuncResult func21( CommentFuncArgs param )
        {
            GameParameters.AgariInfo agari_info;
            if( !Manager.GameParam.getMyAgari( out agari_info ) )
                return CommentFuncResult.Failed_InCheck;

            if( agari_info.IsRon )
                return CommentFuncResult.Failed_InCheck;

            if( agari_info.UanAgariInfo.getUnAgariManganNum() < ManganNum.MN_HANEMAN )
                return CommentFuncResult.Failed_InCheck;

            return Manager.RequestVoice_WithLoadCheck( CVID.H_AGARI_BIGWAVE, 0.0f, param.m_flag );
        }

        /// <summary>
        /// Passes only when the last winner is seat 0 and CurrentSeat is also 0.
        /// </summary>
        private CommentFuncResult func30( CommentFuncArgs param )
        {
            uint agari_seat;
            bool b = Manager.GameParam.getLastAgariSeat( out agari_seat );
            if( !b )
                return CommentFuncResult.Failed_Other;

            uint curr_seat = Manager.GameParam.CurrentSeat;
            if( agari_seat == 0 )
            {
                if( curr_seat == agari_seat )
                {
                    return Manager.RequestVoice_WithLoadCheck( CVID.H_AGARI_SUBARASHII_HIKI, 0.0f, param.m_flag );
                }
            }

            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// Seat 0 won but CurrentSeat is another seat, and only on an even TotalAgariNum: with 4
        /// the check goes on, with 3 it stops.
        /// </summary>
        private CommentFuncResult func30b( CommentFuncArgs param )
        {
            // Zero counts as even, so a TotalAgariNum of 0 also passes this gate.
            uint agari_total_num = Manager.GameParam.TotalAgariNum;
            if( agari_total_num % 2 != 0 )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            uint agari_seat;
            bool b = Manager.GameParam.getLastAgariSeat( out agari_seat );
            if( !b )
                return CommentFuncResult.Failed_Other;

            uint curr_seat = Manager.GameParam.CurrentSeat;
            if( agari_seat == 0 )
            {
                if( curr_seat != agari_seat )
                {
                    TalkEntryFlag flag = param.m_flag;
                    // The host's call naming CurrentSeat is requested first with the caller's flag
                    // unchanged.
                    Manager.requestSeatCallVoice( curr_seat, Util.SeatCallKind.ShoutOfHost, 0.0f, flag );
                    // Prio_Interrupt is cleared only for the clip that follows, so the seat call
                    // keeps any interrupt priority and the second clip does not cut in on it.
                    flag &= ~TalkEntryFlag.Prio_Interrupt;
                    return Manager.RequestVoice_WithLoadCheck( CVID.H_SUF_AGARI_KOREHA_ITAI, 0.0f, flag );
                }
            }

            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// OTHER_AGARI line for a win by a seat other than 0 where CurrentSeat is neither 0's
        /// winner nor the winner itself; CurrentSeat may be 0 here.
        /// </summary>
        private CommentFuncResult func80( CommentFuncArgs param )
        {
            uint agari_seat;
            bool b = Manager.GameParam.getLastAgariSeat( out agari_seat );
            if( !b )
                return CommentFuncResult.Failed_Other;

            uint curr_seat = Manager.GameParam.CurrentSeat;
            if( agari_seat != 0 )
            {
                if( curr_seat != agari_seat )
                {
                    TalkEntryFlag flag = param.m_flag;
                    // Same two-step pattern as func30b: seat call for CurrentSeat with the
                    // original flag, then the clip with Prio_Interrupt removed.
                    Manager.requestSeatCallVoice( curr_seat, Util.SeatCallKind.ShoutOfHost, 0.0f, flag );
                    flag &= ~TalkEntryFlag.Prio_Interrupt;
                    return Manager.RequestVoice_WithLoadCheck( CVID.H_SUF_AGARI_OMOWANU_SHITTEN, 0.0f, flag );
                }
            }

            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// Requires the winner to be CurrentSeat, exactly one AgariInfo entry for that seat, and a
        /// hand of at least MN_MANGAN by getUnAgariManganNum.
        /// </summary>
        private CommentFuncResult func81( CommentFuncArgs param )
        {
            uint agari_seat;
            bool b = Manager.GameParam.getLastAgariSeat( out agari_seat );
            if( !b )
                return CommentFuncResult.Failed_Other;

            uint curr_seat = Manager.GameParam.CurrentSeat;
            if( agari_seat != curr_seat )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            GameParameters.AgariInfo agari_info;
            // getSeatAgariInfo fails when the seat has zero or several entries; that is reported
            // as Failed_Other.
            if( !getSeatAgariInfo( curr_seat, out agari_info ) )
                return CommentFuncResult.Failed_Other;

            if( agari_info.UanAgariInfo.getUnAgariManganNum() < ManganNum.MN_MANGAN )
                return CommentFuncResult.Failed_InCheck;

            TalkEntryFlag flag = param.m_flag;
            // Here the seat call names the winner's seat; it equals CurrentSeat because of the
            // check above.
            Manager.requestSeatCallVoice( agari_seat, Util.SeatCallKind.ShoutOfHost, 0.0f, flag );
            flag &= ~TalkEntryFlag.Prio_Interrupt;
            return Manager.RequestVoice_WithLoadCheck( CVID.H_AGARI_KYOURETSU_TSUMO, 0.0f, flag );
        }

        /// <summary>
        /// Same seat condition as func81 but with no hand-size test, so any win by CurrentSeat
        /// qualifies.
        /// </summary>
        private CommentFuncResult func82( CommentFuncArgs param )
        {
            uint agari_seat;
            bool b = Manager.GameParam.getLastAgariSeat( out agari_seat );
            if( !b )
                return CommentFuncResult.Failed_Other;

            uint curr_seat = Manager.GameParam.CurrentSeat;
            if( agari_seat != curr_seat )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            TalkEntryFlag flag = param.m_flag;
            Manager.requestSeatCallVoice( agari_seat, Util.SeatCallKind.ShoutOfHost, 0.0f, flag );
            flag &= ~TalkEntryFlag.Prio_Interrupt;
            return Manager.RequestVoice_WithLoadCheck( CVID.H_AGARI_KEIKAI_TSUMO, 0.0f, flag );
        }

        /// <summary>
        /// Ron win by seat 0 when getAgariPlayercount reports exactly 3 winners.
        /// </summary>
        private CommentFuncResult func_311( CommentFuncArgs param )
        {
            // The count is read before the seat 0 lookup but only tested after it; the order has
            // no effect on the outcome.
            int agari_pc = Manager.GameParam.getAgariPlayercount();

            GameParameters.AgariInfo agari_info;
            if( !Manager.GameParam.getMyAgari( out agari_info ) )
                return CommentFuncResult.Failed_InCheck;

            if (agari_info.IsRon == false)
                return CommentFuncResult.Failed_InCheck;

            if (agari_pc != 3)
            {
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck( CVID.H_AGARI_3P_RON_NO_KOE, 0.0f, param.m_flag );
        }

        /// <summary>
        /// Same as func_311 but for exactly 2 winners.
        /// </summary>
        private CommentFuncResult func_310( CommentFuncArgs param )
        {
            int agari_pc = Manager.GameParam.getAgariPlayercount();

            GameParameters.AgariInfo agari_info;
            if( !Manager.GameParam.getMyAgari( out agari_info ) )
                return CommentFuncResult.Failed_InCheck;

            if (agari_info.IsRon == false)
                return CommentFuncResult.Failed_InCheck;
            
            if (agari_pc != 2)
            {
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck( CVID.H_AGARI_2P_RON_NO_KOE, 0.0f, param.m_flag );
        }
        
        /// <summary>
        /// Same as func_311 but for a single winner.
        /// </summary>
        private CommentFuncResult func309( CommentFuncArgs param )
        {
            int agari_pc = Manager.GameParam.getAgariPlayercount();

            GameParameters.AgariInfo agari_info;
            if( !Manager.GameParam.getMyAgari( out agari_info ) )
                return CommentFuncResult.Failed_InCheck;
                       
            if (agari_info.IsRon == false)
                return CommentFuncResult.Failed_InCheck;

            if (agari_pc != 1)
            {
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck( CVID.H_AGARI_RON_KODAMA, 0.0f, param.m_flag );
        }

        /// <summary>
        /// OTHER_AGARI counterpart of func_311: tests the number of entries getRonAgariPlayer
        /// returns, here exactly 3, without looking at seat 0.
        /// </summary>
        private CommentFuncResult func_319( CommentFuncArgs param )
        {
            List<GameParameters.AgariInfo> agari_player = new List<GameParameters.AgariInfo>();
            agari_player = Manager.GameParam.getRonAgariPlayer();

            if( agari_player.Count != 3 )
                return CommentFuncResult.Failed_InCheck;

            return Manager.RequestVoice_WithLoadCheck( CVID.H_AGARI_3P_RON_NO_KOE, 0.0f, param.m_flag );
        }

        /// <summary>
        /// Two ron winners in getRonAgariPlayer.
        /// </summary>
        private CommentFuncResult func_318( CommentFuncArgs param )
        {
            List<GameParameters.AgariInfo> agari_player = new List<GameParameters.AgariInfo>();
            agari_player = Manager.GameParam.getRonAgariPlayer();

            if( agari_player.Count != 2 )
                return CommentFuncResult.Failed_InCheck;

            return Manager.RequestVoice_WithLoadCheck( CVID.H_AGARI_2P_RON_NO_KOE, 0.0f, param.m_flag );
        }

        /// <summary>
        /// Single ron winner of at least MN_MANGAN; TotalAgariNum then chooses among three kinds of
        /// line.
        /// </summary>
        private CommentFuncResult func317( CommentFuncArgs param )
        {
            List<GameParameters.AgariInfo> agari_player = new List<GameParameters.AgariInfo>();
            agari_player = Manager.GameParam.getRonAgariPlayer();

            if( agari_player.Count != 1 )
                return CommentFuncResult.Failed_InCheck;

            // With exactly one entry, index 0 is that winner.
            GameParameters.AgariInfo agari_info = agari_player[0];

            if (agari_info.UanAgariInfo.getUnAgariManganNum() < ManganNum.MN_MANGAN)
            {
                return CommentFuncResult.Failed_InCheck;
            }

            // Default clip, kept when agari_num % 3 is 0 or when the seat switch below matches no
            // case.
            CVID cvid = CVID.H_AGARI_RON_KODAMA;

            uint agari_num = Manager.GameParam.TotalAgariNum;
            uint curr_seat = Manager.GameParam.CurrentSeat;
            TalkEntryFlag flag = param.m_flag;

            // Worked cases: TotalAgariNum 7 gives 1 and a seat-specific line; 5 gives 2 and the
            // host's call plus the second clip; 6 gives 0 and the default.
            switch( agari_num % 3 )
            {
            case 1:
                // Seats 1, 2 and 3 each map to their own clip; seat 0 keeps the default.
                switch (agari_info.Seat)
                {
                case 1:
                    cvid = CVID.H_AGARI_SIMOCHA_RON_NO_KOE;
                    break;
                case 2:
                    cvid = CVID.H_AGARI_TOIMEN_RON_NO_KOE;
                    break;
                case 3:
                    cvid = CVID.H_AGARI_KAMICHA_RON_NO_KOE;
                    break;
                }
                break;

            case 2:
                // The seat call names CurrentSeat, not the winner, and uses the flag before
                // Prio_Interrupt is cleared.
                Manager.requestSeatCallVoice(curr_seat, Util.SeatCallKind.ShoutOfHost, 0.0f, flag);
                flag &= ~TalkEntryFlag.Prio_Interrupt;
                cvid = CVID.H_SUF_AGARI_KOREHA_ITAI;
                break;
            }

            return Manager.RequestVoice_WithLoadCheck( cvid, 0.0f, flag );
        }

        /// <summary>
        /// Resolves the last winner's seat and fetches that seat's kyoku-end yaku result;
        /// out_result stays null on either failure.
        /// </summary>
        private bool getLastAgariResult( out YakuAgariResult out_result )
        {
            out_result = null;

            GameParameters param = Manager.GameParam;

            uint agari_seat;
            if( !param.getLastAgariSeat(out agari_seat) )
            {
                return false;
            }

            return param.GetKyokuEndYakuAgariResultBySeat( agari_seat, out out_result );
        }

        /// <summary>
        /// Linear scan of the result's yaku list; true on the first entry whose yaku matches. An
        /// empty list returns false.
        /// </summary>
        private bool isContainsYaku( YakuAgariResult yaku_info, YakuName yaku_name )
        {
            foreach( AgariYaku y in yaku_info.yaku )
            {
                if( y.yaku == yaku_name )
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true only when AgariInfoList holds exactly one entry for the seat; none or
        /// duplicates give false with out_info left null.
        /// </summary>
        private bool getSeatAgariInfo( uint seat, out GameParameters.AgariInfo out_info )
        {
            out_info = null;

            GameParameters param = Manager.GameParam;

            // FindAll builds a new list of every match so duplicates can be counted, rather than
            // stopping at the first.
            List<GameParameters.AgariInfo> agari = param.AgariInfoList.FindAll( x=> x.Seat == seat );
            if( agari.Count != 1 )
            {
                return false;
            }

            out_info = agari[0];
            return true;
        }

        /// <summary>
        /// Chains getLastAgariSeat and getSeatAgariInfo, so it fails if either step fails.
        /// </summary>
        private bool getLastAgariInfo( out GameParameters.AgariInfo out_info )
        {
            out_info = null;

            GameParameters param = Manager.GameParam;

            uint agari_seat;
            if( !param.getLastAgariSeat(out agari_seat) )
            {
                return false;
            }

            return getSeatAgariInfo( agari_seat, out out_info );
        }

        /// <summary>
        /// Finds the first seat among 1 to 3 whose wind is Ton and returns true only if that seat
        /// has declared reach and is not among the winners.
        /// </summary>
        private bool isOyaReachKicked()
        {
            bool b = false;
            GameParameters param = Manager.GameParam;

            // Seat 0 is never examined, so when seat 0 holds Ton the result is always false.
            for( uint i = 1; i < 4; ++i )
            {
                GameParameters.SeatInfo si;
                if( !param.TryGetSeatInfo( i, out si ) )
                    continue;

                // Seats whose info cannot be read, or whose wind is not Ton, are skipped without
                // ending the search.
                if( si.Kaze != MahjongDefine.Kaze.Ton )
                    continue;

                // Each remaining branch ends the loop, so only the first Ton seat found decides
                // the result.
                if( si.ReachedJunme == 0 )
                    break;

                if( param.isAgariSeat( i ) )
                    break;

                // Example: seat 2 is Ton, ReachedJunme 5, and seat 2 did not win, so the result is
                // true.
                b = true;
                break;
            }

            return b;
        }

        /// <summary>
        /// Han of seat 0's kyoku-end yaku result, or 0 when there is none.
        /// </summary>
        private int getJichaAgarHanNum()
        {
            GameParameters param = Manager.GameParam;

            YakuAgariResult r;
            
            if( !param.GetKyokuEndYakuAgariResultBySeat(0, out r) )
                return 0;

            return r.han;
        }

        /// <summary>
        /// Returns 0 both for a seat that has not reached and for one whose info cannot be read, so
        /// callers cannot tell those apart.
        /// </summary>
        private int getReachedJunme( uint seat )
        {
            GameParameters param = Manager.GameParam;

            GameParameters.SeatInfo si;
            if( !param.TryGetSeatInfo(seat, out si) )
                return 0;

            return si.ReachedJunme;
        }

        /// <summary>
        /// Menu line only for a last tsumo level of GODHAND or SMALL_GODHAND; every other level
        /// falls to the default and fails.
        /// </summary>
        private CommentFuncResult func_h_agari_saa_kita( CommentFuncArgs param )
        {
            switch( Manager.GameParam.MyLastTsumoLevel )
            {
            case ObjDisp.TSUMO_LEVEL.GODHAND:
            case ObjDisp.TSUMO_LEVEL.SMALL_GODHAND:
                break;
            default:
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck( CVID.H_TSUMO_SAA_KITA, 0.0f, param.m_flag );
        }
        /// <summary>
        /// True only when the last winner is known and is seat 0.
        /// </summary>
        private bool isMyAgari_ForCategoryAGARI()
        {
            uint agari_seat;
            if( Manager.GameParam.getLastAgariSeat( out agari_seat ) && agari_seat == 0 )
                return true;
            return false;
        }
    
        /// <summary>
        /// Ron win by seat 0 whose yaku list includes YN_IPPATSU.
        /// </summary>
        private CommentFuncResult func_h_ippatsu( CommentFuncArgs param )
        {
            if( isMyAgari_ForCategoryAGARI() == false )
                return CommentFuncResult.Failed_InCheck;

            GameParameters p = Manager.GameParam;

            YakuAgariResult r;
            
            if( !p.GetKyokuEndYakuAgariResultBySeat(0, out r) )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            // Tsumo results go to func_h_ippatsu_kita, so each win matches at most one of the two.
            if( r.IsTsumo )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            if( !isContainsYaku(r, YakuName.YN_IPPATSU) )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck( CVID.H_AGARI_IPPATSU, 0.0f, param.m_flag );
        }

        /// <summary>
        /// Tsumo counterpart of func_h_ippatsu, also requiring YN_IPPATSU.
        /// </summary>
        private CommentFuncResult func_h_ippatsu_kita( CommentFuncArgs param )
        {
            GameParameters p = Manager.GameParam;

            if( isMyAgari_ForCategoryAGARI() == false )
                return CommentFuncResult.Failed_InCheck;

            YakuAgariResult r;
            
            if( !p.GetKyokuEndYakuAgariResultBySeat(0, out r) )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            if( !r.IsTsumo )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            if( !isContainsYaku(r, YakuName.YN_IPPATSU) )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck( CVID.H_AGARI_IPPATSU_KITA, 0.0f, param.m_flag );
        }

        /// <summary>
        /// Reads seat 0's kyoku-end result directly without the isMyAgari check, so a
        /// YN_NAGASHI_MANGAN yaku in that result is enough.
        /// </summary>
        private CommentFuncResult func_h_nagashi( CommentFuncArgs param )
        {
            GameParameters p = Manager.GameParam;

            YakuAgariResult r;
            
            if( !p.GetKyokuEndYakuAgariResultBySeat(0, out r) )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            if( !isContainsYaku(r, YakuName.YN_NAGASHI_MANGAN) )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck( CVID.H_AGARI_NAGASHI_MANGAN, 0.0f, param.m_flag );
        }

        /// <summary>
        /// Tsumo by seat 0 at least six turns after its reach.
        /// </summary>
        private CommentFuncResult func_h_syuunen( CommentFuncArgs param )
        {
            GameParameters.AgariInfo agari;
            // Requires exactly one AgariInfo entry for seat 0; none or several both fail.
            if( !getSeatAgariInfo( 0, out agari ) )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            if( agari.IsRon )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            // A value of 0 means no reach, or no readable seat info, and fails below.
            int reach_junme = getReachedJunme( 0 );
            if( reach_junme != 0 )
            {
                // Example: reach at turn 5 passes for a win at turn 11 and fails at turn 10.
                if( agari.Junme >= (reach_junme+6) )
                {
                }
                else
                {
                    return CommentFuncResult.Failed_InCheck;
                }
            }
            else
            {
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck( CVID.H_AGARI_SYUUNEN_TSUMO, 0.0f, param.m_flag );
        }

        /// <summary>
        /// Ron win by seat 0 of at least MN_HANEMAN with a closed hand: no calls and no reach.
        /// </summary>
        private CommentFuncResult func_h_damaten( CommentFuncArgs param )
        {
            GameParameters param2 = Manager.GameParam;
            // Any recorded call for seat 0 rules the line out.
            List<GameParameters.NakiInfo> naki = param2.ListupSeatNakiInfo( 0 );
            if( naki.Count > 0 )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            int reach_junme = getReachedJunme(0);
            if( reach_junme > 0 )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            GameParameters.AgariInfo agari;
            if( !Manager.GameParam.getMyAgari( out agari ) )
                return CommentFuncResult.Failed_InCheck;

            if( !agari.IsRon )
                return CommentFuncResult.Failed_InCheck;

            // Uses getAgariManganNum, unlike the other size checks in this class, which use
            // getUnAgariManganNum.
            if( agari.UanAgariInfo.getAgariManganNum() < ManganNum.MN_HANEMAN )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck( CVID.H_AGARI_DAMATEN_SAKURETSU, 0.0f, param.m_flag );
        }

        /// <summary>
        /// Seat 0 win of 13 han or more by getUnAgariHan; it shares its clip with func_c_kyouretsu,
        /// which needs only 6.
        /// </summary>
        private CommentFuncResult func_47( CommentFuncArgs param )
        {
            GameParameters.AgariInfo agari;
            if( !Manager.GameParam.getMyAgari( out agari ) )
                return CommentFuncResult.Failed_InCheck;

            int aga_han = agari.UanAgariInfo.getUnAgariHan();
            if( aga_han < 13 )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck( CVID.C_AGARI_KYOURETSU, 0.0f, param.m_flag );
        }
        
        private static System.Predicate<GameParameters.AgariInfo> arv;
        /// <summary>
        /// First kyoku of the game (East 1, honba 0) won by seat 0 with 3 han or fewer, while the
        /// finish flag is not set.
        /// </summary>
        private CommentFuncResult func_c_senkou( CommentFuncArgs param )
        {
            GameParameters p = Manager.GameParam;

            bool b;
            // If the finish flag cannot be read, the result is Failed_Other; if it is set, the
            // line is skipped.
            if( !p.GetGameFinishFlagForAgariRyukyoku( out b ) )
            {
                return CommentFuncResult.Failed_Other;
            }
            if( b )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            // All three must match: wind Ton, kyoku 1 and honba 0; East 1 with one honba already
            // fails.
            if( p.getBaKaze() != MahjongDefine.Kaze.Ton 
                || p.getBaKyoku() != 1
                || p.getBaHonba() != 0
              )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            GameParameters.AgariInfo agari;
            if( !Manager.GameParam.getMyAgari( out agari ) )
                return CommentFuncResult.Failed_InCheck;

            int aga_han = agari.UanAgariInfo.getUnAgariHan();
            if( aga_han > 3 )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck( CVID.C_AGARI_SENKOU, 0.0f, param.m_flag );
        }

        /// <summary>
        /// When IsFirstAgariKyoku is set, only the single-entry test below applies; otherwise the
        /// kyoku must be East 1 honba 0 with a seat 0 win of at least 4 han.
        /// </summary>
        private CommentFuncResult func_c_good_start( CommentFuncArgs param )
        {
            GameParameters p = Manager.GameParam;

            bool b;
            if( !p.GetGameFinishFlagForAgariRyukyoku( out b ) )
            {
                return CommentFuncResult.Failed_Other;
            }
            if( b )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            if (!p.IsFirstAgariKyoku)
            {
                if( p.getBaKaze() != MahjongDefine.Kaze.Ton 
                    || p.getBaKyoku() != 1
                    || p.getBaHonba() != 0
                  )
                {
                    return CommentFuncResult.Failed_InCheck;
                }

                GameParameters.AgariInfo agari;
                if( !Manager.GameParam.getMyAgari( out agari ) )
                    return CommentFuncResult.Failed_InCheck;

                int aga_han = agari.UanAgariInfo.getUnAgariHan();
                if( aga_han < 4 )
                {
                    return CommentFuncResult.Failed_InCheck;
                }
            }

            // Applies on both paths: more than one AgariInfo entry, as with a multiple ron, blocks
            // the line.
            if( p.AgariInfoList.Count != 1 )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck( CVID.C_KOUSTART, 0.0f, param.m_flag );
        }

        /// <summary>
        /// Speaks when isOyaReachKicked holds.
        /// </summary>
        private CommentFuncResult func_c_oya_reach_ketta( CommentFuncArgs param )
        {
            GameParameters p = Manager.GameParam;

            if( !p.isAgariSeat(0) )
            {
            }

            // The result rests only on isOyaReachKicked.
            if( isOyaReachKicked() )
            {
                return Manager.RequestVoice_WithLoadCheck( CVID.C_OYANO_REACH_KETTA, 0.0f, param.m_flag );
            }
            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// Seat 0 win by turn 8 at the latest: junme 8 passes, 9 fails.
        /// </summary>
        private CommentFuncResult func_c_denkousekka( CommentFuncArgs param )
        {
            GameParameters p = Manager.GameParam;

            GameParameters.AgariInfo ai;
            if( !p.getMyAgari( out ai ) )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            if( ai.Junme > 8 )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck( CVID.C_AGARI_DENKOU_SEKKA, 0.0f, param.m_flag );
        }
        
        /// <summary>
        /// Needs at least two reaches by the count getNumOfReach gives; it does not check who won.
        /// </summary>
        private CommentFuncResult func_c_misete( CommentFuncArgs param )
        {
            GameParameters p = Manager.GameParam;
            uint nr = p.getNumOfReach();

            if( nr < 2 )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck( CVID.C_AGARI_MISETE_KURETA, 0.0f, param.m_flag );
        }

        /// <summary>
        /// Seat 0 win of 3 han or less while at least one other seat has reached.
        /// </summary>
        private CommentFuncResult func_c_umaku_kawashi( CommentFuncArgs param )
        {
            GameParameters p = Manager.GameParam;
            bool b = false;
            // Stops at the first of seats 1 to 3 with a nonzero reach turn.
            for( uint i = 1; i < 4; ++i )
            {
                if( getReachedJunme(i) != 0 )
                {
                    b = true;
                    break;
                }
            }
            if( !b )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            GameParameters.AgariInfo ai;
            if( !p.getMyAgari( out ai ) )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            if( ai.UanAgariInfo.getUnAgariHan() > 3 )
            {
                return CommentFuncResult.Failed_InCheck;
            }
            return Manager.RequestVoice_WithLoadCheck( CVID.C_AGARI_UMAKU_KAWASHITA, 0.0f, param.m_flag );
        }

        /// <summary>
        /// Ron win by seat 0 of 6 han or more, where CurrentSeat is the seat GetSeatInfoByRank
        /// returns for rank 0.
        /// </summary>
        private CommentFuncResult func_c_tyokugeki( CommentFuncArgs param )
        {
            GameParameters p = Manager.GameParam;

            GameParameters.AgariInfo ai;
            if( !Manager.GameParam.getMyAgari( out ai ) )
                return CommentFuncResult.Failed_InCheck;

            if( !ai.IsRon )
            {
                return CommentFuncResult.Failed_InCheck;
            }
            int r = ai.UanAgariInfo.getUnAgariHan();
            if( r < 6 )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            // Rank is zero-based here, as in the rank checks of func_122 and func_123.
            GameParameters.SeatInfo si = p.GetSeatInfoByRank( 0 );
            if( p.CurrentSeat != si.Seat )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck( CVID.C_AGARI_CHOKUGEKI, 0.0f, param.m_flag );
        }
        
        /// <summary>
        /// Seat 0 win of 6 han or more by getUnAgariHan.
        /// </summary>
        private CommentFuncResult func_c_kyouretsu( CommentFuncArgs param )
        {
            GameParameters.AgariInfo ai;
            if( !Manager.GameParam.getMyAgari( out ai ) )
                return CommentFuncResult.Failed_InCheck;
           
            if( ai.UanAgariInfo.getUnAgariHan() < 6 )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck( CVID.C_AGARI_KYOURETSU, 0.0f, param.m_flag );
        }
        
        /// <summary>
        /// No condition: always requests its clip.
        /// </summary>
        private CommentFuncResult func_c_migoto( CommentFuncArgs param )
        {
            return Manager.RequestVoice_WithLoadCheck( CVID.C_AGARI_MIGOTO, 0.0f, param.m_flag );
        }

        /// <summary>
        /// Needs the finish flag set and a seat 0 win, then passes on any one of: IsExistTobisho, a
        /// reached winner whose BeforeRank is not 0, or a winner count other than 1.
        /// </summary>
        private CommentFuncResult func_112( CommentFuncArgs param )
        {
            GameParameters p = Manager.GameParam;

            bool b;
            if( !p.GetGameFinishFlagForAgariRyukyoku( out b ) )
            {
                return CommentFuncResult.Failed_Other;
            }
            // The inverse of the first-kyoku checks: this line needs the finish flag set.
            if( !b )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            GameParameters.AgariInfo agari;
            if( !Manager.GameParam.getMyAgari( out agari ) )
                return CommentFuncResult.Failed_InCheck;

            // Only winners with a nonzero ReachedJunme are kept; with none the line fails before
            // any other test.
            List<GameParameters.AgariInfo> rl = p.AgariInfoList.FindAll( (GameParameters.AgariInfo x)=>{ return x.ReachedJunme > 0; } );
            if( rl.Count == 0 )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            bool bok = false;
            // Any single reason sets bok and later ones cannot clear it.
            if (BribeVex.SpAPI.IsExistTobisho())
            {
                bok = true;
            }

            // Each reached winner's kyoku-end entry is looked up by seat; the first with
            // BeforeRank other than 0 is enough.
            for( int i = 0; i < rl.Count; ++i )
            {
                GameParameters.KyokuEndScoreInfo.PlayerParam pp = p.GetKyokuEndPlayerParamBySeat( (int)rl[i].Seat );
                if( pp.BeforeRank != 0 )
                {
                    bok = true;
                    break;
                }
            }

            // More than one winner, or none counted, also sets bok.
            int anum = Manager.GameParam.getAgariPlayercount();
            if( anum != 1 )
            {
                bok = true;
            }

            if( bok == false )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck( CVID.C_KEKKAGA_DOUNATTANOKA, 0.0f, param.m_flag );
        }

        /// <summary>
        /// Finish flag set, seat 0 the only winner, ua_rank.ura0_rank equal to 1, seat 0 in
        /// after-rank 0, and an after score at least 25000 above the start point.
        /// </summary>
        private CommentFuncResult func_114( CommentFuncArgs param )
        {
            GameParameters p = Manager.GameParam;

            bool b;
            if( !p.GetGameFinishFlagForAgariRyukyoku( out b ) )
            {
                return CommentFuncResult.Failed_Other;
            }
            if( !b )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            GameParameters.AgariInfo agari;
            if( !Manager.GameParam.getMyAgari( out agari ) )
                return CommentFuncResult.Failed_InCheck;

            int anum = Manager.GameParam.getAgariPlayercount();
            if( anum != 1 )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            // StepOverMyAgariInfo supplies the rank data that this check, func_57, func_122 and
            // func_125 test.
            GameParameters.MyAgariInfo mai = Manager.GameParam.StepOverMyAgariInfo;
            if( mai.ua_rank.ura0_rank != 1 )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            GameParameters.KyokuEndScoreInfo.PlayerParam pp = p.GetKyokuEndPlayerParamByAfterRank(0);
            if( pp.Seat != 0 )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            // Example: with a start point of 25000 the score must reach 50000; 49900 fails.
            if( pp.AfterScore < (Game.Rule.GetStartPoint() + 25000) )
            {
                return CommentFuncResult.Failed_InCheck;
            }
            return Manager.RequestVoice_WithLoadCheck( CVID.C_SUF_ASSYOU_DESHITANE, 0.0f, param.m_flag );
        }
        
        /// <summary>
        /// Same tests as func_114 without the score margin, and not during East 1 at any honba.
        /// </summary>
        private CommentFuncResult func_57( CommentFuncArgs param )
        {
            GameParameters p = Manager.GameParam;

            bool b;
            if( !p.GetGameFinishFlagForAgariRyukyoku( out b ) )
            {
                return CommentFuncResult.Failed_Other;
            }
            if( !b )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            // Both wind Ton and kyoku 1 must hold to block, so East 2 or South 1 passes.
            if( p.getBaKaze() == MahjongDefine.Kaze.Ton && p.getBaKyoku() == 1 )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            GameParameters.AgariInfo agari;
            if( !Manager.GameParam.getMyAgari( out agari ) )
                return CommentFuncResult.Failed_InCheck;

            int anum = Manager.GameParam.getAgariPlayercount();
            if( anum != 1 )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            GameParameters.MyAgariInfo mai = Manager.GameParam.StepOverMyAgariInfo;
            if( mai.ua_rank.ura0_rank != 1 )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            GameParameters.KyokuEndScoreInfo.PlayerParam pp = p.GetKyokuEndPlayerParamByAfterRank(0);
            if( pp.Seat != 0 )
            {
                return CommentFuncResult.Failed_InCheck;
            }
            return Manager.RequestVoice_WithLoadCheck( CVID.C_AGARI_YUUSYUUNO_BI, 0.0f, param.m_flag );
        }
        
        /// <summary>
        /// With the finish flag set, picks a line by which of seats 1 to 3 holds after-rank 0.
        /// </summary>
        private CommentFuncResult func_314( CommentFuncArgs param )
        {
            GameParameters p = Manager.GameParam;

            bool b;
            if( !p.GetGameFinishFlagForAgariRyukyoku( out b ) )
            {
                return CommentFuncResult.Failed_Other;
            }
            if( !b )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            // CVID.NULL marks "no pick"; it stays when after-rank 0 is seat 0 or the lookup
            // returns null, and then the check fails.
            CVID c = CVID.NULL;
            GameParameters.KyokuEndScoreInfo.PlayerParam pp = p.GetKyokuEndPlayerParamByAfterRank(0);
            if( pp != null )
            {
                switch( pp.Seat )
                {
                case 1: c = CVID.C_SHIMOCHA_TOP_DE_SYUURYOU; break;
                case 2: c = CVID.C_TOIMEN_TOP_DE_SYUURYOU; break;
                case 3: c = CVID.C_KAMICHA_TOP_DE_SYUURYOU; break;
                }
            }

            if( c == CVID.NULL )
            {
                return CommentFuncResult.Failed_InCheck;
            }
            return Manager.RequestVoice_WithLoadCheck( c, 0.0f, param.m_flag );
        }

        /// <summary>
        /// getMyRank not 0, seat 0 the only winner, and ua_rank.ura0_rank equal to 1.
        /// </summary>
        private CommentFuncResult func_122( CommentFuncArgs param )
        {
            GameParameters p = Manager.GameParam;

            if( p.getMyRank() == 0 )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            GameParameters.AgariInfo agari;
            if( !Manager.GameParam.getMyAgari( out agari ) )
                return CommentFuncResult.Failed_InCheck;

            int anum = Manager.GameParam.getAgariPlayercount();
            if( anum != 1 )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            GameParameters.MyAgariInfo mai = Manager.GameParam.StepOverMyAgariInfo;
            if( mai.ua_rank.ura0_rank != 1 )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            // The commentator's call for seat 0 goes first, and the clip after it has Follow added
            // to the caller's flag so it comes after the call.
            Manager.requestSeatCallVoice(0, Util.SeatCallKind.CallOfCommentator, 0.0f, param.m_flag);
            return Manager.RequestVoice_WithLoadCheck( CVID.C_SUF_KOREDE_TOP, 0.0f, param.m_flag|TalkEntryFlag.Follow );
        }

        /// <summary>
        /// getMyRank of 2 or more, seat 0 the only winner without reach, and seat 0 in after-rank
        /// 1.
        /// </summary>
        private CommentFuncResult func_123( CommentFuncArgs param )
        {
            GameParameters p = Manager.GameParam;

            // Rank values 0 and 1 fail; 2 or higher go on.
            if( p.getMyRank() <= 1 )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            GameParameters.AgariInfo agari;
            if( !Manager.GameParam.getMyAgari( out agari ) )
                return CommentFuncResult.Failed_InCheck;

            int anum = Manager.GameParam.getAgariPlayercount();
            if( anum != 1 )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            // Only a hand without reach qualifies; the reach case belongs to func_125.
            if( getReachedJunme(0) > 0 )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            GameParameters.KyokuEndScoreInfo.PlayerParam pp = p.GetKyokuEndPlayerParamByAfterRank(1);
            if( pp.Seat != 0 )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            Manager.requestSeatCallVoice(0, Util.SeatCallKind.CallOfCommentator, 0.0f, param.m_flag);
            return Manager.RequestVoice_WithLoadCheck( CVID.C_SUF_KOREDE_2ND_FUJYO, 0.0f, param.m_flag|TalkEntryFlag.Follow );
        }

        /// <summary>
        /// getMyRank not 0, seat 0 the only winner with reach, ua_rank.ura0_rank not 1 while
        /// ura2_rank is 1.
        /// </summary>
        private CommentFuncResult func_125( CommentFuncArgs param )
        {
            GameParameters p = Manager.GameParam;

            if( p.getMyRank() == 0 )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            GameParameters.AgariInfo agari;
            if( !Manager.GameParam.getMyAgari( out agari ) )
                return CommentFuncResult.Failed_InCheck;

            int anum = Manager.GameParam.getAgariPlayercount();
            if( anum != 1 )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            if( getReachedJunme(0) == 0 )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            GameParameters.MyAgariInfo mai = Manager.GameParam.StepOverMyAgariInfo;
            // The two rank fields are tested together: ura0_rank must not be 1 and ura2_rank must
            // be 1.
            if( mai.ua_rank.ura0_rank == 1 )
            {
                return CommentFuncResult.Failed_InCheck;
            }
            if( mai.ua_rank.ura2_rank != 1 )
            {
                return CommentFuncResult.Failed_InCheck;
            }
            Manager.requestSeatCallVoice(0, Util.SeatCallKind.CallOfCommentator, 0.0f, param.m_flag);
            return Manager.RequestVoice_WithLoadCheck( CVID.C_SUF_URADORA_SHIDAI_GYAKUTEN, 0.0f, param.m_flag|TalkEntryFlag.Follow );
        }

        /// <summary>
        /// Returns OK without requesting any voice.
        /// </summary>
        private CommentFuncResult func_60( CommentFuncArgs param )
        {
            return CommentFuncResult.OK;
        }

        /// <summary>
        /// AGARI_HOST_COMMENT entry that uses seat 0 for the shared check in
        /// func_h_mazuha_ippo_inner.
        /// </summary>
        private CommentFuncResult func_h_mazuha_ippo( CommentFuncArgs param )
        {
            return func_h_mazuha_ippo_inner( 0, param );
        }
        /// <summary>
        /// Finish flag not set and kyoku East 1 honba 0; then the host's call for agari_seat is
        /// followed by the clip.
        /// </summary>
        private CommentFuncResult func_h_mazuha_ippo_inner( uint agari_seat, CommentFuncArgs param )
        {
            GameParameters p = Manager.GameParam;

            bool b;
            if( !p.GetGameFinishFlagForAgariRyukyoku( out b ) )
            {
                return CommentFuncResult.Failed_Other;
            }
            if( b )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            if( p.getBaKaze() != MahjongDefine.Kaze.Ton 
                || p.getBaKyoku() != 1
                || p.getBaHonba() != 0
              )
            {
                return CommentFuncResult.Failed_InCheck;
            }
                       
            // Unlike func30b, Prio_Interrupt is not cleared here; Follow is added to the clip's
            // flag instead.
            TalkEntryFlag f = param.m_flag;
            Manager.requestSeatCallVoice(agari_seat, Util.SeatCallKind.ShoutOfHost, 0.0f, f);
            return Manager.RequestVoice_WithLoadCheck( CVID.H_SUF_MAZUHA_IPPO_LEAD, 0.0f, param.m_flag|TalkEntryFlag.Follow );
        }

        /// <summary>
        /// Matches only a StraightAgariNum of exactly 2; 4 or more triggers neither this nor
        /// func_h_zekkoutyou.
        /// </summary>
        private CommentFuncResult func_h_ikioi_tomaranai( CommentFuncArgs param )
        {
            GameParameters gp = Manager.GameParam;

            // 2 連続
            if( gp.StraightAgariNum != 2 )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck( CVID.H_SUF_AGARI_IKIOIGA_TOMARANAI, 0.0f, param.m_flag );
        }

        /// <summary>
        /// Exactly 3; its table row shares the Required_Random_G10 flag with
        /// func_h_ikioi_tomaranai.
        /// </summary>
        private CommentFuncResult func_h_zekkoutyou( CommentFuncArgs param )
        {
            GameParameters gp = Manager.GameParam;

            // 3 連続
            if( gp.StraightAgariNum != 3 )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck( CVID.H_SUF_AGARI_MASANI_ZEKKOUCHOU, 0.0f, param.m_flag );
        }

        /// <summary>
        /// No condition: always requests its clip.
        /// </summary>
        private CommentFuncResult func_h_omigoto( CommentFuncArgs param )
        {
            return Manager.RequestVoice_WithLoadCheck( CVID.H_AGARI_OMIGOTO, 0.0f, param.m_flag );
        }

        /// <summary>
        /// Finish flag not set, IsFirstAgariKyoku set, and the last winner's result without reach
        /// and at 2 han or fewer.
        /// </summary>
        private CommentFuncResult func_c_calm_start( CommentFuncArgs param )
        {
            GameParameters p = Manager.GameParam;

            bool b;
            if( !p.GetGameFinishFlagForAgariRyukyoku( out b ) )
            {
                return CommentFuncResult.Failed_Other;
            }
            if( b )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            // The kyoku is judged by IsFirstAgariKyoku here, not by wind, kyoku and honba as in
            // func_c_senkou.
            if( p.IsFirstAgariKyoku == false )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            YakuAgariResult yr;
            if( !getLastAgariResult( out yr ) )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            // The empty branch is the passing case: for example, no reach with 2 han passes, while
            // reach or 3 han fails.
            if( !yr.isReach
                && yr.han <= 2
            )
            {
            }
            else
            {
                return CommentFuncResult.Failed_InCheck;
            }
        
            return Manager.RequestVoice_WithLoadCheck( CVID.C_SHIZUKANA_START, 0.0f, param.m_flag );
        }

        /// <summary>
        /// Finish flag not set, IsFirstAgariKyoku set, and exactly one AgariInfo entry; the
        /// commentator then names the winner's seat.
        /// </summary>
        private CommentFuncResult func_c_good_start2( CommentFuncArgs param )
        {
            GameParameters p = Manager.GameParam;

            bool b;
            if( !p.GetGameFinishFlagForAgariRyukyoku( out b ) )
            {
                return CommentFuncResult.Failed_Other;
            }
            if( b )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            if( p.IsFirstAgariKyoku == false )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            // A multiple ron yields more than one entry and is ruled out here.
            if( p.AgariInfoList.Count != 1 )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            uint seat;
            if( !p.getLastAgariSeat(out seat) )
                return CommentFuncResult.Failed_InCheck;

            // The seat call goes out before the clip, which carries Follow.
            Manager.requestSeatCallVoice( seat, Util.SeatCallKind.CallOfCommentator, 0.0f, param.m_flag );

            return Manager.RequestVoice_WithLoadCheck( CVID.C_KOUSTART, 0.0f, param.m_flag|TalkEntryFlag.Follow );
        }

        /// <summary>
        /// Needs CurrentSeat other than 0 and isOyaReachKicked true; the empty branch is the
        /// CurrentSeat 0 case, which never speaks.
        /// </summary>
        private CommentFuncResult func_c_oya_reach_ketta2( CommentFuncArgs param )
        {
            bool b = false;
            GameParameters p = Manager.GameParam;

            if( Manager.GameParam.CurrentSeat == 0 )
            {
            }
            else
            {
                if( isOyaReachKicked() )
                {
                    b = true;
                }
            }

            if( b )
            {
                return Manager.RequestVoice_WithLoadCheck( CVID.C_OYANO_REACH_KETTA, 0.0f, param.m_flag );
            }
            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// Last winner with exactly one AgariInfo entry who won by turn 8.
        /// </summary>
        private CommentFuncResult func_c_hayai_agari( CommentFuncArgs param )
        {
            GameParameters p = Manager.GameParam;

            uint agari_seat;

            if( !p.getLastAgariSeat(out agari_seat) )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            // The same exactly-one test as getSeatAgariInfo, written inline.
            List<GameParameters.AgariInfo> l = p.AgariInfoList.FindAll( (GameParameters.AgariInfo x)=>{ return x.Seat == agari_seat;} );

            if( l.Count != 1 )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            // Junme 8 passes and 9 fails, the same limit as func_c_denkousekka.
            if( l[0].Junme > 8 )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck( CVID.C_KOREHA_HAYAI_AGARI, 0.0f, param.m_flag );
        }

        /// <summary>
        /// Finish flag not set, neither the 3-kyoku nor the 4-kyoku game rule, and the first entry
        /// of YakuDisplayParam.AgariResult holding wind TON.
        /// </summary>
        private CommentFuncResult func_c_renchan( CommentFuncArgs param )
        {
            GameParameters p = Manager.GameParam;

            bool b;
            if( !p.GetGameFinishFlagForAgariRyukyoku( out b ) )
            {
                return CommentFuncResult.Failed_Other;
            }
            if( b )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            // Either rule mode rules the line out before any result is read.
            if( GameModeUtil.Is3KyokuRule() || GameModeUtil.Is4KyokuRule() )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            YakuDisplayParam ydp = BribeVex.SpAPI.GetYakuDisplayParam();

            // Reads only AgariResult[0], so in a multiple win only the first listed result
            // decides.
            if( ydp.AgariResult[0].myKaze != GameDefine.KAZE.KAZE_TON )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            // Blocks only when both hold: the all-last kyoku and a reached first result; either
            // alone passes.
            if( p.IsAllLast() && ydp.AgariResult[0].isReach )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck( CVID.C_AGARI_RENCHAN, 0.0f, param.m_flag );
        }

        /// <summary>
        /// No condition: always requests its clip.
        /// </summary>
        private CommentFuncResult func_c_umaku_utareta( CommentFuncArgs param )
        {
            return Manager.RequestVoice_WithLoadCheck( CVID.C_SUF_AGARI_UMAKU_UTARETA, 0.0f, param.m_flag );
        }
        
        /// <summary>
        /// AGARI_HOST_COMMENT2 entry that passes the last winner's seat, not seat 0, to
        /// func_h_mazuha_ippo_inner.
        /// </summary>
        private CommentFuncResult func_h_mazuha_ippo2( CommentFuncArgs param )
        {            
            GameParameters p = Manager.GameParam;

            uint agari_seat;

            // No known winner gives Failed_InCheck here, before the inner check runs.
            if( !p.getLastAgariSeat(out agari_seat) )
            {
                return CommentFuncResult.Failed_InCheck;
            }

            return func_h_mazuha_ippo_inner( agari_seat, param );
        }
        
        /// <summary>
        /// Starts the AGARI_MENU rows, then StartVoice begins playback.
        /// </summary>
        public void CallCommentaryOnAgariMenu()
        {
            Manager.CallSubFlowCommentary( m_talk_list, TalkCategoryMain.AGARI_MENU, TalkCategorySub.MAX, true );
            Manager.StartVoice();
        }
        
        /// <summary>
        /// Same as the menu call but starts AGARI_CANCEL, whose only row is func3.
        /// </summary>
        public void CallCommentaryOnAgariMenuClosed()
        {
            Manager.CallSubFlowCommentary( m_talk_list, TalkCategoryMain.AGARI_CANCEL, TalkCategorySub.MAX, true );
            Manager.StartVoice();
        }

        
        /// <summary>
        /// Starts the AGARI rows: ippatsu lines and func13, func15 and func14.
        /// </summary>
        public void CallCommentaryAgari()
        {
            Manager.CallSubFlowCommentary( m_talk_list, TalkCategoryMain.AGARI, TalkCategorySub.MAX, true );
            Manager.StartVoice();
        }
        
        /// <summary>
        /// Chooses the chain start by whether seat 0 is among the winners.
        /// </summary>
        public void CallCommentaryAfterAgari()
        {
            // Without game parameters neither category is requested and StartVoice is not called.
            if( Manager.GameParam == null ) return;
            // When seat 0 and another seat both win, MY_AGARI is chosen, so the OTHER_AGARI rows
            // are not started.
            if( Manager.GameParam.isAgariSeat(0) )
            {
                Manager.CallSubFlowCommentary( m_talk_list, TalkCategoryMain.MY_AGARI, TalkCategorySub.MAX, true );
            }
            else
            {
                Manager.CallSubFlowCommentary( m_talk_list, TalkCategoryMain.OTHER_AGARI, TalkCategorySub.MAX, true );
            }
            Manager.StartVoice();
        }

        /// <summary>
        /// Requests MY_NAGASHI_MANGAN only when isJichaAgari is true.
        /// </summary>
        public void CallCommentaryOnNagashiMangan( bool isJichaAgari )
        {
            if( Manager.GameParam == null ) return;
            if( isJichaAgari )
            {
                Manager.CallSubFlowCommentary( m_talk_list, TalkCategoryMain.MY_NAGASHI_MANGAN, TalkCategorySub.MAX, true );
            }
            // StartVoice runs on both branches, including when isJichaAgari is false and nothing
            // new was requested.
            Manager.StartVoice();
        }
    }
}
