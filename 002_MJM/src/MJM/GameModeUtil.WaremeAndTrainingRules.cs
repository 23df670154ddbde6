/*
 * Classifies a GameMode value against three rule flags: wareme rule, training rule and 10-manmochi
 * rule, each through its own exhaustive switch. In each switch a small group of modes returns
 * true, a long fall-through list returns false, and any value outside both lists throws
 * ArgumentOutOfRangeException, so an unclassified mode fails at the first call instead of reading
 * as false. The three switches list the same modes and their true groups do not overlap, so a mode
 * is true for at most one of the three checks. Each check has a parameterless overload that reads
 * CurrentGameMode and turns an InvalidOperationException into false. A new GameMode value must be
 * added to all three switches, or calls with it throw.
 */
using System;

namespace MJM
{
    public static partial class GameModeUtil
    {
        /// <summary>
        /// 割れ目ルールかどうかを取得します
        /// </summary>
        /// <param name="mode">ゲームモード</param>
        /// <returns>割れ目ルールならtrue、そうでないならfalse</returns>
        public static bool IsWaremeRule(GameMode mode)
        {
            // The result comes only from membership in the explicit case lists; the enum's numeric
            // value, order and name play no part, so a mode whose name mentions Wareme can still
            // land in the false branch. Stacked case labels fall through to the single return
            // below them, and C# rejects a duplicate label, so each mode sits in exactly one
            // branch of this switch.
            switch (mode)
            {
                // These two modes are the only ones that yield true here. Example:
                // IsWaremeRule(GameMode.OfficialSPWareme4NinTonpuWithCardItem) returns true, while
                // IsTrainingRule and Is10ManmochiRule return false for the same value, because
                // both list it among their false cases.
                case GameMode.OfficialSPWareme4NinTonpu:
                case GameMode.OfficialSPWareme4NinTonpuWithCardItem:
                    return true;

                // Every label from here through the event-D group shares the one return false
                // further down. The list includes FreeTraining4NinTonpu and both 10Manmochi modes,
                // which keeps the wareme flag from overlapping the training and 10-manmochi flags.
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
                case GameMode.OfficialSPInflation4NinTonpu:
                case GameMode.OfficialSPInflation4NinTonpuWithCardItem:
                case GameMode.OfficialSPMJ4NinTonpu2:
                case GameMode.OfficialSPMJ3NinHanchan2:
                case GameMode.OfficialSPMJ4NinHanchan2:
                case GameMode.OfficialSPMJ4NinTonpu2WithCardItem:
                case GameMode.OfficialSPMJ3NinHanchan2WithCardItem:
                case GameMode.OfficialSPMJ4NinHanchan2WithCardItem:
                // The training mode and the two 10-manmochi modes are true only in their own
                // checks; here they are explicitly false.
                case GameMode.FreeTraining4NinTonpu:
                case GameMode.OfficialSP10Manmochi4NinTonpu:
                case GameMode.OfficialSP10Manmochi3NinHanchan:

                // 競技用
                case GameMode.OfficialEventCMJRuleTonpu:
                // The groups from here on carry their own grouping comments, but the grouping
                // changes nothing in the result: every label in them still reaches the same false
                // return. Listing them keeps these modes classified instead of sending them to the
                // default throw.
                case GameMode.OfficialEventCMJRuleSanma:
                case GameMode.OfficialEventCChipCompetitionTonpu:
                case GameMode.OfficialEventCChipCompetitionSanma:
                case GameMode.OfficialEventCGentenKoubouTonpu:
                case GameMode.OfficialEventCGentenKoubouSanma:
                case GameMode.OfficialEventCIkkyoku4Nin:
                case GameMode.OfficialEventCIkkyoku3Nin:
                case GameMode.OfficialEventCDoubleupTonpu:
                case GameMode.OfficialEventCDoubleupSanma:

                // 開発版のみ実装
                case GameMode.OfficialSPDoubleDora3NinHanchan2:
                // Modes in this group are still listed, so a call with any of them returns false
                // rather than throwing; removing them from this switch would turn that false into
                // an exception.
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

                // SE連動競技用
                case GameMode.OfficialEventC4Kyokusen:
                // These modes are listed by name in all three switches, so each check returns
                // false for them instead of failing.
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

                // ダン位戦3人東風用
                case GameMode.OfficialDani3NinTonpu:

                // FreePvMLeague4NinHanchan stands alone without a group comment and is likewise
                // false.
                case GameMode.FreePvMLeague4NinHanchan:

                // ワレメ使ってやる系
                case GameMode.OfficialSPChipWareme3NinHanchan:
                // Although Wareme appears in the first three names, these modes return false here;
                // only the two OfficialSPWareme4NinTonpu variants at the top count as wareme rules
                // for this check.
                case GameMode.OfficialSPChipWareme3NinHanchan2:
                case GameMode.OfficialSPChipWareme3NinHanchan3:
                case GameMode.OfficialSPInflation3NinHanchan3:
                case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan3:
                case GameMode.OfficialSPDoraZoushoku3NinHanchan3:
                case GameMode.OfficialSPChip3NinDoraZ3:
                case GameMode.OfficialSPChip3NinBakuDora3:
                case GameMode.OfficialSPChip3NinHanchan3:

                // 競技用
                case GameMode.OfficialEventDIkkyokuDoubleDora3Nin:
                case GameMode.OfficialEventDIkkyokuAka2Mai3Nin:
                case GameMode.OfficialEventDIkkyokuBakuDora3Nin:
                    // Single exit for every listed mode that is not a wareme rule; all labels from
                    // the Free modes down to the event-D group fall through to it.
                    return false;

                // Reached by any GameMode value named in neither list, such as a newly added enum
                // member or an integer cast to GameMode that matches no listed member. Throwing
                // here keeps an unclassified mode from being counted silently as a non-wareme
                // rule.
                default:
                    // The text is built by string concatenation, which formats the enum as its
                    // member name, or as its number when the value matches no defined member, so
                    // the offending mode appears in the exception.
                    throw new System.ArgumentOutOfRangeException("割れ目ルールかどうかの判定ができないゲームモードが渡された（mode : " + mode + ")");
            }
        }

        /// <summary>
        /// 誰かが記録済みの場で、現在選択しているルールが割れ目ルールになるかを取得します
        /// </summary>
        /// <returns>
        /// 誰かが記録済みの場で、現在選択しているルールが割れ目ルールならtrue、
        /// そうでないならfalse
        /// </returns>
        public static bool IsWaremeRule()
        {
            // Delegates to the overload above with CurrentGameMode. Only InvalidOperationException
            // is caught and mapped to false, whether it comes from reading CurrentGameMode or from
            // the check; the ArgumentOutOfRangeException thrown for an unlisted mode is not caught
            // and still reaches the caller.
            try { return IsWaremeRule(CurrentGameMode); }
            catch (InvalidOperationException) { return false; }
        }

        /// <summary>
        /// 練習ルールかどうかを取得します
        /// </summary>
        /// <param name="mode">ゲームモード</param>
        /// <returns>練習ルールならtrue、そうでないならfalse</returns>
        public static bool IsTrainingRule(GameMode mode)
        {
            // Same shape as the wareme switch: the listed modes are the same, and only which of
            // them form the true branch differs.
            switch (mode)
            {

                // FreeTraining4NinTonpu is the only mode that yields true here; the wareme and
                // 10-manmochi checks both list it as false.
                case GameMode.FreeTraining4NinTonpu:
                    return true;
                // Everything from here down to the event-D group falls through to the single
                // return false.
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
                // Both wareme modes are false here, so a mode reported as wareme is never also
                // reported as training.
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
                // The two 10-manmochi modes are false here as well, keeping the training flag
                // disjoint from them.
                case GameMode.OfficialSP10Manmochi4NinTonpu:
                case GameMode.OfficialSP10Manmochi3NinHanchan:

                // プレイヤー大会ルール
                case GameMode.OfficialEventCMJRuleTonpu:
                // The tournament, development, SE, dan three-player tonpu, league, wareme-using
                // and event-D groups below match the wareme switch label for label, and all of
                // them return false.
                case GameMode.OfficialEventCMJRuleSanma:
                case GameMode.OfficialEventCChipCompetitionTonpu:
                case GameMode.OfficialEventCChipCompetitionSanma:
                case GameMode.OfficialEventCGentenKoubouTonpu:
                case GameMode.OfficialEventCGentenKoubouSanma:
                case GameMode.OfficialEventCIkkyoku4Nin:
                case GameMode.OfficialEventCIkkyoku3Nin:
                case GameMode.OfficialEventCDoubleupTonpu:
                case GameMode.OfficialEventCDoubleupSanma:

                // 開発版のみ実装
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

                // SE連動見た目対応用，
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

                // ダン位戦3人東風用
                case GameMode.OfficialDani3NinTonpu:

                case GameMode.FreePvMLeague4NinHanchan:

                // ワレメ使ってやる系
                case GameMode.OfficialSPChipWareme3NinHanchan:
                // Names containing Wareme are still non-training modes; only the label decides the
                // branch.
                case GameMode.OfficialSPChipWareme3NinHanchan2:
                case GameMode.OfficialSPChipWareme3NinHanchan3:
                case GameMode.OfficialSPInflation3NinHanchan3:
                case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan3:
                case GameMode.OfficialSPDoraZoushoku3NinHanchan3:
                case GameMode.OfficialSPChip3NinDoraZ3:
                case GameMode.OfficialSPChip3NinBakuDora3:
                case GameMode.OfficialSPChip3NinHanchan3:

                // プレイヤー大会ルール
                case GameMode.OfficialEventDIkkyokuDoubleDora3Nin:
                case GameMode.OfficialEventDIkkyokuAka2Mai3Nin:
                case GameMode.OfficialEventDIkkyokuBakuDora3Nin:
                    return false;

                // Any GameMode value absent from both lists lands here and throws, so a new mode
                // must be added here as well as in the other two switches.
                default:
                    // The mode is concatenated into the text the same way as in the wareme check,
                    // naming the unclassified value.
                    throw new System.ArgumentOutOfRangeException("トレーニングモードかどうかの判定ができないゲームモードが渡された（mode : " + mode + ")");
            }
        }

        /// <summary>
        /// 誰かが記録済みの場で、現在選択しているルールが練習ルールになるかを取得します
        /// </summary>
        /// <returns>
        /// 誰かが記録済みの場で、現在選択しているルールが練習ルールならtrue、
        /// そうでないならfalse
        /// </returns>
        public static bool IsTrainingRule()
        {
            // Reads CurrentGameMode and maps only InvalidOperationException to false; an unlisted
            // mode still throws ArgumentOutOfRangeException out of this call.
            try { return IsTrainingRule(CurrentGameMode); }
            catch (InvalidOperationException) { return false; }
        }

        /// <summary>
        /// 10万点持ちルールかどうかを取得します
        /// </summary>
        /// <param name="mode">ゲームモード</param>
        /// <returns>10万点持ちルールならtrue、そうでないならfalse</returns>
        public static bool Is10ManmochiRule(GameMode mode)
        {
            // Third switch over the same mode list; here the two 10-manmochi modes form the true
            // branch and the rest, including the wareme and training modes, return false.
            switch (mode)
            {
                // Example: Is10ManmochiRule(GameMode.OfficialSP10Manmochi3NinHanchan) returns
                // true, while IsWaremeRule and IsTrainingRule return false for that value.
                case GameMode.OfficialSP10Manmochi4NinTonpu:
                case GameMode.OfficialSP10Manmochi3NinHanchan:
                    return true;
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
                // The wareme modes fall into the false list here, so a 10-manmochi result never
                // coincides with a wareme result.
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
                // FreeTraining4NinTonpu is false here too, which completes the rule that the three
                // true groups share no mode.
                case GameMode.FreeTraining4NinTonpu:

                // 競技用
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

                // 開発版のみ実装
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

                // SE連動競技用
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

                // ダン位戦3人東風用
                case GameMode.OfficialDani3NinTonpu:

                case GameMode.FreePvMLeague4NinHanchan:

                // ワレメ使ってやる系
                case GameMode.OfficialSPChipWareme3NinHanchan:
                // As in the other two checks, these Wareme-named modes count as false.
                case GameMode.OfficialSPChipWareme3NinHanchan2:
                case GameMode.OfficialSPChipWareme3NinHanchan3:
                case GameMode.OfficialSPInflation3NinHanchan3:
                case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan3:
                case GameMode.OfficialSPDoraZoushoku3NinHanchan3:
                case GameMode.OfficialSPChip3NinDoraZ3:
                case GameMode.OfficialSPChip3NinBakuDora3:
                case GameMode.OfficialSPChip3NinHanchan3:

                // 競技用
                case GameMode.OfficialEventDIkkyokuDoubleDora3Nin:
                case GameMode.OfficialEventDIkkyokuAka2Mai3Nin:
                case GameMode.OfficialEventDIkkyokuBakuDora3Nin:
                    // Single exit for every listed mode that does not start with the 10-manmochi
                    // point total, from the Free modes through the event-D group.
                    return false;

                // Any GameMode value named in neither list throws here rather than reading as
                // false, matching the default branches of the other two checks.
                default:
                    // The mode is concatenated into the text, appearing as its member name or as a
                    // number when it matches no defined member.
                    throw new System.ArgumentOutOfRangeException("10万点持ちルールかどうかの判定ができないゲームモードが渡された（mode : " + mode + ")");
            }
        }

        /// <summary>
        /// 誰かが記録済みの場で、現在選択しているルールが10万点持ちルールになるかを取得します
        /// </summary>
        /// <returns>
        /// 誰かが記録済みの場で、現在選択しているルールが10万点持ちルールならtrue、
        /// そうでないならfalse
        /// </returns>
        public static bool Is10ManmochiRule()
        {
            // Reads CurrentGameMode and returns false only when InvalidOperationException is
            // raised; the ArgumentOutOfRangeException for an unlisted mode passes through to the
            // caller unchanged.
            try { return Is10ManmochiRule(CurrentGameMode); }
            catch (InvalidOperationException) { return false; }
        }

    }
}
