// Stand-in for the game's server: an HttpListener on 127.0.0.1:<port> that answers the client's API requests.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Web;

namespace GameServer
{
    /// <summary>One account as the server keeps it.</summary>
    partial class Account
    {
        public string MjmID;
        public string Password;
        public int UserID;
        public string UniqueID;
        public string DeviceKey;
        public bool LicenseAgreed;  // set by the sign-up (account/createPlayData) or by login/licenseAgreement2
        public string AgreeKey;     // handed out by a login refused for the licence, taken back by login/licenseAgreement2
        public PlayData Play;   // null until account/createPlayData
        public string Session;  // the session cookie value given at the first login
        public byte[] AvatarImage; // the PNG last sent by userdata/uploadAvatar
    }

    /// <summary>The play data created by account/createPlayData.</summary>
    partial class PlayData
    {
        public string Nickname;
        public int Region;
        public int CharaID;
        public Dictionary<string, long> Equip = new Dictionary<string, long>();
        public int PlayCount;
        // Profile as playdata/getPlaydata reports it: a new player starts at 10 kyu (DaniLevel 0) with the starting chips.
        public int Dani4 = 0, Dani3 = 0, DaniExp4, DaniExp3, Rating4 = 1500, Rating3 = 1500;
        public int Chip = 1000, Gold, Bronze, Silver, GoldMedal, Mileage;
        public int MemberRank = 1;           // MemberRank.Normal
        public int PaiColorItem, AgariEffectItem;
        public int ReportCount;
        public List<OwnedItem> Items;        // made on the first item request (test scenes)
        public string PlaySerial;            // the play authorized by playdata/playAuth, until it is cancelled
        public string League4 = "C3", League3 = "C3"; // the league (MJM.LeagueGrade) of the four- and three-player dani games: a new player starts in the lowest
        public int CasinoChip, CasinoLevel = 1;   // casino: chips won there, and the casino level (the bet menu's lock border)
        public string CasinoAuthKey;              // the casino play that casino_play/auth opened, until its end or cancel
    }

    /// <summary>An item the player owns: the master item id, the player's uid for it, and the location that holds it.</summary>
    class OwnedItem
    {
        public long Uid, ID;
        public int Location;
    }

    static partial class Program
    {
        const string SessionCookie = "MJM_SESSION";

        static readonly object gate = new object();
        static readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        static readonly Dictionary<string, Account> sessions = new Dictionary<string, Account>();
        static int nextUserID = 100001;
        static readonly Random random = new Random(1);

        static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: GameServer <port> [--addons <folder>] [--events <kind>] [--voices] [--win-effects]");
                return 2;
            }
            int addons = Array.IndexOf(args, "--addons");
            if (addons > 0 && addons + 1 < args.Length) addonFolder = args[addons + 1];
            EntryTicketOption(args);
            ItemLocationOptions(args);
            if (!StartEvents(port, args)) return 2;
            voiceData = Array.IndexOf(args, "--voices") > 0;
            agariEffectData = Array.IndexOf(args, "--win-effects") > 0;
            var listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            listener.Start();
            Console.WriteLine("GameServer listening on 127.0.0.1:{0}", port);
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                System.Threading.ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
            }
        }

        static void Serve(HttpListenerContext ctx)
        {
            try
            {
                string path = ctx.Request.Url.AbsolutePath.Trim('/');
                byte[] upload = ReadBinaryBody(ctx.Request);
                NameValueCollection q = ReadQuery(ctx.Request);
                int status;
                object body;
                lock (gate)
                {
                    body = Handle(path, q, upload, ctx, out status);
                }
                object code = null;
                var answer = body as Dictionary<string, object>;
                if (answer != null) answer.TryGetValue("status_code", out code);
                Console.WriteLine("{0} {1} -> {2}{3}", ctx.Request.HttpMethod, path, status, code == null ? "" : " " + code);
                byte[] bytes = body as byte[] ?? Encoding.UTF8.GetBytes(body as string ?? JsonSerializer.Serialize(body));
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = body is byte[] ? "application/octet-stream" : body is string ? "text/html; charset=utf-8" : "application/json; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                try { ctx.Response.StatusCode = 500; } catch { }
            }
            finally
            {
                try { ctx.Response.Close(); } catch { }
            }
        }

        /// <summary>Query string parameters, then form fields of a url-encoded body (binary bodies are not read as fields).</summary>
        static NameValueCollection ReadQuery(HttpListenerRequest req)
        {
            var q = HttpUtility.ParseQueryString(req.Url.Query);
            if (req.HasEntityBody && (req.ContentType ?? "").StartsWith("application/x-www-form-urlencoded"))
            {
                using (var reader = new StreamReader(req.InputStream, Encoding.UTF8))
                {
                    q.Add(HttpUtility.ParseQueryString(reader.ReadToEnd()));
                }
            }
            return q;
        }

        static Account SessionAccount(HttpListenerContext ctx)
        {
            Cookie c = ctx.Request.Cookies[SessionCookie];
            Account a;
            return (c != null && sessions.TryGetValue(c.Value, out a)) ? a : null;
        }

        static object Unauthorized(out int status)
        {
            status = 401;
            return new Dictionary<string, object> { { "status_code", "ERROR_SESSION" } };
        }

        /// <summary>The body of an application/octet-stream request (BinaryUploadHttpPost sends its fields in the query string), else null.</summary>
        static byte[] ReadBinaryBody(HttpListenerRequest req)
        {
            if (!req.HasEntityBody || !(req.ContentType ?? "").StartsWith("application/octet-stream")) return null;
            using (var ms = new MemoryStream())
            {
                req.InputStream.CopyTo(ms);
                return ms.ToArray();
            }
        }

        static object Handle(string path, NameValueCollection q, byte[] upload, HttpListenerContext ctx, out int status)
        {
            status = 200;
            Account me;
            // Files the client fetches by URL (WWW): the add-on file lists under uploads/resource/, and avatar images.
            if (path.StartsWith("uploads/resource/"))
            {
                byte[] itemData = ItemDataFile(path.Substring("uploads/resource/".Length)); // the BGM and win-effect data (ItemLocations.cs)
                if (itemData != null) return itemData;
                // A file list ("DLFileList/...txt") is lines of "checksum<TAB>size<TAB>path": the online add-on lists offer the
                // files of the --addons folder (at the paths they list), every other list is empty.
                if (path.StartsWith("uploads/resource/DLFileList/") && path.EndsWith(".txt"))
                    return Path.GetFileName(path).StartsWith("AddonFileListOnline") ? AddonFileList() : new byte[0];
                byte[] addon = AddonFile(path.Substring("uploads/resource/".Length)) ?? VoiceFile(path.Substring("uploads/resource/".Length))
                    ?? AgariEffectFile(path.Substring("uploads/resource/".Length));
                if (addon != null) return addon;
                status = 404;
                return new Dictionary<string, object> { { "error_message", "no such resource: " + path } };
            }
            if (path.StartsWith("avatar_image/init/"))
            {
                // avatar_image/init/<character type>_<n>.png: the picture of the n-th first avatar offered by account/findInitAvatar.
                string name = Path.GetFileNameWithoutExtension(path);
                return Png.Solid(64, 64, (uint)name.GetHashCode());
            }
            // menu pages: the browser (Application.OpenURL) asks for the server's web pages with GET; the API is POSTed
            if (ctx.Request.HttpMethod == "GET" && (!Path.HasExtension(path) || path.EndsWith(".html"))) return path == "pvmatch_view/index" ? MakeRoomPage(path, q) : Page(path, q);
            switch (path)
            {
                // ---- before login ----
                case "config/getHostURL":
                    return new Dictionary<string, object> { { "host", ctx.Request.Url.Authority } };
                case "config/foxSetting":
                    return new Dictionary<string, object> { { "enable", false } };
                case "config/bannerSetting":
                    return new Dictionary<string, object> { { "setting_list", new object[0] } };
                case "report/deviceInfo":
                    return new Dictionary<string, object> { { "success", true } };

                case "account/generate":
                {
                    var a = new Account
                    {
                        UserID = nextUserID++,
                        DeviceKey = q["device_key"] ?? string.Empty,
                    };
                    a.MjmID = "mjm" + a.UserID.ToString("D8");
                    a.Password = RandomText(10);
                    a.UniqueID = Guid.NewGuid().ToString("N");
                    accounts[a.MjmID] = a;
                    return new Dictionary<string, object> { { "mjm_id", a.MjmID }, { "password", a.Password } };
                }

                case "login/index":
                case "segaid_login/index":
                {
                    string id = q["mjm_id"] ?? q["dorbetor_id"] ?? string.Empty;
                    Account a;
                    string code;
                    if (!accounts.TryGetValue(id, out a) || a.Password != (q["password"] ?? string.Empty))
                    {
                        code = path == "segaid_login/index" ? "NG_SEGAID_LOGIN_FAILED" : "NG_ID_PASS";
                        a = null;
                    }
                    else if (!a.LicenseAgreed)
                    {
                        code = "NG_LICENSE_AGREEMENT";
                        a.AgreeKey = RandomText(16);
                    }
                    else
                    {
                        code = "OK";
                        // One session per account, so a client that keeps its first session cookie stays valid.
                        if (a.Session == null)
                        {
                            a.Session = Guid.NewGuid().ToString("N");
                        }
                        sessions[a.Session] = a;
                        ctx.Response.Cookies.Add(new Cookie(SessionCookie, a.Session, "/"));
                    }
                    return new Dictionary<string, object>
                    {
                        { "status_code", code },
                        { "user_id", a != null && code == "OK" ? a.UserID : 0 },
                        { "session_key", a != null && code == "OK" ? a.Session : string.Empty },
                        { "unique_id", a != null && code == "OK" ? a.UniqueID : string.Empty },
                        { "mjm_id", a != null ? a.MjmID : string.Empty },
                        { "otp", a != null && code == "NG_LICENSE_AGREEMENT" ? a.AgreeKey : string.Empty },
                    };
                }

                case "account/checkNickname":
                {
                    return new Dictionary<string, object> { { "is_valid", NicknameFree(q["nickname"] ?? string.Empty) } };
                }

                case "account/findInitAvatar":
                {
                    int type = ParseInt(q["character_type"]);
                    var avatar = InitAvatar(type);
                    avatar["image"] = string.Format("http://{0}/avatar_image/init/{1}_0.png", ctx.Request.Url.Authority, type);
                    return new Dictionary<string, object> { { "avatars", new object[] { avatar } } };
                }

                case "account/createPlayData":
                {
                    Account a;
                    if (!accounts.TryGetValue(q["mjm_id"] ?? string.Empty, out a) || a.Password != q["password"])
                    {
                        return new Dictionary<string, object> { { "is_success", false }, { "enable_fox", false } };
                    }
                    var p = new PlayData
                    {
                        Nickname = q["nickname"] ?? string.Empty,
                        Region = ParseInt(q["region"]),
                        CharaID = ParseInt(q["character_type"]),
                        Bronze = NewAccountBronze,
                    };
                    foreach (var key in new[] { "frame_id", "back_id", "head_id", "acce_id", "face_id", "deco_id", "outer_id", "inner_id", "surface_id", "character_item_id", "voice_item_id" })
                    {
                        p.Equip[key] = ParseLong(q[key]);
                    }
                    a.Play = p;
                    Console.WriteLine("account/createPlayData: {0}, {1}, region {2}, character type {3}", a.MjmID, p.Nickname, p.Region, p.CharaID);
                    a.LicenseAgreed = true; // the sign-up shows the licence and goes on only once it is agreed
                    return new Dictionary<string, object> { { "is_success", true }, { "enable_fox", false } };
                }

                // ---- after login: the session cookie names the account ----
                case "login/postLogin":
                {
                    me = SessionAccount(ctx);
                    if (me == null) return Unauthorized(out status);
                    var p = me.Play;
                    var r = new Dictionary<string, object>
                    {
                        { "status_code", p == null ? "OK_NO_PLAYDATA" : "OK" },
                        { "nickname", p == null ? string.Empty : p.Nickname },
                        { "area_details_id", p == null ? 0 : p.Region },
                        { "chara_id", p == null ? 0 : p.CharaID },
                        { "play_count", p == null ? 0 : p.PlayCount },
                        { "game_id", 0 },
                        { "game_server", 0 },
                        { "game_mode", 0 },
                    };
                    foreach (var key in new[] { "frame_id", "back_id", "head_id", "acce_id", "face_id", "deco_id", "outer_id", "inner_id", "surface_id", "character_item_id", "voice_item_id" })
                    {
                        long v = 0;
                        if (p != null) p.Equip.TryGetValue(key, out v);
                        r["equip_" + key] = v;
                    }
                    return r;
                }

                case "login/licenseAgreement2":
                {
                    // Sent before any session, with the agree key ("otp") that the refused login handed out.
                    string key = q["otp"] ?? string.Empty;
                    foreach (var a in accounts.Values)
                    {
                        if (key.Length == 0 || a.AgreeKey != key) continue;
                        a.LicenseAgreed = true;
                        a.AgreeKey = null;
                        return new Dictionary<string, object> { { "status_code", "OK" } };
                    }
                    return new Dictionary<string, object> { { "status_code", "NG" } };
                }

                case "login/stamp":
                case "login/newAccountStamp":
                    me = SessionAccount(ctx);
                    if (me == null) return Unauthorized(out status);
                    return LoginStamp(me, path == "login/newAccountStamp", ctx);
                case "login_stamp/image.png":
                    return LoginStampImage(q);
                case "keepalive/index":
                    me = SessionAccount(ctx);
                    if (me == null) return Unauthorized(out status);
                    return new Dictionary<string, object> { { "status_code", "OK" } };

                // ---- before or after login: no session needed ----
                case "event/getEventInfo":
                    // The event that --events runs (Events.cs); else none: no current event, no announcements, no event downloads.
                    return EventInfo(ctx) ?? new Dictionary<string, object> { { "current_event", null }, { "announce", new object[0] }, { "download", new object[0] } };

                case "event/" + SpecialModeArt:
                case "event/" + SpecialModeArt + ".txt":
                    return EventFile(path);

                case "config/getDownloadList":
                    // Delivery files to fetch at boot: none.
                    return new Dictionary<string, object> { { "status_code", "OK" }, { "download_list", new object[0] }, { "use_unity_http_download", false } };

                case "userdata/getNews":
                    // The news ticker: no news; ask again in 180 seconds.
                    return new Dictionary<string, object> { { "news_text", string.Empty }, { "news_timeout", 180 } };

                case "config/getAssetBundleSoundList":
                    // The asset file list asked for by list_type (BUNDLE_FILE_LIST, BGM_FILE_LIST, ...): the voice and BGM data with --voices,
                    // the win-effect data with --win-effects (Shops.cs), else empty.
                    return ItemDataList(q["list_type"], AssetFileList(q["list_type"]));

                // ---- after login ----
                case "playdata/getPlaydata":
                {
                    me = SessionAccount(ctx);
                    if (me == null) return Unauthorized(out status);
                    var p = me.Play ?? new PlayData();
                    Console.WriteLine("playdata/getPlaydata: {0}, chips {1}, medals {2}/{3}/{4}", me.MjmID, p.Chip, p.Bronze, p.Silver, p.GoldMedal);
                    return new Dictionary<string, object>
                    {
                        { "dani4ma", p.Dani4 }, { "dani3ma", p.Dani3 }, { "dani_exp4ma", p.DaniExp4 }, { "dani_exp3ma", p.DaniExp3 },
                        { "rating4ma", p.Rating4 }, { "rating3ma", p.Rating3 },
                        { "mj_chip_num", p.Chip }, { "mj_gold_num", p.Gold },
                        { "bronze_medal", p.Bronze }, { "silver_medal", p.Silver }, { "gold_medal", p.GoldMedal },
                        { "member_rank", p.MemberRank }, { "mileage", p.Mileage },
                        { "official_account_type", 0 },
                        { "league_data_4ma", League(p.League4) }, { "league_data_3ma", League(p.League3) },
                    };
                }

                case "playdata/gameModeSetting":
                {
                    me = SessionAccount(ctx);
                    if (me == null) return Unauthorized(out status);
                    // Free play (multi, PV), the rank and event modes, four- and three-player; the charge grows with the rule's length.
                    var list = new List<object>();
                    foreach (int mode in OpenGameModes(ctx))
                    {
                        bool sanma = mode % 10 == 2;
                        bool hanchan = mode % 10 == 3 || sanma;
                        list.Add(new Dictionary<string, object>
                        {
                            { "mode", mode }, { "deposit", hanchan ? 200 : 100 }, { "rate", 1 }, { "fee", hanchan ? 20 : 10 },
                            { "open", true }, { "open_slowtable", false }, { "can_use_card_item", mode / 100 == 1 },
                            { "config_hash", "mode" + mode },
                        });
                    }
                    // Main menu buttons: the modes of the client's Menu.MainModeType, as the server keeps them.
                    var menu = new List<object>();
                    foreach (var m in mainModes)
                    {
                        menu.Add(new Dictionary<string, object> { { "menu_id", m.Key }, { "open", m.Value } });
                    }
                    return new Dictionary<string, object>
                    {
                        { "setting_list", list }, { "menu_button_status", menu },
                        { "beginner_guide", me.Play == null || me.Play.PlayCount == 0 },
                        { "dani_mode_requirement", string.Empty }, { "joukyu_mode_requirement", string.Empty },
                    };
                }

                case "playdata/getSpecialMode":
                    me = SessionAccount(ctx);
                    if (me == null) return Unauthorized(out status);
                    // What the event of --events schedules (Events.cs); else no special, event C/D or double-up mode.
                    return SpecialModeList(ctx) ?? new Dictionary<string, object> { { "special_mode_list", new object[0] } };

                case "playdata/applyResult":
                    me = SessionAccount(ctx);
                    if (me == null) return Unauthorized(out status);
                    // No tournament result waits to be applied.
                    return new Dictionary<string, object> { { "status_code", "OK" } };

                case "playdata/sendPlayLog":
                    me = SessionAccount(ctx);
                    if (me == null) return Unauthorized(out status);
                    return new Dictionary<string, object> { { "status_code", "OK" } };

                case "report/index":
                    me = SessionAccount(ctx);
                    if (me == null) return Unauthorized(out status);
                    if (me.Play != null) me.Play.ReportCount++;
                    // the games against the CPUs that the client counted (its only report of them)
                    Console.WriteLine("report/index: {0}, cpu games {1}, offline cpu games {2}", me.MjmID, q["cpu_game_count"], q["offline_cpu_game_count"]);
                    return new Dictionary<string, object> { { "next_report_count", me.Play != null ? me.Play.ReportCount : 0 }, { "clear_ok", true } };

                case "report/mem_warn":
                    me = SessionAccount(ctx);
                    if (me == null) return Unauthorized(out status);
                    return new Dictionary<string, object> { { "status_code", "OK" } };

                case "user_customize/getUserEquipBgm":
                case "user_customize/getUserEquipPaiColor":
                case "user_customize/getUserEquipAgariEffect":
                case "user_customize/updateEquipBgmList":
                case "user_customize/updateEquipPaiColor":
                case "user_customize/updateEquipAgariEffect":
                case "user_customize/moveItem":
                case "user_customize/getCardItems":
                    return ItemLocationRequest(path, q, ctx, out status);

                case "userdata/countMail":
                    me = SessionAccount(ctx);
                    if (me == null) return Unauthorized(out status);
                    // The server keeps no mail box: nothing unread.
                    return new Dictionary<string, object> { { "is_success", true }, { "mail_num", 0 } };

                case "payment/status":
                    me = SessionAccount(ctx);
                    if (me == null) return Unauthorized(out status);
                    // No shop behind this server: purchasing is closed, no campaign.
                    return new Dictionary<string, object> { { "status", false } };

                case "userdata/uploadAvatar":
                    me = SessionAccount(ctx);
                    if (me == null) return Unauthorized(out status);
                    if (upload != null && upload.Length > 0) me.AvatarImage = upload;
                    if (me.Play != null)
                    {
                        // The avatar sent becomes the equipped one: its character type and the item id of each slot.
                        me.Play.CharaID = ParseInt(q["chara_id"]);
                        foreach (var key in new[] { "frame_id", "back_id", "head_id", "acce_id", "face_id", "deco_id", "outer_id", "inner_id", "surface_id", "character_item_id", "voice_item_id" })
                        {
                            me.Play.Equip[key] = ParseLong(q[key]);
                        }
                    }
                    PrintEquipped(me, path);
                    return new Dictionary<string, object> { { "status_code", "OK" }, { "is_success", me.Play != null } };

                case "userdata/downloadAvatar":
                {
                    me = SessionAccount(ctx);
                    if (me == null) return Unauthorized(out status);
                    // Another player's picture when user_id names one, else the caller's own; the uploaded PNG, else one made from the user id.
                    Account who = me;
                    int uid = ParseInt(q["user_id"]);
                    if (uid != 0)
                    {
                        who = null;
                        foreach (var a in accounts.Values) if (a.UserID == uid) who = a;
                        if (who == null) return new byte[0];
                    }
                    return who.AvatarImage ?? Png.Solid(128, 128, (uint)who.UserID);
                }

                case "avatar_parts/downloadAvatarParts":
                {
                    me = SessionAccount(ctx);
                    if (me == null) return Unauthorized(out status);
                    // A tar of the part's textures: "item_<id>_<category>.png" (the client draws a part's layers by the name's
                    // third piece, here the category, as the avatar's layers are ordered) and its name-plate version "…_name.png".
                    string id = "item_" + (q["item_id"] ?? "0") + "_" + ParseInt(q["item_category"]);
                    uint seed = (uint)ParseLong(q["item_id"]) * 2654435761u + (uint)ParseInt(q["item_category"]);
                    return Tar.Make(new[] { id + ".png", id + "_name.png" }, new[] { Png.Solid(64, 64, seed), Png.Solid(64, 16, seed ^ 0xffffff) });
                }

                case "avatar_parts/downloadPaiColorInfo":
                {
                    me = SessionAccount(ctx);
                    if (me == null) return Unauthorized(out status);
                    // A tar holding the tile colour number of the item as text: the item id's last two digits.
                    long item = ParseLong(q["item_id"]);
                    return Tar.Make(new[] { item + ".txt" }, new[] { Encoding.ASCII.GetBytes((item % 100).ToString()) });
                }

                // ---- test scenes: item locations, the items in one, the equipped items ----
                case "user_customize/getItemLocations":
                {
                    me = SessionAccount(ctx);
                    if (me == null) return Unauthorized(out status);
                    var items = ItemsOf(me.Play);
                    var list = new List<object>();
                    foreach (var loc in locationTypes)
                    {
                        list.Add(new Dictionary<string, object>
                        {
                            { "id", loc }, { "location_type", loc }, { "capacity", LocationCapacity },
                            { "use_count", items.FindAll(i => i.Location == loc).Count },
                            { "insert_time", "2015-01-01 00:00:00" }, { "update_time", "2015-01-01 00:00:00" },
                        });
                    }
                    PrintLocations(me);
                    return new Dictionary<string, object> { { "locationList", list } };
                }

                case "user_customize/getLocationItems":
                {
                    me = SessionAccount(ctx);
                    if (me == null) return Unauthorized(out status);
                    // The location's items of the category that the character type may equip, oldest first or (order 1) newest first.
                    int loc = ParseInt(q["location"]), category = ParseInt(q["item_category"]), chara = ParseInt(q["character_type"]);
                    var found = LocationItems(me.Play, loc, category, chara);
                    if (q["order"] == "1") found.Reverse();
                    int index = Math.Max(0, ParseInt(q["index"])), count = Math.Max(0, Math.Min(ParseInt(q["count"]), found.Count - index));
                    var list = new List<object>();
                    foreach (var i in found.GetRange(Math.Min(index, found.Count), count)) list.Add(OwnedItemJson(i, me.Play));
                    return new Dictionary<string, object> { { "itemList", list }, { "totalCount", found.Count } };
                }

                case "user_customize/getEquipItems":
                {
                    me = SessionAccount(ctx);
                    if (me == null) return Unauthorized(out status);
                    // The owned items whose ids the equipped avatar names.
                    var list = new List<object>();
                    foreach (var i in ItemsOf(me.Play)) if (me.Play.Equip.ContainsValue(i.ID)) list.Add(ItemJson(i, me.Play));
                    PrintEquipped(me, path);
                    return new Dictionary<string, object> { { "itemList", list }, { "chara_id", me.Play == null ? 0 : me.Play.CharaID } };
                }

                case "user_customize/getDefaultItems": return DefaultItems(q, ctx, out status);
                case "medal_exchange/index": return ShopArticles(q, ctx, out status);
                case "medal_exchange/buyItem": return ExchangeArticles(q, ctx, out status);
                case "medal_exchange/getShopIcon": return ShopIcon(q, ctx, out status);
                case "change_nickname/getChangeNicknameInfo": return NicknameChangeInfo(ctx, out status);
                case "change_nickname/changeNickname": return ChangeNickname(q, ctx, out status);

                case "logout/index":
                    me = SessionAccount(ctx);
                    if (me == null) return Unauthorized(out status);
                    sessions.Remove(me.Session);
                    me.Session = null;
                    return new Dictionary<string, object> { { "status_code", "OK" } };

                // ---- menu pages: purchase products, Shop, mode pages, item headers, online play ----
                case "payment/productList":
                    // Asked before and after login; no shop behind this server (payment/status): no product is sold.
                    return new Dictionary<string, object> { { "product_list", new object[0] } };

                case "medal_exchange/shop":
                {
                    me = SessionAccount(ctx);
                    if (me == null) return Unauthorized(out status);
                    var list = new List<object>();
                    foreach (var shop in shops)
                    {
                        list.Add(new Dictionary<string, object>
                        {
                            { "shop_id", shop.Item1 }, { "shop_name", shop.Item2 }, { "shop_type", shop.Item3 }, { "shop_currency", shop.Item4 },
                            { "shop_url", shop.Item5 }, { "shop_hash", "shop" + shop.Item1 },
                        });
                    }
                    return new Dictionary<string, object> { { "list_size", list.Count }, { "shop_list", list } };
                }

                case "playdata/getModeData":
                {
                    me = SessionAccount(ctx);
                    if (me == null) return Unauthorized(out status);
                    // The data of the mode page (mainmenu_mode): the account holds no play ticket and plays in its leagues;
                    // the tournament page (Menu.MainModeType.TournamentV2) gets the tournaments that the server holds.
                    var p = me.Play ?? new PlayData();
                    var r = new Dictionary<string, object>
                    {
                        { "ticket_num", 0 }, { "can_use_ticket", true },
                        { "league_data_4ma", League(p.League4) }, { "league_data_3ma", League(p.League3) },
                    };
                    if (ParseInt(q["mainmenu_mode"]) == 11)
                    {
                        r["tournament_v2_ton_data"] = AccountTournament(tournaments[0], p);
                        r["tournament_v2_san_data"] = AccountTournament(tournaments[1], p);
                    }
                    EventModeData(ctx, q, p, r);
                    return r;
                }

                case "user_customize/getItemHeader":
                {
                    me = SessionAccount(ctx);
                    if (me == null) return Unauthorized(out status);
                    // The header of an item the account owns; any other item is not found.
                    long item = ParseLong(q["item_id"]);
                    var owned = ItemsOf(me.Play).Find(i => i.ID == item);
                    if (owned != null) return OwnedItemJson(owned, me.Play);
                    status = 404;
                    return new Dictionary<string, object> { { "error_message", "no such item: " + item } };
                }

                case "playdata/playAuth":
                {
                    me = SessionAccount(ctx);
                    if (me == null) return Unauthorized(out status);
                    // A play starts when the account has the chips that the mode's deposit asks for.
                    // A private room's key (group_key) must be a kept room's (PrivateRoom.cs), which the answer gives.
                    var p = me.Play;
                    string code = p == null ? "ERROR_STATUS" : p.Chip < ParseInt(q["deposit"]) ? "NG_CHIP" : "OK";
                    if (code == "OK" && q["tournament_id_v2"] != null) code = TournamentPlayCode(p, q);
                    Dictionary<string, object> room = null;
                    if (code == "OK" && q["group_key"] != null) code = RoomPlayAuth(q["group_key"], out room);
                    code = EventPlayAuth(ctx, q, code);
                    if (code == "OK") p.PlaySerial = RandomText(12);
                    var answer = new Dictionary<string, object>
                    {
                        { "is_success", code == "OK" }, { "status_code", code }, { "play_serial", code == "OK" ? p.PlaySerial : string.Empty },
                        { "server_time", DateTimeOffset.UtcNow.ToUnixTimeSeconds() }, { "rand_id", random.Next() },
                        { "app_config", new Dictionary<string, object> { { "motion_skip", 0 }, { "disconnect_check_interval", 0 } } },
                        { "play_count", p != null ? p.PlayCount : 0 }, { "ipaddress", ctx.Request.Url.Host },
                        { "matching_param", new Dictionary<string, object> { { "now_chain_of_win", 0 } } },
                    };
                    if (room != null) answer["group_match_info"] = room;
                    return answer;
                }

                case "playdata/getGroupInfo":
                    return GetGroupInfo(q, ctx, out status);

                case "playdata/playCancel":
                {
                    me = SessionAccount(ctx);
                    if (me == null) return Unauthorized(out status);
                    // Cancels the play that playdata/playAuth authorized; with none there is nothing to cancel.
                    bool playing = me.Play != null && me.Play.PlaySerial != null;
                    if (playing) me.Play.PlaySerial = null;
                    return new Dictionary<string, object> { { "status_code", playing ? "OK" : "ERROR_STATUS" } };
                }

                case "playdata/tournamentV2BuyEntryTicket":
                case "playdata/tournamentV2SpendEntryTicket":
                case "playdata/tournamentV2SelectPro":
                    return TournamentEntry(path, q, ctx, out status);

                // ---- casino: the casino menu, a play's auth, end and cancel; the casino server stand-in
                // reads the funds of the play it is given (by its auth key) and settles them when the play ends ----
                case "casino_menu/get":
                {
                    me = SessionAccount(ctx);
                    if (me == null) return Unauthorized(out status);
                    var p = me.Play ?? new PlayData();
                    var modes = new List<object>();
                    foreach (var m in CasinoModes)
                    {
                        modes.Add(new Dictionary<string, object> { { "mode_id", m[0] }, { "game_id", m[1] }, { "rule_id", m[2] }, { "priority", m[3] }, { "config_hash", "casino" + m[0] } });
                    }
                    return new Dictionary<string, object>
                    {
                        { "casino_playdata", new Dictionary<string, object> { { "level", p.CasinoLevel } } },
                        { "casino_chip_gold_data", CasinoFunds(p) },
                        { "casino_mode_list", modes },
                    };
                }

                case "casino_play/auth":
                {
                    me = SessionAccount(ctx);
                    if (me == null) return Unauthorized(out status);
                    // A mode of the menu with its config hash opens a play; the casino server is reached at this server's address.
                    int mode = ParseInt(q["mode_id"]);
                    bool known = me.Play != null && Array.Exists(CasinoModes, m => m[0] == mode) && q["config_hash"] == "casino" + mode;
                    if (known) me.Play.CasinoAuthKey = RandomText(40);
                    return new Dictionary<string, object>
                    {
                        { "auth_ok", known }, { "message", known ? string.Empty : "このゲームは現在遊べません。" },
                        { "auth_key", known ? me.Play.CasinoAuthKey : string.Empty }, { "matching_server_host", ctx.Request.Url.Authority },
                    };
                }

                case "casino_play/end":
                case "casino_play/cancel":
                {
                    me = SessionAccount(ctx);
                    if (me == null) return Unauthorized(out status);
                    // end: the key that the casino server handed back at the play's end closes the play; cancel drops the open play.
                    bool ok = me.Play != null && me.Play.CasinoAuthKey != null && (path == "casino_play/cancel" || q["auth_key"] == me.Play.CasinoAuthKey);
                    if (ok) me.Play.CasinoAuthKey = null;
                    if (ok) Console.WriteLine("casino play {0}: gold {1}, chips {2}, casino chips {3}", path.Substring(12), me.Play.Gold, me.Play.Chip, me.Play.CasinoChip);
                    return new Dictionary<string, object> { { path == "casino_play/end" ? "end_ok" : "cancel_ok", ok } };
                }

                case "casino_server/funds":
                case "casino_server/settle":
                {
                    // From the casino server stand-in: the open play named by auth_key; settle writes the funds it ends with.
                    PlayData p = null;
                    foreach (var a in accounts.Values) if (a.Play != null && a.Play.CasinoAuthKey != null && a.Play.CasinoAuthKey == q["auth_key"]) p = a.Play;
                    if (p == null) { status = 404; return new Dictionary<string, object> { { "error_message", "no such casino play" } }; }
                    if (path == "casino_server/settle")
                    {
                        p.Gold = ParseInt(q["gold"]); p.Chip = ParseInt(q["chip"]); p.CasinoChip = ParseInt(q["casino_chip"]);
                    }
                    var funds = CasinoFunds(p);
                    funds["level"] = p.CasinoLevel;
                    return funds;
                }
            }
            status = 404;
            return new Dictionary<string, object> { { "error_message", "unknown api: " + path } };
        }

        /// <summary>The first avatar offered for a character type: item ids derived from the type, and no voice item.</summary>
        static Dictionary<string, object> InitAvatar(int type)
        {
            long b = 1000 * (type + 1);
            return new Dictionary<string, object>
            {
                { "frame_id", b + 1 }, { "back_id", b + 2 }, { "head_id", b + 3 }, { "acce_id", b + 4 },
                { "face_id", b + 5 }, { "deco_id", b + 6 }, { "outer_id", b + 7 }, { "inner_id", b + 8 },
                // no voice item (0): the character type's own voice, which the client has; an item voice is a download
                { "surface_id", b + 9 }, { "character_item_id", b + 10 }, { "voice_item_id", 0 },
            };
        }

        // ---- test scenes: the items a player owns ----
        // Item ids follow InitAvatar: 1000 * (character type + 1) + slot, slots 1-9 the avatar's parts (categories Waku, BG,
        // Head, Acce, Face, Deco, Outer, Inner, Surface), 10 the character and 11 the voice of that type.
        const int Closet = 1, CharaSelector = 5, VoiceSelector = 6, LocationCapacity = 100;
        static readonly int[] slotCategory = { 0, 0, 1, 2, 3, 4, 5, 6, 7, 16, 17, 18 };
        static readonly int[] characterTypes = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 30 };

        static int ItemCategory(long id) { int slot = (int)(id % 1000); return slot >= 1 && slot <= 11 ? slotCategory[slot] : -1; }
        static int ItemCharacter(long id) { return (int)(id / 1000) - 1; }
        /// <summary>
        /// The character types that may equip the item: its own type for a head or an inner (each character's own, as the
        /// client's item code holds them), any for the other parts (common to all characters), a character or a voice.
        /// </summary>
        static long EquipBit(long id) { int c = ItemCategory(id); return c == 2 || c == 7 ? 1L << ItemCharacter(id) : 0x3FFFL | 1L << 30; }

        /// <summary>
        /// The player's items, made on the first request: the parts of the avatar chosen at registration in the closet, and
        /// the selectors' characters and voices, one of each character type.
        /// </summary>
        static List<OwnedItem> ItemsOf(PlayData p)
        {
            if (p == null) return new List<OwnedItem>();
            if (p.Items != null) return p.Items;
            p.Items = new List<OwnedItem>();
            foreach (var key in new[] { "frame_id", "back_id", "head_id", "acce_id", "face_id", "deco_id", "outer_id", "inner_id", "surface_id" })
            {
                long id;
                if (p.Equip.TryGetValue(key, out id) && ItemCategory(id) >= 0) p.Items.Add(new OwnedItem { ID = id, Location = Closet });
            }
            foreach (int type in characterTypes)
            {
                p.Items.Add(new OwnedItem { ID = 1000 * (type + 1) + 10, Location = CharaSelector });
                p.Items.Add(new OwnedItem { ID = 1000 * (type + 1) + 11, Location = VoiceSelector });
            }
            NewAccountSelectors(p);
            for (int n = 0; n < p.Items.Count; n++) p.Items[n].Uid = n + 1;
            return p.Items;
        }

        /// <summary>An owned item as the client reads it: its item type, and the item's data under item_data.</summary>
        static Dictionary<string, object> ItemJson(OwnedItem item, PlayData p)
        {
            int category = ItemCategory(item.ID), type = ItemCharacter(item.ID);
            string name = (category == 17 ? "Character " : category == 18 ? "Voice " : "Part ") + item.ID;
            var data = new Dictionary<string, object>
            {
                { "id", item.ID }, { "uitem_uid", item.Uid }, { "category", category }, { "name_j", name }, { "kana", name },
                { "rare", 0 }, { "description_j", name + " (character type " + type + ")" }, { "selling_price", 0 }, { "tradein_price", 0 },
                { "tradein_ok", 0 }, { "present_ok", 0 }, { "version", 1 }, { "update_time", "2015-01-01 00:00:00" }, { "is_gold", false },
                { "equip_bit", EquipBit(item.ID) }, { "conflict_categories_bit", 0 }, { "character_type", type },
                { "voice_type", type >= 0 && type <= 13 ? type + 1 : 0 },
            };
            return new Dictionary<string, object> { { "item_type", category == 17 ? 6 : category == 18 ? 7 : 1 }, { "item_data", data } };
        }

        static string RandomText(int length)
        {
            const string chars = "abcdefghjkmnpqrstuvwxyz23456789";
            var sb = new StringBuilder();
            for (int i = 0; i < length; i++) sb.Append(chars[random.Next(chars.Length)]);
            return sb.ToString();
        }

        static int ParseInt(string s) { int v; return int.TryParse(s, out v) ? v : 0; }
        static long ParseLong(string s) { long v; return long.TryParse(s, out v) ? v : 0; }

        // ---- add-on resources: the files of the folder given by --addons ----
        static string addonFolder;

        /// <summary>A line "checksum<TAB>size<TAB>version/name" per file of the add-on folder, its version being its checksum, so that a changed file is listed at a new path.</summary>
        static byte[] AddonFileList()
        {
            var list = new StringBuilder();
            string[] files = addonFolder != null ? Directory.GetFiles(addonFolder) : new string[0];
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                byte[] data = File.ReadAllBytes(file);
                list.AppendFormat("{0:x16}\t{1}\t{0:x16}/{2}\n", AddonChecksum(data), data.Length, Path.GetFileName(file));
            }
            return Encoding.UTF8.GetBytes(list.ToString());
        }

        /// <summary>The add-on file at "version/name", as the list gives it; null when the folder has no such file at that version.</summary>
        static byte[] AddonFile(string versionAndName)
        {
            string[] parts = versionAndName.Split('/');
            if (addonFolder == null || parts.Length != 2) return null;
            string file = Path.Combine(addonFolder, parts[1]);
            if (!File.Exists(file)) return null;
            byte[] data = File.ReadAllBytes(file);
            return AddonChecksum(data).ToString("x16") == parts[0] ? data : null;
        }

        /// <summary>The checksum the client checks a downloaded file with: the bytes summed, each shifted by 0, 8, ... 56 bits in turn.</summary>
        static ulong AddonChecksum(byte[] data)
        {
            ulong sum = 0;
            for (int i = 0; i < data.Length; i++) sum += (ulong)data[i] << (8 * (i % 8));
            return sum;
        }

        // ---- menu pages ----
        /// <summary>The game modes that the server opens (their numbers, as MJM.GameModeUtil numbers them).</summary>
        static readonly int[] gameModes = { 211, 212, 241, 242, 243, 111, 112, 113, 131, 132, 133, 141, 142, 143 };

        /// <summary>The client's main menu modes (Menu.MainModeType) and whether each is open; the reserved ids are not modes.</summary>
        static readonly SortedDictionary<int, bool> mainModes = new SortedDictionary<int, bool>
        {
            { 0, true }, { 1, true }, { 2, true }, { 4, true }, { 5, true }, { 6, true }, { 7, true },
            { 9, true }, { 10, true }, { 11, true }, { 12, true }, { 13, true },
        };

        /// <summary>
        /// The shops: id, name, type (MJM.Item.ShopType: 2 medal exchange, 7 tile colours; the others Shops.cs), currency
        /// (ShopCurrency: 1 medals, 3 gold), web address (a page of the server's site, with its query).
        /// </summary>
        static readonly (int, string, int, int, string)[] shops =
        {
            (1, "メダル交換所", 2, 1, string.Empty), (PaiColorShop, "牌カラー交換所", 7, 1, string.Empty),
            (WebShop, "Webショップ", 3, 3, "webshop_view/index?shop_id=" + WebShop), (NoahOffer, "オファー", 4, 0, string.Empty),
            (NicknameShop, "ニックネーム変更", 6, 3, string.Empty), (AgariEffectShop, "アガリ演出交換所", 8, 1, string.Empty),
        };

        /// <summary>The tournaments (four-player, three-player): id, season, game mode number, stage (Tournament.StageID), days left.</summary>
        static readonly (int, int, int, int, int)[] tournaments = { (1, 1, 111, 1, 7), (2, 1, 112, 1, 7) };

        /// <summary>A tournament as the mode page shows it to an account that has not entered: its stage open, entry for one ticket.</summary>
        static Dictionary<string, object> Tournament((int, int, int, int, int) t)
        {
            return new Dictionary<string, object>
            {
                { "schedule", new Dictionary<string, object>
                    {
                        { "tournament_id", t.Item1 }, { "season_num", t.Item2 }, { "game_mode", t.Item3 }, { "stage_num", t.Item4 },
                        { "is_stage_finished", false }, { "remain_day", "あと" + t.Item5 + "日" }, { "period_of_stage_str", string.Empty },
                        { "pro_user_id_list", new int[0] },
                    } },
                { "user_data", new Dictionary<string, object> { { "results", new int[0] }, { "entry_status", 1 } } },
                { "entry_ticket_data", new Dictionary<string, object>
                    {
                        { "need_ticket_num", 1 }, { "user_ticket_num", 0 }, { "sell_ticket_num", 0 }, { "total_ticket_price", 0 },
                    } },
                { "select_pro_data", new Dictionary<string, object> { { "pro_list", new object[0] }, { "is_available_select", false }, { "selected_user_id", 0 } } },
            };
        }

        /// <summary>A league standing: its grade, neither promoted nor demoted.</summary>
        static Dictionary<string, object> League(string grade)
        {
            return new Dictionary<string, object> { { "grade", grade }, { "promotion", false }, { "demotion", false } };
        }

        /// <summary>A plain web page (the server's pages are not rebuilt): its path, the account that the query's user_id names, and the query.</summary>
        static string Page(string path, NameValueCollection q)
        {
            var sb = new StringBuilder();
            sb.AppendFormat("<html><head><title>{0}</title></head><body><h1>{0}</h1>", WebUtility.HtmlEncode(path));
            foreach (var a in accounts.Values)
            {
                if (a.Play != null && a.UserID.ToString() == q["user_id"]) sb.AppendFormat("<p>{0}</p>", WebUtility.HtmlEncode(a.Play.Nickname));
            }
            foreach (string key in q.AllKeys) sb.AppendFormat("<p>{0} = {1}</p>", WebUtility.HtmlEncode(key), WebUtility.HtmlEncode(q[key]));
            return sb.Append("</body></html>").ToString();
        }

        // ---- casino ----
        /// <summary>The casino menu's modes: mode id, game (MJM.Casino.CasinoGame), rule (SlotRule / PokerRule), priority.</summary>
        static readonly int[][] CasinoModes =
        {
            new[] { 1, 1, 1, 1 }, new[] { 2, 1, 2, 2 }, new[] { 3, 1, 3, 3 }, new[] { 4, 1, 4, 4 },
            new[] { 5, 2, 2, 5 }, new[] { 6, 2, 1, 6 }, new[] { 7, 3, 1, 7 },
        };

        static Dictionary<string, object> CasinoFunds(PlayData p)
        {
            return new Dictionary<string, object> { { "gold", p.Gold }, { "chip", p.Chip }, { "casino_chip", p.CasinoChip } };
        }
    }

    /// <summary>Writes PNG pictures (8-bit RGBA, no filter) of one colour.</summary>
    static class Png
    {
        static readonly uint[] crcTable = MakeCrcTable();

        static uint[] MakeCrcTable()
        {
            var t = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                t[n] = c;
            }
            return t;
        }

        static uint Crc(byte[] data, int start, int length)
        {
            uint c = 0xFFFFFFFFu;
            for (int i = start; i < start + length; i++) c = crcTable[(c ^ data[i]) & 0xFF] ^ (c >> 8);
            return c ^ 0xFFFFFFFFu;
        }

        static void BigEndian(Stream s, uint v)
        {
            s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v);
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            BigEndian(s, (uint)data.Length);
            var typed = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type, 0, 4, typed, 0);
            Array.Copy(data, 0, typed, 4, data.Length);
            s.Write(typed, 0, typed.Length);
            BigEndian(s, Crc(typed, 0, typed.Length));
        }

        /// <summary>A width x height picture filled with the colour taken from seed's low three bytes (opaque).</summary>
        public static byte[] Solid(int width, int height, uint seed)
        {
            byte r = (byte)(seed >> 16), g = (byte)(seed >> 8), b = (byte)seed;
            var raw = new byte[height * (1 + width * 4)];
            for (int y = 0; y < height; y++)
            {
                int row = y * (1 + width * 4);
                raw[row] = 0;
                for (int x = 0; x < width; x++)
                {
                    int i = row + 1 + x * 4;
                    raw[i] = r; raw[i + 1] = g; raw[i + 2] = b; raw[i + 3] = 255;
                }
            }
            byte[] compressed;
            using (var ms = new MemoryStream())
            {
                using (var z = new System.IO.Compression.ZLibStream(ms, System.IO.Compression.CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);
                compressed = ms.ToArray();
            }
            using (var png = new MemoryStream())
            {
                png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
                var ihdr = new MemoryStream();
                BigEndian(ihdr, (uint)width); BigEndian(ihdr, (uint)height);
                ihdr.WriteByte(8); ihdr.WriteByte(6); ihdr.WriteByte(0); ihdr.WriteByte(0); ihdr.WriteByte(0);
                Chunk(png, "IHDR", ihdr.ToArray());
                Chunk(png, "IDAT", compressed);
                Chunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }
    }

    /// <summary>Writes plain ustar archives, as the client's tar reader takes them.</summary>
    static class Tar
    {
        const int Block = 512;

        static void Octal(byte[] h, int offset, int length, long value)
        {
            string text = Convert.ToString(value, 8).PadLeft(length - 1, '0');
            Encoding.ASCII.GetBytes(text, 0, length - 1, h, offset);
            h[offset + length - 1] = 0;
        }

        public static byte[] Make(string[] names, byte[][] contents)
        {
            using (var ms = new MemoryStream())
            {
                for (int n = 0; n < names.Length; n++)
                {
                    var h = new byte[Block];
                    Encoding.ASCII.GetBytes(names[n], 0, Math.Min(names[n].Length, 99), h, 0);
                    Octal(h, 100, 8, Convert.ToInt64("644", 8));
                    Octal(h, 108, 8, 0);
                    Octal(h, 116, 8, 0);
                    Octal(h, 124, 12, contents[n].Length);
                    Octal(h, 136, 12, 0);
                    h[156] = (byte)'0';
                    Encoding.ASCII.GetBytes("ustar", 0, 5, h, 257);
                    h[262] = 0;
                    h[263] = (byte)'0'; h[264] = (byte)'0';
                    for (int i = 148; i < 156; i++) h[i] = (byte)' ';
                    long sum = 0;
                    foreach (byte x in h) sum += x;
                    Octal(h, 148, 7, sum);
                    h[155] = (byte)' ';
                    ms.Write(h, 0, Block);
                    ms.Write(contents[n], 0, contents[n].Length);
                    int pad = (Block - contents[n].Length % Block) % Block;
                    ms.Write(new byte[pad], 0, pad);
                }
                ms.Write(new byte[Block * 2], 0, Block * 2);
                return ms.ToArray();
            }
        }
    }
}
