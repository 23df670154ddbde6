using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using BribeVex;
using CasinoDisp.Card.Poker;
using CasinoDisp.Slot;
using MJM.Casino;
using MJM.Network;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using Poker = BribeVex.PokerAPI;

namespace MJM.Tests
{
    /// <summary>
    /// Casino plays as the program joins them: the Global scene's GlobalSceneManager drives the
    /// casino game manager each frame, the game's API classes talk to the casino link, and the
    /// display's own classes read the answers. Each play is an account's of the server stand-in, which keeps its funds.
    /// </summary>
    public class CasinoTests : EngineTest, System.IDisposable
    {
        const int Frames = 60;

        public void Dispose() { GlobalSceneManager.DeleteCasinoGameManager(); }

        static readonly string serverUrl = LoginTests.StartServer();

        /// <summary>
        /// A request of the game's own (ApplicationServerAPI.Request…, internal as its callers are) sent with the arguments
        /// given; what its callback receives.
        /// </summary>
        internal static object[] Request(string name, params object[] args)
        {
            var request = typeof(ApplicationServerAPI).GetMethod("Request" + name, BindingFlags.NonPublic | BindingFlags.Static);
            var callback = request.GetParameters().Last().ParameterType;
            var answer = callback.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
            object[] received = null;
            System.Action<object[]> receive = a => received = a;
            var body = Expression.Invoke(Expression.Constant(receive), Expression.NewArrayInit(typeof(object), answer.Select(p => Expression.Convert(p, typeof(object)))));
            request.Invoke(null, args.Concat(new object[] { Expression.Lambda(callback, body, answer).Compile() }).ToArray());
            LoginTests.Wait(() => received != null);
            return received;
        }

        static object Field(object o, string name) { return o.GetType().GetField(name).GetValue(o); }

        /// <summary>The account's chips and casino chips as the server stand-in keeps them, and its casino modes (casino_menu/get).</summary>
        static (int Chip, int CasinoChip) Funds(out IEnumerable<object> modes)
        {
            object menu = Request("CasinoMenuGet")[2], funds = Field(menu, "chipGoldData");
            modes = ((System.Array)Field(menu, "modeDataList")).Cast<object>();
            return ((int)Field(funds, "MJChip"), (int)Field(funds, "CasinoChip"));
        }

        /// <summary>
        /// Loads the Global scene, logs a new account in on the server stand-in and opens a play of the game's first casino
        /// mode as CasinoPlayAuthSequence does (casino_play/auth's key and host), then does what opened is given; waits
        /// for the game's config.
        /// </summary>
        internal static CasinoAPI Open(CasinoGame game, out (int Chip, int CasinoChip) funds, System.Action opened = null)
        {
            System.Environment.SetEnvironmentVariable("MJM_SERVER_URL", serverUrl);
            Settings.ApplicationServerURL = "stand-in";
            SceneManager.LoadScene("Global", LoadSceneMode.Additive);
            EngineLoop.Frame();
            var account = LoginTests.NewAccount();
            LoginTests.LogIn(account[0], account[1]);
            funds = Funds(out var modes);
            var mode = modes.First(m => ((CasinoGameRule)Field(m, "GameRule")).Game == game);
            var auth = Request("CasinoPlayAuth", Field(mode, "ID"), Field(mode, "ConfigHash"));
            Assert.True((bool)auth[2]);
            CasinoGameManager.SetAuthKey((string)auth[4]);
            CasinoGameManager.SetMsHostName((string)auth[5]);
            GlobalSceneManager.CreateCasinoGameManager((uint)NetworkSessionManager.sessionData.UserID, game);
            opened?.Invoke();
            Assert.True(EngineLoop.RunUntil(() => GlobalSceneManager.GetCasinoAPI() != null
                && GlobalSceneManager.GetCasinoAPI().GetSpSessionData() != null
                && GlobalSceneManager.GetCasinoAPI().GetSpBetConfig() != null, Frames));
            EngineLoop.Run(5); // the rest of the config (reels, odds)
            return GlobalSceneManager.GetCasinoAPI();
        }

        /// <summary>Ends the play as CasinoPlayCancelSequence does (the casino's end, then casino_play/end with the key it gives); the account's funds after it.</summary>
        internal static (int Chip, int CasinoChip) End(CasinoAPI casino)
        {
            casino.DeleteAllSpResponseOnExitCasino();
            casino.sendEndGame();
            Assert.True((bool)Request("CasinoPlayEnd", Wait(casino.GetSpFinishGame).authKey)[2]);
            return Funds(out _);
        }

        internal static T Wait<T>(System.Func<T> answer) where T : class
        {
            Assert.True(EngineLoop.RunUntil(() => answer() != null, Frames));
            return answer();
        }

        [Fact]
        public void SlotSpinForcedToLoseHasNoWinAndForcedToWinGoesToDoubleUp()
        {
            var slot = Open(CasinoGame.Slot, out var funds);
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
            Assert.Equal(funds.Chip - 20, End(slot).Chip); // both bets, from the account's chips
        }

        [Fact]
        public void SlotClockInTheCentreGrantsFreeSpinsOnTheFreeReelsThenTheMainGame()
        {
            var slot = Open(CasinoGame.Slot, out var funds);
            var reels = slot.GetSpRellConfig();
            slot.sendDebugCommand(SpCasino.casinoDbgCmd.DBGCMD_OVERWRITE_FREESPIN_NUM, new List<int> { 3 });
            // spins, each win collected as the auto spin does, until the clock stops in the centre (the stand-in's seed: the fourth)
            int bets = 0, won = 0;
            CasinoAPI.spGameResult spin;
            do
            {
                slot.sendActionBet(10);
                bets++;
                spin = Wait(slot.GetSpGameResult);
                if (spin.next_mode == CasinoAPI.SlotMode.DOUBLE) { slot.sendCollectWin(); won += Wait(slot.GetSpCollectResult).win; }
            } while (spin.next_mode != CasinoAPI.SlotMode.FREE && bets < 32);
            Assert.Equal(SlotDefines.SymbolID.CLOCK, ConvertFunctions.SpPanelToSymbolID(reels.mainReel[4].rell[spin.stop[4]]));
            Assert.Equal(TTS_GeneralStatus.SlotSequence.FREE_SPIN, ConvertFunctions.GetHeadSequence(spin.next_mode, false));
            Assert.Equal(3, spin.nb_free);

            // three free spins on the free reels, no bet taken; their wins add up to the main game's win
            int freeWins = 0;
            for (int left = 2; left >= 0; left--)
            {
                slot.sendActionBet(10);
                var free = Wait(slot.GetSpGameResult);
                Assert.Equal(left, free.nb_free);
                Assert.Equal(Enumerable.Range(0, 9).Select(r => reels.freeReel[r].rell[free.stop[r]].symbol), free.symbols);
                freeWins += free.win;
                Assert.Equal((spin.win, freeWins), (free.orig_win, free.total_win));
                spin = free;
            }
            Assert.Equal(freeWins == 0 ? CasinoAPI.SlotMode.ATTRACT : CasinoAPI.SlotMode.DOUBLE, spin.next_mode);
            Assert.Equal(funds.Chip + funds.CasinoChip - 10 * bets + won, spin.mjchip + spin.cchip);
            End(slot);
        }

        [Fact]
        public void PokerTwoPairIsPaidDoubledUpAndCollectedIntoCasinoChips()
        {
            var poker = (PokerAPI)Open(CasinoGame.Poker, out var funds);
            var twoPair = new List<int> { (int)SpCasino.casinoDbgPokerHandUsage.DBG_USAGE_MAIN_GAME_DEAL,
                Poker.GetPokerSuitSymbol(Poker.PokerSuit.SPADES, Poker.PokerSymbol.CARD_5), Poker.GetPokerSuitSymbol(Poker.PokerSuit.HEARTS, Poker.PokerSymbol.CARD_5),
                Poker.GetPokerSuitSymbol(Poker.PokerSuit.SPADES, Poker.PokerSymbol.KING), Poker.GetPokerSuitSymbol(Poker.PokerSuit.HEARTS, Poker.PokerSymbol.KING),
                Poker.GetPokerSuitSymbol(Poker.PokerSuit.DIAMONDS, Poker.PokerSymbol.CARD_3) };
            poker.sendDebugCommand(SpCasino.casinoDbgCmd.DBGCMD_OVERWRITE_POKER_HAND, twoPair);
            poker.sendActionBet(10);

            var deal = new MainGameDeal(Wait(poker.GetSpPokerMainDeal));
            Assert.Equal(Poker.PokerHandName.TWO_PAIR, deal.HandName);
            Assert.Equal(new[] { true, true, true, true, false }, deal.PlayerCardInfoList.Select(c => c.IsHit).ToArray());
            Assert.Equal(funds.Chip - 10, deal.PlayerStatus.CurrentFundage.MjChip); // no casino chips yet: the bet is the chips'

            poker.sendActionHold(deal.PlayerCardInfoList.Select(c => c.IsHit).ToArray());
            var result = new MainGameResult(Wait(poker.GetSpPokerMainResult));
            Assert.Equal(Poker.PokerHandName.TWO_PAIR, result.HandName);
            Assert.Equal(10, result.PlayerStatus.WinNum);
            Assert.Equal(Poker.PokerMode.DOUBLE, result.NextMode);

            // the double-up: the player's third card, a seven, against the dealer's three of clubs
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

            poker.sendSelectDoubleUP(2);
            var dupResult = new DoubleUpResult(Wait(poker.GetSpPokerDoubleResult));
            Assert.Equal(CasinoAPI.VsResult.VS_RSLT_WIN, dupResult.VsResult);
            Assert.Equal(2, dupResult.Selection);
            Assert.Equal(20, dupResult.PlayerStatus.WinNum);

            poker.sendCollectWin();
            var collected = Wait(poker.GetSpCollectResult);
            Assert.Equal(20, collected.win);
            Assert.Equal(funds.CasinoChip + 20, collected.cchip);
            Assert.Equal((funds.Chip - 10, funds.CasinoChip + 20), End(poker));
        }

        [Fact]
        public void SelnolixHandIsDealtDrawnDiscardedAndItsWinPaidIntoCasinoChips()
        {
            var janq = (JanQAPI)Open(CasinoGame.SelnoLix, out var funds);
            janq.sendSelectBetRate(0, 10);
            Assert.True(EngineLoop.RunUntil(janq.IsEnableBetRate, Frames));

            // 34m 567m 345s 678p 55p dealt by the client's debug command (tiles counted from 1), then a west wind drawn
            var hand = new List<int> { 3, 4, 5, 6, 7, 12, 13, 14, 24, 25, 26, 23, 23 };
            janq.sendDebugHaipai(hand, 0, 0, 8, false);
            janq.sendDebugTsumo(30);
            janq.sendActionStart();
            var deal = Wait(janq.GetSpGameHaipai);
            Assert.Equal(hand, deal.haipai);
            Assert.Equal(funds.Chip - 10, deal.mjchip);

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
            Assert.Equal(funds.CasinoChip + 40, result.cchip);
            Assert.Equal((funds.Chip - 10, funds.CasinoChip + 40), End(janq));
        }

        [Fact]
        public void BetMenuTableArrivesAndTheChosenBetIsEnabled()
        {
            var janq = (JanQAPI)Open(CasinoGame.SelnoLix, out _);
            var session = janq.GetSpSessionData();
            var table = janq.GetSpBetConfig().betTable;
            Assert.Equal(new[] { 10, 20, 50, 100 }, table.Select(b => b.bet).ToArray());
            Assert.All(table, b => Assert.True(b.borderLevel <= session.level)); // BetMenu leaves these buttons unlocked

            janq.sendSelectBetRate(0, table[0].bet);
            Assert.True(EngineLoop.RunUntil(janq.IsEnableBetRate, Frames));
            janq.sendSelectBetRate(1, table[1].bet); // another bet: not enabled until the server answers it
            Assert.False(janq.IsEnableBetRate());
            Assert.True(EngineLoop.RunUntil(janq.IsEnableBetRate, Frames));
        }

        /// <summary>A string as the casino link writes it (its byte count, then its bytes four to a word) and reads it back.</summary>
        static string WrittenAndRead(System.Action<List<int>> write)
        {
            var words = new List<int>();
            write(words);
            Assert.True(new RENVOFEN.ZENROTOR.Casino.DeserializeArgs(words, words.Count * 4).GetString(out string read));
            return read;
        }

        [Fact]
        public void AStringThatDoesNotFillItsLastWordIsReadBackWhole()
        {
            Assert.Equal("abcde", WrittenAndRead(w => RENVOFEN.ZENROTOR.Casino.Serialize.conv(w, "abcde")));
        }

        [Fact]
        public void AGameStringWithAnAccentedLetterIsReadBackWhole()
        {
            Assert.Equal("Noël", WrittenAndRead(w => RENVOFEN.ZENROTOR.Casino.SelnoLix.Serialize.conv(w, "Noël")));
        }
    }
}
