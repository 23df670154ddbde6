/*
 * Immutable poker settings: the rule plus a nested BetParam holding win limit, double-up limit and
 * base bet, all stored once by constructors in readonly fields.
 */
namespace CasinoDisp.Card.Poker
{
    public class PokerConfig
    {
        public readonly MJM.Casino.PokerRule PokerRule;
        public readonly BetParam Bet ;

        public PokerConfig(MJM.Casino.PokerRule rule, BetParam bet)
        {
            this.PokerRule = rule;
            this.Bet = bet;
        }

        public class BetParam
        {
            public readonly int WinLimit;
            public readonly int DoubleUpLimit;
            public readonly int BaseBet;

            public BetParam(int winLimit, int doubleUpLimit, int baseBet)
            {
                WinLimit       = winLimit;
                DoubleUpLimit  = doubleUpLimit;
                BaseBet        = baseBet;
            }
        }
    }
}
