// Part of the server stand-in (stubs/GameServer): tournament entry. Each account's entry tickets and the
// tournaments it has entered; a tournament's tickets sold for gold, spent on the entry; the pro picked; the play's check.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;

namespace GameServer
{
    partial class PlayData
    {
        public int EntryTickets = Program.NewAccountEntryTickets;           // the entry tickets held (one kind for every tournament)
        public HashSet<int> EnteredTournaments = new HashSet<int>();         // the tournaments entered (their current stage)
        public Dictionary<int, int> SelectedPros = new Dictionary<int, int>(); // tournament id -> the pro's user id
    }

    static partial class Program
    {
        /// <summary>The entry tickets that a new account is given (start option --entry-tickets N); none by default.</summary>
        internal static int NewAccountEntryTickets;

        /// <summary>A tournament's entry: the tickets it needs, and the price in gold of each ticket it sells.</summary>
        const int TicketsNeeded = 1, TicketPrice = 100;

        /// <summary>The entry statuses (Menu.TournamentV2ModeMenuParam.EntryStat) and the buy answers (TournamentV2BuyEntryTicketResponseCode).</summary>
        const int EntryNone = 1, EntryJoined = 2;
        static readonly string[] buyCodes = { "Unknown", "SUCCESS", "NG_REQUEST_MISMATCH", "NG_INSUFFICIENT_FUNDS", "NG_OUT_OF_SCHEDULE", "ERROR_ALREADY_ENTRIED" };

        static void EntryTicketOption(string[] args)
        {
            int at = Array.IndexOf(args, "--entry-tickets");
            if (at > 0 && at + 1 < args.Length) NewAccountEntryTickets = ParseInt(args[at + 1]);
        }

        /// <summary>The tournament requests of a session's account (tournamentV2BuyEntryTicket, ...SpendEntryTicket, ...SelectPro).</summary>
        static object TournamentEntry(string path, NameValueCollection q, HttpListenerContext ctx, out int status)
        {
            status = 200;
            Account me = SessionAccount(ctx);
            if (me == null || me.Play == null) return Unauthorized(out status);
            if (path.EndsWith("BuyEntryTicket")) return BuyEntryTicket(me.Play, q);
            return path.EndsWith("SpendEntryTicket") ? SpendEntryTicket(me.Play, q) : SelectPro(me.Play, q);
        }

        /// <summary>A tournament as the mode page shows it to the account: its entry status, its tickets, and the tickets it lacks sold for gold.</summary>
        static Dictionary<string, object> AccountTournament((int, int, int, int, int) t, PlayData p)
        {
            var r = Tournament(t);
            bool entered = p.EnteredTournaments.Contains(t.Item1);
            int lacking = entered ? 0 : Math.Max(0, TicketsNeeded - p.EntryTickets);
            ((Dictionary<string, object>)r["user_data"])["entry_status"] = entered ? EntryJoined : EntryNone;
            var tickets = (Dictionary<string, object>)r["entry_ticket_data"];
            tickets["need_ticket_num"] = TicketsNeeded;
            tickets["user_ticket_num"] = p.EntryTickets;
            tickets["sell_ticket_num"] = lacking;
            tickets["total_ticket_price"] = lacking * TicketPrice;
            int pro;
            ((Dictionary<string, object>)r["select_pro_data"])["selected_user_id"] = p.SelectedPros.TryGetValue(t.Item1, out pro) ? pro : 0;
            Console.WriteLine("tournament {0}: {1}, gold {2}, tickets {3}, {4}", t.Item1, entered ? "entered" : "not entered", p.Gold, p.EntryTickets, lacking > 0 ? lacking + " for sale at " + lacking * TicketPrice + "G" : "none for sale");
            return r;
        }

        /// <summary>The tournament that the request names, when the stage it names is the tournament's current one; else null.</summary>
        static (int, int, int, int, int)? NamedTournament(NameValueCollection q, string id, string stage)
        {
            foreach (var t in tournaments)
            {
                if (t.Item1 == ParseInt(q[id]) && t.Item4 == ParseInt(q[stage])) return t;
            }
            return null;
        }

        /// <summary>playdata/tournamentV2BuyEntryTicket: the tickets asked for, at their price, paid from the account's gold.</summary>
        static object BuyEntryTicket(PlayData p, NameValueCollection q)
        {
            var t = NamedTournament(q, "tournament_id", "stage_num");
            int num = ParseInt(q["purchase_num"]), price = ParseInt(q["purchase_price"]), code;
            string message = string.Empty;
            if (t == null) code = Array.Exists(tournaments, x => x.Item1 == ParseInt(q["tournament_id"])) ? 4 : 2;
            else if (num <= 0 || price != num * TicketPrice) code = 2;
            else if (p.EnteredTournaments.Contains(t.Value.Item1)) code = 5;
            else if (p.Gold < price)
            {
                code = 3;
                message = string.Format("ゴールドが足りません（所持 {0}G / 必要 {1}G）", p.Gold, price);
            }
            else
            {
                code = 1;
                p.Gold -= price;
                p.EntryTickets += num;
            }
            Console.WriteLine("tournamentV2BuyEntryTicket: tournament {0}, {1} for {2}G -> {3}{4}; gold {5}, tickets {6}", q["tournament_id"], num, price, buyCodes[code],
                message.Length > 0 ? " (" + message + ")" : string.Empty, p.Gold, p.EntryTickets);
            return new Dictionary<string, object>
            {
                { "status_code", code }, { "after_ticket_num", p.EntryTickets }, { "after_gold_num", p.Gold }, { "after_chip_num", p.Chip },
                { "result_status_str", message },
            };
        }

        /// <summary>playdata/tournamentV2SpendEntryTicket: the entry into the tournament's current stage, its tickets spent.</summary>
        static object SpendEntryTicket(PlayData p, NameValueCollection q)
        {
            var t = NamedTournament(q, "tournament_id", "stage_num");
            int before = p.EntryTickets;
            string message = string.Empty;
            if (t == null) message = "エントリーできないトーナメントです";
            else if (p.EnteredTournaments.Contains(t.Value.Item1)) message = "エントリー済みです";
            else if (p.EntryTickets < TicketsNeeded) message = "エントリー券が足りません";
            else
            {
                p.EntryTickets -= TicketsNeeded;
                p.EnteredTournaments.Add(t.Value.Item1);
            }
            bool spent = message.Length == 0;
            Console.WriteLine("tournamentV2SpendEntryTicket: tournament {0} -> {1}; tickets {2} -> {3}", q["tournament_id"], spent ? "entered" : message, before, p.EntryTickets);
            return new Dictionary<string, object> { { "is_spend_success", spent }, { "after_ticket_num", p.EntryTickets }, { "result_status_str", message } };
        }

        /// <summary>
        /// playdata/tournamentV2SelectPro: an entered account picks one of the tournament's pros (its schedule's
        /// pro_user_id_list: the stand-in keeps no pro accounts, so that list is empty and no pick is taken).
        /// </summary>
        static object SelectPro(PlayData p, NameValueCollection q)
        {
            var t = NamedTournament(q, "tournament_id", "stage_num");
            int pro = ParseInt(q["select_pro_user_id"]);
            var pros = t == null ? new int[0] : (int[])((Dictionary<string, object>)Tournament(t.Value)["schedule"])["pro_user_id_list"];
            bool ok = t != null && p.EnteredTournaments.Contains(t.Value.Item1) && Array.IndexOf(pros, pro) >= 0;
            if (ok) p.SelectedPros[t.Value.Item1] = pro;
            int selected = 0;
            if (t != null) p.SelectedPros.TryGetValue(t.Value.Item1, out selected);
            Console.WriteLine("tournamentV2SelectPro: tournament {0}, pro {1} -> {2}", q["tournament_id"], pro, ok ? "selected" : "refused");
            return new Dictionary<string, object> { { "is_success", ok }, { "select_pro_user_id", selected } };
        }

        /// <summary>playdata/playAuth of a tournament's play: the schedule it names must be a tournament that the account has entered, in the mode that the tournament plays.</summary>
        static string TournamentPlayCode(PlayData p, NameValueCollection q)
        {
            var t = NamedTournament(q, "tournament_id_v2", "stage_num_v2");
            bool ok = t != null && p.EnteredTournaments.Contains(t.Value.Item1) && t.Value.Item3 == ParseInt(q["game_mode"]);
            string code = ok ? "OK" : "NG_TOURNAMENT_ILLEGAL_ID";
            Console.WriteLine("playAuth: tournament {0} stage {1}, game mode {2} -> {3}", q["tournament_id_v2"], q["stage_num_v2"], q["game_mode"], code);
            return code;
        }
    }
}
