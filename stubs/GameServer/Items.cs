// Part of the server stand-in (stubs/GameServer): the item pages' requests (My items, the Shop's medal exchange).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;

namespace GameServer
{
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
