/*
 * Picks spoken commentary and sound effects for the moment seat 0 reaches tenpai or declares
 * riichi, by running a fixed table of check functions through the shared commentary flow.
 * CallCommentaryTenpai stores whether a riichi was just declared, passes the table to
 * Manager.CallSubFlowCommentary starting at the TENPAI category, and then calls
 * Manager.StartVoice. Each check function reads the shared game state from Manager.GameParam,
 * mostly the shanten work after the latest discard and the current and previous tenpai info. A
 * check returns Failed_InCheck when its conditions fail, Failed_AlreadyTalked when its voice has
 * already played this kyoku, Failed_NoVoiceFile when a preloaded voice is absent, and otherwise
 * the result of requesting the voice. The first-tenpai helpers compare the current tenpai info
 * with the previous one, so yakuman and hand-value lines fire only on the step into that state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Game.Player;

namespace Commentary
{
    //テンパイ判定
    public class Judge_Tenpai : IJudgeBase
    {
        /// <summary>
        /// Built once in the constructor and returned unchanged by TalkList. Entries whose first
        /// category is TENPAI are where CallCommentaryTenpai starts; the YAKUMAN_KAISETSU and
        /// TENPAI_KAISETSU entries are the categories named as the fourth argument by TENPAI
        /// entries.
        /// </summary>
        CommentTalkList[] m_talk_list;
        /// <summary>
        /// Set on every CallCommentaryTenpai call and read by the check functions during that flow.
        /// func20 to func23 need it true and func30 and func31 need it false, so the riichi lines
        /// and the plain tenpai lines never both pass in one call.
        /// </summary>
        bool m_is_reached_now;

        public Judge_Tenpai()
        {
            // TENPAI entries run from the yakuman lines, through the hand-value tiers from the
            // highest down, the riichi-count lines and the two plain tenpai lines, to the
            // single-wait change. func_12 is listed before func_11. Only func30 carries Flag_SE,
            // and only the yakuman entries name YAKUMAN_KAISETSU as their second category.
            m_talk_list = new CommentTalkList[] {
                new CommentTalkList(func_3, TalkCategoryMain.TENPAI, TalkCategorySub.MAX, TalkCategoryMain.YAKUMAN_KAISETSU, TalkEntryFlag.Prio_Interrupt),//複合役満テンパイ
                new CommentTalkList(func_4, TalkCategoryMain.TENPAI, TalkCategorySub.MAX, TalkCategoryMain.YAKUMAN_KAISETSU, TalkEntryFlag.Prio_Interrupt),//4暗刻テンパイ
                new CommentTalkList(func_5, TalkCategoryMain.TENPAI, TalkCategorySub.MAX, TalkCategoryMain.YAKUMAN_KAISETSU, TalkEntryFlag.Prio_Interrupt),//9連宝燈テンパイ
                new CommentTalkList(func_6, TalkCategoryMain.TENPAI, TalkCategorySub.MAX, TalkCategoryMain.YAKUMAN_KAISETSU, TalkEntryFlag.Prio_Interrupt),//大三元
                new CommentTalkList(func_7, TalkCategoryMain.TENPAI, TalkCategorySub.MAX, TalkCategoryMain.YAKUMAN_KAISETSU, TalkEntryFlag.Prio_Interrupt),//字一色
                new CommentTalkList(func_8, TalkCategoryMain.TENPAI, TalkCategorySub.MAX, TalkCategoryMain.YAKUMAN_KAISETSU, TalkEntryFlag.Prio_Interrupt),//緑一色
                new CommentTalkList(func_9, TalkCategoryMain.TENPAI, TalkCategorySub.MAX, TalkCategoryMain.YAKUMAN_KAISETSU, TalkEntryFlag.Prio_Interrupt),//清老頭
                new CommentTalkList(func_10, TalkCategoryMain.TENPAI, TalkCategorySub.MAX, TalkCategoryMain.YAKUMAN_KAISETSU, TalkEntryFlag.Prio_Interrupt),//四槓子
                new CommentTalkList(func_12, TalkCategoryMain.TENPAI, TalkCategorySub.MAX, TalkCategoryMain.YAKUMAN_KAISETSU, TalkEntryFlag.Prio_Interrupt),//大四喜
                new CommentTalkList(func_11, TalkCategoryMain.TENPAI, TalkCategorySub.MAX, TalkCategoryMain.YAKUMAN_KAISETSU, TalkEntryFlag.Prio_Interrupt),//小四喜
                new CommentTalkList(func_16, TalkCategoryMain.TENPAI, TalkCategorySub.MAX, TalkCategoryMain.YAKUMAN_KAISETSU, TalkEntryFlag.Prio_Interrupt),//国士無双
                new CommentTalkList(func_1, TalkCategoryMain.TENPAI, TalkCategorySub.MAX, TalkCategoryMain.YAKUMAN_KAISETSU, TalkEntryFlag.Prio_Interrupt),//数え役満
                new CommentTalkList(func_17, TalkCategoryMain.TENPAI, TalkCategorySub.MAX, TalkCategoryMain.TENPAI_KAISETSU, TalkEntryFlag.Prio_Interrupt),//三倍満
                new CommentTalkList(func_18, TalkCategoryMain.TENPAI, TalkCategorySub.MAX, TalkCategoryMain.TENPAI_KAISETSU, TalkEntryFlag.Prio_Interrupt),//倍満
                new CommentTalkList(func_19, TalkCategoryMain.TENPAI, TalkCategorySub.MAX, TalkCategoryMain.TENPAI_KAISETSU, TalkEntryFlag.Prio_Interrupt),//跳満
                new CommentTalkList(func20, TalkCategoryMain.TENPAI, TalkCategorySub.MAX, TalkCategoryMain.TENPAI_KAISETSU, TalkEntryFlag.Prio_Interrupt),//以下、リーチ宣言をフックしてボイスを再生したい場合はここに条件を書いてみてください(1)
                new CommentTalkList(func21, TalkCategoryMain.TENPAI, TalkCategorySub.MAX, TalkCategoryMain.TENPAI_KAISETSU, TalkEntryFlag.Prio_Interrupt),
                new CommentTalkList(func22, TalkCategoryMain.TENPAI, TalkCategorySub.MAX, TalkCategoryMain.TENPAI_KAISETSU, TalkEntryFlag.Prio_Interrupt),
                new CommentTalkList(func23, TalkCategoryMain.TENPAI, TalkCategorySub.MAX, TalkCategoryMain.TENPAI_KAISETSU, TalkEntryFlag.Prio_Interrupt),//以上リーチ宣言時
                new CommentTalkList(func30, TalkCategoryMain.TENPAI, TalkCategorySub.MAX, TalkCategoryMain.TENPAI_KAISETSU, TalkEntryFlag.Prio_Interrupt | TalkEntryFlag.Flag_SE),//テンパイ効果音
                new CommentTalkList(func31, TalkCategoryMain.TENPAI, TalkCategorySub.MAX, TalkCategoryMain.TENPAI_KAISETSU, TalkEntryFlag.Prio_Interrupt),//これで聴牌
                new CommentTalkList(func_96, TalkCategoryMain.TENPAI, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.Prio_Priority),//単騎待ちの変更

                new CommentTalkList(func_32, TalkCategoryMain.YAKUMAN_KAISETSU, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.Prio_Priority),

                new CommentTalkList(func_c_ryukyoku_sunzen, TalkCategoryMain.TENPAI_KAISETSU, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.Prio_Priority),
                new CommentTalkList(func_94, TalkCategoryMain.TENPAI_KAISETSU, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.Prio_Priority),//3巡後にツモ
                new CommentTalkList(func_46, TalkCategoryMain.TENPAI_KAISETSU, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.Prio_Priority),//自慢の待ち
                new CommentTalkList(func_95, TalkCategoryMain.TENPAI_KAISETSU, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.Prio_Priority),//2面待ち
                new CommentTalkList(func_50, TalkCategoryMain.TENPAI_KAISETSU, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.Prio_Priority),//末広がり
                new CommentTalkList(func_51, TalkCategoryMain.TENPAI_KAISETSU, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.Prio_Priority),//リーチしたが待ちが良くない
                new CommentTalkList(func_55, TalkCategoryMain.TENPAI_KAISETSU, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.Prio_Priority),//役なしテンパイ
                new CommentTalkList(func_58, TalkCategoryMain.TENPAI_KAISETSU, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.Prio_Priority),//鳴いてとめます。点は十分
                new CommentTalkList(func_59, TalkCategoryMain.TENPAI_KAISETSU, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.Prio_Priority),//鳴いて、あがってて、点低い
                new CommentTalkList(func_62, TalkCategoryMain.TENPAI_KAISETSU, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.Prio_Priority),//ダマテン十分。
                new CommentTalkList(func_c_nokori_sukunai, TalkCategoryMain.TENPAI_KAISETSU, TalkCategorySub.MAX, TalkCategoryMain.END, TalkEntryFlag.Prio_Priority),//残り巡目少なっ
               
            };
        }

        //以下初テンパイ判定ロジック
        private bool checkFukugouYakumanFirstTenpai()
        {
            // True only when the current tenpai info lists two or more yakuman and the previous
            // info lists fewer or is missing. Example: one yakuman before and two now gives true;
            // two before and three now gives false. A missing current info gives false.
            bool is_yakuman = false;
            NORLATEC.ShantenWork.TenpaiInfo ptenpai = Manager.GameParam.getMyTenpaiInfo();
            if (ptenpai == null)
            {
                return false;
            }
            if (ptenpai.GetYakumanListCount() >= 2)
            {
                is_yakuman = true;
                // From here the previous tenpai info is read; a missing previous record counts as
                // the first time, so true is kept.
                ptenpai = Manager.GameParam.getMyTenpaiInfoOld();
                if (ptenpai == null)
                {
                    return is_yakuman;
                }
                // The condition already held before, so this is not a new arrival and the result
                // is turned back to false.
                if (ptenpai.GetYakumanListCount() >= 2)
                {
                    is_yakuman = false;
                }
            }
            return is_yakuman;
        }
        private bool checkKazoeYakumanFirstTenpai()
        {
            // Same edge check as above, with IsKazoeYakumanOnly as the condition in place of the
            // yakuman count.
            bool is_yakuman = false;
            NORLATEC.ShantenWork.TenpaiInfo ptenpai = Manager.GameParam.getMyTenpaiInfo();
            if (ptenpai == null)
            {
                return false;
            }
            if (ptenpai.IsKazoeYakumanOnly())
            {
                is_yakuman = true;
                ptenpai = Manager.GameParam.getMyTenpaiInfoOld();
                if (ptenpai == null)
                {
                    return is_yakuman;
                }
                if (ptenpai.IsKazoeYakumanOnly())
                {
                    is_yakuman = false;
                }
            }
            return is_yakuman;
        }
        /// <summary>
        /// Edge check for one given yaku: true only when the current tenpai info has yn and the
        /// previous info lacks it or is missing. func_4 to func_16 each call this with a different
        /// yaku.
        /// </summary>
        private bool checkYakumanFirstTenpai(NORLATEC.YakuName yn)
        {
            bool is_yakuman = false;
            NORLATEC.ShantenWork.TenpaiInfo ptenpai = Manager.GameParam.getMyTenpaiInfo();
            if (ptenpai == null)
            {
                return false;
            }
            if (ptenpai.IsExist(yn))
            {
                is_yakuman = true;
                ptenpai = Manager.GameParam.getMyTenpaiInfoOld();
                if (ptenpai == null)
                {
                    return is_yakuman;
                }
                if (ptenpai.IsExist(yn))
                {
                    is_yakuman = false;
                }
            }
            return is_yakuman;
        }
        /// <summary>
        /// Edge check for a hand-value tier: true only when IsManganNum(mn) holds now and did not
        /// hold in the previous tenpai info, or there was none. func_17, func_18 and func_19 each
        /// ask for one tier.
        /// </summary>
        private bool checkManganNumFirstTenpai(NORLATEC.ManganNum mn)
        {
            bool first_tenpai = false;
            NORLATEC.ShantenWork.TenpaiInfo ptenpai = Manager.GameParam.getMyTenpaiInfo();
            if (ptenpai == null)
            {
                return false;
            }
            if (ptenpai.IsManganNum(mn) == true)
            {
                first_tenpai = true;
                ptenpai = Manager.GameParam.getMyTenpaiInfoOld();
                if (ptenpai == null)
                {
                    return first_tenpai;
                }
                if (ptenpai.IsManganNum(mn) == true)
                {
                    first_tenpai = false;
                }
            }
            return first_tenpai;
        }
        //以下ロジック関数
        //打牌後の自分の待ち牌数を得る
        private bool GetMachiPaiNum(ref int num)
        {
            // On any missing piece (shanten work, seat 0 player, its tehai or its bakyou) this
            // returns false and leaves num as it was. Callers start num at 0 and usually also
            // reject 0, so a failed lookup and a zero count end the same way.
            bool is_ok = false;

            GameParameters gp = Manager.GameParam;
            NORLATEC.ShantenWork sw = gp.getMyAfterDahaiShantenWork();
            if (sw == null)
            {
                return false;
            }
            Game.Player.PlayerBase player = gp.getRefPlayerBySeat(0u);
            if (player == null)
            {
                return is_ok;
            }
            if (player.tehai == null)
            {
                return is_ok;
            }
            if (player.bakyou == null)
            {
                return is_ok;
            }
            // The count comes from the post-discard shanten work, given seat 0's hand and its
            // bakyou.
            num = sw.GetMachiPaiNum(player.tehai, player.bakyou);
            is_ok = true;

            return is_ok;
        }
        /// <summary>
        /// 現状満貫以上かどうか
        /// </summary>
        /// <returns></returns>
        private bool IsOverMangan()
        {
            // Returns false when the shanten work is missing. In func_95 and func_59, where false
            // is the passing answer, GetMachiPaiNum fails on the same missing data, so those
            // checks still end in Failed_InCheck.
            bool is_ok = false;
            GameParameters gp = Manager.GameParam;
            NORLATEC.ShantenWork sw = gp.getMyAfterDahaiShantenWork();
            if (sw == null)
                return false;
            is_ok = sw.isOverMangan();
            return is_ok;
        }
        private bool IsYakuCompleted(NORLATEC.YakuName yn)
        {
            // Asks the post-discard shanten work whether yn is complete; false when that work is
            // missing.
            bool is_ok = false;
            GameParameters gp = Manager.GameParam;
            NORLATEC.ShantenWork sw = gp.getMyAfterDahaiShantenWork();
            if(sw==null)
                return false;
            is_ok = sw.IsYakuCompleted(yn);
            return is_ok;
        }
        //フリテンかどうか
        private bool IsFuriten(MJM.PaiNum sute_pai)
        {
            // Returns false, meaning not furiten, when the shanten work, the player, its tehai or
            // its bakyou is missing.
            bool is_ok = false;
            GameParameters gp = Manager.GameParam;
            NORLATEC.ShantenWork sw = gp.getMyAfterDahaiShantenWork();
            if (sw == null)
                return false;
            Game.Player.PlayerBase player = gp.getRefPlayerBySeat(0u);
            if (player == null)
            {
                return is_ok;
            }
            if (player.tehai == null)
            {
                return is_ok;
            }
            if (player.bakyou == null)
            {
                return is_ok;
            }
            // The tile passed in is checked together with bakyou; callers pass the tile of the
            // latest discard.
            is_ok = sw.isFuritenPlusSutehai(player.bakyou, sute_pai);
            return is_ok;
        }
        private bool IsMachiRyanmen()
        {

            // False when the shanten work is missing, so func_94 (which needs false) passes this
            // step but then fails in GetMachiPaiNum on the same missing data.
            bool is_ok = false;
            GameParameters gp = Manager.GameParam;
            NORLATEC.ShantenWork sw = gp.getMyAfterDahaiShantenWork();
            if (sw == null)
                return false;
            is_ok = sw.IsMachiRyanmen();
            return is_ok;
        }
        private bool IsYakuAri()
        {
            // False when the post-discard shanten work is missing.
            bool is_ok = false;
            GameParameters gp = Manager.GameParam;
            NORLATEC.ShantenWork sw = gp.getMyAfterDahaiShantenWork();
            if (sw == null)
                return false;
            is_ok = sw.IsYakuAri();
            return is_ok;
        }
        //以下発声関数
        //複合役満初テンパイ
        private CommentFuncResult func_3(CommentFuncArgs param)
        {
            // Yakuman and hand-value voices, and the riichi-count voices, wait
            // Config.DELAY_FOR_REACH before playing; the commentary lines further down use 0.
            if (checkFukugouYakumanFirstTenpai() == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.H_TENPAI_YAKUMAN, Config.DELAY_FOR_REACH, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }
    
        //4暗刻テンパイ
        private CommentFuncResult func_4(CommentFuncArgs param)
        {
            // The yakuman checks below are all this same pattern, differing only in the yaku
            // passed and the voice ID requested.
            if (checkYakumanFirstTenpai(NORLATEC.YakuName.YN_4_ANKOU) == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.H_TENPAI_4ANKOU, Config.DELAY_FOR_REACH, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }

        //9連宝燈テンパイ
        private CommentFuncResult func_5(CommentFuncArgs param)
        {
            if (checkYakumanFirstTenpai(NORLATEC.YakuName.YN_9_REN) == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.H_TENPAI_9RENPOUTOU, Config.DELAY_FOR_REACH, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }
        //大三元テンパイ
        private CommentFuncResult func_6(CommentFuncArgs param)
        {
            if (checkYakumanFirstTenpai(NORLATEC.YakuName.YN_DAI_3_GEN) == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.H_TENPAI_DAI3GEN, Config.DELAY_FOR_REACH, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }
        //字一色テンパイ
        private CommentFuncResult func_7(CommentFuncArgs param)
        {
            if (checkYakumanFirstTenpai(NORLATEC.YakuName.YN_TUISOU) == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.H_TENPAI_TSU1SOU, Config.DELAY_FOR_REACH, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }
        //緑一色テンパイ
        private CommentFuncResult func_8(CommentFuncArgs param)
        {
            if (checkYakumanFirstTenpai(NORLATEC.YakuName.YN_RYUISOU) == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.H_TENPAI_RYU1SOU, Config.DELAY_FOR_REACH, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }
        //清老頭
        private CommentFuncResult func_9(CommentFuncArgs param)
        {
            if (checkYakumanFirstTenpai(NORLATEC.YakuName.YN_CHIN_ROUTOU) == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.H_TENPAI_CHINROUTOU, Config.DELAY_FOR_REACH, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }
        private CommentFuncResult func_10(CommentFuncArgs param)
        {
            // Same first-tenpai check, for YN_4_KANTU.
            if (checkYakumanFirstTenpai(NORLATEC.YakuName.YN_4_KANTU) == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.H_TENPAI_4KANTSU, Config.DELAY_FOR_REACH, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }
        private CommentFuncResult func_12(CommentFuncArgs param)
        {
            // Same first-tenpai check, for YN_DAI_4_SHI; its entry comes before the YN_SHO_4_SHI
            // entry in the table.
            if (checkYakumanFirstTenpai(NORLATEC.YakuName.YN_DAI_4_SHI) == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.H_TENPAI_DAI4SHI, Config.DELAY_FOR_REACH, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }
        private CommentFuncResult func_11(CommentFuncArgs param)
        {
            if (checkYakumanFirstTenpai(NORLATEC.YakuName.YN_SHO_4_SHI) == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.H_TENPAI_SHO4SHI, Config.DELAY_FOR_REACH, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }
        private CommentFuncResult func_16(CommentFuncArgs param)
        {
            // Same first-tenpai check, for YN_KOKUSHI.
            if (checkYakumanFirstTenpai(NORLATEC.YakuName.YN_KOKUSHI) == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.H_TENPAI_KOKUSHI, Config.DELAY_FOR_REACH, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }
        private CommentFuncResult func_1(CommentFuncArgs param)
        {
            // Uses the counted-yakuman edge check rather than a named yaku.
            if (checkKazoeYakumanFirstTenpai() == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.H_TENPAI_KAZOE_YAKUMAN, Config.DELAY_FOR_REACH, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }
        private CommentFuncResult func_17(CommentFuncArgs param)
        {
            // Fires only on the call where the hand first satisfies the MN_SANBAIMAN tier.
            if (checkManganNumFirstTenpai(NORLATEC.ManganNum.MN_SANBAIMAN) == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.H_TENPAI_3BAIMAN, Config.DELAY_FOR_REACH, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }
        private CommentFuncResult func_18(CommentFuncArgs param)
        {
            if (checkManganNumFirstTenpai(NORLATEC.ManganNum.MN_BAIMAN) == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.H_TENPAI_BAIMAN, Config.DELAY_FOR_REACH, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }
        private CommentFuncResult func_19(CommentFuncArgs param)
        {
            if (checkManganNumFirstTenpai(NORLATEC.ManganNum.MN_HANEMAN) == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.H_TENPAI_HANEMAN, Config.DELAY_FOR_REACH, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }

        //以下、リーチ宣言をフックしてボイスを再生したい場合はここに条件を書いてみてください
        //1人目のリーチ
        private CommentFuncResult func20(CommentFuncArgs param)
        {
            // Without a riichi just declared, none of the riichi-count lines apply.
            if (m_is_reached_now == false)//ここ重要
                return CommentFuncResult.Failed_InCheck;

            //リーチ人数チェック
            if (Manager.GameParam.getNumOfReach() != 1)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            return Manager.RequestVoice_WithLoadCheck(CVID.H_TENPAI_KITAKITA_REACH, Config.DELAY_FOR_REACH, param.m_flag);
        }
        //おっかけ
        private CommentFuncResult func21(CommentFuncArgs param)
        {
            if (m_is_reached_now == false)//ここ重要
                return CommentFuncResult.Failed_InCheck;

            //リーチ人数チェック
            if (Manager.GameParam.getNumOfReach() != 2)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            return Manager.RequestVoice_WithLoadCheck(CVID.H_TENPAI_OKKAKE_REACH, Config.DELAY_FOR_REACH, param.m_flag);
        }
        //3人目のリーチ
        private CommentFuncResult func22(CommentFuncArgs param)
        {
            if (m_is_reached_now == false)//ここ重要
                return CommentFuncResult.Failed_InCheck;

            //リーチ人数チェック
            if (Manager.GameParam.getNumOfReach() != 3)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            return Manager.RequestVoice_WithLoadCheck(CVID.H_TENPAI_3GEN_REACH, Config.DELAY_FOR_REACH, param.m_flag);
        }
        //4人目のリーチ
        private CommentFuncResult func23(CommentFuncArgs param)
        {
            if (m_is_reached_now == false)//ここ重要
                return CommentFuncResult.Failed_InCheck;

            //リーチ人数チェック
            if (Manager.GameParam.getNumOfReach() != 4)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            return Manager.RequestVoice_WithLoadCheck(CVID.H_TENPAI_KITAKITA_REACH, Config.DELAY_FOR_REACH, param.m_flag);
        }

        private CommentFuncResult func30(CommentFuncArgs param)
        {
            //二度目は抑止
            if (Manager.getNumOfVoicePlayedInKyoku(CVID.H_SFX_TENPAI_TENPATTA) != 0)
            {
                // Returned as Failed_AlreadyTalked rather than Failed_InCheck, so the effect plays
                // at most once per kyoku.
                return CommentFuncResult.Failed_AlreadyTalked;
            }
            //対象プレイヤーの現在打牌のシャンテン数をチェック
            if (!Manager.GameParam.isCorrectShanten_AfterDahai(0))
            {
                return CommentFuncResult.Failed_InCheck;//現在はテンパイでない
            }
            //↑だと鳴いてたら直前に鳴いた情報を見てくれない
            int next_move = Manager.GameParam.getMyLatestDahaiShantenMove();
            if (next_move >= 0)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            // A riichi declaration is left to the riichi-count lines instead.
            if(m_is_reached_now==true)
            {
                return CommentFuncResult.Failed_InCheck;
            }

            // No delay, unlike the riichi and hand-value voices.
            return Manager.RequestVoice_WithLoadCheck(CVID.H_SFX_TENPAI_TENPATTA, 0, param.m_flag);
        }
        
        /// <summary>
        /// Same conditions as func30 but with no once-per-kyoku check, so this line can pass on
        /// every qualifying call.
        /// </summary>
        private CommentFuncResult func31(CommentFuncArgs param)
        {
            //対象プレイヤーの現在打牌のシャンテン数をチェック
            if (!Manager.GameParam.isCorrectShanten_AfterDahai(0))
            {
                return CommentFuncResult.Failed_InCheck;//現在はテンパイでない
            }
            int next_move = Manager.GameParam.getMyLatestDahaiShantenMove();
            if (next_move >= 0)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            if (m_is_reached_now == true)
            {
                return CommentFuncResult.Failed_InCheck;
            }

            return Manager.RequestVoice_WithLoadCheck(CVID.H_TENPAI_KOREDE, 0, param.m_flag);
        }

        private CommentFuncResult func_32(CommentFuncArgs param)
        {
            // No conditions of its own; it is reached only as the YAKUMAN_KAISETSU follow-up named
            // by the yakuman entries.
            return Manager.RequestVoice_WithLoadCheck(CVID.C_TENPAI_AGATTE_HOSHII, 0, param.m_flag);
        }

        private CommentFuncResult func_c_ryukyoku_sunzen(CommentFuncArgs param)
        {
            int next_move = Manager.GameParam.getMyLatestDahaiShantenMove();
            if (next_move >= 0)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            GameParameters gp = Manager.GameParam;
            // Passes only with 0 to 3 tiles left in YamaRemain; 3 passes and 4 fails.
            if (gp.getRefPlayerBySeat(0u).bakyou.YamaRemain >= 4)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            return Manager.RequestVoice_WithLoadCheck(CVID.C_TENPAI_RYUKYOKU_SUNZEN, 0, param.m_flag);
        }
        /// <summary>
        /// 3巡後にツモれそう
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private CommentFuncResult func_94(CommentFuncArgs param)
        {
            // The voice file is checked before any game state is read, so a missing file gives
            // Failed_NoVoiceFile.
            if (Manager.IsVoiceLoaded(CVID.C_TSUCHIDA_3JUNGO_TSUMORIMASUNE) == false)
                return CommentFuncResult.Failed_NoVoiceFile;
            bool is_ok = false;
            GameParameters gp = Manager.GameParam;
            if (gp.IsJustAfterReach == false)
                return CommentFuncResult.Failed_InCheck;
            // Needs at least 13 tiles left in YamaRemain; 12 fails.
            if (gp.getRefPlayerBySeat(0u).bakyou.YamaRemain <= 12)
                return CommentFuncResult.Failed_InCheck;
            // Only waits that IsMachiRyanmen reports as false go on.
            if (IsMachiRyanmen() == true)
                return CommentFuncResult.Failed_InCheck;
            int pai_num = 0;
            if (GetMachiPaiNum(ref pai_num) == false || pai_num == 0)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            // UnityEngine.Random.Range with int bounds excludes the upper bound, giving 0 to 99;
            // values 0 to 79 fail, so the line passes on the 20 values 80 to 99, a 20 percent
            // chance.
            int rd = UnityEngine.Random.Range(0, 100);
            if (rd < 80)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            is_ok = true;
            
            if (is_ok == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.C_TSUCHIDA_3JUNGO_TSUMORIMASUNE, 0, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// 自慢の待ち
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private CommentFuncResult func_46(CommentFuncArgs param)
        {
            bool is_ok = false;
            GameParameters gp = Manager.GameParam;
            if (gp.IsJustAfterReach == false)
                return CommentFuncResult.Failed_InCheck;

            // Needs at least two entries. The entry at index 1 is checked, not the latest, and a
            // shanten of 0 there ends the check.
            List<GameParameters.ShantenNumInfo> jns = gp.getJunmeShantenNumInfo();
            if (jns.Count < 2)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            if (jns[1].m_shanten == 0)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            // The latest discard's tile is included in the furiten check.
            if (IsFuriten(gp.LatestDahaiInfo.Dahai.paiNum))
            {
                return CommentFuncResult.Failed_InCheck;
            }
            int machi_num=0;
            if (GetMachiPaiNum(ref machi_num) == false||machi_num==0)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            // Both current and previous tenpai info must exist, and the previous one must be
            // tenpai.
            NORLATEC.ShantenWork.TenpaiInfo ptenpai_now = gp.getMyTenpaiInfo();
            NORLATEC.ShantenWork.TenpaiInfo ptenpai_past = gp.getMyTenpaiInfoOld();
            if (ptenpai_now == null)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            if (ptenpai_past == null)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            //以前が聴牌でない
            if (ptenpai_past.shanten != 0)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            //以前より点が低い
            if (ptenpai_now.m_max_point_without_reach < ptenpai_past.m_max_point)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            if(ptenpai_now.m_max_point_without_reach>ptenpai_past.m_max_point)
            {
                is_ok = true;
            }
            else if (ptenpai_now.m_machi_num > ptenpai_past.m_machi_num)
            {
                is_ok = true;
            }


            if (is_ok == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.C_REACH_MANWO_JISHITE, 0, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }

        /// <summary>
        /// ２面待ち
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private CommentFuncResult func_95(CommentFuncArgs param)
        {
            // Checked first so a missing voice file gives Failed_NoVoiceFile before any other
            // condition.
            if (Manager.IsVoiceLoaded(CVID.C_TSUCHIDA_2MEN_SEIKATSU_SYUKANBYO) == false)
                return CommentFuncResult.Failed_NoVoiceFile;
            bool is_ok = false;
            GameParameters gp = Manager.GameParam;
            //オーラス以外
            if (gp.IsAllLast() == true)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            if (gp.IsJustAfterReach == false)
                return CommentFuncResult.Failed_InCheck;
            //一位
            if (gp.getMyRank() != 0)
                return CommentFuncResult.Failed_InCheck;
            //二位と8000点以上差がある
            if (gp.GetScore(0) - gp.GetScore(1) < 8000)
                return CommentFuncResult.Failed_InCheck;
            //最下位プレイヤーが5000点以上になっている
            int max_rank_index = Game.Rule.GetPlayers() - 1;
            if(gp.GetSeatInfoByRank(max_rank_index).Score<5000)
                return CommentFuncResult.Failed_InCheck;

            //待ちが２面
            if (IsMachiRyanmen() == false)
                return CommentFuncResult.Failed_InCheck;
            //ピンフがついていない
            if (IsYakuCompleted(NORLATEC.YakuName.YN_PINFU) == true)
                return CommentFuncResult.Failed_InCheck;
            //満貫未満
            if (IsOverMangan() == true)
                return CommentFuncResult.Failed_InCheck;
            //待ち牌が残っている
            int pai_num = 0;
            // The wait count must be above zero; a failed lookup also ends here.
            if (GetMachiPaiNum(ref pai_num) == false || pai_num == 0)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            is_ok = true;


            if (is_ok == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.C_TSUCHIDA_2MEN_SEIKATSU_SYUKANBYO, 0, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }
        /// <summary>
        /// 末広がり
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private CommentFuncResult func_50(CommentFuncArgs param)
        {
            bool is_ok = false;
            GameParameters gp = Manager.GameParam;
            if (gp.IsJustAfterReach == false)
                return CommentFuncResult.Failed_InCheck;
            if (IsFuriten(gp.LatestDahaiInfo.Dahai.paiNum))
            {
                return CommentFuncResult.Failed_InCheck;
            }
            int pai_num = 0;
            // Needs six or more waiting tiles; a failed lookup also ends here.
            if (GetMachiPaiNum(ref pai_num) == false||pai_num<6)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            is_ok = true;
            if (is_ok == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.C_REACH_JISHIN_MOTTENO, 0, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }
        //待ち牌が少ない
        private CommentFuncResult func_51(CommentFuncArgs param)
        {
            bool is_ok = false;
            GameParameters gp = Manager.GameParam;
            if (gp.IsJustAfterReach == false)
                return CommentFuncResult.Failed_InCheck;
            if (IsFuriten(gp.LatestDahaiInfo.Dahai.paiNum))
            {
                return CommentFuncResult.Failed_InCheck;
            }
            int pai_num = 0;
            // Rejects a failed lookup or a zero count.
            if (GetMachiPaiNum(ref pai_num) == false || pai_num == 0)
            {
                return CommentFuncResult.Failed_InCheck;
            }
                
            // The count is computed again and anything of 3 or more is rejected, so together with
            // the check above only 1 or 2 waiting tiles pass.
            if (GetMachiPaiNum(ref pai_num) == false || pai_num >= 3)
            {
                return CommentFuncResult.Failed_InCheck;
            }
                
            //もしチートイが明白ならダメ
            if (IsYakuCompleted(NORLATEC.YakuName.YN_CHITOI) == true)
                return CommentFuncResult.Failed_InCheck;

            is_ok = true;
            if (is_ok == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.C_REACH_MACHI_YOKUNAI, 0, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }

        private CommentFuncResult func_55(CommentFuncArgs param)
        {
            //二度目は抑止
            if (Manager.getNumOfVoicePlayedInKyoku(CVID.C_NAKITEN_YAKUNASHI) != 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }
            bool is_ok = false;
            GameParameters gp = Manager.GameParam;
            // The only game condition here is IsYakuAri returning false, so the line does not
            // depend on riichi, calls or the wait, and plays at most once per kyoku.
            if (IsYakuAri() == true)
                return CommentFuncResult.Failed_InCheck;
            is_ok = true;
            if (is_ok == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.C_NAKITEN_YAKUNASHI, 0, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }
        /// <summary>
        /// 鳴いて、高い手なので止めます。点は十分です。
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private CommentFuncResult func_58(CommentFuncArgs param)
        {
            //二度目は抑止
            if (Manager.getNumOfVoicePlayedInKyoku(CVID.C_NAKITEN_MOUSHIBUNNNAI) != 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }
            bool is_ok = false;
            GameParameters gp = Manager.GameParam;
            // Only a discard made right after a call qualifies.
            if (gp.LatestDahaiInfo.IsAfterNaki == false)
                return CommentFuncResult.Failed_InCheck;
            int match_pai_num = 0;
            // Needs six or more waiting tiles, and then at least mangan.
            if (GetMachiPaiNum(ref match_pai_num) == false||match_pai_num<6)
                return CommentFuncResult.Failed_InCheck;

            //満貫以上なら
            if (IsOverMangan() == false)
                return CommentFuncResult.Failed_InCheck;
            is_ok = true;

            if (is_ok == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.C_NAKITEN_MOUSHIBUNNNAI, 0, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }
        /// <summary>
        /// 一度鳴いて仕上げたが満貫未満
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private CommentFuncResult func_59(CommentFuncArgs param)
        {
            //二度目は抑止
            if (Manager.getNumOfVoicePlayedInKyoku(CVID.C_NAKITEN_NAITE_SHIAGETA) != 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }
            bool is_ok = false;
            GameParameters gp = Manager.GameParam;
            if (gp.LatestDahaiInfo.IsAfterNaki == false)
                return CommentFuncResult.Failed_InCheck;

            Game.Player.PlayerBase player = Manager.GameParam.getRefPlayerBySeat(0u);
            if (player == null)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            if (player.tehai == null)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            // Exactly one call, and a hand that is not menzen; two or more calls end the check.
            if(player.tehai.nb_naki!=1)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            if (player.tehai.IsMenzen == true)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            int pai_num = 0;
            if (GetMachiPaiNum(ref pai_num) == false || pai_num == 0)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            // Passes only below mangan, the opposite of func_58.
            if (IsOverMangan() == true)
                return CommentFuncResult.Failed_InCheck;
            is_ok = true;

            if (is_ok == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.C_NAKITEN_NAITE_SHIAGETA, 0, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }
        /// <summary>
        /// ダマテン十分
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private CommentFuncResult func_62(CommentFuncArgs param)
        {
            //二度目は抑止
            if (Manager.getNumOfVoicePlayedInKyoku(CVID.C_DAMATEN_JYUUBUN) != 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }
            bool is_ok = false;
            GameParameters gp = Manager.GameParam;
            // A riichi just declared, or a recorded riichi turn for seat 0, ends the check.
            if (gp.IsJustAfterReach == true)
                return CommentFuncResult.Failed_InCheck;
            //リーチをしてない
            if (gp.getSeatReachedJunme(0u) != 0)
                return CommentFuncResult.Failed_InCheck;

            Game.Player.PlayerBase player = gp.getRefPlayerBySeat(0u);
            if (player == null)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            if (player.tehai == null)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            // The hand must be menzen and have a nonzero wait count before the mangan check.
            if (player.tehai.IsMenzen == false)
                return CommentFuncResult.Failed_InCheck;
            int match_pai_num = 0;
            if (GetMachiPaiNum(ref match_pai_num) == false || match_pai_num == 0)
                return CommentFuncResult.Failed_InCheck;

            //満貫以上なら
            if (IsOverMangan() == false)
                return CommentFuncResult.Failed_InCheck;
            is_ok = true;

            if (is_ok == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.C_DAMATEN_JYUUBUN, 0, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }

        //単騎待ちの変更
        private CommentFuncResult func_96(CommentFuncArgs param)
        {
            // The voice file is checked before the once-per-kyoku check and before any game state.
            if (Manager.IsVoiceLoaded(CVID.C_TSUCHIDA_TANKI_HA_JIYUU_DESUKARA) == false)
                return CommentFuncResult.Failed_NoVoiceFile;
            //二度目は抑止
            if (Manager.getNumOfVoicePlayedInKyoku(CVID.C_TSUCHIDA_TANKI_HA_JIYUU_DESUKARA) != 0)
            {
                return CommentFuncResult.Failed_AlreadyTalked;
            }
            bool is_ok = false;
            GameParameters gp = Manager.GameParam;
            // Any recorded riichi turn for seat 0 ends the check.
            if (gp.getSeatReachedJunme(0u) != 0)
                return CommentFuncResult.Failed_InCheck;
            List<GameParameters.ShantenNumInfo> jm_sh_num_info = gp.getJunmeShantenNumInfo();
            // The last two entries are compared, so at least two are needed.
            if (jm_sh_num_info.Count < 2)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            //現在が単騎待ちでない
            if (jm_sh_num_info[jm_sh_num_info.Count - 1].m_tanki_machi_pn == MJM.PaiNum.PN_NULL)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            //一つ前が単騎待ちでなければ語らない。
            if (jm_sh_num_info[jm_sh_num_info.Count - 2].m_tanki_machi_pn == MJM.PaiNum.PN_NULL)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            //待ちが変わっていなければ語らない。
            if (jm_sh_num_info[jm_sh_num_info.Count - 1].m_tanki_machi_pn == jm_sh_num_info[jm_sh_num_info.Count - 2].m_tanki_machi_pn)
            {
                return CommentFuncResult.Failed_InCheck;
            }

            is_ok = true;

            if (is_ok == true)
            {
                return Manager.RequestVoice_WithLoadCheck(CVID.C_TSUCHIDA_TANKI_HA_JIYUU_DESUKARA, 0, param.m_flag);
            }
            return CommentFuncResult.Failed_InCheck;
        }
        private CommentFuncResult func_c_nokori_sukunai(CommentFuncArgs param)
        {
            // Same negative-move rule as func30.
            int next_move = Manager.GameParam.getMyLatestDahaiShantenMove();
            if (next_move >= 0)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            GameParameters gp = Manager.GameParam;
            Game.Player.PlayerBase player= gp.getRefPlayerBySeat(0u);
            int yama_remain = player.bakyou.YamaRemain;
            // Needs 5 to 12 tiles left in YamaRemain, both ends included; 12 passes, 13 and 4
            // fail.
            if (yama_remain < 5|| yama_remain > 12)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            //リーチしていない
            if (player.tehai.IsReach != 0)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            //持ち点が1000点以上
            if (gp.GetScore(gp.getMyRank()) < 1000)
            {
                return CommentFuncResult.Failed_InCheck;
            }
            // Any closed kan in seat 0's call list ends the check.
            List<GameParameters.NakiInfo> nis = gp.ListupSeatNakiInfo(0u);
            foreach (var ni in nis)
            {
                //暗槓がある
                if (ni.NakiType == NORLATEC.NakiType.ANKAN)
                {
                    return CommentFuncResult.Failed_InCheck;
                }
            }
            return Manager.RequestVoice_WithLoadCheck(CVID.C_DAMATEN_NOKORITSUMO_SUKUNAI, 0, param.m_flag);
        }

        /// <summary>
        /// Returns the same array the constructor built, not a copy.
        /// </summary>
        public CommentTalkList[] TalkList { get { return m_talk_list; } }
        public void CallCommentaryTenpai(bool in_is_reach)
        {
            // With no game parameters nothing is run, and m_is_reached_now keeps its value from
            // the previous call.
            if (Manager.GameParam == null)
            {
                return;
            }
            //判定対象に直前にリーチ宣言したフラグ
            m_is_reached_now = in_is_reach;

            // The flow starts at the TENPAI category; StartVoice is called after it has run.
            Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.TENPAI, TalkCategorySub.MAX, true);
            Manager.StartVoice();
        }


    }
}
