using MJM.Casino;

namespace Casino.TTSW
{
	/// <summary>
	/// Slot sequence for the TimeToSpinWild rule; setup comes from SlotSequenceManager.
	/// </summary>
	class TTSWSequenceManager : SlotSequenceManager
	{
		public TTSWSequenceManager()
		{
		}

		public override CasinoGameRule GameRule { get { return CasinoGameRule.CreateSlotGameRule(SlotRule.TimeToSpinWild); } }
	}
}
