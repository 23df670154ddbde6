using System;
using System.Linq;
using Menu;
using MJM.Network;
using MJM.Network.Playdata;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace MJM.Tests
{
    /// <summary>Tournament entry through the game's own request classes, against a server stand-in that gives new accounts one entry ticket.</summary>
    public class TournamentEntryTests : EngineTest
    {
        static readonly string serverUrl = LoginTests.StartServer("--entry-tickets", "1");

        public TournamentEntryTests()
        {
            Environment.SetEnvironmentVariable("MJM_SERVER_URL", serverUrl);
            Settings.ApplicationServerURL = "stand-in";
            EngineLoop.BeforeFrame += ApplicationServerAPI.Update;
            new GameObject("Global").AddComponent<GlobalSceneManager>();
        }

        static Tuple<TournamentV2ModeMenuData, TournamentV2ModeMenuParam, TournamentV2ModeMenuData, TournamentV2ModeMenuParam> Tournaments()
        {
            Tuple<TournamentV2ModeMenuData, TournamentV2ModeMenuParam, TournamentV2ModeMenuData, TournamentV2ModeMenuParam> got = null;
            ApplicationServerAPI.RequestModeData(MainModeType.TournamentV2, (ok, status, ticket, canUse, league4, league3, result4, result3, wins, ton, tonParam, sanma, sanmaParam) =>
                got = Tuple.Create(ton, tonParam, sanma, sanmaParam));
            LoginTests.Wait(() => got != null);
            return got;
        }

        static PlayAuthStatusCode PlayAuth(TournamentV2ModeMenuData tournament)
        {
            var answer = PlayAuthStatusCode.Unknown;
            int mode = GameModeUtil.ToModeNumber(tournament.Schedule.GameMode);
            ApplicationServerAPI.RequestPlayAuth(tournament.Schedule.GameMode, false, null, null, null, null, string.Empty, 100, 1, 10, "mode" + mode, null, null, tournament.Schedule,
                (ok, status, auth, count, serial, time, rand, skip, interval, ms, chain, code, message, group, shop, url) => answer = code);
            LoginTests.Wait(() => answer != PlayAuthStatusCode.Unknown);
            return answer;
        }

        /// <summary>
        /// The ticket held is spent on the four-player tournament's entry, which the mode page then shows, and its play is
        /// authorized; the three-player one offers a ticket for gold that the account lacks, and its play is refused.
        /// </summary>
        [Fact]
        public void TheTicketHeldEntersOneTournamentAndGoldBuysNoOther()
        {
            MenuPagesTests.SignUpAndLogIn();
            var before = Tournaments();
            Assert.Equal(TournamentV2ModeMenuParam.EntryStat.NONE, before.Item2.EntryStatus);
            Assert.Equal(1, before.Item2.UserTicketNum);
            Assert.Equal(0, before.Item2.SellTicketNum);

            bool? spent = null;
            int left = -1;
            ApplicationServerAPI.RequestTournamentV2SpendEntryTicket(before.Item1.Schedule.TournamentID, before.Item1.Schedule.CurrentStageID, (ok, status, done, after, text) =>
            {
                spent = ok && done; left = after;
            });
            LoginTests.Wait(() => spent.HasValue);
            Assert.True(spent.Value);
            Assert.Equal(0, left);

            var after = Tournaments();
            Assert.Equal(TournamentV2ModeMenuParam.EntryStat.JOINED, after.Item2.EntryStatus);
            Assert.Equal(TournamentV2ModeMenuParam.EntryStat.NONE, after.Item4.EntryStatus);
            Assert.Equal(1, after.Item4.SellTicketNum);

            var bought = TournamentV2BuyEntryTicketResponseCode.Unknown;
            int tickets = -1;
            ApplicationServerAPI.RequestTournamentV2BuyEntryTicket(after.Item3.Schedule.TournamentID, after.Item3.Schedule.CurrentStageID, after.Item4.SellTicketNum, after.Item4.TotalTicketPrice,
                (ok, status, code, ticketsAfter, gold, chips, text) => { bought = code; tickets = ticketsAfter; });
            LoginTests.Wait(() => bought != TournamentV2BuyEntryTicketResponseCode.Unknown);
            Assert.Equal(TournamentV2BuyEntryTicketResponseCode.NG_INSUFFICIENT_FUNDS, bought);
            Assert.Equal(0, tickets);

            Assert.Equal(PlayAuthStatusCode.OK, PlayAuth(after.Item1));
            Assert.Equal(PlayAuthStatusCode.NG_TOURNAMENT_ILLEGAL_ID, PlayAuth(after.Item3));
        }

        /// <summary>
        /// The page of a tournament entered, for an account with no pro selected, shows the pro panel; back in the main menu
        /// (MainMenu, 60,30), the panel is gone with the page.
        /// </summary>
        [Fact]
        public void TheProPanelOfAnEnteredTournamentGoesWithItsPage()
        {
            var account = MenuPagesTests.SignUpAndLogIn().LoginData;
            LoginTests.LogIn(account.ID, account.Password);  // the day's second login, which has no login bonus to show
            var tournament = Tournaments().Item1.Schedule;
            bool? spent = null;
            ApplicationServerAPI.RequestTournamentV2SpendEntryTicket(tournament.TournamentID, tournament.CurrentStageID, (ok, status, done, after, text) => spent = ok && done);
            LoginTests.Wait(() => spent.HasValue);

            // the Global scene and the menu's file sets, as the login leaves them for the Menu
            UnityEngine.Object.Destroy(GameObject.Find("Global"));
            EngineLoop.Frame();
            SceneManager.LoadScene("Global", LoadSceneMode.Additive);
            var files = new[] { "MENU.GAME_OFFLINE", "EVENT.EVENT_BUTTON", "MENU.EXCHANGE" }.Select(name => typeof(HaiyamaSeed).Assembly.GetType("DraveBex.FileSets." + name)).ToList();
            files.ForEach(set => set.GetMethod("Load").Invoke(null, new object[] { true }));
            LoginTests.Wait(() => files.All(set => (bool)set.GetProperty("IsLoaded").GetValue(null)));
            MenuSequenceManager.RequestForceMainMenu();  // the main menu first, not the mode menu of a game played before
            SceneManager.LoadScene("Menu");
            Func<int> panels = () => UnityEngine.Object.FindObjectsOfType<DraveBex.AEPlayer>().Count(player => player && player.gameObject.name == "TOUR_PRO");
            Func<string, bool> shown = name => PlayerMovesTests.Areas().Any(area => area.Name == name);
            Action settle = () => { for (int i = 0; i < 200; i++) { EngineLoop.Frame(); System.Threading.Thread.Sleep(5); } };
            foreach (var at in new[] { new Vector2(701, 267), new Vector2(418, 320), new Vector2(328, 290) })  // the training offer's No (at a first start), Tournament, its page
            {
                settle();
                InputFeed.Tap(at);
            }
            LoginTests.Wait(() => shown("MENU/GAME_ONLINE/TOUR_BTN"));
            Assert.Equal(1, panels());
            settle();
            InputFeed.Tap(60, 30);
            LoginTests.Wait(() => shown("MENU/GAME_OFFLINE/MAIN_BUTTON_TOUR"));
            Assert.Equal(0, panels());
        }
    }
}
