/*
 * Splits a hand into groups and works out its shanten for the normal shape, seven pairs and
 * thirteen orphans, keeping the best decompositions in div_work. The normal shape is first built
 * greedily by DivWork: honor groups, then triplets and pairs in each suit, then sequences and
 * partial shapes. div_normal_retry then backtracks by popping the last group and rebuilding from
 * that tile, so each decomposition the search reaches gets scored. divide() runs the whole search
 * in one call, while step_divide() spreads it over several calls under a time limit, resuming from
 * div_tmp and step. Once finished is true, min_shanten, min_shanten_type and min_shanten_index
 * point at the best entry.
 */
using UnityEngine;
using System.Collections.Generic;


// 牌枠
namespace NORLATEC
{
    public class DivTehai
    {
        public MJM.Tehai org_tehai;
        /// <summary>
        /// Holds normal decompositions and then, when nb_naki is zero, one seven-pairs entry and
        /// one thirteen-orphans entry. Each new record-low normal decomposition clears the list;
        /// later ones at shanten zero or below are appended.
        /// </summary>
        public List<DivWork> div_work;

        /// <summary>
        /// Overall minimum across div_work. The index stays -1 if no entry goes below 8.
        /// </summary>
        public int min_shanten = 8;
        public int min_shanten_index = -1;
        public DivType min_shanten_type;
        public int min_shanten_normal = 8;
        public int min_shanten_chitoi = 8;
        public int min_shanten_kokushi = 8;

        /// <summary>
        /// 0 builds the first greedy decomposition, 1 runs retries, 2 adds the other shapes and
        /// picks the minimum, and 10 means done.
        /// </summary>
        public int step;
        public int div_counter;
        public int div_total;
        /// <summary>
        /// Retries stop as soon as a decomposition scores exactly this value. At 100 no score
        /// matches, so the full search runs.
        /// </summary>
        public int end_shanten = 100;
        public bool finished;
        /// <summary>
        /// Working decomposition kept between step_divide calls, so a retry search cut off by the
        /// time limit resumes where it stopped.
        /// </summary>
        public DivWork div_tmp;

        // constructor
        public DivTehai() {}
        public DivTehai(MJM.Tehai tehai)
        {
            this.org_tehai = new MJM.Tehai(tehai);
            this.div_work = new List<DivWork>();

            this.min_shanten = 8;
            this.min_shanten_index = -1;
            this.min_shanten_type = DivType.NORMAL;
            this.min_shanten_normal = 8;
            // Each shape starts from the base its own count is subtracted from: 8 for normal, 6
            // for seven pairs and 13 for thirteen orphans.
            this.min_shanten_chitoi = 6;
            this.min_shanten_kokushi = 13;

            this.step = 0;
            this.div_counter = 0;
            this.div_total = 0;
            this.end_shanten = 100;
            this.finished = false;
        }
        public DivTehai(DivTehai src)
        {
            this.org_tehai = new MJM.Tehai(src.org_tehai);
            this.div_work = new List<DivWork>();
            foreach (var item in src.div_work)
            {
                this.div_work.Add(new DivWork(item));
            }
            this.min_shanten = src.min_shanten;
            this.min_shanten_index = src.min_shanten_index;
            this.min_shanten_type = src.min_shanten_type;
            this.min_shanten_normal = src.min_shanten_normal;
            this.min_shanten_chitoi = src.min_shanten_chitoi;
            this.min_shanten_kokushi = src.min_shanten_kokushi;

            this.step = src.step;
            this.div_counter = src.div_counter;
            this.div_total = src.div_total;
            this.end_shanten = src.end_shanten;
            this.finished = src.finished;
            this.div_tmp = src.div_tmp != null ? new DivWork(src.div_tmp) : null;
        }
        public void set_end_shanten (int end_shanten)
        {
            this.end_shanten = end_shanten;
        }



        // 一括処理
        public void divide()
        {
            // メンツ分解
            for (int t = 0; t < 3; t++) {
                // Casts 0, 1 and 2 to DivType, so each shape runs only if those are the values of
                // NORMAL, CHITOI and KOKUSHI. Normal must run first, because
                // add_normal_div_work_list may clear div_work and would drop entries added before
                // it.
                switch ((DivType)t) {
                    case DivType.NORMAL:
                        div_normal(this.org_tehai);
                        break;
                    case DivType.CHITOI:
                        // This continue applies to the for loop, so seven pairs and thirteen
                        // orphans are skipped whenever nb_naki is above zero.
                        if (org_tehai.nb_naki > 0) continue;
                        div_chitoi(this.org_tehai);
                        break;
                    case DivType.KOKUSHI:
                        if (org_tehai.nb_naki > 0) continue;
                        div_kokushi(this.org_tehai);
                        break;
                }
            }
            // 最少シャンテンを持つ分解情報に更新
            for (int n = 0; n < this.div_work.Count; n++) {
                // Strict less-than keeps the earliest index among ties. Normal entries come first,
                // so a normal shape wins a tie with the other two.
                if (this.div_work[n].shanten < this.min_shanten) {
                    this.min_shanten = this.div_work[n].shanten;
                    this.min_shanten_type = this.div_work[n].type;
                    this.min_shanten_index = n;
                }
            }
            // 完成
            finished = true;
        }



        // 制限時間まで分解
        public bool step_divide(float limit_time) {
            // div_counter counts the decompositions scored in one call and is folded into
            // div_total at the start of the next call.
            div_total += div_counter;
            div_counter = 0;

            switch (step) {
            case 0:
                div_tmp = new DivWork (org_tehai, DivType.NORMAL);
                div_normal_first (div_tmp);
                div_tmp.div_res = new DivRes (div_tmp.mentu);
                div_tmp.get_shanten_normal_from_DivRes ();
                add_normal_div_work_list (div_tmp);
                div_counter++;
                if (div_tmp.shanten == end_shanten) {
                    step = 2;
                } else {
                    step = 1;
                }
                // Carries straight on into the retry loop within the same call.
                goto case 1;
            case 1:
                bool all = true;
                // Each pass pops and rebuilds one decomposition. Time is checked only after a
                // decomposition is scored, so a call entering this loop scores at least one retry
                // if one exists.
                while (this.div_normal_retry (div_tmp)) {
                    div_tmp.div_res = new DivRes (div_tmp.mentu);
                    div_tmp.get_shanten_normal_from_DivRes ();
                    add_normal_div_work_list (div_tmp);
                    div_counter++;

                    if (div_tmp.shanten == end_shanten) {
                        step = 2;
                        break;
                    } else if (Time.realtimeSinceStartup > limit_time) {
                        all = false;
                        break;
                    }
                }
                // all stays true when retries run out or end_shanten is hit. The other shapes are
                // then added on the next call.
                if (all) step = 2;
                break;
            case 2:
                // Applies the same nb_naki rule and minimum search as divide().
                if (org_tehai.nb_naki == 0) {
                    div_chitoi (org_tehai);
                    div_kokushi (org_tehai);
                }
                for (int n = 0; n < this.div_work.Count; n++) {
                    if (this.div_work [n].shanten < this.min_shanten) {
                        this.min_shanten = this.div_work [n].shanten;
                        this.min_shanten_type = this.div_work [n].type;
                        this.min_shanten_index = n;
                    }
                }
                step = 10;
                finished = true;
                break;
            case 10:
                break;
            }

            return finished;
        }
        /// <summary>
        /// Greedy first pass: honor triplets and pairs, then triplets and pairs per suit, then
        /// sequences and two-tile shapes per suit. Because honors go first, their groups sit at the
        /// bottom of tmp.mentu, which div_normal_retry relies on.
        /// </summary>
        private void div_normal_first(DivWork tmp) {
            tmp.mj_analyze_HmapJ();
            tmp.mj_analyze_toitu_HmapC(MJM.PaiCol.PC_MANZU, MJM.PaiNum.PN_MAN_1);
            tmp.mj_analyze_toitu_HmapC(MJM.PaiCol.PC_SOUZU, MJM.PaiNum.PN_SOU_1);
            tmp.mj_analyze_toitu_HmapC(MJM.PaiCol.PC_PINZU, MJM.PaiNum.PN_PIN_1);
            tmp.mj_analyze_shuntu_HmapC(MJM.PaiCol.PC_MANZU, MJM.PaiNum.PN_MAN_1);
            tmp.mj_analyze_shuntu_HmapC(MJM.PaiCol.PC_SOUZU, MJM.PaiNum.PN_SOU_1);
            tmp.mj_analyze_shuntu_HmapC(MJM.PaiCol.PC_PINZU, MJM.PaiNum.PN_PIN_1);
        }



        // リトライのアルゴリズム
        private bool div_normal_retry(DivWork tmp) {
            // Pops the last group and returns its tiles to hmap. If an alternative is worth
            // trying, it rebuilds the rest of the greedy order from that tile and returns true;
            // otherwise it keeps popping. It returns false once the list empties or an honor group
            // is reached, since honor groups lie beneath all suit groups.
            MentuType type;
            MJM.PaiNum pn;
            MJM.PaiCol col;
            while (tmp.mentu.Count > 0) {
                int n = tmp.mentu.Count - 1;
                type = tmp.mentu [n].type;
                pn = tmp.mentu [n].pn;
                col = (MJM.PaiCol)Utility.GET_COL(pn);
                if (col == MJM.PaiCol.PC_JIHAI) {
                    // 字牌の場合はこの下処理に行かない
                    return false;
                }
                tmp.MentuDelete (n);
                switch (type) {
                    case MentuType.KOUTU:
                    case MentuType.TOITU:
                        int cnt = 0;
                        // A triplet or pair is broken up only if a tile up to two steps away in
                        // the same suit is held, since otherwise its tiles could join no sequence.
                        // For example, a pair of 5 with a 7 held gives cnt 1.
                        if (Utility.GET_NUM (pn) >= 3 && tmp.hmap.GetHave ((MJM.PaiNum)((int)pn - 2)) > 0) cnt++;
                        if (Utility.GET_NUM (pn) >= 2 && tmp.hmap.GetHave ((MJM.PaiNum)((int)pn - 1)) > 0) cnt++;
                        if (Utility.GET_NUM (pn) <= 8 && tmp.hmap.GetHave ((MJM.PaiNum)((int)pn + 1)) > 0) cnt++;
                        if (Utility.GET_NUM (pn) <= 7 && tmp.hmap.GetHave ((MJM.PaiNum)((int)pn + 2)) > 0) cnt++;
                        if (cnt > 0) {
                            // Rebuild from pn: a popped triplet comes back as a pair and a popped
                            // pair is left loose. Pairs in later suits and sequences in every suit
                            // are then redone, because all sequence-phase groups were popped
                            // before this group was reached.
                            tmp.mj_analyze_toitu_HmapC_cont (col, type, pn);
                            for (MJM.PaiCol i = (col + 1); i < MJM.PaiCol.PC_JIHAI; i++) {
                                tmp.mj_analyze_toitu_HmapC (i, Utility.GET_START_COLPN (i));
                            }
                            tmp.mj_analyze_shuntu_HmapC (MJM.PaiCol.PC_MANZU, MJM.PaiNum.PN_MAN_1);
                            tmp.mj_analyze_shuntu_HmapC (MJM.PaiCol.PC_SOUZU, MJM.PaiNum.PN_SOU_1);
                            tmp.mj_analyze_shuntu_HmapC (MJM.PaiCol.PC_PINZU, MJM.PaiNum.PN_PIN_1);
                            return true;
                        }
                        // No alternative here, so the while loop pops the next group.
                        break;
                    case MentuType.SHUNTU:
                        // A popped sequence is retried only if pn+3 is held or at least two copies
                        // of pn+1 remain. The _cont call may then place two-tile shapes at pn
                        // instead.
                        if (Utility.GET_NUM (pn) <= 6 && (tmp.hmap.GetHave ((MJM.PaiNum)((int)pn + 3)) > 0 || tmp.hmap.GetHave ((MJM.PaiNum)((int)pn + 1)) >= 2)) {
                            tmp.mj_analyze_shuntu_HmapC_cont (col, type, pn);
                            for (MJM.PaiCol i = col + 1; i < MJM.PaiCol.PC_JIHAI; i++) {
                                tmp.mj_analyze_shuntu_HmapC (i, Utility.GET_START_COLPN (i));
                            }
                            return true;
                        }
                        break;
                    case MentuType.KANCHAN:
                        // A popped kanchan is retried only when pn+3 is held. The pass then
                        // continues from the next kind.
                        if (Utility.GET_NUM (pn) <= 6 && tmp.hmap.GetHave ((MJM.PaiNum)((int)pn + 3)) > 0) {
                            tmp.mj_analyze_shuntu_HmapC_cont (col, type, pn);
                            for (MJM.PaiCol i = col + 1; i < MJM.PaiCol.PC_JIHAI; i++) {
                                tmp.mj_analyze_shuntu_HmapC (i, Utility.GET_START_COLPN (i));
                            }
                            return true;
                        }
                        break;
                }
            }
            return false;
        }



        // シャンテンの最小記録を更新
        private void add_normal_div_work_list(DivWork tmp) {
            // A strictly lower normal shanten replaces all stored entries with a copy. Equal or
            // higher scores are dropped unless they are zero or below, and all of those are kept.
            // A copy is needed because tmp keeps changing in later retries.
            if (tmp.shanten < min_shanten_normal) {
                min_shanten_normal = tmp.shanten;
                div_work.Clear ();
                div_work.Add (new DivWork(tmp));
            } else if (tmp.shanten <= 0) {
                div_work.Add (new DivWork(tmp));
            }
        }



        // 通常形の牌枠分解
        private void div_normal(MJM.Tehai tehai) {
            // Runs the same search as steps 0 and 1 of step_divide, to the end and with no time
            // check.
            DivWork tmp = new DivWork(tehai, DivType.NORMAL);
            this.div_normal_first(tmp);
            tmp.div_res = new DivRes(tmp.mentu);
            tmp.get_shanten_normal_from_DivRes();
            // 最少シャンテンを持つ分解情報に更新
            add_normal_div_work_list(tmp);
            while (this.div_normal_retry(tmp)) {
                tmp.div_res = new DivRes(tmp.mentu);
                tmp.get_shanten_normal_from_DivRes();
                // 最少シャンテンを持つ分解情報に更新
                add_normal_div_work_list(tmp);
            }
        }



        // 七対子の牌枠分解
        private void div_chitoi(MJM.Tehai tehai) {
            DivWork tmp = new DivWork(tehai, DivType.CHITOI);
            int toi = 0;
            int shu = 0;
            // shu counts the distinct kinds held and toi the kinds held twice or more. Shanten is
            // 6 minus toi, plus how far shu falls below seven. Example: 5 pairs and 3 singles give
            // 6-5=1 plus nothing, so 1. Three or four of a kind count as one pair.
            for (int i = 0; i < 37; i++) {
                MJM.PaiNum pn = (MJM.PaiNum)i;
                int have = tmp.hmap.GetHave (pn);
                if (have == 0) continue;
                shu++;
                if (have > 1) toi++;
            }
            int n = 6 - toi;
            int m = 7 - shu;
            tmp.shanten = n;
            if (m > 0) tmp.shanten += m;

            div_work.Add(tmp);

            if (tmp.shanten < min_shanten_chitoi) {
                min_shanten_chitoi = tmp.shanten;
            }
        }



        // 国士無双の牌枠分解
        private void div_kokushi(MJM.Tehai tehai) {
            DivWork tmp = new DivWork(tehai, DivType.KOKUSHI);
            int yaochu = 0;
            int toi = 0;
            // Counts the distinct terminal and honor kinds held, then subtracts them and one more
            // if any is held twice. Example: 9 kinds including one pair gives 13-9-1=3. Several
            // pairs still subtract only one.
            for (int i = 0; i < 37; i++) {
                MJM.PaiNum pn = (MJM.PaiNum)i;
                int have = tmp.hmap.GetHave (pn);
                if (have <= 0) continue;
                if (Utility.IS_YAOCHU_HAI(pn)) {
                    yaochu++;
                    if (have > 1) toi++;
                }
            }
            tmp.shanten = 13;
            tmp.shanten -= yaochu;
            if (toi > 0) tmp.shanten--;

            div_work.Add (tmp);

            if (tmp.shanten < min_shanten_kokushi) {
                min_shanten_kokushi = tmp.shanten;
            }
        }



        // メンツ数
        public int GetMentsuNum() {
            // Reads div_work[0], the first stored entry rather than min_shanten_index, so an empty
            // list throws. nb_naki adds to the quads, sequences and triplets counted here.
            int num = div_work [0].nb_naki;
            foreach(MjMentu meni in div_work [0].mentu) {
                if (meni.type == MentuType.KANTU ) num++;
                if (meni.type == MentuType.SHUNTU) num++;
                if (meni.type == MentuType.KOUTU ) num++;
            }
            return num;
        }

        // 対子数
        public int GetToitsuNum() {
            // Counts only pairs in div_work[0].
            int num = 0;
            foreach (MjMentu meni in div_work [0].mentu) {
                if (meni.type == MentuType.TOITU) num++;
            }
            return num;
        }

        // ターツ数
        public int GetTatsuNum()
        {
            // Pairs are counted here as well as in GetToitsuNum, together with all three two-tile
            // shapes.
            int num = 0;
            foreach (MjMentu meni in div_work[0].mentu)
            {
                if (meni.type == MentuType.TOITU) num++;
                if (meni.type == MentuType.RYANMEN) num++;
                if (meni.type == MentuType.PENCHAN) num++;
                if (meni.type == MentuType.KANCHAN) num++;
            }
            return num;
        }

        #region AI

        public bool DecideYakuhai(Game.Bakyou bakyou)
        {
            // Built with all set, so it counts tehai.GetAllPaiList() rather than the indexed tiles
            // DivWork uses. Three or more of any dragon, the round wind or the seat wind gives
            // true. PEI also counts, but only with three players.
            Hmap hmap = new Hmap(this.org_tehai, true);
            bool yakuhai = false;
            // 役牌が刻子以上あったら役牌確定
            if (hmap.GetHave(MJM.PaiNum.PN_HAKU) >= 3 ||
                hmap.GetHave(MJM.PaiNum.PN_HATSU) >= 3 ||
                hmap.GetHave(MJM.PaiNum.PN_CHUN) >= 3 ||
                hmap.GetHave(Utility.GET_KAZE_PAI(bakyou.baKaze)) >= 3 ||
                hmap.GetHave(Utility.GET_KAZE_PAI(bakyou.myKaze)) >= 3 ||
                (Game.Rule.GetPlayers() == 3 ? hmap.GetHave(MJM.PaiNum.PN_PEI) >= 3 : false))
            {
                yakuhai = true;
            }
            return yakuhai;
        }

        #endregion

    }
}
