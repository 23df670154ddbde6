/*
 * Concrete slot sequence manager that reports a slot game rule built from
 * SlotRule.TimeToSpinDouble, on top of the shared slot initialization.
 */
using MJM.Casino;

namespace Casino.TTSD
{
    class TTSDSequenceManager : SlotSequenceManager
    {
        public TTSDSequenceManager()
        {
        }
        #region Contents

        public override CasinoGameRule GameRule
        {
            get { return CasinoGameRule.CreateSlotGameRule(SlotRule.TimeToSpinDouble); }
        }

        #endregion /Contens
    }
}
