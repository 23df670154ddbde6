/*
 * Picks a closing commentary voice once the game has ended after a winning hand. The constructor
 * pairs five condition checks with the category for a seat-0 win, and two of those checks with the
 * category for another player's win. CallCommentaryOnFinalScoreMove chooses the category from the
 * agari state, hands the list to Manager.CallSubFlowCommentary, then starts playback. Each check
 * reads Manager.GameParam and returns one of three things. It gives Failed_Other when the
 * game-finish flag cannot be read and Failed_InCheck when a condition misses. Otherwise it returns
 * the result of requesting its voice with a one-second delay.
 */
using Game;
using UnityEngine;

namespace Commentary {
using CFuncArg = CommentFuncArgs;
    /// <summary>
    /// Holds the talk list that the constructor builds once. The list is read through TalkList and
    /// passed to the commentary manager by CallCommentaryOnFinalScoreMove.
    /// </summary>
    public class Judge_Result {
        #region properties
        public CommentTalkList[] TalkList { get { return m_talk_list; } }
        #endregion

        #region methods
        public Judge_Result() {
            // Each entry links a check to the main category it answers to, with sub category MAX,
            // next category END and the Prio_NextSameTypeOnly flag. The RESULT_AFTER_OTHER_AGARI
            // entries reuse func_h_daisyouri and func_h_top_mamorikitta, which still require seat
            // 0 to finish first. After another player's win, only a seat-0 victory can be
            // commented on.
            m_talk_list = new CommentTalkList[] {
                new CommentTalkList(new CommentFunction(func_h_daisyouri)
                                    , TalkCategoryMain.RESULT_AFTER_MY_AGARI
                                    , TalkCategorySub.MAX
                                    , TalkCategoryMain.END
                                    , TalkEntryFlag.Prio_NextSameTypeOnly),
                new CommentTalkList(new CommentFunction(func_h_top_mamorikitta)
                                    , TalkCategoryMain.RESULT_AFTER_MY_AGARI
                                    , TalkCategorySub.MAX
                                    , TalkCategoryMain.END
                                    , TalkEntryFlag.Prio_NextSameTypeOnly),
                new CommentTalkList(new CommentFunction(func_136)
                                    , TalkCategoryMain.RESULT_AFTER_MY_AGARI
                                    , TalkCategorySub.MAX
                                    , TalkCategoryMain.END
                                    , TalkEntryFlag.Prio_NextSameTypeOnly),
                new CommentTalkList(new CommentFunction(func_137)
                                    , TalkCategoryMain.RESULT_AFTER_MY_AGARI
                                    , TalkCategorySub.MAX
                                    , TalkCategoryMain.END
                                    , TalkEntryFlag.Prio_NextSameTypeOnly),
                new CommentTalkList(new CommentFunction(func_237)
                                    , TalkCategoryMain.RESULT_AFTER_MY_AGARI
                                    , TalkCategorySub.MAX
                                    , TalkCategoryMain.END
                                    , TalkEntryFlag.Prio_NextSameTypeOnly),
                new CommentTalkList(new CommentFunction(func_h_daisyouri)
                                    , TalkCategoryMain.RESULT_AFTER_OTHER_AGARI
                                    , TalkCategorySub.MAX
                                    , TalkCategoryMain.END
                                    , TalkEntryFlag.Prio_NextSameTypeOnly),
                new CommentTalkList(new CommentFunction(func_h_top_mamorikitta)
                                    , TalkCategoryMain.RESULT_AFTER_OTHER_AGARI
                                    , TalkCategorySub.MAX
                                    , TalkCategoryMain.END
                                    , TalkEntryFlag.Prio_NextSameTypeOnly),
            };
        }

        /// <summary>大勝利(アガリ系)</summary>
        private CommentFuncResult func_h_daisyouri(CommentFuncArgs param) {
            // Fires only when the game has finished, seat 0 holds rank 0 after the hand, and its
            // final score is at least 25000 above the rule's start point. The previous rank is not
            // checked, so this can match together with the comeback checks below.
            var param2 = Manager.GameParam;

            //ゲーム終了フラグ
            bool bGameFinishFlag;
            if(param2.GetGameFinishFlag(out bGameFinishFlag) == false) {
                return CommentFuncResult.Failed_Other;
            }
            if (bGameFinishFlag == false) {
                return CommentFuncResult.Failed_InCheck;
            }
            GameParameters.KyokuEndScoreInfo.PlayerParam after;
            after = param2.GetKyokuEndPlayerParamByAfterRank(0);
            if (after.Seat != 0) {
                return CommentFuncResult.Failed_InCheck;
            }
            // Example: with a start point of 25000 the threshold is 50000, so a final score of
            // 49000 fails and 50000 passes.
            if (after.AfterScore < (Rule.GetStartPoint() + 25000)) {
                return CommentFuncResult.Failed_InCheck;
            }

            

            return Manager.RequestVoice_WithLoadCheck(CVID.H_SUF_MASANI_DAISYOURI
                                                        , COMMON_DELAY_SEC, param.m_flag);
        }

        /// <summary>トップを守りきった！(アガリ系)</summary>
        private CommentFuncResult func_h_top_mamorikitta(CommentFuncArgs param) {
            var param2 = Manager.GameParam;
            // Gives no comment when the field wind is Ton and the kyoku number is 1, the same
            // exclusion that func_237 makes.
            if(param2.getBaKaze() == NORLATEC.MahjongDefine.Kaze.Ton && param2.getBaKyoku() == 1) {
                return CommentFuncResult.Failed_InCheck;
            }

            //ゲーム終了フラグ
            bool bGameFinishFlag;
            if(param2.GetGameFinishFlag(out bGameFinishFlag) == false) {
                return CommentFuncResult.Failed_Other;
            }
            if(bGameFinishFlag == false) {
                return CommentFuncResult.Failed_InCheck;
            }
            GameParameters.KyokuEndScoreInfo.PlayerParam after;
            after = param2.GetKyokuEndPlayerParamByAfterRank(0);
            if(after.Seat != 0) {
                return CommentFuncResult.Failed_InCheck;
            }
            // Seat 0 must also have held rank 0 before this hand. That makes this the complement
            // of func_136, func_137 and func_237, which all require a nonzero BeforeRank.
            if(after.BeforeRank != 0) {
                return CommentFuncResult.Failed_InCheck;
            }
            
            return Manager.RequestVoice_WithLoadCheck(CVID.H_SUF_TOP_MAMORIKITTA
                                                        , COMMON_DELAY_SEC, param.m_flag);
        }

        /// <summary>大逆転(アガリ系)</summary>
        private CommentFuncResult func_136(CommentFuncArgs param) {
            // Makes the same finish and rank checks as func_137; only the TopScoreDiff threshold
            // differs.
            var param2 = Manager.GameParam;

            //ゲーム終了フラグ
            bool bGameFinishFlag;
            if(param2.GetGameFinishFlag(out bGameFinishFlag) == false) {
                return CommentFuncResult.Failed_Other;
            }
            if(bGameFinishFlag == false) {
                return CommentFuncResult.Failed_InCheck;
            }
            GameParameters.KyokuEndScoreInfo.PlayerParam after;
            after = param2.GetKyokuEndPlayerParamByAfterRank(0);
            if(after.Seat != 0) {
                return CommentFuncResult.Failed_InCheck;
            }
            if(after.BeforeRank == 0) {
                return CommentFuncResult.Failed_InCheck;
            }

            GameParameters.SeatInfo si;
            // Missing seat info counts as a failed condition, not as Failed_Other.
            if(param2.TryGetSeatInfo(0, out si) == false) {
                return CommentFuncResult.Failed_InCheck;
            }
            // A TopScoreDiff of 15000 or more also passes func_137's 2000 threshold, so both
            // checks can match. For example, 16000 matches both checks, while 5000 matches only
            // func_137.
            if(si.TopScoreDiff < 15000) {
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck(CVID.H_SUF_DAIGYAKUTEN
                                                        , COMMON_DELAY_SEC, param.m_flag);
        }

        /// <summary>逆転の勝利発表！(アガリ系)</summary>
        private CommentFuncResult func_137(CommentFuncArgs param) {
            var param2 = Manager.GameParam;

            //ゲーム終了フラグ
            bool bGameFinishFlag;
            if(param2.GetGameFinishFlag(out bGameFinishFlag) == false) {
                return CommentFuncResult.Failed_Other;
            }
            if(bGameFinishFlag == false) {
                return CommentFuncResult.Failed_InCheck;
            }
            GameParameters.KyokuEndScoreInfo.PlayerParam after;
            after = param2.GetKyokuEndPlayerParamByAfterRank(0);
            if(after.Seat != 0) {
                return CommentFuncResult.Failed_InCheck;
            }
            if(after.BeforeRank == 0) {
                return CommentFuncResult.Failed_InCheck;
            }

            GameParameters.SeatInfo si;
            if(param2.TryGetSeatInfo(0, out si) == false) {
                return CommentFuncResult.Failed_InCheck;
            }
            // func_237 uses the opposite test, so for a comeback win outside Ton kyoku 1 exactly
            // one of func_137 and func_237 passes. For example, 1999 goes to func_237 and 2000
            // goes to func_137.
            if(si.TopScoreDiff < 2000) {
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck(CVID.H_SUF_GYAKUTEN_SYOURI
                                                        , COMMON_DELAY_SEC, param.m_flag);
        }

        /// <summary>接戦物の勝利発表！(アガリ系)</summary>
        private CommentFuncResult func_237(CommentFuncArgs param) {
            var param2 = Manager.GameParam;
            // Excludes Ton kyoku 1, which func_137 and func_136 do not. A narrow comeback there
            // gets no voice from func_237 or func_137.
            if(param2.getBaKaze() == NORLATEC.MahjongDefine.Kaze.Ton && param2.getBaKyoku() == 1) {
                return CommentFuncResult.Failed_InCheck;
            }

            //ゲーム終了フラグ
            bool bGameFinishFlag;
            if(param2.GetGameFinishFlag(out bGameFinishFlag) == false) {
                return CommentFuncResult.Failed_Other;
            }
            if(bGameFinishFlag == false) {
                return CommentFuncResult.Failed_InCheck;
            }
            GameParameters.KyokuEndScoreInfo.PlayerParam after;
            after = param2.GetKyokuEndPlayerParamByAfterRank(0);
            if(after.Seat != 0) {
                return CommentFuncResult.Failed_InCheck;
            }
            if(after.BeforeRank == 0) {
                return CommentFuncResult.Failed_InCheck;
            }

            GameParameters.SeatInfo si;
            if(param2.TryGetSeatInfo(0, out si) == false) {
                return CommentFuncResult.Failed_InCheck;
            }
            if(si.TopScoreDiff >= 2000) {
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck(CVID.H_SUF_SESSEN_MONONISHITA
                                                        , COMMON_DELAY_SEC, param.m_flag);
        }

        /// <summary>集計の直前を呼んではならない!
        /// そういうコメンタリーはClimaxで呼んでください</summary>
        public void CallCommentaryOnFinalScoreMove() {
            // When GameParam is null, nothing happens, not even StartVoice.
            if (Manager.GameParam == null) {
                return;
            }

            // A win by seat 0 takes precedence. Otherwise any entry in AgariInfoList selects the
            // other-player category, and with no agari at all no sub-flow is queued.
            if (Manager.GameParam.isAgariSeat(0)) {
                Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.RESULT_AFTER_MY_AGARI, TalkCategorySub.MAX, true);
            }
            else if (Manager.GameParam.AgariInfoList.Count > 0) {
                Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.RESULT_AFTER_OTHER_AGARI, TalkCategorySub.MAX, true);
            }
            // Runs whenever GameParam exists, even when neither category was queued.
            Manager.StartVoice();
        }
        #endregion

        #region variables
        /// <summary>
        /// Built once per instance and handed out as is through TalkList.
        /// </summary>
        private CommentTalkList[] m_talk_list;
        /// <summary>
        /// The delay passed with every voice request in this class.
        /// </summary>
        static readonly float COMMON_DELAY_SEC = 1.0f;
        #endregion
    }
}
