/*
 * Value types for shops. ShopData describes one shop and converts to and from a Hashtable.
 * MedalExchangeShopPrice holds a bronze, silver and gold cost and checks whether another medal
 * price covers it, and MedalExchangeShopProduct pairs such a price with the treasure it buys.
 */
using System.Collections;
using System.Collections.Generic;

namespace MJM.Item
{
    public struct ShopData
    {
        public readonly uint ShopID;
        public readonly string Name;
        public readonly ShopType Type;
        public readonly ShopCurrency Currency;
        public readonly string Url;
        public readonly string Hash;

        public ShopData(uint id, string name, ShopType type, ShopCurrency currency, string url, string hash)
        {
            this.ShopID = id;
            this.Name = name;
            this.Type = type;
            this.Currency = currency;
            this.Url = url;
            this.Hash = hash;
        }

        public static ShopData CreateEmpty()
        {
            return new ShopData(0, string.Empty, ShopType.Unknown, ShopCurrency.Unknown, string.Empty, string.Empty);
        }

        /// <summary>
        /// Strings are compared with String.CompareTo, which is culture-sensitive. This instance's
        /// Name, Url and Hash must be non-null or the call throws; CreateEmpty meets that by using
        /// empty strings.
        /// </summary>
        public bool IsSameShopData(ShopData other)
        {
            return ShopID == other.ShopID
                && Name.CompareTo(other.Name) == 0
                && Type == other.Type
                && Currency == other.Currency
                && Url.CompareTo(other.Url) == 0
                && Hash.CompareTo(other.Hash) == 0;
        }

        #region JSON

        public Hashtable ToJSONObject()
        {
            Hashtable json = new Hashtable();
            // ShopID and the two enums are stored as int; CreateFromJSONObject reads them back
            // through JSONUtil and casts them again.
            json.Add("ShopID", (int)ShopID);
            json.Add("Name", Name);
            json.Add("Type", (int)Type);
            json.Add("Currency", (int)Currency);
            json.Add("Url", Url);
            json.Add("Hash", Hash);

            return json;
        }

        public static ShopData CreateFromJSONObject(Hashtable json)
        {
            // A null table and any exception while reading the fields both return the CreateEmpty
            // value, never a partly filled one.
            if (json == null)
            {
                return CreateEmpty();
            }

            try
            {
                uint id = (uint)JSONUtil.GetNumberFromJSON(json, "ShopID");
                string name = JSONUtil.GetStringFromJSON(json, "Name");
                ShopType type = (ShopType)(int)JSONUtil.GetNumberFromJSON(json, "Type");
                ShopCurrency currency = (ShopCurrency)(int)JSONUtil.GetNumberFromJSON(json, "Currency");
                string url = JSONUtil.GetStringFromJSON(json, "Url");
                string hash = JSONUtil.GetStringFromJSON(json, "Hash");

                return new ShopData(id, name, type, currency, url, hash);
            }
            catch
            {
                return CreateEmpty();
            }
        }

        #endregion

    }

    public struct MedalExchangeShopPrice : IMedalPrice, IPrice
    {
        /// <summary>
        /// Null in a default-initialized struct, including new MedalExchangeShopPrice() with no
        /// arguments, since that does not call the constructor with optional parameters; the
        /// indexer then reports 0 for every kind.
        /// </summary>
        private readonly Dictionary<MedalKind, int> counts;

        public MedalExchangeShopPrice(int bronze = 0, int silver = 0, int gold = 0)
        {
            counts = new Dictionary<MedalKind, int>();
            counts.Add(MedalKind.Bronze, bronze);
            counts.Add(MedalKind.Silver, silver);
            counts.Add(MedalKind.Gold, gold);
        }

        public int this[MedalKind kind]
        {
            get
            {
                if (counts != null && counts.ContainsKey(kind))
                {
                    return counts[kind];
                }

                return 0;
            }
        }

        /// <summary>
        /// This value is the cost and the argument is what is held. It returns true only if the
        /// argument is an IMedalPrice with at least as many of each kind. Example: a cost of 0
        /// bronze, 2 silver and 1 gold against 5, 2 and 0 fails on gold.
        /// </summary>
        public bool Enough(IPrice price)
        {
            IMedalPrice medal = price as IMedalPrice;
            if (medal == null)
            {
                return false;
            }

            return (medal[MedalKind.Gold] >= this[MedalKind.Gold])
                && (medal[MedalKind.Silver] >= this[MedalKind.Silver])
                && (medal[MedalKind.Bronze] >= this[MedalKind.Bronze]);
        }
    }

    public struct MedalExchangeShopProduct
    {
        public readonly MedalExchangeShopPrice Price;
        public readonly ITreasureData Product;

        public MedalExchangeShopProduct(MedalExchangeShopPrice price, ITreasureData product)
        {
            this.Price = price;
            this.Product = product;
        }
    }
}
