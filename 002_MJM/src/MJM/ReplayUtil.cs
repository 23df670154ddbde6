/*
 * Decodes a replay given as an '&'-separated list of KEY=value segments into a Hashtable of engine
 * command strings keyed by sequence number. DecodeFromUrl splits the text and hands each segment
 * to a conv* helper that validates it and loads a Replay1Time. convMahjongCommand then walks that
 * object to emit numbered commands, writes them to local storage and derives per-seat effect
 * levels from the winning han, keeping those in static fields that the getters read back.
 * Character tables map tiles and small numbers to single characters in both directions, and
 * HashSort pairs an int key with a comma-separated value.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using System.Text;

namespace MJM
{
    public static class ReplayUtil
    {
        /// <summary>
        /// Effect level per seat (0 to 3), filled by convMahjongCommand for versions below 5 and
        /// left at zeros otherwise; null until the first decode reaches that method.
        /// </summary>
        static private int[] LightningSize;
        /// <summary>
        /// Limit-hand rank per seat, set alongside LightningSize from the same han value.
        /// </summary>
        static private NORLATEC.ManganNum[] ManganNum;
        /// <summary>
        /// Tsumo flag and winning seats copied from the last decoded Replay1Time, so they describe
        /// only the most recent decode.
        /// </summary>
        static private bool is_tsumo_agari;
        static private List<int> AgariSeat;

        /// <summary>
        /// Stop request flag: set by replayForceStop, cleared by clearBadReplayFlag and only read
        /// by callers through isReplayForceStop.
        /// </summary>
        static private bool bad_replay = false;
        
        static public void clearBadReplayFlag()
        {
            bad_replay = false;
        }

        static public void replayForceStop()
        {
            bad_replay = true;
        }
        static public bool isReplayForceStop()
        {
            return bad_replay;
        }

        static public bool isUrlReplay()
        {
            return is_replay_encode;
        }

        static public void clearUrlReplay()
        {
            is_replay_encode = false;
        }

        /// <summary>
        /// Before any decode has built the array this returns MN_NULL instead of failing; after
        /// one, _seat must be 0 to 3.
        /// </summary>
        static public NORLATEC.ManganNum getManganNum(int _seat)
        {
            if (ManganNum == null)
            {
                return NORLATEC.ManganNum.MN_NULL;
            }
            else
            {
                return ManganNum[_seat];
            }

        }

        static public void setUrlReplay()
        {
            is_replay_encode = true;
        }

        /// <summary>
        /// 牌テーブル用の文字列配列の返却
        /// </summary>
        /// <returns></returns>
        private static string[] chgTbl()
        {
            // Entry 0 is empty so that a tile name's index here is one more than its position in
            // the character table from getPaiTbl; the two tables must keep the same order, since
            // Pai2Chr subtracts 1 and Chr2Pai adds 1.
            string[] tbl =
            {
                string.Empty,
                "MAN_1","MAN_2","MAN_3","MAN_4","MAN_5",
                "MAN_5_A","MAN_6","MAN_7","MAN_8","MAN_9",
                "SOU_1","SOU_2","SOU_3","SOU_4","SOU_5",
                "SOU_5_A","SOU_6","SOU_7","SOU_8","SOU_9",
                "PIN_1","PIN_2","PIN_3","PIN_4","PIN_5",
                "PIN_5_A","PIN_6","PIN_7","PIN_8","PIN_9",
                "TON","NAN","SHA","PEI","HAKU","HATSU","CHUN",
            };
            return tbl;
        }

        /// <summary>
        /// 牌テーブル用の文字配列の返却
        /// </summary>
        /// <returns></returns>
        static private string getPaiTbl()
        {
            // One character per non-empty entry of chgTbl, in the same order: 37 characters for
            // entries 1 to 37.
            string pais =
                "1234506789abcde-fghijklmnsopqrtuvwxyz";
            return pais;
        }

        static private string getNumTbl()
        {
            // 65 symbols, so each digit encodes a value from 0 to 64 in one character; the last
            // symbol doubles as the overflow value.
            string nums =
                "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ_-~";
            return nums;
        }

        static public char chgNum2Char(int num)
        {
            // Values at or above the table length are clamped to the last symbol, so 70 encodes
            // the same as 64.
            if( getNumTbl().Length <= num)
            {
                return getNumTbl()[getNumTbl().Length-1];
            }
            return getNumTbl()[num];
        }
        /// <summary>
        /// Linear lookup; a character not in the table returns 64 (the last index), which is out of
        /// range for most callers and makes their range checks fail, as with kyoku &gt;= 16 in
        /// convBakyou.
        /// </summary>
        static public int chgChar2Num(char c)
        {
            for(int i=0; i< getNumTbl().Length; i++)
            {
                if(getNumTbl()[i]==c)
                {
                    return i;
                }
            }
            return getNumTbl().Length-1;
        }

        static public char Pai2Chr(string pai)
        {
            // chgStr2Num returns 0 for an unknown name, giving index -1 and the '*' fallback;
            // "MAN_1" is entry 1, so it maps to the first character of the tile table.
            int index = chgStr2Num(pai) - 1;
            if (index >= 0 && index < getPaiTbl().Length)
            {
                return getPaiTbl()[index];
            }
            return '*';
        }

        static public string Chr2Pai(char c)
        {
            // Reverse of Pai2Chr: the position i in the tile characters maps to entry i+1 of the
            // name table, and unknown characters yield "*", which convHaipai treats as an error.
            for (int i = 0; i < getPaiTbl().Length; i++)
            {
                if (getPaiTbl()[i] == c)
                {
                    return chgTbl()[i + 1];
                }
            }
            return "*";
        }

        static public int chgStr2Num(string pai)
        {
            for (int i = 0; i < chgTbl().Length; i++)
            {
                if (chgTbl()[i] == pai)
                {
                    return i;
                }
            }
            // 0 means not found because entry 0 is the empty string.
            return 0;
        }

        static public string chgNum2Str(int num)
        {
            // No range check: num must be 0 to 37.
            return chgTbl()[num];
        }


        /// <summary>
        /// Turns each character into a tile name; the output has the same length as the input, with
        /// "*" for characters outside the tile table.
        /// </summary>
        static public string[] chgString2Pai(string pai_str)
        {
            List<string> ret = new List<string>();
            foreach (char c in pai_str)
            {
                ret.Add(Chr2Pai(c));
            }
            return ret.ToArray();
        }

        static public string chgPai2String(string[] pai_tbl)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string i in pai_tbl)
            {
                sb.Append(Pai2Chr(i));
            }
            return sb.ToString();
        }


        //================================================
        // URL関連
        //================================================
        static private bool is_replay_encode = false;
        /// <summary>
        /// Defaults to 4 players; only the presence of an SA= segment switches to 3.
        /// </summary>
        static public int PlayerNumFromUrl(string replay_url)
        {
            int player_num = 4;
            if (SplitUrlCommand(replay_url, ref player_num) == null)
            {
                return 4;
            }
            return player_num;
        }
        static public string[] SplitUrlCommand(string replay_url,ref int player_num)
        {
            char[] delimiterChars = { '&' };
            string[] splt;
            // Empty segments from doubled or trailing '&' are dropped; order of the segments does
            // not matter, since getUrlCommand searches all of them.
            splt = replay_url.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
            string wk;
            wk = getUrlCommand(splt, "SA=");
            if (wk != null)
            {
                player_num = 3;
            }
            else
            {
                player_num = 4;
            }

            return splt;
        }

        /// <summary>
        /// The steps run in a fixed order because later ones read what earlier ones stored: B= sets
        /// oya before SA= may shift it, setOya needs both, and convResult reads the round and honba
        /// set by B=. Any failed step returns null.
        /// </summary>
        static public Hashtable DecodeFromUrl(string replay_url)
        {

            int player_num = 4;
            string[] splt = SplitUrlCommand(replay_url,ref player_num);
            if (splt == null) return null;

            Replay1Time rep1time = new Replay1Time(player_num);

            if (!convVersion(splt, rep1time))
            {
                return null;
            }

            // The DI= segment is optional, so a false result here does not stop decoding.
            if (!convDivId(splt, rep1time))
            {
                // nop
            }

            int oya = 0;

            if (!convBakyou(splt, rep1time, ref oya))
            {
                return null;
            }

            // convSanma returns true when there is no SA= segment, so four-player replays pass
            // through unchanged.
            if (!convSanma(splt, rep1time, ref oya))
            {
                return null;
            }

            rep1time.setOya(oya);

            if (!convTenbou(player_num, splt, rep1time))
            {
                return null;
            }


            // Runs after convSanma, so the index-to-seat mapping it uses already reflects any
            // empty seat set there.
            if (!convHaipai(player_num, splt, rep1time))
            {
                return null;
            }

            if (!convDice(splt, rep1time))
            {
                return null;
            }

            if (!convResult(splt, rep1time))
            {
                return null;
            }
            // Set before the action check, so the flag reports whether Y= was decoded even if
            // decoding fails afterwards.
            SetResultExist(false);
            if (rep1time.hasResultCmd())
            {
                SetResultExist(true);
            }
            




            string action;
            action = getUrlCommand(splt, "A=");
            if (action == null || action.Length == 0) return null;

            // A replay whose action string begins with 'D' is refused.
            if (action[0] == 'D') return null;  //2014/12/13 ビビりで投了リプレイ再生を封印

            if (!rep1time.setActionFromUrl(action)) return null;

            Hashtable mahjong_command_list = convMahjongCommand(player_num, rep1time);

            return mahjong_command_list;
        }
        /// <summary>
        /// Builds the command table with contiguous string keys: "-1", then 0 for START, 1 for the
        /// round setup, one haipai entry per player, one entry per dora, an optional division id,
        /// the round start, one entry per action, an optional result, and FIN_KYOKU last. For four
        /// players, two doras and no division id, the round start is key 8 and the first action key
        /// 9.
        /// </summary>
        static private Hashtable convMahjongCommand(int play_num, Replay1Time rep1time)
        {
            Hashtable replay_cmd_list = new Hashtable();
            replay_cmd_list.Add("-1", "0,");//trash section

            int seq_num = 0;
            replay_cmd_list.Add(seq_num.ToString(), "START," + seq_num + ",0,");
            seq_num++;
            replay_cmd_list.Add(seq_num.ToString(), rep1time.getInitKyoku(seq_num));
            seq_num++;
            for (int i = 0; i < rep1time.getRule(); i++)
            {
                replay_cmd_list.Add(seq_num.ToString(), rep1time.getHaipai(i, seq_num));
                seq_num++;
            }

            List<string> doras = rep1time.getDora();

            foreach (string pai in doras)
            {
                replay_cmd_list.Add(seq_num.ToString(), rep1time.getOpenDora(pai, seq_num));
                seq_num++;
            }

            string div_id = rep1time.getDivId();

            if (div_id != null)
            {
                replay_cmd_list.Add(seq_num.ToString(), div_id);
                seq_num++;
            }
            // seq_num is not advanced here; the loop below increments it before each Add, so the
            // first action lands on the next key.
            replay_cmd_list.Add(seq_num.ToString(), rep1time.getStartKyoku(seq_num));

            int mupi = 0;

            // Action play begins one seat before the dealer, wrapping around: with oya 0 and 4
            // players act_turn starts at 3, and with 3 players at 2.
            int act_turn = rep1time.getOya();
            int play_players = rep1time.getRule();
            act_turn = (act_turn - 1 + play_players) % play_players; // 子供を取得
            // The 3-player rule uses 55 instead of 70; these counters, chinrou, FuritenMode and
            // isReach are passed by ref so each getAction call sees the state left by the previous
            // one.
            int leach_turn = 70;//リーチ値
            int chinrou = 7;
            bool FuritenMode = false;
            if (rep1time.getRule() == 3)
            {
                leach_turn = 55;
            }

            StringBuilder sb = new StringBuilder();
            bool[] isReach = { false, false, false, false };
            while (true)
            {
                // mupi is the index into the action list; a null action ends the loop, and seq_num
                // has already been advanced by then, so that key stays free for the result or
                // FIN_KYOKU.
                string action = rep1time.getAction(mupi, seq_num, ref act_turn, ref leach_turn, ref chinrou, ref FuritenMode, ref isReach);
                seq_num++;
                mupi++;
                if (action == null) break;
                sb.AppendLine(action);
                replay_cmd_list.Add(seq_num.ToString(), action);

            }
            int previos_mainsequence = -1;
            if (rep1time.hasResultCmd())
            {
                replay_cmd_list.Add(seq_num.ToString(), rep1time.getResultCmd());
                seq_num++;
            }

            // The second field is the key of the entry before FIN_KYOKU, since
            // previos_mainsequence is -1.
            replay_cmd_list.Add(seq_num.ToString(), "FIN_KYOKU," + (seq_num + previos_mainsequence).ToString() + ",0");

            string filename = "decode_replay.txt";
            // The whole table is written to local storage on every decode, including decodes made
            // by IsReplayURL.
            LocalStorage.Write(filename, replay_cmd_list);

            //ロールエフェクト用
            int version = rep1time.getVersion();
            // Fresh arrays on every decode, always sized 4; for 3 players seat index 3 keeps its
            // default.
            LightningSize = new int[4];
            ManganNum = new NORLATEC.ManganNum[4];
            //ver5作成時に決めた数値・・・。
            if (version >= 5)
            {
                //なんもしねぇ
            }
            else if(version == 1 || version == 2)
            {
                // Versions 1 and 2 scale han directly: 1 to 3 gives level 1, 4 to 7 level 2 and 8
                // up level 3; for example han 6 gives level 2 and MN_HANEMAN, han 11 gives level 3
                // and MN_SANBAIMAN.
                for (int i = 0; i < play_num; i++)
                {
                    int han = rep1time.getAgariHan(i);
                    if (han == 0)
                    {
                        LightningSize[i] = 0;
                    }
                    else if (han < 4)
                    {
                        LightningSize[i] = 1;
                    }
                    else if (han < 8)
                    {
                        LightningSize[i] = 2;
                    }
                    else
                    {
                        LightningSize[i] = 3;
                    }

                    if (han < 4)
                    {
                        ManganNum[i] = NORLATEC.ManganNum.MN_NULL;
                    }
                    else if (han == 4 || han == 5)
                    {
                        ManganNum[i] = NORLATEC.ManganNum.MN_MANGAN;
                    }
                    else if (han == 6 || han == 7)
                    {
                        ManganNum[i] = NORLATEC.ManganNum.MN_HANEMAN;
                    }
                    else if (han == 8 || han == 9 || han == 10)
                    {
                        ManganNum[i] = NORLATEC.ManganNum.MN_BAIMAN;
                    }
                    else if (han == 11 || han == 12)
                    {
                        ManganNum[i] = NORLATEC.ManganNum.MN_SANBAIMAN;
                    }
                    else
                    {
                        ManganNum[i] = NORLATEC.ManganNum.MN_YAKUMAN;
                    }
                }
            }
            else
            {
                // Every other version below 5, including 0 when V= is absent, uses a coded scale:
                // 5 and 10 rank MN_MANGAN, 6 MN_HANEMAN, 7 MN_BAIMAN, 8 MN_SANBAIMAN and anything
                // else from 9 up MN_YAKUMAN. For example han 7 gives level 3 and MN_BAIMAN, while
                // han 10 gives level 2.
                for (int i = 0; i < play_num; i++)
                {
                    int han = rep1time.getAgariHan(i);
                    if (han == 0)
                    {
                        LightningSize[i] = 0;
                    }
                    else if (han < 5)
                    {
                        LightningSize[i] = 1;
                    }
                    else if (han <= 6 || han == 10)//160406解析読み込みで飛んだ・・・10飜！
                    {
                        LightningSize[i] = 2;
                    }
                    else
                    {
                        LightningSize[i] = 3;
                    }

                    if (han < 5)
                    {
                        ManganNum[i] = NORLATEC.ManganNum.MN_NULL;
                    }
                    else if (han == 5 || han == 10)
                    {
                        ManganNum[i] = NORLATEC.ManganNum.MN_MANGAN;
                    }
                    else if (han == 6)
                    {
                        ManganNum[i] = NORLATEC.ManganNum.MN_HANEMAN;
                    }
                    else if (han == 7)
                    {
                        ManganNum[i] = NORLATEC.ManganNum.MN_BAIMAN;
                    }
                    else if (han == 8)
                    {
                        ManganNum[i] = NORLATEC.ManganNum.MN_SANBAIMAN;
                    }
                    else
                    {
                        ManganNum[i] = NORLATEC.ManganNum.MN_YAKUMAN;
                    }
                }
            }

            is_tsumo_agari = rep1time.getTsumoAgari();
            AgariSeat = rep1time.getAgariSeat();
            return replay_cmd_list;
        }

        private static bool convDice(string[] splt, Replay1Time rep1time)
        {
            string dice;
            // S= and D= are both required; each D= character becomes one dora tile, passed on even
            // when it is "*".
            dice = getUrlCommand(splt, "S=");
            if (dice == null) return false;
            if (!rep1time.setDice(dice)) return false;

            dice = getUrlCommand(splt, "D=");
            if (dice == null) return false;
            string[] doras = chgString2Pai(dice);
            foreach (string pai in doras)
            {
                rep1time.setDora(pai);
            }
            return true;
        }

        private static bool convHaipai(int play_num, string[] splt, Replay1Time rep1time)
        {
            string haipai;
            haipai = getUrlCommand(splt, "H=");
            if (haipai == null) return false;

            // H= holds one '_'-separated block per player, in index order, each block a run of
            // tile characters; a block count different from play_num fails.
            string[] hai_tbl = getUrlParts(haipai);
            if (hai_tbl.Length != play_num) return false;
            for (int i = 0; i < play_num; i++)
            {
                string[] pai_list = chgString2Pai(hai_tbl[i]);
                foreach (string pai in pai_list)
                {
                    // Any character outside the tile table makes the whole replay invalid.
                    if (pai == "*")
                    {
                        return false;
                    }
                }
                rep1time.setHaipai(rep1time.chgIndex2Seat(i), pai_list);
            }
            return true;
        }

        private static bool convTenbou(int play_num, string[] splt, Replay1Time rep1time)
        {
            string tenbou;
            tenbou = getUrlCommand(splt, "T=");
            if (tenbou == null) return false;
            // Scores are in hundreds: "250_250_250_250" gives 25000 to each of four players.
            string[] scores = getUrlParts(tenbou);
            if (scores.Length != play_num) return false;
            for (int i = 0; i < play_num; i++)
            {
                int score = 0;
                if (!int.TryParse(scores[i], out score)) return false;
                rep1time.setTenbou(i, score * 100);
            }

            return true;
        }

        /// <summary>
        /// SA= holds at least two characters: a digit for the empty seat and a digit passed to
        /// setHaiyamaTon. A non-digit first character selects seat 3 as empty.
        /// </summary>
        private static bool convSanma(string[] splt, Replay1Time rep1time, ref int oya)
        {
            string sanma;
            sanma = getUrlCommand(splt, "SA=");
            if (sanma != null)
            {
                if (sanma.Length < 2) return false;
                int empty;
                if (int.TryParse(sanma.Substring(0, 1), out empty))
                {
                    // Removing an empty seat shifts higher seat numbers down by one: with empty 1
                    // and oya 3 the dealer becomes 2, while oya 0 stays 0.
                    if (oya > empty)
                    {
                        oya--; // oya>0になるように修正するため
                    }
                    rep1time.setEmptySeat(empty);
                }
                else
                {
                    rep1time.setEmptySeat(3);
                }

                int hon;
                // The second character must be a decimal digit.
                if (!int.TryParse(sanma.Substring(1, 1), out hon)) return false;

                rep1time.setHaiyamaTon(sanma[1]);
                rep1time.setPlayerListFromEmptySeat(empty);

            }
            return true;
        }


        /// <summary>
        /// B= is exactly four characters: round, honba and deposit each as one numeric-table digit,
        /// then the dealer as a decimal digit. For "5210" the round is 5, honba 2, deposits 1 and
        /// oya 0.
        /// </summary>
        private static bool convBakyou(string[] splt, Replay1Time rep1time, ref int oya)
        {
            string bakyou;
            bakyou = getUrlCommand(splt, "B=");
            if (bakyou == null) return false;
            if (bakyou.Length != 4) return false;

            int honba = 0;
            int kyoutaku = 0;

            int kyoku = chgChar2Num(bakyou[0]);
            // Rounds 0 to 15 are accepted; convResult later splits this into round/4 and
            // round%4+1.
            if (kyoku >= 16)
            {
                return false;
            }
            int wk_oya;
            if (int.TryParse(bakyou.Substring(3, 1), out wk_oya) == false)
            {
                return false;
            }
            oya = wk_oya;

            honba = chgChar2Num(bakyou[1]);
            kyoutaku = chgChar2Num(bakyou[2]);

            rep1time.setKyoku(kyoku);
            rep1time.setHonba(honba);
            rep1time.setKyoutaku(kyoutaku);

            return true;
        }




        /// <summary>
        /// A missing V= leaves version 0 and succeeds; only a present but non-numeric value fails.
        /// </summary>
        private static bool convVersion(string[] splt, Replay1Time rep1time)
        {
            bool res = true;
            rep1time.setVersion(0);

            string sver;
            sver = getUrlCommand(splt, "V=");
            if (sver != null)
            {
                int vers;
                if (int.TryParse(sver, out vers))
                {
                    rep1time.setVersion(vers);
                }
                else
                {
                    res = false;
                }
            }
            return res;
        }

        private static bool convDivId(string[] splt, Replay1Time rep1time)
        {
            bool res = false;
            // Reset to empty first so a replay without DI= does not keep an earlier value.
            rep1time.setDivId(string.Empty);

            string divid;
            divid = getUrlCommand(splt, "DI=");
            if (divid != null)
            {
                rep1time.setDivId(divid);
                res = true;
            }

            return res;
        }

        /// <summary>
        /// Parses the optional Y= result field into a "RESULT,0,0,..." command, where each digit is
        /// one numeric-table character. A missing Y= succeeds with no result command. Reading past
        /// the end of the field throws inside the try and returns false.
        /// </summary>
        private static bool convResult(string[] splt, Replay1Time rep1time)
        {
            string H;
            string result = "RESULT,0,0,";
            H = getUrlCommand(splt, "Y=");

            if (H == null) return true;
            try
            {

                int winnerCount;
                int hontsumi;
                int value;
                int plural;


                StringBuilder sH = new StringBuilder();
                sH.Append(H);
                value = chgChar2Num(sH[0]);
                sH.Remove(0, 1);

                winnerCount = value;
                if ((winnerCount < 0) || (4 < winnerCount))
                {
                    return false;
                }
                value = chgChar2Num(sH[0]);
                // Two characters are dropped: the hontsumi digit and the one after it, which is
                // not read.
                sH.Remove(0, 2);

                hontsumi = value;
                //resultあり
                value = rep1time.getKyoku() / 4;
                result = result + value.ToString() + ",";
                value = rep1time.getKyoku() % 4 + 1;
                result = result + value.ToString() + ",";
                value = rep1time.getHonba();
                result = result + value.ToString() + ",";
                result = result + hontsumi.ToString() + ",";
                result = result + winnerCount.ToString() + ",";
                bool IkkiNagashi = false;


                for (int i = 0; i < winnerCount; i++)
                {
                    int seat;
                    value = chgChar2Num(sH[0]);
                    result = result + value.ToString() + ",";
                    sH.Remove(0, 1);

                    seat = chgChar2Num(sH[0]);
                    // Seats in the field are converted to player indexes, the reverse of the
                    // mapping used for haipai.
                    value = rep1time.chgSeat2Index(seat);

                    result = result + value.ToString() + ",";
                    sH.Remove(0, 1);

                    value = chgChar2Num(sH[0]);
                    // This digit is stored divided by 5, so '4' becomes 20.
                    value = value * 5;
                    result = result + value.ToString() + ",";
                    sH.Remove(0, 1);

                    value = chgChar2Num(sH[0]);
                    result = result + value.ToString() + ",";
                    sH.Remove(0, 1);

                    char[] delimiterChars = { '_' };
                    // The points run up to the next '_' and are written in hundreds: "80_" gives
                    // "8000,", and the Remove drops the run plus its separator.
                    string[] parts = sH.ToString().Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                    if (parts == null) return false; ;

                    result = result + parts[0] + "00,";
                    sH.Remove(0, parts[0].Length + 1);
                    value = chgChar2Num(sH[0]);
                    result = result + value.ToString() + ",";
                    sH.Remove(0, 1);

                    // Count of three-digit groups read further below, limited to 16.
                    plural = value;
                    if ((plural < 0) || (0x10 < plural))
                    {
                        return false;
                    }

                    value = chgChar2Num(sH[0]);
                    result = result + value.ToString() + ",";
                    sH.Remove(0, 1);
                    value = chgChar2Num(sH[0]);
                    result = result + value.ToString() + ",";
                    sH.Remove(0, 1);
                    if ((value < 0) || (5 < value))
                    {
                        return false;
                    }
                    value = chgChar2Num(sH[0]);
                    result = result + value.ToString() + ",";
                    sH.Remove(0, 1);
                    value = chgChar2Num(sH[0]);
                    result = result + value.ToString() + ",";
                    sH.Remove(0, 1);
                    value = chgChar2Num(sH[0]);
                    result = result + value.ToString() + ",";
                    sH.Remove(0, 1);
                    // A 1 in this field skips the tile and ura sections for this winner; the flag
                    // is not reset inside the loop, so later winners in the same field skip them
                    // too.
                    if (value == 1)
                    {
                        IkkiNagashi = true;
                    }


                    for (int j = 0; j < plural; j++)
                    {
                        value = chgChar2Num(sH[0]);
                        result = result + value.ToString() + ",";
                        sH.Remove(0, 1);

                        value = chgChar2Num(sH[0]);
                        result = result + value.ToString() + ",";
                        sH.Remove(0, 1);

                        value = chgChar2Num(sH[0]);
                        result = result + value.ToString() + ",";
                        sH.Remove(0, 1);
                    }
                    if (IkkiNagashi)
                    {
                        continue;
                    }


                    value = chgChar2Num(sH[0]);
                    result = result + value.ToString() + ",";
                    sH.Remove(0, 1);

                    // Each count unit stands for two tile characters, so a count of 3 reads six
                    // tiles.
                    int jancnt = value * 2;
                    if ((value < 0) || (5 < value))
                    {
                        return false;
                    }

                    for (int j = 0; j < jancnt; j++)
                    {
                        string textpai;
                        textpai = Chr2Pai(sH[0]);
                        result += textpai;
                        result += ",";
                        sH.Remove(0, 1);
                    }

                    value = chgChar2Num(sH[0]);
                    result = result + value.ToString() + ",";
                    sH.Remove(0, 1);

                    int doracnt = value;
                    if ((doracnt < 0) || (14 < doracnt))
                    {
                        return false;
                    }

                    // Up to 14 dora tiles, then always one more tile character, read without a
                    // count.
                    for (int j = 0; j < doracnt; j++)
                    {
                        string textpai;
                        textpai = Chr2Pai(sH[0]);
                        result += textpai;
                        result += ",";
                        sH.Remove(0, 1);
                    }
                    {
                        string textpai;
                        textpai = Chr2Pai(sH[0]);
                        result += textpai;
                        result += ",";
                        sH.Remove(0, 1);
                    }

                    value = chgChar2Num(sH[0]);
                    result = result + value.ToString() + ",";
                    sH.Remove(0, 1);
                    // Up to 4 groups, each with four digits whose last digit (0 to 4) is the
                    // number of tile characters that follow.
                    int urcnt = value;
                    if ((urcnt < 0) || (4 < urcnt))
                    {
                        return false;
                    }

                    for (int j = 0; j < urcnt; j++)
                    {
                        int player1;
                        int p1, p2, p3;
                        string textpai;

                        player1 = chgChar2Num(sH[0]);
                        sH.Remove(0, 1);

                        p1 = chgChar2Num(sH[0]);
                        sH.Remove(0, 1);

                        p2 = chgChar2Num(sH[0]);
                        sH.Remove(0, 1);

                        p3 = chgChar2Num(sH[0]);
                        sH.Remove(0, 1);

                        result += player1.ToString() + ",";
                        result += p1.ToString() + ",";
                        result += p2.ToString() + ",";
                        result += p3.ToString() + ",";

                        if ((p3 < 0) || (4 < p3))
                        {
                            return false;
                        }

                        for (int k = 0; k < p3; k++)
                        {
                            textpai = Chr2Pai(sH[0]);
                            result += textpai;
                            result += ",";
                            sH.Remove(0, 1);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                return false;
            }

            // Stored only when the whole field parsed; DecodeFromUrl then reads hasResultCmd to
            // set the result flag.
            rep1time.setResultCmd(result);

            return true;
        }

        /// <summary>
        /// No null guard: a decode must have reached convMahjongCommand first, unlike getManganNum.
        /// </summary>
        static public int getLightningSize(int _seat)
        {
            return LightningSize[_seat];
        }

        static public bool isTsumoAgari()
        {
            return is_tsumo_agari;
        }

        //和了した順番
        static public List<int> getAgariSeat()
        {
            return AgariSeat;
        }


        /// <summary>
        /// リプレイに期待値データがついているか否か
        /// </summary>
        /// <returns></returns>
        static private bool isResultExist;

        static private void SetResultExist(bool val) {
            isResultExist = val;
        }

        static public bool IsResultExist() {
            return isResultExist;
        }

        //================================================
        // Replay利用
        //================================================

        static private string getUrlCommand(string[] org, string command)
        {
            foreach (string str in org)
            {
                if (str.StartsWith(command, StringComparison.Ordinal))
                {
                    return str.Substring(command.Length);
                }
            }
            return null;
        }
        /// <summary>
        /// Empty pieces are dropped, so "250__250" yields two parts, which makes count checks
        /// against the player number fail.
        /// </summary>
        static private string[] getUrlParts(string org)
        {
            char[] sep = { '_' };
            string[] splt;
            splt = org.Split(sep, StringSplitOptions.RemoveEmptyEntries);
            return splt;
        }

        static private string replayURL_Backup = null;
        static public void BackupReplayURL(string in_url) {
            replayURL_Backup = in_url;
        }
        static public string GetBackupReplayURL() {
            return replayURL_Backup;
        }

        /// <summary>
        /// Takes the text after the first '?', or the whole text if there is none, and runs a full
        /// decode. This updates the static fields and writes the local storage file just as
        /// DecodeFromUrl does.
        /// </summary>
        static public bool IsReplayURL(string text)
        {
            if (text == null)
            {
                return false;
            }

            string guest_name = text.Substring(text.IndexOf('?') + 1);
            Hashtable doc_data = DecodeFromUrl(guest_name);

            if (guest_name == null || doc_data == null)
            {
                return false;
            }
            return true;
        }

    }

    /// <summary>
    /// Pairs an int key with a text value so a list of them can be sorted by key in ascending
    /// order.
    /// </summary>
    public class HashSort : IComparable
    {
        public HashSort(int _key, string _value)
        {
            key = _key;
            value = _value;
        }
        private int key;
        private string value;
        public int getKey()
        {
            return key;
        }
        public string getValue()
        {
            return value;
        }
        public int CompareTo(object obj)
        {
            // Negative, zero or positive by key difference: key 3 against 7 gives -4, so 3 sorts
            // first.
            return key - (obj as HashSort).key;
        }
        public string[] SplitValue()
        {
            // Splits the value on commas, spaces, tabs and newlines, dropping empty pieces, so
            // "A,1,,2," gives three fields.
            char[] delimiterChars = { ',', ' ', '\t', '\n' };

            string[] splt;
            splt = value.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);

            return splt;
        }
    }
}
