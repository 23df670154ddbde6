/*
 * Flattens game messages into a list of 32-bit words, appending to the caller's dst list in field
 * order. Ints and bools become one word each in network byte order. A string becomes a byte count
 * word followed by its UTF-8 bytes packed four to a word, and a list becomes a count word followed
 * by its elements. Overloads for composite types call the field overloads in the same order the
 * matching deserializers read them, and a few fields are handed to
 * RENVOFEN.ZENROTOR.Casino.Serialize. The bool result lets the list overloads stop at the first
 * element that reports false.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;

namespace RENVOFEN.ZENROTOR.Casino.SelnoLix
{
    ///<summary>serializer class</summary>
    public class Serialize
    {
        ///<summary>int32 serializer</summary>
        public static bool conv(List<Int32> dst, Int32 data)
        {
            // HostToNetworkOrder reverses the bytes on a little-endian host and leaves them
            // unchanged on a big-endian one. For example, 1 (0x00000001) is stored as 0x01000000
            // on a little-endian machine.
            data = IPAddress.HostToNetworkOrder(data);
            dst.Add(data);
            return (true);
        }
        ///<summary>boolean serializer</summary>
        public static bool conv(List<Int32> dst, bool data)
        {
            // True becomes 1 and false becomes 0, both swapped into network order like any int.
            // The reader treats any non-zero word as true.
            Int32 x = ((data) ? (1) : (0));
            x = IPAddress.HostToNetworkOrder(x);
            dst.Add(x);
            return (true);
        }
        ///<summary>string serializer</summary>
        public static bool conv(List<Int32> dst, String data)
        {
            // Padding is appended to work, which builds new strings, so the caller's string is not
            // changed. A null data makes Encoding.UTF8.GetByteCount throw before anything is
            // written.
            string work = data;
            // This is the count of UTF-8 encoded bytes, and it is written before any
            // padding.
            Int32 length = Encoding.UTF8.GetByteCount(data);
            dst.Add(IPAddress.HostToNetworkOrder(length));
            // Rounds the byte count up to a multiple of four. For example, 5 gives 8, 8 stays 8,
            // and 0 gives 0.
            Int32 xx = (length + 3) / 4 * 4;

            // Each "\0" encodes to one UTF-8 byte, so appending xx - length of them makes the
            // encoded size exactly xx. For "abcde", three are appended and the result is 8 bytes.
            for (int i = 0; i < xx - length; i++)
            {
                work += "\0";
            }
            // datawork now holds exactly xx bytes, so every ToInt32 call below reads four bytes
            // that exist. An empty string adds no data words, only its count word.
            byte[] datawork = Encoding.UTF8.GetBytes(work);
            // Each group of four encoded bytes becomes one word. These data words are not passed through
            // HostToNetworkOrder, so their bytes keep string order instead of being swapped like
            // the count.
            for (int i = 0; i < xx; i += 4)
            {
                // Reads the next four encoded bytes in the machine's own byte order.
                Int32 xxxx = BitConverter.ToInt32(datawork, i);
                dst.Add(xxxx);
            }
            return (true);
        }
        /// <summary>
        /// Writes the count word and then one word per int. For example, [5, 6] adds three words:
        /// 2, 5 and 6, each in network order.
        /// </summary>
        public static bool conv(List<Int32> dst, List<Int32> data)
        {
            Int32 nb = data.Count;
            dst.Add(IPAddress.HostToNetworkOrder(nb));
            foreach (Int32 da in data)
            {
                // When an element returns false, the method stops and returns false. Words already
                // added stay in dst.
                if (false == conv(dst, da)) { return (false); }
            }
            return (true);
        }
        public static bool conv(List<Int32> dst, List<bool> data)
        {
            Int32 nb = data.Count;
            dst.Add(IPAddress.HostToNetworkOrder(nb));
            foreach (bool da in data)
            {
                if (false == conv(dst, da)) { return (false); }
            }
            return (true);
        }
        /// <summary>
        /// Writes the login data through the RENVOFEN.ZENROTOR.Casino.Serialize class, then modeID,
        /// then auth_key, in the order spGameParamDeserialize reads them. The results of the field
        /// writes are not checked.
        /// </summary>
        public static bool conv(List<Int32> dst, spGameParam data)
        {
            RENVOFEN.ZENROTOR.Casino.Serialize.conv(dst, data.sp_login_data);
            conv(dst, data.modeID);
            conv(dst, data.auth_key);
            return (true);
        }
        public static bool conv(List<Int32> dst, List<spGameParam> data)
        {
            Int32 nb = data.Count;
            dst.Add(IPAddress.HostToNetworkOrder(nb));
            foreach (spGameParam da in data)
            {
                if (false == conv(dst, da)) { return (false); }
            }
            return (true);
        }
        /// <summary>
        /// Writes four words in the order gold, mjchip, cchip and level. spUserDataDeserialize
        /// reads them back in the same order.
        /// </summary>
        public static bool conv(List<Int32> dst, spUserData data)
        {
            conv(dst, data.gold);
            conv(dst, data.mjchip);
            conv(dst, data.cchip);
            conv(dst, data.level);
            return (true);
        }
        public static bool conv(List<Int32> dst, List<spUserData> data)
        {
            Int32 nb = data.Count;
            dst.Add(IPAddress.HostToNetworkOrder(nb));
            foreach (spUserData da in data)
            {
                if (false == conv(dst, da)) { return (false); }
            }
            return (true);
        }
        /// <summary>
        /// Writes the open flag word and then the four user words, five words in all.
        /// </summary>
        public static bool conv(List<Int32> dst, spClientSessionData data)
        {
            conv(dst, data.is_open);
            conv(dst, data.user);
            return (true);
        }
        public static bool conv(List<Int32> dst, List<spClientSessionData> data)
        {
            Int32 nb = data.Count;
            dst.Add(IPAddress.HostToNetworkOrder(nb));
            foreach (spClientSessionData da in data)
            {
                if (false == conv(dst, da)) { return (false); }
            }
            return (true);
        }
        /// <summary>
        /// The enum fields are cast to Int32 so they go through the int overload. The status takes
        /// nine words in the order the deserializer expects.
        /// </summary>
        public static bool conv(List<Int32> dst, spGameStatus data)
        {
            conv(dst, (Int32)data.status);
            conv(dst, (Int32)data.before_status);
            conv(dst, data.zandan);
            conv(dst, data.omoDora);
            conv(dst, data.uraDora);
            conv(dst, (Int32)data.richiStat);
            conv(dst, data.ippatsu);
            conv(dst, data.nb_sutehai);
            conv(dst, data.tenhou);
            return (true);
        }
        public static bool conv(List<Int32> dst, List<spGameStatus> data)
        {
            Int32 nb = data.Count;
            dst.Add(IPAddress.HostToNetworkOrder(nb));
            foreach (spGameStatus da in data)
            {
                if (false == conv(dst, da)) { return (false); }
            }
            return (true);
        }
        /// <summary>
        /// A shot is written as its single area word.
        /// </summary>
        public static bool conv(List<Int32> dst, spShot data)
        {
            conv(dst, data.area);
            return (true);
        }
        public static bool conv(List<Int32> dst, List<spShot> data)
        {
            Int32 nb = data.Count;
            dst.Add(IPAddress.HostToNetworkOrder(nb));
            foreach (spShot da in data)
            {
                if (false == conv(dst, da)) { return (false); }
            }
            return (true);
        }
        /// <summary>
        /// Writes the tile word and then the replay flag word.
        /// </summary>
        public static bool conv(List<Int32> dst, spTsumo data)
        {
            conv(dst, data.pai);
            conv(dst, data.replay);
            return (true);
        }
        public static bool conv(List<Int32> dst, List<spTsumo> data)
        {
            Int32 nb = data.Count;
            dst.Add(IPAddress.HostToNetworkOrder(nb));
            foreach (spTsumo da in data)
            {
                if (false == conv(dst, da)) { return (false); }
            }
            return (true);
        }
        /// <summary>
        /// Writes six ints, then the yaku list with its count, then five more ints. Moving any
        /// field changes where the reader finds every field after it.
        /// </summary>
        public static bool conv(List<Int32> dst, spResult data)
        {
            conv(dst, data.yakuman);
            conv(dst, data.han);
            conv(dst, (Int32)data.yakuLevel);
            conv(dst, data.nbOmoDora);
            conv(dst, data.nbUraDora);
            conv(dst, data.win);
            conv(dst, data.yaku);
            conv(dst, data.last_win);
            conv(dst, data.renchan);
            conv(dst, data.odds);
            conv(dst, data.yakuman_count);
            conv(dst, data.yakuman_renchan);
            return (true);
        }
        public static bool conv(List<Int32> dst, List<spResult> data)
        {
            Int32 nb = data.Count;
            dst.Add(IPAddress.HostToNetworkOrder(nb));
            foreach (spResult da in data)
            {
                if (false == conv(dst, da)) { return (false); }
            }
            return (true);
        }
        /// <summary>
        /// A Mentsu is written only as its counted tile list.
        /// </summary>
        public static bool conv(List<Int32> dst, Mentsu data)
        {
            conv(dst, data.pais);
            return (true);
        }
        public static bool conv(List<Int32> dst, List<Mentsu> data)
        {
            Int32 nb = data.Count;
            dst.Add(IPAddress.HostToNetworkOrder(nb));
            foreach (Mentsu da in data)
            {
                if (false == conv(dst, da)) { return (false); }
            }
            return (true);
        }
        /// <summary>
        /// Writes the type word, then the count of Mentsu groups, then each group with its own tile
        /// count.
        /// </summary>
        public static bool conv(List<Int32> dst, TenpaiInfo data)
        {
            conv(dst, (Int32)data.type);
            conv(dst, data.mentsu);
            return (true);
        }
        public static bool conv(List<Int32> dst, List<TenpaiInfo> data)
        {
            Int32 nb = data.Count;
            dst.Add(IPAddress.HostToNetworkOrder(nb));
            foreach (TenpaiInfo da in data)
            {
                if (false == conv(dst, da)) { return (false); }
            }
            return (true);
        }
        /// <summary>
        /// Writes the richi flag, position and discarded tile, then the nested tenpai info last,
        /// matching spPlayerDahaiDeserialize.
        /// </summary>
        public static bool conv(List<Int32> dst, spPlayerDahai data)
        {
            conv(dst, data.richi);
            conv(dst, data.pos);
            conv(dst, data.sutehai);
            conv(dst, data.tenpai);
            return (true);
        }
        public static bool conv(List<Int32> dst, List<spPlayerDahai> data)
        {
            Int32 nb = data.Count;
            dst.Add(IPAddress.HostToNetworkOrder(nb));
            foreach (spPlayerDahai da in data)
            {
                if (false == conv(dst, da)) { return (false); }
            }
            return (true);
        }
        /// <summary>
        /// Writes the bet index, then the bet rate.
        /// </summary>
        public static bool conv(List<Int32> dst, spSelectBet data)
        {
            conv(dst, data.betIdx);
            conv(dst, data.betRate);
            return (true);
        }
        public static bool conv(List<Int32> dst, List<spSelectBet> data)
        {
            Int32 nb = data.Count;
            dst.Add(IPAddress.HostToNetworkOrder(nb));
            foreach (spSelectBet da in data)
            {
                if (false == conv(dst, da)) { return (false); }
            }
            return (true);
        }
        /// <summary>
        /// Writes user data, bet, status, tsumo, discard, hand and result in the order
        /// spGsCmnResDeserialize reads them. The hand is a counted list, so the result words come
        /// after all tiles.
        /// </summary>
        public static bool conv(List<Int32> dst, spGsCmnRes data)
        {
            conv(dst, data.usr);
            conv(dst, data.bet);
            conv(dst, data.status);
            conv(dst, data.tsumo);
            conv(dst, data.dahai);
            conv(dst, data.tehai);
            conv(dst, data.result);
            return (true);
        }
        public static bool conv(List<Int32> dst, List<spGsCmnRes> data)
        {
            Int32 nb = data.Count;
            dst.Add(IPAddress.HostToNetworkOrder(nb));
            foreach (spGsCmnRes da in data)
            {
                if (false == conv(dst, da)) { return (false); }
            }
            return (true);
        }
        /// <summary>
        /// Writes the border level word, then the bet word.
        /// </summary>
        public static bool conv(List<Int32> dst, spBetUnit data)
        {
            conv(dst, data.borderLevel);
            conv(dst, data.bet);
            return (true);
        }
        public static bool conv(List<Int32> dst, List<spBetUnit> data)
        {
            Int32 nb = data.Count;
            dst.Add(IPAddress.HostToNetworkOrder(nb));
            foreach (spBetUnit da in data)
            {
                if (false == conv(dst, da)) { return (false); }
            }
            return (true);
        }
        /// <summary>
        /// A bet config is written only as its counted list of bet units, two words per unit after
        /// the count.
        /// </summary>
        public static bool conv(List<Int32> dst, spBetConfig data)
        {
            conv(dst, data.betTable);
            return (true);
        }
        public static bool conv(List<Int32> dst, List<spBetConfig> data)
        {
            Int32 nb = data.Count;
            dst.Add(IPAddress.HostToNetworkOrder(nb));
            foreach (spBetConfig da in data)
            {
                if (false == conv(dst, da)) { return (false); }
            }
            return (true);
        }
        /// <summary>
        /// Writes han, then odds.
        /// </summary>
        public static bool conv(List<Int32> dst, HanOddsUnit data)
        {
            conv(dst, data.han);
            conv(dst, data.odds);
            return (true);
        }
        public static bool conv(List<Int32> dst, List<HanOddsUnit> data)
        {
            Int32 nb = data.Count;
            dst.Add(IPAddress.HostToNetworkOrder(nb));
            foreach (HanOddsUnit da in data)
            {
                if (false == conv(dst, da)) { return (false); }
            }
            return (true);
        }
        /// <summary>
        /// An odds list is written as its counted list of HanOddsUnit. An empty list adds only a
        /// zero count word.
        /// </summary>
        public static bool conv(List<Int32> dst, spHanOddsList data)
        {
            conv(dst, data.oddsList);
            return (true);
        }
        public static bool conv(List<Int32> dst, List<spHanOddsList> data)
        {
            Int32 nb = data.Count;
            dst.Add(IPAddress.HostToNetworkOrder(nb));
            foreach (spHanOddsList da in data)
            {
                if (false == conv(dst, da)) { return (false); }
            }
            return (true);
        }
        /// <summary>
        /// Writes mode, bet rate, game mode and game rule. spRecoveryModeDeserialize reads the game
        /// mode back as the third Int32.
        /// </summary>
        public static bool conv(List<Int32> dst, spRecoveryMode data)
        {
            conv(dst, data.mode);
            conv(dst, data.betRate);
            // The game mode goes through the RENVOFEN.ZENROTOR.Casino.Serialize class, not this
            // class's int overload. It is still the third field in the record.
            RENVOFEN.ZENROTOR.Casino.Serialize.conv(dst, (Int32)data.gameMode);
            conv(dst, data.gameRule);
            return (true);
        }
        public static bool conv(List<Int32> dst, List<spRecoveryMode> data)
        {
            Int32 nb = data.Count;
            dst.Add(IPAddress.HostToNetworkOrder(nb));
            foreach (spRecoveryMode da in data)
            {
                if (false == conv(dst, da)) { return (false); }
            }
            return (true);
        }
        /// <summary>
        /// Writes the reason and then the four parameters, in field order.
        /// </summary>
        public static bool conv(List<Int32> dst, spLogout data)
        {
            conv(dst, data.reason);
            conv(dst, data.param1);
            conv(dst, data.param2);
            conv(dst, data.param3);
            conv(dst, data.param4);
            return (true);
        }
        public static bool conv(List<Int32> dst, List<spLogout> data)
        {
            Int32 nb = data.Count;
            dst.Add(IPAddress.HostToNetworkOrder(nb));
            foreach (spLogout da in data)
            {
                if (false == conv(dst, da)) { return (false); }
            }
            return (true);
        }
        /// <summary>
        /// A player bet is written only as its bet rate.
        /// </summary>
        public static bool conv(List<Int32> dst, spPlayerBet data)
        {
            conv(dst, data.betRate);
            return (true);
        }
        public static bool conv(List<Int32> dst, List<spPlayerBet> data)
        {
            Int32 nb = data.Count;
            dst.Add(IPAddress.HostToNetworkOrder(nb));
            foreach (spPlayerBet da in data)
            {
                if (false == conv(dst, da)) { return (false); }
            }
            return (true);
        }
        /// <summary>
        /// Writes the yakuman and han values and the two dora counts, then the hand, the groups and
        /// the yaku. The groups carry nested counts.
        /// </summary>
        public static bool conv(List<Int32> dst, spPlayerAgari data)
        {
            conv(dst, data.yakuman);
            conv(dst, data.han);
            conv(dst, data.nbOmoDora);
            conv(dst, data.nbUraDora);
            conv(dst, data.tehai);
            conv(dst, data.mentsu);
            conv(dst, data.yaku);
            return (true);
        }
        public static bool conv(List<Int32> dst, List<spPlayerAgari> data)
        {
            Int32 nb = data.Count;
            dst.Add(IPAddress.HostToNetworkOrder(nb));
            foreach (spPlayerAgari da in data)
            {
                if (false == conv(dst, da)) { return (false); }
            }
            return (true);
        }
        /// <summary>
        /// Writes the user data first, then the win values with yakuLevel cast to Int32, then the
        /// hand and yaku lists.
        /// </summary>
        public static bool conv(List<Int32> dst, spGameResult data)
        {
            conv(dst, data.usr);
            conv(dst, data.yakuman);
            conv(dst, data.han);
            conv(dst, (Int32)data.yakuLevel);
            conv(dst, data.nbOmoDora);
            conv(dst, data.nbUraDora);
            conv(dst, data.tehai);
            conv(dst, data.yaku);
            return (true);
        }
        public static bool conv(List<Int32> dst, List<spGameResult> data)
        {
            Int32 nb = data.Count;
            dst.Add(IPAddress.HostToNetworkOrder(nb));
            foreach (spGameResult da in data)
            {
                if (false == conv(dst, da)) { return (false); }
            }
            return (true);
        }
        /// <summary>
        /// Writes the user ID here and hands the room attributes to the
        /// RENVOFEN.ZENROTOR.Casino.Serialize class, which appends after it in dst.
        /// </summary>
        public static bool conv(List<Int32> dst, spRecovery data)
        {
            conv(dst, data.userID);
            RENVOFEN.ZENROTOR.Casino.Serialize.conv(dst, data.roomAtr);
            return (true);
        }
        public static bool conv(List<Int32> dst, List<spRecovery> data)
        {
            Int32 nb = data.Count;
            dst.Add(IPAddress.HostToNetworkOrder(nb));
            foreach (spRecovery da in data)
            {
                if (false == conv(dst, da)) { return (false); }
            }
            return (true);
        }
        /// <summary>
        /// The debug command enum is cast to Int32 and written as one word.
        /// </summary>
        public static bool conv(List<Int32> dst, spDebugHeader data)
        {
            conv(dst, (Int32)data.dbg_cmd);
            return (true);
        }
        public static bool conv(List<Int32> dst, List<spDebugHeader> data)
        {
            Int32 nb = data.Count;
            dst.Add(IPAddress.HostToNetworkOrder(nb));
            foreach (spDebugHeader da in data)
            {
                if (false == conv(dst, da)) { return (false); }
            }
            return (true);
        }
        /// <summary>
        /// Writes the tiles, the two dora fields, the remaining count and the tenhou flag, in field
        /// order.
        /// </summary>
        public static bool conv(List<Int32> dst, spDebugHaipai data)
        {
            conv(dst, data.pais);
            conv(dst, data.omo_dora);
            conv(dst, data.ura_dora);
            conv(dst, data.zandan);
            conv(dst, data.tenhou);
            return (true);
        }
        public static bool conv(List<Int32> dst, List<spDebugHaipai> data)
        {
            Int32 nb = data.Count;
            dst.Add(IPAddress.HostToNetworkOrder(nb));
            foreach (spDebugHaipai da in data)
            {
                if (false == conv(dst, da)) { return (false); }
            }
            return (true);
        }
        /// <summary>
        /// A debug tsumo is written only as its tile.
        /// </summary>
        public static bool conv(List<Int32> dst, spDebugTsumo data)
        {
            conv(dst, data.pai);
            return (true);
        }
        public static bool conv(List<Int32> dst, List<spDebugTsumo> data)
        {
            Int32 nb = data.Count;
            dst.Add(IPAddress.HostToNetworkOrder(nb));
            foreach (spDebugTsumo da in data)
            {
                if (false == conv(dst, da)) { return (false); }
            }
            return (true);
        }
        /// <summary>
        /// Writes the entry stop time, then the game end time.
        /// </summary>
        public static bool conv(List<Int32> dst, spDebugPushout data)
        {
            conv(dst, data.entry_stop_time);
            conv(dst, data.game_end_time);
            return (true);
        }
        public static bool conv(List<Int32> dst, List<spDebugPushout> data)
        {
            Int32 nb = data.Count;
            dst.Add(IPAddress.HostToNetworkOrder(nb));
            foreach (spDebugPushout da in data)
            {
                if (false == conv(dst, da)) { return (false); }
            }
            return (true);
        }
        /// <summary>
        /// A debug error is written only as its flag.
        /// </summary>
        public static bool conv(List<Int32> dst, spDebugError data)
        {
            conv(dst, data.flag);
            return (true);
        }
        public static bool conv(List<Int32> dst, List<spDebugError> data)
        {
            Int32 nb = data.Count;
            dst.Add(IPAddress.HostToNetworkOrder(nb));
            foreach (spDebugError da in data)
            {
                // Same list pattern as every list overload here: the count word first, then each
                // element, stopping on the first false.
                if (false == conv(dst, da)) { return (false); }
            }
            return (true);
        }
    }
}
