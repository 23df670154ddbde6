/*
 * Holds the state shared through one poker session: the fixed config, player status, display and
 * the deal, hold info, main-game result and double-up result. Only Config is readonly; every other
 * field can be replaced.
 */
namespace CasinoDisp.Card.Poker
{
    public class PokerGeneralStatus
    {
        public Defines.CasinoPlayerStatus PlayerStatus;
        public readonly PokerConfig Config;
        public PokerDispBase DispBase;
        public MainGameDeal      MainGameDeal;
        public MainGameHoldInfo  MainGameHoldInfo;
        public MainGameResult    MainGameResult;
        public DoubleUpResult    DoubleUpResult;

        public PokerGeneralStatus(PokerConfig config, Defines.CasinoPlayerStatus playerStatus, PokerDispBase dispBase)
        {
            this.Config = config;
            this.PlayerStatus = playerStatus;
            this.DispBase = dispBase;
        }
    }
}
