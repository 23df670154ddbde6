using System.Linq;
using BribeVex;
using MJM.Casino;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace MJM.Tests
{
    /// <summary>
    /// Casino plays through their scenes, as the start's scene table holds them: the Selnolix game of blank art
    /// played by taps, and a casino scene's win jingle, which a win's demo waits for.
    /// </summary>
    public class CasinoPlayTests : EngineTest, System.IDisposable
    {
        public void Dispose() { GlobalSceneManager.DeleteCasinoGameManager(); }

        [Fact]
        public void SelnolixDrawnTileIsShownAndDiscardedByItsTap()
        {
            CasinoTests.Open(CasinoGame.SelnoLix, out var funds);
            var janq = GlobalSceneManager.GetJanQAPI();
            janq.sendSelectBetRate(0, 10);
            SceneManager.LoadScene("SelnolixGameImpl", LoadSceneMode.Additive);
            EngineLoop.Run(60);

            // the main button bets and deals; a tap on the board skips the deal's show
            InputFeed.Tap(1040, 90);
            Assert.True(EngineLoop.RunUntil(() => janq.GetSpGameHaipai() != null, 60));
            InputFeed.Tap(568, 400);
            EngineLoop.Run(120);
            // then it shoots: a tile is drawn, into the hand's last place, which its tap discards
            InputFeed.Tap(1040, 90);
            Assert.True(EngineLoop.RunUntil(() => janq.GetSpGameTsumo() != null, 60));
            int drawn = janq.GetSpGameTsumo().pai;
            EngineLoop.Run(180);
            InputFeed.Tap(880, 80);
            Assert.True(EngineLoop.RunUntil(() => janq.GetSpPlayerDahai() != null, 60));
            Assert.Equal(13, janq.GetSpPlayerDahai().pos);
            Assert.Equal(drawn, janq.GetSpPlayerDahai().sutehai);
            Assert.Equal(funds.Chip - 10, CasinoTests.End(janq).Chip);
        }

        [Fact]
        public void ASlotSceneStartedBeforeThePlaysSessionArrivesShowsItsBetButtons()
        {
            // the casino menu's file sets, as the menu loads them; the scene starts as the play opens, before its session comes
            foreach (var set in new[] { "CASINO_CMN", "CASINO_MENU" })
                typeof(AEAuthPlayer).Assembly.GetType("DraveBex.FileSets.CASINO." + set).GetMethod("LoadSync").Invoke(null, new object[] { true });
            CasinoTests.Open(CasinoGame.Slot, out _, () => SceneManager.LoadScene("TimeToSpinDouble", LoadSceneMode.Additive));
            Assert.True(EngineLoop.RunUntil(() => PlayerMovesTests.Areas().Any(a => a.Name == "CASINO/CASINO_MENU/BTN_BET_SLOT"), 120));
        }

        [Fact]
        public void CasinoWinJinglePlaysASecondThenEnds()
        {
            // the Global scene's sound manager, and a casino scene's sound object with the casino's sounds loaded into it
            SceneManager.LoadScene("Global", LoadSceneMode.Additive);
            EngineLoop.Frame();
            var sounds = new UnityEngine.GameObject("SceneSound");
            sounds.AddComponent<SceneSoundBehaviour>();
            Assert.True(SoundManager.loadSceneSE(CasinoSound.Defines.CASINO_SE_PATH));

            global::Casino.Functions.RequestWinJingle(40, false);
            EngineLoop.Run(30);
            Assert.True(global::Casino.Functions.IsWinJingleBusy);
            Assert.True(EngineLoop.RunUntil(() => !global::Casino.Functions.IsWinJingleBusy, 60));
        }
    }
}
