/*
 * Sorts each GameMode value against three rules: Is1KyokuRule, IsDoraZoushokuRule and
 * Is4KyokuRule. Each rule is a switch that returns true for a short list of modes, returns false
 * for a long list, and throws ArgumentOutOfRangeException for any value it does not name. Each
 * rule also has a parameterless overload. It passes the class's CurrentGameMode to the mode-taking
 * version and turns an InvalidOperationException into false. The three checks share no state and
 * need no call order; each reads only the mode it is given or the current one. Among the listed
 * modes, none returns true from more than one of the three checks.
 */
namespace MJM
{
    public static partial class GameModeUtil
    {
        /// <summary>
        /// 指定したゲームモードが一局清算ルールかどうかを取得する
        /// </summary>
        /// <param name="mode">ゲームモード</param>
        /// <returns>一局清算ルールならtrue</returns>
        public static bool Is1KyokuRule(GameMode mode)
        {
            // A mode's answer depends only on which block of stacked labels names it. A mode named
            // in neither block reaches default and throws, rather than quietly counting as false.
            // A new GameMode value therefore has to be added here and to the two sibling switches
            // below. Otherwise every caller that meets that mode gets an exception instead of an
            // answer.
            switch (mode)
            {
                // Eleven modes return true: the eight OfficialEventCIkkyoku variants, in both
                // four-player and three-player form, and the three OfficialEventD variants that
                // close this block. For example,
                // Is1KyokuRule(GameMode.OfficialEventCIkkyokuBakuDora3Nin) lands here and yields
                // true.
                case GameMode.OfficialEventCIkkyoku4Nin:
                case GameMode.OfficialEventCIkkyoku3Nin:
                case GameMode.OfficialEventCIkkyokuDoubleDora4Nin:
                case GameMode.OfficialEventCIkkyokuDoubleDora3Nin:
                case GameMode.OfficialEventCIkkyokuAka2Mai4Nin:
                case GameMode.OfficialEventCIkkyokuAka2Mai3Nin:
                case GameMode.OfficialEventCIkkyokuBakuDora4Nin:
                case GameMode.OfficialEventCIkkyokuBakuDora3Nin:
                // The OfficialEventD entries appear only in three-player form. This switch names
                // no other OfficialEventD value, so any other one would reach default and throw.
                case GameMode.OfficialEventDIkkyokuDoubleDora3Nin:
                case GameMode.OfficialEventDIkkyokuAka2Mai3Nin:
                case GameMode.OfficialEventDIkkyokuBakuDora3Nin:
                    // Nothing else about the mode is looked at, such as player count or dora
                    // variant. Membership in this label list is the whole test.
                    return true;

                // Every value here is answered false on purpose, which is not the same as leaving
                // it out, because leaving it out would send it to the throwing default. Modes from
                // the same event family still land here when they are not Ikkyoku variants. For
                // example, OfficialEventCDoubleupDoubleDora3Nin returns false while
                // OfficialEventCIkkyokuDoubleDora3Nin returns true.
                case GameMode.FreeSingle4NinTonpu:
                case GameMode.FreeSingle4NinHanchan:
                case GameMode.FreeSingle3NinHanchan:
                case GameMode.FreeMulti4NinTonpu:
                case GameMode.FreeMulti3NinHanchan:
                case GameMode.FreePV4NinTonpu:
                case GameMode.FreePV3NinHanchan:
                case GameMode.FreePV4NinHanchan:
                case GameMode.OfficialDani4NinTonpu:
                case GameMode.OfficialDani3NinHanchan:
                case GameMode.OfficialDani4NinHanchan:
                case GameMode.OfficialEvent4NinTonpu:
                case GameMode.OfficialEvent4NinHanchan:
                case GameMode.OfficialEvent3NinHanchan:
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
                // Both Kyokusen event modes answer false here. Is4KyokuRule is the check that
                // tells them apart, and only the four-player one is true there.
                case GameMode.OfficialEventC4Kyokusen:
                case GameMode.OfficialEventC3Kyokusen:
                case GameMode.OfficialEventCDoubleupDoubleDora3Nin:
                case GameMode.OfficialEventCDoubleupAka2Mai3Nin:
                case GameMode.OfficialEventCDoubleupBakuDora3Nin:
                // This mode is false here but is one of the seven modes that IsDoraZoushokuRule
                // reports as true. The two checks are independent and can give different answers
                // for the same mode.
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
                    // A false result always means the mode was recognized and placed in this
                    // block. An unknown value never produces false; it throws below.
                    return false;

                // Reached only by a GameMode value named in neither block, including an integer
                // cast to GameMode that matches no named member. The text built here includes
                // mode.ToString(), so such an unnamed value appears as its number.
                default:
                    throw new System.ArgumentOutOfRangeException("一局清算ルールかどうかの判定ができないゲームモードが渡された（mode : " + mode.ToString() + ")");
            }
        }

        /// <summary>
        /// 現在のゲームモードが一局清算ルールかどうかを取得する
        /// </summary>
        /// <returns>一局清算ルールならtrue</returns>
        public static bool Is1KyokuRule()
        {
            // Only InvalidOperationException is caught. The switch throws
            // ArgumentOutOfRangeException for an unlisted current mode, which is a different
            // exception type, so it passes to the caller unchanged and this overload can still
            // throw. A false from the catch looks the same as a listed mode's false, so a caller
            // cannot use the result to learn whether a mode is set.
            try
            {
                // CurrentGameMode is read inside the try so that an InvalidOperationException
                // raised while reading it reaches the catch below. If it were read into a local
                // before the try, that exception would escape to the caller.
                return Is1KyokuRule(CurrentGameMode);
            }
            catch (System.InvalidOperationException)
            {
                // ゲームモードが設定されていない場合はfalseを返す
                return false;
            }
        }

        /// <summary>
        /// 指定したゲームモードがドラ増殖ルールかどうかを取得する
        /// </summary>
        /// <param name="mode">ゲームモード</param>
        /// <returns>ドラ増殖ルールならtrue</returns>
        public static bool IsDoraZoushokuRule(GameMode mode)
        {
            // Uses the same pattern as Is1KyokuRule: stacked labels decide true or false, and a
            // mode named in neither block throws. The lists are separate, so a mode must be placed
            // here even when it is already in the other switches.
            switch (mode)
            {
                // Seven modes return true, all three-player. They are the
                // OfficialSPDoraZoushoku3NinHanchan series (plain, 2 and 3), the
                // OfficialSPChip3NinDoraZ series (plain, 2 and 3) and
                // OfficialEventCDoubleupDoraZoushoku3Nin. So
                // IsDoraZoushokuRule(GameMode.OfficialSPChip3NinDoraZ2) returns true, while the
                // nearby OfficialSPChip3NinBakuDora2 returns false.
                case GameMode.OfficialSPDoraZoushoku3NinHanchan:
                case GameMode.OfficialSPDoraZoushoku3NinHanchan2:
                case GameMode.OfficialSPChip3NinDoraZ:
                case GameMode.OfficialSPChip3NinDoraZ2:
                case GameMode.OfficialEventCDoubleupDoraZoushoku3Nin:
                case GameMode.OfficialSPDoraZoushoku3NinHanchan3:
                case GameMode.OfficialSPChip3NinDoraZ3:
                    return true;

                // This false block includes every Ikkyoku event mode and both Kyokusen modes. That
                // is why no mode tests true both here and in Is1KyokuRule or Is4KyokuRule.
                case GameMode.FreeSingle4NinTonpu:
                case GameMode.FreeSingle4NinHanchan:
                case GameMode.FreeSingle3NinHanchan:
                case GameMode.FreeMulti4NinTonpu:
                case GameMode.FreeMulti3NinHanchan:
                case GameMode.FreePV4NinTonpu:
                case GameMode.FreePV3NinHanchan:
                case GameMode.FreePV4NinHanchan:
                case GameMode.OfficialDani4NinTonpu:
                case GameMode.OfficialDani3NinHanchan:
                case GameMode.OfficialDani4NinHanchan:
                case GameMode.OfficialEvent4NinTonpu:
                case GameMode.OfficialEvent4NinHanchan:
                case GameMode.OfficialEvent3NinHanchan:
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
                // The Ikkyoku modes are listed in two places in this block rather than next to
                // each other. A search for one of them needs to cover the whole block.
                case GameMode.OfficialEventCIkkyoku4Nin:
                case GameMode.OfficialEventCIkkyoku3Nin:
                case GameMode.OfficialEventCDoubleupTonpu:
                case GameMode.OfficialEventCDoubleupSanma:
                case GameMode.OfficialSPDoubleDora3NinHanchan2:
                case GameMode.OfficialSpAka2Mai3NinHanchan2:
                case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan2:
                case GameMode.OfficialSPInflation3NinHanchan:
                case GameMode.OfficialSPInflation3NinHanchan2:
                case GameMode.OfficialSPChip3NinHanchan:
                case GameMode.OfficialSPChip3NinHanchan2:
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
                case GameMode.OfficialEventCDoubleupInflation3Nin:
                case GameMode.OfficialDani3NinTonpu:
                case GameMode.FreePvMLeague4NinHanchan:
                case GameMode.OfficialSPChipWareme3NinHanchan:
                case GameMode.OfficialSPChipWareme3NinHanchan2:
                case GameMode.OfficialSPChipWareme3NinHanchan3:
                case GameMode.OfficialSPInflation3NinHanchan3:
                case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan3:
                case GameMode.OfficialSPChip3NinBakuDora3:
                case GameMode.OfficialSPChip3NinHanchan3:
                case GameMode.OfficialEventDIkkyokuDoubleDora3Nin:
                case GameMode.OfficialEventDIkkyokuAka2Mai3Nin:
                case GameMode.OfficialEventDIkkyokuBakuDora3Nin:
                    return false;

                // Works like the default in Is1KyokuRule: any mode left out of both lists throws,
                // with mode.ToString() in the text. Keep both lists complete when modes are added.
                default:
                    throw new System.ArgumentOutOfRangeException("ドラ増殖ルールかどうかの判定ができないゲームモードが渡された（mode : " + mode.ToString() + ")");
            }
        }

        /// <summary>
        /// 現在のゲームモードがドラ増殖ルールかどうかを取得する
        /// </summary>
        /// <returns>ドラ増殖ルールならtrue</returns>
        public static bool IsDoraZoushokuRule()
        {
            // An InvalidOperationException while fetching CurrentGameMode becomes false. An
            // ArgumentOutOfRangeException for an unlisted current mode is not caught and reaches
            // the caller.
            try
            {
                // The whole decision is passed to the mode-taking overload. For a mode that is set
                // and listed, the two overloads therefore always agree.
                return IsDoraZoushokuRule(CurrentGameMode);
            }
            catch (System.InvalidOperationException)
            {
                // ゲームモードが設定されていない場合はfalseを返す
                return false;
            }
        }

        /// <summary>
        /// 指定したゲームモードが四局戦ルールかどうかを取得する
        /// </summary>
        /// <param name="mode">ゲームモード</param>
        /// <returns>四局戦ルールならtrue</returns>
        public static bool Is4KyokuRule(GameMode mode)
        {
            // Exactly one mode takes the true branch. Every other named value is false, and
            // anything unnamed throws.
            switch (mode)
            {
                // Only OfficialEventC4Kyokusen returns true. Its three-player counterpart,
                // OfficialEventC3Kyokusen, is in the false block, so
                // Is4KyokuRule(GameMode.OfficialEventC3Kyokusen) returns false rather than
                // throwing.
                case GameMode.OfficialEventC4Kyokusen:

                    return true;

                // Every other listed mode returns false here, including the Ikkyoku and
                // DoraZoushoku ones. As a result, at most one of Is1KyokuRule and Is4KyokuRule
                // returns true for any mode.
                case GameMode.FreeSingle4NinTonpu:
                case GameMode.FreeSingle4NinHanchan:
                case GameMode.FreeSingle3NinHanchan:
                case GameMode.FreeMulti4NinTonpu:
                case GameMode.FreeMulti3NinHanchan:
                case GameMode.FreePV4NinTonpu:
                case GameMode.FreePV3NinHanchan:
                case GameMode.FreePV4NinHanchan:
                case GameMode.OfficialDani4NinTonpu:
                case GameMode.OfficialDani3NinHanchan:
                case GameMode.OfficialDani4NinHanchan:
                case GameMode.OfficialEvent4NinTonpu:
                case GameMode.OfficialEvent4NinHanchan:
                case GameMode.OfficialEvent3NinHanchan:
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
                // The three-player Kyokusen mode is answered false here, just as it is in
                // Is1KyokuRule. No check in this class returns true for it.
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
                case GameMode.OfficialSPChipWareme3NinHanchan:
                case GameMode.OfficialSPChipWareme3NinHanchan2:
                case GameMode.OfficialSPChipWareme3NinHanchan3:
                case GameMode.OfficialSPInflation3NinHanchan3:
                case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan3:
                case GameMode.OfficialSPDoraZoushoku3NinHanchan3:
                case GameMode.OfficialSPChip3NinDoraZ3:
                case GameMode.OfficialSPChip3NinBakuDora3:
                case GameMode.OfficialSPChip3NinHanchan3:
                // The three OfficialEventD modes close this list. Without them, Is4KyokuRule would
                // throw for modes that Is1KyokuRule answers true.
                case GameMode.OfficialEventDIkkyokuDoubleDora3Nin:
                case GameMode.OfficialEventDIkkyokuAka2Mai3Nin:
                case GameMode.OfficialEventDIkkyokuBakuDora3Nin:
                    // As in the sibling checks, false here always means a recognized mode, never
                    // an unknown one.
                    return false;

                // Same contract as the other two defaults: any value named in neither block
                // throws, and mode.ToString() puts the value's name or number in the text.
                default:
                    throw new System.ArgumentOutOfRangeException("四局戦ルールかどうかの判定ができないゲームモードが渡された（mode : " + mode.ToString() + ")");
            }
        }

        /// <summary>
        /// 現在のゲームモードが四局戦ルールかどうかを取得する
        /// </summary>
        /// <returns>四局戦ルールならtrue</returns>
        public static bool Is4KyokuRule()
        {
            // Only InvalidOperationException is turned into false. An unlisted current mode still
            // raises ArgumentOutOfRangeException through this overload.
            try
            {
                // Reading CurrentGameMode inside the try lets the catch below handle an
                // InvalidOperationException from that read. The result otherwise matches
                // Is4KyokuRule(mode) for the current mode.
                return Is4KyokuRule(CurrentGameMode);
            }
            catch (System.InvalidOperationException)
            {
                // ゲームモードが設定されていない場合はfalseを返す
                return false;
            }
        }
    }
}
