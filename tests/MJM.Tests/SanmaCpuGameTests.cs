using System.Linq;
using BribeVex;
using NORLATEC;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace MJM.Tests
{
    /// <summary>The three-player game against the CPUs (GameMode.FreeSingle3NinHanchan), its rule set as the menu sets it.</summary>
    public class SanmaCpuGameTests : EngineTest
    {
        static void SetMode(GameMode mode)
        {
            UserDataManager.SetData(UserDataType.GameMode, mode);
            UserDataManager.SetData(UserDataType.GameModeAttribute, GameModeAttribute.Normal);
            Game.Rule.SetRule();
        }

        static void Init()
        {
            SpAPI.SetVsNetwork(false);
            SpAPI.Init(new SpAPI.VsPlayerData(0, 0, 0, 0, 1, 2, 0, 0, 0, 0, 0, 0, 0, 0, 0, "Tester", "", "", "", 0, 0, -1), false);
        }

        /// <summary>
        /// The half game, the player's seat played by the game's own CPU play: each hand is settled among the three
        /// players (a tsumo paid as the three-player rule counts it), and the game ends after South to the Result scene.
        /// </summary>
        [Fact]
        public void AHalfGamePlaysToTheResult()
        {
            Config.ConfigWatcher.Load();
            SetMode(GameMode.FreeSingle3NinHanchan);
            NpcManager.createCharacters();
            Init();
            Avatar.AvatarUtil.Start(0);
            DispManager.IsCpuDaiuchi = true;
            SceneManager.LoadScene("Game");
            Game.ScoreDisplayParam last = SpAPI.GetScoreDisplayParam(); // a score of an earlier game is not this one's
            int hands = 0;
            try
            {
                for (int frame = 0; frame < 200000 && SceneManager.GetActiveScene().name != "Result"; frame++)
                {
                    if (frame % 60 == 0) InputFeed.Tap(1076, 110); // the skip button of a mangan's win screen
                    EngineLoop.Frame();
                    var score = SpAPI.GetScoreDisplayParam();
                    if (score == null || score == last) continue;
                    last = score;
                    hands++;
                    var ba = SpAPI.GetbaData();
                    Assert.Equal(new[] { 0, 1, 2 }, score.playerParams.Select(p => p.playerID));
                    Assert.Equal(105000, ba.score.Take(3).Sum() + ba.kyoutaku * 1000);
                    Assert.True(ba.ba_kaze <= (int)MahjongDefine.Kaze.Nan);
                    var yaku = SpAPI.GetYakuDisplayParam();
                    if (score.isRyukyoku) continue;
                    var win = yaku.AgariResult.Single();
                    Assert.True(win.han > 0);
                    if (!win.IsTsumo) continue;
                    foreach (var payer in score.playerParams.Where(p => p.playerID != win.PlayerID))
                    {
                        int pay = Utility.GET_OTHER_PAY_TUMO(true, win.myKaze == MahjongDefine.Kaze.Ton, payer.beforeKaze == MahjongDefine.Kaze.Ton,
                            yaku.Honba, win.fu, win.han, win.yakuman);
                        Assert.Equal(-pay, score.paymentInfo[0].balance[payer.playerID]);
                    }
                }
            }
            finally
            {
                DispManager.IsCpuDaiuchi = false;
                SetMode(GameMode.FreeSingle4NinTonpu);
            }

            Assert.Equal("Result", SceneManager.GetActiveScene().name);
            Assert.True(SpAPI.IsGameFinish());
            Assert.True(hands >= 6);
            Assert.Equal(new[] { 1, 2, 3 }, Enumerable.Range(0, 3).Select(p => SpAPI.getPDplayer(p).rank).OrderBy(r => r));
        }

        /// <summary>
        /// Player 3's seat is the empty one: whoever deals, its wind is North and the three players' winds run East,
        /// South, West past it; the wall (no 2-8 of characters) deals thirteen tiles to each of the three alone; the
        /// three start on 35000.
        /// </summary>
        [Fact]
        public void ThreePlayersAreDealtAndSeatedPastTheEmptySeat()
        {
            SetMode(GameMode.FreeSingle3NinHanchan);
            try
            {
                Init();
                Assert.Equal(35000, SpAPI.GetbaData().score[2]);
                for (int oya = 0; oya < 3; oya++)
                {
                    SpAPI.DealKyoku(oya);
                    Assert.Equal((int)MahjongDefine.Kaze.Pei, SpAPI.GetKaze(3));
                    for (int d = 0; d < 3; d++) Assert.Equal(d, SpAPI.GetKaze((oya + d) % 3));
                    var tiles = new int[13];
                    for (int p = 0; p < 3; p++)
                    {
                        SpAPI.GetHaipai(p, tiles);
                        Assert.All(tiles, t => Assert.True(Utility.CHK_PN((PaiNum)(t & 0x3f)) && ((t & 0x3f) < (int)PaiNum.PN_MAN_2 || (t & 0x3f) > (int)PaiNum.PN_MAN_8)));
                    }
                    SpAPI.GetHaipai(3, tiles);
                    Assert.All(tiles, t => Assert.Equal((int)PaiNum.PN_NULL, t));
                    Assert.Equal(108 - 14 - 3 * 13, SpAPI.GetYamaNum());
                }
            }
            finally { SetMode(GameMode.FreeSingle4NinTonpu); }
        }
    }
}
