/*
 * Answers three yes/no rule questions about a GameMode value: whether it is a KuitanNashi,
 * Deflation or DoubleDora mode. Each question is a switch that lists its true modes and its false
 * modes by name, and throws ArgumentOutOfRangeException for any other value. Each one-argument
 * method has a parameterless overload that classifies CurrentGameMode instead, and turns an
 * InvalidOperationException into false. The methods keep no state of their own and can be called
 * in any order. A GameMode member missing from a switch makes that method throw rather than
 * answer.
 */
using System;

namespace MJM {
	public static partial class GameModeUtil {

		/// <summary>
		/// 食い断なしか？
		/// </summary>
		public static bool IsKuitanNashiRule(GameMode mode) {
			// The case labels are stacked, and C# lets a label with no statements of its own share
			// the next statement. So the only thing that decides the result is which group a mode
			// is listed in.
			switch (mode) {
				// True group: the six OfficialSPKuitanNashi modes, with and without WithCardItem.
				case GameMode.OfficialSPKuitanNashi4NinTonpu:
				case GameMode.OfficialSPKuitanNashi3NinHanchan:
				case GameMode.OfficialSPKuitanNashi4NinHanchan:
				case GameMode.OfficialSPKuitanNashi4NinTonpuWithCardItem:
				case GameMode.OfficialSPKuitanNashi3NinHanchanWithCardItem:
				case GameMode.OfficialSPKuitanNashi4NinHanchanWithCardItem:
					// 食い断なし
					return true;

				// Start of the false group, which runs all the way down to the return false below.
				// The blank lines between blocks only group the names visually; they do not end
				// the shared case section.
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

				// The Deflation and MJ modes answer false here. The Deflation ones are the true
				// group of IsDeflationRule, so the same value can be true for one question and
				// false for another.
				case GameMode.OfficialSPDeflation4NinTonpu:
				case GameMode.OfficialSPDeflation3NinHanchan:
				case GameMode.OfficialSPDeflation4NinHanchan:
				case GameMode.OfficialSPMJ4NinTonpu:
				case GameMode.OfficialSPMJ3NinHanchan:
				case GameMode.OfficialSPMJ4NinHanchan:
				case GameMode.OfficialSPDeflation4NinTonpuWithCardItem:
				case GameMode.OfficialSPDeflation3NinHanchanWithCardItem:
				case GameMode.OfficialSPDeflation4NinHanchanWithCardItem:
				case GameMode.OfficialSPMJ4NinTonpuWithCardItem:
				case GameMode.OfficialSPMJ3NinHanchanWithCardItem:
				case GameMode.OfficialSPMJ4NinHanchanWithCardItem:

				// The DoubleDora and Aka2Mai modes, including the combined
				// OfficialSpAka2MaiDoubleDora ones, are also false for this question.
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

				// Modes with numbered suffixes such as OfficialSPMJ4NinTonpu2 just above are
				// separate enum members, so each one has to be listed by itself.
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
				
				// OfficialDani3NinTonpu and FreePvMLeague4NinHanchan are in the false group of all
				// three switches in this file.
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

					// Any mode that matches a label in the false group ends up here. Example:
					// OfficialSPMJ4NinHanchan matches its own label and falls through to return
					// false.
					return false;

				// Reached by any value not named in either group. This includes an integer cast to
				// GameMode that matches no member. Throwing here means an unclassified mode is
				// never reported as not KuitanNashi.
				default:
					// mode.ToString() gives the member name, or the plain number when the value
					// names no member, so the message identifies what was passed.
					throw new ArgumentOutOfRangeException("食いタンなしルールかどうかの判定ができないゲームモードが渡された（mode : "
					                                      + mode.ToString() + ")");
			}
		}

		/// <summary>
		/// Classifies CurrentGameMode by calling the one-argument overload.
		/// </summary>
		public static bool IsKuitanNashiRule() {
			try {
				// The try also covers evaluating CurrentGameMode itself. An
				// InvalidOperationException from either step is caught below. The
				// ArgumentOutOfRangeException for an unlisted mode is not an
				// InvalidOperationException, so it still reaches the caller.
				return IsKuitanNashiRule(CurrentGameMode);
			} catch (System.InvalidOperationException) {
				// A mode that cannot be determined is answered as rule not in effect, so callers
				// always get a plain bool for this case.
				return false;
			}
		}

		/// <summary>
		/// デフレルールか？
		/// </summary>
		public static bool IsDeflationRule(GameMode mode) {
			// Same layout as IsKuitanNashiRule: a short true group, a long false group, and a
			// throwing default.
			switch (mode) {
				// True group: the six OfficialSPDeflation modes. Example:
				// OfficialSPDeflation3NinHanchanWithCardItem returns true here, while
				// IsKuitanNashiRule returns false for the same value.
				case GameMode.OfficialSPDeflation4NinTonpu:
				case GameMode.OfficialSPDeflation3NinHanchan:
				case GameMode.OfficialSPDeflation4NinHanchan:
				case GameMode.OfficialSPDeflation4NinTonpuWithCardItem:
				case GameMode.OfficialSPDeflation3NinHanchanWithCardItem:
				case GameMode.OfficialSPDeflation4NinHanchanWithCardItem:
					return true;

				// Start of the false group, which again extends through every block down to the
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

				// The OfficialSPKuitanNashi modes, the true group of IsKuitanNashiRule, are listed
				// as false here next to the MJ modes.
				case GameMode.OfficialSPKuitanNashi4NinTonpu:
				case GameMode.OfficialSPKuitanNashi3NinHanchan:
				case GameMode.OfficialSPKuitanNashi4NinHanchan:
				case GameMode.OfficialSPMJ4NinTonpu:
				case GameMode.OfficialSPMJ3NinHanchan:
				case GameMode.OfficialSPMJ4NinHanchan:
				case GameMode.OfficialSPKuitanNashi4NinTonpuWithCardItem:
				case GameMode.OfficialSPKuitanNashi3NinHanchanWithCardItem:
				case GameMode.OfficialSPKuitanNashi4NinHanchanWithCardItem:
				case GameMode.OfficialSPMJ4NinTonpuWithCardItem:
				case GameMode.OfficialSPMJ3NinHanchanWithCardItem:
				case GameMode.OfficialSPMJ4NinHanchanWithCardItem:

				// The DoubleDora, Aka2Mai, Wareme and Inflation modes are false for this question.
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

				// From here on the false list repeats the same names as the tail of
				// IsKuitanNashiRule. A mode added to one switch usually has to be added to the
				// others too.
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

					// Every mode from the false group arrives here through the shared case
					// section.
					return false;

				// Any mode not listed above throws, with the value named in the message, rather
				// than being taken as a non-Deflation mode.
				default:
					throw new ArgumentOutOfRangeException("デフレルールかどうかの判定ができないゲームモードが渡された（mode : "
					                                      + mode.ToString() + ")");
			}
		}

		/// <summary>
		/// Classifies CurrentGameMode through IsDeflationRule(GameMode).
		/// </summary>
		public static bool IsDeflationRule() {
			try {
				// Only InvalidOperationException is caught. An unlisted mode still surfaces as
				// ArgumentOutOfRangeException.
				return IsDeflationRule(CurrentGameMode);
			} catch (System.InvalidOperationException) {
				// Answers false when the current mode cannot be determined.
				return false;
			}
		}

		/// <summary>
		/// ダブドラルールか？
		/// </summary>
		public static bool IsDoubleDoraRule(GameMode mode) {
			// Of the three switches, this one has the largest true group: eleven modes.
			switch (mode) {
				// The six OfficialSPDoubleDora modes, with and without WithCardItem.
				case GameMode.OfficialSPDoubleDora4NinTonpu:
				case GameMode.OfficialSPDoubleDora3NinHanchan:
				case GameMode.OfficialSPDoubleDora4NinHanchan:
				case GameMode.OfficialSPDoubleDora4NinTonpuWithCardItem:
				case GameMode.OfficialSPDoubleDora3NinHanchanWithCardItem:
				case GameMode.OfficialSPDoubleDora4NinHanchanWithCardItem:
				
				// The rest of the true group: OfficialSPDoubleDora3NinHanchan2 and the Ikkyoku and
				// Doubleup event modes whose names end in DoubleDora plus a player count.
				case GameMode.OfficialSPDoubleDora3NinHanchan2:
				case GameMode.OfficialEventCIkkyokuDoubleDora4Nin:
				case GameMode.OfficialEventCIkkyokuDoubleDora3Nin:
				case GameMode.OfficialEventCDoubleupDoubleDora3Nin:
				case GameMode.OfficialEventDIkkyokuDoubleDora3Nin:
					return true;

				// Start of the false group.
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
				// The KuitanNashi, Deflation and MJ modes are false for this question.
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

				case GameMode.OfficialSpAka2Mai4NinTonpu:
				case GameMode.OfficialSpAka2Mai3NinHanchan:
				case GameMode.OfficialSpAka2Mai4NinHanchan:
				// The OfficialSpAka2MaiDoubleDora modes sit in this false group, so this method
				// returns false for them even though their names contain DoubleDora.
				case GameMode.OfficialSpAka2MaiDoubleDora4NinTonpu:
				case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan:
				case GameMode.OfficialSpAka2MaiDoubleDora4NinHanchan:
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
				case GameMode.OfficialSpAka2Mai3NinHanchan2:
				// OfficialSpAka2MaiDoubleDora3NinHanchan2 is false here, while
				// OfficialSPDoubleDora3NinHanchan2 is in the true group above.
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
				// OfficialEventCIkkyokuDoubleDora4Nin and 3Nin are absent from this run because
				// they are in the true group.
				case GameMode.OfficialEventCIkkyokuAka2Mai4Nin:
				case GameMode.OfficialEventCIkkyokuAka2Mai3Nin:
				case GameMode.OfficialEventCIkkyokuBakuDora4Nin:
				case GameMode.OfficialEventCIkkyokuBakuDora3Nin:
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
				// OfficialEventDIkkyokuDoubleDora3Nin is not in this block because it is in the
				// true group. A mode listed in both groups would fail to compile, since C# rejects
				// duplicate case labels in one switch.
				case GameMode.OfficialEventDIkkyokuAka2Mai3Nin:
				case GameMode.OfficialEventDIkkyokuBakuDora3Nin:

					// Reached by every false-group mode. Example:
					// OfficialSpAka2MaiDoubleDora4NinTonpu matches its label above and returns
					// false.
					return false;

				// Any unlisted mode throws here instead of being treated as a non-DoubleDora mode.
				default:
					throw new ArgumentOutOfRangeException("ダブドラルールかどうかの判定ができないゲームモードが渡された（mode : "
					                                      + mode.ToString() + ")");
			}
		}

		/// <summary>
		/// Classifies CurrentGameMode through IsDoubleDoraRule(GameMode).
		/// </summary>
		public static bool IsDoubleDoraRule() {
			try {
				// An InvalidOperationException from evaluating CurrentGameMode or from the call is
				// caught below. ArgumentOutOfRangeException is not caught.
				return IsDoubleDoraRule(CurrentGameMode);
			} catch (System.InvalidOperationException) {
				// Answers false when the current mode cannot be determined, matching the other two
				// parameterless checks.
				return false;
			}
		}
	}
}
