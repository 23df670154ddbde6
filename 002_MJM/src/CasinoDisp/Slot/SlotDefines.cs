/*
 * Display-side enums for slot results, reel positions, symbols and pay lines. SymbolID and
 * DoubleUpBonusID use different numbers for the same name; for example, BARx3 is 4 as a symbol but
 * 5 as a bonus. So convert between them by name, not by cast.
 */
namespace CasinoDisp.Slot
{
	public class SlotDefines
	{
		public enum DoubleUpBonusID
		{
			NONE = 0,
			JOKER = 1,
			BLUE7 = 2,
			RED7 = 3,
			ANY7 = 4,
			BARx3 = 5,
			BARx2 = 6,
			BARx1 = 7,
		}

		public enum JokerResult{
			NONE = 0,
			FAILED = 1,
			FAILED_LONG = 2,
			SUCCESS = 3,
		}

		public enum ReelPlacement1on3
		{
			Dealer = 0,
			Player1 = 1,
			Player2 = 2,
			Player3 = 3,
		}

		public enum ReelPlacement3x3
		{
			UpperLeft,
			UpperCenter,
			UpperRight,

			MiddleLeft,
			MiddleCenter,
			MiddleRight,

			LowerLeft,
			LowerCenter,
			LowerRight,
		}
		public enum SymbolID
		{
			BLANK,
			JOKER,
			BLUE7,
			RED7,
			BARx3,
			BARx2,
			BARx1,
			CLOCK,
		}
		public enum UnitLine{
			BackSlash,
			High,
			Middle,
			Low,
			Slash,
			Left,
			Center,
			Right
		}
		
		public enum VsResult
		{
			UNKNOWN,
			DRAW,
			LOSE,
			WIN
		}
	}

}
