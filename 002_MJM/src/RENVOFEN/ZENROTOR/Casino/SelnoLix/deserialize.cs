/*
 * Rebuilds game messages from a DeserializeArgs source by reading their fields one value at a time
 * in a fixed order. Each conv reads the fields of one type. It calls the int, bool and string
 * readers for leaf fields and the other conv methods for nested types, so a whole message is read
 * depth first from the same args. Each convList reads one count value and then calls conv that
 * many times. All calls share the read position held in args, so the field order here must match
 * the write order of the Serialize overloads exactly, or every later field shifts.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace RENVOFEN.ZENROTOR.Casino.SelnoLix
{
    ///<summary>String deserializer</summary>
    struct StringDeserialize
    {
        ///<summary>string convert function</summary>
        public static String conv(DeserializeArgs args)
        {
            string value;
            // One GetString call reads the whole string field, and this method reads no separate
            // length value, so any length prefix the sender wrote is consumed inside args.
            args.GetString(out value);
            return (value);
        }
    }
    ///<summary>Int32 deserializer</summary>
    struct Int32Deserialize
    {
        ///<summary>int convert function</summary>
        public static Int32 conv(DeserializeArgs args)
        {
            int value = 0;
            // Consumes exactly one value from args. Enum fields in the other deserializers are
            // read through here and then cast.
            args.Get(out value);
            return (value);
        }
        /// <summary>
        /// Reads a count and then that many ints. For example, values 3, 10, 20, 30 give the list
        /// [10, 20, 30]. A count of zero or below gives an empty list, but the count value itself
        /// is still consumed.
        /// </summary>
        public static List<Int32> convList(DeserializeArgs args)
        {
            List<Int32> listData = new List<Int32>();
            int nb = 0;
            args.Get(out nb);
            // A negative count fails the first test of the loop, so no element is read.
            for (int i = 0; i < nb; i++)
            {
                Int32 ans = Int32Deserialize.conv(args);
                listData.Add(ans);
            }
            return (listData);
        }
    }
    ///<summary>boolean deserializer</summary>
    struct BooleanDeserialize
    {
        ///<summary>bool convert function</summary>
        public static bool conv(DeserializeArgs args)
        {
            int dt = 0;
            args.Get(out dt);
            // Any non-zero value reads as true, for example 1, 2 or -1; only 0 reads as false. The
            // serializer writes 1 or 0.
            return ((0 != dt) ? (true) : (false));
        }
        public static List<bool> convList(DeserializeArgs args)
        {
            List<bool> listData = new List<bool>();
            int nb = 0;
            // Bool lists use the same layout as int lists: a count, then one value per element.
            args.Get(out nb);
            for (int i = 0; i < nb; i++)
            {
                bool ans = BooleanDeserialize.conv(args);
                listData.Add(ans);
            }
            return (listData);
        }
    }
    /// <summary>
    /// Reads a game parameter as login data, then the mode ID, then the auth key string. The
    /// Serialize overload for spGameParam writes them in the same order.
    /// </summary>
    public class spGameParamDeserialize
    {
        public static spGameParam conv(DeserializeArgs args)
        {
            // spLoginDataDeserialize consumes however many values the login data takes, so modeID
            // is read only after it returns.
            spLoginData sp_login_data = spLoginDataDeserialize.conv(args); 
            Int32 modeID = Int32Deserialize.conv(args);
            String auth_key = StringDeserialize.conv(args);
            spGameParam ans = new spGameParam(sp_login_data, modeID, auth_key);
            return (ans);
        }
        public static List<spGameParam> convList(DeserializeArgs args)
        {
            List<spGameParam> listData = new List<spGameParam>();
            int nb = 0;
            // Same count-then-elements layout as the int list. Each element is read by the conv
            // above, so an element may take several values.
            args.Get(out nb);
            for (int i = 0; i < nb; i++)
            {
                spGameParam ans = spGameParamDeserialize.conv(args);
                listData.Add(ans);
            }
            return (listData);
        }
    }
    /// <summary>
    /// Reads user data as four ints in a fixed order: gold, mjchip, cchip and level. The record
    /// therefore takes exactly four values.
    /// </summary>
    public class spUserDataDeserialize
    {
        public static spUserData conv(DeserializeArgs args)
        {
            Int32 gold = Int32Deserialize.conv(args);
            Int32 mjchip = Int32Deserialize.conv(args);
            Int32 cchip = Int32Deserialize.conv(args);
            Int32 level = Int32Deserialize.conv(args);
            spUserData ans = new spUserData(gold, mjchip, cchip, level);
            return (ans);
        }
        public static List<spUserData> convList(DeserializeArgs args)
        {
            List<spUserData> listData = new List<spUserData>();
            int nb = 0;
            args.Get(out nb);
            for (int i = 0; i < nb; i++)
            {
                spUserData ans = spUserDataDeserialize.conv(args);
                listData.Add(ans);
            }
            return (listData);
        }
    }
    /// <summary>
    /// Reads the open flag first and the user data after it, five values in all, in the order the
    /// Serialize overload writes them.
    /// </summary>
    public class spClientSessionDataDeserialize
    {
        public static spClientSessionData conv(DeserializeArgs args)
        {
            bool is_open = BooleanDeserialize.conv(args);
            spUserData user = spUserDataDeserialize.conv(args);
            spClientSessionData ans = new spClientSessionData(is_open, user);
            return (ans);
        }
        public static List<spClientSessionData> convList(DeserializeArgs args)
        {
            List<spClientSessionData> listData = new List<spClientSessionData>();
            int nb = 0;
            args.Get(out nb);
            for (int i = 0; i < nb; i++)
            {
                spClientSessionData ans = spClientSessionDataDeserialize.conv(args);
                listData.Add(ans);
            }
            return (listData);
        }
    }
    /// <summary>
    /// Reads nine values in order. Two of them are PlayStat values, one is a RichiStat value and
    /// two are bool flags.
    /// </summary>
    public class spGameStatusDeserialize
    {
        public static spGameStatus conv(DeserializeArgs args)
        {
            // An int cast to an enum is not range-checked in C#, so a number that matches no
            // PlayStat member still comes through as that number.
            PlayStat status = (PlayStat)Int32Deserialize.conv(args);
            PlayStat before_status = (PlayStat)Int32Deserialize.conv(args);
            Int32 zandan = Int32Deserialize.conv(args);
            Int32 omoDora = Int32Deserialize.conv(args);
            Int32 uraDora = Int32Deserialize.conv(args);
            // The richi state sits between the two dora counts and the ippatsu flag, so it must
            // stay the sixth value read.
            RichiStat richiStat = (RichiStat)Int32Deserialize.conv(args);
            bool ippatsu = BooleanDeserialize.conv(args);
            Int32 nb_sutehai = Int32Deserialize.conv(args);
            bool tenhou = BooleanDeserialize.conv(args);
            spGameStatus ans = new spGameStatus(status, before_status, zandan, omoDora, uraDora, richiStat, ippatsu, nb_sutehai, tenhou);
            return (ans);
        }
        public static List<spGameStatus> convList(DeserializeArgs args)
        {
            List<spGameStatus> listData = new List<spGameStatus>();
            int nb = 0;
            args.Get(out nb);
            for (int i = 0; i < nb; i++)
            {
                spGameStatus ans = spGameStatusDeserialize.conv(args);
                listData.Add(ans);
            }
            return (listData);
        }
    }
    /// <summary>
    /// A shot holds one int, area, and takes exactly one value.
    /// </summary>
    public class spShotDeserialize
    {
        public static spShot conv(DeserializeArgs args)
        {
            Int32 area = Int32Deserialize.conv(args);
            spShot ans = new spShot(area);
            return (ans);
        }
        public static List<spShot> convList(DeserializeArgs args)
        {
            List<spShot> listData = new List<spShot>();
            int nb = 0;
            args.Get(out nb);
            for (int i = 0; i < nb; i++)
            {
                spShot ans = spShotDeserialize.conv(args);
                listData.Add(ans);
            }
            return (listData);
        }
    }
    /// <summary>
    /// Reads the tile value first and then the replay flag, two values in all.
    /// </summary>
    public class spTsumoDeserialize
    {
        public static spTsumo conv(DeserializeArgs args)
        {
            Int32 pai = Int32Deserialize.conv(args);
            bool replay = BooleanDeserialize.conv(args);
            spTsumo ans = new spTsumo(pai, replay);
            return (ans);
        }
        public static List<spTsumo> convList(DeserializeArgs args)
        {
            List<spTsumo> listData = new List<spTsumo>();
            int nb = 0;
            args.Get(out nb);
            for (int i = 0; i < nb; i++)
            {
                spTsumo ans = spTsumoDeserialize.conv(args);
                listData.Add(ans);
            }
            return (listData);
        }
    }
    /// <summary>
    /// Reads six ints, then a counted yaku list, then five more ints. For example, two yaku give 6
    /// + 1 + 2 + 5 = 14 values in all.
    /// </summary>
    public class spResultDeserialize
    {
        public static spResult conv(DeserializeArgs args)
        {
            Int32 yakuman = Int32Deserialize.conv(args);
            Int32 han = Int32Deserialize.conv(args);
            // The yaku level travels as an int and is cast to YakuLevel without a range check.
            YakuLevel yakuLevel = (YakuLevel)Int32Deserialize.conv(args);
            Int32 nbOmoDora = Int32Deserialize.conv(args);
            Int32 nbUraDora = Int32Deserialize.conv(args);
            Int32 win = Int32Deserialize.conv(args);
            // The yaku list carries its own count, so the position of last_win and of every field
            // after it depends on how many yaku were sent.
            List<Int32> yaku = Int32Deserialize.convList(args);
            Int32 last_win = Int32Deserialize.conv(args);
            Int32 renchan = Int32Deserialize.conv(args);
            Int32 odds = Int32Deserialize.conv(args);
            Int32 yakuman_count = Int32Deserialize.conv(args);
            Int32 yakuman_renchan = Int32Deserialize.conv(args);
            spResult ans = new spResult(yakuman,
                                        han,
                                        yakuLevel,
                                        nbOmoDora,
                                        nbUraDora,
                                        win,
                                        yaku,
                                        last_win,
                                        renchan,
                                        odds,
                                        yakuman_count,
                                        yakuman_renchan
                                        );
            return (ans);
        }
        public static List<spResult> convList(DeserializeArgs args)
        {
            List<spResult> listData = new List<spResult>();
            int nb = 0;
            args.Get(out nb);
            for (int i = 0; i < nb; i++)
            {
                spResult ans = spResultDeserialize.conv(args);
                listData.Add(ans);
            }
            return (listData);
        }
    }
    /// <summary>
    /// A Mentsu is only a counted int list. For example, values 3, a, b, c give a group of the
    /// three tiles a, b and c.
    /// </summary>
    public class MentsuDeserialize
    {
        public static Mentsu conv(DeserializeArgs args)
        {
            List<Int32> pais = Int32Deserialize.convList(args);
            Mentsu ans = new Mentsu(pais);
            return (ans);
        }
        public static List<Mentsu> convList(DeserializeArgs args)
        {
            List<Mentsu> listData = new List<Mentsu>();
            int nb = 0;
            args.Get(out nb);
            for (int i = 0; i < nb; i++)
            {
                Mentsu ans = MentsuDeserialize.conv(args);
                listData.Add(ans);
            }
            return (listData);
        }
    }
    /// <summary>
    /// Reads the tenpai type and then a counted list of Mentsu, each with its own inner count. For
    /// example, 1 group of 3 tiles takes 1 + 1 + 1 + 3 = 6 values.
    /// </summary>
    public class TenpaiInfoDeserialize
    {
        public static TenpaiInfo conv(DeserializeArgs args)
        {
            TenpaiType type = (TenpaiType)Int32Deserialize.conv(args);
            // The number of Mentsu groups comes first and each group carries its own tile count,
            // so the counts nest two levels deep.
            List<Mentsu> mentsu = MentsuDeserialize.convList(args);
            TenpaiInfo ans = new TenpaiInfo(type, mentsu);
            return (ans);
        }
        public static List<TenpaiInfo> convList(DeserializeArgs args)
        {
            List<TenpaiInfo> listData = new List<TenpaiInfo>();
            int nb = 0;
            args.Get(out nb);
            for (int i = 0; i < nb; i++)
            {
                TenpaiInfo ans = TenpaiInfoDeserialize.conv(args);
                listData.Add(ans);
            }
            return (listData);
        }
    }
    /// <summary>
    /// Reads the richi flag, the position and the discarded tile, then a nested TenpaiInfo of
    /// varying length.
    /// </summary>
    public class spPlayerDahaiDeserialize
    {
        public static spPlayerDahai conv(DeserializeArgs args)
        {
            bool richi = BooleanDeserialize.conv(args);
            Int32 pos = Int32Deserialize.conv(args);
            Int32 sutehai = Int32Deserialize.conv(args);
            // TenpaiInfo holds counted lists, so this call may consume any number of values, and
            // it must stay last to match the writer.
            TenpaiInfo tenpai = TenpaiInfoDeserialize.conv(args);
            spPlayerDahai ans = new spPlayerDahai(richi, pos, sutehai, tenpai);
            return (ans);
        }
        public static List<spPlayerDahai> convList(DeserializeArgs args)
        {
            List<spPlayerDahai> listData = new List<spPlayerDahai>();
            int nb = 0;
            args.Get(out nb);
            for (int i = 0; i < nb; i++)
            {
                spPlayerDahai ans = spPlayerDahaiDeserialize.conv(args);
                listData.Add(ans);
            }
            return (listData);
        }
    }
    /// <summary>
    /// Reads the bet index, then the bet rate, two values in all.
    /// </summary>
    public class spSelectBetDeserialize
    {
        public static spSelectBet conv(DeserializeArgs args)
        {
            Int32 betIdx = Int32Deserialize.conv(args);
            Int32 betRate = Int32Deserialize.conv(args);
            spSelectBet ans = new spSelectBet(betIdx, betRate);
            return (ans);
        }
        public static List<spSelectBet> convList(DeserializeArgs args)
        {
            List<spSelectBet> listData = new List<spSelectBet>();
            int nb = 0;
            args.Get(out nb);
            for (int i = 0; i < nb; i++)
            {
                spSelectBet ans = spSelectBetDeserialize.conv(args);
                listData.Add(ans);
            }
            return (listData);
        }
    }
    /// <summary>
    /// Reads a full common response as seven parts in a fixed order: user data, bet, game status,
    /// tsumo, discard, hand and result.
    /// </summary>
    public class spGsCmnResDeserialize
    {
        public static spGsCmnRes conv(DeserializeArgs args)
        {
            spUserData usr = spUserDataDeserialize.conv(args);
            spSelectBet bet = spSelectBetDeserialize.conv(args);
            // The game status takes nine values and the tsumo after it takes two. Their place in
            // the stream is fixed by the parts read before them.
            spGameStatus status = spGameStatusDeserialize.conv(args);
            spTsumo tsumo = spTsumoDeserialize.conv(args);
            spPlayerDahai dahai = spPlayerDahaiDeserialize.conv(args);
            // The hand is a counted int list placed between the discard and the result, so the
            // result is read only after this many tiles.
            List<Int32> tehai = Int32Deserialize.convList(args);
            spResult result = spResultDeserialize.conv(args);
            spGsCmnRes ans = new spGsCmnRes(usr, bet, status, tsumo, dahai, tehai, result);
            return (ans);
        }
        public static List<spGsCmnRes> convList(DeserializeArgs args)
        {
            List<spGsCmnRes> listData = new List<spGsCmnRes>();
            int nb = 0;
            args.Get(out nb);
            for (int i = 0; i < nb; i++)
            {
                spGsCmnRes ans = spGsCmnResDeserialize.conv(args);
                listData.Add(ans);
            }
            return (listData);
        }
    }
    /// <summary>
    /// Reads the border level, then the bet, two values in all.
    /// </summary>
    public class spBetUnitDeserialize
    {
        public static spBetUnit conv(DeserializeArgs args)
        {
            Int32 borderLevel = Int32Deserialize.conv(args);
            Int32 bet = Int32Deserialize.conv(args);
            spBetUnit ans = new spBetUnit(borderLevel, bet);
            return (ans);
        }
        public static List<spBetUnit> convList(DeserializeArgs args)
        {
            List<spBetUnit> listData = new List<spBetUnit>();
            int nb = 0;
            args.Get(out nb);
            for (int i = 0; i < nb; i++)
            {
                spBetUnit ans = spBetUnitDeserialize.conv(args);
                listData.Add(ans);
            }
            return (listData);
        }
    }
    /// <summary>
    /// A bet config is a single counted list of bet units. For example, 2 units take 1 + 2 × 2 = 5
    /// values.
    /// </summary>
    public class spBetConfigDeserialize
    {
        public static spBetConfig conv(DeserializeArgs args)
        {
            List<spBetUnit> betTable = spBetUnitDeserialize.convList(args);
            spBetConfig ans = new spBetConfig(betTable);
            return (ans);
        }
        public static List<spBetConfig> convList(DeserializeArgs args)
        {
            List<spBetConfig> listData = new List<spBetConfig>();
            int nb = 0;
            args.Get(out nb);
            for (int i = 0; i < nb; i++)
            {
                spBetConfig ans = spBetConfigDeserialize.conv(args);
                listData.Add(ans);
            }
            return (listData);
        }
    }
    /// <summary>
    /// Reads han, then odds, two values in all.
    /// </summary>
    public class HanOddsUnitDeserialize
    {
        public static HanOddsUnit conv(DeserializeArgs args)
        {
            Int32 han = Int32Deserialize.conv(args);
            Int32 odds = Int32Deserialize.conv(args);
            HanOddsUnit ans = new HanOddsUnit(han, odds);
            return (ans);
        }
        public static List<HanOddsUnit> convList(DeserializeArgs args)
        {
            List<HanOddsUnit> listData = new List<HanOddsUnit>();
            int nb = 0;
            args.Get(out nb);
            for (int i = 0; i < nb; i++)
            {
                HanOddsUnit ans = HanOddsUnitDeserialize.conv(args);
                listData.Add(ans);
            }
            return (listData);
        }
    }
    /// <summary>
    /// An odds list is a counted list of HanOddsUnit. An empty list still takes one value for its
    /// count.
    /// </summary>
    public class spHanOddsListDeserialize
    {
        public static spHanOddsList conv(DeserializeArgs args)
        {
            List<HanOddsUnit> oddsList = HanOddsUnitDeserialize.convList(args);
            spHanOddsList ans = new spHanOddsList(oddsList);
            return (ans);
        }
        public static List<spHanOddsList> convList(DeserializeArgs args)
        {
            List<spHanOddsList> listData = new List<spHanOddsList>();
            int nb = 0;
            args.Get(out nb);
            for (int i = 0; i < nb; i++)
            {
                spHanOddsList ans = spHanOddsListDeserialize.conv(args);
                listData.Add(ans);
            }
            return (listData);
        }
    }
    /// <summary>
    /// Reads mode, bet rate, game mode and game rule, four values in all.
    /// </summary>
    public class spRecoveryModeDeserialize
    {
        public static spRecoveryMode conv(DeserializeArgs args)
        {
            Int32 mode = Int32Deserialize.conv(args);
            Int32 betRate = Int32Deserialize.conv(args);
            // The game mode travels as a plain int and is cast to CasinoGame without a range
            // check.
            CasinoGame gameMode = (CasinoGame)Int32Deserialize.conv(args);
            Int32 gameRule = Int32Deserialize.conv(args);
            spRecoveryMode ans = new spRecoveryMode(mode, betRate, gameMode, gameRule);
            return (ans);
        }
        public static List<spRecoveryMode> convList(DeserializeArgs args)
        {
            List<spRecoveryMode> listData = new List<spRecoveryMode>();
            int nb = 0;
            args.Get(out nb);
            for (int i = 0; i < nb; i++)
            {
                spRecoveryMode ans = spRecoveryModeDeserialize.conv(args);
                listData.Add(ans);
            }
            return (listData);
        }
    }
}
