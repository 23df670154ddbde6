// Stand-in for the game's server, its private rooms: the make-room page, playdata/getGroupInfo and a play authorized with a room's key.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;

namespace GameServer
{
    /// <summary>A private room as the server keeps it: made by its owner's make-room page, found by its key.</summary>
    class PrivateRoom
    {
        public int ID;
        public string Key;
        public int GameMode;      // its PV mode number (MJM.GameModeUtil: 241 four players, East only)
        public Account Owner;
    }

    static partial class Program
    {
        static readonly List<PrivateRoom> rooms = new List<PrivateRoom>();

        /// <summary>
        /// The make-room page (pvmatch_view/index, opened in the browser with the session of the query): makes a room (PV, four
        /// players, East only: the page has no rule to choose) for the logged-in account, and shows its key in the page's title.
        /// </summary>
        static string MakeRoomPage(string path, NameValueCollection q)
        {
            Account owner = null;
            foreach (var a in accounts.Values)
            {
                if (a.Play != null && a.Session != null && a.UserID.ToString() == q["user_id"] && a.Session == q["session_key"]) owner = a;
            }
            if (owner == null) return Page(path, q);
            var room = new PrivateRoom { ID = rooms.Count + 1, GameMode = 241, Owner = owner };
            // a key of six digits from the owner and the room's number, the next free one where it is taken
            int n = (int)((uint)(owner.UserID * 7919 + room.ID * 104729) % 900000u);
            while (RoomOf((100000 + n).ToString()) != null) n = (n + 1) % 900000;
            room.Key = (100000 + n).ToString();
            rooms.Add(room);
            Console.WriteLine("pvmatch_view/index: room {0} made, key {1}, game mode {2}, owner {3}", room.ID, room.Key, room.GameMode, owner.Play.Nickname);
            string title = WebUtility.HtmlEncode(string.Format("{0}: room key {1}", path, room.Key));
            return string.Format("<html><head><title>{0}</title></head><body><h1>{0}</h1><p>game mode {1}</p><p>{2}</p></body></html>",
                title, room.GameMode, WebUtility.HtmlEncode(owner.Play.Nickname));
        }

        static PrivateRoom RoomOf(string key)
        {
            return rooms.Find(r => r.Key == key);
        }

        /// <summary>A room as group_match_info gives it (RequestGetGroupInfo, RequestPlayAuth): no password, no slow table.</summary>
        static Dictionary<string, object> GroupMatchInfo(PrivateRoom room)
        {
            return new Dictionary<string, object>
            {
                { "id", room.ID }, { "key", room.Key }, { "game_mode", room.GameMode }, { "owner_name", room.Owner.Play.Nickname },
                { "need_password", false }, { "is_slow_table", false },
            };
        }

        /// <summary>playdata/getGroupInfo: the kept room of the query's group_key, NG_GROUP_NOT_FOUND for a key that no room has.</summary>
        static object GetGroupInfo(NameValueCollection q, HttpListenerContext ctx, out int status)
        {
            status = 200;
            if (SessionAccount(ctx) == null) return Unauthorized(out status);
            PrivateRoom room = RoomOf(q["group_key"]);
            if (room == null)
            {
                Console.WriteLine("getGroupInfo: no room has key {0}", q["group_key"]);
                return new Dictionary<string, object> { { "status_code", "NG_GROUP_NOT_FOUND" }, { "message", "その部屋は見つかりません。" } };
            }
            Console.WriteLine("getGroupInfo: key {0} -> room {1}, game mode {2}, owner {3}", room.Key, room.ID, room.GameMode, room.Owner.Play.Nickname);
            return new Dictionary<string, object> { { "status_code", "OK" }, { "group_match_info", GroupMatchInfo(room) } };
        }

        /// <summary>A play authorized with a room's key (playdata/playAuth's group_key): OK with the room, or NG_GROUP_NOT_FOUND.</summary>
        static string RoomPlayAuth(string key, out Dictionary<string, object> info)
        {
            PrivateRoom room = RoomOf(key);
            info = room != null ? GroupMatchInfo(room) : null;
            Console.WriteLine(room != null ? "playAuth: key {0} -> room {1}" : "playAuth: no room has key {0}", key, room != null ? room.ID : 0);
            return room != null ? "OK" : "NG_GROUP_NOT_FOUND";
        }
    }
}
