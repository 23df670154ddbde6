/*
 * Builds device identifier strings by two routes. On the MAC route, each address's six bytes are
 * packed into two 32-bit seeds and run through four rounds of a keyed mixing function, giving 16
 * hex digits per address; the results are joined with commas. On the UUID route, three IDs come
 * from an Android Java class. The third ID is saved to local storage the first time and read back
 * after that, and all three go through IDScramble. IDReverse runs the same seeded swaps and table
 * shifts in the opposite order and direction, which rebuilds the text IDScramble started from.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using System.Linq;
using System.Text;
using UnityEngine;

namespace MJM.Network
{
    public static class DeviceKeyGenerator
    {
        //Wi-faの端末ID出力用
        static string local_uuid_filnam = "adrdu.bin";
        /// <summary>
        /// Alphabet for str_shift. Characters not in it pass through unchanged, and its length is
        /// the modulus of every shift.
        /// </summary>
        static string shift_str_tbl = "HIN567fxyzARSTZCJKgUVWBdelm34qrstu012vwLMDFG-nopOPQXYhijk89abcE";

        /// <summary>
        /// Returns one 16-character hex key per address, joined with commas. An empty array returns
        /// the fixed failure marker instead and logs the cause.
        /// </summary>
        public static string Generate(MJM.Device.MACAddress[] macaddrs)
        {
            if ( macaddrs.Length == 0 )
            {
                PlayLog.AppendLine("WINDOWS", "MACAddress is empty.");
                return "GETMACADDRFAILED";
            }

            List<string> result = new List<string>();

            foreach ( MJM.Device.MACAddress macaddr in macaddrs )
            {
                // 頭4つ 6,5 x16 で一つに
                uint a = BitConverter.ToUInt32(new byte[] { macaddr.a1, macaddr.a2, macaddr.a3, macaddr.a4 }, 0);
                // The last two bytes are padded with zeros, so b only ever uses its low 16 bits.
                uint b = BitConverter.ToUInt32(new byte[] { macaddr.a5, macaddr.a6, 0x0, 0x0 }, 0);

                result.Add(Generate(a, b));
            }

            return result.ConcatWithDelimiter<string>(",");
        }

        //Wi-faで動作しているときはUUID＋MacAddressを
        public static string GenerateFromUUID()
        {
            // getAddress must return at least three entries, because index 2 is treated as the
            // UUID throughout this method.
            AndroidJavaClass jc_MacInfo = new AndroidJavaClass("jp.co.dorbetor.am2.mjmobile.MacInfo");
            string[] Idlist = jc_MacInfo.CallStatic<string[]>("getAddress");

            // A stored uuid replaces the value the device reports, so the third ID stays the same
            // across runs. A missing file, or a file without a uuid key, causes the device value
            // to be written. A file that exists but reads as empty is left alone, and the device
            // value is used.
            if ( LocalStorage.Exist(local_uuid_filnam) )
            {
                Hashtable json = new Hashtable();
                json = LocalStorage.Read(local_uuid_filnam);
                if (json.Count > 0)
                {
                    string uuid_from_file = JSONUtil.NoExeption.GetStringFromJSON(json, "uuid");
                    if (uuid_from_file == null)
                    {
                        write_uuid(Idlist[2]);
                    } else {
                        Idlist[2] = uuid_from_file;
                    }
                }
            } else {
                write_uuid(Idlist[2]);
            }

            // Scrambling happens only after the UUID is settled, so the file holds the plain UUID
            // while the returned string holds the scrambled one.
            Idlist[0] = IDScramble(Idlist[0]);
            Idlist[1] = IDScramble(Idlist[1]);
            Idlist[2] = IDScramble(Idlist[2]);

            List<string> result = new List<string>();

            foreach ( string macaddr in Idlist )
            {
                // Entries that come back empty are dropped, so the joined result has no empty
                // fields between commas.
                if (macaddr.Length > 0)
                {
                    result.Add(macaddr);
                }
            }

            return result.ConcatWithDelimiter<string>(",");
        }

        //UUIDを保存する
        static void write_uuid(string str)
        {
            Hashtable uuid = new Hashtable();
            uuid.Add("uuid", str);
            LocalStorage.Write(local_uuid_filnam, uuid);
        }

        // 文字列からスクランブルする独自アルゴリズム
        public static string IDScramble(string str)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(str);

            // The first three characters serve as seeds and at least one more is needed, so
            // shorter strings are returned unchanged.
            if ( sb.Length < 4 )
                return sb.ToString();

            // str_sort and str_shift only touch index 3 onward, so the first three characters
            // never change. They can seed each step here and still be read back as the same seeds
            // by IDReverse.
            System.Random rnd = new System.Random((int)sb[0]);
            str_sort(sb, rnd, 1);
            rnd = new System.Random((int)sb[1]);
            str_shift(sb, rnd, 1);

            rnd = new System.Random((int)sb[2]);
            str_sort(sb, rnd, 1);

            string[] strings = new string[4];
            // Example: for a 12-character input, s2 has 9 characters and spl is 2. The output is
            // s2[0..2), c0, s2[2..4), c1, s2[4..6), c2, s2[6..9), with the last quarter taking the
            // remainder.
            string s2 = sb.ToString().Substring(3);
            int spl = s2.Length / 4;
            strings[0] = s2.Substring(0, spl);
            strings[1] = s2.Substring(spl, spl);
            strings[2] = s2.Substring(spl * 2, spl);
            strings[3] = s2.Substring(spl * 3);
            return strings[0] + sb[0] + strings[1] + sb[1] + strings[2] + sb[2] + strings[3];
        }

        public static string IDReverse(string str)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(str);

            if ( sb.Length < 4 )
                return sb.ToString();

            StringBuilder s2 = new StringBuilder();
            // This is the same spl as IDScramble, because the seed characters add exactly three to
            // the length.
            int spl = (sb.Length - 3) / 4;
            // Each cut moves one quarter to s2 and inserts the seed character that follows it at
            // idx. After three cuts the seeds sit back at the front in their original order.
            quarter_cut(sb, s2, spl, 0);
            quarter_cut(sb, s2, spl, 1);
            quarter_cut(sb, s2, spl, 2);
            s2.Append(sb.ToString());

            // The steps run in reverse order with the restored seeds, so each Random replays the
            // sequence it produced during scrambling.
            System.Random rnd = new System.Random((int)s2[2]);
            str_sort(s2, rnd, -1);

            rnd = new System.Random((int)s2[1]);
            str_shift(s2, rnd, -1);
            rnd = new System.Random((int)s2[0]);
            str_sort(s2, rnd, -1);

            return s2.ToString();
        }


        private static void quarter_cut(StringBuilder sb, StringBuilder s2, int spl, int idx)
        {
            s2.Append(sb.ToString().Substring(0, spl));
            sb.Remove(0, spl);
            s2.Insert(idx, sb[0]);
            sb.Remove(0, 1);
        }


        /// <summary>
        /// Moves each character from index 3 onward by a random table offset: forward when mul is
        /// 1, backward when it is -1. Adding the table length n before the modulo keeps the index
        /// non-negative. For example, id 5 with draw 10 and mul -1 gives (5 - 10 + n) % n = n - 5.
        /// A draw is taken only for table characters, and shifting keeps them in the table, so both
        /// directions consume the same draws.
        /// </summary>
        private static void str_shift(StringBuilder sb, System.Random rnd, int mul)
        {
            for ( int i = 3; i < sb.Length; i++ )
            {
                int id = shift_str_tbl.IndexOf(sb[i]);
                if ( id < 0 )
                    continue;
                // diff
                int diff = (rnd.Next(shift_str_tbl.Length)) * mul;
                id = (id + diff + shift_str_tbl.Length) % shift_str_tbl.Length;
                sb[i] = shift_str_tbl[id];
            }
        }


        /// <summary>
        /// Draws every swap pair before swapping. With a negative dire each pair is inserted at the
        /// front, so the pairs are applied in reverse order. Each swap is its own inverse, so this
        /// undoes a forward pass made with the same seed. A string of length four draws no pairs.
        /// </summary>
        private static void str_sort(StringBuilder sb, System.Random rnd, int dire)
        {
            List<int> indexes = new List<int>();
            for ( int i = 3; i < sb.Length - 1; i++ )
            {
                if ( dire > 0 )
                {
                    indexes.Add(rnd.Next(sb.Length - 3));
                    indexes.Add(rnd.Next(sb.Length - 3));
                }
                else
                {
                    indexes.Insert(0, rnd.Next(sb.Length - 3));
                    indexes.Insert(1, rnd.Next(sb.Length - 3));
                }
            }
            for ( int i = 3; i < sb.Length - 1; i++ )
            {
                // Adding 3 keeps every swap past the seed characters.
                int id1 = indexes[(i - 3) * 2] + 3;
                int id2 = indexes[(i - 3) * 2 + 1] + 3;
                char[] tmp = new char[] { sb[id1] };
                sb[id1] = sb[id2];
                sb[id2] = tmp[0];
            }
        }


        /// <summary>
        /// Always yields 16 uppercase hex digits: the mixed high word followed by the mixed low
        /// word.
        /// </summary>
        public static string Generate(uint seed1, uint seed2)
        {
            uint a = 0, b = 0;
            get_psdes_internal(ref a, ref b, seed1, seed2);

            return string.Format("{0,8:X8}{1,8:X8}", a, b);
        }


        /// <summary>
        /// One round mixes the high word with pc1 and pc2 through 16-bit squares and a product,
        /// XORs the result into the low word, and swaps the halves, so the old high word becomes
        /// the new low word. The uint arithmetic wraps at 32 bits.
        /// </summary>
        private static void get_psdes_calc_internal(ref uint out_high, ref uint out_low, uint pc1, uint pc2)
        {
            uint a = out_high;
            uint b = out_low;
            uint c, d;

            uint tmpA = a ^ pc1;
            c = tmpA & 0xFFFF;
            tmpA >>= 0x10;
            d = tmpA * c;

            tmpA *= tmpA;
            c *= c;

            c += ~tmpA;
            c >>= 0x10;

            c ^= pc2;
            c += d;

            a = b ^ c;
            out_low = out_high;
            out_high = a;
        }


        /// <summary>
        /// Four rounds with fixed constant pairs. The result depends only on the two seeds, so the
        /// same MAC always gives the same key.
        /// </summary>
        private static void get_psdes_internal(ref uint dst_msw, ref uint dst_lsw, uint src_msw, uint src_lsw)
        {
            dst_msw = src_msw;
            dst_lsw = src_lsw;
            get_psdes_calc_internal(ref dst_msw, ref dst_lsw, 0xBAA96887, 0x4B0F3B58);
            get_psdes_calc_internal(ref dst_msw, ref dst_lsw, 0x1E17D32C, 0xE874F0C3);
            get_psdes_calc_internal(ref dst_msw, ref dst_lsw, 0x03BCDC3C, 0x6955C5A6);
            get_psdes_calc_internal(ref dst_msw, ref dst_lsw, 0x0F33D1B2, 0x55A7CA46);
        }
    }
}
