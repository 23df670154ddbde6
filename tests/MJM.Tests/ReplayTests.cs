using System.Collections.Generic;
using BribeVex;
using Game;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace MJM.Tests
{
    /// <summary>A replay link, handed to the Global scene as the platform hands it, played through SpAPI's replay mode.</summary>
    public class ReplayTests : EngineTest
    {
        // East 1, dealer p0 (tenpai on PIN_2): four discards, then p0 draws PIN_2 and wins by tsumo (3 han)
        const string Link = "mjmobile://replay?V=1&B=0000&T=250_250_250_250&H=123456789aaak_bcdfghmnopqtt_23478iijluuvw_xxyyz9eerrtvw"
            + "&S=34&D=c&A=z_wtjv1zk~03";
        // East 1: p0 discards HAKU, p1 pons it and discards NAN, p2 discards PIN_5 and p1 wins on it by ron (HAKU, 1 han)
        const string RonLink = "mjmobile://replay?V=1&B=0000&T=250_250_250_250&H=111567abciipx_234efglmrruxx_889ddhnoottvv_33bbjkqqtwwyy"
            + "&S=34&D=c&A=zxP1uwn~11";
        const string UrlKey = "URLString"; // where the game keeps the link (MJM.Replay.Mobile.Settings)

        [Fact]
        public void ALinkedReplayPlaysItsHandThroughSpAPI()
        {
            SceneManager.LoadScene("Global", LoadSceneMode.Additive);
            EngineLoop.Frame();
            bool loginReset = false;
            CustomURLSchemeSetter.resetLoginSequence = () => loginReset = true; // the login sequence's part
            InputFeed.SendMessage("Global", "setURLFromCustomURLScheme", Link);
            EngineLoop.Run(3);
            try
            {
                Assert.True(loginReset);
                Assert.Equal(Link.Substring("mjmobile://".Length), PlayerPrefs.GetString(UrlKey));

                // the login's replay set-up, then the table's calls
                SpAPI.SetGSEReplay(true);
                SpAPI.Init(default(SpAPI.VsPlayerData), false);
                SpAPI.DealKyoku(SpAPI.GetOyaID());
                var hand = new int[13];
                SpAPI.GetHaipai(0, hand);
                Assert.Equal((int)PaiNum.PN_PIN_2, hand[12]);
                Assert.Equal(PaiNum.PN_SOU_3, SpAPI.GetDoraDispList()[0].paiNum);

                var discards = new List<(int, PaiNum)>();
                short winner = -1;
                PlayerAction.ActionDahaiReceiver onDahai = (id, pai, index, reach) => discards.Add((id, pai.paiNum));
                PlayerAction.ActionTsumoAgariReceiver onWin = id => winner = id;
                PlayerAction.AddActionDahaiReceiver(onDahai);
                PlayerAction.AddActionTsumoAgariReceiver(onWin);
                // each seat shows its draw, then its discard; the table draws for the next seat once all have answered
                for (int turn = 0; turn < 5; turn++)
                {
                    Assert.NotEqual(PaiNum.PN_NULL, SpAPI.DrawYamahai().paiNum);
                    SpAPI.SetReplayWait(false);
                    PlayerAction.Update();
                    SpAPI.SetReplayWait(false);
                    PlayerAction.Update();
                }
                PlayerAction.RemoveActionDahaiReceiver(onDahai);
                PlayerAction.RemoveActionTsumoAgariReceiver(onWin);

                Assert.Equal(new[] { (0, PaiNum.PN_CHUN), (1, PaiNum.PN_TON), (2, PaiNum.PN_SHA), (3, PaiNum.PN_CHUN) }, discards);
                Assert.Equal(0, winner);
                Assert.Equal(65, SpAPI.GetYamaNum());
            }
            finally
            {
                SpAPI.SetGSEReplay(false);
                PlayerPrefs.DeleteKey(UrlKey);
            }
        }

        /// <summary>The table plays a replay's call and ron (the login's replay set-up, then the Game scene) and settles the win.</summary>
        [Fact]
        public void AReplayedRonAfterAPonIsSettledAsTheWin()
        {
            Config.ConfigWatcher.Load();
            Assert.True(ReplayUtil.IsReplayURL(RonLink));
            UserDataManager.SetData(UserDataType.GameMode, GameMode.FreeSingle4NinTonpu);
            Game.Rule.SetRule();
            SpAPI.SetGSEReplay(true);
            SpAPI.Init(default(SpAPI.VsPlayerData), false);
            NpcManager.createCharacters();
            Avatar.AvatarUtil.Start((short)SpAPI.GetMyID());
            SceneManager.LoadScene("Game");
            try { for (int frame = 0; frame < 3000 && !SpAPI.IsKyokuFinish(); frame++) EngineLoop.Frame(); }
            finally { SpAPI.SetGSEReplay(false); }

            Assert.True(SpAPI.IsAgariFinish());
            var win = SpAPI.GetYakuDisplayParam().AgariResult[0];
            Assert.Equal((1, false, 1, 1000), (win.PlayerID, win.IsTsumo, win.naki.Count, win.point));
            Assert.Equal(PaiNum.PN_PIN_5, win.RonAgariPai.paiNum);
            Assert.Equal(new[] { 25000, 26000, 24000, 25000 }, SpAPI.GetbaData().score);
        }
    }
}
