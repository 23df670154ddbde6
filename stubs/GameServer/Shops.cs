// Part of the server stand-in (stubs/GameServer): the Shop's other shops (the web shop, the Noah offer, the nickname change, the win-effect exchange) and the win-effect data.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;

namespace GameServer
{
    static partial class Program
    {
        // The shops beside the medal and tile-colour exchanges (their ids; the shops table lists them, Program.cs):
        // the web shop (ShopType 3, a page of the server's site, its address in shop_url), the Noah offer (4, the ad SDK's
        // offers), the nickname change (6, priced in gold, ShopCurrency 3) and the win-effect exchange (8, for medals).
        const int WebShop = 3, NoahOffer = 4, NicknameShop = 5, AgariEffectShop = 6;

        // ---- the nickname change ----
        /// <summary>What a nickname change costs, in gold (the account's mj_gold_num; gold comes from purchases alone).</summary>
        const int NicknamePrice = 500;

        /// <summary>A nickname that the sign-up and the change take: not blank, no account's already.</summary>
        static bool NicknameFree(string nick)
        {
            foreach (var a in accounts.Values)
                if (a.Play != null && a.Play.Nickname == nick) return false;
            return nick.Trim().Length > 0;
        }

        /// <summary>change_nickname/getChangeNicknameInfo: the change's price in gold.</summary>
        static object NicknameChangeInfo(HttpListenerContext ctx, out int status)
        {
            status = 200;
            if (SessionAccount(ctx) == null) return Unauthorized(out status);
            return new Dictionary<string, object> { { "price", NicknamePrice } };
        }

        /// <summary>
        /// change_nickname/changeNickname: the account takes the new nickname when it is free and the account's gold pays
        /// the price, which is taken; otherwise nothing changes. The answer's message says which (the page shows it).
        /// </summary>
        static object ChangeNickname(NameValueCollection q, HttpListenerContext ctx, out int status)
        {
            status = 200;
            Account me = SessionAccount(ctx);
            if (me == null) return Unauthorized(out status);
            var p = me.Play;
            string nick = q["nickname"] ?? string.Empty;
            string cause = p == null ? "NO_PLAYDATA" : !NicknameFree(nick) ? "NICKNAME_INVALID" : p.Gold < NicknamePrice ? "GOLD_NOT_ENOUGH" : null;
            Console.WriteLine("change_nickname/changeNickname: {0}, {1} -> {2} for {3} gold, the account's {4} gold -> {5}",
                me.MjmID, p == null ? "" : p.Nickname, nick, NicknamePrice, p == null ? 0 : p.Gold, cause ?? "CHANGED");
            string message = cause == null ? "ニックネームを変更しました。" : cause == "GOLD_NOT_ENOUGH" ? "ゴールドが足りません。" : "このニックネームは使用できません。";
            if (cause == null)
            {
                p.Gold -= NicknamePrice;
                p.Nickname = nick;
            }
            return new Dictionary<string, object> { { "is_success", cause == null }, { "result_msg", message }, { "after_gold", p == null ? 0 : p.Gold } };
        }

        /// <summary>medal_exchange/getShopIcon: a shop's icon (the web shop's button shows it), a picture made from its id.</summary>
        static object ShopIcon(NameValueCollection q, HttpListenerContext ctx, out int status)
        {
            status = 200;
            if (SessionAccount(ctx) == null) return Unauthorized(out status);
            int id = ParseInt(q["shop_id"]);
            if (Array.Exists(shops, s => s.Item1 == id)) return Png.Solid(64, 64, (uint)id * 2654435761u);
            status = 404;
            return new Dictionary<string, object> { { "error_message", "no such shop: " + q["shop_id"] } };
        }

        // ---- the win-effect exchange ----
        /// <summary>
        /// The win effects: item ids 20100 + the effect's number, category 20 (ItemCategory.AgariEffect), item type 12
        /// (TreasureItemType.AgariEffect), kept in the win-effect selector (ItemLocationType 9). Each one's data is the
        /// bundle "ag&lt;id&gt;" that the asset list agla_537 names (the client reads the item id from the name).
        /// </summary>
        const int AgariEffectCategory = 20, AgariEffectSelector = 9;
        static readonly long[] agariEffects = { 20101, 20102, 20103 };

        /// <summary>The win-effect exchange's articles: the win effects that the account doesn't hold (an exchanged one leaves the list).</summary>
        static List<OwnedItem> AgariEffectArticles(PlayData p, int category)
        {
            var list = new List<OwnedItem>();
            foreach (long id in agariEffects)
                if (category == AgariEffectCategory && !ItemsOf(p).Exists(i => i.ID == id)) list.Add(new OwnedItem { ID = id });
            return list;
        }

        /// <summary>A win effect as the client reads it, from the item json that ItemJson gives.</summary>
        static Dictionary<string, object> AgariEffectJson(Dictionary<string, object> json, long id)
        {
            var data = (Dictionary<string, object>)json["item_data"];
            string name = "Win effect " + id % 100;
            data["category"] = AgariEffectCategory;
            data["name_j"] = data["kana"] = data["description_j"] = name;
            data.Remove("character_type");
            data.Remove("voice_type");
            json["item_type"] = 12;
            return json;
        }

        // ---- the win-effect data (--win-effects): the asset list and each effect's bundle, as the client downloads them ----
        /// <summary>Set by --win-effects: the asset bundle list offers the win-effect data.</summary>
        static bool agariEffectData;
        static readonly Dictionary<string, byte[]> agariEffectBundles = new Dictionary<string, byte[]>();

        /// <summary>
        /// The win-effect data's asset bundles, by file name (zip archives, as the client keeps bundles): for each win effect
        /// the bundle "ag&lt;id&gt;" of its thumbnail and two silent sounds, its win jingle and the win button's sound (the art
        /// and sound are not in the repository), and the asset list "agla_537", which names each bundle's assets.
        /// </summary>
        static Dictionary<string, byte[]> AgariEffectBundles()
        {
            if (agariEffectBundles.Count > 0) return agariEffectBundles;
            var list = new StringBuilder();
            foreach (long id in agariEffects)
            {
                string name = "ag" + id;
                var assets = new[] { "Thumbnail/" + name + ".png", "AgariJingle/Normal/" + name + "_jingle.wav", "AppearSE/Normal/" + name + "_appear.wav" };
                byte[] bundle = Zip(("Assets/AgariEffect/" + assets[0], Png.Solid(64, 64, (uint)id * 2654435761u)),
                    ("Assets/AgariEffect/" + assets[1], SilentWav()), ("Assets/AgariEffect/" + assets[2], SilentWav()));
                agariEffectBundles[name + ".Android.unity3d"] = bundle;
                list.AppendFormat("AssetName: {0}\nFileSize: {1}\nAssets:\n", name, bundle.Length);
                foreach (string asset in assets) list.AppendFormat("- Assets/AgariEffect/{0}\n", asset);
            }
            agariEffectBundles["agla_537.Android.unity3d"] = Zip(("agla_537.txt", Encoding.UTF8.GetBytes(list.ToString())));
            return agariEffectBundles;
        }

        /// <summary>The asset bundle list's lines of the win-effect data (with --win-effects): "checksum&lt;TAB&gt;size&lt;TAB&gt;agari_effect/Android/name".</summary>
        static string AgariEffectFileList()
        {
            var list = new StringBuilder();
            if (agariEffectData)
                foreach (var bundle in AgariEffectBundles()) list.AppendFormat("{0:x16}\t{1}\tagari_effect/Android/{2}\n", AddonChecksum(bundle.Value), bundle.Value.Length, bundle.Key);
            return list.ToString();
        }

        /// <summary>A win-effect bundle at "agari_effect/Android/name", as the list gives it; null when --win-effects is off or there is none.</summary>
        static byte[] AgariEffectFile(string path)
        {
            byte[] bundle;
            return agariEffectData && path.StartsWith("agari_effect/Android/") && AgariEffectBundles().TryGetValue(path.Substring(21), out bundle) ? bundle : null;
        }

        /// <summary>A zip archive of the entries (name, content), the same bytes each time (the checksum stays).</summary>
        static byte[] Zip(params (string, byte[])[] entries)
        {
            using (var ms = new MemoryStream())
            {
                using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                    foreach (var (name, content) in entries)
                    {
                        var entry = zip.CreateEntry(name);
                        entry.LastWriteTime = new DateTimeOffset(2015, 1, 1, 0, 0, 0, TimeSpan.Zero);
                        using (var s = entry.Open()) s.Write(content, 0, content.Length);
                    }
                return ms.ToArray();
            }
        }
    }
}
