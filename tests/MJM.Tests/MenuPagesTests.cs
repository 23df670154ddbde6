/*
 * Drives the Menu's requests against a game server that LoginTests.StartServer runs in this
 * process. Most tests make a fresh account with SignUpAndLogIn, send one ApplicationServerAPI or
 * LocalItemDB request, and pump frames through LoginTests.Wait until the callback has set a local.
 * The constructor points MJM_SERVER_URL at that server and hooks ApplicationServerAPI.Update into
 * each frame, which is how answers reach their callbacks. Other tests call the training loaders
 * and quiz check directly, connect matching through BribeVex.SpAPI, or aim a reload at a listener
 * that never answers. Each test that changes the console, the URL or the matching state restores
 * it in a finally block.
 */
using System;
using System.IO;
using Login;
using MJM;
using MJM.Item;
using MJM.Network;
using MJM.Network.Login;
using MJM.Network.Playdata;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace MJM.Tests
{
    /// <summary>The Menu's pages, through the game's own request classes, against the server stand-in on a free port of 127.0.0.1.</summary>
    public class MenuPagesTests : EngineTest
    {
        /// <summary>
        /// The static field starts one server for the class, and all its tests share it. Each test
        /// makes its own account, so no two tests see each other's data.
        /// </summary>
        static readonly string serverUrl = LoginTests.StartServer();

        /// <summary>
        /// xUnit creates a new instance for each test, so this setup runs before every test.
        /// </summary>
        public MenuPagesTests()
        {
            Environment.SetEnvironmentVariable("MJM_SERVER_URL", serverUrl);
            Settings.ApplicationServerURL = "stand-in";
            // Without this hook ApplicationServerAPI.Update never runs inside EngineLoop.Frame,
            // and the callbacks that Wait polls for never fire.
            EngineLoop.BeforeFrame += ApplicationServerAPI.Update;
            new GameObject("Global").AddComponent<GlobalSceneManager>();
        }

        /// <summary>A new account, signed up (with play data) unless told not to, logged in.</summary>
        internal static LoginAgent SignUpAndLogIn(bool signUp = true)
        {
            string id = null, password = null;
            ApplicationServerAPI.RequestGenerateAccount((ok, status, mjmID, pw) => { id = mjmID; password = pw; });
            LoginTests.Wait(() => id != null);
            // With false, the account gets no play data and the licence is not agreed, which
            // ALoginRefusedForTheLicenceGoesOnOnceAgreed relies on.
            if (signUp)
            {
                bool created = false;
                // created is set only when both ok and made are true, so a refused creation makes
                // Wait's assert fail once its frame limit runs out.
                ApplicationServerAPI.RequestCreatePlaydata(id, password, "hanako", Region.Akita, new CharacterAvatar { Type = CharacterType.Street },
                    (ok, status, made, fox) => created = ok && made);
                LoginTests.Wait(() => created);
            }
            return LoginTests.LogIn(id, password);
        }

        [Fact]
        public void MyDataOpensItsServerPageInTheBrowser()
        {
            SignUpAndLogIn();
            // OpenBrowser reports on the console, so Console.Out is swapped for a StringWriter and
            // restored in the finally block.
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                typeof(MJM.HaiyamaSeed).Assembly.GetType("Menu.MyDataWindowPage").GetMethod("OpenBrowser").Invoke(null, null);
                // Polls up to 400 times at 5 ms each, about two seconds, because the "Browser:"
                // line can come after OpenBrowser returns.
                for (int i = 0; i < 400 && !output.ToString().Contains("Browser:"); i++) System.Threading.Thread.Sleep(5);
            }
            finally { Console.SetOut(console); }
            // The URL must start with serverUrl, so the page follows MJM_SERVER_URL and not a
            // fixed host.
            Assert.Contains("OpenURL: " + serverUrl + "mydata_view/index?ver=", output.ToString());
            Assert.Contains("Browser: 200 OK mydata_view/index", output.ToString());
        }

        [Fact]
        public void MyItemsListsTheAccountsItemLocations()
        {
            SignUpAndLogIn();
            ItemLocation[] locations = null;
            LocalItemDB.RequestItemLocationList(received => locations = received);
            LoginTests.Wait(() => locations != null);
            Assert.Contains(locations, l => l.LocationType == ItemLocationType.Closet);
        }

        [Fact]
        public void TheShopListsTheMedalExchange()
        {
            SignUpAndLogIn();
            ShopData[] shops = null;
            LocalItemDB.RequestShopList(received => shops = received);
            LoginTests.Wait(() => shops != null);
            Assert.Contains(shops, s => s.Type == ShopType.MedalExchange && s.Currency == ShopCurrency.Medal);
        }

        /// <summary>The tournament is open in the Menu, and its page gets a tournament to show (without one it goes back with an error).</summary>
        [Fact]
        public void TheTournamentPageGetsItsTournaments()
        {
            SignUpAndLogIn();
            Menu.MainMenuOpenSetting menu = null;
            ApplicationServerAPI.RequestGameModeSetting((ok, status, settings, open, guide, dani, high) => menu = open);
            LoginTests.Wait(() => menu != null);
            Assert.True(menu.IsOpen(Menu.MainModeType.TournamentV2));

            bool received = false;
            Menu.TournamentV2ModeMenuData ton = null, sanma = null;
            PlayerLeagueData league = null;
            // Of the callback's thirteen arguments, only ok, ton_, sanma_ and league4 are kept.
            ApplicationServerAPI.RequestModeData(Menu.MainModeType.TournamentV2, (ok, status, ticket, canUse, league4, league3, result4, result3, wins, ton_, tonParam, sanma_, sanmaParam) =>
            {
                received = ok; ton = ton_; sanma = sanma_; league = league4;
            });
            LoginTests.Wait(() => received);
            Assert.Equal(GameMode.OfficialDani4NinTonpu, ton.Schedule.GameMode);
            Assert.Equal(GameMode.OfficialDani3NinHanchan, sanma.Schedule.GameMode);
            Assert.NotNull(league);
        }

        [Fact]
        public void EachTrainingBookHasAChapterToPlay()
        {
            // Each of the three book directories must load exactly one chapter holding one step
            // with one page. The loader's ErrorMessage goes into the failure text.
            foreach (var book in new[] { Menu.TrainingMode.GlobalTrainingStatus.CHAPTER_DATA_ROOT_DIR_BEGINNER,
                Menu.TrainingMode.GlobalTrainingStatus.CHAPTER_DATA_ROOT_DIR_MACHIQUIZ, Menu.TrainingMode.GlobalTrainingStatus.CHAPTER_DATA_ROOT_DIR_TENSUUQUIZ })
            {
                var loader = new Training.ChapterDataLoader();
                loader.LoadFromResources(book);
                Assert.True(loader.IsLoaded, book + ": " + loader.ErrorMessage);
                var chapter = Assert.Single(loader.LoadedData);
                var step = Assert.Single(chapter.m_step_list);
                Assert.Single(step.m_page_list);
            }
        }

        /// <summary>The wait quizzes' check counts a miss for an answer judged on all its tiles: one marked wrong that names a wait and a tile that is none is right.</summary>
        [Fact]
        public void AWaitQuizAnswerIsJudgedOnAllItsTiles()
        {
            // Init, then CheckAnswer, then Finish, and GetMiss is read only after Finish.
            Training.CheckMachihaiQuiz.Init();
            Training.CheckMachihaiQuiz.CheckAnswer(new System.Collections.Generic.List<string> { "＊一＊二＊三＊四＊五＊六＊七＊八＊九＊①＊②＊③＊⑤" },
                new System.Collections.Generic.List<Training.QuizPageData.Answer> { new Training.QuizPageData.Answer("＊⑤＊東", false) });
            Training.CheckMachihaiQuiz.Finish();
            Assert.Equal(0, Training.CheckMachihaiQuiz.GetMiss());
        }

        /// <summary>
        /// An online free match: the seed of the start-up, the play authorized, the game link connected while the search
        /// runs (no opponent comes), then the search cancelled.
        /// </summary>
        [Fact]
        public void AnOnlineMatchSearchesUntilItIsCancelled()
        {
            // Clearing the static nowrand makes Boot and UpDateAtPlayAuth build the seed afresh,
            // as a fresh start-up would.
            typeof(HaiyamaSeed).GetField("nowrand", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            EngineLoop.Boot(0);
            HaiyamaSeed.UpDateAtPlayAuth();

            SignUpAndLogIn();
            bool answered = false, authorized = false;
            string host = null;
            ApplicationServerAPI.RequestPlayAuth(GameMode.FreeMulti4NinTonpu, false, null, null, null, null, string.Empty, 100, 1, 10, "mode211", null, null, null,
                (ok, status, auth, count, serial, time, rand, skip, interval, ms, chain, code, message, group, shop, url) =>
                {
                    // Authorization needs both the auth flag and the OK code. The ms argument
                    // becomes the host that SpAPI is then pointed at.
                    answered = ok; authorized = auth && code == PlayAuthStatusCode.OK; host = ms;
                });
            LoginTests.Wait(() => answered);
            Assert.True(authorized);

            // Network mode and the server name are set before InitMatchingInfo and Init. The
            // finally block calls Finish and turns network mode off, so later tests start offline.
            BribeVex.SpAPI.SetVsNetwork(true);
            BribeVex.SpAPI.SetMatchingServerName(host);
            BribeVex.SpAPI.InitMatchingInfo();
            BribeVex.SpAPI.Init(new BribeVex.SpAPI.VsPlayerData(), false);
            try
            {
                Assert.True(BribeVex.SpAPI.IsConnect());

                PlayCancelStatusCode cancelled = PlayCancelStatusCode.Unknown;
                // cancelled starts as Unknown, so Wait ends on any code the server sends back, and
                // the next assert requires OK.
                ApplicationServerAPI.RequestPlayCancel(PlayCancelReason.USER, (ok, status, code) => cancelled = code);
                LoginTests.Wait(() => cancelled != PlayCancelStatusCode.Unknown);
                Assert.Equal(PlayCancelStatusCode.OK, cancelled);
            }
            finally
            {
                BribeVex.SpAPI.Finish(false);
                BribeVex.SpAPI.SetVsNetwork(false);
            }
        }

        /// <summary>An account that has not agreed to the licence is refused with an agree key; agreeing with that key lets it log in.</summary>
        [Fact]
        public void ALoginRefusedForTheLicenceGoesOnOnceAgreed()
        {
            var refused = SignUpAndLogIn(false);
            Assert.Equal(LoginStatusCode.NG_LICENSE_AGREEMENT, refused.LoginStatusCode);
            Assert.False(string.IsNullOrEmpty(refused.LicenseAgreeKey));

            LicenseAgreementStatusCode agreed = LicenseAgreementStatusCode.Unknown;
            ApplicationServerAPI.RequestLicenseAgreement(refused.LicenseAgreeKey, (ok, status, code) => agreed = code);
            LoginTests.Wait(() => agreed != LicenseAgreementStatusCode.Unknown);
            Assert.Equal(LicenseAgreementStatusCode.OK, agreed);

            // The refused agent keeps the credentials in LoginData, which lets the same account
            // log in again after agreeing.
            var again = LoginTests.LogIn(refused.LoginData.ID, refused.LoginData.Password);
            Assert.Equal(LoginStatusCode.OK, again.LoginStatusCode);
        }

        /// <summary>
        /// The status bar's reload, left unanswered by the server: at the reloader's time-out (ten seconds of real time)
        /// its busy mask goes with it, so the screen takes touches again.
        /// </summary>
        [Fact]
        public void AnUnansweredReloadTakesItsBusyMaskAwayAtItsTimeOut()
        {
            // Port 0 picks a free port. Nothing accepts or reads on this listener, so the request
            // hangs until the reloader's own time-out ends it.
            var silent = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);  // takes the request, never answers
            silent.Start();
            Environment.SetEnvironmentVariable("MJM_SERVER_URL", "http://127.0.0.1:" + ((System.Net.IPEndPoint)silent.LocalEndpoint).Port + "/");
            // Reloader is created by reflection from its type name and disposed in the finally
            // block, along with stopping the listener and restoring the URL.
            var reloader = (IDisposable)Activator.CreateInstance(typeof(MJM.ReloadButtonImpl.ReloadButton).Assembly.GetType("MJM.ReloadButtonImpl.Reloader"));
            try
            {
                reloader.GetType().GetMethod("Reload").Invoke(reloader, null);
                // Added and removed touch areas take effect only at TouchManager.Update, so it
                // runs before each check of the areas.
                TouchWrapper.TouchManager.Update();  // as a frame of the Global scene takes the touch areas added and removed
                Assert.Contains(PlayerMovesTests.Areas(), a => a.Name == "BusyAuth");
                var begin = DateTime.Now;
                // Frames run for at most 14 seconds of real time, a margin over the time-out, and
                // the loop stops as soon as IsReloading turns false.
                while ((bool)reloader.GetType().GetProperty("IsReloading").GetValue(reloader) && DateTime.Now - begin < TimeSpan.FromSeconds(14))
                {
                    EngineLoop.Frame();
                    System.Threading.Thread.Sleep(5);
                }
                Assert.False((bool)reloader.GetType().GetProperty("IsReloading").GetValue(reloader));
                TouchWrapper.TouchManager.Update();
                Assert.DoesNotContain(PlayerMovesTests.Areas(), a => a.Name == "BusyAuth");
            }
            finally
            {
                reloader.Dispose();
                silent.Stop();
                Environment.SetEnvironmentVariable("MJM_SERVER_URL", serverUrl);
            }
        }
    }
}
