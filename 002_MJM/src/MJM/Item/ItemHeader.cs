/*
 * Value types for the item system: ItemHeader holds one item's fixed data and answers equip
 * questions from two bit arrays, ItemLocation describes a storage place, and ItemSort names the
 * list orders. ItemHeader.ToJSONObject writes enums as ints and bit arrays as lists of bools.
 * CreateFromJSONObject reads the same keys back in constructor order. Adding a field means
 * changing the constructor, both JSON methods and the key names together.
 */
using System;
using System.Collections;

namespace MJM.Item
{
	/// <summary>
	/// One customize item as the server describes it (master data plus the per-user uid). Immutable.
	/// ToJSONObject and CreateFromJSONObject use the same keys, for the local header cache.
	/// </summary>
	public struct ItemHeader : ITreasureData, IMasterIDItem
	{
		/// <summary>
		/// Master ID; MasterID returns this for IMasterIDItem.
		/// </summary>
		public readonly uint								ID;
		public readonly ulong								UItemUID;
		public readonly ItemCategory						Category;
		public readonly string								NameJP;
		public readonly string								YomiJP;
		public readonly ItemRarity							Rarity;
		public readonly string								DescriptionJP;
		public readonly int									PurchasePrice;
		public readonly int									SellingPrice;
		public readonly bool								IsNotDisposable;
		public readonly bool								IsPresentOK;
		public readonly int									Version;
		public readonly string								UpdateTime;
		/// <summary>index = CharacterType: true when that character can wear the item</summary>
		public readonly BitArray							EquipableCharacters;
		/// <summary>index = ItemCategory: true when the item cannot be worn with an item of that category</summary>
		public readonly BitArray							ConflictCategories;
		public readonly CharacterType						CharacterType;
		public readonly Sound.CharaVoiceInfo.DefaultVoiceType	DefaultVoiceType;
		public readonly VoiceItemIconType					VoiceItemIconType;
		public readonly bool								IsSpCharPlus;
		public readonly uint								SpCharPlusVoiceID;
		public readonly uint								CopyrightGroupID;
		public readonly string								CopyrightGroupName;

		/// <summary>
		/// Exposed read-only through IsGoldItem and ItemType.
		/// </summary>
		private readonly bool								isGoldItem;
		private readonly TreasureItemType					itemType;

		public ItemHeader(uint id, ulong uItemUID, ItemCategory category, string nameJP, string yomiJP, ItemRarity rarity,
			string descriptionJP, int purchasePrice, int sellingPrice, bool isNotDisposable, bool isPresentOK, int version,
			string updateTime, BitArray equipableCharacters, BitArray conflictCategories, bool isGoldItem,
			CharacterType characterType, Sound.CharaVoiceInfo.DefaultVoiceType defaultVoiceType, VoiceItemIconType voiceItemIconType,
			bool isSpCharPlus, uint spCharPlusVoiceID, uint copyrightGroupID, string copyrightGroupName, TreasureItemType itemType)
		{
			this.ID						= id;
			this.UItemUID				= uItemUID;
			this.Category				= category;
			// Null strings become empty, so readers and ToJSONObject never see null text.
			this.NameJP					= nameJP ?? string.Empty;
			this.YomiJP					= yomiJP ?? string.Empty;
			this.Rarity					= rarity;
			this.DescriptionJP			= descriptionJP ?? string.Empty;
			this.PurchasePrice			= purchasePrice;
			this.SellingPrice			= sellingPrice;
			this.IsNotDisposable		= isNotDisposable;
			this.IsPresentOK			= isPresentOK;
			this.Version				= version;
			this.UpdateTime				= updateTime ?? string.Empty;
			// A null bit array becomes an empty one, which makes CanEquip false and CanEquipWith
			// true for every value.
			this.EquipableCharacters	= equipableCharacters ?? new BitArray(0);
			this.ConflictCategories		= conflictCategories ?? new BitArray(0);
			this.isGoldItem				= isGoldItem;
			this.CharacterType			= characterType;
			this.DefaultVoiceType		= defaultVoiceType;
			this.VoiceItemIconType		= voiceItemIconType;
			this.IsSpCharPlus			= isSpCharPlus;
			this.SpCharPlusVoiceID		= spCharPlusVoiceID;
			this.CopyrightGroupID		= copyrightGroupID;
			this.CopyrightGroupName		= copyrightGroupName ?? string.Empty;
			this.itemType				= itemType;
		}

		/// <summary>
		/// ItemType, IsGoldItem and MasterID only return stored fields; nothing is computed on
		/// read.
		/// </summary>
		public TreasureItemType ItemType { get { return itemType; } }

		public bool IsGoldItem { get { return isGoldItem; } }

		public uint MasterID { get { return ID; } }

		/// <summary>
		/// True when a character of that type can wear this item.
		/// </summary>
		public bool CanEquip(CharacterType characterType)
		{
			// An index outside the array counts as not equipable: with bits [false, true, true],
			// type index 1 gives true and index 5 gives false.
			int index = (int)characterType;
			return index >= 0 && index < EquipableCharacters.Length && EquipableCharacters[index];
		}

		/// <summary>
		/// True when this item can be worn together with an item of that category.
		/// </summary>
		public bool CanEquipWith(ItemCategory category)
		{
			// The array marks conflicts, so the result is negated and an index outside the array
			// means no conflict: with bits [false, true], category 1 gives false and category 4
			// gives true.
			int index = (int)category;
			return !(index >= 0 && index < ConflictCategories.Length && ConflictCategories[index]);
		}

		public Hashtable ToJSONObject()
		{
			// Enums go in as ints and bit arrays as lists of bools, so the table holds only plain
			// values; every key must match CreateFromJSONObject.
			return new Hashtable
			{
				{ "ID", ID },
				{ "UItemUID", UItemUID },
				{ "Category", (int)Category },
				{ "NameJP", NameJP },
				{ "YomiJP", YomiJP },
				{ "Rarity", (int)Rarity },
				{ "DescriptionJP", DescriptionJP },
				{ "PurchasePrice", PurchasePrice },
				{ "SellingPrice", SellingPrice },
				{ "IsNotDisposable", IsNotDisposable },
				{ "IsPresentOK", IsPresentOK },
				{ "Version", Version },
				{ "UpdateTime", UpdateTime },
				{ "EquipableCharacters", bitsToArrayList(EquipableCharacters) },
				{ "ConflictCategories", bitsToArrayList(ConflictCategories) },
				{ "IsGoldItem", isGoldItem },
				{ "CharacterType", (int)CharacterType },
				{ "DefaultVoiceType", (int)DefaultVoiceType },
				{ "VoiceItemIconType", (int)VoiceItemIconType },
				{ "IsSpCharPlus", IsSpCharPlus },
				{ "SpCharPlusVoiceID", SpCharPlusVoiceID },
				{ "CopyrightGroupID", CopyrightGroupID },
				{ "CopyrightGroupName", CopyrightGroupName },
				{ "ItemType", (int)itemType },
			};
		}

		public static ItemHeader CreateFromJSONObject(Hashtable json)
		{
			// Arguments follow the constructor's order; each enum is read as a number, cast to int
			// and then to the enum, so an unknown number becomes an undefined enum value rather
			// than an error.
			return new ItemHeader(
				(uint)JSONUtil.GetNumberFromJSON(json, "ID"),
				(ulong)JSONUtil.GetNumberFromJSON(json, "UItemUID"),
				(ItemCategory)(int)JSONUtil.GetNumberFromJSON(json, "Category"),
				JSONUtil.GetStringFromJSON(json, "NameJP"),
				JSONUtil.GetStringFromJSON(json, "YomiJP"),
				(ItemRarity)(int)JSONUtil.GetNumberFromJSON(json, "Rarity"),
				JSONUtil.GetStringFromJSON(json, "DescriptionJP"),
				(int)JSONUtil.GetNumberFromJSON(json, "PurchasePrice"),
				(int)JSONUtil.GetNumberFromJSON(json, "SellingPrice"),
				JSONUtil.GetBooleanFromJSON(json, "IsNotDisposable"),
				JSONUtil.GetBooleanFromJSON(json, "IsPresentOK"),
				(int)JSONUtil.GetNumberFromJSON(json, "Version"),
				JSONUtil.GetStringFromJSON(json, "UpdateTime"),
				arrayListToBits(JSONUtil.GetArrayFromJSON(json, "EquipableCharacters")),
				arrayListToBits(JSONUtil.GetArrayFromJSON(json, "ConflictCategories")),
				JSONUtil.GetBooleanFromJSON(json, "IsGoldItem"),
				(CharacterType)(int)JSONUtil.GetNumberFromJSON(json, "CharacterType"),
				(Sound.CharaVoiceInfo.DefaultVoiceType)(int)JSONUtil.GetNumberFromJSON(json, "DefaultVoiceType"),
				(VoiceItemIconType)(int)JSONUtil.GetNumberFromJSON(json, "VoiceItemIconType"),
				JSONUtil.GetBooleanFromJSON(json, "IsSpCharPlus"),
				(uint)JSONUtil.GetNumberFromJSON(json, "SpCharPlusVoiceID"),
				(uint)JSONUtil.GetNumberFromJSON(json, "CopyrightGroupID"),
				JSONUtil.GetStringFromJSON(json, "CopyrightGroupName"),
				(TreasureItemType)(int)JSONUtil.GetNumberFromJSON(json, "ItemType"));
		}

		private static ArrayList bitsToArrayList(BitArray bits)
		{
			var list = new ArrayList();
			// BitArray enumerates from index 0 upward, so list position i holds bit i and the
			// index meaning survives the round trip.
			foreach (bool bit in bits)
			{
				list.Add(bit);
			}
			return list;
		}

		private static BitArray arrayListToBits(ArrayList list)
		{
			// The array takes the list's length, so a header read back has as many bits as were
			// written.
			var bits = new BitArray(list.Count);
			for (int i = 0; i < list.Count; ++i)
			{
				// Convert.ToBoolean accepts bools and numbers alike, a nonzero number giving true.
				bits[i] = Convert.ToBoolean(list[i]);
			}
			return bits;
		}
	}

	/// <summary>
	/// A place where the user keeps items (binder, wardrobe, ...), with its capacity and use count.
	/// </summary>
	public struct ItemLocation
	{
		public readonly uint				ID;
		public readonly ItemLocationType	LocationType;
		public readonly int					Capacity;
		public readonly int					UseCount;
		public readonly string				InsertTime;
		public readonly string				UpdateTime;

		/// <summary>
		/// Strings are stored as given, null included, unlike in ItemHeader.
		/// </summary>
		public ItemLocation(uint id, ItemLocationType locationType, int capacity, int useCount, string insertTime, string updateTime)
		{
			this.ID				= id;
			this.LocationType	= locationType;
			this.Capacity		= capacity;
			this.UseCount		= useCount;
			this.InsertTime		= insertTime;
			this.UpdateTime		= updateTime;
		}
	}

	/// <summary>
	/// How the server orders an item list: sort key, order, and whether equipped items come first.
	/// </summary>
	public struct ItemSort
	{
		/// <summary>
		/// Explicit numbers keep each member's value fixed if members are reordered.
		/// </summary>
		public enum SortKey
		{
			InsertTime	= 0,
			Rarity		= 1,
			Kana		= 2,
			TargetRule	= 3,
		}

		public enum SortOrder
		{
			Asc		= 0,
			Desc	= 1,
		}

		public readonly SortKey		Key;
		public readonly SortOrder	Order;
		public readonly bool		PriorityEquip;

		public ItemSort(SortKey key, SortOrder order, bool priorityEquip)
		{
			this.Key			= key;
			this.Order			= order;
			this.PriorityEquip	= priorityEquip;
		}

		/// <summary>
		/// Default gives the same order as InsertTimeDesc: newest first, with equipped items not
		/// lifted.
		/// </summary>
		public static readonly ItemSort Default				= new ItemSort(SortKey.InsertTime,	SortOrder.Desc,	false);
		public static readonly ItemSort InsertTimeDesc		= new ItemSort(SortKey.InsertTime,	SortOrder.Desc,	false);
		public static readonly ItemSort KanaAsc				= new ItemSort(SortKey.Kana,		SortOrder.Asc,	false);
		public static readonly ItemSort RarityAsc			= new ItemSort(SortKey.Rarity,		SortOrder.Asc,	false);
		public static readonly ItemSort RarityDesc			= new ItemSort(SortKey.Rarity,		SortOrder.Desc,	false);
		public static readonly ItemSort TargetRuleAsc		= new ItemSort(SortKey.TargetRule,	SortOrder.Asc,	false);
		public static readonly ItemSort TargetRuleDesc		= new ItemSort(SortKey.TargetRule,	SortOrder.Desc,	false);
		/// <summary>
		/// Equipable and EquipableRarityAsc are the only presets with PriorityEquip set.
		/// </summary>
		public static readonly ItemSort Equipable			= new ItemSort(SortKey.InsertTime,	SortOrder.Desc,	true);
		public static readonly ItemSort EquipableRarityAsc	= new ItemSort(SortKey.Rarity,		SortOrder.Asc,	true);
	}
}
