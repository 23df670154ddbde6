using System.Collections.Generic;
using System.Linq;
using BribeVex;
using CasinoDisp.Card.Poker;
using CasinoDisp.Slot;
using MJM.Casino;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using Poker = BribeVex.PokerAPI;

namespace MJM.Tests
{
    /// <summary>
    /// Casino plays as the program joins them: the Global scene's GlobalSceneManager drives the
    /// casino game manager each frame, the game's API classes talk to the casino link, and the
    /// display's own classes read the answers.
    /// </summary>
    public class CasinoTests : EngineTest, System.IDisposable
    {
        const int Frames = 60;

        public void Dispose() { GlobalSceneManager.DeleteCasinoGameManager(); }

        /// <summary>Loads the Global scene and opens a casino play as the play-auth sequence does; waits for the game's config.</summary>
        static CasinoAPI Open(uint userId, CasinoGame game)
        {
            SceneManager.LoadScene("Global", LoadSceneMode.Additive);
            EngineLoop.Frame();
            CasinoGameManager.SetAuthKey(new string('A', 40));
            CasinoGameManager.SetMsHostName("127.0.0.1");
            GlobalSceneManager.CreateCasinoGameManager(userId, game);
            Assert.True(EngineLoop.RunUntil(() => GlobalSceneManager.GetCasinoAPI() != null
                && GlobalSceneManager.GetCasinoAPI().GetSpSessionData() != null
                && GlobalSceneManager.GetCasinoAPI().GetSpBetConfig() != null, Frames));
            EngineLoop.Run(5); // the rest of the config (reels, odds)
            return GlobalSceneManager.GetCasinoAPI();
        }

        static T Wait<T>(System.Func<T> answer) where T : class
        {
            Assert.True(EngineLoop.RunUntil(() => answer() != null, Frames));
            return answer();
        }

        [Fact]
        public void SlotSpinForcedToLoseHasNoWinAndForcedToWinGoesToDoubleUp()
        {
            var slot = Open(43, CasinoGame.Slot);
            slot.sendDebugCommand(SpCasino.casinoDbgCmd.DBGCMD_FORCE_LOSE, new List<int>());
            slot.sendActionBet(10);
            var lose = Wait(slot.GetSpGameResult);
            Assert.Equal(0, lose.win);
            Assert.Empty(lose.lines);
            Assert.Equal(TTS_GeneralStatus.SlotSequence.ATTRACT, ConvertFunctions.GetHeadSequence(lose.next_mode, false));

            slot.sendDebugCommand(SpCasino.casinoDbgCmd.DBGCMD_FORCE_WIN, new List<int>());
            slot.sendActionBet(10);
            var win = Wait(slot.GetSpGameResult);
            Assert.Equal(50, win.win);
            Assert.Equal(new List<int> { (int)SlotDefines.UnitLine.Middle }, win.lines);
            foreach (int reel in new[] { 3, 4, 5 })
                Assert.Equal(SlotDefines.SymbolID.BARx1, ConvertFunctions.SlotSymbolToSymbolID(win.symbols[reel]));
            Assert.Equal(TTS_GeneralStatus.SlotSequence.DOUBLE_UP, ConvertFunctions.GetHeadSequence(win.next_mode, false));
        }

        [Fact]
        public void PokerTwoPairIsPaidDoubledUpAndCollectedIntoCasinoChips()
        {
            var poker = (PokerAPI)Open(42, CasinoGame.Poker);
            int chips = poker.GetSpSessionData().cchip;
            var twoPair = new List<int> { (int)SpCasino.casinoDbgPokerHandUsage.DBG_USAGE_MAIN_GAME_DEAL,
                Poker.GetPokerSuitSymbol(Poker.PokerSuit.SPADES, Poker.PokerSymbol.CARD_5), Poker.GetPokerSuitSymbol(Poker.PokerSuit.HEARTS, Poker.PokerSymbol.CARD_5),
                Poker.GetPokerSuitSymbol(Poker.PokerSuit.SPADES, Poker.PokerSymbol.KING), Poker.GetPokerSuitSymbol(Poker.PokerSuit.HEARTS, Poker.PokerSymbol.KING),
                Poker.GetPokerSuitSymbol(Poker.PokerSuit.DIAMONDS, Poker.PokerSymbol.CARD_3) };
            poker.sendDebugCommand(SpCasino.casinoDbgCmd.DBGCMD_OVERWRITE_POKER_HAND, twoPair);
            poker.sendActionBet(10);

            var deal = new MainGameDeal(Wait(poker.GetSpPokerMainDeal));
            Assert.Equal(Poker.PokerHandName.TWO_PAIR, deal.HandName);
            Assert.Equal(new[] { true, true, true, true, false }, deal.PlayerCardInfoList.Select(c => c.IsHit).ToArray());
            Assert.Equal(chips - 10, deal.PlayerStatus.CurrentFundage.CasinoChip);

            poker.sendActionHold(deal.PlayerCardInfoList.Select(c => c.IsHit).ToArray());
            var result = new MainGameResult(Wait(poker.GetSpPokerMainResult));
            Assert.Equal(Poker.PokerHandName.TWO_PAIR, result.HandName);
            Assert.Equal(10, result.PlayerStatus.WinNum);
            Assert.Equal(Poker.PokerMode.DOUBLE, result.NextMode);

            // the double-up: the player's first card, an ace, against the dealer's three of clubs
            var doubleUp = new List<int> { (int)SpCasino.casinoDbgPokerHandUsage.DBG_USAGE_DOUBLEUP_RESULT,
                Poker.GetPokerSuitSymbol(Poker.PokerSuit.SPADES, Poker.PokerSymbol.ACE), Poker.GetPokerSuitSymbol(Poker.PokerSuit.HEARTS, Poker.PokerSymbol.CARD_2),
                Poker.GetPokerSuitSymbol(Poker.PokerSuit.DIAMONDS, Poker.PokerSymbol.CARD_7), Poker.GetPokerSuitSymbol(Poker.PokerSuit.CLUBS, Poker.PokerSymbol.CARD_9),
                Poker.GetPokerSuitSymbol(Poker.PokerSuit.HEARTS, Poker.PokerSymbol.JACK),
                Poker.GetPokerSuitSymbol(Poker.PokerSuit.CLUBS, Poker.PokerSymbol.CARD_3) };
            poker.sendDebugCommand(SpCasino.casinoDbgCmd.DBGCMD_OVERWRITE_POKER_HAND, doubleUp);
            poker.sendActionDoubleBet(10);
            var dupDeal = new DoubleUpDeal(Wait(poker.GetSpPokerDoubleDeal));
            Assert.Equal(10, dupDeal.ScoreInfo.CollectableWin);
            Assert.Equal(20, dupDeal.ScoreInfo.NextWinToTry);

            poker.sendSelectDoubleUP(0);
            var dupResult = new DoubleUpResult(Wait(poker.GetSpPokerDoubleResult));
            Assert.Equal(CasinoAPI.VsResult.VS_RSLT_WIN, dupResult.VsResult);
            Assert.Equal(0, dupResult.Selection);
            Assert.Equal(20, dupResult.PlayerStatus.WinNum);

            poker.sendCollectWin();
            var collected = Wait(poker.GetSpCollectResult);
            Assert.Equal(20, collected.win);
            Assert.Equal(chips - 10 + 20, collected.cchip);
        }

        [Fact]
        public void EndingAPlayGivesTheAuthKeyForThePlayEnd()
        {
            var slot = Open(44, CasinoGame.Slot);
            // as CasinoPlayCancelSequence does
            slot.DeleteAllSpResponseOnExitCasino();
            slot.sendEndGame();
            var finish = Wait(slot.GetSpFinishGame);
            Assert.Equal(40, finish.authKey.Length);
        }

        [Fact]
        public void SelnolixHandIsDealtDrawnDiscardedAndItsWinPaidIntoCasinoChips()
        {
            var janq = (JanQAPI)Open(46, CasinoGame.SelnoLix);
            janq.sendSelectBetRate(0, 10);
            Assert.True(EngineLoop.RunUntil(janq.IsEnableBetRate, Frames));
            var before = janq.GetSpCommonObject().usr;

            // 34m 567m 345s 678p 55p dealt by the client's debug command (tiles counted from 1), then a west wind drawn
            var hand = new List<int> { 3, 4, 5, 6, 7, 12, 13, 14, 24, 25, 26, 23, 23 };
            janq.sendDebugHaipai(hand, 0, 0, 8, false);
            janq.sendDebugTsumo(30);
            janq.sendActionStart();
            var deal = Wait(janq.GetSpGameHaipai);
            Assert.Equal(hand, deal.haipai);
            Assert.Equal(before.cchip - 10, deal.cchip);

            janq.sendActionShot(1);
            var west = Wait(janq.GetSpGameTsumo);
            Assert.Equal(30, west.pai);
            Assert.Equal(7, west.zandan);
            Assert.Equal(hand.Concat(new[] { 30 }), west.tehai);
            janq.sendActionDahai(false, 13, 30, RENVOFEN.ZENROTOR.Casino.SelnoLix.TenpaiType.Normal, new List<RENVOFEN.ZENROTOR.Casino.SelnoLix.Mentsu>());
            Assert.Equal(30, Wait(janq.GetSpPlayerDahai).sutehai);

            // 2m completes it: tsumo, pinfu, tanyao, three han, paid 4 for 1
            janq.sendDebugTsumo(2);
            janq.sendActionShot(1);
            var tsumo = Wait(janq.GetSpGameTsumo);
            janq.sendActionAgari(0, 3, 0, 0, tsumo.tehai, new List<RENVOFEN.ZENROTOR.Casino.SelnoLix.Mentsu>(),
                new List<int> { (int)Selnolix.Mahjong.YAKU.MENZENTSUMO, (int)Selnolix.Mahjong.YAKU.PINFU, (int)Selnolix.Mahjong.YAKU.TANYAO });
            var result = Wait(janq.GetSpSelnoLixResult);
            Assert.Equal(40, result.last_win);
            Assert.Equal(before.cchip - 10 + 40, result.cchip);
        }

        [Fact]
        public void BetMenuTableArrivesAndTheChosenBetIsEnabled()
        {
            var janq = (JanQAPI)Open(45, CasinoGame.SelnoLix);
            var session = janq.GetSpSessionData();
            var table = janq.GetSpBetConfig().betTable;
            Assert.Equal(new[] { 10, 20, 50, 100 }, table.Select(b => b.bet).ToArray());
            Assert.All(table, b => Assert.True(b.borderLevel <= session.level)); // BetMenu leaves these buttons unlocked

            janq.sendSelectBetRate(1, table[1].bet);
            Assert.False(janq.IsEnableBetRate());
            Assert.True(EngineLoop.RunUntil(janq.IsEnableBetRate, Frames));
        }
    }
}
