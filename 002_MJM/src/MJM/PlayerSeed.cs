/*
 * Creates this player's 33-character seed string and turns the list of all players' strings into a
 * seating. makeSeed combines a time value, a saved play counter and two pairs of random words.
 * initPlayerSeed must fill those pairs first, and pushButton and pushNextRand advance them later.
 * The words are scrambled by an XOR stream, a bit shuffle and a table XOR, then encoded 6 bits per
 * character in HaiyamaSeed's alphabet. decideSeat ranks players by string order and pairs each
 * rank with a shuffle drawn through HaiyamaSeed.initRandomFromSeed and LCGs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System;

namespace MJM
{
    /// <summary>
    /// プレイヤーの座席決めに使うseedを作る
    /// </summary>
    public static class PlayerSeed
    {

        /////////////////////////////////////////////
        // プレイヤーのseed配列処理とIDを文字列で送出する部分
        /////////////////////////////////////////////

        static List<string> all_seed = null;
        static string my_seed = null;
        static UInt32 counter = 0;
        /// <summary>
        /// 話し合いで決まった一意のseedを指定してセットする
        /// </summary>
        public static void setMySeed(string _seed) { my_seed = _seed; }

        /// <summary>
        /// 文字列seedを配列にして受け取る
        /// </summary>

        public static void setAllSeed(string[] seed) {
            // Copies the strings into a new list, replacing any earlier set. getAllSeed and
            // everything built on it throw until this has run.
            all_seed = new List<string>();
            foreach (var s in seed)
            {
                all_seed.Add(s);
            }
        }



        /////////////////////////////////////////////
        // seedを返す部分
        /////////////////////////////////////////////
        public static string getMySeed() { return my_seed; }

        public static string[] getAllSeed()
        {
            // Returns a fresh array copy on each call.
            return all_seed.ToArray();
        }




        /////////////////////////////////////////////
        // seed作成部分
        /////////////////////////////////////////////

        /// <summary>
        /// メンバを初期化する
        /// </summary>
        public static void initPlayerSeed()
        {
            // getCounter advances the saved play counter once here. initRandom and initOuterRandom
            // fill the two word pairs that makeSeed and the push methods read; both are null until
            // then.
            getCounter();
            inner_rand_update();
            initRandom();
            initOuterRandom();
        }




        /// <summary>
        /// 現在時刻から32bitの値を求める
        /// </summary>
        /// <returns></returns>
        static UInt32 getTimeT()
        {

            System.DateTime s = DateTime.Now;
            // One tick is 100 ns, so dividing by 100000 counts 10 ms units; the cast keeps only
            // the low 32 bits.
            long long_milli_second = (s.Ticks + new System.DateTime(1970, 1, 1).Ticks) / 100000;
            return (uint)long_milli_second;


        }

        /// <summary>
        /// 保存されたカウンタを読み出して進め、保存し直す.
        /// </summary>
        /// <returns>カウンタ</returns>
        static UInt32 getCounter()
        {
            if (LocalStorage.Exist(LocalStorage.ReserveFile.PlayerSeedCounter))
            {
                Hashtable saveObj = LocalStorage.Read(LocalStorage.ReserveFile.PlayerSeedCounter);
                if (saveObj != null)
                {
                    double? d = JSONUtil.NoExeption.GetNumberFromJSON(saveObj, "cnt");
                    if (d.HasValue)
                    {
                        // A missing or unreadable stored count leaves counter at its in-memory
                        // value.
                        counter = (uint)(d.Value);
                    }
                }
            }
            // Each call advances and saves the count, so initPlayerSeed and every makeSeed use up
            // one value each.
            counter += 1;
            var hs = new Hashtable();
            hs["cnt"] = counter;
            LocalStorage.Write(LocalStorage.ReserveFile.PlayerSeedCounter, hs);
            return counter;

        }
        static long inner_seed = 0;
        static UInt32[] inner_random = null;
        static System.Random outer_rand = null;
        static UInt32[] outer_random = null;
        static long local_rand_seed = 0;
        public static UInt32 inner_rand_update()
        {
            // Signed 64-bit LCG that wraps on overflow; the return keeps bits 17 to 48 of the new
            // state.
            inner_seed = inner_seed * 25214903917L + 11L;
            return (UInt32)(inner_seed >> 17);
        }
        static void initRandom()
        {
            inner_random = new UInt32[2];
            var r = new System.Random();
            // Seeds the state from System.Random, then draws two words so the pair is full.
            inner_seed = (UInt32)r.Next();
            inner_random[0] = inner_rand_update();
            inner_random[1] = inner_rand_update();
        }
        public static void pushButton()
        {
            // Shifts the pair: the newest word becomes the older one, and a fresh draw takes its
            // place.
            inner_random[1] = inner_random[0];
            inner_random[0] = inner_rand_update();
        }

        /// <summary>
        /// Next returns values below 2^31, so bit 31 comes from bit 30 of a second draw shifted
        /// left. A second draw of 0x40000000 sets it, which gives the full 32-bit range.
        /// </summary>
        public static UInt32 outer_rand_update() {
            //Next gives the plus number less than 2^31
            //Thus, the up bit (2^31) shifts each two time
            return (UInt32)(outer_rand.Next() + ((outer_rand.Next() << 1) & 0x80000000));
        }
        static void initOuterRandom()
        {
            outer_rand = new System.Random();
            outer_random = new UInt32[2];
            outer_random[0] = outer_rand_update();
            outer_random[1] = outer_rand_update();
        }
        static void local_rand_init(UInt32 seed) { local_rand_seed = seed; }
        static UInt32 local_rand_next()
        {
            // The long state is never masked, but overflow wraps modulo 2^64. That keeps the low
            // 32 bits equal to arithmetic modulo 2^32.
            local_rand_seed = local_rand_seed * 1103515245L + 12345L;
            return (UInt32)(local_rand_seed & 0xFFFFFFFF);
        }

        public static UInt32 pushNextRand()
        {
            // Mirrors pushButton for the outer pair and returns the new newest word; getNextRand2
            // returns the older one.
            outer_random[1] = outer_random[0];
            outer_random[0] = outer_rand_update();
            return outer_random[0];
        }

        public static UInt32 getNextRand2() { return outer_random[1]; }



        public static string makeSeed()
        {
            UInt32[] seed_data = new UInt32[6];
            // The six words are a time value, the play counter tagged with 0x40000000, then the
            // outer and inner pairs. The counter keeps only its low 24 bits, so a count of 5 gives
            // 0x40000005.
            seed_data[0] = getTimeT();
            seed_data[1] = 0x40000000 + (getCounter() & 0x00FFFFFF); //ログインから今まで何回プレイ
            seed_data[2] = outer_random[0];
            seed_data[3] = outer_random[1];
            seed_data[4] = inner_random[0];
            seed_data[5] = inner_random[1];
            log_print("start", seed_data);


            // Word 5 keys the XOR stream and is itself left unchanged, so check_seed can rebuild
            // the same stream from it. Words 0 to 4 each take the next draw.
            local_rand_init(seed_data[5]);
            UInt32[] con_seed = new UInt32[6];
            con_seed[0] = seed_data[0] ^ local_rand_next();
            con_seed[1] = seed_data[1] ^ local_rand_next();
            con_seed[2] = seed_data[2] ^ local_rand_next();
            con_seed[3] = seed_data[3] ^ local_rand_next();
            con_seed[4] = seed_data[4] ^ local_rand_next();
            con_seed[5] = seed_data[5];
            log_print("rndxor", con_seed);




            // シャッフルする
            local_rand_init(seed_data[5] >> 24); //下位24bitを捨てる
            // j is drawn from i to 183, so only positions 0 to 183 take part. Bits 184 to 191
            // never move; they are the top 8 bits of word 5, the value seeding this shuffle.
            for (int i = 0; i < 192 - 9; i++) //9は番号エリア
            {
                int j = (int)(local_rand_next() % (184 - i) + i);
                //		// シャッフル．『シェルの本』による
                chg_tbl32_bit(ref con_seed, i, j);
            }
            log_print("shuffle", con_seed);


            tbl_xor(ref con_seed);
            log_print("tblxor", con_seed);

            // dataからstr生成
            StringBuilder sb = new StringBuilder();
            sb.Append("0"); //明示のため
            // dataからpartを生成し順にほどいて処理する. 下位の方から.
            int bnk = 0;
            for (int i = 0; i < 192; i++)
            {
                // Bits are read in index order and packed 6 at a time with the first bit most
                // significant. For example, bits 0 to 5 reading 1,0,0,0,0,0 form 32, and the
                // character at index 32 is appended. The 192 bits give 32 characters after the
                // leading "0", 33 in all.
                if (check_tbl32_bit(con_seed, i))
                    bnk = 2 * bnk + 1;
                else
                    bnk *= 2;

                if (i % 6 == 5)
                {
                    sb.Append(HaiyamaSeed.getOrgLetter(bnk));
                    bnk = 0;
                }

            }
            return sb.ToString();
        }

        /// <summary>
        /// make処理の逆処理.
        /// </summary>
        /// <param name="str"></param>
        /// <param name="seed_data"></param>
        static void check_seed(string str, UInt32[] seed_data)
        {


            // Undoes makeSeed in reverse. It unpacks each character back into its six bit
            // positions, then applies the table XOR. Next it runs the shuffle swaps from last to
            // first, and finally the XOR stream keyed by word 5.
            UInt32[] error_get = new UInt32[6];
            // str[1]から6字ずつ下位の方から取り出す. 
            int hoge = 0;
            for (int i = 0; i < 192; i++)
            {
                if (i % 6 == 0)
                {
                    hoge = HaiyamaSeed.fromOrgLetter(str[1 + i / 6]);
                }
                if ((hoge & (1 << (i % 6))) != 0)
                    set_tbl32_bit(ref error_get, i / 6 * 6 + (5 - i % 6));
            }
            log_print("str2seed", error_get);
            tbl_xor(ref error_get);
            log_print("tbl_xor", error_get);

            local_rand_init(error_get[5] >> 24);
            int[] per = new int[192 - 9];
            for (int j = 0; j < (192 - 9); j++)
                per[j] = (int)(local_rand_next() % (184 - j)) + j;

            // Every swap position is computed first, because undoing the Fisher-Yates steps needs
            // them last to first. Applying the same swaps in that order restores the original bit
            // order.
            for (int j = (192 - 9) - 1; j >= 0; j--)
            {
                int a = per[j];
                chg_tbl32_bit(ref error_get, j, a);
            }
            log_print("shuffle", error_get);
            local_rand_init(error_get[5]);
            error_get[0] = error_get[0] ^ local_rand_next();
            error_get[1] = error_get[1] ^ local_rand_next();
            error_get[2] = error_get[2] ^ local_rand_next();
            error_get[3] = error_get[3] ^ local_rand_next();
            error_get[4] = error_get[4] ^ local_rand_next();
            log_print("rnd_xor", error_get);

        }




        /// <summary>
        /// seedを攪拌するXOR表 (64行6列)
        /// </summary>
        static uint[,] xortbl = new uint[64, 6];
        /// <summary>
        /// Each orgtbl word is a one-bit mask into the matching seed word; tbl_xor reads those six
        /// bits as an index.
        /// </summary>
        static uint[] orgtbl = new uint[] { 0x00001000, 0x00000002, 0x00000040, 0x00002000, 0x10000000, 0x00000800 };
        /// <summary>
        ///  seedのiビット目とjビット目を入れ替える
        /// </summary>
        /// <param name="tbl"></param>
        /// <param name="i"></param>
        /// <param name="j"></param>
        static void chg_tbl32_bit(ref UInt32[] tbl, int i, int j)
        {
            // Both bits are read before either is written, so the swap also holds when i equals j.
            bool bi = check_tbl32_bit(tbl, i);
            bool bj = check_tbl32_bit(tbl, j);
            if (bi) set_tbl32_bit(ref tbl, j);
            else clr_tbl32_bit(ref tbl, j);
            if (bj) set_tbl32_bit(ref tbl, i);
            else clr_tbl32_bit(ref tbl, i);

        }

        static bool check_tbl32_bit(UInt32[] tbl, int i)
        {
            // Bit i lives in word i >> 5 at position i & 31; for example, bit 37 is bit 5 of word
            // 1.
            if ((tbl[(i >> 5)] & ((UInt32)(1) << (i & 31))) != 0) return true;
            return false;
        }


        /// <summary>
        /// tblを上書きする
        /// </summary>
        static void set_tbl32_bit(ref uint[] tbl, int i)
        {
            tbl[(i >> 5)] |= (uint)(1) << (i & 31);
        }
        static void clr_tbl32_bit(ref uint[] tbl, int i)
        {
            tbl[(i >> 5)] &= ~((uint)(1) << (i & 31));
        }
        static void tbl_xor(ref uint[] tbl)
        {
            // The six mask tests form a 6-bit index, with word 0 giving the top bit. That index
            // picks the xortbl row that is XORed into all six words.
            int idx = 0;
            for (int i = 0; i < 6; i++)
            {
                idx <<= 1;
                if ((orgtbl[i] & tbl[i]) != 0) idx++;
            }
            if (idx > 63) idx = 0;
            for (int i = 0; i < 6; i++)
            {
                tbl[i] ^= xortbl[idx, i];
            }
        }
        static void log_print(string name, uint[] tbl)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(name);
            foreach (uint u in tbl)
            {
                sb.Append(" " + u.ToString("X"));
            }
        }
        static void log_print_i(string name, int[] tbl)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(name);
            foreach (uint u in tbl)
            {
                sb.Append(" " + u);
            }
        }


        /////////////////////////////////////////////
        // seed処理部分
        /////////////////////////////////////////////


        /// <summary>
        /// allseedで決定した自分のid座席を返す
        /// </summary>
        public static int getSeat(int id)
        {
            string[] seed = getAllSeed();
            int[] player_order = new int[seed.Length];
            for (int i = 0; i < player_order.Length; i++) { player_order[i] = i; }
            player_sort_from_seed(ref player_order, seed);
            // Returns id's position in the seed-sorted order, or -1 when id is not one of the
            // indices.
            return Array.IndexOf(player_order, id);
        }




        /// <summary>
        /// nullにならないが、メモリ浪費なので気をつける
        /// </summary>
        public static int[] decideSeat()
        {
            return decideSeat(getAllSeed(), 0);
        }
        /// <summary>
        /// プレイヤーのseedから、プレイヤーが着席する座席順を返す
        /// </summary>
        /// <param name="seed">プレイヤーIDのseedの配列 way to build seed at PlayerSeed.makeSeed()</param>
        /// <param name="indeterminate">不確定要素</param>
        /// <returns>座席の割り当てを返す</returns>
        public static int[] decideSeat(string[] seed, UInt32 indeterminate)
        {
            int[] player_order = new int[seed.Length];
            for (int i = 0; i < player_order.Length; i++) { player_order[i] = i; }
            player_sort_from_seed(ref player_order, seed);
            log_print_i("player_order", player_order);
            int[] yama_order = pai_sort_from_seed(seed, indeterminate);
            log_print_i("pai_order", yama_order);

            int[] yamaplayer_order = new int[seed.Length];
            for (int i = 0; i < seed.Length; i++)
            {
                // The player at sorted rank i gets shuffled value yama_order[i]. For example,
                // player_order {2,0,3,1} and yama_order {1,3,0,2} give {3,2,1,0}: player 2 gets 1,
                // player 0 gets 3, player 3 gets 0 and player 1 gets 2.
                yamaplayer_order[player_order[i]] = yama_order[i];
            }

            log_print_i("seat_order", yamaplayer_order);
            return yamaplayer_order;
        }


        /// <summary>
        /// See MatchingData/SeedData/HaiyamaSeed.cs
        /// seedとindeterminateから作った乱数で座席の並びをシャッフルする
        /// </summary>
        static int[] pai_sort_from_seed(string[] seed, UInt32 indeterminate)
        {

            int[] pai_order = new int[seed.Length];
            for (int i = 0; i < pai_order.Length; i++) { pai_order[i] = i; }
            UInt32[] rand = HaiyamaSeed.initRandomFromSeed(seed, indeterminate);
            var lcgs = new LCGs();
            int loop = 0;
            // Makes one pass per random word, six per seed. Each pass reseeds the LCG before a
            // forward Fisher-Yates shuffle, the same scheme as HaiyamaSeed.calcYama.
            if (HaiyamaSeed.use_LCGs) loop = rand.Length;
            else loop = 1;

            for (int i = 0; i < loop; i++)
            {

                if (HaiyamaSeed.use_LCGs) lcgs.init(rand[i]);

                for (int j = 0; j < pai_order.Length - 1; j++)
                {
                    int d;
                    if (HaiyamaSeed.use_LCGs)
                        d = (int)((lcgs.rand()) % (pai_order.Length - j)) + j;
                    else
                        d = 0;
                    int tmp = pai_order[j];
                    pai_order[j] = pai_order[d];
                    pai_order[d] = tmp;
                }

            }

            return pai_order;
        }




        /// <summary>
        /// seed文字列の順にplayer_orderを並べ替える
        /// </summary>
        static void player_sort_from_seed(ref int[] player_order, string[] seed)
        {
            for (int i = 0; i < player_order.Length; i++)
            {
                for (int j = 0; j < player_order.Length - 1; j++)
                {
                    // Bubble sort of indices by ordinal character comparison of their seed
                    // strings, so equal strings keep their order. The loop runs over the left
                    // string's length, so a shorter right string throws.
                    for (int k = 0; k < seed[player_order[j]].Length; k++)
                    {
                        int com = seed[player_order[j]][k].CompareTo(seed[player_order[j + 1]][k]);
                        if (com > 0)
                        {
                            int t = player_order[j];
                            player_order[j] = player_order[j + 1];
                            player_order[j + 1] = t;
                            break;

                        }
                        else if (com < 0)
                        {
                            break;

                        }
                    }

                }
            }
        }
    }

}
