/*
 * Immutable stop index, symbol at that stop and lit flag for one reel of a spin result.
 */
namespace CasinoDisp.Slot
{
	public class ReelResult
	{
		public readonly int StopIndex;
		public readonly SlotDefines.SymbolID SymbolID;
		public readonly bool IsLit;

		public ReelResult( int stopIndex, SlotDefines.SymbolID symbolID, bool isLit )
		{
			StopIndex = stopIndex;
			SymbolID = symbolID;
			IsLit = isLit;
		}
	}
}
