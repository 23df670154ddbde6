using System.Linq;
using Selnolix.Mahjong;
using UnityEngine;
using Xunit;

namespace MJM.Tests
{
    /// <summary>The Selnolix mini-game's mahjong: a finished hand judged for its yaku, and a hand's waits.</summary>
    public class SelnolixTests : EngineTest
    {
        /// <summary>One point a yaku, limit hands (SUANKO and above, but not KAZOE) marked as such, as the game's yaku table.</summary>
        static YakuInfos Table()
        {
            var table = ScriptableObject.CreateInstance<YakuInfos>();
            table.mDatas = new YakuData[48];
            for (int i = 0; i < table.mDatas.Length; i++)
            {
                bool yakuman = i >= (int)YAKU.SUANKO && i <= (int)YAKU.CHIHO;
                table.mDatas[i] = new YakuData { mName = ((YAKU)i).ToString(), mScore = 1, mYakuman = yakuman };
            }
            return table;
        }

        static Pai[] Tiles(params PaiId[] ids)
        {
            return ids.Select((id, i) => new Pai(id, i)).ToArray();
        }

        static YAKU[] Yaku(int[] flag)
        {
            return System.Enum.GetValues(typeof(YAKU)).Cast<YAKU>().Where(y => y != YAKU.None && JudgeYaku.isFlag(flag, y)).ToArray();
        }

        // 234m 567m 345s 678p 55p without its last tile; the drawn tile goes in slot 13
        static readonly PaiId[] Hand13 =
        {
            PaiId.MANZU_3, PaiId.MANZU_4, PaiId.MANZU_5, PaiId.MANZU_6, PaiId.MANZU_7,
            PaiId.SOZU_3, PaiId.SOZU_4, PaiId.SOZU_5, PaiId.PINZU_6, PaiId.PINZU_7, PaiId.PINZU_8, PaiId.PINZU_5, PaiId.PINZU_5,
        };

        static readonly PaiId[] Orphans =
        {
            PaiId.MANZU_1, PaiId.MANZU_9, PaiId.SOZU_1, PaiId.SOZU_9, PaiId.PINZU_1, PaiId.PINZU_9,
            PaiId.TON, PaiId.NAN, PaiId.SHAH, PaiId.PE, PaiId.HAKU, PaiId.HATU, PaiId.CYUN,
        };

        [Fact]
        public void DrawnHandIsJudgedForItsYakuAndPoints()
        {
            AgariPattern pattern;
            var ryanmen = Tiles(Hand13.Concat(new[] { PaiId.MANZU_2 }).ToArray());
            var flag = JudgeYaku.checkYaku(Table(), ryanmen, new[] { (int)PaiId.TON }, false, out pattern);
            Assert.Equal(new[] { YAKU.MENZENTSUMO, YAKU.PINFU, YAKU.TANYAO }, Yaku(flag));
            Assert.Equal(3, JudgeYaku.getMaxPoint());
            Assert.Equal(AGARI.ANKO0, pattern.type);

            // the same tiles won on the middle of 2-3-4 (a closed wait) lose pinfu; the pair as dora adds two
            var kanchan = Tiles(new[] { PaiId.MANZU_2, PaiId.MANZU_4 }.Concat(Hand13.Skip(2)).Concat(new[] { PaiId.MANZU_3 }).ToArray());
            flag = JudgeYaku.checkYaku(Table(), kanchan, new[] { (int)PaiId.PINZU_5 }, false, out pattern);
            Assert.Equal(new[] { YAKU.MENZENTSUMO, YAKU.TANYAO, YAKU.DORA }, Yaku(flag));
            Assert.Equal(2, JudgeYaku.getDoraCount());
            Assert.Equal(4, JudgeYaku.getMaxPoint());
        }

        [Fact]
        public void SevenPairsOfTerminalsAndHonorsAreJudgedAllTerminalsAndHonors()
        {
            AgariPattern pattern;
            var pairs = Tiles(PaiId.MANZU_1, PaiId.MANZU_1, PaiId.MANZU_9, PaiId.MANZU_9, PaiId.SOZU_1, PaiId.SOZU_1, PaiId.SOZU_9,
                              PaiId.SOZU_9, PaiId.PINZU_1, PaiId.PINZU_1, PaiId.PINZU_9, PaiId.PINZU_9, PaiId.TON, PaiId.TON);
            var flag = JudgeYaku.checkYaku(Table(), pairs, new[] { (int)PaiId.MANZU_5 }, false, out pattern);
            Assert.Equal(new[] { YAKU.MENZENTSUMO, YAKU.HONROTO, YAKU.CHITOITSU }, Yaku(flag));
        }

        [Fact]
        public void ThirteenOrphansAreALimitHandAndTheThirteenWayWaitIsItsDouble()
        {
            AgariPattern pattern;
            var thirteenWay = Tiles(Orphans.Concat(new[] { PaiId.CYUN }).ToArray());
            var flag = JudgeYaku.checkYaku(Table(), thirteenWay, new[] { (int)PaiId.MANZU_5 }, false, out pattern);
            Assert.Equal(new[] { YAKU.KOKUSHIJUSAMMEMMACHI }, Yaku(flag));
            Assert.Equal(JudgeYaku.YAKUMAN_POINT, JudgeYaku.getMaxPoint());
            Assert.Equal(AGARI.KOKUSI, pattern.type);

            // a pair of 1m held and 中 drawn: the single wait
            var single = Tiles(new[] { PaiId.MANZU_1 }.Concat(Orphans.Take(12)).Concat(new[] { PaiId.CYUN }).ToArray());
            flag = JudgeYaku.checkYaku(Table(), single, new[] { (int)PaiId.MANZU_5 }, false, out pattern);
            Assert.Equal(new[] { YAKU.KOKUSHIMUSO }, Yaku(flag));
        }

        [Fact]
        public void WaitsOfAThirteenTileHandAreFound()
        {
            // 34m 567m 345s 678p 55p waits on 2m, 5m and 8m
            var waits = SearchAgariPai.SearchAgari(Tiles(Hand13));
            Assert.Equal(new[] { (int)PaiId.MANZU_2, (int)PaiId.MANZU_5, (int)PaiId.MANZU_8 },
                         Enumerable.Range(0, waits.Length).Where(i => waits[i]).ToArray());

            // thirteen different orphans wait on each of them
            waits = SearchAgariPai.SearchAgari(Tiles(Orphans));
            Assert.Equal(Orphans.Select(p => (int)p).OrderBy(i => i).ToArray(),
                         Enumerable.Range(0, waits.Length).Where(i => waits[i]).ToArray());

            // two tiles away from ready: no wait
            var far = Hand13.ToArray();
            far[0] = PaiId.TON; far[5] = PaiId.HAKU;
            Assert.DoesNotContain(true, SearchAgariPai.SearchAgari(Tiles(far)));

            // twelve orphans and a simple tile: the missing orphan completes nothing
            Assert.DoesNotContain(true, SearchAgariPai.SearchAgari(Tiles(Orphans.Take(12).Concat(new[] { PaiId.MANZU_5 }).ToArray())));
        }
    }
}
