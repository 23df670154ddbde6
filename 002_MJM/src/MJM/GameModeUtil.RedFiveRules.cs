/*
 * Classifies a GameMode against three rule tables: IsAka2MaiRule, IsAka2MaiDoubleDoraRule and
 * IsInflationRule. Each predicate is a switch that names each mode it knows exactly once, either
 * on its true side or on its false side. Any other value reaches a default branch that throws
 * ArgumentOutOfRangeException. An unknown mode therefore fails at once rather than quietly
 * counting as false. Each predicate also has a parameterless overload that asks about
 * CurrentGameMode and maps an InvalidOperationException to false. Across the three tables no mode
 * is on the true side of more than one predicate, so a mode answers true to at most one of them.
 */
using System;

namespace MJM {
  public static partial class GameModeUtil {
    /// <summary>
    /// Answers true only for the modes stacked above the first return, and false for the long group
    /// after it. A mode's name is not a reliable guide to its answer. OfficialSPChip3NinHanchan and
    /// its 2 and 3 variants return true here although their names carry no Aka2Mai.
    /// OfficialSpAka2MaiDoubleDora4NinTonpu returns false. Both groups must name a mode explicitly,
    /// because nothing falls back to false. A GameMode member added to the enum but not to this
    /// switch throws here instead of answering.
    /// </summary>
    public static bool IsAka2MaiRule(GameMode mode) {
      // Adjacent case labels with no statements between them share the return that follows them.
      // Label order has no effect on the result, because each label is a distinct constant and at
      // most one can match.
      switch (mode) {
        // 赤牌２枚采用ルール用 //

        // 　▼　満三”特”
        case GameMode.OfficialSpAka2Mai4NinTonpu:
          // 　◇　満三半荘”特”四麻
        case GameMode.OfficialSpAka2Mai3NinHanchan:
          // 　◇　満三”特”四麻
        case GameMode.OfficialSpAka2Mai4NinHanchan:
          // 　▼　満三”特・二千”四麻
        case GameMode.OfficialSpAka2Mai4NinTonpuWithCardItem:
          // 　◇　満三半荘”特・二千”四麻
        case GameMode.OfficialSpAka2Mai3NinHanchanWithCardItem:
          // 　◇　満三”特・二千”四麻
        case GameMode.OfficialSpAka2Mai4NinHanchanWithCardItem:
          // 　△　満三半荘”特2”
        case GameMode.OfficialSpAka2Mai3NinHanchan2:
          // 　▼　満三”チップ(基本)”四麻半荘
        case GameMode.OfficialSPChip3NinHanchan:
          // 　△　満三半荘”チップ(基本)2”
        case GameMode.OfficialSPChip3NinHanchan2:
          // ▼　期間・内容の記載はなし
        case GameMode.OfficialEventCIkkyokuAka2Mai4Nin:
          // ▼　期間・内容の記載はなし
        case GameMode.OfficialEventCIkkyokuAka2Mai3Nin:
          // ▼　期間・内容の記載はなし
        case GameMode.OfficialEventCDoubleupAka2Mai3Nin:
          // ▼　満三半荘”チップ(基本)3”
        case GameMode.OfficialSPChip3NinHanchan3:
          // ▼　期間・内容の記載はなし
        case GameMode.OfficialEventDIkkyokuAka2Mai3Nin:
          // Every label stacked above reaches this return. To move a mode to this side, also
          // delete its label from the false group below. C# rejects the same constant twice in one
          // switch, so a mode cannot sit in both groups.
          return true;

        // 赤牌１枚ルール用 //

        case (GameMode.FreeSingle4NinTonpu):               // ▼　一人用フリー四麻東風戦
        case (GameMode.FreeSingle3NinHanchan):             // ◇　一人用フリー三麻半荘戦
        case (GameMode.FreeSingle4NinHanchan):             // ◇　一人用フリー四麻半荘戦
        case (GameMode.FreeMulti4NinTonpu):                // ▼　マルチフリー四麻東風戦
        case (GameMode.FreeMulti3NinHanchan):              // ◇　マルチフリー三麻半荘戦
        case (GameMode.FreePV4NinTonpu):                   // ▼　フリーPV四麻東風戦
        case (GameMode.FreePV3NinHanchan):                 // ◇　フリーPV三麻半荘戦
        case (GameMode.FreePV4NinHanchan):                 // ◇　フリーPV四麻半荘戦
        case (GameMode.OfficialDani4NinTonpu):             // ▼　段位”東”
        case (GameMode.OfficialDani3NinHanchan):           // ◇　段位半荘”東”
        case (GameMode.OfficialDani4NinHanchan):           // ◇　段位”東”四麻
        case (GameMode.OfficialEvent4NinTonpu):            // ▼　満三イベント”東”
        case (GameMode.OfficialEvent3NinHanchan):          // ◇　満三イベント半荘”東”
        case (GameMode.OfficialEvent4NinHanchan):          // ◇　満三イベント”東”
        case (GameMode.OfficialHighRank4NinTonpu):         // ▼　上位卓”縛”
        case (GameMode.OfficialHighRank3NinHanchan):       // ◇　上位卓半荘”縛”
        case (GameMode.OfficialHighRank4NinHanchan):       // ◇　上位卓”縛”四麻
        // The OfficialSPKuitanNashi modes return false from all three predicates here. No table in
        // these switches gives them a true answer.
        case (GameMode.OfficialSPKuitanNashi4NinTonpu):    // ▼　満三”特”
        case (GameMode.OfficialSPKuitanNashi3NinHanchan):  // ◇　満三半荘”特”
        case (GameMode.OfficialSPKuitanNashi4NinHanchan):  // ◇　満三”特”四麻
        case (GameMode.OfficialSPDeflation4NinTonpu):      // ▼　満三”特・デフレ”
        case (GameMode.OfficialSPDeflation3NinHanchan):    // ◇　満三半荘”特・デフレ”
        case (GameMode.OfficialSPDeflation4NinHanchan):    // ◇　満三”特・デフレ”四麻
        case (GameMode.OfficialSPMJ4NinTonpu):             // ▼　満三”特・MJ”
        case (GameMode.OfficialSPMJ3NinHanchan):           // ◇　満三半荘”特・MJ”
        case (GameMode.OfficialSPMJ4NinHanchan):           // ◇　満三”特・MJ”四麻
        case (GameMode.OfficialSPKuitanNashi4NinTonpuWithCardItem):    // ▼　満三”特・二千”
        case (GameMode.OfficialSPKuitanNashi3NinHanchanWithCardItem):  // ◇　満三半荘”特・二千”
        case (GameMode.OfficialSPKuitanNashi4NinHanchanWithCardItem):  // ◇　満三”特・二千”四麻
        case (GameMode.OfficialSPDeflation4NinTonpuWithCardItem):      // ▼　満三”特・デフレ・二千”
        case (GameMode.OfficialSPDeflation3NinHanchanWithCardItem):    // ◇　満三半荘”特・デフレ・二千”
        case (GameMode.OfficialSPDeflation4NinHanchanWithCardItem):    // ◇　満三”特・デフレ・二千”四麻
        case (GameMode.OfficialSPMJ4NinTonpuWithCardItem):             // ▼　満三”特・MJ・二千”
        case (GameMode.OfficialSPMJ3NinHanchanWithCardItem):           // ◇　満三半荘”特・MJ・二千”
        case (GameMode.OfficialSPMJ4NinHanchanWithCardItem):           // ◇　満三”特・MJ・二千”四麻
        case (GameMode.OfficialSPDoubleDora4NinTonpu):     // ▼　満三”特・聴牌ダブドラ”
        case (GameMode.OfficialSPDoubleDora3NinHanchan):   // ◇　満三半荘”特・聴牌ダブドラ”
        case (GameMode.OfficialSPDoubleDora4NinHanchan):   // ◇　満三”特・聴牌ダブドラ”四麻
        // The OfficialSpAka2MaiDoubleDora modes, with their WithCardItem variants and the numbered
        // 3-player ones further down, return false here. IsAka2MaiDoubleDoraRule returns true for
        // them. A caller that wants to accept either Aka2Mai variant has to test both predicates,
        // because this one alone rejects these modes.
        case (GameMode.OfficialSpAka2MaiDoubleDora4NinTonpu):    // ▼　満三”特2・聴牌ダブドラ”
        case (GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan):  // ◇　満三半荘”特2・聴牌ダブドラ”
        case (GameMode.OfficialSpAka2MaiDoubleDora4NinHanchan):  // ◇　満三”特2・聴牌ダブドラ”四麻
        case (GameMode.OfficialSPDoubleDora4NinTonpuWithCardItem):    // ▼　満三”特・聴牌ダブドラ・二千”
        case (GameMode.OfficialSPDoubleDora3NinHanchanWithCardItem):  // ◇　満三半荘”特・聴牌ダブドラ・二千”
        case (GameMode.OfficialSPDoubleDora4NinHanchanWithCardItem):  // ◇　満三”特・聴牌ダブドラ・二千”四麻
        case (GameMode.OfficialSpAka2MaiDoubleDora4NinTonpuWithCardItem):    // ▼　満三”特2・聴牌ダブドラ・二千”
        case (GameMode.OfficialSpAka2MaiDoubleDora3NinHanchanWithCardItem):  // ◇　満三半荘”特2・聴牌ダブドラ・二千”
        case (GameMode.OfficialSpAka2MaiDoubleDora4NinHanchanWithCardItem):  // ◇　満三”特2・聴牌ダブドラ・二千”四麻
        case (GameMode.OfficialSPWareme4NinTonpu):         // ▼　満三”特・わ短参”
        // The OfficialSPInflation modes answer false here. IsInflationRule is the predicate that
        // returns true for them.
        case (GameMode.OfficialSPInflation4NinTonpu):      // ▼　満三”特・インフ”
        case (GameMode.OfficialSPWareme4NinTonpuWithCardItem):       // ▼　満三”特・わ短参・二千”
        case (GameMode.OfficialSPInflation4NinTonpuWithCardItem):    // ▼　満三”特・インフ・二千”
        case (GameMode.OfficialSPMJ4NinTonpu2):            // ▼　満三”特・MJ2”
        case (GameMode.OfficialSPMJ3NinHanchan2):          // ◇　満三半荘”特・MJ2”
        case (GameMode.OfficialSPMJ4NinHanchan2):          // ◇　満三”特・MJ2”四麻
        case (GameMode.OfficialSPMJ4NinTonpu2WithCardItem):        // ▼　満三”特・MJ2・二千”
        case (GameMode.OfficialSPMJ3NinHanchan2WithCardItem):      // ◇　満三半荘”特・MJ2・二千”
        case (GameMode.OfficialSPMJ4NinHanchan2WithCardItem):      // ◇　満三”特・MJ2・二千”四麻
        case (GameMode.FreeTraining4NinTonpu):             // ▼　フリー麻雀練習（四麻東風）
        case (GameMode.OfficialSP10Manmochi4NinTonpu):     // ▼　1万もち(四麻東風)
        case (GameMode.OfficialSP10Manmochi3NinHanchan):   // ◇　1万もち(三麻半荘)
        case (GameMode.OfficialEventCMJRuleTonpu):         // ▼　Z節臨時　東風戦
        case (GameMode.OfficialEventCMJRuleSanma):         // ◇　Z節臨時　半荘戦
        case (GameMode.OfficialEventCChipCompetitionTonpu):// ▼　Z節臨時　東風戦
        case (GameMode.OfficialEventCChipCompetitionSanma):// ◇　Z節臨時　半荘戦
        case (GameMode.OfficialEventCGentenKoubouTonpu):   // ▼　Z節臨時　東風戦
        case (GameMode.OfficialEventCGentenKoubouSanma):   // ◇　Z節臨時　半荘戦
        case (GameMode.OfficialEventCIkkyoku4Nin):         // ▼　Z節イベント　1局勝負
        case (GameMode.OfficialEventCIkkyoku3Nin):         // ◇　Z節イベント　1局勝負
        case (GameMode.OfficialEventCDoubleupTonpu):       // ▼　ドラ2以上!!魔王感謝記念!!!・東風戦
        case (GameMode.OfficialEventCDoubleupSanma):       // ◇　ドラ2以上!!魔王感謝記念!!!・半荘戦
        // This 3-player double-dora mode without Aka2Mai in its name answers false here and in
        // both other predicates.
        case (GameMode.OfficialSPDoubleDora3NinHanchan2):  // ◇　満三半荘”特・聴牌ダブドラ2”
        case (GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan2): // ◇　満三半荘”特2・聴牌ダブドラ2”
        case (GameMode.OfficialSPInflation3NinHanchan):    // ◇　満三半荘”特・インフ”
        case (GameMode.OfficialSPInflation3NinHanchan2):   // ◇　満三半荘”特・インフ2”
        case (GameMode.OfficialSPDoraZoushoku3NinHanchan): // ◇　満三半荘”特・ドラ増”
        case (GameMode.OfficialSPDoraZoushoku3NinHanchan2):// ◇　満三半荘”特・ドラ増2”
        // The DoraZ chip modes answer false in all three predicates. The BakuDora chip modes just
        // below answer false here but true in IsAka2MaiDoubleDoraRule.
        case (GameMode.OfficialSPChip3NinDoraZ):           // ◇　満三”チップ(ドラZ)”三麻
        case (GameMode.OfficialSPChip3NinDoraZ2):          // ◇　満三半荘”チップ(ドラZ)2”三麻
        case (GameMode.OfficialSPChip3NinBakuDora):        // ◇　満三”チップ(爆ドラ)”三麻
        case (GameMode.OfficialSPChip3NinBakuDora2):       // ◇　満三半荘”チップ(爆ドラ)2”三麻
        case (GameMode.OfficialEventC4Kyokusen):           // ◇　Z節イベント 4局先取
        case (GameMode.OfficialEventC3Kyokusen):           // ◇　Z節イベント 3局先取
        case (GameMode.OfficialEventCIkkyokuDoubleDora4Nin):     // ▼　期間・内容の記載はなし
        case (GameMode.OfficialEventCIkkyokuDoubleDora3Nin):     // ▼　期間・内容の記載はなし
        // The BakuDora event modes on the next lines, and OfficialEventCDoubleupBakuDora3Nin and
        // OfficialEventDIkkyokuBakuDora3Nin below, follow the same split: false here, true in
        // IsAka2MaiDoubleDoraRule.
        case (GameMode.OfficialEventCIkkyokuBakuDora4Nin):       // ▼　期間・内容の記載はなし
        case (GameMode.OfficialEventCIkkyokuBakuDora3Nin):       // ▼　期間・内容の記載はなし
        case (GameMode.OfficialEventCDoubleupDoubleDora3Nin):    // ▼　期間・内容の記載はなし
        case (GameMode.OfficialEventCDoubleupBakuDora3Nin):      // ▼　期間・内容の記載はなし
        case (GameMode.OfficialEventCDoubleupDoraZoushoku3Nin):  // ▼　期間・内容の記載はなし
        case (GameMode.OfficialEventCDoubleupInflation3Nin):     // ▼　期間・内容の記載はなし
        case (GameMode.OfficialDani3NinTonpu):             // ▼　段位半荘”東”
        case (GameMode.FreePvMLeague4NinHanchan):          // ▼　「サイバーレジャー」Mリーグ-PV
        // The SPChipWareme three-player modes answer false here. IsInflationRule groups them with
        // the inflation modes and returns true.
        case (GameMode.OfficialSPChipWareme3NinHanchan):   // ▼　満三半荘”特・ワレメ”
        case (GameMode.OfficialSPChipWareme3NinHanchan2):  // ▼　満三半荘”特・ワレメ2”
        case (GameMode.OfficialSPChipWareme3NinHanchan3):  // ▼　満三”特・ワレメ3”
        case (GameMode.OfficialSPInflation3NinHanchan3):   // ▼　満三”特・インフ3”
        case (GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan3): // ▼　満三”特2・聴牌ダブドラ3”
        case (GameMode.OfficialSPDoraZoushoku3NinHanchan3):// ▼　満三”特・ドラ増3”
        case (GameMode.OfficialSPChip3NinDoraZ3):          // ▼　満三”チップ(ドラZ)3”三麻
        case (GameMode.OfficialSPChip3NinBakuDora3):       // ▼　満三”チップ(爆ドラ)3”三麻
        case (GameMode.OfficialEventDIkkyokuDoubleDora3Nin):// ▼　期間・内容の記載はなし
        case (GameMode.OfficialEventDIkkyokuBakuDora3Nin): // ▼　期間・内容の記載はなし
          // Every mode in this group answers false. That includes the modes that
          // IsAka2MaiDoubleDoraRule or IsInflationRule accept, so the group holds every listed
          // mode this check rejects, whatever its heading says.
          return false;

        // Reached by any value not named in the two groups above. That covers a new enum member
        // nobody added here and an integer cast to GameMode that matches no member.
        default:
          // mode.ToString() gives the member name, or the number when the value has no named
          // member. Either way the thrown text shows exactly which value was unhandled.
          throw new ArgumentOutOfRangeException("赤2枚ルールかどうかの判定ができないゲームモードが渡された（mode : " + mode.ToString() + ")");
      }
    }
    /// <summary>
    /// Shorthand for the current game: asks IsAka2MaiRule about CurrentGameMode. It therefore needs
    /// no argument but depends on whatever CurrentGameMode yields at the moment of the call.
    /// </summary>
    public static bool IsAka2MaiRule() {
      try {
        // Only InvalidOperationException is caught here, whether it comes from reading
        // CurrentGameMode or from inside the check. ArgumentOutOfRangeException derives from
        // ArgumentException, not InvalidOperationException. An unlisted current mode therefore
        // still throws to the caller of this overload.
        return IsAka2MaiRule(CurrentGameMode);
      } catch(InvalidOperationException) {
        // When there is no usable current mode the answer is false. That is the same result as for
        // a mode that does not use the rule, so the return value alone cannot tell the two cases
        // apart.
        return false;
      }
    }

    /// <summary>
    /// Same shape as IsAka2MaiRule but with its own table. It is true for the
    /// OfficialSpAka2MaiDoubleDora modes, with their WithCardItem and numbered variants, and for
    /// the BakuDora chip and event modes. It is false for every other listed mode. Example:
    /// OfficialSPChip3NinBakuDora2 returns true here and false from IsAka2MaiRule, while
    /// OfficialSpAka2Mai4NinTonpu does the reverse.
    /// </summary>
    public static bool IsAka2MaiDoubleDoraRule(GameMode mode) {
      // A mode added to GameMode needs a label in this switch too, not just in the other two.
      // Otherwise this predicate throws for it even when the others answer normally.
      switch (mode) {
        // 　▼　満三”特2・聴牌ダブドラ”
        case GameMode.OfficialSpAka2MaiDoubleDora4NinTonpu:
          // 　◇　満三半荘”特2・聴牌ダブドラ”
        case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan:
          // 　◇　満三”特2・聴牌ダブドラ”四麻
        case GameMode.OfficialSpAka2MaiDoubleDora4NinHanchan:
          // 　▼　満三”特2・聴牌ダブドラ・二千”
        case GameMode.OfficialSpAka2MaiDoubleDora4NinTonpuWithCardItem:
          // 　◇　満三半荘”特2・聴牌ダブドラ・二千”
        case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchanWithCardItem:
          // 　◇　満三”特2・聴牌ダブドラ・二千”四麻
        case GameMode.OfficialSpAka2MaiDoubleDora4NinHanchanWithCardItem:
          // 　△　満三半荘”特2・聴牌ダブドラ2”
        case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan2:
          // ▼　満三”チップ(爆ドラ)”三麻
        case GameMode.OfficialSPChip3NinBakuDora:
          // ▼　満三半荘”チップ(爆ドラ)2”三麻
        case GameMode.OfficialSPChip3NinBakuDora2:
          // ▼　期間・内容の記載はなし
        case GameMode.OfficialEventCIkkyokuBakuDora4Nin:
          // ▼　期間・内容の記載はなし
        case GameMode.OfficialEventCIkkyokuBakuDora3Nin:
          // ▼　期間・内容の記載はなし
        case GameMode.OfficialEventCDoubleupBakuDora3Nin:
          // ▼　満三半荘”特2・聴牌ダブドラ3”
        case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan3:
          // ▼　満三”チップ(爆ドラ)3”三麻
        case GameMode.OfficialSPChip3NinBakuDora3:
          // ▼　期間・内容の記載はなし
        case GameMode.OfficialEventDIkkyokuBakuDora3Nin:
          // Every label above lands here, and none of them is on the true side of IsAka2MaiRule or
          // IsInflationRule.
          return true;

        // 赤牌１枚ルール用 //

        case (GameMode.FreeSingle4NinTonpu):               // ▼　一人用フリー四麻東風戦
        case (GameMode.FreeSingle3NinHanchan):             // ◇　一人用フリー三麻半荘戦
        case (GameMode.FreeSingle4NinHanchan):             // ◇　一人用フリー四麻半荘戦
        case (GameMode.FreeMulti4NinTonpu):                // ▼　マルチフリー四麻東風戦
        case (GameMode.FreeMulti3NinHanchan):              // ◇　マルチフリー三麻半荘戦
        case (GameMode.FreePV4NinTonpu):                   // ▼　フリーPV四麻東風戦
        case (GameMode.FreePV3NinHanchan):                 // ◇　フリーPV三麻半荘戦
        case (GameMode.FreePV4NinHanchan):                 // ◇　フリーPV四麻半荘戦
        case (GameMode.OfficialDani4NinTonpu):             // ▼　段位”東”
        case (GameMode.OfficialDani3NinHanchan):           // ◇　段位半荘”東”
        case (GameMode.OfficialDani4NinHanchan):           // ◇　段位”東”四麻
        case (GameMode.OfficialEvent4NinTonpu):            // ▼　満三イベント”東”
        case (GameMode.OfficialEvent3NinHanchan):          // ◇　満三イベント半荘”東”
        case (GameMode.OfficialEvent4NinHanchan):          // ◇　満三イベント”東”
        // The OfficialHighRank, OfficialDani and OfficialEvent modes in this group answer false in
        // all three predicates.
        case (GameMode.OfficialHighRank4NinTonpu):         // ▼　上位卓”縛”
        case (GameMode.OfficialHighRank3NinHanchan):       // ◇　上位卓半荘”縛”
        case (GameMode.OfficialHighRank4NinHanchan):       // ◇　上位卓”縛”四麻
        case (GameMode.OfficialSPKuitanNashi4NinTonpu):    // ▼　満三”特”
        case (GameMode.OfficialSPKuitanNashi3NinHanchan):  // ◇　満三半荘”特”
        case (GameMode.OfficialSPKuitanNashi4NinHanchan):  // ◇　満三”特”四麻
        case (GameMode.OfficialSPDeflation4NinTonpu):      // ▼　満三”特・デフレ”
        case (GameMode.OfficialSPDeflation3NinHanchan):    // ◇　満三半荘”特・デフレ”
        case (GameMode.OfficialSPDeflation4NinHanchan):    // ◇　満三”特・デフレ”四麻
        case (GameMode.OfficialSPMJ4NinTonpu):             // ▼　満三”特・MJ”
        case (GameMode.OfficialSPMJ3NinHanchan):           // ◇　満三半荘”特・MJ”
        case (GameMode.OfficialSPMJ4NinHanchan):           // ◇　満三”特・MJ”四麻
        case (GameMode.OfficialSPKuitanNashi4NinTonpuWithCardItem):    // ▼　満三”特・二千”
        case (GameMode.OfficialSPKuitanNashi3NinHanchanWithCardItem):  // ◇　満三半荘”特・二千”
        case (GameMode.OfficialSPKuitanNashi4NinHanchanWithCardItem):  // ◇　満三”特・二千”四麻
        case (GameMode.OfficialSPDeflation4NinTonpuWithCardItem):      // ▼　満三”特・デフレ・二千”
        case (GameMode.OfficialSPDeflation3NinHanchanWithCardItem):    // ◇　満三半荘”特・デフレ・二千”
        case (GameMode.OfficialSPDeflation4NinHanchanWithCardItem):    // ◇　満三”特・デフレ・二千”四麻
        case (GameMode.OfficialSPMJ4NinTonpuWithCardItem):             // ▼　満三”特・MJ・二千”
        case (GameMode.OfficialSPMJ3NinHanchanWithCardItem):           // ◇　満三半荘”特・MJ・二千”
        case (GameMode.OfficialSPMJ4NinHanchanWithCardItem):           // ◇　満三”特・MJ・二千”四麻
        case (GameMode.OfficialSPDoubleDora4NinTonpu):     // ▼　満三”特・聴牌ダブドラ”
        case (GameMode.OfficialSPDoubleDora3NinHanchan):   // ◇　満三半荘”特・聴牌ダブドラ”
        case (GameMode.OfficialSPDoubleDora4NinHanchan):   // ◇　満三”特・聴牌ダブドラ”四麻
        // The plain OfficialSpAka2Mai modes, and the WithCardItem ones a few lines below, answer
        // false here even though IsAka2MaiRule reports them true.
        case (GameMode.OfficialSpAka2Mai4NinTonpu):        // ▼　満三”特2”
        case (GameMode.OfficialSpAka2Mai3NinHanchan):      // ◇　満三半荘”特2”
        case (GameMode.OfficialSpAka2Mai4NinHanchan):      // ◇　満三”特2”四麻
        case (GameMode.OfficialSPDoubleDora4NinTonpuWithCardItem):    // ▼　満三”特・聴牌ダブドラ・二千”
        case (GameMode.OfficialSPDoubleDora3NinHanchanWithCardItem):  // ◇　満三半荘”特・聴牌ダブドラ・二千”
        case (GameMode.OfficialSPDoubleDora4NinHanchanWithCardItem):  // ◇　満三”特・聴牌ダブドラ・二千”四麻
        case (GameMode.OfficialSpAka2Mai4NinTonpuWithCardItem):       // ▼　満三”特1・二千”
        case (GameMode.OfficialSpAka2Mai3NinHanchanWithCardItem):     // ◇　満三半荘”特1・二千”
        case (GameMode.OfficialSpAka2Mai4NinHanchanWithCardItem):     // ◇　満三”特1・二千”四麻
        case (GameMode.OfficialSPWareme4NinTonpu):         // ▼　満三”特・わ短参”
        // The four-player Inflation modes answer false here and true in IsInflationRule.
        case (GameMode.OfficialSPInflation4NinTonpu):      // ▼　満三”特・インフ”
        case (GameMode.OfficialSPWareme4NinTonpuWithCardItem):       // ▼　満三”特・わ短参・二千”
        case (GameMode.OfficialSPInflation4NinTonpuWithCardItem):    // ▼　満三”特・インフ・二千”
        case (GameMode.OfficialSPMJ4NinTonpu2):            // ▼　満三”特・MJ2”
        case (GameMode.OfficialSPMJ3NinHanchan2):          // ◇　満三半荘”特・MJ2”
        case (GameMode.OfficialSPMJ4NinHanchan2):          // ◇　満三”特・MJ2”四麻
        case (GameMode.OfficialSPMJ4NinTonpu2WithCardItem):        // ▼　満三”特・MJ2・二千”
        case (GameMode.OfficialSPMJ3NinHanchan2WithCardItem):      // ◇　満三半荘”特・MJ2・二千”
        case (GameMode.OfficialSPMJ4NinHanchan2WithCardItem):      // ◇　満三”特・MJ2・二千”四麻
        case (GameMode.FreeTraining4NinTonpu):             // ▼　フリー麻雀練習（四麻東風）
        case (GameMode.OfficialSP10Manmochi4NinTonpu):     // ▼　1万もち(四麻東風)
        case (GameMode.OfficialSP10Manmochi3NinHanchan):   // ◇　1万もち(三麻半荘)
        case (GameMode.OfficialEventCMJRuleTonpu):         // ▼　Z節臨時　東風戦
        case (GameMode.OfficialEventCMJRuleSanma):         // ◇　Z節臨時　半荘戦
        case (GameMode.OfficialEventCChipCompetitionTonpu):// ▼　Z節臨時　東風戦
        case (GameMode.OfficialEventCChipCompetitionSanma):// ◇　Z節臨時　半荘戦
        case (GameMode.OfficialEventCGentenKoubouTonpu):   // ▼　Z節臨時　東風戦
        case (GameMode.OfficialEventCGentenKoubouSanma):   // ◇　Z節臨時　半荘戦
        case (GameMode.OfficialEventCIkkyoku4Nin):         // ▼　Z節イベント　1局勝負
        case (GameMode.OfficialEventCIkkyoku3Nin):         // ◇　Z節イベント　1局勝負
        case (GameMode.OfficialEventCDoubleupTonpu):       // ▼　ドラ2以上!!魔王感謝記念!!!・東風戦
        case (GameMode.OfficialEventCDoubleupSanma):       // ◇　ドラ2以上!!魔王感謝記念!!!・半荘戦
        case (GameMode.OfficialSPDoubleDora3NinHanchan2):  // ◇　満三半荘”特・聴牌ダブドラ2”
        case (GameMode.OfficialSpAka2Mai3NinHanchan2):     // ◇　満三半荘”特2”2
        case (GameMode.OfficialSPInflation3NinHanchan):    // ◇　満三半荘”特・インフ”
        case (GameMode.OfficialSPInflation3NinHanchan2):   // ◇　満三半荘”特・インフ2”
        case (GameMode.OfficialSPDoraZoushoku3NinHanchan): // ◇　満三半荘”特・ドラ増”
        case (GameMode.OfficialSPDoraZoushoku3NinHanchan2):// ◇　満三半荘”特・ドラ増2”
        // The basic SPChip three-player modes, and OfficialSPChip3NinHanchan3 further down, answer
        // false here but true in IsAka2MaiRule.
        case (GameMode.OfficialSPChip3NinHanchan):         // ◇　満三半荘”チップ(基本)”
        case (GameMode.OfficialSPChip3NinHanchan2):        // ◇　満三半荘”チップ(基本)2”
        case (GameMode.OfficialSPChip3NinDoraZ):           // ◇　満三”チップ(ドラZ)”三麻
        case (GameMode.OfficialSPChip3NinDoraZ2):          // ◇　満三半荘”チップ(ドラZ)2”三麻
        case (GameMode.OfficialEventC4Kyokusen):           // ◇　Z節イベント 4局先取
        case (GameMode.OfficialEventC3Kyokusen):           // ◇　Z節イベント 3局先取
        case (GameMode.OfficialEventCIkkyokuDoubleDora4Nin):     // ▼　期間・内容の記載はなし
        case (GameMode.OfficialEventCIkkyokuDoubleDora3Nin):     // ▼　期間・内容の記載はなし
        // The Aka2Mai event modes answer false here and true in IsAka2MaiRule, the mirror image of
        // the BakuDora event modes on the true side above.
        case (GameMode.OfficialEventCIkkyokuAka2Mai4Nin):        // ▼　期間・内容の記載はなし
        case (GameMode.OfficialEventCIkkyokuAka2Mai3Nin):        // ▼　期間・内容の記載はなし
        case (GameMode.OfficialEventCDoubleupDoubleDora3Nin):    // ▼　期間・内容の記載はなし
        case (GameMode.OfficialEventCDoubleupAka2Mai3Nin):       // ▼　期間・内容の記載はなし
        case (GameMode.OfficialEventCDoubleupDoraZoushoku3Nin):  // ▼　期間・内容の記載はなし
        case (GameMode.OfficialEventCDoubleupInflation3Nin):     // ▼　期間・内容の記載はなし
        case (GameMode.OfficialDani3NinTonpu):             // ▼　段位半荘”東”
        case (GameMode.FreePvMLeague4NinHanchan):          // ▼　「サイバーレジャー」Mリーグ-PV
        // The SPChipWareme three-player modes answer false here but true in IsInflationRule.
        case (GameMode.OfficialSPChipWareme3NinHanchan):   // ▼　満三半荘”特・ワレメ”
        case (GameMode.OfficialSPChipWareme3NinHanchan2):  // ▼　満三半荘”特・ワレメ2”
        case (GameMode.OfficialSPChipWareme3NinHanchan3):  // ▼　満三”特・ワレメ3”
        case (GameMode.OfficialSPInflation3NinHanchan3):   // ▼　満三”特・インフ3”
        case (GameMode.OfficialSPDoraZoushoku3NinHanchan3):// ▼　満三”特・ドラ増3”
        case (GameMode.OfficialSPChip3NinDoraZ3):          // ▼　満三”チップ(ドラZ)3”三麻
        case (GameMode.OfficialSPChip3NinHanchan3):        // ▼　満三”チップ(基本)3”
        case (GameMode.OfficialEventDIkkyokuDoubleDora3Nin):// ▼　期間・内容の記載はなし
        case (GameMode.OfficialEventDIkkyokuAka2Mai3Nin):  // ▼　期間・内容の記載はなし
        // Single exit for the whole false group. Moving a mode to the true side means deleting its
        // label here, since a duplicate constant in one switch does not compile.
        return false;

        // The same fail-fast default as IsAka2MaiRule: an unlisted value never silently counts as
        // false.
        default:
          // The message names this predicate, so the thrown text shows which of the three tables
          // lacks the mode, not just that a mode was unknown.
          throw new ArgumentOutOfRangeException("赤2枚ダブドラルールかどうかの判定ができないゲームモードが渡された（mode : " + mode.ToString() + ")");
      }
    }
    /// <summary>
    /// Asks IsAka2MaiDoubleDoraRule about CurrentGameMode, with the same fallback rules as the
    /// IsAka2MaiRule shorthand.
    /// </summary>
    public static bool IsAka2MaiDoubleDoraRule() {
      try {
        // An unlisted current mode still throws ArgumentOutOfRangeException from here, because
        // only InvalidOperationException is caught.
        return IsAka2MaiDoubleDoraRule(CurrentGameMode);
      } catch(InvalidOperationException) {
        // No usable current mode yields false, which cannot be told apart from a mode that simply
        // lacks the rule.
        return false;
      }
    }

    /// <summary>
    /// True for the OfficialSPInflation modes, the SPChipWareme three-player modes and
    /// OfficialEventCDoubleupInflation3Nin. False for every other listed mode. Example:
    /// OfficialSPChipWareme3NinHanchan2 returns true here while both Aka2Mai predicates return
    /// false for it. OfficialSPWareme4NinTonpu, with no Chip in its name, returns false here.
    /// </summary>
    public static bool IsInflationRule(GameMode mode) {
      // Like the other two switches, this one must name every mode it is asked about. A member
      // handled by IsAka2MaiRule but forgotten here makes this predicate throw for that mode.
      switch (mode) {
        // 　▼　満三”特・インフ”
        case GameMode.OfficialSPInflation4NinTonpu:
          // 　▼　満三”特・インフ・二千”
        case GameMode.OfficialSPInflation4NinTonpuWithCardItem:
          // ◇　満三半荘”特・インフ”
        case GameMode.OfficialSPInflation3NinHanchan:
          // △　満三半荘”特・インフ2”
        case GameMode.OfficialSPInflation3NinHanchan2:
          // ▼　期間・内容の記載はなし
        case GameMode.OfficialEventCDoubleupInflation3Nin:
          // ▼　満三半荘”特・ワレメ”
        case GameMode.OfficialSPChipWareme3NinHanchan:
          // ▼　満三半荘”特・ワレメ2”
        case GameMode.OfficialSPChipWareme3NinHanchan2:
          // ▼　満三”特・ワレメ3”
        case GameMode.OfficialSPChipWareme3NinHanchan3:
          // ▼　満三”特・インフ3”
        case GameMode.OfficialSPInflation3NinHanchan3:
          // Each label above ends here. The Wareme chip modes share this answer with the Inflation
          // modes, even though their names carry no Inflation.
          return true;

        // 赤牌１枚ルール用 //

        case (GameMode.FreeSingle4NinTonpu):               // ▼　一人用フリー四麻東風戦
        // This group holds every known mode outside the inflation set, including the Aka2Mai and
        // BakuDora modes that the other two predicates accept. All of them answer false here.
        case (GameMode.FreeSingle3NinHanchan):             // ◇　一人用フリー三麻半荘戦
        case (GameMode.FreeSingle4NinHanchan):             // ◇　一人用フリー四麻半荘戦
        case (GameMode.FreeMulti4NinTonpu):                // ▼　マルチフリー四麻東風戦
        case (GameMode.FreeMulti3NinHanchan):              // ◇　マルチフリー三麻半荘戦
        case (GameMode.FreePV4NinTonpu):                   // ▼　フリーPV四麻東風戦
        case (GameMode.FreePV3NinHanchan):                 // ◇　フリーPV三麻半荘戦
        case (GameMode.FreePV4NinHanchan):                 // ◇　フリーPV四麻半荘戦
        case (GameMode.OfficialDani4NinTonpu):             // ▼　段位”東”
        case (GameMode.OfficialDani3NinHanchan):           // ◇　段位半荘”東”
        case (GameMode.OfficialDani4NinHanchan):           // ◇　段位”東”四麻
        case (GameMode.OfficialEvent4NinTonpu):            // ▼　満三イベント”東”
        case (GameMode.OfficialEvent3NinHanchan):          // ◇　満三イベント半荘”東”
        case (GameMode.OfficialEvent4NinHanchan):          // ◇　満三イベント”東”
        case (GameMode.OfficialHighRank4NinTonpu):         // ▼　上位卓”縛”
        case (GameMode.OfficialHighRank3NinHanchan):       // ◇　上位卓半荘”縛”
        case (GameMode.OfficialHighRank4NinHanchan):       // ◇　上位卓”縛”四麻
        case (GameMode.OfficialSPKuitanNashi4NinTonpu):    // ▼　満三”特”
        case (GameMode.OfficialSPKuitanNashi3NinHanchan):  // ◇　満三半荘”特”
        case (GameMode.OfficialSPKuitanNashi4NinHanchan):  // ◇　満三”特”四麻
        case (GameMode.OfficialSPDeflation4NinTonpu):      // ▼　満三”特・デフレ”
        case (GameMode.OfficialSPDeflation3NinHanchan):    // ◇　満三半荘”特・デフレ”
        case (GameMode.OfficialSPDeflation4NinHanchan):    // ◇　満三”特・デフレ”四麻
        case (GameMode.OfficialSPMJ4NinTonpu):             // ▼　満三”特・MJ”
        case (GameMode.OfficialSPMJ3NinHanchan):           // ◇　満三半荘”特・MJ”
        case (GameMode.OfficialSPMJ4NinHanchan):           // ◇　満三”特・MJ”四麻
        case (GameMode.OfficialSPKuitanNashi4NinTonpuWithCardItem):    // ▼　満三”特・二千”
        case (GameMode.OfficialSPKuitanNashi3NinHanchanWithCardItem):  // ◇　満三半荘”特・二千”
        case (GameMode.OfficialSPKuitanNashi4NinHanchanWithCardItem):  // ◇　満三”特・二千”四麻
        case (GameMode.OfficialSPDeflation4NinTonpuWithCardItem):      // ▼　満三”特・デフレ・二千”
        case (GameMode.OfficialSPDeflation3NinHanchanWithCardItem):    // ◇　満三半荘”特・デフレ・二千”
        case (GameMode.OfficialSPDeflation4NinHanchanWithCardItem):    // ◇　満三”特・デフレ・二千”四麻
        case (GameMode.OfficialSPMJ4NinTonpuWithCardItem):             // ▼　満三”特・MJ・二千”
        case (GameMode.OfficialSPMJ3NinHanchanWithCardItem):           // ◇　満三半荘”特・MJ・二千”
        case (GameMode.OfficialSPMJ4NinHanchanWithCardItem):           // ◇　満三”特・MJ・二千”四麻
        case (GameMode.OfficialSPDoubleDora4NinTonpu):     // ▼　満三”特・聴牌ダブドラ”
        case (GameMode.OfficialSPDoubleDora3NinHanchan):   // ◇　満三半荘”特・聴牌ダブドラ”
        case (GameMode.OfficialSPDoubleDora4NinHanchan):   // ◇　満三”特・聴牌ダブドラ”四麻
        // The Aka2Mai modes on these lines answer false here, whatever IsAka2MaiRule or
        // IsAka2MaiDoubleDoraRule say for them.
        case (GameMode.OfficialSpAka2Mai4NinTonpu):        // ▼　満三”特2”
        case (GameMode.OfficialSpAka2Mai3NinHanchan):      // ◇　満三半荘”特2”
        case (GameMode.OfficialSpAka2Mai4NinHanchan):      // ◇　満三”特2”四麻
        case (GameMode.OfficialSpAka2MaiDoubleDora4NinTonpu):    // ▼　満三”特2・聴牌ダブドラ”
        case (GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan):  // ◇　満三半荘”特2・聴牌ダブドラ”
        case (GameMode.OfficialSpAka2MaiDoubleDora4NinHanchan):  // ◇　満三”特2・聴牌ダブドラ”四麻
        case (GameMode.OfficialSPDoubleDora4NinTonpuWithCardItem):    // ▼　満三”特・聴牌ダブドラ・二千”
        case (GameMode.OfficialSPDoubleDora3NinHanchanWithCardItem):  // ◇　満三半荘”特・聴牌ダブドラ・二千”
        case (GameMode.OfficialSPDoubleDora4NinHanchanWithCardItem):  // ◇　満三”特・聴牌ダブドラ・二千”四麻
        case (GameMode.OfficialSpAka2Mai4NinTonpuWithCardItem):       // ▼　満三”特1・二千”
        case (GameMode.OfficialSpAka2Mai3NinHanchanWithCardItem):     // ◇　満三半荘”特1・二千”
        case (GameMode.OfficialSpAka2Mai4NinHanchanWithCardItem):     // ◇　満三”特1・二千”四麻
        case (GameMode.OfficialSpAka2MaiDoubleDora4NinTonpuWithCardItem):    // ▼　満三”特2・聴牌ダブドラ・二千”
        case (GameMode.OfficialSpAka2MaiDoubleDora3NinHanchanWithCardItem):  // ◇　満三半荘”特2・聴牌ダブドラ・二千”
        case (GameMode.OfficialSpAka2MaiDoubleDora4NinHanchanWithCardItem):  // ◇　満三”特2・聴牌ダブドラ・二千”四麻
        // The four-player tonpu Wareme modes answer false, unlike the three-player SPChipWareme
        // modes on the true side above. The two families differ in rule, not just in player count.
        case (GameMode.OfficialSPWareme4NinTonpu):         // ▼　満三”特・わ短参”
        case (GameMode.OfficialSPWareme4NinTonpuWithCardItem):       // ▼　満三”特・わ短参・二千”
        case (GameMode.OfficialSPMJ4NinTonpu2):            // ▼　満三”特・MJ2”
        case (GameMode.OfficialSPMJ3NinHanchan2):          // ◇　満三半荘”特・MJ2”
        case (GameMode.OfficialSPMJ4NinHanchan2):          // ◇　満三”特・MJ2”四麻
        case (GameMode.OfficialSPMJ4NinTonpu2WithCardItem):        // ▼　満三”特・MJ2・二千”
        case (GameMode.OfficialSPMJ3NinHanchan2WithCardItem):      // ◇　満三半荘”特・MJ2・二千”
        case (GameMode.OfficialSPMJ4NinHanchan2WithCardItem):      // ◇　満三”特・MJ2・二千”四麻
        case (GameMode.FreeTraining4NinTonpu):             // ▼　フリー麻雀練習（四麻東風）
        case (GameMode.OfficialSP10Manmochi4NinTonpu):     // ▼　1万もち(四麻東風)
        case (GameMode.OfficialSP10Manmochi3NinHanchan):   // ◇　1万もち(三麻半荘)
        case (GameMode.OfficialEventCMJRuleTonpu):         // ▼　Z節臨時　東風戦
        case (GameMode.OfficialEventCMJRuleSanma):         // ◇　Z節臨時　半荘戦
        case (GameMode.OfficialEventCChipCompetitionTonpu):// ▼　Z節臨時　東風戦
        case (GameMode.OfficialEventCChipCompetitionSanma):// ◇　Z節臨時　半荘戦
        case (GameMode.OfficialEventCGentenKoubouTonpu):   // ▼　Z節臨時　東風戦
        case (GameMode.OfficialEventCGentenKoubouSanma):   // ◇　Z節臨時　半荘戦
        case (GameMode.OfficialEventCIkkyoku4Nin):         // ▼　Z節イベント　1局勝負
        case (GameMode.OfficialEventCIkkyoku3Nin):         // ◇　Z節イベント　1局勝負
        case (GameMode.OfficialEventCDoubleupTonpu):       // ▼　ドラ2以上!!魔王感謝記念!!!・東風戦
        case (GameMode.OfficialEventCDoubleupSanma):       // ◇　ドラ2以上!!魔王感謝記念!!!・半荘戦
        case (GameMode.OfficialSPDoubleDora3NinHanchan2):  // ◇　満三半荘”特・聴牌ダブドラ2”
        case (GameMode.OfficialSpAka2Mai3NinHanchan2):     // ◇　満三半荘”特2”2
        case (GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan2): // ◇　満三半荘”特2・聴牌ダブドラ2”
        case (GameMode.OfficialSPDoraZoushoku3NinHanchan): // ◇　満三半荘”特・ドラ増”
        case (GameMode.OfficialSPDoraZoushoku3NinHanchan2):// ◇　満三半荘”特・ドラ増2”
        case (GameMode.OfficialSPChip3NinHanchan):         // ◇　満三半荘”チップ(基本)”
        case (GameMode.OfficialSPChip3NinHanchan2):        // ◇　満三半荘”チップ(基本)2”
        case (GameMode.OfficialSPChip3NinDoraZ):           // ◇　満三”チップ(ドラZ)”三麻
        case (GameMode.OfficialSPChip3NinDoraZ2):          // ◇　満三半荘”チップ(ドラZ)2”三麻
        // The BakuDora chip modes answer false here. Their only true answer among these predicates
        // comes from IsAka2MaiDoubleDoraRule.
        case (GameMode.OfficialSPChip3NinBakuDora):        // ◇　満三”チップ(爆ドラ)”三麻
        case (GameMode.OfficialSPChip3NinBakuDora2):       // ◇　満三半荘”チップ(爆ドラ)2”三麻
        case (GameMode.OfficialEventC4Kyokusen):           // ◇　Z節イベント 4局先取
        case (GameMode.OfficialEventC3Kyokusen):           // ◇　Z節イベント 3局先取
        case (GameMode.OfficialEventCIkkyokuDoubleDora4Nin):     // ▼　期間・内容の記載はなし
        case (GameMode.OfficialEventCIkkyokuDoubleDora3Nin):     // ▼　期間・内容の記載はなし
        case (GameMode.OfficialEventCIkkyokuAka2Mai4Nin):        // ▼　期間・内容の記載はなし
        case (GameMode.OfficialEventCIkkyokuAka2Mai3Nin):        // ▼　期間・内容の記載はなし
        case (GameMode.OfficialEventCIkkyokuBakuDora4Nin):       // ▼　期間・内容の記載はなし
        case (GameMode.OfficialEventCIkkyokuBakuDora3Nin):       // ▼　期間・内容の記載はなし
        case (GameMode.OfficialEventCDoubleupDoubleDora3Nin):    // ▼　期間・内容の記載はなし
        case (GameMode.OfficialEventCDoubleupAka2Mai3Nin):       // ▼　期間・内容の記載はなし
        case (GameMode.OfficialEventCDoubleupBakuDora3Nin):      // ▼　期間・内容の記載はなし
        case (GameMode.OfficialEventCDoubleupDoraZoushoku3Nin):  // ▼　期間・内容の記載はなし
        case (GameMode.OfficialDani3NinTonpu):             // ▼　段位半荘”東”
        case (GameMode.FreePvMLeague4NinHanchan):          // ▼　「サイバーレジャー」Mリーグ-PV
        case (GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan3): // ▼　満三”特2・聴牌ダブドラ3”
        case (GameMode.OfficialSPDoraZoushoku3NinHanchan3):// ▼　満三”特・ドラ増3”
        case (GameMode.OfficialSPChip3NinDoraZ3):          // ▼　満三”チップ(ドラZ)3”三麻
        case (GameMode.OfficialSPChip3NinBakuDora3):       // ▼　満三”チップ(爆ドラ)3”三麻
        // OfficialSPChip3NinHanchan3 answers false here but true in IsAka2MaiRule.
        case (GameMode.OfficialSPChip3NinHanchan3):        // ▼　満三”チップ(基本)3”
        case (GameMode.OfficialEventDIkkyokuDoubleDora3Nin):// ▼　期間・内容の記載はなし
        case (GameMode.OfficialEventDIkkyokuAka2Mai3Nin):  // ▼　期間・内容の記載はなし
        case (GameMode.OfficialEventDIkkyokuBakuDora3Nin): // ▼　期間・内容の記載はなし
          // Single exit for the whole false group. As in the other switches, moving a mode to the
          // true side means removing its label here, or the switch will not compile.
          return false;

        // Same fail-fast handling for unlisted values as in the two predicates above.
        default:
          // The message names the inflation check, so a thrown exception points to this table as
          // the one missing the mode.
          throw new ArgumentOutOfRangeException("インフレルールかどうかの判定ができないゲームモードが渡された（mode : " + mode.ToString() + ")");
      }
    }
    /// <summary>
    /// Asks IsInflationRule about CurrentGameMode, so the answer follows whatever mode is current
    /// at the time of the call.
    /// </summary>
    public static bool IsInflationRule() {
      try {
        // Only InvalidOperationException is caught. ArgumentOutOfRangeException for an unlisted
        // current mode still reaches the caller.
        return IsInflationRule(CurrentGameMode);
      } catch(InvalidOperationException) {
        // Returns false when the current mode cannot be read. This is the same result as a mode
        // without the inflation rule, so callers cannot tell the two apart.
        return false;
      }
    }
  }
}
