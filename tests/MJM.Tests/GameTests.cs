/*
 * Tests the mahjong rules and game-side helpers. Hands are built from tile lists and checked for
 * shanten and ron through MahjongAnalyze; other tests cover a call made after a kan was weighed on
 * a copy, furiten across table updates, tsumogiri tracking in GameParameters, pop messages, and a
 * challenge card icon's composition. The commentary test first calls LoadCommentaryVoices. It
 * writes zip files into the add-on sound cache in the form of the downloaded bundles, then runs
 * the voice list loader and the comment voice loader frame by frame through Until. Its finally
 * block disposes the manager and the loaded sounds and deletes that cache.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Commentary;
using MJM;
using Sound;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace MJM.Tests
{
    public class GameTests : EngineTest
    {
        /// <summary>
        /// Wraps each tile in a PaiData, in the order given, and builds the hand from that list.
        /// </summary>
        static Tehai Hand(params PaiNum[] tiles)
        {
            var list = new List<PaiData>();
            foreach (var t in tiles) list.Add(new PaiData(t));
            return new Tehai(list);
        }

        /// <summary>
        /// 1–9 man make three runs and three 1 sou make a triplet, so these 12 tiles are four
        /// complete sets. Adding one more tile leaves a hand that waits only for that tile's pair.
        /// </summary>
        static readonly PaiNum[] Ittsu = { PaiNum.PN_MAN_1, PaiNum.PN_MAN_2, PaiNum.PN_MAN_3, PaiNum.PN_MAN_4, PaiNum.PN_MAN_5, PaiNum.PN_MAN_6,
                                           PaiNum.PN_MAN_7, PaiNum.PN_MAN_8, PaiNum.PN_MAN_9, PaiNum.PN_SOU_1, PaiNum.PN_SOU_1, PaiNum.PN_SOU_1 };

        /// <summary>
        /// The calculation must succeed. The result is the overall shanten, and the work is
        /// returned so that callers can read its normal and seven-pairs parts.
        /// </summary>
        static int Shanten(Tehai hand, out NORLATEC.ShantenWork work)
        {
            work = new NORLATEC.ShantenWork();
            Assert.True(new MahjongAnalyze().NorlatecChkShantenCalcOnly(hand, work));
            return work.shanten;
        }

        [Fact]
        public void HandsAreAnalysedForTheirShanten()
        {
            NORLATEC.ShantenWork work;
            var tenpai = new List<PaiNum>(Ittsu) { PaiNum.PN_PIN_2 };
            // 12 set tiles plus one 2 pin is tenpai (0); a second 2 pin completes the pair and the
            // hand (-1).
            Assert.Equal(0, Shanten(Hand(tenpai.ToArray()), out work));

            var complete = new List<PaiNum>(tenpai) { PaiNum.PN_PIN_2 };
            Assert.Equal(-1, Shanten(Hand(complete.ToArray()), out work));

            // Six pairs and a lone Chun are one tile from seven pairs but far from a normal hand.
            // The overall shanten of 0 comes from the seven-pairs count.
            var pairs = Hand(PaiNum.PN_MAN_1, PaiNum.PN_MAN_1, PaiNum.PN_MAN_4, PaiNum.PN_MAN_4, PaiNum.PN_SOU_2, PaiNum.PN_SOU_2, PaiNum.PN_PIN_7,
                             PaiNum.PN_PIN_7, PaiNum.PN_TON, PaiNum.PN_TON, PaiNum.PN_HAKU, PaiNum.PN_HAKU, PaiNum.PN_CHUN);
            Assert.Equal(0, Shanten(pairs, out work));
            Assert.Equal(0, work.shanten_chitoi);
            Assert.True(work.shanten_normal > 0);
        }

        [Fact]
        public void OnlyTheWaitingTileWinsByRon()
        {
            var analyze = new MahjongAnalyze();
            var table = new Game.Bakyou(NORLATEC.MahjongDefine.Kaze.Ton, NORLATEC.MahjongDefine.Kaze.Nan, 1);
            var hand = Hand(new List<PaiNum>(Ittsu) { PaiNum.PN_PIN_2 }.ToArray());

            var win = new NORLATEC.AgariResult();
            // The 2 pin completes the only pair, so the wait is TANKI and the hand scores. The 3
            // pin is not waited on, so the result has no points and no yaku.
            analyze.NorlatecChkAgariRon(table, hand, new PaiData(PaiNum.PN_PIN_2), false, win);
            Assert.Equal(NORLATEC.MachiType.TANKI, win.m_type);
            Assert.True(win.han > 0 && win.point > 0);

            var miss = new NORLATEC.AgariResult();
            analyze.NorlatecChkAgariRon(table, hand, new PaiData(PaiNum.PN_PIN_3), false, miss);
            Assert.Equal(0, miss.point);
            Assert.Equal(0, miss.nb_yaku);
        }

        /// <summary>A concealed kan weighed on a copy of the hand (as the players do before the kan) leaves the hand's own call slots as they were.</summary>
        [Fact]
        public void AKanTriedOnACopyOfTheHandLeavesTheHandsCallsAlone()
        {
            // The hand holds four 1 man, and the kan pattern uses those four. The Ankan is made on
            // new Tehai(hand) and must succeed. The pon is then made on the original hand, using
            // its first pon option for the 2 pin.
            var hand = Hand(PaiNum.PN_MAN_1, PaiNum.PN_MAN_1, PaiNum.PN_MAN_1, PaiNum.PN_MAN_1, PaiNum.PN_PIN_2, PaiNum.PN_PIN_2, PaiNum.PN_SOU_3,
                            PaiNum.PN_SOU_4, PaiNum.PN_SOU_5, PaiNum.PN_SOU_6, PaiNum.PN_SOU_7, PaiNum.PN_SOU_8, PaiNum.PN_TON);
            var kan = new NakiPattern();
            for (int i = 0; i < 4; i++) kan.pai[i] = new PaiData(PaiNum.PN_MAN_1);
            Assert.True(new Tehai(hand).Ankan(NORLATEC.MahjongDefine.Kaze.Ton, kan));

            var called = new PaiData(PaiNum.PN_PIN_2);
            Assert.True(hand.Pon(NORLATEC.MahjongDefine.Kaze.Nan, called, hand.ChkPonEnable(called)[0]));
            // The tiles past hand.Count are the call slots. They must hold only the three 2 pin of
            // the pon, with nothing from the kan made on the copy.
            Assert.Equal(new[] { PaiNum.PN_PIN_2, PaiNum.PN_PIN_2, PaiNum.PN_PIN_2 }, hand.GetAllPaiList().Skip(hand.Count).Select(pai => pai.paiNum));
        }

        [Fact]
        public void ATileLetPassMakesTheWaitFuritenUntilTheOwnDraw()
        {
            var table = new Game.Bakyou(NORLATEC.MahjongDefine.Kaze.Ton, NORLATEC.MahjongDefine.Kaze.Nan, 1);
            var hand = Hand(new List<PaiNum>(Ittsu) { PaiNum.PN_PIN_2 }.ToArray());
            // Each call runs a fresh ron check for the 2 pin against the table's current state, so
            // only the table updates between calls can change the furiten flag.
            System.Func<bool> furiten = () =>
            {
                var result = new NORLATEC.AgariResult();
                new MahjongAnalyze().NorlatecChkAgariRon(table, hand, new PaiData(PaiNum.PN_PIN_2), false, result);
                return result.furiten;
            };

            table.UpdateOnSutehai(0, new PaiData(PaiNum.PN_PIN_2), false, 60);
            Assert.False(furiten());        // the discard being judged
            table.UpdateOnTumo(2, 59);
            Assert.True(furiten());         // let pass, the play moved on
            table.UpdateOnTumo(1, 58);
            Assert.False(furiten());        // the own draw ends it
        }

        /// <summary>
        /// Leaves the commentary voices in the add-on cache as the downloader does (a voice list and one
        /// bundle for the host, one for the commentator), then loads them through the game's loaders.
        /// </summary>
        static void LoadCommentaryVoices(params CVID[] voices)
        {
            // The Global scene and a SoundManager are set up first, with a frame after each so
            // that their startup runs before the loaders use them.
            SceneManager.LoadScene("Global", LoadSceneMode.Additive);
            EngineLoop.Frame();
            new GameObject("SoundManager").AddComponent<SoundManager>(); // the game's sound object (no scene of the start's table holds it yet)
            EngineLoop.Frame();

            var group = AddonSoundInfo.SoundGroup.COMMENTARY;
            string cache = AddonSoundUtil.GetCachePath(group), suffix = MJM.AssetBundleUtil.Functions.GetAssetBundleSuffix();
            if (Directory.Exists(cache)) Directory.Delete(cache, true);
            Directory.CreateDirectory(cache);
            // Each voice's file name comes from its entry in the voice data, for the manager's
            // current host and commentator.
            var names = voices.Select(v => Datas.VoiceDataArray.First(d => d.Id == v).GetFileName(Manager.CurrentHost, Manager.CurrentCommentator)).ToArray();
            var list = new System.Text.StringBuilder();
            // Substring(5) drops the first five characters, giving "_h_default" and
            // "_c_f_default". Each voice goes into the bundle whose suffix its name ends with.
            // Each bundle becomes a zip with one .wav entry per voice, all holding the same short
            // text, and a block in the list naming the bundle, a size of 100 and an asset path for
            // each of its voices.
            foreach (var bundle in new[] { "voice_h_default", "voice_c_f_default" })
            {
                var mine = names.Where(n => n.EndsWith(bundle.Substring(5))).ToArray();
                list.Append("AssetName: " + bundle + "\nFileSize: 100\nAssets:\n");
                foreach (var n in mine) list.Append("- Assets/COMMENTARY/VOICE/" + n + ".wav\n");
                Zip(Path.Combine(cache, bundle + suffix), mine.Select(n => n + ".wav"), "RIFF\0\0\0\0WAVE");
            }
            // The voice list is zipped as a bundle of its own, with one .txt entry holding the
            // text built above.
            string listName = AddonSoundUtil.GetVoiceListFileName(group);
            Zip(Path.Combine(cache, listName + suffix), new[] { listName + ".txt" }, list.ToString());

            // The list must be loaded before the comment voices are read from the downloaded
            // resources; each loader is waited on through Until.
            AddonSoundVoiceListLoader.LoadVoiceList(group);
            Assert.True(Until(() => AddonSoundVoiceListLoader.IsVoiceListLoaded(group)), "the voice list bundle was not read from the cache (file:/// + absolute path through WWW)");
            var loader = new CommentVoiceLoader();
            loader.LoadFromDLResources();
            Assert.True(Until(() => loader.IsDLDone));
            Assert.True(loader.IsReady);
        }

        /// <summary>Frames until the condition holds; the cache files are read by WWW on a worker thread, so frames wait for it.</summary>
        static bool Until(System.Func<bool> condition)
        {
            // Runs up to 3000 frames with a 1 ms sleep after each. The condition is checked once
            // more on return, so a condition that becomes true during the last frame still counts.
            for (int i = 0; i < 3000 && !condition(); i++) { EngineLoop.Frame(); System.Threading.Thread.Sleep(1); }
            return condition();
        }

        /// <summary>
        /// ZipArchiveMode.Create opens a new file and fails if one already exists; the cache folder
        /// was just recreated empty, so none does. Every entry gets the same content.
        /// </summary>
        static void Zip(string path, IEnumerable<string> entries, string content)
        {
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
                foreach (var e in entries)
                    using (var w = new StreamWriter(zip.CreateEntry(e).Open())) w.Write(content);
        }

        /// <summary>The commentary counts the discard of the tile just drawn as a tsumogiri, not as a karagiri (the same tile out of the hand).</summary>
        [Fact]
        public void DiscardingTheDrawnTileIsNoKaragiri()
        {
            // Only seat 0 needs a player. The same PaiData that was drawn is then discarded, which
            // must count as a tsumogiri and leave the karagiri count at 0.
            var players = new Game.Player.PlayerBase[4];
            players[0] = new Game.Player.TsumogiriCPUPlayer(0, NORLATEC.MahjongDefine.Kaze.Ton, NORLATEC.MahjongDefine.Kaze.Ton, 0, false);
            var table = new GameParameters(GameParameters.StartupMode.Default);
            table.setBaseParameters(new Game.BaManager(NORLATEC.MahjongDefine.Kaze.Ton, 0), players);
            table.resetOnInitKyoku();
            var drawn = new PaiData(PaiNum.PN_PIN_2);
            table.onTsumo(0, drawn, ObjDisp.TSUMO_LEVEL.NORMAL);
            table.onDahai(0, drawn, false, true);
            Assert.True(table.LatestDahaiInfo.IsTsumogiri);
            Assert.False(table.LatestDahaiInfo.IsKaragiri);
            Assert.Equal(0u, table.MyKaragiriCount);
        }

        /// <summary>A pop message cancelled while it is shown (the game's end) is shown no longer.</summary>
        [Fact]
        public void ACancelledPopMessageIsNoLongerShown()
        {
            // Requesting the +1 message for the Score scene makes the box show "+1". Cancelling
            // the box makes IsPopBox false.
            var pop = new MJM.CardItem.CardItemIcon.PopMessageManager();
            pop.RequestMessage(MJM.CardItem.CardItemIcon.PopScene.Score, MJM.CardItem.CardItemIcon.PopMessage.MessagePlusOne);
            Assert.Equal("+1", pop.PopMessage(MJM.CardItem.CardItemIcon.PopScene.Score));
            Assert.True(pop.IsPopBox());
            pop.CancelPopBox();
            Assert.False(pop.IsPopBox());
        }

        /// <summary>A challenge card's icon is its rarity's composition for the place it stands in: the game's in a game, the Menu's in the Menu.</summary>
        [Fact]
        public void AChallengeIconShowsTheCompositionOfItsPlace()
        {
            // The USERCARD file set is loaded synchronously through reflection and unloaded in
            // finally, even if an assertion fails.
            var files = typeof(AEAuthPlayer).Assembly.GetType("DraveBex.FileSets.CARD.USERCARD");
            files.GetMethod("LoadSync").Invoke(null, new object[] { true });
            try
            {
                var screen = new GameObject("screen").AddComponent<AEAuthScreenManager>();
                var card = new MJM.CardItem.CardItemChallenge(1, 1, MJM.CardItem.CardType.Challenge, "c", "c", MJM.Item.ItemRarity.Rare,
                    MJM.CardItem.TargetMode.OfficialTonpu, 0, "", MJM.CardItem.CardDifficulty._1, false, MJM.CardItem.ChallengeType.AgariCount,
                    10, 3, "", "", null, null, null, null);
                // A Rare card must give the SILVER composition, prefixed GAME_ in the game and
                // MENU_ in the Menu. Each icon is disposed before the next place is tried.
                foreach (var place in new[] { MJM.CardItem.IconType.Game, MJM.CardItem.IconType.Menu })
                {
                    var icon = new MJM.CardItem.CardItemIconChallenge(card, 10, place, screen);
                    icon.Start();
                    Assert.Equal(place == MJM.CardItem.IconType.Game ? "GAME_CHALLENGE_SILVER" : "MENU_CHALLENGE_SILVER", icon.GetPlayer.composition.name);
                    icon.Dispose();
                }
            }
            finally { files.GetMethod("Unload").Invoke(null, null); }
        }

        /// <summary>The opening judge names the round from the table the commentary reads (Manager.GameParam's BaManager).</summary>
        [Fact]
        public void OpeningCommentaryAnnouncesTheRoundOnTheTable()
        {
            // Two rounds are opened in turn. East 1 with no honba plays H_TON_1_KYOKU once. Then
            // BaManagerOverWrite sets South 3 with two honba, which plays H_NAN_3_KYOKU and
            // H_2_HONBA once each. The East 1 count is back to 0 by then, because the counts only
            // cover the hand that onInitKyoku started.
            try
            {
                LoadCommentaryVoices(CVID.H_TON_1_KYOKU, CVID.H_NAN_3_KYOKU, CVID.H_2_HONBA, CVID.C_ALL_NOTEN);
                Manager.Create();
                Assert.NotNull(Manager.GameParam);
                // The seats are left as null entries; the opening commentary runs with no players
                // set.
                var players = new Game.Player.PlayerBase[4];

                // the first hand of the game: East 1, no honba
                Manager.GameParam.setBaseParameters(new Game.BaManager(NORLATEC.MahjongDefine.Kaze.Ton, 0), players);
                Manager.onInitKyoku();
                Manager.onKyokuKaimaku();
                Assert.Equal(1u, Manager.getNumOfVoicePlayedInKyoku(CVID.H_TON_1_KYOKU));
                Assert.Equal(0u, Manager.getNumOfVoicePlayedInKyoku(CVID.H_NAN_3_KYOKU));
                Assert.Equal(0u, Manager.getNumOfVoicePlayedInKyoku(CVID.H_2_HONBA));

                // South 3 with two honba, as the table's data arrives from the game link
                var ba = new Game.BaManager(NORLATEC.MahjongDefine.Kaze.Ton, 0);
                ba.BaManagerOverWrite(new BribeVex.SpAPI.BaData { ba_kaze = (int)NORLATEC.MahjongDefine.Kaze.Nan, kyoku = 3, honba = 2 });
                Manager.GameParam.setBaseParameters(ba, players);
                Manager.onInitKyoku();
                Manager.onKyokuKaimaku();
                Assert.Equal(0u, Manager.getNumOfVoicePlayedInKyoku(CVID.H_TON_1_KYOKU));
                Assert.Equal(1u, Manager.getNumOfVoicePlayedInKyoku(CVID.H_NAN_3_KYOKU));
                Assert.Equal(1u, Manager.getNumOfVoicePlayedInKyoku(CVID.H_2_HONBA));
            }
            finally
            {
                // Cleanup disposes the manager and the loaded sounds, then deletes the cache, so
                // later tests start without these voices.
                Manager.Dispose();
                CommentVoiceLoader.DisposeLoadedSounds();
                string cache = AddonSoundUtil.GetCachePath(AddonSoundInfo.SoundGroup.COMMENTARY);
                if (Directory.Exists(cache)) Directory.Delete(cache, true);
            }
        }
    }
}
