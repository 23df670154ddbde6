/*
 * DivWork holds one hand split in progress: tile counts still loose in hmap, plus the groups
 * already taken out. DivRes flattens those groups into fixed tile arrays for scoring. DivWork's
 * greedy passes and _cont helpers take groups out in a fixed order, MentuDelete puts tiles back,
 * and get_shanten_normal_from_DivRes scores the result for DivTehai's search. GetFu and
 * ChkMachiType read a DivRes to count triplet and pair fu and to test whether a winning tile fits
 * a wait.
 */
using UnityEngine;
using System.Collections.Generic;

using MJM;

namespace NORLATEC
{
    /// <summary>
    /// Pairs a tile with one decomposition. A new instance holds PN_NULL and no result.
    /// </summary>
    public class AgariDivRes
    {

        public PaiNum pn;
        public DivRes div_res;

        // constructor
        public AgariDivRes()
        {
            pn = PaiNum.PN_NULL;
            div_res = null;
        }
    }

    /// <summary>
    /// Each sequence or triplet fills three slots and each pair or two-tile shape fills two. Entry
    /// i therefore starts at i*3 or i*2, and the nb_ fields count entries. Room is made for four
    /// sequences, four triplets and seven two-tile entries.
    /// </summary>
    public class DivRes
    {

        public int nb_shuntu;
        public int nb_koutu;
        public int nb_tartu;
        public PaiNum[] shuntu = new PaiNum[4 * 3];
        public PaiNum[] koutu = new PaiNum[4 * 3];
        public PaiNum[] tartu = new PaiNum[7 * 2];

        public DivRes()
        {
        }

        /// <summary>
        /// Sequences expand to pn, pn+1, pn+2 and triplets to pn three times. Pairs store pn twice,
        /// two-sided and edge shapes store pn and pn+1, and kanchan stores pn and pn+2. Quads and
        /// other types are not recorded.
        /// </summary>
        public DivRes(List<MjMentu> mentu)
        {
            for (int i = 0; i < mentu.Count; i++)
            {
                switch (mentu[i].type)
                {
                    case MentuType.SHUNTU:
                        if (nb_shuntu > shuntu.GetLength(0))
                        {
                            return;
                        }
                        this.shuntu[nb_shuntu * 3] = mentu[i].pn;
                        this.shuntu[nb_shuntu * 3 + 1] = mentu[i].pn + 1;
                        this.shuntu[nb_shuntu * 3 + 2] = mentu[i].pn + 2;
                        this.nb_shuntu++;
                        break;
                    case MentuType.KOUTU:
                        if (nb_koutu > koutu.GetLength(0))
                        {
                            return;
                        }
                        this.koutu[nb_koutu * 3] = mentu[i].pn;
                        this.koutu[nb_koutu * 3 + 1] = mentu[i].pn;
                        this.koutu[nb_koutu * 3 + 2] = mentu[i].pn;
                        this.nb_koutu++;
                        break;
                    case MentuType.TOITU:
                        this.tartu[nb_tartu * 2] = mentu[i].pn;
                        this.tartu[nb_tartu * 2 + 1] = mentu[i].pn;
                        this.nb_tartu++;
                        break;
                    case MentuType.RYANMEN:
                    case MentuType.PENCHAN:
                        this.tartu[nb_tartu * 2] = mentu[i].pn;
                        this.tartu[nb_tartu * 2 + 1] = mentu[i].pn + 1;
                        this.nb_tartu++;
                        break;
                    case MentuType.KANCHAN:
                        this.tartu[nb_tartu * 2] = mentu[i].pn;
                        this.tartu[nb_tartu * 2 + 1] = mentu[i].pn + 2;
                        this.nb_tartu++;
                        break;
                }
            }
        }

        /// <summary>
        /// Matches a stored two-tile entry of any kind whose tiles are p1 and p2, in either order.
        /// </summary>
        public bool IsMatchTatsu(PaiNum p1, PaiNum p2)
        {
            int p;
            p = 0;
            for (int i = 0; i < this.nb_tartu; i++)
            {
                if ((this.tartu[p] == p1 && this.tartu[p + 1] == p2) ||
                    (this.tartu[p] == p2 && this.tartu[p + 1] == p1))
                {
                    return true;
                }
                p += 2;
            }
            return false;
        }

        public void Copy(DivRes src)
        {
            // A null source leaves this unchanged. Arrays are copied element by element, so the
            // two results share no storage.
            if (src == null) return;
            this.nb_shuntu = src.nb_shuntu;
            this.nb_koutu = src.nb_koutu;
            this.nb_tartu = src.nb_tartu;
            for (int i = 0; i < 4 * 3; i++) this.shuntu[i] = src.shuntu[i];
            for (int i = 0; i < 4 * 3; i++) this.koutu[i] = src.koutu[i];
            for (int i = 0; i < 7 * 2; i++) this.tartu[i] = src.tartu[i];
        }
    }

    /// <summary>
    /// hmap holds the tiles not yet grouped, and mentu holds the groups in the order they were
    /// made. shanten is the last computed score.
    /// </summary>
    public class DivWork
    {
        public DivType type;
        public int nb_naki;
        public Hmap hmap;
        public List<MjMentu> mentu;
        public DivRes div_res;
        public int shanten = 8;

        // constructor
        public DivWork() { }
        public DivWork(Tehai tehai, DivType type)
        {
            this.type = type;
            this.nb_naki = tehai.nb_naki;
            // Only the indexed hand tiles go into hmap; called groups enter scoring only through
            // nb_naki.
            this.hmap = new Hmap(tehai, false);
            this.mentu = new List<MjMentu>();
            this.div_res = null;
            this.shanten = 8;
        }
        public DivWork(DivWork src)
        {
            this.type = src.type;
            this.nb_naki = src.nb_naki;
            this.hmap = new Hmap(src.hmap);
            this.mentu = new List<MjMentu>();
            // MjMentu is a struct (it is filled without new), so Add stores value copies and the
            // new list does not depend on src.
            for (int i = 0; i < src.mentu.Count; i++)
            {
                var item = src.mentu[i];
                mentu.Add(item);
            }
            if (src.type == DivType.NORMAL)
            {
                // The result is rebuilt from the copied groups, not copied. Other shapes get no
                // result, so GetFu and ChkMachiType need a normal decomposition.
                div_res = new DivRes(mentu);
            }
            else
            {
                div_res = null;
            }

            this.shanten = src.shanten;
        }

        /// <summary>
        /// Adds fu for triplets and for a value pair. A triplet counts as concealed unless the hand
        /// won by RON on a SHANPON wait with that triplet's tile. Concealed triplets give 8 for
        /// terminals or honors and 4 otherwise; open ones give half that. Example: a concealed
        /// honor triplet plus a simple triplet won by ron on shanpon gives 8+2=10. str_mentsu gets
        /// one space per triplet.
        /// </summary>
        public int GetFu(Game.Bakyou bakyou, AgariType a_type, MachiType m_type, PaiNum a_pai, ref string str_fu, ref string str_mentsu, bool debug = false)
        {
            int fu = 0;

            for (int i = 0; i < this.div_res.nb_koutu; i++)
            {
                str_mentsu += " ";
                bool ankou = true;
                if (this.div_res.koutu[i * 3] == a_pai && a_type == AgariType.RON)
                {
                    if (m_type == MachiType.SHANPON)
                    {
                        ankou = false;
                    }
                }
                if (ankou == true)
                {
                    if (Utility.IS_YAOCHU_HAI(this.div_res.koutu[i * 3]) == true)
                    {
                        fu += 8;
                    }
                    else
                    {
                        fu += 4;
                    }
                }
                else
                {
                    if (Utility.IS_YAOCHU_HAI(this.div_res.koutu[i * 3]) == true)
                    {
                        fu += 4;
                    }
                    else
                    {
                        fu += 2;
                    }
                }
            }

            // zikaze is taken from baKaze and janchan from myKaze; a pair of either adds 2.
            PaiNum zikaze = Utility.GET_KAZE_PAI(bakyou.baKaze);
            PaiNum janchan = Utility.GET_KAZE_PAI(bakyou.myKaze);
            PaiNum atama = PaiNum.PN_NULL;
            // On a TANKI wait the winning tile is the pair; otherwise the first pair found in
            // tartu is used.
            if (m_type == MachiType.TANKI)
            {
                atama = a_pai;
            }
            else
            {
                for (int i = 0; i < this.div_res.nb_tartu; i++)
                {
                    PaiNum a = this.div_res.tartu[i * 2];
                    PaiNum b = this.div_res.tartu[i * 2 + 1];
                    if (a == b)
                    {
                        atama = a;
                        break;
                    }
                }
            }
            // Only honor pairs score, at most 2: the else-if chain gives a pair that is both round
            // and seat wind 2, not 4.
            if (atama != PaiNum.PN_NULL && Utility.IS_JIHAI(atama) == true)
            {
                // 役牌の雀頭符
                if (Utility.IS_SANGEN_HAI(atama) == true)
                {
                    fu += 2;
                }
                else if (zikaze == atama || janchan == atama)
                {
                    fu += 2;
                }
                else if (Game.Rule.GetPlayers() == 3 && atama == PaiNum.PN_PEI)
                {
                    fu += 2;
                }
            }
            return fu;
        }


        /// <summary>
        /// Tests whether a_pai could complete the given wait in this decomposition. Any matching
        /// group gives true; NONE and unlisted values give false.
        /// </summary>
        public bool ChkMachiType(MachiType m_type, PaiNum a_pai)
        {
            bool ret = false;
            switch (m_type)
            {
                default:
                case MachiType.NONE:
                    break;
                // A winning first tile of a sequence is two-sided unless numbered 7, where 8-9
                // waited on an edge. A winning last tile is two-sided unless numbered 3. Example:
                // winning on the 4 of 4-5-6 is two-sided.
                case MachiType.RYANMEN:
                    for (int i = 0; i < div_res.nb_shuntu; i++)
                    {
                        if (div_res.shuntu[i * 3] == a_pai)
                        {
                            if (Utility.GET_NUM(a_pai) != 7)
                            {
                                ret = true;
                            }
                        }
                        if (div_res.shuntu[i * 3 + 2] == a_pai)
                        {
                            if (Utility.GET_NUM(a_pai) != 3)
                            {
                                ret = true;
                            }
                        }
                    }
                    break;
                // Any sequence whose middle tile is a_pai.
                case MachiType.KANCHAN:
                    for (int i = 0; i < div_res.nb_shuntu; i++)
                    {
                        if (div_res.shuntu[i * 3 + 1] == a_pai)
                        {
                            ret = true;
                        }
                    }
                    break;
                // Mirror of the two-sided test: first tile numbered 7, or last tile numbered 3.
                case MachiType.PENCHAN:
                    for (int i = 0; i < div_res.nb_shuntu; i++)
                    {
                        if (div_res.shuntu[i * 3] == a_pai)
                        {
                            if (Utility.GET_NUM(a_pai) == 7)
                            {
                                ret = true;
                            }
                        }
                        if (div_res.shuntu[i * 3 + 2] == a_pai)
                        {
                            if (Utility.GET_NUM(a_pai) == 3)
                            {
                                ret = true;
                            }
                        }
                    }
                    break;
                // Needs a stored pair of a_pai.
                case MachiType.TANKI:
                    for (int i = 0; i < div_res.nb_tartu; i++)
                    {
                        if (div_res.tartu[i * 2] == a_pai && div_res.tartu[i * 2 + 1] == a_pai)
                        {
                            ret = true;
                        }
                    }
                    break;
                // Needs a triplet of a_pai.
                case MachiType.SHANPON:
                    for (int i = 0; i < div_res.nb_koutu; i++)
                    {
                        if (div_res.koutu[i * 3] == a_pai)
                        {
                            ret = true;
                        }
                    }
                    break;
            }
            return ret;
        }

        ////////////////////////////////////////////////
        //  Xシャンテン数=(4-有効メンツ数) * 2 - 有効牌組数 - 雀頭あり
        //  =8 - 有効メンツ数 * 2 - 有効牌組数 - 雀頭あり
        public void get_shanten_normal_from_DivRes()
        {
            // Example: two sequences, one triplet, two pairs and a two-sided shape give 3 groups
            // and a head. That leaves 2 partial groups, cut to 1 by the cap, so 8-6-1-1=0 (ready).
            // Four groups and a head give -1, a complete hand.
            int nb_mentsu = 0;
            int nb_tatsu = 0;
            int nb_atama = 0;

            this.shanten = 8;

            // メンツ数
            nb_mentsu += div_res.nb_shuntu;
            nb_mentsu += div_res.nb_koutu;
            nb_mentsu += nb_naki; // 副露分
            // More than four groups are cut to four.
            if (nb_mentsu >= 5) nb_mentsu = 4;

            // ターツ数
            nb_tatsu += div_res.nb_tartu;
            for (int i = 0; i < div_res.nb_tartu; i++)
            {
                // Only the first pair becomes the head; further pairs stay as partial groups.
                if (div_res.tartu[i * 2] == div_res.tartu[i * 2 + 1])
                {
                    nb_atama = 1;
                    nb_tatsu--;
                    break;
                }
            }
            // Groups and partial groups together are capped at four, since besides the head a hand
            // holds four sets.
            if (nb_mentsu + nb_tatsu > 4) nb_tatsu = 4 - nb_mentsu;

            shanten -= nb_mentsu * 2;
            shanten -= nb_tatsu;
            shanten -= nb_atama;
        }

        /// <summary>
        /// Returns the group's tiles to hmap and removes the group. A quad returns no tiles, and an
        /// index past the end does nothing.
        /// </summary>
        public void MentuDelete(int n)
        {
            if (n < mentu.Count)
            {
                switch (mentu[n].type)
                {
                    case MentuType.SHUNTU:
                        hmap.Add(mentu[n].pn);
                        hmap.Add(mentu[n].pn + 1);
                        hmap.Add(mentu[n].pn + 2);
                        break;
                    case MentuType.KOUTU:
                        hmap.Add(mentu[n].pn);
                        hmap.Add(mentu[n].pn);
                        hmap.Add(mentu[n].pn);
                        break;
                    case MentuType.TOITU:
                        hmap.Add(mentu[n].pn);
                        hmap.Add(mentu[n].pn);
                        break;
                    case MentuType.RYANMEN:
                    case MentuType.PENCHAN:
                        hmap.Add(mentu[n].pn);
                        hmap.Add(mentu[n].pn + 1);
                        break;
                    case MentuType.KANCHAN:
                        hmap.Add(mentu[n].pn);
                        hmap.Add(mentu[n].pn + 2);
                        break;
                    case MentuType.KANTU:
                        break;
                }
                mentu.RemoveAt(n);
            }
        }
        /// <summary>
        /// Takes three copies out as a triplet when at least three remain. On false nothing
        /// changes; ToituMakeHmap does the same with two.
        /// </summary>
        public bool KoutuMakeHmap(PaiNum pn)
        {
            bool b = false;
            if (hmap.GetHave(pn) < 3)
            {
                return b;
            }
            MjMentu m;
            m.type = MentuType.KOUTU;
            m.pn = pn;
            mentu.Add(m);
            hmap.Del(pn);
            hmap.Del(pn);
            hmap.Del(pn);
            b = true;
            return b;
        }
        public bool ToituMakeHmap(PaiNum pn)
        {
            bool b = false;
            if (hmap.GetHave(pn) < 2)
            {
                return b;
            }
            MjMentu m;
            m.type = MentuType.TOITU;
            m.pn = pn;
            mentu.Add(m);
            hmap.Del(pn);
            hmap.Del(pn);
            b = true;
            return b;
        }
        /// <summary>
        /// Rejects starts whose index modulo 10 is above 7, which keeps pn+2 in the same block of
        /// ten. Needs one copy each of pn, pn+1 and pn+2.
        /// </summary>
        public bool ShuntuMakeHmap(PaiNum pn)
        {
            bool b = false;
            if (((int)pn % 10) > 7)
            {
                return b;
            }
            if (this.hmap.nb_pai[(int)pn] == 0)
            {
                return b;
            }
            if (this.hmap.nb_pai[((int)pn + 1)] == 0)
            {
                return b;
            }
            if (this.hmap.nb_pai[((int)pn + 2)] == 0)
            {
                return b;
            }
            MjMentu m;
            m.type = MentuType.SHUNTU;
            m.pn = pn;
            mentu.Add(m);
            this.hmap.nb_pai[(int)pn]--;
            this.hmap.nb_pai[(int)pn + 1]--;
            this.hmap.nb_pai[(int)pn + 2]--;
            b = true;
            return b;
        }
        /// <summary>
        /// Accepts starts with index modulo 10 up to 8 and one copy each of pn and pn+1. Numbers 1
        /// and 8 make an edge shape (1-2 or 8-9); others are two-sided.
        /// </summary>
        public bool RyanmenMakeHmap(PaiNum pn)
        {
            bool b = false;
            if (((int)pn % 10) > 8)
            {
                return b;
            }
            if (this.hmap.nb_pai[(int)pn] == 0)
            {
                return b;
            }
            if (this.hmap.nb_pai[((int)pn + 1)] == 0)
            {
                return b;
            }
            MjMentu m;

            if (Utility.GET_NUM(pn) == 1 || Utility.GET_NUM(pn) == 8)
                m.type = MentuType.PENCHAN;
            else
                m.type = MentuType.RYANMEN;

            m.pn = pn;
            mentu.Add(m);
            this.hmap.nb_pai[(int)pn]--;
            this.hmap.nb_pai[(int)pn + 1]--;
            b = true;
            return b;
        }
        public bool KanchanMakeHmap(PaiNum pn)
        {
            bool b = false;
            if (((int)pn % 10) > 7)
            {
                return b;
            }
            if (this.hmap.nb_pai[(int)pn] == 0)
            {
                return b;
            }
            if (this.hmap.nb_pai[((int)pn + 2)] == 0)
            {
                return b;
            }
            MjMentu m;
            m.type = MentuType.KANCHAN;
            m.pn = pn;
            mentu.Add(m);
            this.hmap.nb_pai[(int)pn]--;
            this.hmap.nb_pai[(int)pn + 2]--;
            b = true;
            return b;
        }
        public void mj_analyze_HmapJ()
        {
            // Honors form only triplets and pairs, so one pair pass covers them.
            this.mj_analyze_toitu_HmapC(PaiCol.PC_JIHAI, Utility.GET_START_COLPN(PaiCol.PC_JIHAI));
        }
        public void mj_analyze_toitu_HmapC(PaiCol col, PaiNum spn)
        {
            var epn = Utility.GET_END_COLPN(col);
            // Makes one group per kind per pass, because continue advances pn: four copies yield a
            // triplet and a single left over.
            for (var pn = spn; pn <= epn; pn++)
            {
                if (this.KoutuMakeHmap(pn)) continue;
                if (this.ToituMakeHmap(pn)) continue;

            }
        }

        /// <summary>
        /// Resumes the pair pass at spn after a group there was popped. A pair is placed at spn
        /// only if type orders before TOITU, which turns a popped triplet into a pair. The pass
        /// then continues from the next kind in the suit; PN_NULL means there is none.
        /// </summary>
        public void mj_analyze_toitu_HmapC_cont(PaiCol col, MentuType type, PaiNum spn)
        {
            var pn = spn;
            if (this.hmap.GetHave(pn) < 2) { }
            else
            {
                // Compares the type with TOITU and RYANMEN (below in _cont); changing the order
                // of MentuType changes which group types get rebuilt.
                if (type < MentuType.TOITU) this.ToituMakeHmap(pn);
            }
            pn = Utility.GET_NEXT_COLPN(col, pn);
            if (pn != PaiNum.PN_NULL) this.mj_analyze_toitu_HmapC(col, pn);
        }
        public void mj_analyze_shuntu_HmapC(PaiCol col, PaiNum spn)
        {
            var epn = Utility.GET_END_COLPN(col);
            PaiNum pn = spn;
            // On success pn is not advanced, so the same start is tried again: 1-1-2-2-3-3 yields
            // two sequences. The suit's end kind is never a start. Sequences are tried before
            // two-sided or edge shapes, then kanchan.
            while (pn < epn)
            {
                if (this.ShuntuMakeHmap(pn)) continue;
                else if (this.RyanmenMakeHmap(pn)) continue;
                else if (this.KanchanMakeHmap(pn)) continue;
                pn++;
            }
        }

        /// <summary>
        /// Resumes the sequence pass at spn. If type orders before RYANMEN, two-tile shapes are
        /// placed at spn for as long as one succeeds, since pn never changes inside the loop. The
        /// pass then continues from the next kind.
        /// </summary>
        public void mj_analyze_shuntu_HmapC_cont(PaiCol col, MentuType type, PaiNum spn)
        {
            var pn = spn;
            while (pn == spn)
            {
                if (this.hmap.GetHave(pn) == 0) break;
                else
                {
                    if (type < MentuType.RYANMEN)
                    {
                        if (this.RyanmenMakeHmap(pn))
                        {
                            continue;
                        }
                        else if (this.KanchanMakeHmap(pn))
                        {
                            continue;
                        }
                    }
                    break;
                }
            }
            pn = Utility.GET_NEXT_COLPN(col, pn);
            if (pn != PaiNum.PN_NULL) this.mj_analyze_shuntu_HmapC(col, pn);
        }

        /// <summary>
        /// Removes tag from the three tiles and looks for a stored two-tile group made of the other
        /// two, the first being the lower tile. That means a pair of it, pn and pn+1 for two-sided
        /// or edge, or pn and pn+2 for kanchan. If tag equals none of the three, both stay PN_NULL.
        /// </summary>
        public bool IsMatchTatsu(PaiNum tag, PaiNum in0, PaiNum in1, PaiNum in2)
        {
            PaiNum p1 = PaiNum.PN_NULL, p2 = PaiNum.PN_NULL;
            if (tag == in0)
            {
                p1 = in1;
                p2 = in2;
            }
            else if (tag == in1)
            {
                p1 = in0;
                p2 = in2;
            }
            else if (tag == in2)
            {
                p1 = in0;
                p2 = in1;
            }
            foreach (var meni in this.mentu)
            {
                int n = (int)meni.pn;
                switch (meni.type)
                {
                    case MentuType.NONE: break;
                    case MentuType.KANTU: break;
                    case MentuType.SHUNTU: break;
                    case MentuType.KOUTU: break;
                    case MentuType.TANKI: break;
                    case MentuType.TOITU:
                        if (meni.pn == p1 && meni.pn == p2) return true;
                        break;
                    case MentuType.RYANMEN:
                        n++;
                        if (meni.pn == p1 && n == (int)p2) return true;
                        break;
                    case MentuType.PENCHAN:
                        n++;
                        if (meni.pn == p1 && n == (int)p2) return true;
                        break;
                    case MentuType.KANCHAN:
                        n += 2;
                        if (meni.pn == p1 && n == (int)p2) return true;
                        break;
                }
            }
            return false;
        }
    }
}
