// Part of the server stand-in (stubs/GameServer): the login stamp cards (login/stamp, login/newAccountStamp).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Security.Cryptography;

namespace GameServer
{
    partial class PlayData
    {
        public DateTime StampDay;            // the server's day of the last stamp given (at that day's first login)
        public bool NewAccountStamped;       // the new-account card's stamp, given at the account's first login
        public int StampCount;               // the stamps given on the login card; after its last day a new card starts
    }

    static partial class Program
    {
        // A card's days, each naming its rewards: (TreasureItemType, what, how many). MJChip (3): chips; Medal (4): the
        // medal (MedalKind: 1 bronze, 2 silver, 3 gold); CustomizeItem (1): the part of the account's character type in
        // that slot (as InitAvatar numbers them: 3 the head), into the closet.
        static readonly (int, int, int)[][] newAccountCard = { new[] { (3, 0, 500), (4, 1, 5), (1, 3, 1) } };
        static readonly (int, int, int)[][] loginCard =
        {
            new[] { (3, 0, 100) }, new[] { (4, 1, 2) }, new[] { (3, 0, 200) }, new[] { (4, 2, 1) }, new[] { (3, 0, 300), (4, 3, 1) },
        };

        /// <summary>
        /// The day's stamp, at the account's first login of the server's day: the new-account card at its first login
        /// (login/newAccountStamp), the login card's next day at the first login of any later day (login/stamp). The
        /// day's rewards go into the account, and the answer holds the card (each day's picture, the stamps received)
        /// and the rewards with what the account has of each after them; with no stamp, status_code alone.
        /// </summary>
        static object LoginStamp(Account me, bool newAccount, HttpListenerContext ctx)
        {
            var answer = new Dictionary<string, object> { { "status_code", "OK" } };
            PlayData p = me.Play;
            if (p == null || p.StampDay == DateTime.Now.Date || p.NewAccountStamped == newAccount) return answer;
            p.StampDay = DateTime.Now.Date;
            var card = newAccount ? newAccountCard : loginCard;
            int day = newAccount ? 0 : p.StampCount++ % card.Length;
            p.NewAccountStamped = true;
            var days = new List<object>();
            for (int d = 0; d < card.Length; d++)
            {
                string url = string.Format("http://{0}/login_stamp/image.png?card={1}&day={2}", ctx.Request.Url.Authority, newAccount ? "new" : "login", d + 1);
                days.Add(new Dictionary<string, object>
                {
                    { "item_image_url", url }, { "item_image_sha1", Sha1(StampImage(newAccount, d + 1)) }, { "member_rank", 1 }, { "received", d <= day },
                });
            }
            var rewards = new List<object>();
            var given = new List<string>();
            foreach (var r in card[day])
            {
                var reward = new Dictionary<string, object> { { "item_type", r.Item1 }, { "location_id", 0 }, { "location_type", 0 } };
                if (r.Item1 == 3)
                {
                    p.Chip += r.Item3;
                    reward["item_data"] = new Dictionary<string, object> { { "get_chip", r.Item3 }, { "current_chip", p.Chip } };
                    given.Add(string.Format("{0} chips", r.Item3));
                }
                else if (r.Item1 == 4)
                {
                    int now = r.Item2 == 1 ? (p.Bronze += r.Item3) : r.Item2 == 2 ? (p.Silver += r.Item3) : (p.GoldMedal += r.Item3);
                    reward["item_data"] = new Dictionary<string, object> { { "medal_id", r.Item2 }, { "get_medal", r.Item3 }, { "current_medal", now } };
                    given.Add(string.Format("{0} {1} medals", r.Item3, r.Item2 == 1 ? "bronze" : r.Item2 == 2 ? "silver" : "gold"));
                }
                else
                {
                    var items = ItemsOf(p);
                    var item = new OwnedItem { ID = 1000 * (p.CharaID + 1) + r.Item2, Location = Closet, Uid = items.Count == 0 ? 1 : items.Max(i => i.Uid) + 1 };
                    items.Add(item);
                    reward = ItemJson(item, p);
                    reward["location_id"] = Closet;
                    reward["location_type"] = Closet;
                    given.Add(string.Format("item {0} into the closet", item.ID));
                }
                rewards.Add(new Dictionary<string, object> { { "item", reward }, { "treasure_box_kind", 0 } });
            }
            Console.WriteLine("login stamp: {0}, {1} card day {2} of {3}: {4}; chips {5}, medals {6}/{7}/{8}", me.MjmID, newAccount ? "new-account" : "login",
                day + 1, card.Length, string.Join(", ", given), p.Chip, p.Bronze, p.Silver, p.GoldMedal);
            answer["stamp_data"] = new Dictionary<string, object>
            {
                { "stamp_setting", new Dictionary<string, object> { { "base_image_url", string.Empty }, { "base_image_sha1", string.Empty }, { "schedule", string.Empty } } },
                { "item_data_list", days }, { "reward_data_list", rewards },
            };
            return answer;
        }

        /// <summary>A day's picture on a card (login_stamp/image.png?card=new|login&amp;day=N).</summary>
        static byte[] LoginStampImage(NameValueCollection q) { return StampImage(q["card"] == "new", ParseInt(q["day"])); }

        static byte[] StampImage(bool newAccount, int day) { return Png.Solid(64, 64, (uint)(day * 0x2F4F1B + (newAccount ? 0x800000 : 0))); }

        static string Sha1(byte[] data) { return Convert.ToHexString(SHA1.HashData(data)).ToLowerInvariant(); }
    }
}
