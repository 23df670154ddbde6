/*
 * Slot sequence manager whose game rule is the slot rule TimeToSpinExtreme, created anew on each
 * read.
 */
using MJM.Casino;
using UnityEngine;

namespace Casino.TTSE
{
	class TTSESequenceManager : SlotSequenceManager
	{
		public TTSESequenceManager()
		{
		}
		public override CasinoGameRule GameRule { get { return CasinoGameRule.CreateSlotGameRule(SlotRule.TimeToSpinExtreme); } }
	}
}
