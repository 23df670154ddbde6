using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using BribeVex;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace MJM.Tests
{
    /// <summary>
    /// The player's own moves in a game against the CPUs (East only, four players), touched on the screen as the player
    /// touches them. Each deal is the one that the matching draws for the README's MJM_RANDOM_SEED.
    /// </summary>
    public class PlayerMovesTests : EngineTest
    {
        /// <summary>The touch areas that the scenes of tests before left (a logo over the screen, queued or standing) go.</summary>
        internal static void ClearTouchAreas()
        {
            TouchWrapper.TouchManager.Update();
            foreach (var area in Areas().ToList()) TouchWrapper.TouchManager.RemoveTouchArea(area);
            TouchWrapper.TouchManager.Update();
        }

        static void Deal(int seed)
        {
            // the seat's CPU play is off and the assist menu closed, as a program starts
            DispManager.IsCpuDaiuchi = DispManager.IsCpuDaiuchiOld = DispManager.ReqCpuDaiuchi = GameConsole.IsAssistMenuOpen = false;
            Config.ConfigWatcher.Load();
            UserDataManager.SetData(UserDataType.GameMode, GameMode.FreeSingle4NinTonpu);
            UserDataManager.SetData(UserDataType.GameModeAttribute, GameModeAttribute.Normal);
            SpAPI.SetVsNetwork(false);
            UnityEngine.Random.InitState(seed);
            NpcManager.createCharacters();
            int seed1 = UnityEngine.Random.Range(0, int.MaxValue), seed2 = UnityEngine.Random.Range(0, int.MaxValue);
            SpAPI.Init(new SpAPI.VsPlayerData(0, 0, 0, 0, seed1, seed2, 0, 0, 0, 0, 0, 0, 0, 0, 0, "Tester", "", "", "", 0, 0, -1), false);
            Avatar.AvatarUtil.Start(0);
            SceneManager.LoadScene("Game");
        }

        /// <summary>The touch areas on the screen, as --show lists them.</summary>
        internal static System.Collections.Generic.IEnumerable<TouchWrapper.TouchArea> Areas(object group = null)
        {
            group = group ?? typeof(TouchWrapper.TouchManager).GetField("touchAreaRoot", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            if (group is TouchWrapper.TouchArea area) { yield return area; yield break; }
            foreach (var child in (IList)group.GetType().GetProperty("Children").GetValue(group))
                foreach (var leaf in Areas(child)) yield return leaf;
        }

        /// <summary>Where the touch area of that name stands (the rightmost of a name); null where none.</summary>
        static Vector2? Where(string name)
        {
            var rects = Areas().Where(area => area.Name == name && area.Collider.ColliderRect.width > 0).Select(area => area.Collider.ColliderRect.center);
            return rects.Any() ? rects.OrderBy(at => at.x).Last() : null;
        }

        /// <summary>
        /// The player's moves in turn: a tile ("PN_…", or "" for the drawn one) is touched twice (raised, then discarded)
        /// once the player may discard; a button once it shows.
        /// </summary>
        static void Play(params string[] moves)
        {
            foreach (var move in moves)
            {
                bool tile = move.Length == 0 || move.StartsWith("PN_");
                Func<Vector2?> at = () => move.Length > 0 ? Where(move) : Where(PaiData.PaiNumToString((PaiNum)SpAPI.Paidata2Idx(DispManager.getMyRefPlayerTehai().GetTehai().Last())));
                Assert.True(EngineLoop.RunUntil(() => (!tile || GameConsole.checkEnableConsoleDahai()) && at() != null, 6000), "no " + move);
                EngineLoop.Run(20);
                for (int touch = tile ? 2 : 1; touch > 0; touch--) { InputFeed.Tap(at().Value); EngineLoop.Run(20); }
            }
        }

        static string Shown()
        {
            var area = (Game.Console.TehaiArea2D)typeof(GameConsole).GetField("m_tehai", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            return string.Join(" ", area.getPai2D_Array().Select(pai => pai.getPaiNum()));
        }

        static string Held()
        {
            return string.Join(" ", DispManager.getMyRefPlayerTehai().GetTehai().Select(pai => (PaiNum)SpAPI.Paidata2Idx(pai)));
        }

        [Fact]
        public void ATouchedTileIsTheOneDiscardedAndTheShownHandIsTheHeldOne()
        {
            Deal(247);
            Play("", "PN_HATSU");
            Assert.True(EngineLoop.RunUntil(() => DispManager.getMyRefPlayerTehai().Count == 13, 600));
            Assert.DoesNotContain(DispManager.getMyRefPlayerTehai().GetTehai(), pai => pai.paiNum == PaiNum.PN_HATSU);
            // the drawn tile (the 8 of bamboo) goes into its place in the hand, as the hand is shown
            var sorted = new Tehai(DispManager.getMyRefPlayerTehai());
            sorted.Sort();
            Assert.Equal(string.Join(" ", sorted.GetTehai().Select(pai => (PaiNum)SpAPI.Paidata2Idx(pai))), Held());
            Assert.Equal(Held(), Shown());
        }

        [Fact]
        public void AChiTakesItsTilesOutOfTheShownHandAndPlayGoesOn()
        {
            Deal(247);
            Play("", "PN_HATSU", "CHI_LOOP", "PN_HAKU");
            var hand = DispManager.getMyRefPlayerTehai();
            Assert.Equal(NORLATEC.NakiType.CHI, hand.naki[0].type);
            Assert.True(EngineLoop.RunUntil(() => hand.Count == 10, 600));
            Assert.Equal(Held(), Shown());
        }

        [Fact]
        public void APonTakesItsTilesOutOfTheShownHandAndPlayGoesOn()
        {
            Deal(13);
            Play("", "PON_LOOP", "PN_SOU_2");
            var hand = DispManager.getMyRefPlayerTehai();
            Assert.Equal(NORLATEC.NakiType.PON, hand.naki[0].type);
            Assert.True(EngineLoop.RunUntil(() => hand.Count == 10, 600));
            Assert.Equal(Held(), Shown());
        }

        static Game.YakuDisplayParam.YakuAgariResult Won()
        {
            Assert.True(EngineLoop.RunUntil(() => SpAPI.IsKyokuFinish(), 6000));
            var win = SpAPI.GetYakuDisplayParam().AgariResult.Single();
            var score = SpAPI.GetScoreDisplayParam();
            Assert.Equal(0, win.PlayerID);
            Assert.True(win.han > 0 && score.paymentInfo[0].balance[0] >= win.point);
            Assert.Equal(score.playerParams[0].beforeScore + score.paymentInfo[0].balance[0], SpAPI.GetbaData().score[0]);
            return win;
        }

        [Fact]
        public void ARiichiIsDeclaredAndWonByRon()
        {
            Deal(13);
            Play("", "CANCEL_LOOP", "PN_SOU_7", "", "", "", "REACH_LOOP", "PN_SOU_2", "AGARI_LOOP");
            var win = Won();
            Assert.True(win.isReach && !win.IsTsumo);
            Assert.Equal(PaiNum.PN_NAN, win.RonAgariPai.paiNum);
        }

        [Fact]
        public void AWinByTsumo()
        {
            Deal(10);
            Play("PN_NAN", "", "", "PN_TON", "CANCEL_LOOP", "", "", "CANCEL_LOOP", "", "CANCEL_LOOP", "", "", "REACH_LOOP", "PN_MAN_3", "AGARI_LOOP");
            Assert.True(Won().IsTsumo);
        }

        /// <summary>
        /// The seat's CPU play, asked for from the assist menu, plays the hand to its end (a ron, settled with the yaku
        /// of the CPU play's hand) and is taken back in the next hand, where the player discards again.
        /// </summary>
        [Fact]
        public void TheSeatsCpuPlayWinsAHandAndIsTakenBack()
        {
            Deal(15);
            Assert.True(EngineLoop.RunUntil(GameConsole.checkEnableConsoleDahai, 3000));
            try
            {
                Play("SETTING_ASSIST_ON_LOOP", "ASSIST_DAISO_ON_LOOP", "\u3000 ＯＫ \u3000");
                Assert.True(Won().han > 0);
                Assert.True(EngineLoop.RunUntil(() => SpAPI.getTotalKyokuCount() == 1, 3000));
                Play("代走解除", "");
            }
            finally { DispManager.IsCpuDaiuchi = false; }
            Assert.True(EngineLoop.RunUntil(() => DispManager.getMyRefPlayerTehai().Count == 13, 600));
            Assert.Equal(Held(), Shown());
        }

        /// <summary>
        /// The table's information views, in the README's deal of seed 13 (the player discarding his draws and declining
        /// the calls): p3's riichi puts a touch area on his side of the centre console, where the table's camera shows
        /// the table; a long press there marks the hand's tiles that he has discarded (his riichi tile, the 5 of
        /// characters), a tap on the console switches it to the score differences, and in the next hand, the player not
        /// first, the reversal button's window holds the conditions for first place.
        /// </summary>
        [Fact]
        public void TheTablesInformationViews()
        {
            Deal(13);
            Func<Func<bool>, bool> discarding = done => EngineLoop.RunUntil(() =>
            {
                if (Time.frameCount % 30 == 0) InputFeed.Tap(Time.frameCount % 60 == 0 ? new Vector2(1076, 110) : new Vector2(1000, 300));
                return done();
            }, 9000);
            Assert.True(discarding(() => Where("Genbutsu3") != null));
            // on the table: between the hand and the screen's top, above the call buttons (y 300), his side on the left
            var console = Where("CenterConsole").Value;
            Assert.True(console.y > 300 && Where("Genbutsu3").Value.x < console.x);
            var tehai = (Game.Console.TehaiArea2D)typeof(GameConsole).GetField("m_tehai", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            InputFeed.Tap(Where("Genbutsu3").Value, 30);
            EngineLoop.Run(20);
            Assert.Contains(PaiNum.PN_MAN_5, tehai.getPai2D_Array().Where(pai => pai.IsGenbutsu).Select(pai => pai.getPaiNum()));
            InputFeed.Tap(console);
            EngineLoop.Run(20);
            var center = (Game.Console.CenterConsole3D)typeof(GameConsole).GetField("m_center_console", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Assert.Equal(Game.Console.CenterConsole3D.DispMode.SCORE_DIFF, center.dispMode);
            Assert.True(discarding(GameConsole.isGyakutenDispEnable));
            Play("SETTING_ASSIST_ON_LOOP");
            InputFeed.Tap(Where("ASSIST_TOP_ON_LOOP").Value, 30);
            EngineLoop.Run(10);
            var window = typeof(GameConsole).GetField("m_top_kakutoku_window", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var auth = (DraveBex.AEPlayer)window.GetType().GetField("m_window_auth", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window);
            Assert.True(auth.videoActive);
            for (int seat = 1; seat <= 3; seat++)
                Assert.NotEmpty(((AEWidget.Footage.FontFootage)DraveBex.AEFunctions.FindLayer(auth.gameObject, seat + "__POS").FindLayerByName("CONDITIONS__TEXT").sourceItem).Text);
        }

        [Fact]
        public void LeavingAGameReturnsToTheMenu()
        {
            Deal(247);
            Play("", "SETTING_CHUDAN_ON_LOOP", "\u3000 ＯＫ \u3000");
            // the Menu's page of the CPU games (the page the game was started from), not its error dialog
            Assert.True(EngineLoop.RunUntil(() => Where("MENU/GAME_OFFLINE/CPU_BTN_TON") != null, 600));
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        }
    }
}
