/*
 * Sorts each GameMode into three yes/no classes: event table, high-rank table, and special
 * (limited-time) table. Each class has an overload that takes a mode and an overload that uses
 * CurrentGameMode. The mode overloads list every mode they handle explicitly, and a mode in
 * neither group throws ArgumentOutOfRangeException. The parameterless overloads turn an
 * InvalidOperationException from the lookup into false, but let the out-of-range exception
 * through. Adding a GameMode member means adding it to a group in all three switches, or these
 * checks will throw for it.
 */
namespace MJM {
	/////////////////
	// GameModeUtil //
	/////////////////
	public static partial class GameModeUtil {
		/// <summary>
		/// Returns true only for OfficialEvent4NinTonpu, OfficialEvent3NinHanchan and
		/// OfficialEvent4NinHanchan. Every other listed mode gives false, and an unlisted value
		/// throws. For example, IsEvent(GameMode.OfficialEventCIkkyoku4Nin) returns false even
		/// though the name contains "Event", because that member sits in the false group.
		/// </summary>
		public static bool IsEvent(GameMode mode) {
			// The switch has no default label, so a mode reaches the throw below only when it
			// falls in neither group. C# rejects duplicate case values, so one enum value cannot
			// sit in both groups of the same switch.
			switch(mode) {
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
				// The OfficialEventC members listed from here down, and the OfficialEventD members
				// further on, count as not an event here. Only the three plain OfficialEvent
				// members return true.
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
					// A false result here means the mode is known but is not one of the three
					// event modes. It differs from an unknown mode, which throws instead of
					// returning.
					return false;
					
				// These same three members are in the false groups of IsHighRank and
				// IsSpecialMode, so a mode that is an event is never also high rank or special.
				case GameMode.OfficialEvent4NinTonpu:
				case GameMode.OfficialEvent3NinHanchan:
				case GameMode.OfficialEvent4NinHanchan:
					return true;
			}
			
			// The message includes mode.ToString(), so an unlisted member shows its name, and an
			// integer cast to GameMode with no matching member shows the number.
			throw new System.ArgumentOutOfRangeException ("イベントかどうかの判定ができないゲームモードが渡された (mode : " + mode.ToString () + ")");
		}

		/// <summary>
		/// Runs the check on CurrentGameMode. Callers can use it without first making sure a mode
		/// is set, because an InvalidOperationException raised while reading the mode or checking
		/// it becomes false.
		/// </summary>
		public static bool IsEvent() {
			try {
				return IsEvent (CurrentGameMode);
			} catch (System.InvalidOperationException) {
				return false;
			}
		}

		/// <summary>
		/// Returns true only for the three OfficialHighRank members. All other handled modes give
		/// false, including the three OfficialEvent members, which IsEvent treats as true. For
		/// example, IsHighRank(GameMode.OfficialHighRank3NinHanchan) returns true, and
		/// IsHighRank(GameMode.OfficialDani3NinHanchan) returns false.
		/// </summary>
		public static bool IsHighRank(GameMode mode) {
			switch(mode) {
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
				// Unlike the IsEvent switch, this false group holds the event members and leaves
				// out the high-rank ones. That swap is the only difference between the two
				// groupings.
				case GameMode.OfficialEvent4NinTonpu:
				case GameMode.OfficialEvent3NinHanchan:
				case GameMode.OfficialEvent4NinHanchan:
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
					// Any mode that reaches this return is handled and is not high rank. A mode
					// newly added to GameMode but missing from both groups would skip this and
					// throw below.
					return false;
					
				// IsEvent and IsSpecialMode list these three members as false, so a high-rank mode
				// is never also an event or special mode.
				case GameMode.OfficialHighRank4NinTonpu:
				case GameMode.OfficialHighRank3NinHanchan:
				case GameMode.OfficialHighRank4NinHanchan:
					return true;
			}
			
			// The text and the mode name go into the exception message; there is no paramName.
			// Code that catches it should not rely on ParamName being set.
			throw new System.ArgumentOutOfRangeException ("上級卓かどうかの判定ができないゲームモードが渡された（mode : " + mode.ToString () + ")");
		}

		/// <summary>
		/// Uses the same pattern as the parameterless IsEvent: InvalidOperationException becomes
		/// false, and an unclassified current mode still raises ArgumentOutOfRangeException.
		/// </summary>
		public static bool IsHighRank() {
			try {
				return IsHighRank (CurrentGameMode);
			} catch (System.InvalidOperationException) {
				return false;
			}
		}

		/// <summary>
		/// Returns true for the OfficialSP and OfficialSp rule-variant members, including their
		/// WithCardItem and numbered forms. Returns false for the free, dani, event, high-rank,
		/// training, EventC and EventD members. For example,
		/// IsSpecialMode(GameMode.OfficialSPChip3NinHanchan3) returns true, while IsEvent and
		/// IsHighRank return false for the same mode.
		/// </summary>
		public static bool IsSpecialMode(GameMode mode) {
			switch(mode) {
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
				// FreeTraining4NinTonpu is grouped with the non-special modes here. IsEvent and
				// IsHighRank also return false for it, so none of the three checks is true for it.
				case GameMode.FreeTraining4NinTonpu:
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
				// OfficialDani3NinTonpu and FreePvMLeague4NinHanchan are false in all three
				// classifiers, the same as the other dani and free modes.
				case GameMode.OfficialDani3NinTonpu:
				case GameMode.FreePvMLeague4NinHanchan:
				case GameMode.OfficialEventDIkkyokuDoubleDora3Nin:
				case GameMode.OfficialEventDIkkyokuAka2Mai3Nin:
				case GameMode.OfficialEventDIkkyokuBakuDora3Nin:
					return false;
					
				// The true group here is larger than in the other two methods. The rest of the
				// false groups in IsEvent and IsHighRank land here, apart from the free, dani,
				// training, EventC and EventD members.
				case GameMode.OfficialSPKuitanNashi4NinTonpu:
				case GameMode.OfficialSPKuitanNashi3NinHanchan:
				case GameMode.OfficialSPKuitanNashi4NinHanchan:
				case GameMode.OfficialSPDeflation4NinTonpu:
				case GameMode.OfficialSPDeflation3NinHanchan:
				case GameMode.OfficialSPDeflation4NinHanchan:
				case GameMode.OfficialSPMJ4NinTonpu:
				case GameMode.OfficialSPMJ3NinHanchan:
				case GameMode.OfficialSPMJ4NinHanchan:
				// The WithCardItem variants are classified the same as their base modes in all
				// three methods. The suffix changes none of these results.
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
				case GameMode.OfficialSP10Manmochi4NinTonpu:
				case GameMode.OfficialSP10Manmochi3NinHanchan:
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
				case GameMode.OfficialSPChipWareme3NinHanchan:
				case GameMode.OfficialSPChipWareme3NinHanchan2:
				// Numbered members such as the 2 and 3 forms are separate enum values. Each must
				// be listed on its own, since the switch does not match by name prefix.
				case GameMode.OfficialSPChipWareme3NinHanchan3:
				case GameMode.OfficialSPInflation3NinHanchan3:
				case GameMode.OfficialSpAka2MaiDoubleDora3NinHanchan3:
				case GameMode.OfficialSPDoraZoushoku3NinHanchan3:
				case GameMode.OfficialSPChip3NinDoraZ3:
				case GameMode.OfficialSPChip3NinBakuDora3:
				case GameMode.OfficialSPChip3NinHanchan3:
					return true;
			}
			
			// A mode that is in IsEvent or IsHighRank but was left out of this switch would throw
			// only here. A maintainer adding a mode needs to update all three switches.
			throw new System.ArgumentOutOfRangeException ("期間限定卓かどうかの判定ができないゲームモードが渡された (mode : " + mode.ToString () + ")");
		}

		/// <summary>
		/// Gives the special-mode answer for CurrentGameMode. It returns false instead of throwing
		/// when InvalidOperationException occurs, and still lets an unclassified mode throw.
		/// </summary>
		public static bool IsSpecialMode() {
			try {
				return IsSpecialMode (CurrentGameMode);
			} catch (System.InvalidOperationException) {
				return false;
			}
		}
	}
}
