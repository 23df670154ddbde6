/*
 * Converts hashtables parsed from server JSON into reward and item objects.
 * CreateTreasureDataArrayFromJSONObjectArray sends each array element through
 * CreateTreasureDataFromJSONObject. That method reads item_type from the outer object, takes the
 * nested item table and chooses a builder by type: item-like types go to
 * CreateItemHeaderFromJSONObject, cards go to CardDataReceiveUtil, and medals, chips and tickets
 * are built directly. CreateRewardDataFromJSONObject runs the same conversion and adds a location
 * read from the reward. The private makeBitArray overloads expand integer masks into the BitArrays
 * that ItemHeader receives.
 */
using MJM.Internal;
using MJM.Item;
using System;
using System.Collections;

namespace MJM.Network.Internal
{
	/// <summary>「データのリスト取得」関連で受け取ったJSONからを、アイテム情報・カード情報に変換する。</summary>
	internal static class ItemHeaderReceiveUtil
	{
		/* ========== 定数の定義 ========== */
		
		
		
		
		
		/* ========== フィールド変数群 ========== */
		
		/* ========== static プロパティ群 ========== */
		
		/* ========== static メソッド群 ========== */
		
		/// <summary>JSON配列で「報酬アイテム取得結果」のアイテムのリストを、TreasureData型のアイテム情報の配列に変換する。</summary>
		public static ITreasureData[]
		CreateTreasureDataArrayFromJSONObjectArray(ArrayList jsonArray) {
			// Any exception, including one from a null jsonArray, makes the whole result null
			// rather than a partial array.
			try {
				// Output index i always matches input index i, so a skipped element leaves a null
				// slot instead of shifting the later items.
				var receive = new ITreasureData[jsonArray.Count];
				for (int i = 0; i < receive.Length; i++) {
					var json = jsonArray[i] as Hashtable;
					if (json == null) continue;
					// The converter can itself return null, when there is no item table or the
					// type is not listed, and that null is stored as it is.
					receive[i] = CreateTreasureDataFromJSONObject(json);
				}
				return receive;
			} catch (Exception) {
				return null;
			}
		}
		
		public static ITreasureData CreateTreasureDataFromJSONObject(Hashtable item) {
			// item_type is read from the outer object, not from the nested table.
			var type = (TreasureItemType)JSONUtil.GetNumberFromJSON(item, "item_type");

			var itemData
				= JSONUtil.NoExeption.GetTableFromJSON(item, "item_data" )		// item_data が無ければ header で検索する
				?? JSONUtil.NoExeption.GetTableFromJSON(item, "header" );
			// When neither table exists, null is returned before item_type is used.
			if ( itemData == null ) {
				return null;
			}
			
			switch ( type ) {
				case TreasureItemType.CustomizeItem:
				case TreasureItemType.Character:
				case TreasureItemType.Voice:				// #Voice (2015/01/09)
				case TreasureItemType.BGM:
				case TreasureItemType.PaiColor:
				case TreasureItemType.AgariEffect:
					return CreateItemHeaderFromJSONObject(itemData, type );		// typeはitemData内では受け取れないので、itemDataのパース部分と分けて渡している。(2013/10/15)
				case TreasureItemType.Card:
					return CardDataReceiveUtil.CreateCardItemHeaderFromItemDataJSONObject(itemData, null );
				case TreasureItemType.Medal:
					// The medal, chip and casino chip results each carry the amount gained and the
					// resulting total, both read from the same item table.
					return new TreasureMedal(	(MedalKind)(int)JSONUtil.GetNumberFromJSON(itemData, "medal_id" ),
					             				(int)JSONUtil.GetNumberFromJSON(itemData, "get_medal" ),
					             				(int)JSONUtil.GetNumberFromJSON(itemData, "current_medal" ) );
				case TreasureItemType.MJChip:
					return new TreasureMJChip(	(int)JSONUtil.GetNumberFromJSON(itemData, "get_chip" ),
					             				(int)JSONUtil.GetNumberFromJSON(itemData, "current_chip" ) );
				case TreasureItemType.CasinoChip:
					return new TreasureCasinoChip(	(int)JSONUtil.GetNumberFromJSON(itemData, "get_casino_chip" ),
					                				(int)JSONUtil.GetNumberFromJSON(itemData, "current_casino_chip" ) );
				case TreasureItemType.Ticket:
					// image_type and expire_date use the plain getters. name falls back to an
					// empty string and nb_ticket to 1, so a ticket without a count is treated as a
					// single ticket.
					var imageType =		(TicketImageType)	(int)
													(	JSONUtil.GetNumberFromJSON(itemData, "image_type" ) );
					var expireDate =	JSONUtil.GetStringFromJSON(itemData, "expire_date" );
					var name =			JSONUtil.NoExeption.GetStringFromJSON(itemData, "name" ) ?? string.Empty;
					var count =			JSONUtil.NoExeption.GetNumberFromJSON(itemData, "nb_ticket" ) ?? 1;
					return new TreasureTicket (imageType, expireDate, name, (int)count);
				// A type not listed here gives null, which the array converter keeps as a null
				// slot.
				default:
					return null;
			}
		}
		
		/// <summary>「報酬取得結果」のreward 部分、あるいは「ユーザーデータ取得のitem_data」のJSON配列内を、アイテム情報に変換する。</summary>
		private static ItemHeader CreateItemHeaderFromJSONObject(Hashtable json, TreasureItemType type) {
			// The exception is rethrown, so a malformed field aborts this item. The array
			// converter then returns null for the whole batch, while
			// CreateRewardDataFromJSONObject lets the exception propagate.
			try {
				var headerItemBuilderID =			(uint)JSONUtil.GetNumberFromJSON(json, "id");
				// A missing uitem_uid gives 0.
				var headerItemUID =
						(ulong?)JSONUtil.NoExeption.GetNumberFromJSON(json, "uitem_uid" ) ?? 0;
				
				var category =		(ItemCategory)	(int)
									(		JSONUtil.GetNumberFromJSON(json, "category")
									);
				var name =			JSONUtil.GetStringFromJSON(json, "name_j");
				var yomi =			JSONUtil.GetStringFromJSON(json, "kana");
				var rarity =		(ItemRarity)	(int)
									(		JSONUtil.GetNumberFromJSON(json, "rare")
									);
				var description =	JSONUtil.GetStringFromJSON(json, "description_j");

				var purchasePrice =
									(int)JSONUtil.GetNumberFromJSON(json, "selling_price" );
				var sellingPrice =	(int)JSONUtil.GetNumberFromJSON(json, "tradein_price" );

				// Any non-zero tradein_ok or present_ok counts as true: 2 gives true and 0 gives
				// false.
				var isNotDisposable =!((int)JSONUtil.GetNumberFromJSON(json, "tradein_ok") == 0);
				var isPresentOK =	!((int)JSONUtil.GetNumberFromJSON(json, "present_ok") == 0);

				var version =		(int)JSONUtil.GetNumberFromJSON(json, "version");
				var updateTime =	JSONUtil.GetStringFromJSON(json, "update_time");
				
				var isGold =		JSONUtil.GetBooleanFromJSON(json, "is_gold");
				
				// A missing is_spchar_plus is read as 0, which means false.
				var isSpecialCharacterVoice =
					(
						(int?)JSONUtil.NoExeption.GetNumberFromJSON(json, "is_spchar_plus" )
						?? 0
					) != 0;
				
				var receive = new ItemHeader(
					headerItemBuilderID,							//!< ユーザが所持しているアイテムのマスタに対してのユニーク値
					headerItemUID,									//!< サーバのDBのユーザーデータにおいてアイテム1つに対してのユニークKey
					category,
					name,
					yomi,
					rarity,
					description,
					purchasePrice,
					sellingPrice,
					isNotDisposable != false,
					isPresentOK != false,
					version,
					updateTime,
					makeBitArray(	(CharacterTypeBitFlag)	(int)
									(	JSONUtil.GetNumberFromJSON(json, "equip_bit")
							)	),
					makeBitArray(	(ItemCategoryBitFlag)	(int)
									(	JSONUtil.GetNumberFromJSON(json, "conflict_categories_bit"	)
							)	),
					isGold != false,
					
					(CharacterType?)	(int?)
									(	JSONUtil.NoExeption.GetNumberFromJSON(json, "character_type" )
									)
					?? CharacterType.Street,
					
					(Sound.CharaVoiceInfo.DefaultVoiceType?)	(int?)
										(	JSONUtil.NoExeption.GetNumberFromJSON(json, "voice_type" )
										)
					?? Sound.CharaVoiceInfo.DefaultVoiceType.Unknown,
					
					(VoiceItemIconType?)	(int?)
										(	JSONUtil.NoExeption.GetNumberFromJSON(json, "icon_type" )
										)
					?? VoiceItemIconType.Unknown,

					isSpecialCharacterVoice,
					(uint?)
					(	JSONUtil.NoExeption.GetNumberFromJSON(json, "spchar_plus_voice_id" )
					) ?? 0,
					(uint?)
					(	JSONUtil.NoExeption.GetNumberFromJSON(json, "copyright_group_id" )
					) ?? 0U,
					JSONUtil.NoExeption.GetStringFromJSON(json, "copyright_group_name" ),
					type );
				
				return receive;
			} catch (Exception ex) {
				throw ex;
			}
		}

		/// <summary>「新規アイテム取得結果」のreward 部分内を、アイテム情報に変換する。</summary>
		public static RewardData CreateRewardDataFromJSONObject(Hashtable reward) {
			
			// The reward object is read both as the treasure entry and for its location fields. A
			// null treasure still produces a RewardData, and parsing exceptions are not caught
			// here.
			var treasureData	= CreateTreasureDataFromJSONObject( reward );

			var locationID		= (uint)JSONUtil.GetNumberFromJSON(reward, "location_id" );
			var locationType	= (ItemLocationType)(int)JSONUtil.GetNumberFromJSON(reward, "location_type" );
			
			// Only the location id and type come from the response; the other ItemLocation
			// arguments are fixed values.
			var receive = new RewardData( treasureData, new ItemLocation( locationID, locationType, 0, 0, string.Empty, string.Empty ) );
			
			return receive;
		}
		
		private static BitArray makeBitArray(ItemCategoryBitFlag bitFlag) {
			// The array has one slot per category index up to CharaUtil.getMaxItemCategory(), and
			// index i is true when bit i is set. For example, a mask of 0x05 marks indices 0 and
			// 2. Bits at or above the array length are dropped.
			var setBits = new bool[1 + (int)CharaUtil.getMaxItemCategory()];
			for (int i = 0; i < setBits.Length; i++) {
				int b = 1 << i;
				if (((int)bitFlag & b) == b) {
					setBits[i] = true;
				}
			}
			return new BitArray(setBits);
		}
		
		private static BitArray makeBitArray(CharacterTypeBitFlag bitFlag) {
			// This is the same expansion for character masks, sized by getMaxCharacterType(). The
			// Special flag at bit 30 appears only if that maximum reaches 30.
			var setBits = new bool[1 + (int)CharaUtil.getMaxCharacterType()];
			for (int i = 0; i < setBits.Length; i++) {
				int b = 1 << i;
				if (((int)bitFlag & b) == b) {
					setBits[i] = true;
				}
			}
			return new BitArray(setBits);
		}
		
		/* ========== displayHogeHoge メソッド群 ========== */
		
		/* ========== static クラス群 ========== */
		[Flags]
		private enum CharacterTypeBitFlag { // 2 ^x

			/// <summary>
			/// Bit position n of each flag is the BitArray index that makeBitArray sets for it.
			/// </summary>
			Street		=		1 << 00,	// 0x01
			Host		=		1 << 01,	//	0x02
			NiceGray	=		1 << 02,	//	0x04
			Massive		=		1 << 03,	//	0x08
			Casual		=		1 << 04,	//	0x10
			OL			=		1 << 05,	//	0x20
			Taiku		=		1 << 06,	//	0x40
			Visual		=		1 << 07,	//	0x80
			Intell		=		1 << 08,	//	0x100
			Business	=		1 << 09,	//	0x200
			Boss		=		1 << 10,	//	0x400
			Healing		=		1 << 11,	//	0x800
			Actor		=		1 << 12,	//	0x1000
			Aniki		=		1 << 13,	//	0x2000
			Special		=		1 << 30,			//	0x40000000
		}
	
		[Flags]
		private enum ItemCategoryBitFlag { // 2 ^x

			Waku		=		1 << 00,	// 0x01
			BG			=		1 << 01,	//	0x02
			Head		=		1 << 02,	//	0x04
			Acce		=		1 << 03,	//	0x08
			Face		=		1 << 04,	//	0x10
			Deco		=		1 << 05,	//	0x20
			Outer		=		1 << 06,	//	0x40
			Inner		=		1 << 07,	//	0x80
			BGM			=		1 << 08,	//	0x100
			Wrist		=		1 << 09,	//	0x200
			Ring		=		1 << 10,	//	0x400
			Nail		=		1 << 11,	//	0x800
			BG_EX		=		1 << 12,	//	0x1000
			Telop		=		1 << 13,	//	0x2000
			Chat		=		1 << 14,	//	0x4000
			Waku_EX		=		1 << 15,	//	0x8000
			Surface		=		1 << 16,	//	0x10000
			Character	=		1 << 17,	//	0x20000
			Voice		=		1 << 18,	//  0x40000		// #Voice (2015/01/09)
		}
	}
}
