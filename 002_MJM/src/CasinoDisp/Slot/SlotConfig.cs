/*
 * Immutable setup for one slot table: its rule, bet limits, double-up odds and the symbol strips
 * for the main, free-spin and double-up reels. Readonly fields only prevent reassignment. The
 * lists and the dictionary are held by reference, and the getters return those same lists.
 */
using System.Collections.Generic;
using Prj;

namespace CasinoDisp.Slot
{
	public class SlotConfig
	{
		public readonly MJM.Casino.SlotRule Rule;
		public readonly BetParam Bet;
		public readonly ReelParam Reel;

		public SlotConfig( MJM.Casino.SlotRule rule, BetParam bet, ReelParam reel )
		{
			Rule = rule;
			Bet = bet;
			Reel = reel;
		}


		public class BetParam
		{
			/// <summary>
			/// Slot_TimeToSpin writes this value over "100000" in the table's info text.
			/// </summary>
			public readonly int WinLimit;
			public readonly int DoubleUpLimit;
			public readonly int BaseBet;
			public readonly Dictionary<SlotDefines.DoubleUpBonusID, int> DoubleUpOddsList;

			public BetParam( int winLimit, int doubleUpLimit, int baseBet, Dictionary<SlotDefines.DoubleUpBonusID, int> doubleUpOddsList )
			{
				WinLimit = winLimit;
				DoubleUpLimit = doubleUpLimit;
				BaseBet = baseBet;
				DoubleUpOddsList = doubleUpOddsList;
			}
		}
		public class ReelParam
		{
			/// <summary>
			/// Each inner list is one reel's symbols in strip order. The default main-mode layout
			/// reads at least nine main reels.
			/// </summary>
			public readonly List< List<SlotDefines.SymbolID> > MainReel;
			public readonly List< List<SlotDefines.SymbolID> > FreeSpinReel;
			/// <summary>
			/// Read as index 0 for the dealer reel and 1 to 3 for the player reels, so this needs
			/// at least four lists.
			/// </summary>
			public readonly List< List<SlotDefines.SymbolID> > DoubleUpReel;
		
			public ReelParam(
				List< List<SlotDefines.SymbolID> > mainReel,
				List< List<SlotDefines.SymbolID> > freeSpinReel,
				List< List<SlotDefines.SymbolID> > doubleUpReel )
			{
				MainReel = mainReel;
				FreeSpinReel = freeSpinReel;
				DoubleUpReel = doubleUpReel;
			}
		
			public List< List<SlotDefines.SymbolID> > GetReelSymbolList_MainMode()
			{
				return MainReel;
			}
			public List< List<SlotDefines.SymbolID> > GetReelSymbolList_FreeSpin()
			{
				return FreeSpinReel;
			}
			public List< List<SlotDefines.SymbolID> > GetReelSymbolList_DoubleUp()
			{
				return DoubleUpReel;
			}
		}
	}

}
