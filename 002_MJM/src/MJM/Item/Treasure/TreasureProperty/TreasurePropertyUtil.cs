/*
 * Factory that picks the ITreasureProperty display class for a treasure by its ItemType, casting
 * the data to the concrete type each class needs. Card treasures are dispatched a second time by
 * CardType. Any type not listed, such as Voice or Character, gets PropertyUnknown.
 */
using UnityEngine;
using System;

using AEU = DraveBex;

using MJM.CardItem;

namespace MJM.Item.Treasure.TreasureProperty
{
	internal static class TreasurePropertyUtil
	{
		/// <summary>
		/// Width above which a name text layer is scaled down horizontally, as
		/// PropertyVoice.SetItemName does.
		/// </summary>
		public	const	int		NAME_WIDTH_LIMIT = 230;

		public static ITreasureProperty TreasurePropertyCreator( ITreasureData treasure, int priority, AEAuthScreenManager aeManager )
		{
			TreasureItemType	itemType = treasure.ItemType;

			switch ( itemType )
			{
			default:
				return new PropertyUnknown( priority, aeManager );

			// Each cast assumes the data object for that ItemType is the matching class. A
			// mismatch throws InvalidCastException.
			case TreasureItemType.CustomizeItem:
				return new PropertyAvatarItemGenTex( ( ItemHeader )treasure, priority, aeManager );

			case TreasureItemType.Card:
				return TreasurePropertyCardItemCreator( ( CardItemHeader )treasure, priority, aeManager );

			case TreasureItemType.Medal:
				return new PropertyMedal( ( TreasureMedal )treasure, priority, aeManager );

			case TreasureItemType.MJChip:
				return new PropertyChip( ( TreasureMJChip )treasure, priority, aeManager );

			case TreasureItemType.CasinoChip:
				return new PropertyCasinoChip( ( TreasureCasinoChip )treasure, priority, aeManager );

			case TreasureItemType.BGM:
				return new PropertyBGM( ( ItemHeader )treasure, priority, aeManager );

			case TreasureItemType.Ticket:
				return new PropertyTicket( ( TreasureTicket )treasure, priority, aeManager );
			}
		}

		public static ITreasureProperty TreasurePropertyCardItemCreator( CardItemHeader cardHeader, int priority, AEAuthScreenManager aeManager )
		{
			// Only Bingo and Challenge cards have their own classes; every other card type falls
			// back to PropertyUnknown.
			switch ( cardHeader.Type )
			{
			default:
				return new PropertyUnknown( priority, aeManager );

			case CardType.Bingo:
				return new PropertyBingoCardGenTex( ( CardItemBingo )cardHeader, priority, aeManager );

			case CardType.Challenge:
				return new PropertyChallengeCardGenTex( ( CardItemChallenge )cardHeader, priority, aeManager );
			}
		}
	}
}
