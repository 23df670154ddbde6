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
    class Account
    {
        public string MjmID;
        public string Password;
        public int UserID;
        public string UniqueID;
        public string DeviceKey;
        public bool LicenseAgreed = true;
        public PlayData Play;   // null until account/createPlayData
        public string Session;  // the session cookie value given at the first login
    }

    /// <summary>The play data created by account/createPlayData.</summary>
    class PlayData
    {
        public string Nickname;
        public int Region;
        public int CharaID;
        public Dictionary<string, long> Equip = new Dictionary<string, long>();
        public int PlayCount;
    }

    static class Program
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
                Console.Error.WriteLine("usage: GameServer <port>");
                return 2;
            }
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
                NameValueCollection q = ReadQuery(ctx.Request);
                int status;
                object body;
                lock (gate)
                {
                    body = Handle(path, q, ctx, out status);
                }
                Console.WriteLine("{0} {1} -> {2}", ctx.Request.HttpMethod, path, status);
                byte[] bytes = body as byte[] ?? Encoding.UTF8.GetBytes(JsonSerializer.Serialize(body));
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = body is byte[] ? "application/octet-stream" : "application/json; charset=utf-8";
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

        static object Handle(string path, NameValueCollection q, HttpListenerContext ctx, out int status)
        {
            status = 200;
            Account me;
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
                    };
                }

                case "account/checkNickname":
                {
                    string nick = q["nickname"] ?? string.Empty;
                    bool taken = false;
                    foreach (var a in accounts.Values)
                    {
                        if (a.Play != null && a.Play.Nickname == nick) { taken = true; }
                    }
                    return new Dictionary<string, object> { { "is_valid", nick.Trim().Length > 0 && nick.Length <= 8 && !taken } };
                }

                case "account/findInitAvatar":
                {
                    int type = ParseInt(q["character_type"]);
                    return new Dictionary<string, object> { { "avatars", new object[] { InitAvatar(type) } } };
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
                    };
                    foreach (var key in new[] { "frame_id", "back_id", "head_id", "acce_id", "face_id", "deco_id", "outer_id", "inner_id", "surface_id", "character_item_id", "voice_item_id" })
                    {
                        p.Equip[key] = ParseLong(q[key]);
                    }
                    a.Play = p;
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
                    me = SessionAccount(ctx);
                    if (me == null) return Unauthorized(out status);
                    me.LicenseAgreed = true;
                    return new Dictionary<string, object> { { "status_code", "OK" } };

                case "login/stamp":
                case "login/newAccountStamp":
                case "keepalive/index":
                    me = SessionAccount(ctx);
                    if (me == null) return Unauthorized(out status);
                    return new Dictionary<string, object> { { "status_code", "OK" } };

                case "logout/index":
                    me = SessionAccount(ctx);
                    if (me == null) return Unauthorized(out status);
                    sessions.Remove(me.Session);
                    me.Session = null;
                    return new Dictionary<string, object> { { "status_code", "OK" } };
            }
            status = 404;
            return new Dictionary<string, object> { { "error_message", "unknown api: " + path } };
        }

        /// <summary>The first avatar offered for a character type: item ids derived from the type.</summary>
        static Dictionary<string, object> InitAvatar(int type)
        {
            long b = 1000 * (type + 1);
            return new Dictionary<string, object>
            {
                { "frame_id", b + 1 }, { "back_id", b + 2 }, { "head_id", b + 3 }, { "acce_id", b + 4 },
                { "face_id", b + 5 }, { "deco_id", b + 6 }, { "outer_id", b + 7 }, { "inner_id", b + 8 },
                { "surface_id", b + 9 }, { "character_item_id", b + 10 }, { "voice_item_id", b + 11 },
            };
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
    }
}
