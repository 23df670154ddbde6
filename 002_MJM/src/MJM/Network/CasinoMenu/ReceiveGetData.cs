/*
 * Turns the casino menu response, already parsed into a Hashtable, into read-only objects and can
 * write them back out as a JSON-like string. The constructor takes four sections out of the table
 * and hands each one to a nested class: Playdata gets the level, ChipGoldData the three balances,
 * PlayLimit the optional limits, and ModeData one entry of the mode list each. Each nested class
 * reads its own keys in its constructor and writes the same keys back in ToJSONString, which
 * ToString forwards to. All fields are readonly and are set only in the constructors.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

using MJM.Casino;

namespace MJM.Network.CasinoMenu
{
    /// <summary>
    /// カジノメニュー情報取得レスポンスパケット
    /// </summary>
    class ReceiveGetData
    {
        /// <summary>
        /// プレイデータ
        /// </summary>
        public readonly Playdata playdata;
        /// <summary>
        /// ユーザーの所持データ
        /// </summary>
        public readonly ChipGoldData chipGoldData;
        /// <summary>
        /// プレイ可能人数
        /// </summary>
        public readonly PlayLimit playLimit;
        /// <summary>
        /// モードデータ
        /// </summary>
        public readonly ModeData[] modeDataList;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="json">パケット内容(JSON Hashtable)</param>
        public ReceiveGetData(Hashtable json)
        {
            Hashtable playdataJson = JSONUtil.GetTableFromJSON(json, "casino_playdata");

            Hashtable chipGoldDataJson = JSONUtil.GetTableFromJSON(json, "casino_chip_gold_data");

            // Only the play limit is read through the NoExeption helper, and its result is tested
            // for null below, so a response without casino_play_limit still builds. The other
            // three sections are used without such a check.
            Hashtable playLimitJson = JSONUtil.NoExeption.GetTableFromJSON(json, "casino_play_limit");
            
            // ArrayList.ToArray(typeof(Hashtable)) copies the list into a Hashtable[]. An element
            // that is not a Hashtable makes that call throw, so one bare number in
            // casino_mode_list fails the whole constructor.
            Hashtable[] modeDataListJson = JSONUtil.GetArrayFromJSON(json, "casino_mode_list").ToArray(typeof(Hashtable)) as Hashtable[];

            // The sections become objects in field order. An exception from any of them means no
            // instance is built at all.
            playdata = new Playdata(playdataJson);

            chipGoldData = new ChipGoldData(chipGoldDataJson);

            // Without a limit section a fresh NoLimit instance is used, with PlayerNumLimitMessage
            // null and DaniLimit 0, which ToJSONString prints as "player_limit_msg":"" and
            // "dani_limit_num":0.
            playLimit = (playLimitJson != null)? new PlayLimit(playLimitJson): PlayLimit.NoLimit;

            // One ModeData is made per table, in the server's order. An empty casino_mode_list
            // gives an empty array, not null.
            modeDataList =
                modeDataListJson.Select(it => new ModeData(it)).ToArray();
        }

        /// <summary>
        /// JSON風文字列化
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            // ToString and ToJSONString return the same text, so logging an instance shows its
            // JSON-like form.
            return this.ToJSONString();
        }

        /// <summary>
        /// JSON風文字列化
        /// </summary>
        /// <returns>文字列</returns>
        public string ToJSONString()
        {
            // Each section writes itself, and the mode entries go inside the brackets separated by
            // commas, e.g. {"casino_playdata":{"level":3},...,"casino_mode_list":[{...},{...}]}.
            // The key names are the same ones the constructor reads.
            return
                string.Format("{{\"casino_playdata\":{0}," +
                              "\"casino_chip_gold_data\":{1}," +
                              "\"casino_play_limit\":{2}," +
                              "\"casino_mode_list\":[{3}]}}",
                              playdata.ToJSONString(),
                              chipGoldData.ToJSONString(),
                              playLimit.ToJSONString(),
                              PrjStringUtil.ConcatWithDelimiter(modeDataList.Select(it => it.ToJSONString()), ","));
        }

        /// <summary>
        /// プレイデータ
        /// </summary>
        public class Playdata
        {
            /// <summary>
            /// カジノレベル
            /// </summary>
            public readonly int CasinoLevel;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="json">パケット内容(JSON Hashtable)</param>
            public Playdata(Hashtable json)
            {
                // Only "level" is read from casino_playdata; any other keys in that table are
                // ignored.
                CasinoLevel = (int)JSONUtil.GetNumberFromJSON(json, "level");
            }

            /// <summary>
            /// JSON風文字列化
            /// </summary>
            /// <returns>文字列</returns>
            public override string ToString()
            {
                return this.ToJSONString();
            }

            /// <summary>
            /// JSON風文字列化
            /// </summary>
            /// <returns>文字列</returns>
            public string ToJSONString()
            {
                return
                    string.Format("{{\"level\":{0}}}",
                                  CasinoLevel);
            }
        }

        /// <summary>
        /// ユーザーの所持データ
        /// </summary>
        public class ChipGoldData
        {
            /// <summary>
            /// 保有ゴールド数
            /// </summary>
            public readonly int Gold;

            /// <summary>
            /// 保有マージャンチップ数
            /// </summary>
            public readonly int MJChip;

            /// <summary>
            /// 保有カジノチップ数
            /// </summary>
            public readonly int CasinoChip;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="json">パケット内容(JSON Hashtable)</param>
            public ChipGoldData(Hashtable json)
            {
                // All three balances are read with the plain helper and have no fallback. "chip"
                // fills MJChip and "casino_chip" fills CasinoChip, and ToJSONString writes them
                // back under the same names.
                Gold = (int)JSONUtil.GetNumberFromJSON(json, "gold");
                MJChip = (int)JSONUtil.GetNumberFromJSON(json, "chip");
                CasinoChip = (int)JSONUtil.GetNumberFromJSON(json, "casino_chip");
            }

            /// <summary>
            /// JSON風文字列化
            /// </summary>
            /// <returns>文字列</returns>
            public override string ToString()
            {
                return this.ToJSONString();
            }

            /// <summary>
            /// JSON風文字列化
            /// </summary>
            /// <returns>文字列</returns>
            public string ToJSONString()
            {
                return
                    string.Format("{{\"gold\":{0},\"chip\":{1},\"casino_chip\":{2}}}",
                                  Gold,
                                  MJChip,
                                  CasinoChip);
            }
        }

        /// <summary>
        /// プレイ可能人数
        /// </summary>
        public class PlayLimit
        {
            /// <summary>
            /// プレイ人数制限メッセージ
            /// </summary>
            public readonly string PlayerNumLimitMessage;

            /// <summary>
            /// プレイ段位制限人数
            /// </summary>
            public readonly int DaniLimit;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="json">パケット内容(JSON Hashtable)</param>
            public PlayLimit(Hashtable json)
            {
                // Both limit keys are read leniently: the message may come back null, and a
                // missing number becomes 0 below.
                PlayerNumLimitMessage = JSONUtil.NoExeption.GetStringFromJSON(json, "player_limit_msg");
                double? workDaniLimitNum = JSONUtil.NoExeption.GetNumberFromJSON(json, "dani_limit_num");
                // A null double? is replaced by 0 before the cast, so {"dani_limit_num":5} gives 5
                // and an empty table gives 0.
                DaniLimit = (int)((workDaniLimitNum != null)? workDaniLimitNum: 0);
            }

            /// <summary>
            /// プレイ制限なしのPlayLimitを作成
            /// </summary>
            public static PlayLimit NoLimit
            {
                get
                {
                    // Each read of NoLimit builds a new instance through the private constructor,
                    // so the fields keep their defaults: a null message and a limit of 0.
                    return new PlayLimit();
                }
            }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            private PlayLimit()
            {
            }

            /// <summary>
            /// JSON風文字列化
            /// </summary>
            /// <returns>文字列</returns>
            public override string ToString()
            {
                return this.ToJSONString();
            }

            /// <summary>
            /// JSON風文字列化
            /// </summary>
            /// <returns>文字列</returns>
            public string ToJSONString()
            {
                // The message is put between quotes as it is. A null message prints as "" because
                // string.Format writes null arguments as empty text.
                return
                    string.Format("{{\"player_limit_msg\":\"{0}\",\"dani_limit_num\":{1}}}",
                                  PlayerNumLimitMessage,
                                  DaniLimit);
            }
        }
        
        /// <summary>
        /// モードデータ
        /// </summary>
        public class ModeData
        {
            /// <summary>
            /// モードID
            /// </summary>
            public readonly int ID;

            /// <summary>
            /// ゲームルール
            /// </summary>
            public readonly CasinoGameRule GameRule;

            /// <summary>
            /// 優先度
            /// </summary>
            public readonly int Priority;

            /// <summary>
            /// config値から生成したハッシュ値
            /// </summary>
            public readonly string ConfigHash;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="json">パケット内容(JSON Hashtable)</param>
            public ModeData(Hashtable json)
            {
                // mode_id, game_id, rule_id, priority and config_hash are all read with the plain
                // helper and have no fallback values, unlike PlayLimit.
                ID = (int)JSONUtil.GetNumberFromJSON(json, "mode_id");
                // The raw number is cast straight to the enum. Any value that is not Poker, Slot
                // or SelnoLix goes to the default branch and throws, which fails the whole menu
                // response.
                CasinoGame game = (CasinoGame)(int)JSONUtil.GetNumberFromJSON(json, "game_id");
                // rule_id is read before the switch so the same integer can be cast to whichever
                // rule enum the game uses; for example game Poker with rule_id 2 becomes
                // (PokerRule)2.
                int rule = (int)JSONUtil.GetNumberFromJSON(json, "rule_id");
                switch (game)
                {
                case CasinoGame.Poker:
                    GameRule = CasinoGameRule.CreatePokerGameRule((PokerRule)rule);
                    break;

                case CasinoGame.Slot:
                    GameRule = CasinoGameRule.CreateSlotGameRule((SlotRule)rule);
                    break;

                case CasinoGame.SelnoLix:
                    // SelnoLix takes no rule, so rule_id is read but ignored for it.
                    GameRule = CasinoGameRule.CreateSelnoLixGameRule();
                    break;

                default:
                    throw new System.ArgumentException(string.Format("Unknown game id \"{0}\"", game));
                }
                // These reads come after the switch, so an unknown game id throws before priority
                // or config_hash are looked at.
                Priority = (int)JSONUtil.GetNumberFromJSON(json, "priority");
                ConfigHash = JSONUtil.GetStringFromJSON(json, "config_hash");
            }

            /// <summary>
            /// JSON風文字列化
            /// </summary>
            /// <returns>文字列</returns>
            public override string ToString()
            {
                return this.ToJSONString();
            }

            /// <summary>
            /// JSON風文字列化
            /// </summary>
            /// <returns>文字列</returns>
            public string ToJSONString()
            {
                // The game and rule are written as integers, the rule through Convert.ToInt32, so
                // the text holds game_id and rule_id as numbers, the same way the response carried
                // them.
                return
                    string.Format("{{\"mode_id\":{0}," +
                                  "\"game_id\":{1}," +
                                  "\"rule_id\":{2}," +
                                  "\"priority\":{3}," +
                                  "\"config_hash\":\"{4}\"}}",
                                  ID,
                                  (int)GameRule.Game,
                                  Convert.ToInt32(GameRule.Rule),
                                  Priority,
                                  ConfigHash);
            }
        }
    }
}
