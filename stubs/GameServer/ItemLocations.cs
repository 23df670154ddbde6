// Part of the server stand-in (stubs/GameServer): My items' other locations: the garage, the temporary box, the
// card binder and the BGM, tile-colour and win-effect selectors; the equipped BGM, tile colour and win effect; items moved
// between locations; the BGM items' data (with --voices). The win effects and their data are the win-effect exchange's (Shops.cs).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Text;

namespace GameServer
{
    partial class PlayData
    {
        /// <summary>The equipped BGM of the 8 rule kinds (BgmSetListManager's set lists): in-game and reach item ids by turns; 0 the default.</summary>
        public long[] Bgm = new long[16];
    }

    static partial class Program
    {
        /// <summary>The bronze medals that a new account is given (start option --medals N); none by default.</summary>
        internal static int NewAccountBronze;

        // The locations (MJM.Item.ItemLocationType) that every account has, one each, as getItemLocations lists them: the
        // closet and the character and voice selectors first, then the others by their type. A location's id is its type.
        const int Garage = 2, Temporary = 3, CardBinder = 4, BgmSelector = 7;
        static readonly int[] locationTypes = { Closet, CharaSelector, VoiceSelector, Garage, Temporary, CardBinder, BgmSelector, PaiColorSelector, AgariEffectSelector };

        // The selectors' items besides characters and voices: id = category * 1000 + 100 + n, as the tile colours (19101 ... 19105)
        // and the win effects (20101 ...): BGM items (ItemCategory.BGM 8, TreasureItemType.BGM 8). A new account holds one, as it
        // holds a character and a voice of each character type.
        const int BgmCategory = 8;
        static readonly long[] newAccountSelectorItems = { BgmCategory * 1000 + 101 };

        static void ItemLocationOptions(string[] args)
        {
            int at = Array.IndexOf(args, "--medals");
            if (at > 0 && at + 1 < args.Length) NewAccountBronze = ParseInt(args[at + 1]);
        }

        /// <summary>The category of a selector's item (BGM, tile colour, win effect), else -1.</summary>
        static int SelectorCategory(long id) { return id % 1000 > 100 ? (int)(id / 1000) : -1; }

        static int SelectorOf(long id) { int c = SelectorCategory(id); return c == BgmCategory ? BgmSelector : c == PaiColorCategory ? PaiColorSelector : AgariEffectSelector; }

        /// <summary>What a new account holds in the selectors besides its characters and voices (ItemsOf).</summary>
        static void NewAccountSelectors(PlayData p)
        {
            foreach (long id in newAccountSelectorItems) p.Items.Add(new OwnedItem { ID = id, Location = SelectorOf(id) });
        }

        /// <summary>
        /// user_customize/getLocationItems: the location's items of the category that the character type may equip (a part), or
        /// of the category (a selector's item); the temporary box's items, whatever the category (its page sends the head).
        /// </summary>
        static List<OwnedItem> LocationItems(PlayData p, int loc, int category, int chara)
        {
            return ItemsOf(p).FindAll(i => i.Location == loc && (loc == Temporary || SelectorCategory(i.ID) == category
                || ItemCategory(i.ID) == category && (EquipBit(i.ID) & (1L << chara)) != 0));
        }

        /// <summary>An owned item as the client reads it: a BGM item as such, any other as ArticleJson gives it.</summary>
        static Dictionary<string, object> OwnedItemJson(OwnedItem item, PlayData p)
        {
            if (SelectorCategory(item.ID) != BgmCategory) return ArticleJson(item, p);
            var json = ItemJson(item, p);
            var data = (Dictionary<string, object>)json["item_data"];
            string name = "BGM " + item.ID % 100;
            data["category"] = BgmCategory;
            data["name_j"] = data["kana"] = data["description_j"] = name;
            data.Remove("character_type");
            data.Remove("voice_type");
            json["item_type"] = 8;
            return json;
        }

        /// <summary>The equips and moves of My items' pages, for a session's account.</summary>
        static object ItemLocationRequest(string path, NameValueCollection q, HttpListenerContext ctx, out int status)
        {
            status = 200;
            Account me = SessionAccount(ctx);
            if (me == null) return Unauthorized(out status);
            PlayData p = me.Play ?? new PlayData();
            switch (path)
            {
                case "user_customize/getUserEquipBgm":
                {
                    var sets = new List<object>();
                    for (int i = 0; i < 8; i++) sets.Add(new Dictionary<string, object> { { "bgm_default", p.Bgm[2 * i] }, { "reach_default", p.Bgm[2 * i + 1] } });
                    Console.WriteLine("{0}: {1}, in-game/reach BGM of the 8 rule kinds: {2}", path, me.MjmID, BgmText(p.Bgm));
                    return new Dictionary<string, object> { { "equipBgmList", sets } };
                }
                case "user_customize/getUserEquipPaiColor":
                case "user_customize/getUserEquipAgariEffect":
                {
                    int id = path.EndsWith("PaiColor") ? p.PaiColorItem : p.AgariEffectItem;
                    Console.WriteLine("{0}: {1}, item {2}", path, me.MjmID, id);
                    return new Dictionary<string, object> { { "item_id", id } };
                }
                case "user_customize/updateEquipBgmList":
                {
                    // set_list: the 8 set lists, ";" between them, each "in-game,reach" item ids (0 the default BGM).
                    var ids = new long[16];
                    string[] sets = (q["set_list"] ?? string.Empty).Split(';');
                    for (int i = 0; i < 8 && i < sets.Length; i++)
                    {
                        string[] pair = sets[i].Split(',');
                        for (int k = 0; k < 2 && k < pair.Length; k++) ids[2 * i + k] = ParseLong(pair[k]);
                    }
                    bool held = sets.Length == 8 && ids.All(id => id == 0 || Holds(p, id, BgmSelector));
                    if (held) p.Bgm = ids;
                    Console.WriteLine("{0}: {1}, {2} -> {3}", path, me.MjmID, BgmText(ids), held ? "equipped" : "refused: a BGM that the account doesn't hold");
                    return new Dictionary<string, object> { { "is_success", held }, { "msg", held ? string.Empty : "no such BGM" } };
                }
                case "user_customize/updateEquipPaiColor":
                case "user_customize/updateEquipAgariEffect":
                {
                    // The selector's item (0: the client's default) is equipped when the account holds it there.
                    bool paiColor = path.EndsWith("PaiColor");
                    int id = ParseInt(q["item_id"]);
                    bool held = id == 0 || Holds(p, id, paiColor ? PaiColorSelector : AgariEffectSelector);
                    if (held && paiColor) p.PaiColorItem = id;
                    else if (held) p.AgariEffectItem = id;
                    Console.WriteLine("{0}: {1}, item {2} -> {3}", path, me.MjmID, id, held ? "equipped" : "refused: not held");
                    return new Dictionary<string, object> { { "is_success", held }, { "msg", held ? string.Empty : "no such item" } };
                }
                case "user_customize/moveItem":
                {
                    string code = MoveItem(p, ParseInt(q["src"]), ParseInt(q["dst"]), ParseLong(q["uid"]));
                    Console.WriteLine("{0}: {1}, item uid {2} from location {3} to {4} -> {5}", path, me.MjmID, q["uid"], q["src"], q["dst"], code);
                    return new Dictionary<string, object> { { "response_code", code } };
                }
                default: // user_customize/getCardItems: the card binder holds no card (nothing gives one)
                    Console.WriteLine("{0}: {1}, 0 cards", path, me.MjmID);
                    return new Dictionary<string, object> { { "itemList", new object[0] }, { "totalCount", 0 }, { "exist_used", false }, { "equip_card_uid", 0 } };
            }
        }

        static readonly string[] locationNames = { null, "closet", "garage", "temporary box", "card binder", "character selector", "voice selector", "BGM selector", "tile-colour selector", "win-effect selector" };

        /// <summary>Prints what the account holds in each location, as getItemLocations lists them.</summary>
        static void PrintLocations(Account me)
        {
            var items = ItemsOf(me.Play);
            Console.WriteLine("user_customize/getItemLocations: {0}, {1}", me.MjmID,
                string.Join(", ", locationTypes.Select(loc => locationNames[loc] + " " + items.Count(i => i.Location == loc))));
        }

        static bool Holds(PlayData p, long id, int loc) { return ItemsOf(p).Exists(i => i.ID == id && i.Location == loc); }

        static string BgmText(long[] bgm)
        {
            var sets = new List<string>();
            for (int i = 0; i < 8; i++) sets.Add(bgm[2 * i] + "/" + bgm[2 * i + 1]);
            return string.Join(" ", sets);
        }

        /// <summary>
        /// user_customize/moveItem (MoveItemResponseCode): a part moves between the closet and the garage, or out of the temporary
        /// box into one of them, while the destination has room.
        /// </summary>
        static string MoveItem(PlayData p, int src, int dst, long uid)
        {
            if (Array.IndexOf(locationTypes, src) < 0 || Array.IndexOf(locationTypes, dst) < 0) return "E_LOCATION_NOT_FOUND";
            if (src == dst) return "E_SAME_SRC_AND_DST";
            if (src == CardBinder) return "E_SRC_IS_CARDBINDER";
            var item = ItemsOf(p).Find(i => i.Uid == uid && i.Location == src);
            if (item == null) return "E_ITEM_NOT_FOUND";
            if (ItemCategory(item.ID) < 0 || ItemCategory(item.ID) > 16 || (dst != Closet && dst != Garage)) return "E_LOCATION_INCOMPATIBLE";
            if (ItemsOf(p).Count(i => i.Location == dst) >= LocationCapacity) return "E_DST_LOCATION_FULL";
            item.Location = dst;
            return "SUCCESS";
        }

        // ---- the BGM items' data (--voices), as the client downloads it ----
        static readonly Dictionary<string, byte[]> itemDataBundles = new Dictionary<string, byte[]>();

        /// <summary>
        /// The data of the BGM items that new accounts hold, by path: the BGM list "bla_537" (the file list of each BGM's
        /// bundle; a header list, fetched at each login, so under HeaderList/ with its checksum as version) and the bundle
        /// "ba&lt;id&gt;" of a BGM item, one silent clip, under bgm_item/Android/ (the BGM_FILE_LIST). A bundle is a zip archive of its assets.
        /// </summary>
        static Dictionary<string, byte[]> ItemDataBundles()
        {
            if (itemDataBundles.Count > 0) return itemDataBundles;
            var bgm = new StringBuilder();
            foreach (long id in newAccountSelectorItems)
            {
                string name = "ba" + id;
                byte[] bundle = Zip(name + ".wav", SilentWav());
                itemDataBundles["bgm_item/Android/" + name + ".Android.unity3d"] = bundle;
                bgm.AppendFormat("AssetName: {0}\nFileSize: {1}\nAssets:\n- Assets/BGM_ITEM/BGM/{0}.wav\n", name, bundle.Length);
            }
            byte[] bgmList = Zip("bla_537.txt", Encoding.UTF8.GetBytes(bgm.ToString()));
            itemDataBundles[string.Format("bgm_item/Android/HeaderList/bla_537.{0:x16}.Android.unity3d", AddonChecksum(bgmList))] = bgmList;
            return itemDataBundles;
        }

        /// <summary>
        /// config/getAssetBundleSoundList: the asset file list (as AssetFileList gives it) and, with --voices, the BGM_FILE_LIST's
        /// lines "checksum&lt;TAB&gt;size&lt;TAB&gt;path" of the BGM data.
        /// </summary>
        static byte[] ItemDataList(string listType, byte[] list)
        {
            var lines = new StringBuilder(Encoding.UTF8.GetString(list));
            if (voiceData && listType == "BGM_FILE_LIST")
                foreach (var bundle in ItemDataBundles()) lines.AppendFormat("{0:x16}\t{1}\t{2}\n", AddonChecksum(bundle.Value), bundle.Value.Length, bundle.Key);
            return Encoding.UTF8.GetBytes(lines.ToString());
        }

        /// <summary>A bundle of the BGM data at its path (after uploads/resource/); null when it is not offered or there is none.</summary>
        static byte[] ItemDataFile(string path)
        {
            byte[] bundle;
            return voiceData && ItemDataBundles().TryGetValue(path, out bundle) ? bundle : null;
        }
    }
}
