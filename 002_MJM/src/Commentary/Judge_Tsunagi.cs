/*
 * Picks and plays a filler commentary line when the game has been quiet long enough. The
 * constructor registers five talk functions under the TSUNAGI main category and three
 * sub-categories, and CallCommentaryTsunagi hands that list to Manager for the situation
 * sub-category first, then for one fixed-line sub-category chosen by turn count. Each talk
 * function checks game state through Manager.GameParam, skips a voice already played in this hand,
 * and otherwise requests it with a load check. The rotating functions share m_common_talk_count,
 * one slot per CommonTalkKind.
 */
using UnityEngine;

using Commentary;

namespace Commentary
{
    public class Judge_Tsunagi : IJudgeBase
    {
        /// <summary>
        /// Values index m_common_talk_count; BeforeFirstAction must stay last because its value
        /// plus one sizes that array.
        /// </summary>
        private enum CommonTalkKind
        {
            FirstLine = 0,
            SecondLine,
            ThirdLine,
            BeforeFirstAction,

        }
        /// <summary>
        /// Both func22 and func7_8_9_10 are filed under TSUNAGI_SITUATION, so the first sub-flow
        /// call in CallCommentaryTsunagi considers both of them.
        /// </summary>
        private CommentTalkList[] m_talk_list;
        /// <summary>
        /// Four counters, one per CommonTalkKind; nothing in this class resets them, so rotation
        /// continues across hands for the life of the instance.
        /// </summary>
        private int[] m_common_talk_count = new int[(int)CommonTalkKind.BeforeFirstAction + 1]; //0:恒常発言1用のカウント
        public Judge_Tsunagi()
        {
            m_talk_list = new CommentTalkList[] {
                new CommentTalkList( func22, TalkCategoryMain.TSUNAGI, TalkCategorySub.TSUNAGI_SITUATION ) ,
                new CommentTalkList( func7_8_9_10 , TalkCategoryMain.TSUNAGI , TalkCategorySub.TSUNAGI_SITUATION ) ,
                new CommentTalkList( func11_12_13, TalkCategoryMain.TSUNAGI , TalkCategorySub.TSUNAGI_COMMON_FIRST_LINE ) ,
                new CommentTalkList( func14_15_16_17, TalkCategoryMain.TSUNAGI , TalkCategorySub.TSUNAGI_COMMON_SECOND_LINE ) ,
                new CommentTalkList( func18_19_20_21, TalkCategoryMain.TSUNAGI , TalkCategorySub.TSUNAGI_COMMON_THIRD_LINE ) ,
            };
        }

        /// <summary>
        /// Succeeds only from turn 7 on, in the first hand of the East round with no honba, and
        /// only if that voice has not yet played in this hand.
        /// </summary>
        private CommentFuncResult func22(CommentFuncArgs param)
        {
            if (Manager.GameParam.getMyJunme() < 7)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            NORLATEC.MahjongDefine.Kaze baKaze = Manager.GameParam.getBaKaze();
            int baKyoku = Manager.GameParam.getBaKyoku();
            int baHonba = Manager.GameParam.getBaHonba();
            if (baKaze != NORLATEC.MahjongDefine.Kaze.Ton || baKyoku != 1 || baHonba != 0)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            if (Manager.getNumOfVoicePlayedInKyoku(CVID.H_KINKOU_YABURUNOHA_DARENANOKA) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }
            return Manager.RequestVoice_WithLoadCheck(CVID.H_KINKOU_YABURUNOHA_DARENANOKA, 0, param.m_flag);
        }

        private CommentFuncResult func7_8_9_10(CommentFuncArgs param)
        {
            // Any declared reach or any recorded call disqualifies the quiet-table lines; the seat
            // index itself is unused.
            if (Manager.GameParam.getNumOfReach() > 0)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            uint index;
            if (Manager.GameParam.getLastNakiSeat(out index))
            {
                return CommentFuncResult.Failed_InCheck;
            }
            var temp_cvid = new []{CVID.H_COMMON_SAISYONI_SHIKAKERU , CVID.H_COMMON_BA_SEIJYAKU, CVID.H_COMMON_BA_KOUCHAKU , CVID.H_COMMON_OMOI_KUUKI};
            // Cycles through the four lines by counter, e.g. a count of 5 gives 5 % 4 = 1, the
            // second entry.
            CVID cvid = temp_cvid[m_common_talk_count[(int)CommonTalkKind.BeforeFirstAction] % temp_cvid.Length];
            // The counter advances before the played check, so a line skipped as already played
            // still moves the rotation on to the next one.
            m_common_talk_count[(int)CommonTalkKind.BeforeFirstAction]++;
            if (Manager.getNumOfVoicePlayedInKyoku(cvid) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }
            return Manager.RequestVoice_WithLoadCheck(cvid, 0, param.m_flag);
        }

        private CommentFuncResult func11_12_13(CommentFuncArgs param)
        {
            var temp_cvid = new []{CVID.H_COMMON_BA_SEISURU_JINBUTSU , CVID.H_COMMON_DONNA_DRAMA, CVID.H_COMMON_DONNA_AGARI};
            // Three entries here, so a count of 4 picks 4 % 3 = 1, the second line.
            CVID cvid = temp_cvid[m_common_talk_count[(int)CommonTalkKind.FirstLine] % temp_cvid.Length];
            m_common_talk_count[(int)CommonTalkKind.FirstLine]++;
            if (Manager.getNumOfVoicePlayedInKyoku(cvid) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }
            return Manager.RequestVoice_WithLoadCheck(cvid, 0, param.m_flag);
        }

        private CommentFuncResult func14_15_16_17(CommentFuncArgs param)
        {
            var temp_cvid = new []{CVID.H_COMMON_DONOYOUNI_UCHIMAWASU , CVID.H_COMMON_AITENO_DEKATA, CVID.H_COMMON_KINCHOKAN , CVID.H_COMMON_BA_OCHITUITEKITAKA};
            // Same rotation with four lines and its own counter slot, used for turns 7 to 12.
            CVID cvid = temp_cvid[m_common_talk_count[(int)CommonTalkKind.SecondLine] % temp_cvid.Length];
            m_common_talk_count[(int)CommonTalkKind.SecondLine]++;
            if (Manager.getNumOfVoicePlayedInKyoku(cvid) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }
            return Manager.RequestVoice_WithLoadCheck(cvid, 0, param.m_flag);
        }

        private CommentFuncResult func18_19_20_21(CommentFuncArgs param)
        {
            var temp_cvid = new []{CVID.H_COMMON_BA_SHIZUKA , CVID.H_COMMON_DAREGA_AGARI, CVID.H_COMMON_BA_SEISURU_DARE , CVID.H_COMMON_IKIWO_NOMU_KOUBOU};
            // Same rotation for turns 13 and later.
            CVID cvid = temp_cvid[m_common_talk_count[(int)CommonTalkKind.ThirdLine] % temp_cvid.Length];
            m_common_talk_count[(int)CommonTalkKind.ThirdLine]++;
            if (Manager.getNumOfVoicePlayedInKyoku(cvid) > 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }
            return Manager.RequestVoice_WithLoadCheck(cvid, 0, param.m_flag);
        }

        public CommentTalkList[] TalkList { get { return m_talk_list; } }

        /// <summary>
        /// Nothing is queued when GameParam is null or the quiet time is below 7.0.
        /// </summary>
        public void CallCommentaryTsunagi()
        {
            if (Manager.GameParam == null)
            {
                return;
            }
            if (Manager.getQuietTime() < 7.0f)
            {
                return;
            }
            // Only a Failed situation result falls back to the fixed lines.
            if (Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.TSUNAGI, TalkCategorySub.TSUNAGI_SITUATION , true) == SubFlowResult.Failed)
            {
                int junme = Manager.GameParam.getMyJunme();
                // Turn count picks the line set: 1–6 first, 7–12 second, 13 or more third; e.g.
                // turn 9 uses the second line.
                if (junme <= 6)
                {
                    Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.TSUNAGI, TalkCategorySub.TSUNAGI_COMMON_FIRST_LINE, true);
                }
                else if (junme <= 12)
                {
                    Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.TSUNAGI, TalkCategorySub.TSUNAGI_COMMON_SECOND_LINE, true);
                }
                else
                {
                    Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.TSUNAGI, TalkCategorySub.TSUNAGI_COMMON_THIRD_LINE, true);
                }
            }
            // Runs whether the situation call succeeded or a fallback was tried; only the early
            // returns above skip it.
            Manager.StartVoice();
        }
    }
}
