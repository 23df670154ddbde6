// Part of the server stand-in: the event (event/getEventInfo), the special mode, event D and the event C kinds (playdata/getSpecialMode) that it runs with --events KIND, and their plays.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text;

namespace GameServer
{
    partial class PlayData
    {
        public int DoubleupWins;   // the double-up mode's straight wins (playdata/getModeData); no play result raises it here
    }

    static partial class Program
    {
        /// <summary>The kind that --events names for each server (by its port): "d" for event D, else the event C kind that stands in its place.</summary>
        static readonly Dictionary<int, string> eventKinds = new Dictionary<int, string>();

        /// <summary>
        /// The event C kinds (the Menu shows one, in the place of event D): mode number (MJM.GameModeUtil), table id, name; the data
        /// of its kind (variation_chip, ikkyoku_reward_table, or initial_bet and chip_limit) is added in SpecialModeList.
        /// </summary>
        static readonly Dictionary<string, (int, int, string)> eventCKinds = new Dictionary<string, (int, int, string)>
        {
            { "genten", (505, 31, "原点考慮戦") }, { "chip", (503, 32, "チップ戦") }, { "ikkyoku", (507, 33, "一局戦") },
            { "yonkyoku", (511, 34, "四局戦") }, { "sankyoku", (512, 35, "三局戦") }, { "wup", (509, 36, "ダブルアップ戦") },
        };

        /// <summary>The event's kinds (its syumoku): players, the mode that the Event page plays it as, deposit, charge.</summary>
        static readonly (int, int, int, int)[] eventSyumoku = { (4, 131, 100, 10), (3, 132, 200, 20) };

        /// <summary>The special modes (four-player East only, three-player): mode number, table id.</summary>
        static readonly (int, int)[] specialModes = { (301, 21), (302, 22) };

        /// <summary>Event D: one mode at five tables (the page's rate buttons), table ids 41-45, charges 100-500.</summary>
        const int EventDMode = 524, EventDTables = 5;

        /// <summary>The special mode's art, a delivery file that the event's download list offers: blank (its file sets hold no animation).</summary>
        const string SpecialModeArt = "specialmode.addon";

        /// <summary>Reads --events KIND (d or an event C kind) for the server on this port; false for a kind that the Menu has not.</summary>
        static bool StartEvents(int port, string[] args)
        {
            int at = Array.IndexOf(args, "--events");
            if (at < 0) return true;
            string kind = at + 1 < args.Length ? args[at + 1] : string.Empty;
            if (kind != "d" && !eventCKinds.ContainsKey(kind))
            {
                Console.Error.WriteLine("--events: d, " + string.Join(", ", eventCKinds.Keys));
                return false;
            }
            lock (gate) eventKinds[port] = kind;   // (the requests read it under the same lock)
            return true;
        }

        static string EventKind(HttpListenerContext ctx)
        {
            string kind;
            return eventKinds.TryGetValue(ctx.Request.Url.Port, out kind) ? kind : null;
        }

        static string Day(int days) { return DateTime.Today.AddDays(days).ToString("yyyy-MM-dd HH:mm:ss"); }

        /// <summary>The running event as event/getEventInfo gives it: open since yesterday for a week, four- and three-player; null when none runs.</summary>
        static Dictionary<string, object> EventInfo(HttpListenerContext ctx)
        {
            if (EventKind(ctx) == null) return null;
            var syumoku = new List<object>();
            foreach (var k in eventSyumoku)
            {
                syumoku.Add(new Dictionary<string, object>
                {
                    { "rule_player_num", k.Item1 }, { "rule_deposit", k.Item3 }, { "rule_rate", 1 }, { "rule_charge", k.Item4 }, { "config_hash", "event1-" + k.Item1 },
                });
            }
            var current = new Dictionary<string, object>
            {
                { "event_id", 1 }, { "name", "イベント" }, { "event_start_date", Day(-1) }, { "event_end_date", Day(7) },
                { "syumoku_list", syumoku }, { "regulation_games", 10 }, { "category", 1 }, { "package_id", 1 }, { "event_no", 1 },
            };
            // The special mode's art: downloaded as the event's, shown as its announcement's.
            var download = new Dictionary<string, object>
            {
                { "name", SpecialModeArt }, { "url", string.Format("http://{0}/event/{1}", ctx.Request.Url.Authority, SpecialModeArt) }, { "cache_limit", Day(7) },
            };
            return new Dictionary<string, object>
            {
                { "current_event", current }, { "announce", new object[] { new Dictionary<string, object> { { "announce_bin_name", SpecialModeArt } } } },
                { "download", new object[] { download } },
            };
        }

        /// <summary>
        /// The event's delivery file, or (path ".txt") its file list, a line "checksum<TAB>size<TAB>name". The file
        /// (Events/specialmode.addon) is a package as the client keeps it, written by the client's Prj.Tar.TarFile: its header
        /// lists the animation files of SPECIALMODE/SPECIALMODE_BUTTON and SPECIALMODE/SPECIALMODE_MENU, and each of those is an
        /// archive of an empty animation (blank art).
        /// </summary>
        static byte[] EventFile(string path)
        {
            byte[] package;
            using (var s = typeof(Program).Assembly.GetManifestResourceStream(SpecialModeArt))
            using (var ms = new System.IO.MemoryStream())
            {
                s.CopyTo(ms);
                package = ms.ToArray();
            }
            if (path.EndsWith(".txt")) return Encoding.UTF8.GetBytes(string.Format("{0:x16}\t{1}\t{2}\n", AddonChecksum(package), package.Length, SpecialModeArt));
            return package;
        }

        /// <summary>A scheduled mode as playdata/getSpecialMode gives it: open this week, at the table's charge.</summary>
        static Dictionary<string, object> ScheduledMode(int mode, int table, string name, int charge)
        {
            return new Dictionary<string, object>
            {
                { "table_config_id", table }, { "mode_no", mode }, { "mjchip_rate", 1 }, { "mjchip_charge", charge }, { "mjchip_deposit", charge * 2 },
                { "start_time", Day(-1) }, { "end_time", Day(7) }, { "config_hash", "table" + table }, { "schedule_id", 1 }, { "name", name },
                { "weekday_open_time", "00:00" }, { "weekday_close_time", "24:00" }, { "holiday_open_time", "00:00" }, { "holiday_close_time", "24:00" },
            };
        }

        /// <summary>The reward of each hand (the one-hand modes), for each of the client's keys.</summary>
        static Dictionary<string, object> IkkyokuRewards()
        {
            var r = new Dictionary<string, object>();
            string[] keys = { "1han", "2han", "3han", "4han", "mangan", "haneman", "baiman", "sanbaiman", "jackpot", "superjackpot" };
            for (int i = 0; i < keys.Length; i++) r[keys[i]] = 10 << i;
            return r;
        }

        /// <summary>playdata/getSpecialMode: the special modes and their art, then event D or the event C kind; null when no event runs.</summary>
        static Dictionary<string, object> SpecialModeList(HttpListenerContext ctx)
        {
            string kind = EventKind(ctx);
            if (kind == null) return null;
            var special = new List<object>();
            foreach (var m in specialModes) special.Add(ScheduledMode(m.Item1, m.Item2, "スペシャルモード", 10));
            var r = new Dictionary<string, object>
            {
                { "special_mode_list", special }, { "main_button_file_name", SpecialModeArt }, { "delivery_file_name", SpecialModeArt },
            };
            if (kind == "d")
            {
                var tables = new List<object>();
                for (int t = 1; t <= EventDTables; t++)
                {
                    var table = ScheduledMode(EventDMode, 40 + t, "全国大会予選", 100 * t);
                    table["ikkyoku_reward_table"] = IkkyokuRewards();
                    tables.Add(table);
                }
                r["eventd_mode_list"] = tables;
                return r;
            }
            var c = eventCKinds[kind];
            var eventC = ScheduledMode(c.Item1, c.Item2, c.Item3, 10);
            if (kind == "genten" || kind == "chip") eventC["variation_chip"] = 5;
            if (kind == "ikkyoku") eventC["ikkyoku_reward_table"] = IkkyokuRewards();
            if (kind == "wup") { eventC["initial_bet"] = 100; eventC["chip_limit"] = 1600; }
            r["eventc_mode"] = eventC;
            return r;
        }

        /// <summary>The modes that playdata/gameModeSetting opens: the server's own, and the special modes of a running event.</summary>
        static IEnumerable<int> OpenGameModes(HttpListenerContext ctx)
        {
            foreach (int mode in gameModes) yield return mode;
            if (EventKind(ctx) != null) foreach (var m in specialModes) yield return m.Item1;
        }

        /// <summary>playdata/getModeData of the event C page: the account's double-up straight wins, for the double-up kind.</summary>
        static void EventModeData(HttpListenerContext ctx, NameValueCollection q, PlayData p, Dictionary<string, object> r)
        {
            if (ParseInt(q["mainmenu_mode"]) == 10 && EventKind(ctx) == "wup") r["straight_victories_doubleup"] = p.DoubleupWins;
        }

        /// <summary>
        /// playdata/playAuth of a scheduled mode (an event mode, a special mode, event D or C): the play starts only at a table that
        /// the running event has, with its config hash, deposit and charge, and the server prints what it authorized. The other
        /// modes keep the code they have.
        /// </summary>
        static string EventPlayAuth(HttpListenerContext ctx, NameValueCollection q, string code)
        {
            int mode = ParseInt(q["game_mode"]);
            if (!(mode / 100 == 3 || mode / 100 == 5 || mode / 10 == 13)) return code;
            var known = new List<(int, string, int, int)>();   // mode, config hash, deposit, charge
            var scheduled = SpecialModeList(ctx);
            if (scheduled != null)
            {
                foreach (var k in eventSyumoku) known.Add((k.Item2, "event1-" + k.Item1, k.Item3, k.Item4));
                object list;
                foreach (string key in new[] { "special_mode_list", "eventd_mode_list" })
                    if (scheduled.TryGetValue(key, out list)) foreach (Dictionary<string, object> m in (List<object>)list) known.Add(Known(m));
                if (scheduled.TryGetValue("eventc_mode", out list)) known.Add(Known((Dictionary<string, object>)list));
            }
            string hash = q["config_hash"] ?? string.Empty;
            bool found = known.Exists(k => k.Item1 == mode && k.Item2 == hash && k.Item3 == ParseInt(q["deposit"]) && k.Item4 == ParseInt(q["charge"]));
            Console.WriteLine("playAuth: mode {0}, table {1}, schedule {2}, config {3}, deposit {4}, charge {5}, rate {6}: {7}", mode,
                q["table_config_id"] ?? "-", q["schedule_id"] ?? "-", hash, q["deposit"], q["charge"], q["rate"], found ? "scheduled" : "not scheduled");
            return found ? code : "NG_QUALIFY";
        }

        static (int, string, int, int) Known(Dictionary<string, object> m)
        {
            return ((int)m["mode_no"], (string)m["config_hash"], (int)m["mjchip_deposit"], (int)m["mjchip_charge"]);
        }
    }
}
