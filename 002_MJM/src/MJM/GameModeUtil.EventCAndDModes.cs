/*
 * Classifies a GameMode three ways: whether it is in the group that IsEventC returns true for,
 * whether it is in the group that IsEventD returns true for, and whether it is a three-player
 * mode. Each classifier is a switch that names every mode it accepts in explicit case labels and
 * has a default that throws ArgumentOutOfRangeException, so an unlisted mode is reported instead
 * of quietly mapped to false. Each also has a parameterless overload that reads CurrentGameMode,
 * declared elsewhere in this partial class, and turns an InvalidOperationException into false. The
 * methods share no state and can be called in any order.
 */
using System;

namespace MJM {
    public static partial class GameModeUtil {
        /// <summary>
        /// Returns true only for the modes in the second case group and false for every mode in the
        /// first. A mode in neither group reaches the default and throws. Because the grouping is
        /// done by explicit labels, a new GameMode value must be added here, in IsEventD and in
        /// IsSanma, or calls with it will throw.
        /// </summary>
        public static bool IsEventC(GameMode mode) {
            // C# rejects a duplicate case label, so a mode can sit in only one group of this
            // switch. Moving a label between groups is the only way to change its result, and the
            // order of labels within a group has no effect.
            switch (mode) {
            // All labels from here down to the first return are modes of both seat counts that are
            // not event C. They fall through together to return false.
            case GameMode.FreeSingle4NinTonpu:  //協力戦
            case GameMode.FreeSingle3NinHanchan:
            case GameMode.FreeSingle4NinHanchan:
            case GameMode.FreeMulti4NinTonpu:   //フリー戦
            case GameMode.FreeMulti3NinHanchan:
            case GameMode.FreePV4NinTonpu:      //本家戦
            case GameMode.FreePV3NinHanchan:
            case GameMode.FreePV4NinHanchan:
            case GameMode.OfficialDani4NinTonpu:        //旧段位戦
            case GameMode.OfficialDani3NinHanchan:
            case GameMode.OfficialDani4NinHanchan:
            case GameMode.OfficialEvent4NinTonpu:       //公式戦（イベント）
            case GameMode.OfficialEvent3NinHanchan:
            case GameMode.OfficialEvent4NinHanchan:
            case GameMode.OfficialHighRank4NinTonpu:    //公式戦（常設）
            case GameMode.OfficialHighRank3NinHanchan:
            case GameMode.OfficialHighRank4NinHanchan:
            case GameMode.OfficialSPKuitanNashi4NinTonpu:  //スペシャルルール
            case GameMode.OfficialSPKuitanNashi3NinHanchan:
            case GameMode.OfficialSPKuitanNashi4NinHanchan:
            case GameMode.OfficialSPDeflation4NinTonpu:
            case GameMode.OfficialSPDeflation3NinHanchan:
            case GameMode.OfficialSPDeflation4NinHanchan:
            case GameMode.OfficialSPMJ4NinTonpu:
            case GameMode.OfficialSPMJ3NinHanchan:
            case GameMode.OfficialSPMJ4NinHanchan:
            case GameMode.OfficialSPKuitanNashi4NinTonpuWithCardItem: //スペシャルルール（デッキ）
            case GameMode.OfficialSPKuitanNashi3NinHanchanWithCardItem:
            case GameMode.OfficialSPKuitanNashi4NinHanchanWithCardItem:
            case GameMode.OfficialSPDeflation4NinTonpuWithCardItem:
            case GameMode.OfficialSPDeflation3NinHanchanWithCardItem:
            case GameMode.OfficialSPDeflation4NinHanchanWithCardItem:
            case GameMode.OfficialSPMJ4NinTonpuWithCardItem:
            case GameMode.OfficialSPMJ3NinHanchanWithCardItem:
            case GameMode.OfficialSPMJ4NinHanchanWithCardItem:
            case GameMode.OfficialSPDoubleDora4NinTonpu:  //スペシャルルール第3弾
            case GameMode.OfficialSPDoubleDora3NinHanchan:
            case GameMode.OfficialSPDoubleDora4NinHanchan:
            case GameMode.OfficialSpAka2Mai4NinTonpu:
            case GameMode.OfficialSpAka2Mai3NinHanchan:
            case GameMode.OfficialSpAka2Mai4NinHanchan:
            case GameMode.OfficialSpAka2MaiDoubleDora4NinTonpu:
            case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan:
            case GameMode.OfficialSpAka2MaiDoubleDora4NinHanchan:
            case GameMode.OfficialSPDoubleDora4NinTonpuWithCardItem:  //スペシャルルール第3弾（デッキカードイベント）
            case GameMode.OfficialSPDoubleDora3NinHanchanWithCardItem:
            case GameMode.OfficialSPDoubleDora4NinHanchanWithCardItem:
            case GameMode.OfficialSpAka2Mai4NinTonpuWithCardItem:
            case GameMode.OfficialSpAka2Mai3NinHanchanWithCardItem:
            case GameMode.OfficialSpAka2Mai4NinHanchanWithCardItem:
            case GameMode.OfficialSpAka2MaiDoubleDora4NinTonpuWithCardItem:
            case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchanWithCardItem:
            case GameMode.OfficialSpAka2MaiDoubleDora4NinHanchanWithCardItem:
            case GameMode.OfficialSPWareme4NinTonpu:  //スペシャルルール第4弾
            case GameMode.OfficialSPInflation4NinTonpu:
            case GameMode.OfficialSPWareme4NinTonpuWithCardItem:  //スペシャルルール第4弾（デッキカードイベント）
            case GameMode.OfficialSPInflation4NinTonpuWithCardItem:
            case GameMode.OfficialSPMJ4NinTonpu2:  //スペシャルルール復刻版
            case GameMode.OfficialSPMJ3NinHanchan2:
            case GameMode.OfficialSPMJ4NinHanchan2:
            case GameMode.OfficialSPMJ4NinTonpu2WithCardItem:  //スペシャルルール復刻版
            case GameMode.OfficialSPMJ3NinHanchan2WithCardItem:
            case GameMode.OfficialSPMJ4NinHanchan2WithCardItem:
            case GameMode.FreeTraining4NinTonpu:  //訓練戦
            case GameMode.OfficialSP10Manmochi4NinTonpu:  //10万ルール
            case GameMode.OfficialSP10Manmochi3NinHanchan:
            case GameMode.OfficialSPDoubleDora3NinHanchan2:  //スペシャルルール第3弾<デッキカードイベント・復刻版>
            case GameMode.OfficialSpAka2Mai3NinHanchan2:
            case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan2:
            case GameMode.OfficialSPInflation3NinHanchan:  //スペシャルルール第5弾
            case GameMode.OfficialSPInflation3NinHanchan2:
            case GameMode.OfficialSPDoraZoushoku3NinHanchan:
            case GameMode.OfficialSPDoraZoushoku3NinHanchan2:
            case GameMode.OfficialSPChip3NinHanchan:  //スペシャルルール第6弾
            case GameMode.OfficialSPChip3NinHanchan2:
            case GameMode.OfficialSPChip3NinDoraZ:
            case GameMode.OfficialSPChip3NinDoraZ2:
            case GameMode.OfficialSPChip3NinBakuDora:
            case GameMode.OfficialSPChip3NinBakuDora2:
            // Listed with the other non-event-C modes even though it shares the Dani prefix with
            // the older ranked modes above. The result depends only on which group the label is
            // in.
            case GameMode.OfficialDani3NinTonpu:  //5人戦（東風戦）
            case GameMode.FreePvMLeague4NinHanchan:  //麻将連合IF戦（半荘戦）
            case GameMode.OfficialSPChipWareme3NinHanchan:  //スペシャルルール第11弾
            case GameMode.OfficialSPChipWareme3NinHanchan2:
            case GameMode.OfficialSPChipWareme3NinHanchan3:
            case GameMode.OfficialSPInflation3NinHanchan3:
            case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan3:
            case GameMode.OfficialSPDoraZoushoku3NinHanchan3:
            case GameMode.OfficialSPChip3NinDoraZ3:
            case GameMode.OfficialSPChip3NinBakuDora3:
            case GameMode.OfficialSPChip3NinHanchan3:
            // The three modes named for event D are listed under false here, and IsEventD returns
            // true only for them. So IsEventC and IsEventD never both return true for the same
            // mode.
            case GameMode.OfficialEventDIkkyokuDoubleDora3Nin:  // イベントD用
            case GameMode.OfficialEventDIkkyokuAka2Mai3Nin:     // イベントD用
            case GameMode.OfficialEventDIkkyokuBakuDora3Nin:    // イベントD用
                // Every label above falls through to this single return, whether the mode is
                // three-player, four-player or one of the event D modes.
                return false;

            // Event C modes of both seat counts land in this group, so a true result says nothing
            // about the number of players. For example, OfficialEventCMJRuleSanma gives true here
            // and true from IsSanma, while OfficialEventCMJRuleTonpu gives true here and false
            // from IsSanma.
            case GameMode.OfficialEventCMJRuleTonpu:    //イベントC
            case GameMode.OfficialEventCMJRuleSanma:
            case GameMode.OfficialEventCChipCompetitionTonpu:
            case GameMode.OfficialEventCChipCompetitionSanma:
            case GameMode.OfficialEventCGentenKoubouTonpu:
            case GameMode.OfficialEventCGentenKoubouSanma:
            case GameMode.OfficialEventCIkkyoku4Nin:
            case GameMode.OfficialEventCIkkyoku3Nin:
            case GameMode.OfficialEventCDoubleupTonpu:
            case GameMode.OfficialEventCDoubleupSanma:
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
                // Only event C modes reach this return. The four-player and three-player variants
                // of a rule both get here: OfficialEventCIkkyoku4Nin and OfficialEventCIkkyoku3Nin
                // each give true.
                return true;

            // Reached for any GameMode value not named above, including a number cast to GameMode
            // that has no defined name. The single string argument is taken by that
            // ArgumentOutOfRangeException constructor as its parameter name. Concatenating mode
            // puts the enum's name into it, or its number when the value is undefined.
            default:
                throw new ArgumentOutOfRangeException("イベントCかどうかの判定ができないゲームモードが渡された (mode : " + mode + ")");
            }
        }

        /// <summary>
        /// Classifies the current mode instead of a passed one. Only InvalidOperationException is
        /// caught. ArgumentOutOfRangeException, raised for an unlisted mode, is a different
        /// exception type and still reaches the caller.
        /// </summary>
        public static bool IsEventC() {
            try {
                return IsEventC(CurrentGameMode);
            }catch(InvalidOperationException) {
                // An InvalidOperationException from the call is treated as "not event C". The
                // caller gets false instead of an exception, so a false result can mean either a
                // non-event-C mode or that failure.
                return false;
            }
        }

        /// <summary>
        /// Mirrors IsEventC for the event D group. The accepted modes are again listed one by one,
        /// and only the three labels in the last case group return true.
        /// </summary>
        public static bool IsEventD(GameMode mode) {
            // The false labels are split by blank lines into several runs. All of them fall
            // through to the single return false below, so the blank lines have no effect on the
            // result.
            switch (mode) {
            case GameMode.FreeSingle4NinTonpu:  //協力戦
            case GameMode.FreeSingle3NinHanchan:
            case GameMode.FreeSingle4NinHanchan:
            case GameMode.FreeMulti4NinTonpu:   //フリー戦
            case GameMode.FreeMulti3NinHanchan:
            case GameMode.FreePV4NinTonpu:      //本家戦
            case GameMode.FreePV3NinHanchan:
            case GameMode.FreePV4NinHanchan:
            case GameMode.OfficialDani4NinTonpu:        //旧段位戦
            case GameMode.OfficialDani3NinHanchan:
            case GameMode.OfficialDani4NinHanchan:
            case GameMode.OfficialEvent4NinTonpu:       //公式戦（イベント）
            case GameMode.OfficialEvent3NinHanchan:
            case GameMode.OfficialEvent4NinHanchan:
            case GameMode.OfficialHighRank4NinTonpu:    //公式戦（常設）
            case GameMode.OfficialHighRank3NinHanchan:
            case GameMode.OfficialHighRank4NinHanchan:
            case GameMode.OfficialSPKuitanNashi4NinTonpu:  //スペシャルルール
            case GameMode.OfficialSPKuitanNashi3NinHanchan:
            case GameMode.OfficialSPKuitanNashi4NinHanchan:
            case GameMode.OfficialSPDeflation4NinTonpu:
            case GameMode.OfficialSPDeflation3NinHanchan:
            case GameMode.OfficialSPDeflation4NinHanchan:
            case GameMode.OfficialSPMJ4NinTonpu:
            case GameMode.OfficialSPMJ3NinHanchan:
            case GameMode.OfficialSPMJ4NinHanchan:
            case GameMode.OfficialSPKuitanNashi4NinTonpuWithCardItem: //スペシャルルール（デッキ）
            case GameMode.OfficialSPKuitanNashi3NinHanchanWithCardItem:
            case GameMode.OfficialSPKuitanNashi4NinHanchanWithCardItem:
            case GameMode.OfficialSPDeflation4NinTonpuWithCardItem:
            case GameMode.OfficialSPDeflation3NinHanchanWithCardItem:
            case GameMode.OfficialSPDeflation4NinHanchanWithCardItem:
            case GameMode.OfficialSPMJ4NinTonpuWithCardItem:
            case GameMode.OfficialSPMJ3NinHanchanWithCardItem:
            case GameMode.OfficialSPMJ4NinHanchanWithCardItem:
            case GameMode.OfficialSPDoubleDora4NinTonpu:  //スペシャルルール第3弾
            case GameMode.OfficialSPDoubleDora3NinHanchan:
            case GameMode.OfficialSPDoubleDora4NinHanchan:
            case GameMode.OfficialSpAka2Mai4NinTonpu:
            case GameMode.OfficialSpAka2Mai3NinHanchan:
            case GameMode.OfficialSpAka2Mai4NinHanchan:
            case GameMode.OfficialSpAka2MaiDoubleDora4NinTonpu:
            case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan:
            case GameMode.OfficialSpAka2MaiDoubleDora4NinHanchan:
            case GameMode.OfficialSPDoubleDora4NinTonpuWithCardItem:  //スペシャルルール第3弾（デッキカードイベント）
            case GameMode.OfficialSPDoubleDora3NinHanchanWithCardItem:
            case GameMode.OfficialSPDoubleDora4NinHanchanWithCardItem:
            case GameMode.OfficialSpAka2Mai4NinTonpuWithCardItem:
            case GameMode.OfficialSpAka2Mai3NinHanchanWithCardItem:
            case GameMode.OfficialSpAka2Mai4NinHanchanWithCardItem:
            case GameMode.OfficialSpAka2MaiDoubleDora4NinTonpuWithCardItem:
            case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchanWithCardItem:
            case GameMode.OfficialSpAka2MaiDoubleDora4NinHanchanWithCardItem:
            case GameMode.OfficialSPWareme4NinTonpu:  //スペシャルルール第4弾
            case GameMode.OfficialSPInflation4NinTonpu:
            case GameMode.OfficialSPWareme4NinTonpuWithCardItem:  //スペシャルルール第4弾（デッキカードイベント）
            case GameMode.OfficialSPInflation4NinTonpuWithCardItem:
            case GameMode.OfficialSPMJ4NinTonpu2:  //スペシャルルール復刻版
            case GameMode.OfficialSPMJ3NinHanchan2:
            case GameMode.OfficialSPMJ4NinHanchan2:
            case GameMode.OfficialSPMJ4NinTonpu2WithCardItem:  //スペシャルルール復刻版
            case GameMode.OfficialSPMJ3NinHanchan2WithCardItem:
            case GameMode.OfficialSPMJ4NinHanchan2WithCardItem:
            case GameMode.FreeTraining4NinTonpu:  //訓練戦
            case GameMode.OfficialSP10Manmochi4NinTonpu:  //10万ルール
            case GameMode.OfficialSP10Manmochi3NinHanchan:

            // Event C modes are listed as false here, which keeps event C and event D exclusive.
            // For example, OfficialEventCIkkyokuDoubleDora3Nin gives true from IsEventC and false
            // from IsEventD.
            case GameMode.OfficialEventCMJRuleTonpu:    //イベントC
            case GameMode.OfficialEventCMJRuleSanma:
            case GameMode.OfficialEventCChipCompetitionTonpu:
            case GameMode.OfficialEventCChipCompetitionSanma:
            case GameMode.OfficialEventCGentenKoubouTonpu:
            case GameMode.OfficialEventCGentenKoubouSanma:
            case GameMode.OfficialEventCIkkyoku4Nin:
            case GameMode.OfficialEventCIkkyoku3Nin:
            case GameMode.OfficialEventCDoubleupTonpu:
            case GameMode.OfficialEventCDoubleupSanma:

            case GameMode.OfficialSPDoubleDora3NinHanchan2:  //スペシャルルール第3弾<デッキカードイベント・復刻版>
            case GameMode.OfficialSpAka2Mai3NinHanchan2:
            case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan2:
            case GameMode.OfficialSPInflation3NinHanchan:  //スペシャルルール第5弾
            case GameMode.OfficialSPInflation3NinHanchan2:
            case GameMode.OfficialSPDoraZoushoku3NinHanchan:
            case GameMode.OfficialSPDoraZoushoku3NinHanchan2:
            case GameMode.OfficialSPChip3NinHanchan:    //スペシャルルール第6弾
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

            // These two modes return false from IsEventD and from IsEventC. They differ only in
            // IsSanma, where OfficialDani3NinTonpu is three-player and FreePvMLeague4NinHanchan is
            // four-player.
            case GameMode.OfficialDani3NinTonpu:  //5人戦（東風戦）
            case GameMode.FreePvMLeague4NinHanchan:  //麻将連合IF戦（半荘戦）

            case GameMode.OfficialSPChipWareme3NinHanchan:  //スペシャルルール第11弾
            case GameMode.OfficialSPChipWareme3NinHanchan2:
            case GameMode.OfficialSPChipWareme3NinHanchan3:
            case GameMode.OfficialSPInflation3NinHanchan3:
            case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan3:
            case GameMode.OfficialSPDoraZoushoku3NinHanchan3:
            case GameMode.OfficialSPChip3NinDoraZ3:
            case GameMode.OfficialSPChip3NinBakuDora3:
            case GameMode.OfficialSPChip3NinHanchan3:
                // Every label from the top of this switch down to here gives false. Most of them
                // are the same modes that IsEventC lists, with the event C modes added to this
                // side.
                return false;

            // Only these three modes return true. Each is listed as false in IsEventC and as true
            // in IsSanma, so for any of them the calls IsEventC, IsEventD and IsSanma give false,
            // true and true.
            case GameMode.OfficialEventDIkkyokuDoubleDora3Nin:  // イベントD
            case GameMode.OfficialEventDIkkyokuAka2Mai3Nin:     // イベントD
            case GameMode.OfficialEventDIkkyokuBakuDora3Nin:    // イベントD
                return true;

            // Same failure path as in IsEventC: a mode missing from both groups throws, and the
            // exception text carries the mode.
            default:
                throw new ArgumentOutOfRangeException("イベントDかどうかの判定ができないゲームモードが渡された (mode : " + mode + ")");
            }
        }

        /// <summary>
        /// Parameterless form that reads CurrentGameMode. It follows the same catching rule as
        /// IsEventC(): only InvalidOperationException becomes false, and an unlisted mode still
        /// throws.
        /// </summary>
        public static bool IsEventD() {
            try {
                return IsEventD(CurrentGameMode);
            } catch(InvalidOperationException) {
                return false;
            }
        }

        /// <summary>
        /// Returns true for three-player modes and false for four-player ones. The answer comes
        /// only from which group a mode is listed in, not from parsing its name.
        /// </summary>
        public static bool IsSanma(GameMode mode) {
            // This switch splits the modes by seat count, not by event. Event C modes therefore
            // appear on both sides, while the three event D modes are all on the true side.
            switch (mode) {
            case GameMode.FreeSingle4NinTonpu:  //協力戦
            case GameMode.FreeSingle4NinHanchan:
            case GameMode.FreeMulti4NinTonpu:   //フリー戦
            case GameMode.FreePV4NinTonpu:      //本家戦
            case GameMode.FreePV4NinHanchan:
            case GameMode.OfficialDani4NinTonpu:        //旧段位戦
            case GameMode.OfficialDani4NinHanchan:
            case GameMode.OfficialEvent4NinTonpu:       //公式戦（イベント）
            case GameMode.OfficialEvent4NinHanchan:
            case GameMode.OfficialHighRank4NinTonpu:    //公式戦（常設）
            case GameMode.OfficialHighRank4NinHanchan:
            case GameMode.OfficialSPKuitanNashi4NinTonpu:  //スペシャルルール
            case GameMode.OfficialSPKuitanNashi4NinHanchan:
            case GameMode.OfficialSPDeflation4NinTonpu:
            case GameMode.OfficialSPDeflation4NinHanchan:
            case GameMode.OfficialSPMJ4NinTonpu:
            case GameMode.OfficialSPMJ4NinHanchan:
            case GameMode.OfficialSPKuitanNashi4NinTonpuWithCardItem: //スペシャルルール（デッキ）
            case GameMode.OfficialSPKuitanNashi4NinHanchanWithCardItem:
            case GameMode.OfficialSPDeflation4NinTonpuWithCardItem:
            case GameMode.OfficialSPDeflation4NinHanchanWithCardItem:
            case GameMode.OfficialSPMJ4NinTonpuWithCardItem:
            case GameMode.OfficialSPMJ4NinHanchanWithCardItem:
            case GameMode.OfficialSPDoubleDora4NinTonpu:  //スペシャルルール第3弾
            case GameMode.OfficialSPDoubleDora4NinHanchan:
            case GameMode.OfficialSpAka2Mai4NinTonpu:
            case GameMode.OfficialSpAka2Mai4NinHanchan:
            case GameMode.OfficialSpAka2MaiDoubleDora4NinTonpu:
            case GameMode.OfficialSpAka2MaiDoubleDora4NinHanchan:
            case GameMode.OfficialSPDoubleDora4NinTonpuWithCardItem:  //スペシャルルール第3弾（デッキカードイベント）
            case GameMode.OfficialSPDoubleDora4NinHanchanWithCardItem:
            case GameMode.OfficialSpAka2Mai4NinTonpuWithCardItem:
            case GameMode.OfficialSpAka2Mai4NinHanchanWithCardItem:
            case GameMode.OfficialSpAka2MaiDoubleDora4NinTonpuWithCardItem:
            case GameMode.OfficialSpAka2MaiDoubleDora4NinHanchanWithCardItem:
            case GameMode.OfficialSPWareme4NinTonpu:  //スペシャルルール第4弾
            case GameMode.OfficialSPInflation4NinTonpu:
            case GameMode.OfficialSPWareme4NinTonpuWithCardItem:  //スペシャルルール第4弾（デッキカードイベント）
            case GameMode.OfficialSPInflation4NinTonpuWithCardItem:
            case GameMode.OfficialSPMJ4NinTonpu2:  //スペシャルルール復刻版
            case GameMode.OfficialSPMJ4NinHanchan2:
            case GameMode.OfficialSPMJ4NinTonpu2WithCardItem:  //スペシャルルール復刻版
            case GameMode.OfficialSPMJ4NinHanchan2WithCardItem:
            case GameMode.FreeTraining4NinTonpu:  //訓練戦
            case GameMode.OfficialSP10Manmochi4NinTonpu:  //10万ルール
            case GameMode.OfficialEventCMJRuleTonpu:    //イベントC
            case GameMode.OfficialEventCChipCompetitionTonpu:
            case GameMode.OfficialEventCGentenKoubouTonpu:
            case GameMode.OfficialEventCIkkyoku4Nin:
            case GameMode.OfficialEventCDoubleupTonpu:
            case GameMode.OfficialEventC4Kyokusen:
            case GameMode.OfficialEventCIkkyokuDoubleDora4Nin:
            case GameMode.OfficialEventCIkkyokuAka2Mai4Nin:
            case GameMode.OfficialEventCIkkyokuBakuDora4Nin:
            // Listed as four-player here and as false in both event checks, so all three
            // classifiers return false for this mode.
            case GameMode.FreePvMLeague4NinHanchan:  //麻将連合IF戦（半荘戦）
                // Every label in the first group falls through to here, including the four-player
                // event C modes.
                return false;

            case GameMode.FreeSingle3NinHanchan:
            case GameMode.FreeMulti3NinHanchan:
            case GameMode.FreePV3NinHanchan:
            case GameMode.OfficialDani3NinHanchan:
            case GameMode.OfficialEvent3NinHanchan:
            case GameMode.OfficialHighRank3NinHanchan:
            case GameMode.OfficialSPKuitanNashi3NinHanchan:
            case GameMode.OfficialSPDeflation3NinHanchan:
            case GameMode.OfficialSPMJ3NinHanchan:
            case GameMode.OfficialSPKuitanNashi3NinHanchanWithCardItem:
            case GameMode.OfficialSPDeflation3NinHanchanWithCardItem:
            case GameMode.OfficialSPMJ3NinHanchanWithCardItem:
            case GameMode.OfficialSPDoubleDora3NinHanchan:
            case GameMode.OfficialSpAka2Mai3NinHanchan:
            case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan:
            case GameMode.OfficialSPDoubleDora3NinHanchanWithCardItem:
            case GameMode.OfficialSpAka2Mai3NinHanchanWithCardItem:
            case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchanWithCardItem:
            case GameMode.OfficialSPMJ3NinHanchan2:
            case GameMode.OfficialSPMJ3NinHanchan2WithCardItem:
            case GameMode.OfficialSP10Manmochi3NinHanchan:

            case GameMode.OfficialEventCMJRuleSanma:
            case GameMode.OfficialEventCChipCompetitionSanma:
            case GameMode.OfficialEventCGentenKoubouSanma:
            case GameMode.OfficialEventCIkkyoku3Nin:
            case GameMode.OfficialEventCDoubleupSanma:

            case GameMode.OfficialSPDoubleDora3NinHanchan2:  //スペシャルルール第3弾<デッキカードイベント・復刻版>
            case GameMode.OfficialSpAka2Mai3NinHanchan2:
            case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan2:
            case GameMode.OfficialSPInflation3NinHanchan:  //スペシャルルール第5弾
            case GameMode.OfficialSPInflation3NinHanchan2:
            case GameMode.OfficialSPDoraZoushoku3NinHanchan:
            case GameMode.OfficialSPDoraZoushoku3NinHanchan2:
            case GameMode.OfficialSPChip3NinHanchan:    //スペシャルルール第6弾
            case GameMode.OfficialSPChip3NinHanchan2:
            case GameMode.OfficialSPChip3NinDoraZ:
            case GameMode.OfficialSPChip3NinDoraZ2:
            case GameMode.OfficialSPChip3NinBakuDora:
            case GameMode.OfficialSPChip3NinBakuDora2:

            case GameMode.OfficialEventC3Kyokusen:
            case GameMode.OfficialEventCIkkyokuDoubleDora3Nin:
            case GameMode.OfficialEventCIkkyokuAka2Mai3Nin:
            case GameMode.OfficialEventCIkkyokuBakuDora3Nin:
            case GameMode.OfficialEventCDoubleupDoubleDora3Nin:
            case GameMode.OfficialEventCDoubleupAka2Mai3Nin:
            case GameMode.OfficialEventCDoubleupBakuDora3Nin:
            case GameMode.OfficialEventCDoubleupDoraZoushoku3Nin:
            case GameMode.OfficialEventCDoubleupInflation3Nin:

            // Grouped with the three-player modes, so IsSanma returns true for it even though its
            // name ends in Tonpu like several four-player modes. It returns false from both
            // IsEventC and IsEventD.
            case GameMode.OfficialDani3NinTonpu:  //5人戦（東風戦）

            case GameMode.OfficialSPChipWareme3NinHanchan:  //スペシャルルール第11弾
            case GameMode.OfficialSPChipWareme3NinHanchan2:
            case GameMode.OfficialSPChipWareme3NinHanchan3:
            case GameMode.OfficialSPInflation3NinHanchan3:
            case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan3:
            case GameMode.OfficialSPDoraZoushoku3NinHanchan3:
            case GameMode.OfficialSPChip3NinDoraZ3:
            case GameMode.OfficialSPChip3NinBakuDora3:
            case GameMode.OfficialSPChip3NinHanchan3:

            // The three event D modes are all three-player. A caller that has IsEventD true can
            // expect IsSanma true for the same mode.
            case GameMode.OfficialEventDIkkyokuDoubleDora3Nin:  // イベントD
            case GameMode.OfficialEventDIkkyokuAka2Mai3Nin:     // イベントD
            case GameMode.OfficialEventDIkkyokuBakuDora3Nin:    // イベントD
                // Every label in the second group falls through to here, including all three event
                // D modes and the three-player event C modes.
                return true;

            // An unlisted mode throws here, as in the other two classifiers. A GameMode value
            // added to only one or two of the switches makes the others throw for it.
            default:
                throw new ArgumentOutOfRangeException("三人打ちかどうかの判定ができないゲームモードが渡された (mode : " + mode + ")");
            }
        }

        /// <summary>
        /// Reads CurrentGameMode and returns false when that call throws InvalidOperationException.
        /// A false result alone cannot tell a four-player mode apart from that failure.
        /// </summary>
        public static bool IsSanma() {
            try {
                return IsSanma(CurrentGameMode);
            } catch(InvalidOperationException) {
                // Only InvalidOperationException is turned into false. ArgumentOutOfRangeException
                // from an unlisted current mode still propagates to the caller.
                return false;
            }
        }
    }
}
