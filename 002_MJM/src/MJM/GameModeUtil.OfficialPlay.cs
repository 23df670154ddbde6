/*
 * Maps each GameMode value to three independent yes/no answers through three switch tables,
 * IsOfficial, HasScore and IsDani. All three tables list the same 116 modes in the same order, and
 * each throws ArgumentOutOfRangeException for any value it does not list. Each table has a
 * parameterless twin that reads the static CurrentGameMode, turns an InvalidOperationException
 * into false, and lets the ArgumentOutOfRangeException from an unlisted mode reach the caller. The
 * tables can disagree: FreeMulti modes are not official but return true from HasScore, and the
 * OfficialEventC and OfficialEventD modes are official but return false from HasScore. A new
 * GameMode value needs a case in all three switches, or every method that meets it will throw.
 */
using System;
using UnityEngine;

namespace MJM
{
    /// <summary>
    /// GameModeを使った便利メソッド群<b>つまり呼ぶだけで使える様にしたかった</b>
    /// </summary>
    public static partial class GameModeUtil
    {
        /// <summary>
        /// 公式戦かどうかの判定
        /// </summary>
        /// <param name="mode"></param>
        /// <returns>公式戦:True / それ以外:False </returns>
        public static bool IsOfficial(GameMode mode)
        {
            // The lookup keeps no state, and the result depends only on mode. Each case returns at
            // once, so the order of cases does not change any answer. A mode with no case here
            // falls to default and throws; it does not get a fallback value.
            switch (mode)
            {
                // Every case whose name begins with Free returns false in this table, ten in all.
                // They do not sit together in one block: FreeTraining4NinTonpu and
                // FreePvMLeague4NinHanchan appear further down, between Official entries.
                case GameMode.FreeSingle4NinTonpu: return false;
                case GameMode.FreeSingle3NinHanchan: return false;
                case GameMode.FreeSingle4NinHanchan: return false;
                case GameMode.FreeMulti4NinTonpu: return false;
                case GameMode.FreeMulti3NinHanchan: return false;
                case GameMode.FreePV4NinTonpu: return false;
                case GameMode.FreePV3NinHanchan: return false;
                case GameMode.FreePV4NinHanchan: return false;
                // From here on, every case named Official returns true. That covers Dani, Event,
                // HighRank and every SP variant, in both plain and WithCardItem forms. Official
                // status in this table does not depend on what HasScore or IsDani return for the
                // same mode.
                case GameMode.OfficialDani4NinTonpu: return true;
                case GameMode.OfficialDani3NinHanchan: return true;
                case GameMode.OfficialDani4NinHanchan: return true;
                case GameMode.OfficialEvent4NinTonpu: return true;
                case GameMode.OfficialEvent3NinHanchan: return true;
                case GameMode.OfficialEvent4NinHanchan: return true;
                case GameMode.OfficialHighRank4NinTonpu: return true;
                case GameMode.OfficialHighRank3NinHanchan: return true;
                case GameMode.OfficialHighRank4NinHanchan: return true;
                case GameMode.OfficialSPKuitanNashi4NinTonpu: return true;
                case GameMode.OfficialSPKuitanNashi3NinHanchan: return true;
                case GameMode.OfficialSPKuitanNashi4NinHanchan: return true;
                case GameMode.OfficialSPDeflation4NinTonpu: return true;
                case GameMode.OfficialSPDeflation3NinHanchan: return true;
                case GameMode.OfficialSPDeflation4NinHanchan: return true;
                case GameMode.OfficialSPMJ4NinTonpu: return true;
                case GameMode.OfficialSPMJ3NinHanchan: return true;
                case GameMode.OfficialSPMJ4NinHanchan: return true;
                case GameMode.OfficialSPKuitanNashi4NinTonpuWithCardItem: return true;
                case GameMode.OfficialSPKuitanNashi3NinHanchanWithCardItem: return true;
                case GameMode.OfficialSPKuitanNashi4NinHanchanWithCardItem: return true;
                case GameMode.OfficialSPDeflation4NinTonpuWithCardItem: return true;
                case GameMode.OfficialSPDeflation3NinHanchanWithCardItem: return true;
                case GameMode.OfficialSPDeflation4NinHanchanWithCardItem: return true;
                case GameMode.OfficialSPMJ4NinTonpuWithCardItem: return true;
                case GameMode.OfficialSPMJ3NinHanchanWithCardItem: return true;
                case GameMode.OfficialSPMJ4NinHanchanWithCardItem: return true;
                case GameMode.OfficialSPDoubleDora4NinTonpu: return true;
                case GameMode.OfficialSPDoubleDora3NinHanchan: return true;
                case GameMode.OfficialSPDoubleDora4NinHanchan: return true;
                case GameMode.OfficialSpAka2Mai4NinTonpu: return true;
                case GameMode.OfficialSpAka2Mai3NinHanchan: return true;
                case GameMode.OfficialSpAka2Mai4NinHanchan: return true;
                case GameMode.OfficialSpAka2MaiDoubleDora4NinTonpu: return true;
                case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan: return true;
                case GameMode.OfficialSpAka2MaiDoubleDora4NinHanchan: return true;
                case GameMode.OfficialSPDoubleDora4NinTonpuWithCardItem: return true;
                case GameMode.OfficialSPDoubleDora3NinHanchanWithCardItem: return true;
                case GameMode.OfficialSPDoubleDora4NinHanchanWithCardItem: return true;
                case GameMode.OfficialSpAka2Mai4NinTonpuWithCardItem: return true;
                case GameMode.OfficialSpAka2Mai3NinHanchanWithCardItem: return true;
                case GameMode.OfficialSpAka2Mai4NinHanchanWithCardItem: return true;
                case GameMode.OfficialSpAka2MaiDoubleDora4NinTonpuWithCardItem: return true;
                case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchanWithCardItem: return true;
                case GameMode.OfficialSpAka2MaiDoubleDora4NinHanchanWithCardItem: return true;
                case GameMode.OfficialSPWareme4NinTonpu: return true;
                case GameMode.OfficialSPInflation4NinTonpu: return true;
                case GameMode.OfficialSPWareme4NinTonpuWithCardItem: return true;
                case GameMode.OfficialSPInflation4NinTonpuWithCardItem: return true;
                case GameMode.OfficialSPMJ4NinTonpu2: return true;
                case GameMode.OfficialSPMJ3NinHanchan2: return true;
                case GameMode.OfficialSPMJ4NinHanchan2: return true;
                case GameMode.OfficialSPMJ4NinTonpu2WithCardItem: return true;
                case GameMode.OfficialSPMJ3NinHanchan2WithCardItem: return true;
                case GameMode.OfficialSPMJ4NinHanchan2WithCardItem: return true;
                // This Free mode sits inside the Official run but still returns false, like the
                // other Free entries.
                case GameMode.FreeTraining4NinTonpu: return false;
                case GameMode.OfficialSP10Manmochi4NinTonpu: return true;
                case GameMode.OfficialSP10Manmochi3NinHanchan: return true;
                // The OfficialEventC modes that start here count as official, yet HasScore returns
                // false for all of them. A caller that checks both methods gets different answers
                // for these modes. For example, OfficialEventCIkkyoku4Nin gives true here and
                // false from HasScore.
                case GameMode.OfficialEventCMJRuleTonpu: return true;
                case GameMode.OfficialEventCMJRuleSanma: return true;
                case GameMode.OfficialEventCChipCompetitionTonpu: return true;
                case GameMode.OfficialEventCChipCompetitionSanma: return true;
                case GameMode.OfficialEventCGentenKoubouTonpu: return true;
                case GameMode.OfficialEventCGentenKoubouSanma: return true;
                case GameMode.OfficialEventCIkkyoku4Nin: return true;
                case GameMode.OfficialEventCIkkyoku3Nin: return true;
                case GameMode.OfficialEventCDoubleupTonpu: return true;
                case GameMode.OfficialEventCDoubleupSanma: return true;
                case GameMode.OfficialSPDoubleDora3NinHanchan2: return true;
                case GameMode.OfficialSpAka2Mai3NinHanchan2: return true;
                case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan2: return true;
                case GameMode.OfficialSPInflation3NinHanchan: return true;
                case GameMode.OfficialSPInflation3NinHanchan2: return true;
                case GameMode.OfficialSPDoraZoushoku3NinHanchan: return true;
                case GameMode.OfficialSPDoraZoushoku3NinHanchan2: return true;
                case GameMode.OfficialSPChip3NinHanchan: return true;
                case GameMode.OfficialSPChip3NinHanchan2: return true;
                case GameMode.OfficialSPChip3NinDoraZ: return true;
                case GameMode.OfficialSPChip3NinDoraZ2: return true;
                case GameMode.OfficialSPChip3NinBakuDora: return true;
                case GameMode.OfficialSPChip3NinBakuDora2: return true;
                case GameMode.OfficialEventC4Kyokusen: return true;
                case GameMode.OfficialEventC3Kyokusen: return true;
                case GameMode.OfficialEventCIkkyokuDoubleDora4Nin: return true;
                case GameMode.OfficialEventCIkkyokuDoubleDora3Nin: return true;
                case GameMode.OfficialEventCIkkyokuAka2Mai4Nin: return true;
                case GameMode.OfficialEventCIkkyokuAka2Mai3Nin: return true;
                case GameMode.OfficialEventCIkkyokuBakuDora4Nin: return true;
                case GameMode.OfficialEventCIkkyokuBakuDora3Nin: return true;
                case GameMode.OfficialEventCDoubleupDoubleDora3Nin: return true;
                case GameMode.OfficialEventCDoubleupAka2Mai3Nin: return true;
                case GameMode.OfficialEventCDoubleupBakuDora3Nin: return true;
                case GameMode.OfficialEventCDoubleupDoraZoushoku3Nin: return true;
                case GameMode.OfficialEventCDoubleupInflation3Nin: return true;
                // This is the last Free entry in the table and returns false, like the others.
                case GameMode.FreePvMLeague4NinHanchan: return false;
                // This Dani mode is listed apart from the other three Dani entries. It is official
                // here and is one of only four modes for which IsDani returns true.
                case GameMode.OfficialDani3NinTonpu: return true;
                case GameMode.OfficialSPChipWareme3NinHanchan: return true;
                case GameMode.OfficialSPChipWareme3NinHanchan2: return true;
                case GameMode.OfficialSPChipWareme3NinHanchan3: return true;
                case GameMode.OfficialSPInflation3NinHanchan3: return true;
                case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan3: return true;
                case GameMode.OfficialSPDoraZoushoku3NinHanchan3: return true;
                case GameMode.OfficialSPChip3NinDoraZ3: return true;
                case GameMode.OfficialSPChip3NinBakuDora3: return true;
                case GameMode.OfficialSPChip3NinHanchan3: return true;
                // The three OfficialEventD modes are official here, but HasScore returns false for
                // them, the same split as the OfficialEventC modes.
                case GameMode.OfficialEventDIkkyokuDoubleDora3Nin: return true;
                case GameMode.OfficialEventDIkkyokuAka2Mai3Nin: return true;
                case GameMode.OfficialEventDIkkyokuBakuDora3Nin: return true;
                // Any GameMode value with no case lands here, including an integer cast to
                // GameMode that matches no member. The exception's string includes
                // mode.ToString(), which for an undefined numeric value prints the number itself.
                // ArgumentOutOfRangeException is not an InvalidOperationException, so the
                // parameterless IsOfficial() does not catch it.
                default: throw new ArgumentOutOfRangeException("公式試合かどうかの判定ができないゲームモードが渡された (mode : " + mode.ToString() + ")");
            }
        }

        /// <summary>
        /// 公式戦かどうかの判定
        /// </summary>
        /// <returns>true：公式戦/false：非公式戦</returns>
        public static bool IsOfficial()
        {
            // Evaluates the table for CurrentGameMode. Only InvalidOperationException is mapped to
            // false, so a caught InvalidOperationException and a genuinely non-official mode both
            // come back as false. An ArgumentOutOfRangeException from an unlisted mode passes
            // through to the caller unchanged.
            try { return IsOfficial(CurrentGameMode); }
            catch (InvalidOperationException) { return false; }
        }
        
        /// <summary>
        /// 成績をつけるゲームモードかどうかの判定
        /// </summary>
        /// <param name="mode"></param>
        /// <returns>成績があるモード:True / 成績が無い場合:False </returns>
        public static bool HasScore(GameMode mode)
        {
            // This second table lists the same modes in the same order as IsOfficial but does not
            // follow official status. For example, FreeMulti4NinTonpu gives false from IsOfficial
            // and true here, while OfficialEventCDoubleupTonpu gives true from IsOfficial and
            // false here.
            switch (mode)
            {
                // The FreeSingle modes return false here, as they do in IsOfficial.
                case GameMode.FreeSingle4NinTonpu: return false;
                case GameMode.FreeSingle3NinHanchan: return false;
                case GameMode.FreeSingle4NinHanchan: return false;
                // FreeMulti4NinTonpu and FreeMulti3NinHanchan are the only Free modes that return
                // true in this table. Every other Free entry returns false.
                case GameMode.FreeMulti4NinTonpu: return true;
                case GameMode.FreeMulti3NinHanchan: return true;
                // The FreePV modes return false here, matching IsOfficial.
                case GameMode.FreePV4NinTonpu: return false;
                case GameMode.FreePV3NinHanchan: return false;
                case GameMode.FreePV4NinHanchan: return false;
                // The Official Dani, Event (without a C or D after Event), HighRank and SP modes,
                // plain or WithCardItem, return true until the OfficialEventC block further down.
                case GameMode.OfficialDani4NinTonpu: return true;
                case GameMode.OfficialDani3NinHanchan: return true;
                case GameMode.OfficialDani4NinHanchan: return true;
                case GameMode.OfficialEvent4NinTonpu: return true;
                case GameMode.OfficialEvent3NinHanchan: return true;
                case GameMode.OfficialEvent4NinHanchan: return true;
                case GameMode.OfficialHighRank4NinTonpu: return true;
                case GameMode.OfficialHighRank3NinHanchan: return true;
                case GameMode.OfficialHighRank4NinHanchan: return true;
                case GameMode.OfficialSPKuitanNashi4NinTonpu: return true;
                case GameMode.OfficialSPKuitanNashi3NinHanchan: return true;
                case GameMode.OfficialSPKuitanNashi4NinHanchan: return true;
                case GameMode.OfficialSPDeflation4NinTonpu: return true;
                case GameMode.OfficialSPDeflation3NinHanchan: return true;
                case GameMode.OfficialSPDeflation4NinHanchan: return true;
                case GameMode.OfficialSPMJ4NinTonpu: return true;
                case GameMode.OfficialSPMJ3NinHanchan: return true;
                case GameMode.OfficialSPMJ4NinHanchan: return true;
                case GameMode.OfficialSPKuitanNashi4NinTonpuWithCardItem: return true;
                case GameMode.OfficialSPKuitanNashi3NinHanchanWithCardItem: return true;
                case GameMode.OfficialSPKuitanNashi4NinHanchanWithCardItem: return true;
                case GameMode.OfficialSPDeflation4NinTonpuWithCardItem: return true;
                case GameMode.OfficialSPDeflation3NinHanchanWithCardItem: return true;
                case GameMode.OfficialSPDeflation4NinHanchanWithCardItem: return true;
                case GameMode.OfficialSPMJ4NinTonpuWithCardItem: return true;
                case GameMode.OfficialSPMJ3NinHanchanWithCardItem: return true;
                case GameMode.OfficialSPMJ4NinHanchanWithCardItem: return true;
                case GameMode.OfficialSPDoubleDora4NinTonpu: return true;
                case GameMode.OfficialSPDoubleDora3NinHanchan: return true;
                case GameMode.OfficialSPDoubleDora4NinHanchan: return true;
                case GameMode.OfficialSpAka2Mai4NinTonpu: return true;
                case GameMode.OfficialSpAka2Mai3NinHanchan: return true;
                case GameMode.OfficialSpAka2Mai4NinHanchan: return true;
                case GameMode.OfficialSpAka2MaiDoubleDora4NinTonpu: return true;
                case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan: return true;
                case GameMode.OfficialSpAka2MaiDoubleDora4NinHanchan: return true;
                case GameMode.OfficialSPDoubleDora4NinTonpuWithCardItem: return true;
                case GameMode.OfficialSPDoubleDora3NinHanchanWithCardItem: return true;
                case GameMode.OfficialSPDoubleDora4NinHanchanWithCardItem: return true;
                case GameMode.OfficialSpAka2Mai4NinTonpuWithCardItem: return true;
                case GameMode.OfficialSpAka2Mai3NinHanchanWithCardItem: return true;
                case GameMode.OfficialSpAka2Mai4NinHanchanWithCardItem: return true;
                case GameMode.OfficialSpAka2MaiDoubleDora4NinTonpuWithCardItem: return true;
                case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchanWithCardItem: return true;
                case GameMode.OfficialSpAka2MaiDoubleDora4NinHanchanWithCardItem: return true;
                case GameMode.OfficialSPWareme4NinTonpu: return true;
                case GameMode.OfficialSPInflation4NinTonpu: return true;
                case GameMode.OfficialSPWareme4NinTonpuWithCardItem: return true;
                case GameMode.OfficialSPInflation4NinTonpuWithCardItem: return true;
                case GameMode.OfficialSPMJ4NinTonpu2: return true;
                case GameMode.OfficialSPMJ3NinHanchan2: return true;
                case GameMode.OfficialSPMJ4NinHanchan2: return true;
                case GameMode.OfficialSPMJ4NinTonpu2WithCardItem: return true;
                case GameMode.OfficialSPMJ3NinHanchan2WithCardItem: return true;
                case GameMode.OfficialSPMJ4NinHanchan2WithCardItem: return true;
                // FreeTraining4NinTonpu returns false, in line with the other Free entries apart
                // from FreeMulti.
                case GameMode.FreeTraining4NinTonpu: return false;
                case GameMode.OfficialSP10Manmochi4NinTonpu: return true;
                case GameMode.OfficialSP10Manmochi3NinHanchan: return true;
                // The first OfficialEventC run returns false for all ten entries, even though
                // IsOfficial marks each of them official. This is decided per case and not by any
                // name rule, so a newly added OfficialEventC mode needs its own explicit false.
                case GameMode.OfficialEventCMJRuleTonpu: return false;
                case GameMode.OfficialEventCMJRuleSanma: return false;
                case GameMode.OfficialEventCChipCompetitionTonpu: return false;
                case GameMode.OfficialEventCChipCompetitionSanma: return false;
                case GameMode.OfficialEventCGentenKoubouTonpu: return false;
                case GameMode.OfficialEventCGentenKoubouSanma: return false;
                case GameMode.OfficialEventCIkkyoku4Nin: return false;
                case GameMode.OfficialEventCIkkyoku3Nin: return false;
                case GameMode.OfficialEventCDoubleupTonpu: return false;
                case GameMode.OfficialEventCDoubleupSanma: return false;
                // The three-player SP variants and their numbered 2 forms return true again,
                // matching IsOfficial.
                case GameMode.OfficialSPDoubleDora3NinHanchan2: return true;
                case GameMode.OfficialSpAka2Mai3NinHanchan2: return true;
                case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan2: return true;
                case GameMode.OfficialSPInflation3NinHanchan: return true;
                case GameMode.OfficialSPInflation3NinHanchan2: return true;
                case GameMode.OfficialSPDoraZoushoku3NinHanchan: return true;
                case GameMode.OfficialSPDoraZoushoku3NinHanchan2: return true;
                case GameMode.OfficialSPChip3NinHanchan: return true;
                case GameMode.OfficialSPChip3NinHanchan2: return true;
                case GameMode.OfficialSPChip3NinDoraZ: return true;
                case GameMode.OfficialSPChip3NinDoraZ2: return true;
                case GameMode.OfficialSPChip3NinBakuDora: return true;
                case GameMode.OfficialSPChip3NinBakuDora2: return true;
                // The second OfficialEventC run is also false, thirteen entries through
                // OfficialEventCDoubleupInflation3Nin.
                case GameMode.OfficialEventC4Kyokusen: return false;
                case GameMode.OfficialEventC3Kyokusen: return false;
                case GameMode.OfficialEventCIkkyokuDoubleDora4Nin: return false;
                case GameMode.OfficialEventCIkkyokuDoubleDora3Nin: return false;
                case GameMode.OfficialEventCIkkyokuAka2Mai4Nin: return false;
                case GameMode.OfficialEventCIkkyokuAka2Mai3Nin: return false;
                case GameMode.OfficialEventCIkkyokuBakuDora4Nin: return false;
                case GameMode.OfficialEventCIkkyokuBakuDora3Nin: return false;
                case GameMode.OfficialEventCDoubleupDoubleDora3Nin: return false;
                case GameMode.OfficialEventCDoubleupAka2Mai3Nin: return false;
                case GameMode.OfficialEventCDoubleupBakuDora3Nin: return false;
                case GameMode.OfficialEventCDoubleupDoraZoushoku3Nin: return false;
                case GameMode.OfficialEventCDoubleupInflation3Nin: return false;
                // FreePvMLeague4NinHanchan returns false, matching IsOfficial.
                case GameMode.FreePvMLeague4NinHanchan: return false;
                // The fourth Dani mode and the numbered 3 SP variants that follow return true.
                case GameMode.OfficialDani3NinTonpu: return true;
                case GameMode.OfficialSPChipWareme3NinHanchan: return true;
                case GameMode.OfficialSPChipWareme3NinHanchan2: return true;
                case GameMode.OfficialSPChipWareme3NinHanchan3: return true;
                case GameMode.OfficialSPInflation3NinHanchan3: return true;
                case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan3: return true;
                case GameMode.OfficialSPDoraZoushoku3NinHanchan3: return true;
                case GameMode.OfficialSPChip3NinDoraZ3: return true;
                case GameMode.OfficialSPChip3NinBakuDora3: return true;
                case GameMode.OfficialSPChip3NinHanchan3: return true;
                // The three OfficialEventD modes return false here, like the OfficialEventC modes,
                // although IsOfficial returns true for them.
                case GameMode.OfficialEventDIkkyokuDoubleDora3Nin: return false;
                case GameMode.OfficialEventDIkkyokuAka2Mai3Nin: return false;
                case GameMode.OfficialEventDIkkyokuBakuDora3Nin: return false;
                // Any mode without a case reaches this default, and the exception string names the
                // mode through mode.ToString(). It is not caught by the parameterless HasScore(),
                // because that method only catches InvalidOperationException.
                default: throw new ArgumentOutOfRangeException("成績があるモードかどうかの判定ができないゲームモードが渡された (mode : " + mode.ToString() + ")");

            }
        }

        /// <summary>
        /// 成績をつけるゲームモードかどうかの判定
        /// </summary>
        /// <returns>
        /// true：成績をつけるモード/false：成績をつけないモード
        /// </returns>
        public static bool HasScore()
        {
            // Evaluates HasScore for CurrentGameMode and maps only InvalidOperationException to
            // false. An ArgumentOutOfRangeException from an unlisted mode still reaches the
            // caller.
            try { return HasScore(CurrentGameMode); }
            catch (InvalidOperationException) { return false; }
        }

        /// <summary>
        /// 一般卓かどうかを判定する
        /// </summary>
        /// <param name="mode"></param>
        /// <returns>一般卓:True / それ以外:False </returns>
        public static bool IsDani(GameMode mode)
        {
            // This is the narrowest of the three tables: of the 116 listed modes, only
            // OfficialDani4NinTonpu, OfficialDani3NinHanchan, OfficialDani4NinHanchan and
            // OfficialDani3NinTonpu return true. Each of those four also returns true from
            // IsOfficial and HasScore, so in these tables a true here implies true from the other
            // two.
            switch (mode)
            {
                // Every Free mode returns false here, including the FreeMulti modes that return
                // true from HasScore.
                case GameMode.FreeSingle4NinTonpu: return false;
                case GameMode.FreeSingle3NinHanchan: return false;
                case GameMode.FreeSingle4NinHanchan: return false;
                case GameMode.FreeMulti4NinTonpu: return false;
                case GameMode.FreeMulti3NinHanchan: return false;
                case GameMode.FreePV4NinTonpu: return false;
                case GameMode.FreePV3NinHanchan: return false;
                case GameMode.FreePV4NinHanchan: return false;
                // Three of the four Dani modes return true. The fourth, OfficialDani3NinTonpu,
                // appears much further down the list.
                case GameMode.OfficialDani4NinTonpu: return true;
                case GameMode.OfficialDani3NinHanchan: return true;
                case GameMode.OfficialDani4NinHanchan: return true;
                // The OfficialEvent and OfficialHighRank modes return false even though they are
                // official and return true from HasScore. Every SP, EventC and EventD mode below
                // also returns false.
                case GameMode.OfficialEvent4NinTonpu: return false;
                case GameMode.OfficialEvent3NinHanchan: return false;
                case GameMode.OfficialEvent4NinHanchan: return false;
                case GameMode.OfficialHighRank4NinTonpu: return false;
                case GameMode.OfficialHighRank3NinHanchan: return false;
                case GameMode.OfficialHighRank4NinHanchan: return false;
                case GameMode.OfficialSPKuitanNashi4NinTonpu: return false;
                case GameMode.OfficialSPKuitanNashi3NinHanchan: return false;
                case GameMode.OfficialSPKuitanNashi4NinHanchan: return false;
                case GameMode.OfficialSPDeflation4NinTonpu: return false;
                case GameMode.OfficialSPDeflation3NinHanchan: return false;
                case GameMode.OfficialSPDeflation4NinHanchan: return false;
                case GameMode.OfficialSPMJ4NinTonpu: return false;
                case GameMode.OfficialSPMJ3NinHanchan: return false;
                case GameMode.OfficialSPMJ4NinHanchan: return false;
                case GameMode.OfficialSPKuitanNashi4NinTonpuWithCardItem: return false;
                case GameMode.OfficialSPKuitanNashi3NinHanchanWithCardItem: return false;
                case GameMode.OfficialSPKuitanNashi4NinHanchanWithCardItem: return false;
                case GameMode.OfficialSPDeflation4NinTonpuWithCardItem: return false;
                case GameMode.OfficialSPDeflation3NinHanchanWithCardItem: return false;
                case GameMode.OfficialSPDeflation4NinHanchanWithCardItem: return false;
                case GameMode.OfficialSPMJ4NinTonpuWithCardItem: return false;
                case GameMode.OfficialSPMJ3NinHanchanWithCardItem: return false;
                case GameMode.OfficialSPMJ4NinHanchanWithCardItem: return false;
                case GameMode.OfficialSPDoubleDora4NinTonpu: return false;
                case GameMode.OfficialSPDoubleDora3NinHanchan: return false;
                case GameMode.OfficialSPDoubleDora4NinHanchan: return false;
                case GameMode.OfficialSpAka2Mai4NinTonpu: return false;
                case GameMode.OfficialSpAka2Mai3NinHanchan: return false;
                case GameMode.OfficialSpAka2Mai4NinHanchan: return false;
                case GameMode.OfficialSpAka2MaiDoubleDora4NinTonpu: return false;
                case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan: return false;
                case GameMode.OfficialSpAka2MaiDoubleDora4NinHanchan: return false;
                case GameMode.OfficialSPDoubleDora4NinTonpuWithCardItem: return false;
                case GameMode.OfficialSPDoubleDora3NinHanchanWithCardItem: return false;
                case GameMode.OfficialSPDoubleDora4NinHanchanWithCardItem: return false;
                case GameMode.OfficialSpAka2Mai4NinTonpuWithCardItem: return false;
                case GameMode.OfficialSpAka2Mai3NinHanchanWithCardItem: return false;
                case GameMode.OfficialSpAka2Mai4NinHanchanWithCardItem: return false;
                case GameMode.OfficialSpAka2MaiDoubleDora4NinTonpuWithCardItem: return false;
                case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchanWithCardItem: return false;
                case GameMode.OfficialSpAka2MaiDoubleDora4NinHanchanWithCardItem: return false;
                case GameMode.OfficialSPWareme4NinTonpu: return false;
                case GameMode.OfficialSPInflation4NinTonpu: return false;
                case GameMode.OfficialSPWareme4NinTonpuWithCardItem: return false;
                case GameMode.OfficialSPInflation4NinTonpuWithCardItem: return false;
                case GameMode.OfficialSPMJ4NinTonpu2: return false;
                case GameMode.OfficialSPMJ3NinHanchan2: return false;
                case GameMode.OfficialSPMJ4NinHanchan2: return false;
                case GameMode.OfficialSPMJ4NinTonpu2WithCardItem: return false;
                case GameMode.OfficialSPMJ3NinHanchan2WithCardItem: return false;
                case GameMode.OfficialSPMJ4NinHanchan2WithCardItem: return false;
                // FreeTraining4NinTonpu returns false here, as it does in the other two tables.
                case GameMode.FreeTraining4NinTonpu: return false;
                case GameMode.OfficialSP10Manmochi4NinTonpu: return false;
                case GameMode.OfficialSP10Manmochi3NinHanchan: return false;
                case GameMode.OfficialEventCMJRuleTonpu: return false;
                case GameMode.OfficialEventCMJRuleSanma: return false;
                case GameMode.OfficialEventCChipCompetitionTonpu: return false;
                case GameMode.OfficialEventCChipCompetitionSanma: return false;
                case GameMode.OfficialEventCGentenKoubouTonpu: return false;
                case GameMode.OfficialEventCGentenKoubouSanma: return false;
                case GameMode.OfficialEventCIkkyoku4Nin: return false;
                case GameMode.OfficialEventCIkkyoku3Nin: return false;
                case GameMode.OfficialEventCDoubleupTonpu: return false;
                case GameMode.OfficialEventCDoubleupSanma: return false;
                case GameMode.OfficialSPDoubleDora3NinHanchan2: return false;
                case GameMode.OfficialSpAka2Mai3NinHanchan2: return false;
                case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan2: return false;
                case GameMode.OfficialSPInflation3NinHanchan: return false;
                case GameMode.OfficialSPInflation3NinHanchan2: return false;
                case GameMode.OfficialSPDoraZoushoku3NinHanchan: return false;
                case GameMode.OfficialSPDoraZoushoku3NinHanchan2: return false;
                case GameMode.OfficialSPChip3NinHanchan: return false;
                case GameMode.OfficialSPChip3NinHanchan2: return false;
                case GameMode.OfficialSPChip3NinDoraZ: return false;
                case GameMode.OfficialSPChip3NinDoraZ2: return false;
                case GameMode.OfficialSPChip3NinBakuDora: return false;
                case GameMode.OfficialSPChip3NinBakuDora2: return false;
                case GameMode.OfficialEventC4Kyokusen: return false;
                case GameMode.OfficialEventC3Kyokusen: return false;
                case GameMode.OfficialEventCIkkyokuDoubleDora4Nin: return false;
                case GameMode.OfficialEventCIkkyokuDoubleDora3Nin: return false;
                case GameMode.OfficialEventCIkkyokuAka2Mai4Nin: return false;
                case GameMode.OfficialEventCIkkyokuAka2Mai3Nin: return false;
                case GameMode.OfficialEventCIkkyokuBakuDora4Nin: return false;
                case GameMode.OfficialEventCIkkyokuBakuDora3Nin: return false;
                case GameMode.OfficialEventCDoubleupDoubleDora3Nin: return false;
                case GameMode.OfficialEventCDoubleupAka2Mai3Nin: return false;
                case GameMode.OfficialEventCDoubleupBakuDora3Nin: return false;
                case GameMode.OfficialEventCDoubleupDoraZoushoku3Nin: return false;
                case GameMode.OfficialEventCDoubleupInflation3Nin: return false;
                // FreePvMLeague4NinHanchan returns false, like every other Free entry.
                case GameMode.FreePvMLeague4NinHanchan: return false;
                // The fourth and last mode for which this table returns true.
                case GameMode.OfficialDani3NinTonpu: return true;
                // Every remaining SP and EventD entry returns false. So apart from the four Dani
                // cases, every listed mode is false here.
                case GameMode.OfficialSPChipWareme3NinHanchan: return false;
                case GameMode.OfficialSPChipWareme3NinHanchan2: return false;
                case GameMode.OfficialSPChipWareme3NinHanchan3: return false;
                case GameMode.OfficialSPInflation3NinHanchan3: return false;
                case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan3: return false;
                case GameMode.OfficialSPDoraZoushoku3NinHanchan3: return false;
                case GameMode.OfficialSPChip3NinDoraZ3: return false;
                case GameMode.OfficialSPChip3NinBakuDora3: return false;
                case GameMode.OfficialSPChip3NinHanchan3: return false;
                case GameMode.OfficialEventDIkkyokuDoubleDora3Nin: return false;
                case GameMode.OfficialEventDIkkyokuAka2Mai3Nin: return false;
                case GameMode.OfficialEventDIkkyokuBakuDora3Nin: return false;
                // Any mode without a case throws, just as in the other two tables. The exception
                // string includes mode.ToString() so that the offending value can be identified.
                default: throw new ArgumentOutOfRangeException("一般卓かどうかの判定ができないゲームモードが渡された (mode : " + mode.ToString() + ")");
            }
        }

        /// <summary>
        /// 一般卓かどうかを判定する
        /// </summary>
        /// <returns>
        /// true：一般卓/false：一般卓以外
        /// </returns>
        public static bool IsDani()
        {
            // Evaluates IsDani for CurrentGameMode and maps only InvalidOperationException to
            // false. An ArgumentOutOfRangeException from an unlisted mode passes through to the
            // caller.
            try { return IsDani(CurrentGameMode); }
            catch (InvalidOperationException) { return false; }
        }
    }
}
