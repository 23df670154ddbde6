/*
 * Supplies the base casino sequence manager with a game rule by calling CreatePokerGameRule for
 * Jacks or Better on each read.
 */
namespace Casino.JacksOrBetter
{
    internal class JacksOrBetterSequenceManager : CasinoSequenceManager
    {
        public JacksOrBetterSequenceManager():
            base()
        {
        }

        public override MJM.Casino.CasinoGameRule GameRule { get { return MJM.Casino.CasinoGameRule.CreatePokerGameRule(MJM.Casino.PokerRule.JacksOrBetter); } }
    }
}
