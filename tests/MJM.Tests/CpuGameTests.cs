using System.Linq;
using BribeVex;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace MJM.Tests
{
    public class CpuGameTests : EngineTest
    {
        /// <summary>
        /// A game against the CPUs as the menu starts one (East only, four players), the player's seat given to the
        /// game's own CPU play as its assist menu does: the first hand runs through the Game scene's sequences (deal,
        /// play, win or draw, the score screens) until the table moves on, and ends settled.
        /// </summary>
        [Fact]
        public void AHandPlaysThroughToItsSettlement()
        {
            Config.ConfigWatcher.Load();
            UserDataManager.SetData(UserDataType.GameMode, GameMode.FreeSingle4NinTonpu);
            UserDataManager.SetData(UserDataType.GameModeAttribute, GameModeAttribute.Normal);
            NpcManager.createCharacters();
            SpAPI.SetVsNetwork(false);
            SpAPI.Init(new SpAPI.VsPlayerData(0, 0, 0, 0, 1, 2, 0, 0, 0, 0, 0, 0, 0, 0, 0, "Tester", "", "", "", 0, 0, -1), false);
            Avatar.AvatarUtil.Start(0);
            DispManager.IsCpuDaiuchi = true;
            SceneManager.LoadScene("Game");
            try { for (int frame = 0; frame < 20000 && SpAPI.getTotalKyokuCount() == 0; frame++) EngineLoop.Frame(); }
            finally { DispManager.IsCpuDaiuchi = false; }

            Assert.Equal(1, SpAPI.getTotalKyokuCount());
            var score = SpAPI.GetScoreDisplayParam();
            var yaku = SpAPI.GetYakuDisplayParam();
            var ba = SpAPI.GetbaData();
            Assert.Equal(yaku == null, score.isRyukyoku);
            if (yaku != null)
            {
                var win = yaku.AgariResult.Single();
                Assert.True(win.han > 0 && win.point > 0);
                Assert.Equal(score.playerParams[win.PlayerID].beforeScore + score.paymentInfo[0].balance[win.PlayerID], ba.score[win.PlayerID]);
                Assert.True(score.paymentInfo[0].balance[win.PlayerID] >= win.point);
            }
            Assert.Equal(100000, ba.score.Sum() + ba.kyoutaku * 1000);
        }
    }
}
