/*
 * Turns treasure data into display attributes (a name, a rarity and an expiry line) by dispatching
 * on ItemType to per-type helpers. Chip and medal rarities come from fixed thresholds or the medal
 * kind, and counts above one are appended as " ×N". Types without a helper yield the name
 * "unknown", rarity Unknown and an empty expiry. IsTreasureWithItemHeader separately reports which
 * types count as carrying an ItemHeader.
 */
using AEU = DraveBex;

using MJM.Item.Treasure;

namespace MJM.Item.Treasure
{
	/// <summary>
	/// Plain value carrier. expireDate is empty for every type except tickets.
	/// </summary>
	struct TreasureAttributes
	{
		public string		name;
		public ItemRarity	itemRarity;
		public string		expireDate;

		public TreasureAttributes( string name, ItemRarity itemRarity, string expireDate )
		{
			this.name = name;
			this.itemRarity = itemRarity;
			this.expireDate = expireDate;
		}
	}

	class TreasureUtil
	{
		/// <summary>
		/// MJ chips of at least 1000 are SuperRare and at least 200 are Rare; casino chips use 700
		/// and 300. The lower thresholds lead to Rare in the methods below.
		/// </summary>
		private const int  CHIP_RARITY_THRESHOLD_SRARE           = 1000;
		private const int  CHIP_RARITY_THRESHOLD_UNCOMMON        = 200;
		private const int  CASINO_CHIP_RARITY_THRESHOLD_SRARE    = 700;
		private const int  CASINO_CHIP_RARITY_THRESHOLD_UNCOMMON = 300;

		public	TreasureUtil()
		{
		}

		/// <summary>
		/// True for exactly six types; every other type returns false.
		/// </summary>
		public static bool IsTreasureWithItemHeader( TreasureItemType in_treqsure_type )
		{
			if ( in_treqsure_type == TreasureItemType.CustomizeItem )
			{
				return true;
			}
			if ( in_treqsure_type == TreasureItemType.Character )
			{
				return true;
			}
			if ( in_treqsure_type == TreasureItemType.Voice )
			{
				return true;
			}
			if ( in_treqsure_type == TreasureItemType.BGM )
			{
				return true;
			}
			if ( in_treqsure_type == TreasureItemType.PaiColor )
			{
				return true;
			}
			if ( in_treqsure_type == TreasureItemType.AgariEffect )
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Examples: 199 gives Common, 200 to 999 gives Rare, and 1000 or more gives SuperRare.
		/// Zero or negative counts give Common, and Uncommon is never returned.
		/// </summary>
		public static ItemRarity GetChipRarity( int addChipCount )
		{
			ItemRarity rarity = ItemRarity.Unknown;

			if ( addChipCount >= CHIP_RARITY_THRESHOLD_SRARE )
			{
				rarity = ItemRarity.SuperRare;
			}
			else if ( addChipCount >= CHIP_RARITY_THRESHOLD_UNCOMMON )
			{
				rarity = ItemRarity.Rare;
			}
			else
			{
				rarity = ItemRarity.Common;
			}

			return rarity;
		}

		/// <summary>
		/// Examples: 299 gives Common, 300 gives Rare, and 700 gives SuperRare.
		/// </summary>
		public static ItemRarity GetCasinoChipRarity( int addChipCount )
		{
			ItemRarity rarity = ItemRarity.Unknown;

			if ( addChipCount >= CASINO_CHIP_RARITY_THRESHOLD_SRARE )
			{
				rarity = ItemRarity.SuperRare;
			}
			else if ( addChipCount >= CASINO_CHIP_RARITY_THRESHOLD_UNCOMMON )
			{
				rarity = ItemRarity.Rare;
			}
			else
			{
				rarity = ItemRarity.Common;
			}

			return rarity;
		}

		public static ItemRarity GetMedalRarity( MedalKind medalKind )
		{
			ItemRarity rarity = ItemRarity.Unknown;

			// Any medal kind other than the three listed stays Unknown.
			switch ( medalKind )
			{
			case MedalKind.Gold:
				rarity = ItemRarity.SuperRare;
				break;
			case MedalKind.Silver:
				rarity = ItemRarity.Rare;
				break;
			case MedalKind.Bronze:
				rarity = ItemRarity.Common;
				break;
			}

			return rarity;
		}

		public static string GetMedalName( MedalKind medalKind )
		{
			switch ( medalKind )
			{
			case MedalKind.Gold:
				return "金メダル";
			case MedalKind.Silver:
				return "銀メダル";
			case MedalKind.Bronze:
				return "銅メダル";
			}

			// Fallback name for any medal kind not listed above.
			return "未定義のメダル";
		}

		public static TreasureAttributes GetTreasureAttributes( ITreasureData treasureData )
		{
			switch ( treasureData.ItemType )
			{
			case TreasureItemType.CustomizeItem:
				return GetCustomItemAttributes( ( ItemHeader )treasureData );
			case TreasureItemType.Card:
				return GetCardItemAttributes( ( MJM.CardItem.CardItemHeader )treasureData );
			case TreasureItemType.Medal:
				return GetMedalAttributes( ( TreasureMedal )treasureData );
			case TreasureItemType.MJChip:
				return GetChipAttributes( ( TreasureMJChip )treasureData );
			case TreasureItemType.CasinoChip:
				return GetCasinoChipAttributes( ( TreasureCasinoChip )treasureData );
			case TreasureItemType.Ticket:
				return GetTicketAttributes( ( TreasureTicket )treasureData );
			}

			return new TreasureAttributes( "unknown", ItemRarity.Unknown, string.Empty );
		}

		private static TreasureAttributes GetCustomItemAttributes( ItemHeader itemHeader )
		{
			return new TreasureAttributes( itemHeader.NameJP, itemHeader.Rarity, string.Empty );
		}

		private static TreasureAttributes GetCardItemAttributes( MJM.CardItem.CardItemHeader cardItemHeader )
		{
			return new TreasureAttributes( cardItemHeader.Name, cardItemHeader.Rarity, string.Empty );
		}

		private static TreasureAttributes GetMedalAttributes( TreasureMedal treasureMedal )
		{
			string medalName = GetMedalName( treasureMedal.Kind );
			// Three silver medals give "銀メダル ×3"; a single medal gets no count suffix.
			string medalCount = treasureMedal.AddMedalNum > 1 ? string.Format( " ×{0}", treasureMedal.AddMedalNum ) : string.Empty;

			return new TreasureAttributes( medalName + medalCount, GetMedalRarity( treasureMedal.Kind ), string.Empty );
		}

		private static TreasureAttributes GetChipAttributes( TreasureMJChip treasureMJChip )
		{
			// For example, an AddMJChip of 500 gives "MJチップ＋500" plus the unit word, with rarity
			// Rare.
			string chipAmount = "MJチップ＋" + treasureMJChip.AddMJChip + MjWords.UNIT_OF_CHIP;

			return new TreasureAttributes( chipAmount, GetChipRarity( treasureMJChip.AddMJChip ), string.Empty );
		}

		private static TreasureAttributes GetCasinoChipAttributes( TreasureCasinoChip treasureCasinoChip )
		{
			string chipAmount = MjWords.CASINO_CHIP + "＋" + treasureCasinoChip.AddCasinoChip + MjWords.UNIT_OF_CHIP;

			return new TreasureAttributes( chipAmount, GetCasinoChipRarity( treasureCasinoChip.AddCasinoChip ), string.Empty );
		}

		private static TreasureAttributes GetTicketAttributes( TreasureTicket treasureTicket )
		{
			string name = treasureTicket.Name;
			string count = treasureTicket.Num > 1 ? string.Format( " ×{0}", treasureTicket.Num ) : string.Empty;
			string date = treasureTicket.ExpireDate;

			// A ticket date equal to the no-limit marker is shown as is; any other date gets the
			// expiry label prefix. Ticket rarity is always Common.
			if ( date != "無期限" )
			{
				date = string.Format( "有効期限:{0}", date );
			}

			return new TreasureAttributes( name + count, ItemRarity.Common, date );
		}
	}
}
