/*
 * Chooses commentary for a drawn hand (ryukyoku). CallCommentaryRyukyoku queues the RYUKYOKU
 * category, whose single entry, func_47, requests the no-one-won voice without any check and names
 * RYUKYOKU_COMMENT as its next category. Three checks in that category fire only in the all-last
 * hand once the game has finished, and each is keyed on who ranks first. Five others count tenpai
 * players through BribeVex.SpAPI and map the count to a voice. Every check returns Failed_InCheck
 * when its condition misses, and these judging voices are requested with no delay.
 */
using Game;
using UnityEngine;

namespace Commentary {
using BribeVex;
using CFuncArg = CommentFuncArgs;
using NORLATEC;


    /// <summary>
    /// Implements IJudgeBase. The constructor builds the talk list once, and TalkList exposes it.
    /// </summary>
    public class Judge_Ryukyoku : IJudgeBase {
        #region properties
        /// <summary>ロジックパーツのリスト</summary>
        public CommentTalkList[] TalkList { get { return m_talk_list; } }
        #endregion

        #region methods
        public Judge_Ryukyoku() {
            // func_47 carries Prio_Interrupt and links to RYUKYOKU_COMMENT. The other eight
            // entries belong to that category, carry Prio_Priority and link to END.
            m_talk_list = new CommentTalkList[] {
                new CommentTalkList(new CommentFunction(func_47)
                                    , TalkCategoryMain.RYUKYOKU
                                    , TalkCategorySub.MAX
                                    , TalkCategoryMain.RYUKYOKU_COMMENT
                                    , TalkEntryFlag.Prio_Interrupt),
                new CommentTalkList(new CommentFunction(func_c_tacha_top)
                                   , TalkCategoryMain.RYUKYOKU_COMMENT
                                   , TalkCategorySub.MAX
                                   , TalkCategoryMain.END
                                   , TalkEntryFlag.Prio_Priority),
                new CommentTalkList(new CommentFunction(func_c_gyakuten_top)
                                   , TalkCategoryMain.RYUKYOKU_COMMENT
                                   , TalkCategorySub.MAX
                                   , TalkCategoryMain.END
                                   , TalkEntryFlag.Prio_Priority),
                new CommentTalkList(new CommentFunction(func_c_nigekiri)
                                   , TalkCategoryMain.RYUKYOKU_COMMENT
                                   , TalkCategorySub.MAX
                                   , TalkCategoryMain.END
                                   , TalkEntryFlag.Prio_Priority),

                new CommentTalkList(new CommentFunction(func_26)
                                   , TalkCategoryMain.RYUKYOKU_COMMENT
                                   , TalkCategorySub.MAX
                                   , TalkCategoryMain.END
                                   , TalkEntryFlag.Prio_Priority),
                new CommentTalkList(new CommentFunction(func_27)
                                   , TalkCategoryMain.RYUKYOKU_COMMENT
                                   , TalkCategorySub.MAX
                                   , TalkCategoryMain.END
                                   , TalkEntryFlag.Prio_Priority),
                new CommentTalkList(new CommentFunction(func_28)
                                   , TalkCategoryMain.RYUKYOKU_COMMENT
                                   , TalkCategorySub.MAX
                                   , TalkCategoryMain.END
                                   , TalkEntryFlag.Prio_Priority),
                new CommentTalkList(new CommentFunction(func_29)
                                   , TalkCategoryMain.RYUKYOKU_COMMENT
                                   , TalkCategorySub.MAX
                                   , TalkCategoryMain.END
                                   , TalkEntryFlag.Prio_Priority),
                new CommentTalkList(new CommentFunction(func_30)
                                   , TalkCategoryMain.RYUKYOKU_COMMENT
                                   , TalkCategorySub.MAX
                                   , TalkCategoryMain.END
                                   , TalkEntryFlag.Prio_Priority),
            };

        }

        private CommentFuncResult func_47(CommentFuncArgs param) {
            // Uses Config.DELAY_FOR_RYUKYOKU instead of the zero delay that the other checks in
            // this class use.
            return Manager.RequestVoice_WithLoadCheck(CVID.H_RYUKYOKU_DAREMO_AGARENAI, Config.DELAY_FOR_RYUKYOKU, param.m_flag);
        }

        private CommentFuncResult func_c_tacha_top(CommentFuncArgs param) {
            var gp = Manager.GameParam;
            // Returns Failed_Other when the all-last state cannot be determined. Returns
            // Failed_InCheck when it can be determined but this is not the all-last hand.
            if(gp.IsAllLastCheckEnable() == false) {
                return CommentFuncResult.Failed_Other;
            }
            if(gp.IsAllLast() == false) {
                return CommentFuncResult.Failed_InCheck;
            }

            //ゲーム終了フラグ
            bool bGameFinishFlag;
            // Uses the agari/ryukyoku variant of the game-finish query, unlike the
            // GetGameFinishFlag call in Judge_Result.
            if(gp.GetGameFinishFlagForAgariRyukyoku(out bGameFinishFlag) == false) {
                return CommentFuncResult.Failed_Other;
            }
            if(bGameFinishFlag == false) {
                return CommentFuncResult.Failed_InCheck;
            }

            CVID target = CVID.NULL;
            GameParameters.KyokuEndScoreInfo.PlayerParam ppp = gp.GetKyokuEndPlayerParamByAfterRank(0);
            // Seat 1, 2 or 3 picks the shimocha, toimen or kamicha voice. If seat 0 is on top or
            // the entry is null, target stays NULL and the check fails, so this check covers only
            // another seat finishing first.
            if(ppp != null) {
                switch(ppp.Seat) {
                    case 1:
                        target = CVID.C_SHIMOCHA_TOP_DE_SYUURYOU;
                        break;
                    case 2:
                        target = CVID.C_TOIMEN_TOP_DE_SYUURYOU;
                        break;
                    case 3:
                        target = CVID.C_KAMICHA_TOP_DE_SYUURYOU;
                        break;
                }
            }
            if(target == CVID.NULL) {
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck(target, 0.0f, param.m_flag);
        }

        private CommentFuncResult func_c_gyakuten_top(CommentFuncArgs param) {
            var gp = Manager.GameParam;
            if(gp.IsAllLastCheckEnable() == false) {
                return CommentFuncResult.Failed_Other;
            }
            if(gp.IsAllLast() == false) {
                return CommentFuncResult.Failed_InCheck;
            }

            //ゲーム終了フラグ
            bool bGameFinishFlag;
            if(gp.GetGameFinishFlagForAgariRyukyoku(out bGameFinishFlag) == false) {
                return CommentFuncResult.Failed_Other;
            }
            if(bGameFinishFlag == false) {
                return CommentFuncResult.Failed_InCheck;
            }

            // Looks up seat 0 by seat rather than by rank. Fires only when seat 0 moved from a
            // nonzero rank before the hand to rank 0 after it.
            var ppp = gp.GetKyokuEndPlayerParamBySeat(0);
            if(ppp == null || ppp.BeforeRank == 0 || ppp.AfterRank != 0) {
                return CommentFuncResult.Failed_InCheck;
            }
            
            return Manager.RequestVoice_WithLoadCheck(CVID.C_SUF_KOREDE_TOP_FUJYO, 0.0f, param.m_flag);
        }

        private CommentFuncResult func_c_nigekiri(CommentFuncArgs param) {
            var gp = Manager.GameParam;
            if(gp.IsAllLastCheckEnable() == false) {
                return CommentFuncResult.Failed_Other;
            }
            if(gp.IsAllLast() == false) {
                return CommentFuncResult.Failed_InCheck;
            }

            //ゲーム終了フラグ
            bool bGameFinishFlag;
            if(gp.GetGameFinishFlagForAgariRyukyoku(out bGameFinishFlag) == false) {
                return CommentFuncResult.Failed_Other;
            }
            if(bGameFinishFlag == false) {
                return CommentFuncResult.Failed_InCheck;
            }

            var ppp = gp.GetKyokuEndPlayerParamBySeat(0);
            // Requires only that seat 0 ends at rank 0, so whenever func_c_gyakuten_top matches,
            // this check matches too.
            if(ppp == null || ppp.AfterRank != 0) {
                return CommentFuncResult.Failed_InCheck;
            }
            
            return Manager.RequestVoice_WithLoadCheck(CVID.C_KOREDE_NIGEKIRI, 0.0f, param.m_flag);
        }

        /// <summary>
        /// Counts the indices from 0 to Rule.GetPlayers()-1 for which SpAPI.IsTenpai is true. The
        /// count is recomputed on every call, and func_28 calls it twice.
        /// </summary>
        private int getTenpaiPlayers() {
            int tenpai_player_num = 0;
            for(int i = 0; i < Rule.GetPlayers(); i++) {
                if(BribeVex.SpAPI.IsTenpai(i)) {
                    tenpai_player_num++;
                }
            }

            return tenpai_player_num;
        }

        /// <summary>ひとりテンパイの種別コメンタリー</summary>
        private CommentFuncResult func_26(CommentFuncArgs param) {
            // Requires exactly one tenpai player. The loop below then finds that player's index.
            if(getTenpaiPlayers() != 1) {
                return CommentFuncResult.Failed_InCheck;
            }

            var seat = MahjongDefine.SeatType.MAX;
            for(int i = 0; i < Rule.GetPlayers(); i++) {
                if(BribeVex.SpAPI.IsTenpai(i)) {
                    // Converts the index to a seat through SpAPI.GetSeat. If no index reports
                    // tenpai, seat stays MAX and falls through to the default branch.
                    seat = (MahjongDefine.SeatType)SpAPI.GetSeat(i);
                    break;
                }
            }

            switch(seat) {
                // Any seat value outside the four named ones yields Failed_InCheck.
                default: return CommentFuncResult.Failed_InCheck;
                case MahjongDefine.SeatType.JICHA:
                    return Manager.RequestVoice_WithLoadCheck(CVID.C_RYUKYOKU_PLAYER_HITORI_TENPAI, 0.0f, param.m_flag);
                case MahjongDefine.SeatType.SHIMOCHA:
                    return Manager.RequestVoice_WithLoadCheck(CVID.C_RYUKYOKU_SHIMOCHA_HITORI_TENPAI, 0.0f, param.m_flag);
                case MahjongDefine.SeatType.TOIMEN:
                    return Manager.RequestVoice_WithLoadCheck(CVID.C_RYUKYOKU_TOIMEN_HITORI_TENPAI, 0.0f, param.m_flag);
                case MahjongDefine.SeatType.KAMICHA:
                    return Manager.RequestVoice_WithLoadCheck(CVID.C_RYUKYOKU_KAMICHA_HITORI_TENPAI, 0.0f, param.m_flag);
            }
        }

        private CommentFuncResult func_27(CommentFuncArgs param) {
            if(getTenpaiPlayers() == 2) {
                return Manager.RequestVoice_WithLoadCheck(CVID.C_RYUKYOKU_2NIN_TENPAI, 0.0f, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }

        private CommentFuncResult func_28(CommentFuncArgs param) {
            // The second test stops three tenpai from being reported here when three is the whole
            // table. With Rule.GetPlayers() of 3, that case goes to func_29 instead.
            if(getTenpaiPlayers() == 3 && getTenpaiPlayers() != Rule.GetPlayers()) {
                return Manager.RequestVoice_WithLoadCheck(CVID.C_RYUKYOKU_3NIN_TENPAI, 0.0f, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }

        private CommentFuncResult func_29(CommentFuncArgs param) {
            // Worked example with four players: counts 0, 1, 2, 3 and 4 map to func_30, func_26,
            // func_27, func_28 and func_29, so each count passes one check. With three players, a
            // count of 3 passes only func_29.
            if(getTenpaiPlayers() == Rule.GetPlayers()) {
                return Manager.RequestVoice_WithLoadCheck(CVID.C_RYUKYOKU_ZENIN_TENPAI, 0.0f, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }

        private CommentFuncResult func_30(CommentFuncArgs param) {
            // Selects the all-noten voice when no player is tenpai at all.
            if(getTenpaiPlayers() == 0) {
                return Manager.RequestVoice_WithLoadCheck(CVID.C_ALL_NOTEN, 0.0f, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }

        public void CallCommentaryRyukyoku() {
            // Starts at RYUKYOKU, the category that holds func_47 alone. The RYUKYOKU_COMMENT
            // checks are named as that entry's next category rather than queued here.
            Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.RYUKYOKU, TalkCategorySub.MAX, true);
            // Starts playback right after queuing, with no null check on GameParam, unlike
            // Judge_Result.
            Manager.StartVoice();
        }
        #endregion

        #region variables
        /// <summary>
        /// Built once per instance and handed out as is through TalkList.
        /// </summary>
        private CommentTalkList[] m_talk_list;
        #endregion
    }
}
