/*
 * Shuffles tile indices into a wall and rolls two dice from a set of players' seed strings. The
 * code is deterministic, so identical strings and indeterminate always give an identical wall.
 * Each 33-character string becomes six 32-bit words, and the decoded seeds are sorted, interleaved
 * and XORed with indeterminate. Each resulting word then reseeds an LCGs generator for one full
 * Fisher-Yates pass. A separate System.Random supplies the login and play-start seeds, and
 * PlayerSeed shares the 64-character alphabet.
 */
using System;
using System.Text;

namespace MJM
{
    public static class HaiyamaSeed
    {
        /// <summary>
        /// use_LCGs is readonly true. If it were false, calcYama would make one pass with every
        /// swap offset 0, leaving the order unchanged, and both dice would stay 0.
        /// </summary>
        public static readonly bool use_LCGs = true;
        /// <summary>
        /// nowrand is null until Init or upDate creates it, so UpDateAtLogin and UpDateAtPlayAuth
        /// must come after one of them.
        /// </summary>
        private static System.Random nowrand = null;
        private static Int32 login_seed = 0;
        private static Int32 playauth_seed = 0;

        /// <summary>
        /// 乱数の初期化 Application.StartUp
        /// </summary>
        public static void Init()
        {
            nowrand = new System.Random();
            UpDateAtLogin();

        }
        /// <summary>
        /// 一サイクルを消化する
        /// </summary>
        public static void upDate()
        {
            if ( nowrand == null) nowrand = new System.Random();
            nowrand.Next();
        }
        /// <summary>
        /// ログイン時の更新
        /// </summary>
        public static void UpDateAtLogin()
        {
            login_seed = nowrand.Next();
        }
        /// <summary>
        /// プレイ開始時の更新
        /// </summary>
        public static void UpDateAtPlayAuth()
        {
            playauth_seed = nowrand.Next();
        }



        public static Int32 getLoginSeed()
        {
            return login_seed;
        }

        public static Int32 getPlayAuthSeed()
        {
            return playauth_seed;
        }

        /// <summary>
        /// 64文字
        /// </summary>
        public static string getOrgLetter()
        {
            // The alphabet has 64 characters, so each character carries exactly 6 bits, and its
            // index is the value it encodes.
            return "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ-_";
        }



        /// <summary>
        /// 番号に対応した文字
        /// </summary>
        public static char getOrgLetter(int i)
        {
            // Throws IndexOutOfRangeException for i outside 0 to 63.
            return getOrgLetter()[i];
        }
        /// <summary>
        /// 文字に対応した番号
        /// </summary>
        public static int fromOrgLetter(char a)
        {
            for (int i = 0; i < getOrgLetter().Length; i++)
            {
                if (getOrgLetter()[i] == a)
                    return i;
            }
            // An unknown character maps to 0, the same value as '0'.
            return 0;
        }


        /// <summary>
        /// 牌山を作る
        /// </summary>
        /// <param name="seed">乱数seedを受け取る</param>
        /// <param name="indeterminate">不確定要素の加味</param>
        /// <param name="dice">2個のサイコロの数値が入る</param>
        /// <returns>
        /// result[121]を上に積むイメージ
        /// result[0]
        /// result[1]
        /// の2枚をひっくり返して配る
        /// そして0からの順に配牌 (サイコロ目を使用）
        /// </returns>
        public static int[] calcYama(string[] seed, uint indeterminate, ref int[] dice)
        {
            // Three seeds mean a three-player wall of 108 tiles; any other count gives 136.
            uint MAISU;
            if (seed.Length == 3)
                MAISU = 108;
            else
                MAISU = 136;

            var lcgs = new LCGs();
            int loop = 0;
            var rand = initRandomFromSeed(seed, indeterminate);
            if (use_LCGs)
            {
                // One pass is made per random word. initRandomFromSeed returns six words per seed,
                // so four seeds give 24 and three give 18, matching rand's length.
                loop = 24;
                if (seed.Length == 3)
                    loop = 18;
            }
            else
            {
                loop = 1;
            }

            int[] result = new int[MAISU];
            for (int i = 0; i < result.Length; i++) { result[i] = i; }

            for (int i = 0; i < loop; i++)
            {
                if (use_LCGs)
                    lcgs.init(rand[i]);

                // Forward Fisher-Yates: position j swaps with a random position from j to MAISU-1.
                // For example, with MAISU 136, j 0 and a draw of 1000, c is 1000 % 136 = 48, so
                // result[0] and result[48] swap.
                for (uint j = 0; j < MAISU - 1; j++)
                {
                    uint c;
                    if (use_LCGs) c = ((lcgs.rand()) % (MAISU - j));
                    else c = 0;
                    swap(ref result[j], ref result[c + j]);
                }
            }
            dice = new int[2];
            if (use_LCGs)
            {
                // Each die divides a draw by 100000 before taking it mod 6, so it depends on the
                // draw's higher digits. A draw of 1234567 gives 12 % 6 = 0, so the die shows 1.
                dice[0] = 1 + (int)(((lcgs.rand()) / (100000)) % 6);
                dice[1] = 1 + (int)(((lcgs.rand()) / (100000)) % 6);
            }
            return result;
        }

        /// <summary>
        /// Decodes each 33-character seed into six words and sorts the decoded seeds, so the result
        /// does not depend on the order they were passed in. It then interleaves them word by word
        /// and XORs every word with indeterminate.
        /// </summary>
        public static uint[] initRandomFromSeed(string[] seed, uint indeterminate)
        {
            uint[][] seed_u = new uint[seed.Length][];
            for (int i = 0; i < seed_u.Length; i++) { seed_u[i] = new uint[6]; }
            for (int i = 0; i < seed_u.Length; i++)
            {
                seed_u[i] = string_to_u32(seed[i], getOrgLetter());
            }
            sort_seed(ref seed_u);

            //LCGs用
            uint[] rand = new uint[seed.Length * 6];
            rand = connect_seed(seed_u);
            xor_seed(ref rand, indeterminate);
            return rand;
        }

        private static void swap(ref int a, ref int b)
        {
            int t = a;
            a = b; b = t;
        }

        private static void xor_seed(ref uint[] seed768, uint indeterminate)
        {
            for (int i = 0; i < seed768.Length; i++)
            {
                seed768[i] ^= indeterminate;
            }
        }
        /// <summary>
        /// [4][6]を[24]か[18]に連結する
        /// </summary>
        private static uint[] connect_seed(uint[][] seed_u)
        {
            uint[] ret = new uint[seed_u.Length * seed_u[0].Length];
            for (int i = 0; i < seed_u[0].Length; i++)
            {
                for (int j = 0; j < seed_u.Length; j++)
                {
                    // Column-major interleave: entry i*n+j is word i of seed j, so with four seeds
                    // ret[0..3] hold word 0 of each seed. Every row must be at least as long as
                    // row 0.
                    ret[i * seed_u.Length + j] = seed_u[j][i];
                }
            }
            return ret;
        }
        /// <summary>
        /// [4][6]を辞書順に並べ替える
        /// </summary>
        private static void sort_seed(ref uint[][] seed_u)
        {
            // Bubble sort of whole rows in lexicographic order: the first differing word decides,
            // and a larger left row swaps all its words with the next row. Equal rows stay in
            // place, and n passes over n-1 adjacent pairs finish the sort.
            for (int i = 0; i < seed_u.Length; i++)
            {
                for (int j = 0; j < seed_u.Length - 1; j++)
                {
                    for (int k = 0; k < seed_u[j].Length; k++)
                    {
                        if (seed_u[j][k] > seed_u[j + 1][k])
                        {
                            for (int l = 0; l < seed_u[j].Length; l++)
                            {
                                uint tmp = seed_u[j][l];
                                seed_u[j][l] = seed_u[j + 1][l];
                                seed_u[j + 1][l] = tmp;
                            }
                            break;
                        }
                        else if (seed_u[j][k] < seed_u[j + 1][k])
                        {
                            break;
                        }
                    }
                }
            }
        }

        //////////////////////////////////////////////////////////////////////
        // ここから seed (6bit * 32 = 192bit) をパーツとゲーム用の配列に変換
        //////////////////////////////////////////////////////////////////////

        /// <summary>
        /// 下位の方から処理し、上位に空きができるように間引いてコード化し、秘匿を補強する
        /// </summary>
        /// <param name="seed"></param>
        /// <returns></returns>
        public static uint[] string_to_u32(string seed)
        {
            return string_to_u32(seed, getOrgLetter());
        }
        /// <summary>
        /// 文字列seedを32bit整数の配列データに変換し、イニシエータと、誰かのプッシュボタンのタイミングを秘匿する
        /// </summary>
        /// <param name="seed">文字列33字64種</param>
        /// <param name="org_letter">文字の種類文字列</param>
        /// <returns></returns>
        private static uint[] string_to_u32(string seed, string org_letter)
        {
            // Any seed not exactly 33 characters long is replaced by a fixed default string, so
            // wrong-length input still decodes to six words.
            if (seed.Length != 33)
                seed = "0aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
            uint[] ret = new uint[6];
            char[] tbl = new char[192];
            // Character 0 is skipped; the remaining 32 characters give 32 × 6 = 192 bits, exactly
            // six 32-bit words.
            for (int i = 1; i < seed.Length; i++)
            {
                uint a = getNum32(seed[i], org_letter);

                //6ビットを下位から,反転しつつシリアル化
                for (int j = 0; j < 6; j++)
                {
                    // Bit j of the character's index lands at position 5 - j in its 6-bit group,
                    // so each group is stored most significant bit first. For example, index 33
                    // (binary 100001) writes "100001".
                    int k = (i - 1) * 6 + 5 - j;
                    if (k >= 192)
                        continue;
                    if ((a & 1 << j) != 0)
                        tbl[k] = '1';
                    else
                        tbl[k] = '0';
                }
            }

            //32bit単位で配列化
            for (int i = 0; i < 6; i++)
            {
                char[] num_as_array = new char[32];
                //32ビットを下位から配列化
                for (int j = 0; j < 32; j++) num_as_array[j] = tbl[i * 32 + j];
                //16進表記に変換
                ret[i] = 0;
                // Each word reads its 32 characters as a binary number with the first character
                // most significant, so tbl[0] becomes bit 31 of ret[0].
                for (int j = 0; j < 32; j++)
                {
                    if (num_as_array[j] == '1')
                        ret[i] = 1 + ret[i] * 2;
                    else
                        ret[i] = 0 + ret[i] * 2;
                }
            }
            return ret;
        }

        private static uint getNum32(char c, string pattern)
        {
            for (uint i = 0; i < pattern.Length; i++)
            {
                if (pattern[(int)i] == c)
                    return i;
            }
            return 0;
        }

        #region TEST_UTIL

        /// <summary>
        /// Runs the decode, sort, interleave, seeding and wall-building steps on fixed inputs and
        /// collects each stage's values into a StringBuilder.
        /// </summary>
        public static void check_code()
        {
            StringBuilder sb = new StringBuilder();
            // 文字列をu32の配列に変換する
            uint[] tseed = string_to_u32("0NoIcantForgetThisEveningorYourFa");
            foreach (var t in tseed)
            {
                sb.AppendLine(t.ToString("x"));
            }


            // Rows 0 and 1 share their first four words, so the sort must reach word 4 (4 against
            // 0) to order them.
            uint[][] seedaaa = new uint[][]
            {
                new uint[]{0,1,2,3,4,5},
                new uint[]{0,1,2,3,0,1},
                new uint[]{11,22,33,44,55,66},
                new uint[]{11,0,0,0,0,0}
            };
            sort_seed(ref seedaaa);
            sb.AppendLine("sort seed");
            for (int i = 0; i < 4 * 6; i++)
            {
                sb.AppendLine(seedaaa[i / 6][i % 6].ToString());
            }



            uint[] raato = connect_seed(seedaaa);
            sb.AppendLine("connect seed");
            for (int i = 0; i < 4 * 6; i++)
            {
                sb.AppendLine(raato[i].ToString());
            }

            string[]  seed = new string[4] { "0We_vePutTogetheraGreatNewSupport", "0AreaWhereYouCanFindaVarietyOfMat", "0erialsToHelpYouLearnFasterAndBeM", "0oreProductiveWhenUsingUnityTheRe" };

            uint[] rand = initRandomFromSeed(seed, 12345);
            sb.AppendLine("initRandomFromSeed");
            for (int i = 0; i < 4 * 6; i++)
            {
                sb.AppendLine(rand[i].ToString());
            }

            int[] dice = new int[2];
            int[] bai = calcYama(seed, 30000, ref dice);
            sb.AppendLine("calcYama");
            for (int i = 0; i < bai.Length; i++)
            {
                sb.AppendLine(bai[i] + ",");
            }
            sb.AppendLine("dice " + dice[0] + " " + dice[1]);
        }
        #endregion
    }


    /// <summary>
    /// A 64-bit linear congruential generator whose state wraps modulo 2^64 on overflow; rand
    /// returns bits 17 to 48 of the new state.
    /// </summary>
    public class LCGs
    {
        private ulong now;
        private ulong num1;
        private ulong num2;

        public LCGs()
        {
            now = (20017429951246L);
            num1 = (25214903917L);
            num2 = (11L);
        }
        public void setnum(ulong n1, ulong n2)
        {
            num1 = n1;
            num2 = n2;
        }
        public void init(uint seed)
        {
            // Places the 32-bit seed in bits 17 to 48 of the state, the same bits rand returns.
            // The multiplier and increment stay as the constructor or setnum left them.
            now = ((System.UInt64)seed << 17);
        }

        public UInt32 rand()
        {
            now = (now * num1 + num2);
            //共通要素の抽出
            return (uint)(now >> 17);
        }
    }


}
