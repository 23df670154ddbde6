/*
 * Defines the shared, immutable header data of every card kind, plus the JSON round trip and
 * copying that subclasses build on. Values arrive through the field-by-field constructor, a copy
 * of another header, or a Hashtable whose keys match the field names. ToJSONObject writes those
 * keys plus a nested "Derrived" table from the subclass, and CreateFromJSONObject reads "Type" to
 * choose which subclass constructor parses the same table. Equality, cloning and game-mode
 * matching all work on these header fields. CardItemHeaderBuilder is a mutable counterpart whose
 * subclasses turn their public fields into a finished header.
 */
using System;
using System.Collections;

namespace MJM.CardItem
{
	public abstract class CardItemHeader : IEquatable<CardItemHeader>, Item.ITreasureData, Item.IMasterIDItem
	{
		public readonly int					CardID;
		public readonly ulong				UCardUID;
		public readonly CardType			Type;
		public readonly string				Name;
		public readonly string				ShortName;
		public readonly Item.ItemRarity		Rarity;
		public readonly TargetMode			Mode;
		public readonly int					TradeinPrice;
		public readonly string				UpdateTime;
		public readonly CardDifficulty		Difficulty;

		/// <summary>
		/// Kept private behind IsGoldItem so the flag can be read but not replaced after
		/// construction.
		/// </summary>
		private readonly bool				isGoldItem;

		public Item.TreasureItemType ItemType
		{
			get { return Item.TreasureItemType.Card; }
		}

		public bool IsGoldItem
		{
			get { return this.isGoldItem; }
		}

		public uint MasterID
		{
			// The card ID is reused as the master ID; a negative CardID wraps to a large uint.
			get { return (uint)this.CardID ; }
		}

		public CardItemHeader(int cardID, ulong uid, CardType type, string name, string shortName, Item.ItemRarity rarity,
		                      TargetMode mode, int tradeinPrice, string updateTime, CardDifficulty difficulty, bool isGoldItem)
		{
			this.CardID = cardID;
			this.UCardUID = uid;
			this.Type = type;
			this.Name = name;
			this.ShortName = shortName;
			this.Rarity = rarity;
			this.Mode = mode;
			this.TradeinPrice = tradeinPrice;
			this.UpdateTime = updateTime;
			this.Difficulty = difficulty;
			this.isGoldItem = isGoldItem;
		}

		/// <summary>
		/// Lets subclasses copy the header part of another card before copying their own fields,
		/// which is how deepClone implementations can share this work.
		/// </summary>
		protected CardItemHeader( CardItemHeader header )
		{
			this.CardID = header.CardID;
			this.UCardUID = header.UCardUID;
			this.Type = header.Type;
			this.Name = header.Name;
			this.ShortName = header.ShortName;
			this.Rarity = header.Rarity;
			this.Mode = header.Mode;
			this.TradeinPrice = header.TradeinPrice;
			this.UpdateTime = header.UpdateTime;
			this.Difficulty = header.Difficulty;
			this.isGoldItem = header.isGoldItem;
		}

		/// <summary>
		/// Each key is read with JSONUtil and cast to the field's type, so the key names here must
		/// match the ones ToJSONObject writes.
		/// </summary>
		protected CardItemHeader( Hashtable json ) : this
		(
			(int)JSONUtil.GetNumberFromJSON( json, "CardID" ),
			(ulong)JSONUtil.GetNumberFromJSON( json, "UCardUID" ),
			(CardType)(int)JSONUtil.GetNumberFromJSON( json, "Type" ),
			JSONUtil.GetStringFromJSON( json, "Name" ),
			JSONUtil.GetStringFromJSON( json, "ShortName" ),
			(Item.ItemRarity)(int)JSONUtil.GetNumberFromJSON( json, "Rarity" ),
			(TargetMode)(int)JSONUtil.GetNumberFromJSON( json, "Mode" ),
			(int)JSONUtil.GetNumberFromJSON( json, "TradeinPrice" ),
			JSONUtil.GetStringFromJSON( json, "UpdateTime" ),
			(CardDifficulty)(int)JSONUtil.GetNumberFromJSON( json, "Difficulty" ),
			JSONUtil.GetBooleanFromJSON( json, "IsGoldItem" )
		)
		{
		}

		protected abstract CardItemHeader deepClone();
		protected abstract Hashtable toJSONObject();

		/// <summary>
		/// Because of the as cast, asking for the wrong subclass returns null rather than throwing.
		/// </summary>
		public Derived DeepClone<Derived>() where Derived : CardItemHeader
		{
			Derived derived = this.deepClone() as Derived;
			
			return derived;
		}

		public CardItemHeader DeepClone()
		{
			return this.deepClone();
		}

		/// <summary>
		/// The other card must be non-null, since its fields are read straight away. Only header
		/// fields are compared, so subclass data does not affect the result.
		/// </summary>
		public bool Equals( CardItemHeader other )
		{
			return this.Type == other.Type &&
				this.CardID == other.CardID &&
				this.UCardUID == other.UCardUID &&
				this.Name == other.Name &&
				this.ShortName == other.ShortName &&
				this.Rarity == other.Rarity &&
				this.Mode == other.Mode &&
				this.TradeinPrice == other.TradeinPrice &&
				this.UpdateTime == other.UpdateTime &&
				this.Difficulty == other.Difficulty &&
				this.IsGoldItem == other.IsGoldItem;
		}

		public override bool Equals( object other )
		{
			if ( other == null ) return false;
			// An exact runtime type match is required, so a Bingo card never equals a Challenge
			// card even when the header fields match.
			if ( this.GetType() != other.GetType() ) return false;

			return this.Equals( (CardItemHeader)other );
		}
		
		/// <summary>
		/// A lighter check than Equals: it ignores UCardUID, the names, rarity, mode, price and
		/// difficulty. Two copies that differ only in UID still count as the same card data.
		/// </summary>
		public bool IsSameCardData( CardItemHeader other )
		{
			return	this.Type == other.Type &&
				this.CardID == other.CardID &&
				this.UpdateTime == other.UpdateTime &&
				this.IsGoldItem == other.IsGoldItem;
		}
		
		public bool IsTargetMode( GameMode mode )
		{
			// Modes that cannot use cards at all are rejected before the card's own TargetMode is
			// looked at.
			if( GameModeUtil.CanUseCardItem( mode ) == false ) return false;
			
			// OfficialTonpu matches only a mode that is neither sanma nor hanchan, and
			// OfficialSanma matches any sanma mode. Any other TargetMode never matches.
			switch( this.Mode )
			{
			case TargetMode.OfficialTonpu:
				if( GameModeUtil.IsSanma( mode ) == false &&
				    GameModeUtil.IsHanchan( mode ) == false ) return true;
				break;
			case TargetMode.OfficialSanma:
				if( GameModeUtil.IsSanma( mode ) ) return true;
				break;
			default:
				break;
			}
			
			return false;
		}

		public Hashtable ToJSONObject()
		{
			// The "Derrived" entry carries the subclass's own data from toJSONObject, nested
			// inside the header keys.
			Hashtable saveData = new Hashtable
			{
				{ "CardID", this.CardID},
				{ "UCardUID", this.UCardUID},
				{ "Type", (int)this.Type },
				{ "Name", this.Name },
				{ "ShortName", this.ShortName },
				{ "Rarity", (int)this.Rarity },
				{ "Mode", (int)this.Mode},
				{ "TradeinPrice", this.TradeinPrice},
				{ "UpdateTime", this.UpdateTime},
				{ "Difficulty", (int)this.Difficulty},
				{ "IsGoldItem", this.IsGoldItem},
				{ "Derrived", this.toJSONObject()},
			};
			
			return saveData;
		}
		
		public static CardItemHeader CreateFromJSONObject( Hashtable json )
		{
			// The Type value picks the subclass, and that subclass then parses the whole table,
			// header keys included.
			CardType cardType = (CardType)(int)JSONUtil.GetNumberFromJSON( json, "Type" );
			switch ( cardType )
			{
			case CardType.Bingo:
				return new CardItemBingo( json );
			case CardType.Challenge:
				return new CardItemChallenge( json );

			// An unknown type yields null rather than throwing, so callers must check the result.
			default:
				return null;
			}
		}
	}

	/// <summary>
	/// Mutable counterpart of CardItemHeader: fill in the public fields, then call ToCardItemHeader
	/// so the subclass can build the immutable card.
	/// </summary>
	public abstract class CardItemHeaderBuilder
	{
		public int							CardID;
		public ulong						UCardUID;
		public CardType						Type;
		public string						Name;
		public string						ShortName;
		public Item.ItemRarity				Rarity;
		public TargetMode					Mode;
		public int							TradeinPrice;
		public string						UpdateTime;
		public CardDifficulty				Difficulty;
		public bool							IsGoldItem;

		protected CardItemHeaderBuilder()
		{
		}

		public CardItemHeader ToCardItemHeader()
		{
			return this.toCardItemHeader();
		}

		/// <summary>
		/// Uses a hard cast, so asking for the wrong subclass throws InvalidCastException instead
		/// of returning null.
		/// </summary>
		public Derived ToCardItemHeader<Derived>() where Derived : CardItemHeader
		{
			return (Derived)this.toCardItemHeader();
		}

		protected abstract CardItemHeader toCardItemHeader();
	}
}
