/*
 * Translates the server API's slot enums (symbols, panels, combo names and modes) into the
 * display's own enums, and picks the starting display sequence for a mode. Each method is a
 * standalone switch with no shared state. Values a switch does not list fall back to a neutral
 * result (NONE or BLANK) instead of throwing. So an unexpected API value shows up as a blank
 * symbol, no joker result or no bonus.
 */
using CasinoDisp;


namespace CasinoDisp.Slot
{
	public class ConvertFunctions
	{
		/// <summary>
		/// Only the three clock-outcome symbols carry a joker result: FAIL1 gives FAILED, FAIL2
		/// gives FAILED_LONG and SUCCESS gives SUCCESS. A plain SYMBOL_CLOCK or any other symbol
		/// gives NONE.
		/// </summary>
		public static SlotDefines.JokerResult SlotSymbolToJokerResullt (BribeVex.CasinoAPI.SlotSymbol in_symbol)
		{
			switch (in_symbol) {
			case BribeVex.CasinoAPI.SlotSymbol.SYMBOL_CLOCK_FAIL1:
				return SlotDefines.JokerResult.FAILED;
			case BribeVex.CasinoAPI.SlotSymbol.SYMBOL_CLOCK_FAIL2:
				return SlotDefines.JokerResult.FAILED_LONG;
			case BribeVex.CasinoAPI.SlotSymbol.SYMBOL_CLOCK_SUCCESS:
				return SlotDefines.JokerResult.SUCCESS;
			default:
				return SlotDefines.JokerResult.NONE;
			}
		}
		/// <summary>
		/// Reads only the panel's symbol field, so the result always equals
		/// SlotSymbolToJokerResullt for that symbol.
		/// </summary>
		public static SlotDefines.JokerResult SpPanelToJokerResullt (BribeVex.CasinoAPI.spPanel in_panel)
		{
			return SlotSymbolToJokerResullt( in_panel.symbol );
		}


		/// <summary>
		/// All four clock variants collapse to CLOCK, so the success or failure of a clock must be
		/// read through SlotSymbolToJokerResullt instead. SYMBOL_MAX and any unlisted value give
		/// BLANK.
		/// </summary>
		public static SlotDefines.SymbolID SlotSymbolToSymbolID (BribeVex.CasinoAPI.SlotSymbol in_symbol)
		{
			switch (in_symbol) {
			case BribeVex.CasinoAPI.SlotSymbol.SYMBOL_CLOCK_FAIL1:
				return SlotDefines.SymbolID.CLOCK;
			case BribeVex.CasinoAPI.SlotSymbol.SYMBOL_CLOCK_FAIL2:
				return SlotDefines.SymbolID.CLOCK;
			case BribeVex.CasinoAPI.SlotSymbol.SYMBOL_CLOCK_SUCCESS:
				return SlotDefines.SymbolID.CLOCK;
			case BribeVex.CasinoAPI.SlotSymbol.SYMBOL_CLOCK:
				return SlotDefines.SymbolID.CLOCK;
			case BribeVex.CasinoAPI.SlotSymbol.SYMBOL_JOKER:
				return SlotDefines.SymbolID.JOKER;
			case BribeVex.CasinoAPI.SlotSymbol.SYMBOL_BER_1:
				return SlotDefines.SymbolID.BARx1;
			case BribeVex.CasinoAPI.SlotSymbol.SYMBOL_BER_2:
				return SlotDefines.SymbolID.BARx2;
			case BribeVex.CasinoAPI.SlotSymbol.SYMBOL_BER_3:
				return SlotDefines.SymbolID.BARx3;
			case BribeVex.CasinoAPI.SlotSymbol.SYMBOL_7BLUE:
				return SlotDefines.SymbolID.BLUE7;
			case BribeVex.CasinoAPI.SlotSymbol.SYMBOL_7RED:
				return SlotDefines.SymbolID.RED7;
			case BribeVex.CasinoAPI.SlotSymbol.SYMBOL_BLANK:
				return SlotDefines.SymbolID.BLANK;
			case BribeVex.CasinoAPI.SlotSymbol.SYMBOL_MAX:
				return SlotDefines.SymbolID.BLANK;
			}
			return SlotDefines.SymbolID.BLANK;//this is not suppose to happen
		}
		/// <summary>
		/// Same mapping as the static SlotSymbolToJokerResullt. Because it is an instance method,
		/// calling it needs a ConvertFunctions object.
		/// </summary>
		public SlotDefines.JokerResult SlotSymbolToJokerResult (BribeVex.CasinoAPI.SlotSymbol in_symbol)
		{
			switch (in_symbol) {
			case BribeVex.CasinoAPI.SlotSymbol.SYMBOL_CLOCK_FAIL1:
				return SlotDefines.JokerResult.FAILED;
			case BribeVex.CasinoAPI.SlotSymbol.SYMBOL_CLOCK_FAIL2:
				return SlotDefines.JokerResult.FAILED_LONG;
			case BribeVex.CasinoAPI.SlotSymbol.SYMBOL_CLOCK_SUCCESS:
				return SlotDefines.JokerResult.SUCCESS;
			default:
				return SlotDefines.JokerResult.NONE;
			}
		}
		/// <summary>
		/// Reads only the panel's symbol field; for example, a panel holding SYMBOL_CLOCK_FAIL2
		/// gives CLOCK.
		/// </summary>
		public static SlotDefines.SymbolID SpPanelToSymbolID (BribeVex.CasinoAPI.spPanel in_panel)
		{
			return SlotSymbolToSymbolID( in_panel.symbol );
		}


		/// <summary>
		/// The API name RAD7 maps to RED7. ANYBAR has no bonus ID here, so it yields NONE, the same
		/// as NONE itself and any unlisted value.
		/// </summary>
		public static SlotDefines.DoubleUpBonusID SlotComboNameToDoubleUpBonusID (BribeVex.CasinoAPI.SlotComboName in_combo)
		{
			switch (in_combo) {
			case BribeVex.CasinoAPI.SlotComboName.DJP:
				return SlotDefines.DoubleUpBonusID.JOKER;
			case BribeVex.CasinoAPI.SlotComboName.BLUE7:
				return SlotDefines.DoubleUpBonusID.BLUE7;
			case BribeVex.CasinoAPI.SlotComboName.RAD7:
				return SlotDefines.DoubleUpBonusID.RED7;
			case BribeVex.CasinoAPI.SlotComboName.ANY7:
				return SlotDefines.DoubleUpBonusID.ANY7;
			case BribeVex.CasinoAPI.SlotComboName.BAR3:
				return SlotDefines.DoubleUpBonusID.BARx3;
			case BribeVex.CasinoAPI.SlotComboName.BAR2:
				return SlotDefines.DoubleUpBonusID.BARx2;
			case BribeVex.CasinoAPI.SlotComboName.BAR1:
				return SlotDefines.DoubleUpBonusID.BARx1;
			case BribeVex.CasinoAPI.SlotComboName.NONE:
				return SlotDefines.DoubleUpBonusID.NONE;
			case BribeVex.CasinoAPI.SlotComboName.ANYBAR:
				return SlotDefines.DoubleUpBonusID.NONE;
			}
			return SlotDefines.DoubleUpBonusID.NONE;//this is not suppose to happen
		}
		/// <summary>
		/// Only ATTRACT and COLLECT look at in_is_doubleup. For example, COLLECT with true gives
		/// COLLECT_DOUBLE_UP, while MAIN with true still gives MAIN. Unlisted modes give NONE.
		/// </summary>
		public static TTS_GeneralStatus.SlotSequence GetHeadSequence (BribeVex.CasinoAPI.SlotMode in_mode, bool in_is_doubleup)
		{
			switch (in_mode) {
			case BribeVex.CasinoAPI.SlotMode.ATTRACT:
			{
				if( in_is_doubleup ){
					return TTS_GeneralStatus.SlotSequence.ATTRACT_DOUBLE_UP;
				}else {
					return TTS_GeneralStatus.SlotSequence.ATTRACT;
				}
			}
			case BribeVex.CasinoAPI.SlotMode.COLLECT:
			{
				if( in_is_doubleup ){
					return TTS_GeneralStatus.SlotSequence.COLLECT_DOUBLE_UP;
				}else {
					return TTS_GeneralStatus.SlotSequence.COLLECT;
				}
			}
			case BribeVex.CasinoAPI.SlotMode.MAIN:
				return TTS_GeneralStatus.SlotSequence.MAIN;
			case BribeVex.CasinoAPI.SlotMode.DOUBLE:
				return TTS_GeneralStatus.SlotSequence.DOUBLE_UP;
			case BribeVex.CasinoAPI.SlotMode.FREE:
				return TTS_GeneralStatus.SlotSequence.FREE_SPIN;
			case BribeVex.CasinoAPI.SlotMode.NONE:
				return TTS_GeneralStatus.SlotSequence.NONE;
			}
			return TTS_GeneralStatus.SlotSequence.NONE;
		}

	}
}
