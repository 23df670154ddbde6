/*
 * Poker manager whose game rule is built with the JokersDouble poker rule.
 */
using MJM.Casino;

namespace Casino.JokersDouble
{
    class JokersDoubleSequenceManager : PokerSequenceManager
    {
        public override CasinoGameRule GameRule { get { return MJM.Casino.CasinoGameRule.CreatePokerGameRule(PokerRule.JokersDouble); } }
    }
}
