/*
 * Classifies a GameMode value on three separate questions: whether the match is played as hanchan,
 * whether it is a PV match, and whether it follows the MJ rule. Each question is answered by a
 * switch that lists every accepted mode by name, in a false group and a true group. A mode missing
 * from a switch reaches the default branch and raises ArgumentOutOfRangeException, so a new mode
 * must be added to all three switches before any of these checks sees it. Each check also has a
 * parameterless overload that reads CurrentGameMode from another part of this partial class and
 * turns InvalidOperationException into false.
 */
using System;

/// <summary>
/// ゲーム開始時に設定された情報に基づき
/// ・半荘戦、東風戦の区別
/// ・PV戦かそうでないか
/// ・MJルールかそうでないか
/// を提供するクラス
/// </summary>
namespace MJM {
    public static partial class GameModeUtil {
        /// <summary>
        /// 半荘戦かどうかを判定する
        /// </summary>
        public static bool IsHanchan(GameMode mode) {
            // The stacked case labels mean the answer depends only on which group a mode is listed
            // in. Moving a label between the two groups is the only way to change the result for
            // that mode. The relative order of labels inside a group has no effect.
            switch(mode) {
                //東風戦の場合はfalse
                case GameMode.FreeSingle4NinTonpu:
                // The false group holds more than the modes with Tonpu in their names. The Ikkyoku
                // and Kyokusen event modes below also return false. So a false result means "not
                // hanchan" and cannot be read as "tonpu".
                case GameMode.FreeMulti4NinTonpu:
                case GameMode.FreePV4NinTonpu:
                case GameMode.OfficialDani4NinTonpu:
                case GameMode.OfficialEvent4NinTonpu:
                case GameMode.OfficialHighRank4NinTonpu:
                case GameMode.OfficialSPKuitanNashi4NinTonpu:
                case GameMode.OfficialSPDeflation4NinTonpu:
                case GameMode.OfficialSPMJ4NinTonpu:
                case GameMode.OfficialSPKuitanNashi4NinTonpuWithCardItem:
                case GameMode.OfficialSPDeflation4NinTonpuWithCardItem:
                case GameMode.OfficialSPMJ4NinTonpuWithCardItem:
                case GameMode.OfficialSPDoubleDora4NinTonpu:
                case GameMode.OfficialSpAka2Mai4NinTonpu:
                case GameMode.OfficialSpAka2MaiDoubleDora4NinTonpu:
                case GameMode.OfficialSPDoubleDora4NinTonpuWithCardItem:
                case GameMode.OfficialSpAka2Mai4NinTonpuWithCardItem:
                case GameMode.OfficialSpAka2MaiDoubleDora4NinTonpuWithCardItem:
                case GameMode.OfficialSPWareme4NinTonpu:
                case GameMode.OfficialSPInflation4NinTonpu:
                case GameMode.OfficialSPWareme4NinTonpuWithCardItem:
                case GameMode.OfficialSPInflation4NinTonpuWithCardItem:
                case GameMode.OfficialSPMJ4NinTonpu2:
                case GameMode.OfficialSPMJ4NinTonpu2WithCardItem:
                case GameMode.FreeTraining4NinTonpu:
                case GameMode.OfficialSP10Manmochi4NinTonpu:
                case GameMode.OfficialEventCMJRuleTonpu:
                case GameMode.OfficialEventCChipCompetitionTonpu:
                case GameMode.OfficialEventCGentenKoubouTonpu:
                // These Ikkyoku and Kyokusen labels have neither Tonpu nor Hanchan in their names.
                // They land in the false group here. The next method also puts them in its false
                // group, and the MJ rule check does the same.
                case GameMode.OfficialEventCIkkyoku4Nin:
                case GameMode.OfficialEventCIkkyoku3Nin:
                case GameMode.OfficialEventCDoubleupTonpu:
                case GameMode.OfficialEventC4Kyokusen:
                case GameMode.OfficialEventC3Kyokusen:
                case GameMode.OfficialEventCIkkyokuDoubleDora4Nin:
                case GameMode.OfficialEventCIkkyokuDoubleDora3Nin:
                case GameMode.OfficialEventCIkkyokuAka2Mai4Nin:
                case GameMode.OfficialEventCIkkyokuAka2Mai3Nin:
                case GameMode.OfficialEventCIkkyokuBakuDora4Nin:
                case GameMode.OfficialEventCIkkyokuBakuDora3Nin:
                // OfficialDani3NinTonpu is the only three-player Dani mode in this group.
                // OfficialDani3NinHanchan appears in the true group below, so the two Dani 3Nin
                // modes give opposite answers here.
                case GameMode.OfficialDani3NinTonpu:
                case GameMode.OfficialEventDIkkyokuDoubleDora3Nin:
                case GameMode.OfficialEventDIkkyokuAka2Mai3Nin:
                case GameMode.OfficialEventDIkkyokuBakuDora3Nin:
                    // Reached for any label in the false group.
                    return false;
                //半荘戦の場合はtrue
                case GameMode.FreeSingle3NinHanchan:
                // The true group holds the hanchan modes for both three and four players, with and
                // without the WithCardItem suffix. It also holds the numbered 2 and 3 variants.
                case GameMode.FreeSingle4NinHanchan:
                case GameMode.FreeMulti3NinHanchan:
                case GameMode.FreePV3NinHanchan:
                case GameMode.FreePV4NinHanchan:
                case GameMode.OfficialDani3NinHanchan:
                case GameMode.OfficialDani4NinHanchan:
                case GameMode.OfficialEvent3NinHanchan:
                case GameMode.OfficialEvent4NinHanchan:
                case GameMode.OfficialHighRank3NinHanchan:
                case GameMode.OfficialHighRank4NinHanchan:
                case GameMode.OfficialSPKuitanNashi3NinHanchan:
                case GameMode.OfficialSPKuitanNashi4NinHanchan:
                case GameMode.OfficialSPDeflation3NinHanchan:
                case GameMode.OfficialSPDeflation4NinHanchan:
                case GameMode.OfficialSPMJ3NinHanchan:
                case GameMode.OfficialSPMJ4NinHanchan:
                case GameMode.OfficialSPKuitanNashi3NinHanchanWithCardItem:
                case GameMode.OfficialSPKuitanNashi4NinHanchanWithCardItem:
                case GameMode.OfficialSPDeflation3NinHanchanWithCardItem:
                case GameMode.OfficialSPDeflation4NinHanchanWithCardItem:
                case GameMode.OfficialSPMJ3NinHanchanWithCardItem:
                case GameMode.OfficialSPMJ4NinHanchanWithCardItem:
                case GameMode.OfficialSPDoubleDora3NinHanchan:
                case GameMode.OfficialSPDoubleDora4NinHanchan:
                case GameMode.OfficialSpAka2Mai3NinHanchan:
                case GameMode.OfficialSpAka2Mai4NinHanchan:
                case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan:
                case GameMode.OfficialSpAka2MaiDoubleDora4NinHanchan:
                case GameMode.OfficialSPDoubleDora3NinHanchanWithCardItem:
                case GameMode.OfficialSPDoubleDora4NinHanchanWithCardItem:
                case GameMode.OfficialSpAka2Mai3NinHanchanWithCardItem:
                case GameMode.OfficialSpAka2Mai4NinHanchanWithCardItem:
                case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchanWithCardItem:
                case GameMode.OfficialSpAka2MaiDoubleDora4NinHanchanWithCardItem:
                case GameMode.OfficialSPMJ3NinHanchan2:
                case GameMode.OfficialSPMJ4NinHanchan2:
                case GameMode.OfficialSPMJ3NinHanchan2WithCardItem:
                case GameMode.OfficialSPMJ4NinHanchan2WithCardItem:
                case GameMode.OfficialSP10Manmochi3NinHanchan:
                // The Sanma event modes carry no Hanchan in their names, yet they return true
                // here. Their Tonpu counterparts above return false. For example,
                // OfficialEventCDoubleupSanma gives true and OfficialEventCDoubleupTonpu gives
                // false.
                case GameMode.OfficialEventCMJRuleSanma:
                case GameMode.OfficialEventCChipCompetitionSanma:
                case GameMode.OfficialEventCGentenKoubouSanma:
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
                // The DoraZ and BakuDora chip modes also lack Hanchan in their names, and they
                // still return true. The same holds for the Doubleup 3Nin event modes a few labels
                // further down.
                case GameMode.OfficialSPChip3NinDoraZ:
                case GameMode.OfficialSPChip3NinDoraZ2:
                case GameMode.OfficialSPChip3NinBakuDora:
                case GameMode.OfficialSPChip3NinBakuDora2:
                // The Doubleup 3Nin event modes return true here. The Ikkyoku 3Nin modes with the
                // same dora variants are in the false group. For example,
                // OfficialEventCDoubleupBakuDora3Nin gives true and
                // OfficialEventCIkkyokuBakuDora3Nin gives false.
                case GameMode.OfficialEventCDoubleupDoubleDora3Nin:
                case GameMode.OfficialEventCDoubleupAka2Mai3Nin:
                case GameMode.OfficialEventCDoubleupBakuDora3Nin:
                case GameMode.OfficialEventCDoubleupDoraZoushoku3Nin:
                case GameMode.OfficialEventCDoubleupInflation3Nin:
                // FreePvMLeague4NinHanchan is listed among official modes, apart from the other
                // Free modes. Only its group membership matters, so this position changes nothing.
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
                    // Reached for any label in the true group.
                    return true;
                // An undefined integer cast to GameMode lands here, and so does a named mode that
                // was left out of both groups.
                default:
                    // mode.ToString() puts the enum name into the text. For an undefined value it
                    // puts the numeric value instead.
                    throw new ArgumentOutOfRangeException("半荘戦かどうかの判定ができないゲームモードが渡された (mode : " + mode.ToString() + ")");
            }
        }
        /// <summary>
        /// Checks the current mode. An InvalidOperationException raised while doing so becomes
        /// false. An ArgumentOutOfRangeException from an unlisted mode is an ArgumentException, not
        /// an InvalidOperationException, so it passes through to the caller.
        /// </summary>
        public static bool IsHanchan() {
            try {
                // CurrentGameMode is read inside the try, so an InvalidOperationException from
                // reading it is caught here as well.
                return IsHanchan(CurrentGameMode);
            }
            catch(InvalidOperationException) {
                // False is also the normal answer for a non-hanchan mode. The caller cannot tell
                // from this result whether no mode was available or the current mode is simply not
                // hanchan.
                return false;
            }
        }

        /// <summary>
        /// PV戦かどうかを判定する
        /// </summary>
        public static bool IsPV(GameMode mode) {
            // Most listed modes return false. Only four Free PV modes return true. The same
            // group-membership rule applies: a mode's place in the list decides the answer, and an
            // unlisted mode throws.
            switch (mode) {
                // The false group holds the FreeSingle, FreeMulti and FreeTraining modes. It also
                // holds every Official mode listed, including the Dani, Event, HighRank and SP
                // variants.
                case GameMode.FreeSingle4NinTonpu:
                case GameMode.FreeSingle3NinHanchan:
                case GameMode.FreeSingle4NinHanchan:
                case GameMode.FreeMulti4NinTonpu:
                case GameMode.FreeMulti3NinHanchan:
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
                // FreeTraining4NinTonpu is a Free mode but is listed here as not PV. Being a Free
                // mode does not imply PV.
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
                    return false;
                //PV戦の場合はtrue
                case GameMode.FreePV4NinTonpu:
                // These four Free PV modes, counting the label just above, are the whole true set.
                // For example, FreePV3NinHanchan gives true, while FreeMulti3NinHanchan gives
                // false because it is in the false group.
                case GameMode.FreePV3NinHanchan:
                case GameMode.FreePV4NinHanchan:
                // FreePvMLeague4NinHanchan counts as PV here even though its name spells Pv
                // differently from the other three.
                case GameMode.FreePvMLeague4NinHanchan:
                    // Reached only for the four Free PV labels.
                    return true;
                // An unlisted or undefined mode throws here instead of defaulting to false. The PV
                // check therefore fails loudly for a mode this switch does not know.
                default:
                    throw new ArgumentOutOfRangeException("PV戦かどうかの判定ができないゲームモードが渡された（mode : " + mode.ToString() + ")");
            }
        }
        /// <summary>
        /// Follows the same pattern as the parameterless hanchan check. InvalidOperationException
        /// becomes false, and ArgumentOutOfRangeException reaches the caller.
        /// </summary>
        public static bool IsPV() {
            try {
                return IsPV(CurrentGameMode);
            }
            catch (InvalidOperationException) {
                // False here also covers the case where no current mode could be read, so it does
                // not prove the match is non-PV.
                return false;
            }
        }

        /// <summary>
        /// MJルールかどうかを判定する
        /// </summary>
        public static bool IsMJRule(GameMode mode) {
            // The true group holds the plain Free, Dani, Event and HighRank modes and the SPMJ
            // modes. It also holds a set of EventC modes. Most SP special-rule modes return false.
            switch (mode) {
                //MJルールの場合はtrue
                case GameMode.FreeSingle4NinTonpu:
                case GameMode.FreeSingle3NinHanchan:
                case GameMode.FreeSingle4NinHanchan:
                case GameMode.FreeMulti4NinTonpu:
                case GameMode.FreeMulti3NinHanchan:
                // Three of the Free PV modes count as MJ rule. A mode can therefore be both PV and
                // MJ rule. For example, FreePV4NinHanchan gives true from all three checks.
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
                // Every SPMJ variant listed returns true, whether or not it has WithCardItem or
                // the 2 suffix. This covers the 4NinTonpu, 3NinHanchan and 4NinHanchan forms.
                case GameMode.OfficialSPMJ4NinTonpu:
                case GameMode.OfficialSPMJ3NinHanchan:
                case GameMode.OfficialSPMJ4NinHanchan:
                case GameMode.OfficialSPMJ4NinTonpuWithCardItem:
                case GameMode.OfficialSPMJ3NinHanchanWithCardItem:
                case GameMode.OfficialSPMJ4NinHanchanWithCardItem:
                case GameMode.OfficialSPMJ4NinTonpu2:
                case GameMode.OfficialSPMJ3NinHanchan2:
                case GameMode.OfficialSPMJ4NinHanchan2:
                case GameMode.OfficialSPMJ4NinTonpu2WithCardItem:
                case GameMode.OfficialSPMJ3NinHanchan2WithCardItem:
                case GameMode.OfficialSPMJ4NinHanchan2WithCardItem:
                case GameMode.FreeTraining4NinTonpu:
                // The EventC modes in this group are the MJRule, ChipCompetition, GentenKoubou and
                // Doubleup pairs, each in a Tonpu form and a Sanma form. Other EventC modes are in
                // the false group.
                case GameMode.OfficialEventCMJRuleTonpu:
                case GameMode.OfficialEventCMJRuleSanma:
                case GameMode.OfficialEventCChipCompetitionTonpu:
                case GameMode.OfficialEventCChipCompetitionSanma:
                case GameMode.OfficialEventCGentenKoubouTonpu:
                case GameMode.OfficialEventCGentenKoubouSanma:
                case GameMode.OfficialEventCDoubleupTonpu:
                case GameMode.OfficialEventCDoubleupSanma:
                // OfficialDani3NinTonpu counts as MJ rule, like the other Dani modes. It returns
                // false from the hanchan check.
                case GameMode.OfficialDani3NinTonpu:
                    // Reached for any label in the true group.
                    return true;
                //それ以外はfalse
                case GameMode.OfficialSPKuitanNashi4NinTonpu:
                // The false group holds the SP modes named KuitanNashi, Deflation, DoubleDora,
                // Aka2Mai, Wareme, Inflation, 10Manmochi, DoraZoushoku and Chip. It also holds the
                // Ikkyoku, Kyokusen and Doubleup 3Nin event modes.
                case GameMode.OfficialSPKuitanNashi3NinHanchan:
                case GameMode.OfficialSPKuitanNashi4NinHanchan:
                case GameMode.OfficialSPDeflation4NinTonpu:
                case GameMode.OfficialSPDeflation3NinHanchan:
                case GameMode.OfficialSPDeflation4NinHanchan:
                case GameMode.OfficialSPKuitanNashi4NinTonpuWithCardItem:
                case GameMode.OfficialSPKuitanNashi3NinHanchanWithCardItem:
                case GameMode.OfficialSPKuitanNashi4NinHanchanWithCardItem:
                case GameMode.OfficialSPDeflation4NinTonpuWithCardItem:
                case GameMode.OfficialSPDeflation3NinHanchanWithCardItem:
                case GameMode.OfficialSPDeflation4NinHanchanWithCardItem:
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
                case GameMode.OfficialSP10Manmochi4NinTonpu:
                case GameMode.OfficialSP10Manmochi3NinHanchan:
                case GameMode.OfficialEventCIkkyoku4Nin:
                case GameMode.OfficialEventCIkkyoku3Nin:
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
                // These Doubleup 3Nin variants return false, while OfficialEventCDoubleupSanma
                // returns true. For example, OfficialEventCDoubleupSanma gives true and
                // OfficialEventCDoubleupAka2Mai3Nin gives false.
                case GameMode.OfficialEventCDoubleupDoubleDora3Nin:
                case GameMode.OfficialEventCDoubleupAka2Mai3Nin:
                case GameMode.OfficialEventCDoubleupBakuDora3Nin:
                case GameMode.OfficialEventCDoubleupDoraZoushoku3Nin:
                case GameMode.OfficialEventCDoubleupInflation3Nin:
                // FreePvMLeague4NinHanchan is the only PV mode that is not MJ rule. It gives true
                // from the hanchan and PV checks but false here.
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
                    // Reached for any label in the false group.
                    return false;
                // An unlisted or undefined mode throws here in the same way as the other two
                // checks.
                default:
                    throw new ArgumentOutOfRangeException("MJルールかどうかの判定ができないゲームモードが渡された（mode : " + mode.ToString() + ")");
            }
        }
        /// <summary>
        /// Same wrapper as the other two checks. CurrentGameMode is read and passed to the switch
        /// above, and only InvalidOperationException is turned into false.
        /// </summary>
        public static bool IsMJRule() {
            try {
                return IsMJRule(CurrentGameMode);
            }
            catch (InvalidOperationException) {
                // False here can mean either a non-MJ-rule mode or that no current mode could be
                // read.
                return false;
            }
        }
    }
}
