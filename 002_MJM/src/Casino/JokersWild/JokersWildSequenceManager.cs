/*
 * Poker manager whose game rule is built with the JokersWild poker rule.
 */
using MJM.Casino;

namespace Casino.JokersWild
{
    class JokersWildSequenceManager : PokerSequenceManager
    {
        public override CasinoGameRule GameRule { get { return MJM.Casino.CasinoGameRule.CreatePokerGameRule(PokerRule.JokersWild); } }
    }
}
