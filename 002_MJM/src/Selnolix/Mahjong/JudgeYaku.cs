/*
 * Scores a 14-tile winning hand by first splitting it into every possible winning shape and then
 * testing each shape for yaku. The shapes are thirteen orphans, seven pairs, or four melds plus a
 * pair. patternCheck counts tiles into a 34-slot table, and checkMianZi backtracks through triplet
 * and run choices to fill 14-slot patterns. The patterns are then sorted and deduplicated.
 * checkYaku runs the yakuman tests on each pattern and goes on to ordinary yaku and dora only
 * while yakumanflag is still false; it records each yaku as a bit through setFlag and returns the
 * flags of the highest scoring pattern. The best score and the dora counts are kept in static
 * fields, so the getters report on the most recent checkYaku call and every caller shares that
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selnolix.Mahjong
{
    public static class JudgeYaku
    {
        /// <summary>
        /// Serves two roles. A yakuman's table score is multiplied by it, and it is the bit width
        /// of each int in the flag array, so yaku id n lives in flag[n / 32] at bit n % 32.
        /// </summary>
        public const int YAKUMAN_POINT = 32;
        /// <summary>
        /// Red tiles plus hand tiles whose id matches any dora_id entry. It is reset at the start
        /// of checkYaku and written only for patterns that reach the ordinary-yaku branch.
        /// </summary>
        private static int dora_count; // ドラの数

        /// <summary>
        /// Copies of the first dora_id entry's tile in the hand, with red tiles not included.
        /// </summary>
        private static int omo_dora_count; // おもてドラの数
        /// <summary>
        /// Copies of the second dora_id entry's tile. It is written only when exactly two entries
        /// are passed; otherwise it keeps whatever an earlier call left.
        /// </summary>
        private static int ura_dora_count; // 裏ドラの数

        /// <summary>
        /// Overwritten by every setFlag call with the mYakuman value of the yaku just flagged, so
        /// it reflects the last flagged yaku rather than all of them. checkYaku clears it at the
        /// start of each pattern.
        /// </summary>
        private static bool yakumanflag; // 役満かどうかのフラグ
        /// <summary>
        /// Score of the pattern checkYaku picked, which getMaxPoint exposes.
        /// </summary>
        private static int max_point = 0; // 保存しておく点数

        // 役判定メソッド
        // 引数の意味
        // 「役情報，手牌，ドラ表示牌，天和かどうか，JudgeAgariで返った型」
        // 返り値
        // 「配列の意味は同じく役ごとに加算」
        // 今回の場合既に与えられている情報から役があるかどうかだけを
        // 判定する
        public static int[] checkYaku(YakuInfos yakuinfo, Pai[] myPai, int[] dora_id
									  , bool tenhou, out AgariPattern out_pattern, PaiId jifuu = PaiId.TON, PaiId bafuu = PaiId.TON)
        {
            int i;
            // One buffer shared by all patterns; it is refilled from each pattern before that
            // pattern's tests run.
            int[] pai_no_array = new int[14];
            // The 14th tile is treated as the winning tile. The single-wait
            // four-concealed-triplets test and pinhu read this id.
            int tumo_id = (int)myPai[13].mPaiId;
            int aka = 0;

            // Clears the results of the previous call, since the fields are static and shared.
            dora_count = 0; // 初期化しておく
            max_point = 0;


            // Each entry is a different reading of the same 14 tiles, and each is scored
            // separately below.
            List<AgariPattern> possibility = patternCheck(myPai);

            // Both tests compare the hand in its given tile order rather than per pattern, so they
            // are computed once before the loop.
            bool jusammen = jusammemmachi(myPai);
            bool junsei = junseiChurempotoCheck(myPai);

            // Patterns hold only tile ids, so red tiles can only be counted from the Pai objects
            // themselves.
            foreach (Pai pai in myPai)
            {
                if (pai.mAkaDora) // 赤かったら
                {
                    aka++;
                }
            }

            // point_list[k] and array[k] stay parallel to possibility[k], so the position of the
            // best score also picks the pattern and its flags.
            List<int> point_list = new List<int>();
            List<int[]> array = new List<int[]>();

            // 役のフラグ
            foreach (AgariPattern pattern in possibility)
            {
                // Reset per pattern so that a yakuman found in one reading does not suppress
                // ordinary yaku in the next.
                yakumanflag = false; // 初期化しておく

                int point = 0; // 配点
                // Two ints give 64 bits, one per YAKU id, filled in by setFlag.
                int[] flag = new int[2]; // 配列が2つなのは管理しやすくする為
                // Number of copies of each of the 34 tile ids in this pattern; the triplet, pair
                // and dragon/wind tests read it.
                int[] count_list = Enumerable.Repeat(0, 34).ToArray();

                // count_listは何の牌があるかのカウントする為のもの
                // max_pointは既に見つかっている役の最高得点を記録しておく

                for (i = 0; i < 14; i++)
                {
                    // All non-thirteen-orphans patterns contain the same 14 tiles, so count_list
                    // comes out the same for each of them; only the order in pai_no_array differs.
                    count_list[pattern.pattern[i]]++;
                    pai_no_array[i] = pattern.pattern[i];
                }

                // 天和
                if (tenhou)
                {
                    // Added to every pattern, because tenhou depends on the deal and not on the
                    // shape.
                    point += setFlag(yakuinfo, flag, YAKU.TENHO) * YAKUMAN_POINT;
                }

                // 国士無双
                if (pattern.type == AGARI.KOKUSI)
                {
                    // A thirteen-orphans reading is the only pattern patternCheck returns in that
                    // case, so the function decides the yakuman here and returns at once. Any
                    // tenhou points already added are kept in max_point.
                    if (jusammen)
                    {
                        point += setFlag(yakuinfo, flag, YAKU.KOKUSHIJUSAMMEMMACHI) * YAKUMAN_POINT;
                    }
                    else
                    {
                        point += setFlag(yakuinfo, flag, YAKU.KOKUSHIMUSO) * YAKUMAN_POINT;
                    }

                    max_point = point;
                    out_pattern = pattern;
                    return flag; // 他の条件を満たされることはないので，即return
                }

                // 緑一色
                if (ryuiso(pai_no_array))
                {
                    point += setFlag(yakuinfo, flag, YAKU.RYUISO) * YAKUMAN_POINT;
                }

                //四暗刻
                if (suanko(count_list))
                {
                    // A single wait means the winning tile's id has exactly two copies, so the win
                    // completed the pair.
                    if (suankoTankiCheck(count_list, tumo_id))
                    {
                        point += setFlag(yakuinfo, flag, YAKU.SUANKOTANKI) * YAKUMAN_POINT;
                    }
                    else
                    {
                        point += setFlag(yakuinfo, flag, YAKU.SUANKO) * YAKUMAN_POINT;
                    }
                }

                // 大三元
                if (daisangen(count_list))
                {
                    point += setFlag(yakuinfo, flag, YAKU.DAISANGEN) * YAKUMAN_POINT;
                }

                // 字一色
                if (tuiso(pai_no_array))
                {
                    point += setFlag(yakuinfo, flag, YAKU.TSUISO) * YAKUMAN_POINT;
                }

                // 四喜和
                if (daisusi(count_list))
                {
                    point += setFlag(yakuinfo, flag, YAKU.DAISUSHI) * YAKUMAN_POINT;
                }
                else if (syoususi(count_list))
                {
                    point += setFlag(yakuinfo, flag, YAKU.SUSHIHO) * YAKUMAN_POINT;
                }

                // 清老頭
                if (chinroutou(pai_no_array))
                {
                    point += setFlag(yakuinfo, flag, YAKU.CHINROTO) * YAKUMAN_POINT;
                }

                // 九連宝燈
                if (churenputou(count_list))
                {
                    // junsei was taken from the hand order before the loop and is only consulted
                    // once churenputou confirms the suit shape.
                    if (junsei) // 純正
                    {
                        point += setFlag(yakuinfo, flag, YAKU.JUNSEICHUREMPOTO) * YAKUMAN_POINT;
                    }
                    else
                    {
                        point += setFlag(yakuinfo, flag, YAKU.CHUREMPOTO) * YAKUMAN_POINT;
                    }
                }

                // 役満でなければ通常の役を判定する
                if (!yakumanflag)
                {
                    // Flagged for every pattern that reaches this branch, with no condition
                    // checked here.
                    point += setFlag(yakuinfo, flag, YAKU.MENZENTSUMO);

                    // A seven-pairs reading gets chiitoitsu here. The meld-based tests further
                    // down either skip it by type or read its pairs as slots.
                    if (pattern.type == AGARI.THITOI) // 七対子
                    {
                        point += setFlag(yakuinfo, flag, YAKU.CHITOITSU);
                    }

                    // 清一
                    if (chinitu(pai_no_array))
                    {
                        // Full flush is tested first, and the else-if keeps a single-suit hand
                        // from also being credited with half flush.
                        point += setFlag(yakuinfo, flag, YAKU.CHINITSU);
                    }
                    // 混一
                    else if (honitu(pai_no_array))
                    {
                        point += setFlag(yakuinfo, flag, YAKU.HONITSU);
                    }

                    // 役牌
                    if (yakuhai(count_list, PaiId.HAKU))
                    {
                        // Each dragon and the seat wind are scored independently, so a hand can
                        // collect several of these.
                        point += setFlag(yakuinfo, flag, YAKU.HAKU);
                    }

                    if (yakuhai(count_list, PaiId.HATU))
                    {
                        point += setFlag(yakuinfo, flag, YAKU.HATSU);
                    }

                    if (yakuhai(count_list, PaiId.CYUN))
                    {
                        point += setFlag(yakuinfo, flag, YAKU.CHUN);
                    }

                    if (yakuhai(count_list, jifuu))
                    {
                        point += setFlag(yakuinfo, flag, YAKU.MENFUOMPAI);
                    }

                    if (yakuhai(count_list, bafuu))
                    {
                    }

                    // Passes when every tile is a terminal or an honor.
                    if (honroutou(pai_no_array)) // 混老頭
                    {
                        point += setFlag(yakuinfo, flag, YAKU.HONROTO);
                    }

                    // 小三元
                    if (syousangen(count_list))
                    {
                        point += setFlag(yakuinfo, flag, YAKU.SHOSANGEN);
                    }

                    // 順チャン
                    if ((pattern.type != AGARI.THITOI) && junchan(pattern.pattern))
                    {
                        // Both tests read slots 0-11 as four groups of three and slot 13 as the
                        // pair, which is why seven-pairs readings are excluded. The else-if keeps
                        // chanta from stacking on junchan.
                        point += setFlag(yakuinfo, flag, YAKU.JUNCHAN);
                    }
                    // チャンタ
                    else if ((pattern.type != AGARI.THITOI) && chanta(pattern.pattern))
                    {
                        point += setFlag(yakuinfo, flag, YAKU.CHANTA);
                    }



                    // 暗刻がなければ二盃口・一盃口・平和を判定
                    if (pattern.type == AGARI.ANKO0)
                    {
                        // Only readings with no triplets reach here. ryanpeko compares
                        // neighbouring groups, which works because patternCheck sorted the groups,
                        // and the else-if stops iipeiko from being added on top.
                        if (ryanpeko(pattern.pattern))
                        {
                            point += setFlag(yakuinfo, flag, YAKU.RYAMPEIKO);
                        }
                        else if (ipeko(pattern.pattern)) // 一盃口
                        {
                            point += setFlag(yakuinfo, flag, YAKU.IPEIKO);
                        }

                        // 平和
                        if (pinhu(pattern.pattern, tumo_id))
                        {
                            // pinhu is only tried on triplet-free readings, so each group it
                            // inspects is a run.
                            point += setFlag(yakuinfo, flag, YAKU.PINFU);
                        }
                    }
                    else if ((pattern.type == AGARI.ANKO1) || (pattern.type == AGARI.ANKO2))
                    {
                        // With one or two triplets, two identical groups can still only be runs,
                        // since two equal triplets would need six copies of a tile.
                        if (ipeko(pattern.pattern))
                        {
                            point += setFlag(yakuinfo, flag, YAKU.IPEIKO);
                        }
                    }

                    // 三暗刻
                    if ((pattern.type == AGARI.ANKO3) && sananko(count_list))
                    {
                        // The three-concealed-triplets check needs both the ANKO3 type and at
                        // least three ids with three or more copies.
                        point += setFlag(yakuinfo, flag, YAKU.SANANKO);
                    }

                    if ((pattern.type == AGARI.ANKO0) || (pattern.type == AGARI.ANKO1))
                    {
                        // 三色同順
                        if (sansyoku(pattern.pattern))
                        {
                            // The same sansyoku routine serves two yaku. For readings with at most
                            // one triplet it finds a matching run in each suit; for ANKO3 readings
                            // the matched groups are triplets, so it means sanshoku doko.
                            point += setFlag(yakuinfo, flag, YAKU.SANSHOKU);
                        }

                        // 一気通貫
                        if (ikkitukan(pattern.pattern))
                        {
                            point += setFlag(yakuinfo, flag, YAKU.ITTSU);
                        }
                    }
                    else if (pattern.type == AGARI.ANKO3)
                    {
                        // 三色同刻
                        if (sansyoku(pattern.pattern))
                        {
                            point += setFlag(yakuinfo, flag, YAKU.SANSHOKUDOKO);
                        }
                    }

                    // 断幺九
                    if (tanyao(pai_no_array))
                    {
                        // Passes only when no tile is a terminal or an honor.
                        point += setFlag(yakuinfo, flag, YAKU.TANYAO);
                    }

                    // ドラと赤ドラ
                    dora_count = dora(count_list, dora_id);
                    dora_count += aka; // 赤ドラを加算

                    if (0 < dora_count)
                    {
                        // The DORA score is multiplied by the count. For example, two hand tiles
                        // matching an entry plus one red tile give dora_count 3, and three times
                        // the DORA score is added.
                        point += setFlag(yakuinfo, flag, YAKU.DORA) * dora_count;
                    }

                    // おもてドラをとりだしておく
                    int[] temp_dora_id = new int[1];
                    // A one-element copy lets the same dora() helper count the first entry on its
                    // own.
                    temp_dora_id[0] = dora_id[0];
                    omo_dora_count = dora(count_list, temp_dora_id);

                    // 裏ドラもあれば
                    if (dora_id.Length == 2)
                    {
                        // 裏ドラをとりだしたら
                        temp_dora_id[0] = dora_id[1];
                        ura_dora_count = dora(count_list, temp_dora_id);
                    }
                }

                // Kept in the order of possibility so that the index lookup below works.
                point_list.Add(point);
                array.Add(flag);
            }

            // 一番配点の高いパターンを出力する
            for (i = 0; i < point_list.Count; i++)
            {
                // The first pattern whose score equals the maximum wins. For example, scores [5,
                // 7, 7] select index 1.
                if (point_list[i] == point_list.Max())
                {
                    // max_pointとflag情報を記録しておく
                    max_point = point_list[i];
                    out_pattern = possibility[i];
                    return array[i];
                }
            }

            out_pattern = possibility[0];

            // ここにたどり着いた場合は
            // バグの可能性があり
            return null;
        }

        // max_pointを使ってもらえるように
        public static int getMaxPoint()
        {
            // Returns the score of the pattern chosen by the latest checkYaku call, including
            // yakuman multiples of YAKUMAN_POINT.
            return max_point;
        }

        public static int getDoraCount()
        {
            // Holds the count from the last pattern processed in the latest call; it stays 0 if no
            // pattern reached the ordinary-yaku branch.
            return dora_count;
        }

        public static int getOmoDoraCount()
        {
            // Same timing as getDoraCount, but red tiles and the second entry are not counted.
            return omo_dora_count;
        }

        public static int getUraDoraCount()
        {
            // Keeps an older value when the latest call passed anything other than two dora
            // entries.
            return ura_dora_count;
        }

        // 旧formFlag
        public static int setFlag(YakuInfos yakuinfo, int[] flag, YAKU yaku)
        {
            int yaku_id = (int)yaku;
            // Sets the yaku's bit in the word it falls in. For example, yaku id 37 sets bit 5 of
            // flag[1]; ids of 64 or more would run past the two-element array.
            flag[yaku_id / YAKUMAN_POINT] |= 1 << (yaku_id % YAKUMAN_POINT);

            // The yaku's entry is looked up by its numeric id, so yakuinfo.mDatas must be ordered
            // by YAKU value.
            YakuData data = yakuinfo.mDatas[yaku_id];

            // 役満判定
            yakumanflag = data.mYakuman;

            // Returns the base score; checkYaku multiplies it by YAKUMAN_POINT for yakuman or by
            // the dora count.
            return data.mScore;
        }
        
        // 旧juge_flag
        public static bool isFlag(int[] flag, YAKU yaku)
        {
            // Reads the same word and bit that setFlag writes.
            if ((flag[(int)yaku / YAKUMAN_POINT] & (1 << (int)yaku % YAKUMAN_POINT)) != 0)
            {
                return true;
            }

            return false;
        }

        // 基本形のパターンを探す
        // 引数の意味
        // 「プレイヤーが持ってる14枚の牌オブジェクト」

        public static List<AgariPattern> patternCheck(Pai[] myPai)
        {

            // Returns every distinct reading of the hand as thirteen orphans, seven pairs or four
            // melds plus a pair. An empty list means no winning shape.
            int i, j;
            List<AgariPattern> tmp_agari = new List<AgariPattern>();
            // Copies of each of the 34 tile ids; indices 0-26 are the three numbered suits in runs
            // of nine and 27-33 are honors.
            int[] table = Enumerable.Repeat(0, 34).ToArray();
            // The 9999 sentinel fills unused slots so that after sorting the distinct ids come
            // first in ascending order and the sentinels trail.
            int[] index = Enumerable.Repeat(9999, 14).ToArray();

            // Ends up as the number of distinct tile ids, which is also how many leading index
            // entries are real.
            int count = 0;

            // 牌の組み合わせをチェック
            foreach (Pai pai in myPai)
            {
                table[(int)pai.mPaiId]++;
                // Only the first copy of an id is recorded, so index holds each id once.
                if (table[(int)pai.mPaiId] == 1)
                {
                    // 1枚目の牌の番号をリストに保存
                    index[count] = (int)pai.mPaiId;
                    count++;
                }
            }

            // For example, a hand first seen as ids 5, 2, 9 gives index 2, 5, 9, 9999, ... after
            // sorting.
            Array.Sort(index); // りすとを昇順に並べ替え

            // 国士無双判定
            if (13 <= count)
            {
                j = 0;
                // The 13 ids are the suit ends (first and ninth of each suit) and the seven
                // honors.
                int[] yaokyuu_paid = { 0, 8, 9, 17, 18, 26, 27, 28, 29, 30, 31, 32, 33 }; //幺九牌だけ
                for (i = 0; i < count; i++)
                {
                    // indexの値が13種の幺九牌ではないだけカウント
                    if (!yaokyuu_paid.Contains(index[i]))
                    {
                        j++;
                    }
                }

                // 上記の幺九牌以外の牌がなくて
                // 重複なく牌が13種だったら
                if ((j == 0) && (count == 13))
                {
                    AgariPattern tmp_pattern = new AgariPattern();
                    tmp_pattern.type = AGARI.KOKUSI;
                    tmp_agari.Add(tmp_pattern);
                    // Returns at once, because a hand with 13 distinct terminal and honor ids
                    // cannot also form melds.
                    return tmp_agari;
                }
            }

            // 七対子
            if (count == 7)
            {
                j = 0;
                // 一枚でも対子じゃない牌があったら
                // j++としていく
                for (i = 0; i < count; i++)
                {
                    if (table[index[i]] != 2)
                    {
                        j++;
                    }
                }

                if (j == 0)
                {
                    AgariPattern tmp_pattern = new AgariPattern();
                    tmp_pattern.type = AGARI.THITOI;
                    // パターンを埋める
                    for (i = 0; i < count; i++)
                    {
                        // Each pair fills two adjacent slots in ascending id order, and no index
                        // is advanced because this pattern never goes through checkMianZi.
                        tmp_pattern.pattern[i * 2] = index[i];
                        tmp_pattern.pattern[i * 2 + 1] = index[i];
                    }

                    // The function does not return here, so a seven-pairs hand is also tried as
                    // four melds plus a pair and both readings can be scored.
                    tmp_agari.Add(tmp_pattern);
                }
            }

            int anko = 0;

            // checkMianZi always writes into agari.Last(), so this empty pattern is the workspace
            // the search starts from.
            AgariPattern agari_pattern = new AgariPattern();
            tmp_agari.Add(agari_pattern);

            // ここから面子判定です
            checkMianZi(table, index, tmp_agari, count, anko);

            // 重複チェックする前にパターンを並び替え
            foreach (AgariPattern agari in tmp_agari)
            {
                if (agari.type != AGARI.KOKUSI || agari.type != AGARI.THITOI || agari.type != AGARI.NONE)
                {
                    // The search can find the same melds in different orders, for example a
                    // triplet then a run or the run then the triplet. The four groups in slots
                    // 0-11 are therefore bubble-sorted by their SumData key so that such
                    // duplicates become identical, while the pair in slots 12-13 stays in place.
                    int[] swaping = new int[3];
                    for (i = 0; i < 3; i++)
                    {
                        for (j = 3; j > i; j--)
                        {
                            // forward and backward are the starting slots of two neighbouring
                            // groups; each pass of i carries the smallest remaining group
                            // leftward.
                            int forward = j * 3;
                            int backward = ((j - 1) * 3);
                            int forward_point = SumData(agari.pattern[forward], agari.pattern[forward + 1]
                                                        , agari.pattern[forward + 2]);
                            int backward_point = SumData(agari.pattern[backward], agari.pattern[backward + 1]
                                                         , agari.pattern[backward + 2]);

                            // Swapping whole groups of three keeps each meld's tiles together.
                            if (forward_point < backward_point)
                            {
                                // 入れ替え
                                for (int k = 0; k < 3; k++)
                                {
                                    swaping[k] = agari.pattern[forward + k];
                                }
                                for (int k = 0; k < 3; k++)
                                {
                                    agari.pattern[forward + k] = agari.pattern[backward + k];
                                }
                                for (int k = 0; k < 3; k++)
                                {
                                    agari.pattern[backward + k] = swaping[k];
                                }
                            }
                        }
                    }

                    string top = ": ";
                    foreach (int number in agari.pattern)
                    {
                        top += number.ToString() + ",";
                    }
                }
            }

            // 重複したパターンの確認・除去
            List<AgariPattern> new_agari = new List<AgariPattern>();

            // Patterns still of type NONE are the leftover workspaces that never reached 14
            // tiles, so they are dropped. Identical type-plus-tile patterns are kept only once.
            foreach (AgariPattern agari in tmp_agari)
            {
                if (agari.type != AGARI.NONE)
                {
                    bool is_new = true;

                    foreach (AgariPattern compare_agari in new_agari)
                    {
                        if (agari.type == compare_agari.type)
                        {
                            bool comp_flag = true;
                            // Two patterns count as duplicates only when their type and all slots
                            // match.
                            for (i = 0; i < agari.pattern.Length; i++)
                            {
                                if (agari.pattern[i] != compare_agari.pattern[i])
                                {
                                    comp_flag = false;
                                }
                            }

                            if (comp_flag)
                            {
                                is_new = false;
                                break;
                            }
                        }
                    }

                    if (is_new)
                    {
                        new_agari.Add(agari);
                    }
                }
            }

            // The workspace list is no longer needed once the unique finished patterns have been
            // copied out.
            tmp_agari.Clear();

            return new_agari;
        }

        // 和了形の検証用
        public static bool checkMianZi(int[] table, int[] index, List<AgariPattern> agari, int count, int anko)
        {
            // Backtracking search. Each level removes one triplet or run from table, writes it at
            // the workspace's index and recurses, then restores table and the index after every
            // branch, so the caller sees them unchanged. The return value is true only when the
            // tiles left at this level are exactly one pair, which is then appended to
            // agari.Last().
            int i, j;
            int table_backup;
            int anko_backup;
            AgariPattern temp_agari;
            int backup_index;

            // 暗刻を探す
            for (i = 0; i < count; i++)
            {
                // 牌が3枚以上あったら
                if (3 <= table[index[i]])
                {
                    // バックアップ
                    table_backup = table[index[i]];
                    // Saved so that the triplet count can be unwound once this branch ends.
                    anko_backup = anko;
                    // 3枚減らしておいて
                    table[index[i]] -= 3;
                    // リストの最後尾のパターン
                    temp_agari = agari.Last();

                    // Workspace position before this triplet, used to roll back and as the length
                    // of the shared prefix for the next workspace.
                    backup_index = temp_agari.index;

                    for (j = 0; j < 3; j++)
                    {
                        // Writes three copies of the id and advances the workspace index past
                        // them.
                        temp_agari.pattern[temp_agari.index++] = index[i];
                    }

                    // anko counts only triplets on the current path and ends up in the pattern
                    // type; runs leave it unchanged.
                    anko++;

                    // 次の牌を探しにいく
                    if (!checkMianZi(table, index, agari, count, anko))
                    {
                        // リストの最後尾のパターン
                        temp_agari = agari.Last();

                        // 進めた位置をもとに戻しておく
                        temp_agari.index = backup_index;
                        // 減らしておいた牌の枚数をもとに戻して
                        table[index[i]] = table_backup;
                        // 暗刻をバックアップしておいたやつで上書き
                        anko = anko_backup;
                    }
                    else
                    {
                        // 減らしておいた牌の枚数をもとに戻して
                        table[index[i]] = table_backup;

                        // 14枚目だったら
                        if (temp_agari.index == 14)
                        {
                            // 表示タイプを決めて
                            temp_agari.type = (AGARI)(3 + anko);

                            // 次のパターン用に途中までをコピーして追加
                            AgariPattern pattern = new AgariPattern();

                            // The finished pattern's type was just set to 3 + anko, so the triplet
                            // count is stored in the type. A fresh workspace copying the slots
                            // written before this triplet is appended; later loop iterations at
                            // this level and above then build their alternatives on the same
                            // prefix, while the finished pattern stays earlier in the list.
                            for (int l = 0; l < backup_index; l++)
                            {
                                pattern.pattern[l] = temp_agari.pattern[l];
                            }
                            pattern.index = backup_index;

                            agari.Add(pattern);
                        }

                        // Unwound here too, so the loop's next iteration starts from the same
                        // triplet count this level was entered with.
                        anko = anko_backup;

                        temp_agari.index = backup_index;
                    }
                }
            }

            // 順子を探す
            for (i = 0; i < (count - 2); i++)
            {
                // 字牌と8,9から始まる牌は除く
                if (index[i] < 27 && index[i] != 7 && index[i] != 8 && index[i] != 16 && index[i] != 17
                    && index[i] != 25 && index[i] != 26)
                {
                    // A run can only start at a numbered-suit id that is not the eighth or ninth
                    // of its suit, which the check above skips. Because index holds distinct ids
                    // in ascending order, a run exists when the next two entries are exactly one
                    // and two higher; for example, index 3, 4, 5 gives offsets 1 and 2. Every copy
                    // count is also checked, since ids used up earlier stay in index with count 0.
                    int offset_1 = index[i + 1] - index[i];
                    int offset_2 = index[i + 2] - index[i];

                    if ((offset_1 == 1) && (offset_2 == 2) && (1 <= table[index[i]])
                        && (1 <= table[index[i + 1]]) && (1 <= table[index[i + 2]]))
                    {
                        // バックアップ
                        int table_temp0 = table[index[i]];
                        // Each count is saved before decrementing so it can be put back exactly
                        // after the recursive call.
                        table[index[i]]--;

                        int table_temp1 = table[index[i + 1]];
                        table[index[i + 1]]--;

                        int table_temp2 = table[index[i + 2]];
                        table[index[i + 2]]--;

                        anko_backup = anko;
                        temp_agari = agari.Last();

                        // Slot position before this run, used for rollback and as the prefix
                        // length copied into the next workspace.
                        int agari_index = temp_agari.index;

                        temp_agari.pattern[temp_agari.index++] = index[i];
                        temp_agari.pattern[temp_agari.index++] = index[i + 1];
                        temp_agari.pattern[temp_agari.index++] = index[i + 2];

                        // anko is passed unchanged because a run adds no triplet.
                        if (!checkMianZi(table, index, agari, count, anko)) // もう１回
                        {
                            temp_agari = agari.Last();
                            temp_agari.index = agari_index;

                            // 減らした３枚をもとに戻す
                            table[index[i]] = table_temp0;
                            table[index[i + 1]] = table_temp1;
                            table[index[i + 2]] = table_temp2;
                            anko = anko_backup;
                        }
                        else
                        {
                            // 減らした３枚をもとに戻す
                            table[index[i]] = table_temp0;
                            table[index[i + 1]] = table_temp1;
                            table[index[i + 2]] = table_temp2;



                            // 14枚目だったら
                            if (temp_agari.index == 14)
                            {
                                // Same completion step as in the triplet branch: store the type
                                // and start a new workspace from this run's prefix.
                                temp_agari.type = (AGARI)(3 + anko);


                                AgariPattern pattern = new AgariPattern();

                                for (int l = 0; l < agari_index; l++)
                                {
                                    pattern.pattern[l] = temp_agari.pattern[l];
                                }
                                pattern.index = agari_index;

                                agari.Add(pattern);
                            }

                            temp_agari.index = agari_index;
                            anko = anko_backup;
                        }
                    }
                }
            }

            // 残りの枚数
            int sum = 0;
            // Only ids in index can hold tiles, so summing over them gives all remaining tiles.
            for (i = 0; i < count; i++)
            {
                sum += table[index[i]];
            }

            // 残りが２枚だったら雀頭を探す
            if (sum == 2)
            {
                for (i = 0; i < count; i++)
                {
                    // 牌カウントが２の時
                    if (table[index[i]] == 2)
                    {
                        // With exactly two tiles left and one id holding two copies, that id is
                        // the whole remainder and becomes the pair in the last two slots.
                        temp_agari = agari.Last();
                        temp_agari.pattern[temp_agari.index++] = index[i];
                        temp_agari.pattern[temp_agari.index++] = index[i];
                        return true;
                    }
                }
            }

            // Any remainder that is not a single pair gives false, such as two different tiles or
            // more tiles than one pair, though finished patterns may already have been recorded
            // deeper in the search.
            return false;
        }

        private static int SumData(int a, int b, int c)
        {
            // Packs three tile ids into one sortable key. Ids are below 256, so keys compare by
            // the first tile, then the second, then the third; for example, (9, 10, 11) gives
            // 589824 + 2560 + 11 = 592395.
            return (a << 16) | (b << 8) | (c << 0);
        }


        // 緑一色
        private static bool ryuiso(int[] pai_list)
        {
            // Every tile must be one of these six ids; a single tile outside them ends the scan
            // with false.
            PaiId[] green = { PaiId.SOZU_2, PaiId.SOZU_3, PaiId.SOZU_4, PaiId.SOZU_6, PaiId.SOZU_8, PaiId.HATU };
            bool ryuise_flag = true;
            for (int i = 0; i < pai_list.Length; i++)
            {
                if (!(green[0] == (PaiId)pai_list[i] || green[1] == (PaiId)pai_list[i]
                      || green[2] == (PaiId)pai_list[i] || green[3] == (PaiId)pai_list[i]
                      || green[4] == (PaiId)pai_list[i] || green[5] == (PaiId)pai_list[i]))
                {
                    ryuise_flag = false;
                    break;
                }
            }
            return ryuise_flag;
        }
        
        // 国士無双十三面待ち
        private static bool jusammemmachi(Pai[] myPai)
        {
            // Compares myPai[0..12] position by position with this list, so those 13 tiles must
            // appear in exactly this order. myPai[13], the winning tile, is not compared, so a
            // match means the 13 tiles held before the win were one of each terminal and honor.
            PaiId[] jusanmen_dora = {
                       PaiId.MANZU_1, PaiId.MANZU_9,
                       PaiId.SOZU_1,  PaiId.SOZU_9,
                       PaiId.PINZU_1, PaiId.PINZU_9,
                       PaiId.TON, PaiId.NAN, PaiId.SHAH, PaiId.PE,
                       PaiId.HAKU, PaiId.HATU, PaiId.CYUN };

            for (int j = 0; j < jusanmen_dora.Length; j++)
            {
                if (jusanmen_dora[j] != myPai[j].mPaiId)
                {
                    return false;
                }
            }

            return true;
        }

        // 四暗刻
        private static bool suanko(int[] count_list)
        {
            // Needs four ids with three or more copies and exactly one id with two copies.
            if ((ankoCount(count_list) == 4) && (toituCount(count_list) == 1))
            {
                return true;
            }
            return false;
        }
        
        // 単騎四暗刻
        private static bool suankoTankiCheck(int[] count_list, int tumo_id)
        {
            int i;
            for (i = 0; i < count_list.Length; i++)
            {
                // Effectively checks whether count_list[tumo_id] is 2; the loop over all ids finds
                // nothing else.
                if ((count_list[i] == 2) && (i == tumo_id))
                {
                    return true;
                }
            }
            return false;
        }
        
        // 三暗刻
        private static bool sananko(int[] count_list)
        {
            // True for three or more ids with at least three copies, so a four-triplet hand passes
            // too.
            if (3 <= ankoCount(count_list))
            {
                return true;
            }
            return false;
        }
        
        // 暗刻の数を数える
        private static int ankoCount(int[] count_list)
        {
            // An id with four copies is counted as one triplet.
            int anko_count_grobaru = 0;
            for (int i = 0; i < count_list.Length; i++)
            {
                if (3 <= count_list[i])
                {
                    anko_count_grobaru++;
                }
            }
            return anko_count_grobaru;
        }
        
        // 対子の数を数える
        private static int toituCount(int[] count_list)
        {
            int noc = 0; // number of counts

            for (int i = 0; i < count_list.Length; i++)
            {
                if (count_list[i] == 2)
                {
                    noc++;
                }
            }

            return noc;
        }

        // 大三元
        private static bool daisangen(int[] count_list)
        {
            // The last three ids are read as the three dragons, and each must have exactly three
            // copies.
            if ((count_list[31] == 3) && (count_list[32] == 3) && (count_list[33] == 3))
            {
                return true;
            }
            return false;
        }

        // 字一色
        private static bool tuiso(int[] pai_list)
        {
            // Every tile must be one of the seven honors.
            PaiId[] zi_hai = { PaiId.TON, PaiId.NAN, PaiId.SHAH, PaiId.PE, PaiId.HAKU, PaiId.HATU, PaiId.CYUN };
            bool tsuiso_flag = true;
            for (int i = 0; i < pai_list.Length; i++)
            {
                if (!(zi_hai[0] == (PaiId)pai_list[i] || zi_hai[1] == (PaiId)pai_list[i]
                      || zi_hai[2] == (PaiId)pai_list[i] || zi_hai[3] == (PaiId)pai_list[i]
                      || zi_hai[4] == (PaiId)pai_list[i] || zi_hai[5] == (PaiId)pai_list[i]
                      || zi_hai[6] == (PaiId)pai_list[i]))
                {
                    tsuiso_flag = false;
                    break;
                }
            }
            return tsuiso_flag;
        }

        // 大四喜
        private static bool daisusi(int[] count_list)
        {
            // Ids 27-30 are read as the four winds, and each must have exactly three copies.
            if ((count_list[27] == 3) && (count_list[28] == 3)
                && (count_list[29] == 3) && (count_list[30] == 3))
            {
                return true;
            }

            return false;
        }

        // 小四喜
        private static bool syoususi(int[] count_list)
        {
            // Needs three winds with exactly three copies and the fourth with exactly two. For
            // example, three each of TON, NAN and SHAH plus two PE gives true.
            PaiId[] ton_nan_shah_pe = { PaiId.TON, PaiId.NAN, PaiId.SHAH, PaiId.PE };
            int temp_counter = 0;
            int temp_counter2 = 0;
            foreach (PaiId id in ton_nan_shah_pe)
            {
                if (count_list[(int)id] == 3)
                {
                    temp_counter++;
                }
                else if (count_list[(int)id] == 2)
                {
                    temp_counter2++;
                }
            }
            if ((temp_counter == 3) && (temp_counter2 == 1))
            {
                return true;
            }
            return false;
        }

        // 清老頭
        private static bool chinroutou(int[] pai_list)
        {
            // Every tile must be a first or ninth tile of a suit, with no honors.
            PaiId[] num_9_1 = { PaiId.MANZU_1, PaiId.MANZU_9, PaiId.SOZU_1, PaiId.SOZU_9, PaiId.PINZU_1, PaiId.PINZU_9 };
            bool chinrotou_flag = true;
            for (int i = 0; i < pai_list.Length; i++)
            {
                if (!(num_9_1[0] == (PaiId)pai_list[i] || num_9_1[1] == (PaiId)pai_list[i]
                      || num_9_1[2] == (PaiId)pai_list[i] || num_9_1[3] == (PaiId)pai_list[i]
                      || num_9_1[4] == (PaiId)pai_list[i] || num_9_1[5] == (PaiId)pai_list[i]))
                {
                    chinrotou_flag = false;
                    break;
                }
            }
            return chinrotou_flag;
        }
        
        // 九連宝燈
        private static bool churenputou(int[] count_list)
        {
            // Each row lists the first and ninth tile of a suit before the rest, so the first two
            // entries need at least three copies and the other seven at least one. That uses 13
            // tiles, so the 14th may be any tile of the suit.
            PaiId[][] churenpou = {
                       new PaiId[]{ PaiId.MANZU_1,PaiId.MANZU_9,PaiId.MANZU_2,PaiId.MANZU_3,PaiId.MANZU_4,PaiId.MANZU_5,PaiId.MANZU_6,PaiId.MANZU_7,PaiId.MANZU_8 },
                       new PaiId[]{ PaiId.SOZU_1,PaiId.SOZU_9,PaiId.SOZU_2,PaiId.SOZU_3,PaiId.SOZU_4,PaiId.SOZU_5,PaiId.SOZU_6,PaiId.SOZU_7,PaiId.SOZU_8 },
                       new PaiId[]{ PaiId.PINZU_1,PaiId.PINZU_9,PaiId.PINZU_2,PaiId.PINZU_3,PaiId.PINZU_4,PaiId.PINZU_5,PaiId.PINZU_6,PaiId.PINZU_7,PaiId.PINZU_8 }
                   };
            foreach (PaiId[] churen in churenpou)
            {
                int i = 0;
                bool temp_churenputou = true;
                foreach (PaiId id in churen)
                {
                    if (i < 2)
                    {
                        if (count_list[(int)id] < 3)
                        {
                            temp_churenputou = false;
                        }
                    }
                    else
                    {
                        if (count_list[(int)id] < 1)
                        {
                            temp_churenputou = false;
                        }
                    }
                    i++;
                }

                if (temp_churenputou)
                {
                    return true;
                }
            }
            return false;
        }
        
        // 純正九連宝燈
        private static bool junseiChurempotoCheck(Pai[] payList)
        {
            // Compares the first 13 tiles of the hand in order against 1112345678999 of each suit.
            // The winning tile in the 14th position is not compared, so any winning tile on that
            // shape passes.
            PaiId[][] junsei = {
                       new PaiId[]{ PaiId.MANZU_1,PaiId.MANZU_1,PaiId.MANZU_1,PaiId.MANZU_2,PaiId.MANZU_3,PaiId.MANZU_4,PaiId.MANZU_5,PaiId.MANZU_6,PaiId.MANZU_7,PaiId.MANZU_8,PaiId.MANZU_9,PaiId.MANZU_9,PaiId.MANZU_9 },
                       new PaiId[]{ PaiId.SOZU_1,PaiId.SOZU_1,PaiId.SOZU_1,PaiId.SOZU_2,PaiId.SOZU_3,PaiId.SOZU_4,PaiId.SOZU_5,PaiId.SOZU_6,PaiId.SOZU_7,PaiId.SOZU_8,PaiId.SOZU_9,PaiId.SOZU_9,PaiId.SOZU_9 },
                       new PaiId[]{ PaiId.PINZU_1,PaiId.PINZU_1,PaiId.PINZU_1,PaiId.PINZU_2,PaiId.PINZU_3,PaiId.PINZU_4,PaiId.PINZU_5,PaiId.PINZU_6,PaiId.PINZU_7,PaiId.PINZU_8,PaiId.PINZU_9,PaiId.PINZU_9,PaiId.PINZU_9 }
                   };
            foreach (PaiId[] jejun in junsei)
            {
                bool junsei_flag = true;
                for (int j = 0; j < 13; j++)
                {
                    if (payList[j].mPaiId != jejun[j])
                    {
                        junsei_flag = false;
                        break;
                    }
                }
                if (junsei_flag)
                {
                    return true;
                }
            }
            return false;
        }

        // 清一
        private static bool chinitu(int[] pai_list)
        {
            // Returns true for the first suit whose nine ids cover every tile in the hand.
            PaiId[][] all_same_cicle = {
                       new PaiId[]{ PaiId.MANZU_1,PaiId.MANZU_9,PaiId.MANZU_2,PaiId.MANZU_3,PaiId.MANZU_4,PaiId.MANZU_5,PaiId.MANZU_6,PaiId.MANZU_7,PaiId.MANZU_8 },
                       new PaiId[]{ PaiId.SOZU_1,PaiId.SOZU_9,PaiId.SOZU_2,PaiId.SOZU_3,PaiId.SOZU_4,PaiId.SOZU_5,PaiId.SOZU_6,PaiId.SOZU_7,PaiId.SOZU_8 },
                       new PaiId[]{ PaiId.PINZU_1,PaiId.PINZU_9,PaiId.PINZU_2,PaiId.PINZU_3,PaiId.PINZU_4,PaiId.PINZU_5,PaiId.PINZU_6,PaiId.PINZU_7,PaiId.PINZU_8 }
                   };
            foreach (PaiId[] ll in all_same_cicle)
            {
                bool chin_flag = true;
                for (int i = 0; i < pai_list.Length; i++)
                {
                    if (!(ll.Contains((PaiId)pai_list[i])))
                    {
                        chin_flag = false;
                        break;
                    }
                }
                if (chin_flag)
                {
                    return chin_flag;
                }
            }
            return false;
        }

        // 混老頭
        private static bool honroutou(int[] pai_list)
        {
            // Every tile must be one of the six suit ends or seven honors.
            PaiId[] routou = { PaiId.MANZU_1, PaiId.MANZU_9, PaiId.SOZU_1, PaiId.SOZU_9, PaiId.PINZU_1, PaiId.PINZU_9, PaiId.TON, PaiId.NAN, PaiId.SHAH, PaiId.PE, PaiId.HAKU, PaiId.HATU, PaiId.CYUN };

            bool honro_flag = true;
            for (int k = 0; k < pai_list.Length; k++)
            {
                if (!(routou[0] == (PaiId)pai_list[k] || routou[1] == (PaiId)pai_list[k]
                      || routou[2] == (PaiId)pai_list[k] || routou[3] == (PaiId)pai_list[k]
                      || routou[4] == (PaiId)pai_list[k] || routou[5] == (PaiId)pai_list[k]
                      || routou[6] == (PaiId)pai_list[k] || routou[7] == (PaiId)pai_list[k]
                      || routou[8] == (PaiId)pai_list[k] || routou[9] == (PaiId)pai_list[k]
                      || routou[10] == (PaiId)pai_list[k] || routou[11] == (PaiId)pai_list[k]
                      || routou[12] == (PaiId)pai_list[k]))
                {
                    honro_flag = false;
                    break;
                }
            }

            return honro_flag;
        }

        // 小三元
        private static bool syousangen(int[] count_list)
        {
            // Needs two dragons with exactly three copies and the third with exactly two.
            int sousan_flag = 0;
            int sousan_flag2 = 0;
            PaiId[] sangen = { PaiId.HAKU, PaiId.HATU, PaiId.CYUN };
            foreach (PaiId id in sangen)
            {
                if (count_list[(int)id] == 3)
                {
                    sousan_flag++;
                }
                else if (count_list[(int)id] == 2)
                {
                    sousan_flag2++;
                }
            }

            if ((sousan_flag == 2) && (sousan_flag2 == 1))
            {
                return true;
            }

            return false;
        }

        // 役牌
        private static bool yakuhai(int[] count_list, PaiId pai_id)
        {
            // Three or more copies count, so four copies of a tile also score.
            if (3 <= count_list[(int)pai_id])
            {
                return true;
            }

            return false;
        }

        // 混一
        private static bool honitu(int[] pai_list)
        {
            // One suit's nine ids plus all honors; a hand of only one suit or only honors also
            // passes, which is why checkYaku tests full flush first.
            PaiId[][] half_chiitu = {
                       new PaiId[]{ PaiId.MANZU_1,PaiId.MANZU_9,PaiId.MANZU_2,PaiId.MANZU_3,PaiId.MANZU_4,PaiId.MANZU_5,PaiId.MANZU_6,PaiId.MANZU_7,PaiId.MANZU_8,PaiId.TON,PaiId.NAN,PaiId.SHAH,PaiId.PE,PaiId.HAKU,PaiId.HATU,PaiId.CYUN },
                       new PaiId[]{ PaiId.SOZU_1,PaiId.SOZU_9,PaiId.SOZU_2,PaiId.SOZU_3,PaiId.SOZU_4,PaiId.SOZU_5,PaiId.SOZU_6,PaiId.SOZU_7,PaiId.SOZU_8,PaiId.TON,PaiId.NAN,PaiId.SHAH,PaiId.PE,PaiId.HAKU,PaiId.HATU,PaiId.CYUN },
                       new PaiId[]{ PaiId.PINZU_1,PaiId.PINZU_9,PaiId.PINZU_2,PaiId.PINZU_3,PaiId.PINZU_4,PaiId.PINZU_5,PaiId.PINZU_6,PaiId.PINZU_7,PaiId.PINZU_8,PaiId.TON,PaiId.NAN,PaiId.SHAH,PaiId.PE,PaiId.HAKU,PaiId.HATU,PaiId.CYUN }
                   };
            foreach (PaiId[] hc in half_chiitu)
            {
                bool hitu_flag = true;
                for (int i = 0; i < pai_list.Length; i++)
                {
                    if (!(hc.Contains((PaiId)pai_list[i])))
                    {
                        hitu_flag = false;
                        break;
                    }
                }

                if (hitu_flag)
                {
                    return hitu_flag;
                }
            }
            return false;
        }

        // 順チャン
        private static bool junchan(int[] pattern)
        {
            // Relies on the layout in which slot 13 holds the pair and slots 0-11 hold four groups
            // of three.
            PaiId[] num_3 = { PaiId.MANZU_1, PaiId.MANZU_9, PaiId.SOZU_1, PaiId.SOZU_9, PaiId.PINZU_1, PaiId.PINZU_9 };
            // 雀頭が老頭牌でなければだめ
            if (!(num_3.Contains((PaiId)pattern[13])))
            {
                return false;
            }

            // Each of the four groups needs at least one suit-end tile among its three slots.
            for (int i = 0; i < 12; i += 3)
            {
                bool junchan_flag = false;
                if (num_3.Contains((PaiId)pattern[i]))
                {
                    junchan_flag = true;
                }
                if (num_3.Contains((PaiId)pattern[i + 1]))
                {
                    junchan_flag = true;
                }
                if (num_3.Contains((PaiId)pattern[i + 2]))
                {
                    junchan_flag = true;
                }
                if (!junchan_flag)
                {
                    return false;
                }
            }
            return true;
        }

        // 両盃口
        private static bool ryanpeko(int[] pattern)
        {
            // Compares groups 0 and 1 and groups 2 and 3 slot by slot. Because groups are sorted,
            // two pairs of identical runs end up adjacent; for example, (0,1,2), (0,1,2), (5,6,7),
            // (5,6,7) gives true.
            bool result = true;
            for (int i = 0; i < 3; i++)
            {
                if (pattern[i] != pattern[i + 3])
                {
                    result = false;
                }
                if (pattern[i + 6] != pattern[i + 9])
                {
                    result = false;
                }
            }

            return result;
        }

        // チャンタ
        private static bool chanta(int[] pattern)
        {
            // Same test as junchan but honors also count, so the pair and each group need a
            // terminal or an honor.
            PaiId[] num_5 = { PaiId.MANZU_1, PaiId.MANZU_9, PaiId.SOZU_1, PaiId.SOZU_9, PaiId.PINZU_1, PaiId.PINZU_9, PaiId.TON, PaiId.NAN, PaiId.SHAH, PaiId.PE, PaiId.HAKU, PaiId.HATU, PaiId.CYUN };
            if (!(num_5.Contains((PaiId)pattern[13])))
            {
                return false;
            }

            for (int i = 0; i < 12; i += 3)
            {
                bool chanta_flag = false;
                if (num_5.Contains((PaiId)pattern[i]))
                {
                    chanta_flag = true;
                }
                if (num_5.Contains((PaiId)pattern[i + 1]))
                {
                    chanta_flag = true;
                }
                if (num_5.Contains((PaiId)pattern[i + 2]))
                {
                    chanta_flag = true;
                }
                if (!chanta_flag)
                {
                    return false;
                }
            }

            return true;
        }

        // 三色同順
        private static bool sansyoku(int[] pattern)
        {
            // For each of the first two groups, later groups are searched for the same three tiles
            // shifted by 9 and then by 18, that is, one and two suits on. The shift advances only
            // after a match, and sorted order keeps suits ascending. Two matches give true; for
            // example, (2,3,4), (11,12,13) and (20,21,22) match at shifts 9 and 18.
            PaiId[] zi_6 = { PaiId.TON, PaiId.NAN, PaiId.SHAH, PaiId.PE, PaiId.HAKU, PaiId.HATU, PaiId.CYUN };
            for (int i = 0; i < 2; i++)
            {
                int tmp_count = 0;
                int shift = 9;
                for (int j = i + 1; j < 4; j++)
                {
                    // A shifted id landing on an honor means group i has no counterpart in a later
                    // suit, so this j is skipped.
                    if (zi_6.Contains((PaiId)(pattern[i * 3] + shift)))
                    {
                        continue;
                    }
                    if (zi_6.Contains((PaiId)(pattern[i * 3 + 1] + shift)))
                    {
                        continue;
                    }
                    if (zi_6.Contains((PaiId)(pattern[i * 3 + 2] + shift)))
                    {
                        continue;
                    }
                    if (((pattern[i * 3] + shift) == pattern[j * 3])
                        && ((pattern[i * 3 + 1] + shift) == pattern[j * 3 + 1])
                        && ((pattern[i * 3 + 2] + shift) == pattern[j * 3 + 2]))
                    {
                        tmp_count++;
                        shift += 9;
                    }
                }
                if (tmp_count == 2)
                {
                    return true;
                }
            }
            return false;
        }

        // 一気通貫
        private static bool ikkitukan(int[] pattern)
        {
            // Looks for a group starting at a suit's first id, followed in later groups by the
            // same shape shifted by 3 and then by 6; for example, (0,1,2), (3,4,5), (6,7,8) gives
            // true.
            for (int i = 0; i < 2; i++)
            {
                int count_for_ikkitukan = 0;
                int shift = 3;
                // 各色の1から始まる面子か
                if ((pattern[i * 3] == 0) || (pattern[i * 3] == 9) || (pattern[i * 3] == 18))
                {
                    for (int j = i + 1; j < 4; j++)
                    {
                        if (((pattern[i * 3] + shift) == pattern[j * 3])
                            && ((pattern[i * 3 + 1] + shift) == pattern[j * 3 + 1])
                            && ((pattern[i * 3 + 2] + shift) == pattern[j * 3 + 2]))
                        {
                            count_for_ikkitukan++;
                            shift += 3;
                            if (count_for_ikkitukan == 2)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        // 一盃口
        private static bool ipeko(int[] pattern)
        {
            // Any two of the four groups that are identical slot by slot give true.
            for (int i = 0; i < 3; i++)
            {
                for (int j = (i + 1); j < 4; j++)
                {
                    if ((pattern[i * 3] == pattern[j * 3])
                        && (pattern[i * 3 + 1] == pattern[j * 3 + 1])
                        && (pattern[i * 3 + 2] == pattern[j * 3 + 2]))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        // 断幺九
        private static bool tanyao(int[] pai_list)
        {
            // A single terminal or honor anywhere in the hand rules tanyao out.
            PaiId[] tannyao_list = { PaiId.MANZU_1, PaiId.MANZU_9, PaiId.SOZU_1, PaiId.SOZU_9, PaiId.PINZU_1, PaiId.PINZU_9,
                       PaiId.TON, PaiId.NAN, PaiId.SHAH, PaiId.PE, PaiId.HAKU, PaiId.HATU, PaiId.CYUN };

            bool tanyao_flag = true;

            for (int i = 0; i < pai_list.Length; i++)
            {
                // 一つでも幺九牌があったら抜ける
                if (tannyao_list.Contains((PaiId)pai_list[i]))
                {
                    tanyao_flag = false;
                    break;
                }
            }
            return tanyao_flag;
        }
        
        // ドラ
        private static int dora(int[] count_list, int[] dora_id)
        {
            // Each entry is used directly as a tile id, and its copies in the hand are added; if
            // two entries share an id, those copies are counted twice.
            int dora = 0;
            for (int i = 0; i < dora_id.Length; i++)
            {
                // ゼロでなければ
                if (0 < count_list[dora_id[i]])
                {
                    dora += count_list[dora_id[i]];
                }
            }

            return dora;
        }

        // 平和
        private static bool pinhu(int[] pattern, int tumo)
        {
            // The pair may not be TON or one of the three dragons; other winds are not checked
            // here.
            PaiId[] pin_yaku = { PaiId.TON, PaiId.HAKU, PaiId.HATU, PaiId.CYUN };

            // 雀頭が役牌ならつかない
            if (pin_yaku.Contains((PaiId)pattern[13]))
            {
                return false;
            }

            // 字牌であがったらつかない
            if (27 <= tumo)
            {
                // A winning tile among the honor ids 27-33 cannot complete a two-sided run wait.
                return false;
            }

            PaiId[] nines = { PaiId.MANZU_9, PaiId.SOZU_9, PaiId.PINZU_9 };
            PaiId[] ones = { PaiId.MANZU_1, PaiId.SOZU_1, PaiId.PINZU_1 };

            // Looks for a run the winning tile completed from its outer edge. Winning on the first
            // tile counts unless the run ends on a ninth tile, and winning on the last tile counts
            // unless the run starts on a first tile; for example, a 7-8-9 run won on the 7 is
            // rejected.
            for (int i = 0; i < 4; i++)
            {
                int head = i * 3;
                if (pattern[head] == tumo)
                {
                    if (!(nines.Contains((PaiId)pattern[head + 2])))
                    {
                        return true;
                    }
                }
                if (pattern[head + 2] == tumo)
                {
                    if (!(ones.Contains((PaiId)pattern[head])))
                    {
                        return true;
                    }
                }
            }

            // No group gave a two-sided wait, for example when the winning tile was the middle of
            // a run or completed the pair.
            return false;
        }
    }
}
