// Part of the server stand-in (stubs/GameServer): the item pages' requests (My items, the Shop's medal, tile-colour and win-effect exchanges) and the voice items' voice data.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;

namespace GameServer
{
    partial class PlayData
    {
        public string ExchangeToken;   // handed out with the medal exchange's last page of articles, taken back by an exchange
    }

    static partial class Program
    {
        /// <summary>
        /// user_customize/getDefaultItems: what a character type wears where nothing else is equipped, from the first
        /// avatar that account/findInitAvatar offers for it (master items, no uid of the account's): its frame and
        /// background, and its head and inner, the parts that each character must wear (a special character wears
        /// neither). The other parts have no default: they may be left off.
        /// </summary>
        static object DefaultItems(NameValueCollection q, HttpListenerContext ctx, out int status)
        {
            status = 200;
            Account me = SessionAccount(ctx);
            if (me == null) return Unauthorized(out status);
            int type = ParseInt(q["character_type"]);
            var list = new List<object>();
            foreach (int slot in type == 30 ? new[] { 1, 2 } : new[] { 1, 2, 3, 8 })
                list.Add(ItemJson(new OwnedItem { ID = 1000 * (type + 1) + slot }, me.Play));
            return new Dictionary<string, object> { { "itemList", list } };
        }

        // ---- the medal exchange ----
        /// <summary>What an article costs: bronze medals (the exchange's currency, ShopCurrency 1).</summary>
        const int ArticleBronze = 10;

        /// <summary>
        /// The articles of the medal exchange in a category for a character type: that part of each character type's
        /// first avatar, as account/findInitAvatar offers them, that the character type may wear.
        /// </summary>
        static List<OwnedItem> Articles(int category, int chara)
        {
            int slot = Array.IndexOf(slotCategory, category, 1);
            var list = new List<OwnedItem>();
            foreach (int type in characterTypes)
            {
                long id = 1000 * (type + 1) + slot;
                if (slot > 0 && slot <= 9 && (EquipBit(id) & (1L << chara)) != 0) list.Add(new OwnedItem { ID = id });
            }
            return list;
        }

        // ---- the tile-colour exchange (the Shop's second shop) ----
        /// <summary>
        /// The tile colours: item ids 19100 + the colour's number (1 to 5; 0 is the tiles' own colour), that number being the
        /// id's last two digits as avatar_parts/downloadPaiColorInfo gives it; no part's id (their last three digits are 1 to
        /// 11). Category 19 (ItemCategory.PaiColor), item type 11 (TreasureItemType.PaiColor), kept in the tile-colour
        /// selector (ItemLocationType 8).
        /// </summary>
        const int PaiColorShop = 2, PaiColorCategory = 19, PaiColorSelector = 8;
        static readonly long[] paiColors = { 19101, 19102, 19103, 19104, 19105 };

        /// <summary>The tile-colour exchange's articles: the tile colours that the account doesn't hold (an exchanged one leaves the list).</summary>
        static List<OwnedItem> PaiColorArticles(PlayData p, int category)
        {
            var list = new List<OwnedItem>();
            foreach (long id in paiColors)
                if (category == PaiColorCategory && !ItemsOf(p).Exists(i => i.ID == id)) list.Add(new OwnedItem { ID = id });
            return list;
        }

        /// <summary>An item as the client reads it: a tile colour as such, any other as ItemJson gives it.</summary>
        static Dictionary<string, object> ArticleJson(OwnedItem item, PlayData p)
        {
            var json = ItemJson(item, p);
            if (Array.IndexOf(agariEffects, item.ID) >= 0) return AgariEffectJson(json, item.ID);
            if (Array.IndexOf(paiColors, item.ID) < 0) return json;
            var data = (Dictionary<string, object>)json["item_data"];
            string name = "Tile colour " + item.ID % 100;
            data["category"] = PaiColorCategory;
            data["name_j"] = data["kana"] = name;
            data["description_j"] = name;
            data.Remove("character_type");
            data.Remove("voice_type");
            json["item_type"] = 11;
            return json;
        }

        static Dictionary<string, object> Medals(PlayData p, string when)
        {
            return new Dictionary<string, object>
            {
                { when + "_bronze_medal", p.Bronze }, { when + "_silver_medal", p.Silver }, { when + "_gold_medal", p.GoldMedal },
            };
        }

        /// <summary>
        /// medal_exchange/index: a page of the shop's articles of the category for the character type (the tile-colour
        /// exchange's: its tile colours; the win-effect exchange's: its win effects), each with its medal price, and the
        /// exchange token that an exchange from this page is sent with.
        /// </summary>
        static object ShopArticles(NameValueCollection q, HttpListenerContext ctx, out int status)
        {
            status = 200;
            Account me = SessionAccount(ctx);
            if (me == null) return Unauthorized(out status);
            if (me.Play == null || !Array.Exists(shops, s => s.Item1.ToString() == q["shop_id"] && "shop" + s.Item1 == q["shop_hash"]))
            {
                status = 404;
                return new Dictionary<string, object> { { "error_message", "no such shop: " + q["shop_id"] } };
            }
            var found = q["shop_id"] == PaiColorShop.ToString() ? PaiColorArticles(me.Play, ParseInt(q["item_category"]))
                : q["shop_id"] == AgariEffectShop.ToString() ? AgariEffectArticles(me.Play, ParseInt(q["item_category"]))
                : Articles(ParseInt(q["item_category"]), ParseInt(q["character_type"]));
            if (q["order"] == "1") found.Reverse();
            int index = Math.Min(Math.Max(0, ParseInt(q["index"])), found.Count), count = Math.Max(0, Math.Min(ParseInt(q["count"]), found.Count - index));
            var list = new List<object>();
            foreach (var article in found.GetRange(index, count))
            {
                var price = new Dictionary<string, object> { { "bronze_medal", ArticleBronze }, { "silver_medal", 0 }, { "gold_medal", 0 } };
                list.Add(new Dictionary<string, object> { { "medal_price", price }, { "item_data", ArticleJson(article, me.Play) } });
            }
            me.Play.ExchangeToken = RandomText(16);
            Console.WriteLine("medal_exchange/index: {0}, shop {1}, category {2}: {3} articles, {4} bronze medals each; the account's {5} bronze, {6} silver, {7} gold",
                me.MjmID, q["shop_id"], q["item_category"], found.Count, ArticleBronze, me.Play.Bronze, me.Play.Silver, me.Play.GoldMedal);
            return new Dictionary<string, object> { { "itemList", list }, { "totalCount", found.Count }, { "token", me.Play.ExchangeToken } };
        }

        /// <summary>
        /// medal_exchange/buyItem: the articles named are exchanged when the token is the last page's, the closet has
        /// room (parts) and the account's medals pay them all; they go into the closet (a tile colour into the tile-colour
        /// selector, a win effect into the win-effect selector) and the medals are taken. Otherwise nothing changes and the
        /// answer gives the cause.
        /// </summary>
        static object ExchangeArticles(NameValueCollection q, HttpListenerContext ctx, out int status)
        {
            status = 200;
            Account me = SessionAccount(ctx);
            if (me == null) return Unauthorized(out status);
            var p = me.Play;
            var ids = new List<long>();
            foreach (string id in (q["item_ids"] ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)) ids.Add(ParseLong(id));
            bool paiColor = q["shop_id"] == PaiColorShop.ToString(), agariEffect = q["shop_id"] == AgariEffectShop.ToString();
            bool known = p != null && ids.Count > 0 && Array.Exists(shops, s => s.Item1.ToString() == q["shop_id"] && "shop" + s.Item1 == q["shop_hash"])
                && ids.TrueForAll(id => paiColor ? PaiColorArticles(p, PaiColorCategory).Exists(a => a.ID == id)
                    : agariEffect ? AgariEffectArticles(p, AgariEffectCategory).Exists(a => a.ID == id)
                    : ItemCategory(id) >= 0 && ItemCategory(id) < 17 && Array.IndexOf(characterTypes, ItemCharacter(id)) >= 0);
            int bronze = ArticleBronze * ids.Count;
            string cause = !known ? "Unknown" : q["exchange_token"] != p.ExchangeToken ? "TOKEN_DIFFER"
                : !paiColor && !agariEffect && ItemsOf(p).FindAll(i => i.Location == Closet).Count + ids.Count > LocationCapacity ? "OVER_CAPACITY"
                : p.Bronze < bronze ? "MEDAL_NOT_ENOUGH" : null;
            Console.WriteLine("medal_exchange/buyItem: {0}, items {1} for {2} bronze medals, the account's {3} bronze, {4} silver, {5} gold -> {6}",
                me.MjmID, string.Join(" ", ids), bronze, p == null ? 0 : p.Bronze, p == null ? 0 : p.Silver, p == null ? 0 : p.GoldMedal, cause ?? "SUCCESS");
            if (cause != null) return new Dictionary<string, object> { { "response_code", "ERROR" }, { "cause", cause } };
            var r = Medals(p, "before");
            p.Bronze -= bronze;
            var bought = new List<object>();
            foreach (long id in ids)
            {
                var item = new OwnedItem { ID = id, Location = paiColor ? PaiColorSelector : agariEffect ? AgariEffectSelector : Closet, Uid = p.Items.Count + 1 };
                p.Items.Add(item);
                bought.Add(ArticleJson(item, p));
            }
            foreach (var after in Medals(p, "after")) r[after.Key] = after.Value;
            r["response_code"] = "SUCCESS";
            r["item_list"] = bought;
            return r;
        }

        // ---- the voice data (--voices): the special voices of the voice items, as the client downloads them ----
        /// <summary>Set by --voices: the asset bundle list offers the voice data.</summary>
        static bool voiceData;
        static readonly Dictionary<string, byte[]> voiceBundles = new Dictionary<string, byte[]>();

        /// <summary>
        /// The voice data's asset bundles, by file name, as the client keeps them (a bundle is a zip archive of its
        /// assets): the voice list "vla_537" (its asset, the file list of each voice's bundle), and for each voice item
        /// (1000 * (character type + 1) + 11) the bundle "vc&lt;id&gt;" of its one voice, a silent clip (the sound is not
        /// in the repository).
        /// </summary>
        static Dictionary<string, byte[]> VoiceBundles()
        {
            if (voiceBundles.Count > 0) return voiceBundles;
            var list = new StringBuilder();
            foreach (int type in characterTypes)
            {
                string name = "vc" + (1000 * (type + 1) + 11);
                byte[] bundle = Zip(name + "_1.wav", SilentWav());
                voiceBundles[name + ".Android.unity3d"] = bundle;
                list.AppendFormat("AssetName: {0}\nFileSize: {1}\nAssets:\n- Assets/SP_VOICE/VOICE/{0}_1.wav\n", name, bundle.Length);
            }
            voiceBundles["vla_537.Android.unity3d"] = Zip("vla_537.txt", Encoding.UTF8.GetBytes(list.ToString()));
            return voiceBundles;
        }

        /// <summary>
        /// config/getAssetBundleSoundList: with --voices, the asset bundle list (BUNDLE_FILE_LIST) offers the voice data,
        /// a line "checksum&lt;TAB&gt;size&lt;TAB&gt;sp_voice/Android/name" a bundle, and with --win-effects the win-effect data
        /// (Shops.cs); the other lists are empty (no asset).
        /// </summary>
        static byte[] AssetFileList(string listType)
        {
            var list = new StringBuilder();
            if (voiceData && listType == "BUNDLE_FILE_LIST")
                foreach (var bundle in VoiceBundles()) list.AppendFormat("{0:x16}\t{1}\tsp_voice/Android/{2}\n", AddonChecksum(bundle.Value), bundle.Value.Length, bundle.Key);
            return Encoding.UTF8.GetBytes(list.Append(listType == "BUNDLE_FILE_LIST" ? AgariEffectFileList() : "").ToString());
        }

        /// <summary>A voice data bundle at "sp_voice/Android/name", as the list gives it; null when --voices is off or there is none.</summary>
        static byte[] VoiceFile(string path)
        {
            byte[] bundle;
            return voiceData && path.StartsWith("sp_voice/Android/") && VoiceBundles().TryGetValue(path.Substring(17), out bundle) ? bundle : null;
        }

        static byte[] Zip(string name, byte[] content) { return Zip((name, content)); }

        /// <summary>A WAVE file of half a second of silence (8 kHz, mono, 16 bits).</summary>
        static byte[] SilentWav()
        {
            const int rate = 8000, size = rate; // 4000 samples of 2 bytes
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + size); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
            w.Write(Encoding.ASCII.GetBytes("data")); w.Write(size); w.Write(new byte[size]);
            return ms.ToArray();
        }

        /// <summary>Prints what the account's avatar wears: its character type and the item id of each slot.</summary>
        static void PrintEquipped(Account a, string path)
        {
            if (a.Play == null) return;
            var sb = new System.Text.StringBuilder();
            foreach (var key in new[] { "frame_id", "back_id", "head_id", "acce_id", "face_id", "deco_id", "outer_id", "inner_id", "surface_id", "character_item_id", "voice_item_id" })
            {
                long id;
                a.Play.Equip.TryGetValue(key, out id);
                sb.Append(' ').Append(key.Substring(0, key.Length - 3)).Append(' ').Append(id);
            }
            Console.WriteLine("{0}: {1}, character type {2};{3}", path, a.MjmID, a.Play.CharaID, sb);
        }
    }
}
