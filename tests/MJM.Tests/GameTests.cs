using System.Collections.Generic;
using MJM;
using Xunit;

namespace MJM.Tests
{
    public class GameTests : EngineTest
    {
        static Tehai Hand(params PaiNum[] tiles)
        {
            var list = new List<PaiData>();
            foreach (var t in tiles) list.Add(new PaiData(t));
            return new Tehai(list);
        }

        static readonly PaiNum[] Ittsu = { PaiNum.PN_MAN_1, PaiNum.PN_MAN_2, PaiNum.PN_MAN_3, PaiNum.PN_MAN_4, PaiNum.PN_MAN_5, PaiNum.PN_MAN_6,
                                           PaiNum.PN_MAN_7, PaiNum.PN_MAN_8, PaiNum.PN_MAN_9, PaiNum.PN_SOU_1, PaiNum.PN_SOU_1, PaiNum.PN_SOU_1 };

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
            Assert.Equal(0, Shanten(Hand(tenpai.ToArray()), out work));

            var complete = new List<PaiNum>(tenpai) { PaiNum.PN_PIN_2 };
            Assert.Equal(-1, Shanten(Hand(complete.ToArray()), out work));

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
            analyze.NorlatecChkAgariRon(table, hand, new PaiData(PaiNum.PN_PIN_2), false, win);
            Assert.Equal(NORLATEC.MachiType.TANKI, win.m_type);
            Assert.True(win.han > 0 && win.point > 0);

            var miss = new NORLATEC.AgariResult();
            analyze.NorlatecChkAgariRon(table, hand, new PaiData(PaiNum.PN_PIN_3), false, miss);
            Assert.Equal(0, miss.point);
            Assert.Equal(0, miss.nb_yaku);
        }
    }
}
