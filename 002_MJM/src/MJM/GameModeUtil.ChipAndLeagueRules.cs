/*
 * Classifies game modes into rule families and answers related per-mode questions. Three switches
 * decide, for a given GameMode, whether it is the three-kyoku rule, a chip rule or the M-league
 * rule. Each throws ArgumentOutOfRangeException for any mode it does not list. Each also has a
 * parameterless twin that applies it to CurrentGameMode and turns an InvalidOperationException
 * into false. IsDoubleDoraMekuri, IsMultiAkadora and IsWaremeType OR together other rule
 * predicates of the class. The rest reads the card-item permission from GameModeSettings user
 * data, reports offline state from the network session, converts between GameMode and mode numbers
 * through two lookup tables, and maps the current mode to a rule version string.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MJM
{
    public static partial class GameModeUtil
    {
        /// <summary>
        /// 指定されたモードが三局戦ルールかどうか判定します
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">対応していないGameModeが渡された</exception>
        public static bool Is3KyokuRule(GameMode mode)
        {
            // The result comes only from explicit case lists. One mode yields true, a long list
            // yields false, and every other value falls to default and throws. So a GameMode value
            // must be placed in one of these lists before this method, or its parameterless
            // overload, can be called with it.
            switch (mode)
            {
                // OfficialEventC3Kyokusen is the only mode for which this returns true. Its
                // sibling OfficialEventC4Kyokusen sits in the false list below.
                case GameMode.OfficialEventC3Kyokusen:
                    {
                        return true;
                    }
                // Every mode here is known and explicitly not the three-kyoku rule, and listing it
                // keeps it out of the throwing default branch. The chip modes,
                // FreePvMLeague4NinHanchan and all WithCardItem modes are included, so none of
                // them throw here.
                case GameMode.FreeSingle4NinTonpu:
                case GameMode.FreeSingle3NinHanchan:
                case GameMode.FreeSingle4NinHanchan:
                case GameMode.FreeMulti4NinTonpu:
                case GameMode.FreeMulti3NinHanchan:
                case GameMode.FreePV4NinTonpu:
                case GameMode.FreePV3NinHanchan:
                case GameMode.FreePV4NinHanchan:
                case GameMode.OfficialDani4NinTonpu:
                case GameMode.OfficialDani3NinHanchan:
                case GameMode.OfficialDani4NinHanchan:
                case GameMode.OfficialEvent4NinTonpu:
                case GameMode.OfficialEvent3NinHanchan:
                case GameMode.OfficialEvent4NinHanchan:
                case GameMode.OfficialHighRank4NinTonpu:
                case GameMode.OfficialHighRank3NinHanchan:
                case GameMode.OfficialHighRank4NinHanchan:
                case GameMode.OfficialSPKuitanNashi4NinTonpu:
                case GameMode.OfficialSPKuitanNashi3NinHanchan:
                case GameMode.OfficialSPKuitanNashi4NinHanchan:
                case GameMode.OfficialSPDeflation4NinTonpu:
                case GameMode.OfficialSPDeflation3NinHanchan:
                case GameMode.OfficialSPDeflation4NinHanchan:
                case GameMode.OfficialSPMJ4NinTonpu:
                case GameMode.OfficialSPMJ3NinHanchan:
                case GameMode.OfficialSPMJ4NinHanchan:
                case GameMode.OfficialSPKuitanNashi4NinTonpuWithCardItem:
                case GameMode.OfficialSPKuitanNashi3NinHanchanWithCardItem:
                case GameMode.OfficialSPKuitanNashi4NinHanchanWithCardItem:
                case GameMode.OfficialSPDeflation4NinTonpuWithCardItem:
                case GameMode.OfficialSPDeflation3NinHanchanWithCardItem:
                case GameMode.OfficialSPDeflation4NinHanchanWithCardItem:
                case GameMode.OfficialSPMJ4NinTonpuWithCardItem:
                case GameMode.OfficialSPMJ3NinHanchanWithCardItem:
                case GameMode.OfficialSPMJ4NinHanchanWithCardItem:
                case GameMode.OfficialSPDoubleDora4NinTonpu:
                case GameMode.OfficialSPDoubleDora3NinHanchan:
                case GameMode.OfficialSPDoubleDora4NinHanchan:
                case GameMode.OfficialSpAka2Mai4NinTonpu:
                case GameMode.OfficialSpAka2Mai3NinHanchan:
                case GameMode.OfficialSpAka2Mai4NinHanchan:
                case GameMode.OfficialSpAka2MaiDoubleDora4NinTonpu:
                case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan:
                case GameMode.OfficialSpAka2MaiDoubleDora4NinHanchan:
                case GameMode.OfficialSPDoubleDora4NinTonpuWithCardItem:
                case GameMode.OfficialSPDoubleDora3NinHanchanWithCardItem:
                case GameMode.OfficialSPDoubleDora4NinHanchanWithCardItem:
                case GameMode.OfficialSpAka2Mai4NinTonpuWithCardItem:
                case GameMode.OfficialSpAka2Mai3NinHanchanWithCardItem:
                case GameMode.OfficialSpAka2Mai4NinHanchanWithCardItem:
                case GameMode.OfficialSpAka2MaiDoubleDora4NinTonpuWithCardItem:
                case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchanWithCardItem:
                case GameMode.OfficialSpAka2MaiDoubleDora4NinHanchanWithCardItem:
                case GameMode.OfficialSPWareme4NinTonpu:
                case GameMode.OfficialSPInflation4NinTonpu:
                case GameMode.OfficialSPWareme4NinTonpuWithCardItem:
                case GameMode.OfficialSPInflation4NinTonpuWithCardItem:
                case GameMode.OfficialSPMJ4NinTonpu2:
                case GameMode.OfficialSPMJ3NinHanchan2:
                case GameMode.OfficialSPMJ4NinHanchan2:
                case GameMode.OfficialSPMJ4NinTonpu2WithCardItem:
                case GameMode.OfficialSPMJ3NinHanchan2WithCardItem:
                case GameMode.OfficialSPMJ4NinHanchan2WithCardItem:
                case GameMode.FreeTraining4NinTonpu:
                case GameMode.OfficialSP10Manmochi4NinTonpu:
                case GameMode.OfficialSP10Manmochi3NinHanchan:
                case GameMode.OfficialEventCMJRuleTonpu:
                case GameMode.OfficialEventCMJRuleSanma:
                case GameMode.OfficialEventCChipCompetitionTonpu:
                case GameMode.OfficialEventCChipCompetitionSanma:
                case GameMode.OfficialEventCGentenKoubouTonpu:
                case GameMode.OfficialEventCGentenKoubouSanma:
                case GameMode.OfficialEventCIkkyoku4Nin:
                case GameMode.OfficialEventCIkkyoku3Nin:
                case GameMode.OfficialEventCDoubleupTonpu:
                case GameMode.OfficialEventCDoubleupSanma:
                case GameMode.OfficialSPDoubleDora3NinHanchan2:
                case GameMode.OfficialSpAka2Mai3NinHanchan2:
                case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan2:
                case GameMode.OfficialSPInflation3NinHanchan:
                case GameMode.OfficialSPInflation3NinHanchan2:
                case GameMode.OfficialSPDoraZoushoku3NinHanchan:
                case GameMode.OfficialSPDoraZoushoku3NinHanchan2:
                case GameMode.OfficialSPChip3NinHanchan:
                case GameMode.OfficialSPChip3NinHanchan2:
                case GameMode.OfficialSPChip3NinDoraZ:
                case GameMode.OfficialSPChip3NinDoraZ2:
                case GameMode.OfficialSPChip3NinBakuDora:
                case GameMode.OfficialSPChip3NinBakuDora2:
                case GameMode.OfficialEventC4Kyokusen:
                case GameMode.OfficialEventCIkkyokuDoubleDora4Nin:
                case GameMode.OfficialEventCIkkyokuDoubleDora3Nin:
                case GameMode.OfficialEventCIkkyokuAka2Mai4Nin:
                case GameMode.OfficialEventCIkkyokuAka2Mai3Nin:
                case GameMode.OfficialEventCIkkyokuBakuDora4Nin:
                case GameMode.OfficialEventCIkkyokuBakuDora3Nin:
                case GameMode.OfficialEventCDoubleupDoubleDora3Nin:
                case GameMode.OfficialEventCDoubleupAka2Mai3Nin:
                case GameMode.OfficialEventCDoubleupBakuDora3Nin:
                case GameMode.OfficialEventCDoubleupDoraZoushoku3Nin:
                case GameMode.OfficialEventCDoubleupInflation3Nin:
                case GameMode.OfficialDani3NinTonpu:
                case GameMode.FreePvMLeague4NinHanchan:
                case GameMode.OfficialSPChipWareme3NinHanchan:
                case GameMode.OfficialSPChipWareme3NinHanchan2:
                case GameMode.OfficialSPChipWareme3NinHanchan3:
                case GameMode.OfficialSPInflation3NinHanchan3:
                case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan3:
                case GameMode.OfficialSPDoraZoushoku3NinHanchan3:
                case GameMode.OfficialSPChip3NinDoraZ3:
                case GameMode.OfficialSPChip3NinBakuDora3:
                case GameMode.OfficialSPChip3NinHanchan3:
                case GameMode.OfficialEventDIkkyokuDoubleDora3Nin:
                case GameMode.OfficialEventDIkkyokuAka2Mai3Nin:
                case GameMode.OfficialEventDIkkyokuBakuDora3Nin:
                    {
                        // All listed modes share this single false return. A mode cannot sit in
                        // both the true and false lists, because C# rejects duplicate case labels
                        // at compile time.
                        return false;
                    }
                // Reached by any GameMode not listed above, including an integer cast to GameMode
                // that matches no enum member.
                default:
                    {
                        // The message carries mode.ToString(). For an enum value with no named
                        // member, this prints the number itself, which helps identify which value
                        // was missing from the lists.
                        throw new System.ArgumentOutOfRangeException("三局戦ルールかどうかの判定ができないゲームモードが渡された（mode : " + mode.ToString() + ")");
                    }
            }
        }

        /// <summary>
        /// 現在のモードが三局戦ルールかどうか判定します
        /// </summary>
        public static bool Is3KyokuRule()
        {
            // Applies the overload above to CurrentGameMode. Only InvalidOperationException is
            // caught and reported as false. An ArgumentOutOfRangeException from an unlisted
            // current mode is not a subclass of it, so it still reaches the caller.
            try
            {
                return Is3KyokuRule(CurrentGameMode);
            }
            catch (System.InvalidOperationException)
            {
                // False is also the fallback, so callers cannot tell a failure to read the mode
                // apart from a genuine false result.
                return false;
            }
        }

        /// <summary>
        /// 指定されたモードがチップルールかどうか判定します
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">対応していないGameModeが渡された</exception>
        public static bool IsChipRule(GameMode mode)
        {
            // Same shape as Is3KyokuRule. The twelve SPChip modes, including the ChipWareme
            // variants and their numbered revisions, return true. The listed remainder returns
            // false, and any other value throws.
            switch (mode)
            {
                // Revisions ending in 2 and 3 are separate enum members from their base mode, so
                // each revision is classified only by its own case label here.
                case GameMode.OfficialSPChip3NinHanchan:
                case GameMode.OfficialSPChip3NinHanchan2:
                case GameMode.OfficialSPChip3NinDoraZ:
                case GameMode.OfficialSPChip3NinDoraZ2:
                case GameMode.OfficialSPChip3NinBakuDora:
                case GameMode.OfficialSPChip3NinBakuDora2:
                case GameMode.OfficialSPChipWareme3NinHanchan:
                case GameMode.OfficialSPChipWareme3NinHanchan2:
                case GameMode.OfficialSPChipWareme3NinHanchan3:
                case GameMode.OfficialSPChip3NinDoraZ3:
                case GameMode.OfficialSPChip3NinBakuDora3:
                case GameMode.OfficialSPChip3NinHanchan3:
                    {
                        // Shared true return for the twelve chip modes listed above.
                        return true;
                    }
                // OfficialEventCChipCompetitionTonpu and OfficialEventCChipCompetitionSanma are in
                // this false list despite their names. Only the SPChip and SPChipWareme modes
                // above count as chip rule.
                case GameMode.FreeSingle4NinTonpu:
                case GameMode.FreeSingle3NinHanchan:
                case GameMode.FreeSingle4NinHanchan:
                case GameMode.FreeMulti4NinTonpu:
                case GameMode.FreeMulti3NinHanchan:
                case GameMode.FreePV4NinTonpu:
                case GameMode.FreePV3NinHanchan:
                case GameMode.FreePV4NinHanchan:
                case GameMode.OfficialDani4NinTonpu:
                case GameMode.OfficialDani3NinHanchan:
                case GameMode.OfficialDani4NinHanchan:
                case GameMode.OfficialEvent4NinTonpu:
                case GameMode.OfficialEvent3NinHanchan:
                case GameMode.OfficialEvent4NinHanchan:
                case GameMode.OfficialHighRank4NinTonpu:
                case GameMode.OfficialHighRank3NinHanchan:
                case GameMode.OfficialHighRank4NinHanchan:
                case GameMode.OfficialSPKuitanNashi4NinTonpu:
                case GameMode.OfficialSPKuitanNashi3NinHanchan:
                case GameMode.OfficialSPKuitanNashi4NinHanchan:
                case GameMode.OfficialSPDeflation4NinTonpu:
                case GameMode.OfficialSPDeflation3NinHanchan:
                case GameMode.OfficialSPDeflation4NinHanchan:
                case GameMode.OfficialSPMJ4NinTonpu:
                case GameMode.OfficialSPMJ3NinHanchan:
                case GameMode.OfficialSPMJ4NinHanchan:
                case GameMode.OfficialSPKuitanNashi4NinTonpuWithCardItem:
                case GameMode.OfficialSPKuitanNashi3NinHanchanWithCardItem:
                case GameMode.OfficialSPKuitanNashi4NinHanchanWithCardItem:
                case GameMode.OfficialSPDeflation4NinTonpuWithCardItem:
                case GameMode.OfficialSPDeflation3NinHanchanWithCardItem:
                case GameMode.OfficialSPDeflation4NinHanchanWithCardItem:
                case GameMode.OfficialSPMJ4NinTonpuWithCardItem:
                case GameMode.OfficialSPMJ3NinHanchanWithCardItem:
                case GameMode.OfficialSPMJ4NinHanchanWithCardItem:
                case GameMode.OfficialSPDoubleDora4NinTonpu:
                case GameMode.OfficialSPDoubleDora3NinHanchan:
                case GameMode.OfficialSPDoubleDora4NinHanchan:
                case GameMode.OfficialSpAka2Mai4NinTonpu:
                case GameMode.OfficialSpAka2Mai3NinHanchan:
                case GameMode.OfficialSpAka2Mai4NinHanchan:
                case GameMode.OfficialSpAka2MaiDoubleDora4NinTonpu:
                case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan:
                case GameMode.OfficialSpAka2MaiDoubleDora4NinHanchan:
                case GameMode.OfficialSPDoubleDora4NinTonpuWithCardItem:
                case GameMode.OfficialSPDoubleDora3NinHanchanWithCardItem:
                case GameMode.OfficialSPDoubleDora4NinHanchanWithCardItem:
                case GameMode.OfficialSpAka2Mai4NinTonpuWithCardItem:
                case GameMode.OfficialSpAka2Mai3NinHanchanWithCardItem:
                case GameMode.OfficialSpAka2Mai4NinHanchanWithCardItem:
                case GameMode.OfficialSpAka2MaiDoubleDora4NinTonpuWithCardItem:
                case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchanWithCardItem:
                case GameMode.OfficialSpAka2MaiDoubleDora4NinHanchanWithCardItem:
                case GameMode.OfficialSPWareme4NinTonpu:
                case GameMode.OfficialSPInflation4NinTonpu:
                case GameMode.OfficialSPWareme4NinTonpuWithCardItem:
                case GameMode.OfficialSPInflation4NinTonpuWithCardItem:
                case GameMode.OfficialSPMJ4NinTonpu2:
                case GameMode.OfficialSPMJ3NinHanchan2:
                case GameMode.OfficialSPMJ4NinHanchan2:
                case GameMode.OfficialSPMJ4NinTonpu2WithCardItem:
                case GameMode.OfficialSPMJ3NinHanchan2WithCardItem:
                case GameMode.OfficialSPMJ4NinHanchan2WithCardItem:
                case GameMode.FreeTraining4NinTonpu:
                case GameMode.OfficialSP10Manmochi4NinTonpu:
                case GameMode.OfficialSP10Manmochi3NinHanchan:
                case GameMode.OfficialEventCMJRuleTonpu:
                case GameMode.OfficialEventCMJRuleSanma:
                case GameMode.OfficialEventCChipCompetitionTonpu:
                case GameMode.OfficialEventCChipCompetitionSanma:
                case GameMode.OfficialEventCGentenKoubouTonpu:
                case GameMode.OfficialEventCGentenKoubouSanma:
                case GameMode.OfficialEventCIkkyoku4Nin:
                case GameMode.OfficialEventCIkkyoku3Nin:
                case GameMode.OfficialEventCDoubleupTonpu:
                case GameMode.OfficialEventCDoubleupSanma:
                case GameMode.OfficialSPDoubleDora3NinHanchan2:
                case GameMode.OfficialSpAka2Mai3NinHanchan2:
                case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan2:
                case GameMode.OfficialSPInflation3NinHanchan:
                case GameMode.OfficialSPInflation3NinHanchan2:
                case GameMode.OfficialSPDoraZoushoku3NinHanchan:
                case GameMode.OfficialSPDoraZoushoku3NinHanchan2:
                case GameMode.OfficialEventC4Kyokusen:
                case GameMode.OfficialEventC3Kyokusen:
                case GameMode.OfficialEventCIkkyokuDoubleDora4Nin:
                case GameMode.OfficialEventCIkkyokuDoubleDora3Nin:
                case GameMode.OfficialEventCIkkyokuAka2Mai4Nin:
                case GameMode.OfficialEventCIkkyokuAka2Mai3Nin:
                case GameMode.OfficialEventCIkkyokuBakuDora4Nin:
                case GameMode.OfficialEventCIkkyokuBakuDora3Nin:
                case GameMode.OfficialEventCDoubleupDoubleDora3Nin:
                case GameMode.OfficialEventCDoubleupAka2Mai3Nin:
                case GameMode.OfficialEventCDoubleupBakuDora3Nin:
                case GameMode.OfficialEventCDoubleupDoraZoushoku3Nin:
                case GameMode.OfficialEventCDoubleupInflation3Nin:
                case GameMode.OfficialDani3NinTonpu:
                case GameMode.FreePvMLeague4NinHanchan:
                case GameMode.OfficialSPInflation3NinHanchan3:
                case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan3:
                case GameMode.OfficialSPDoraZoushoku3NinHanchan3:
                case GameMode.OfficialEventDIkkyokuDoubleDora3Nin:
                case GameMode.OfficialEventDIkkyokuAka2Mai3Nin:
                case GameMode.OfficialEventDIkkyokuBakuDora3Nin:
                    {
                        // Moving a mode from this list into the true list is the only change
                        // needed to reclassify it. The parameterless IsChipRule picks the change
                        // up because it delegates here.
                        return false;
                    }
                // Reached by any mode absent from both lists.
                default:
                    {
                        // Like the other switches, this branch only throws, so the exception is
                        // the only sign that a mode has not been classified for chips.
                        throw new System.ArgumentOutOfRangeException("チップルールかどうかの判定ができないゲームモードが渡された（mode : " + mode.ToString() + ")");
                    }
            }
        }

        /// <summary>
        /// 現在のモードがチップルールかどうか判定します
        /// </summary>
        public static bool IsChipRule()
        {
            // Wraps IsChipRule(mode) for CurrentGameMode. It uses the same
            // InvalidOperationException-to-false fallback as the other parameterless checks, and
            // unlisted modes still throw.
            try
            {
                return IsChipRule(CurrentGameMode);
            }
            catch (System.InvalidOperationException)
            {
                return false;
            }
        }

        /// <summary>
        /// 指定されたモードがMリーグルールかどうか判定します
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">対応していないGameModeが渡された</exception>
        public static bool IsMLeagueRule(GameMode mode)
        {
            // FreePvMLeague4NinHanchan is the single true case. All other listed modes are false,
            // and any unlisted mode throws.
            switch (mode)
            {
                case GameMode.FreePvMLeague4NinHanchan:
                    {
                        return true;
                    }

                // This list also covers all twelve chip modes and OfficialEventC3Kyokusen, so the
                // M-league check can be asked of those modes without reaching default.
                case GameMode.FreeSingle4NinTonpu:
                case GameMode.FreeSingle3NinHanchan:
                case GameMode.FreeSingle4NinHanchan:
                case GameMode.FreeMulti4NinTonpu:
                case GameMode.FreeMulti3NinHanchan:
                case GameMode.FreePV4NinTonpu:
                case GameMode.FreePV3NinHanchan:
                case GameMode.FreePV4NinHanchan:
                case GameMode.OfficialDani4NinTonpu:
                case GameMode.OfficialDani3NinHanchan:
                case GameMode.OfficialDani4NinHanchan:
                case GameMode.OfficialEvent4NinTonpu:
                case GameMode.OfficialEvent3NinHanchan:
                case GameMode.OfficialEvent4NinHanchan:
                case GameMode.OfficialHighRank4NinTonpu:
                case GameMode.OfficialHighRank3NinHanchan:
                case GameMode.OfficialHighRank4NinHanchan:
                case GameMode.OfficialSPKuitanNashi4NinTonpu:
                case GameMode.OfficialSPKuitanNashi3NinHanchan:
                case GameMode.OfficialSPKuitanNashi4NinHanchan:
                case GameMode.OfficialSPDeflation4NinTonpu:
                case GameMode.OfficialSPDeflation3NinHanchan:
                case GameMode.OfficialSPDeflation4NinHanchan:
                case GameMode.OfficialSPMJ4NinTonpu:
                case GameMode.OfficialSPMJ3NinHanchan:
                case GameMode.OfficialSPMJ4NinHanchan:
                case GameMode.OfficialSPKuitanNashi4NinTonpuWithCardItem:
                case GameMode.OfficialSPKuitanNashi3NinHanchanWithCardItem:
                case GameMode.OfficialSPKuitanNashi4NinHanchanWithCardItem:
                case GameMode.OfficialSPDeflation4NinTonpuWithCardItem:
                case GameMode.OfficialSPDeflation3NinHanchanWithCardItem:
                case GameMode.OfficialSPDeflation4NinHanchanWithCardItem:
                case GameMode.OfficialSPMJ4NinTonpuWithCardItem:
                case GameMode.OfficialSPMJ3NinHanchanWithCardItem:
                case GameMode.OfficialSPMJ4NinHanchanWithCardItem:
                case GameMode.OfficialSPDoubleDora4NinTonpu:
                case GameMode.OfficialSPDoubleDora3NinHanchan:
                case GameMode.OfficialSPDoubleDora4NinHanchan:
                case GameMode.OfficialSpAka2Mai4NinTonpu:
                case GameMode.OfficialSpAka2Mai3NinHanchan:
                case GameMode.OfficialSpAka2Mai4NinHanchan:
                case GameMode.OfficialSpAka2MaiDoubleDora4NinTonpu:
                case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan:
                case GameMode.OfficialSpAka2MaiDoubleDora4NinHanchan:
                case GameMode.OfficialSPDoubleDora4NinTonpuWithCardItem:
                case GameMode.OfficialSPDoubleDora3NinHanchanWithCardItem:
                case GameMode.OfficialSPDoubleDora4NinHanchanWithCardItem:
                case GameMode.OfficialSpAka2Mai4NinTonpuWithCardItem:
                case GameMode.OfficialSpAka2Mai3NinHanchanWithCardItem:
                case GameMode.OfficialSpAka2Mai4NinHanchanWithCardItem:
                case GameMode.OfficialSpAka2MaiDoubleDora4NinTonpuWithCardItem:
                case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchanWithCardItem:
                case GameMode.OfficialSpAka2MaiDoubleDora4NinHanchanWithCardItem:
                case GameMode.OfficialSPWareme4NinTonpu:
                case GameMode.OfficialSPInflation4NinTonpu:
                case GameMode.OfficialSPWareme4NinTonpuWithCardItem:
                case GameMode.OfficialSPInflation4NinTonpuWithCardItem:
                case GameMode.OfficialSPMJ4NinTonpu2:
                case GameMode.OfficialSPMJ3NinHanchan2:
                case GameMode.OfficialSPMJ4NinHanchan2:
                case GameMode.OfficialSPMJ4NinTonpu2WithCardItem:
                case GameMode.OfficialSPMJ3NinHanchan2WithCardItem:
                case GameMode.OfficialSPMJ4NinHanchan2WithCardItem:
                case GameMode.FreeTraining4NinTonpu:
                case GameMode.OfficialSP10Manmochi4NinTonpu:
                case GameMode.OfficialSP10Manmochi3NinHanchan:
                case GameMode.OfficialEventCMJRuleTonpu:
                case GameMode.OfficialEventCMJRuleSanma:
                case GameMode.OfficialEventCChipCompetitionTonpu:
                case GameMode.OfficialEventCChipCompetitionSanma:
                case GameMode.OfficialEventCGentenKoubouTonpu:
                case GameMode.OfficialEventCGentenKoubouSanma:
                case GameMode.OfficialEventCIkkyoku4Nin:
                case GameMode.OfficialEventCIkkyoku3Nin:
                case GameMode.OfficialEventCDoubleupTonpu:
                case GameMode.OfficialEventCDoubleupSanma:
                case GameMode.OfficialSPDoubleDora3NinHanchan2:
                case GameMode.OfficialSpAka2Mai3NinHanchan2:
                case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan2:
                case GameMode.OfficialSPInflation3NinHanchan:
                case GameMode.OfficialSPInflation3NinHanchan2:
                case GameMode.OfficialSPDoraZoushoku3NinHanchan:
                case GameMode.OfficialSPDoraZoushoku3NinHanchan2:
                case GameMode.OfficialSPChip3NinHanchan:
                case GameMode.OfficialSPChip3NinHanchan2:
                case GameMode.OfficialSPChip3NinDoraZ:
                case GameMode.OfficialSPChip3NinDoraZ2:
                case GameMode.OfficialSPChip3NinBakuDora:
                case GameMode.OfficialSPChip3NinBakuDora2:
                case GameMode.OfficialEventC4Kyokusen:
                case GameMode.OfficialEventC3Kyokusen:
                case GameMode.OfficialEventCIkkyokuDoubleDora4Nin:
                case GameMode.OfficialEventCIkkyokuDoubleDora3Nin:
                case GameMode.OfficialEventCIkkyokuAka2Mai4Nin:
                case GameMode.OfficialEventCIkkyokuAka2Mai3Nin:
                case GameMode.OfficialEventCIkkyokuBakuDora4Nin:
                case GameMode.OfficialEventCIkkyokuBakuDora3Nin:
                case GameMode.OfficialEventCDoubleupDoubleDora3Nin:
                case GameMode.OfficialEventCDoubleupAka2Mai3Nin:
                case GameMode.OfficialEventCDoubleupBakuDora3Nin:
                case GameMode.OfficialEventCDoubleupDoraZoushoku3Nin:
                case GameMode.OfficialEventCDoubleupInflation3Nin:
                case GameMode.OfficialDani3NinTonpu:
                case GameMode.OfficialSPChipWareme3NinHanchan:
                case GameMode.OfficialSPChipWareme3NinHanchan2:
                case GameMode.OfficialSPChipWareme3NinHanchan3:
                case GameMode.OfficialSPInflation3NinHanchan3:
                case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan3:
                case GameMode.OfficialSPDoraZoushoku3NinHanchan3:
                case GameMode.OfficialSPChip3NinDoraZ3:
                case GameMode.OfficialSPChip3NinBakuDora3:
                case GameMode.OfficialSPChip3NinHanchan3:
                case GameMode.OfficialEventDIkkyokuDoubleDora3Nin:
                case GameMode.OfficialEventDIkkyokuAka2Mai3Nin:
                case GameMode.OfficialEventDIkkyokuBakuDora3Nin:
                    {
                        return false;
                    }
                // Unlisted modes end here, with the same ArgumentOutOfRangeException contract as
                // the two checks above.
                default:
                    {
                        throw new System.ArgumentOutOfRangeException("Mリーグルールかどうかの判定ができないゲームモードが渡された（mode : " + mode.ToString() + ")");
                    }
            }
        }

        /// <summary>
        /// 現在のモードがMリーグルールかどうか判定します
        /// </summary>
        public static bool IsMLeagueRule()
        {
            // Same wrapper pattern for CurrentGameMode. An InvalidOperationException becomes
            // false, while other exceptions propagate.
            try
            {
                return IsMLeagueRule(CurrentGameMode);
            }
            catch (System.InvalidOperationException)
            {
                return false;
            }
        }

        /// <summary>
        /// 現在のモードがドラが倍々でめくられる仕様かどうかを判定します.
        /// 起家を含めて何度もドラがめくられる仕様かどうかを引数で指定します.
        /// </summary>
        public static bool IsDoubleDoraMekuri(int ba_kaze)
        {
            // ドラ4倍モード
            if (IsDoubleDoraRule())
            {
                // The checks run in order and the first true one returns. The first three ignore
                // ba_kaze entirely, so a double-dora, Aka2Mai-double-dora or inflation mode
                // returns true whatever value is passed.
                return true;
            }

            // 赤2枚ドラ4枚同時モード
            if (IsAka2MaiDoubleDoraRule())
            {
                // IsAka2MaiDoubleDoraRule is a separate check from IsDoubleDoraRule, so a mode
                // that satisfies either one returns true.
                return true;
            }

            // 急
            if (IsInflationRule())
            {
                // IsInflationRule also feeds IsWaremeType, so every mode it accepts is reported
                // both as doubled-dora here and as wareme-type there.
                return true;
            }

            // 起家時のみドラがめくられる仕様かどうか
            if (IsDoraZoushokuRule() && ba_kaze != 0)
            {
                // ba_kaze matters only in this branch. For a DoraZoushoku mode, ba_kaze 0 falls
                // through to false, while 1, 2 or any other nonzero value, negatives included,
                // returns true.
                return true;
            }

            // Reached by modes matching none of the four checks, and by DoraZoushoku modes called
            // with ba_kaze 0 that passed no earlier check.
            return false;
        }

        /// <summary>
        /// 同名赤ドラを4枚同時使用するタイプのルールかどうかを判定します.
        /// 将来的に「ドン引き5枚、ドン打ち4枚」や「赤3枚使いで6枚同時ドラ」なども追加する場合は、この関数の中で判定を行って下さい.
        /// </summary>
        public static bool IsMultiAkadora()
        {
            // The three checks are plain OR conditions with the same return value, so reordering
            // them does not change the result.
            if (IsAka2MaiDoubleDoraRule())
            {
                return true;
            }

            // IsAka2MaiRule is asked separately from IsAka2MaiDoubleDoraRule, so two-red modes
            // without the double-dora rule also qualify.
            if (IsAka2MaiRule())
            {
                return true;
            }

            // DoraZoushoku qualifies here unconditionally, unlike IsDoubleDoraMekuri, where it
            // also depends on ba_kaze being nonzero.
            if (IsDoraZoushokuRule())
            {
                return true;
            }

            // Only reached when all three rule checks are false.
            return false;
        }

        /// <summary>
        /// 逆すす＋ワレメ型山かどうかを判定します.
        /// </summary>
        public static bool IsWaremeType()
        {
            // True for inflation modes as well as wareme modes. Callers asking for a wareme-type
            // wall therefore also get true for every mode IsInflationRule accepts.
            if (IsInflationRule())
            {
                return true;
            }

            if (IsWaremeRule())
            {
                return true;
            }

            // Reached only when neither the inflation nor the wareme check holds.
            return false;
        }

        /// <summary>
        /// 指定されたゲームモードで、役作りアプリを使ったゲームを許可する設定になっているかどうかを返します
        /// </summary>
        /// <param name="mode">対象のゲームモードを指定します</param>
        public static bool CanUseCardItem(GameMode mode)
        {
            // The whole lookup sits in a catch with no exception type, which catches every
            // exception, so failures while reading or scanning user data yield false rather than
            // propagating. The result is true only when a GameModeSetting for this exact mode
            // exists and its CanUseCardItem is true.
            try
            {
                var data = new List<Network.Playdata.GameModeSetting>();
                //成功時はセットされる
                if (UserDataManager.GetData(UserDataType.GameModeSettings, out data) && data != null)
                {
                    //dataの中に指定されたゲームモードに対応するGameModeSettingがあるかどうかを検索する
                    int index = data.FindIndex(s => s.GameMode == mode);
                    //GameModeSettingがある場合は、その値を返す.それ以外はfalse
                    if (index >= 0)
                    {
                        // FindIndex returns the first matching index, so if the list holds
                        // duplicate settings for one mode, the earliest entry decides.
                        var setting = data[index];
                        // The flag is returned as stored, so a setting that exists with
                        // CanUseCardItem false also gives false.
                        return setting.CanUseCardItem;
                    }
                }
                // Reached when GetData reports failure, returns a null list, or holds no entry for
                // mode. An absent setting is treated as not allowed.
                return false;
            }
            catch
            {
                // This also covers a null element in the list. Dereferencing s.GameMode on it
                // throws inside the lambda, and that exception lands here as false.
                return false;
            }
        }

        /// <summary>
        /// 現在のゲームモードで、役作りアプリを使ったゲームを許可する設定になっているかどうかを返します
        /// </summary>
        public static bool CanUseCardItem()
        {
            // The overload swallows every exception itself. So the InvalidOperationException
            // handled here can only come from reading CurrentGameMode, which is evaluated before
            // the call.
            try
            {
                return CanUseCardItem(CurrentGameMode);
            }
            catch (System.InvalidOperationException)
            {
                return false;
            }
        }

        /// <summary>
        /// オフラインモードかどうか
        /// </summary>
        public static bool IsOfflineMode()
        {
            // Offline is decided solely by sessionData being null. Any non-null session object,
            // whatever its contents, counts as online.
            return Network.NetworkSessionManager.sessionData == null;
        }

        /// <summary>
        /// GameModeをモード番号に変換します
        /// </summary>
        public static int ToModeNumber(GameMode mode)
        {
            // The key is checked before indexing, so an unknown mode raises
            // ArgumentOutOfRangeException naming the mode instead of whatever the table's indexer
            // would throw.
            if (modeNumberTable.ContainsKey(mode))
            {
                return modeNumberTable[mode];
            }
            else
            {
                // String concatenation formats mode by its enum name, or by its number when it has
                // no named member.
                throw new System.ArgumentOutOfRangeException("モード番号に変換できないゲームモードが渡された（mode : " + mode + ")");
            }
        }

        /// <summary>
        /// モード番号をGameModeに変換します
        /// </summary>
        public static GameMode ModeNumberToGameMode(int modeNumber)
        {
            // The reverse direction uses its own table keyed by number. Nothing in these two
            // methods checks that the tables agree, so a round trip works only for entries present
            // in both.
            if (gameModeTable.ContainsKey(modeNumber))
            {
                return gameModeTable[modeNumber];
            }
            else
            {
                // An unknown number raises ArgumentOutOfRangeException with the number in the
                // message.
                throw new System.ArgumentOutOfRangeException("GameModeに変換できないモード番号が渡された（modeNumber : " + modeNumber + ")");
            }
        }

        /// <summary>
        /// 現在のGameModeからルールバージョンを取得します
        /// </summary>
        private static string getRuleVersion()
        {
            // Maps CurrentGameMode to a version string. The same string recurs across unrelated
            // groups, so a version is meaningful only together with its mode. Any mode not listed
            // yields V01.
            try
            {
                // Each case group returns a fixed literal, and there is no further computation
                // after the switch.
                switch (CurrentGameMode)
                {
                    // For example, OfficialSPMJ4NinTonpu2 returns V03 here, while
                    // OfficialSPMJ4NinTonpu2WithCardItem returns V04 from the next group.
                    case GameMode.OfficialSPMJ4NinTonpu2:
                    case GameMode.OfficialSPMJ3NinHanchan2:
                    case GameMode.OfficialSPMJ4NinHanchan2:
                        {
                            return "V03";
                        }
                    case GameMode.OfficialSPMJ4NinTonpu2WithCardItem:
                    case GameMode.OfficialSPMJ3NinHanchan2WithCardItem:
                    case GameMode.OfficialSPMJ4NinHanchan2WithCardItem:
                        {
                            return "V04";
                        }
                    // A separate group that returns the same V03 as the SPMJ revision-2 group;
                    // splitting the groups does not affect the result.
                    case GameMode.OfficialSPDoubleDora3NinHanchan2:
                    case GameMode.OfficialSpAka2Mai3NinHanchan2:
                    case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan2:
                        {
                            return "V03";
                        }
                    // These first-revision WithCardItem modes share V02. Their plain counterparts,
                    // such as OfficialSPKuitanNashi4NinTonpu, are not listed and fall to the
                    // default V01.
                    case GameMode.OfficialSPKuitanNashi4NinTonpuWithCardItem:
                    case GameMode.OfficialSPKuitanNashi3NinHanchanWithCardItem:
                    case GameMode.OfficialSPKuitanNashi4NinHanchanWithCardItem:
                    case GameMode.OfficialSPDeflation4NinTonpuWithCardItem:
                    case GameMode.OfficialSPDeflation3NinHanchanWithCardItem:
                    case GameMode.OfficialSPDeflation4NinHanchanWithCardItem:
                    case GameMode.OfficialSPMJ4NinTonpuWithCardItem:
                    case GameMode.OfficialSPMJ3NinHanchanWithCardItem:
                    case GameMode.OfficialSPMJ4NinHanchanWithCardItem:
                    case GameMode.OfficialSPDoubleDora4NinTonpuWithCardItem:
                    case GameMode.OfficialSPDoubleDora3NinHanchanWithCardItem:
                    case GameMode.OfficialSPDoubleDora4NinHanchanWithCardItem:
                    case GameMode.OfficialSpAka2Mai4NinTonpuWithCardItem:
                    case GameMode.OfficialSpAka2Mai3NinHanchanWithCardItem:
                    case GameMode.OfficialSpAka2Mai4NinHanchanWithCardItem:
                    case GameMode.OfficialSpAka2MaiDoubleDora4NinTonpuWithCardItem:
                    case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchanWithCardItem:
                    case GameMode.OfficialSpAka2MaiDoubleDora4NinHanchanWithCardItem:
                    case GameMode.OfficialSPWareme4NinTonpuWithCardItem:
                    case GameMode.OfficialSPInflation4NinTonpuWithCardItem:
                        {
                            return "V02";
                        }
                    // The event-C pairs each get their own string: MJRule V01, ChipCompetition
                    // V02, GentenKoubou V03, Doubleup V04 and Ikkyoku V05. The MJRule value
                    // matches what the default branch would return anyway.
                    case GameMode.OfficialEventCMJRuleTonpu:
                    case GameMode.OfficialEventCMJRuleSanma:
                        {
                            return "V01";
                        }
                    case GameMode.OfficialEventCChipCompetitionTonpu:
                    case GameMode.OfficialEventCChipCompetitionSanma:
                        {
                            return "V02";
                        }
                    case GameMode.OfficialEventCGentenKoubouTonpu:
                    case GameMode.OfficialEventCGentenKoubouSanma:
                        {
                            return "V03";
                        }
                    case GameMode.OfficialEventCDoubleupTonpu:
                    case GameMode.OfficialEventCDoubleupSanma:
                        {
                            return "V04";
                        }
                    case GameMode.OfficialEventCIkkyoku4Nin:
                    case GameMode.OfficialEventCIkkyoku3Nin:
                        {
                            return "V05";
                        }
                    // Revision-2 forms of the Inflation, DoraZoushoku and Chip modes return V02,
                    // while their unsuffixed base modes fall to V01.
                    case GameMode.OfficialSPInflation3NinHanchan2:
                    case GameMode.OfficialSPDoraZoushoku3NinHanchan2:
                    case GameMode.OfficialSPChip3NinHanchan2:
                    case GameMode.OfficialSPChip3NinDoraZ2:
                    case GameMode.OfficialSPChip3NinBakuDora2:
                        {
                            return "V02";
                        }
                    // Listed on its own but returns the same V02 as the group above. The
                    // unsuffixed OfficialSPChipWareme3NinHanchan is not listed and gets V01.
                    case GameMode.OfficialSPChipWareme3NinHanchan2:
                        {
                            return "V02";
                        }
                    // Revision-3 modes return V03. For example, OfficialSPChip3NinHanchan gives
                    // V01, its revision 2 gives V02 and its revision 3 gives V03.
                    case GameMode.OfficialSPChipWareme3NinHanchan3:
                    case GameMode.OfficialSPInflation3NinHanchan3:
                    case GameMode.OfficialSPDoraZoushoku3NinHanchan3:
                    case GameMode.OfficialSPChip3NinDoraZ3:
                    case GameMode.OfficialSPChip3NinBakuDora3:
                    case GameMode.OfficialSPChip3NinHanchan3:
                        {
                            return "V03";
                        }
                    // This is the one revision-3 mode returning V04 rather than V03. Its
                    // revision-2 form, OfficialSpAka2MaiDoubleDora3NinHanchan2, returns V03 from
                    // the earlier group.
                    case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan3:
                        {
                            return "V04";
                        }
                    // Covers every unlisted mode. This includes the Free and Dani modes, the base
                    // Chip, DoraZoushoku and Inflation modes, OfficialEventC3Kyokusen,
                    // OfficialEventC4Kyokusen, and the EventC Ikkyoku DoubleDora, Aka2Mai and
                    // BakuDora variants.
                    default:
                        {
                            return "V01";
                        }
                }
            }
            catch (System.InvalidOperationException)
            {
                // Unlike the switch checks above, this method never throws for an unknown mode.
                // However, only InvalidOperationException from reading the mode is turned into
                // V01; any other exception still propagates.
                return "V01";
            }
        }
    }
}
