/*
 * Turns login stamp data stored in UserDataManager into a login bonus display, and keeps the
 * current display in the static m_display. CheckAndRequest shows the regular stamp data first and
 * then, from its end handler, the new-account stamp data. RequestDemo skips a type whose data is
 * absent or empty and calls the handler at once. LoginBonusDemo_Impl_Interface builds the stamp
 * list and the list of received rewards, removes the stored data, and creates the display; the
 * display's end callback disposes it before calling the caller's handler. IsBusy reports whether a
 * display exists.
 */
using UnityEngine;
using System.Collections.Generic;

using MJM.Item;

using MJM;
using Avatar = MJM.Avatar;
using CardItem = MJM.CardItem;

namespace Menu.LoginBonus {
	public static class LoginBonusDemo {

		public delegate void LoginBonusDemoEndHandler();

		private static LoginBonusDemo_Impl m_display = null;

		public static void Init() {
			
		}
		public static void Dispose() {
			SafeDispose ();
		}
		public static bool IsBusy {
			get {
				return m_display != null;
			}
		}

		/// <summary>
		/// Does nothing while a display is open. The display built here uses the given lists as
		/// they are, and its end callback only disposes it.
		/// </summary>
		public static void TestRequest( string in_schedule_text, List<BonusListDispInfo> in_bonus_info_list, List<RewardInfoBase> in_get_item_list ) {

			if (m_display != null) {
				return;
			}

			m_display = new LoginBonusDemo_Impl(
				31, 30, delegate() {
					SafeDispose();
				}, in_schedule_text, in_bonus_info_list, in_get_item_list,
				new LocalItemDB.UrlTextureInfo(  string.Empty, string.Empty ), false );
		}

		/// <summary>
		/// Converts the given data as regular stamp data, so stored regular stamp data is removed
		/// as well; no handler runs afterwards.
		/// </summary>
		public static void TestRequest( LoginStampData data )
		{
			LoginBonusDemo_Impl_Interface(data, UserDataType.LoginStampData, null);
		}

		public static void CheckAndRequest( LoginBonusDemoEndHandler in_end_delegate )
		{
			// The second request is made from the first request's end handler. That handler runs
			// after SafeDispose has cleared m_display, so the two displays appear one after the
			// other.
			RequestDemo( UserDataType.LoginStampData, () => {
				RequestDemo( UserDataType.NewAccountLoginStampData, in_end_delegate );
			});
		}

		private static void RequestDemo( UserDataType userDataType, LoginBonusDemoEndHandler in_end_delegate )
		{
			bool isNull = false;
			LoginStampData stampData;
			// Data counts as absent when it is not stored, is null, has no Items, or has a null or
			// empty Rewards array; in each such case only the handler is called.
			if(!UserDataManager.GetData<LoginStampData>( userDataType, out stampData ) || stampData == null )
			{
				isNull = true;
			}
			else
			{
				if( stampData.Items == null ) {
					isNull = true;
				}
				if( stampData.Rewards == null ) {
					isNull = true;
				}
				else if( stampData.Rewards.Length < 1 ) {
					isNull = true;
				}
			}
			if( isNull ) {
				if( in_end_delegate != null ) {
					in_end_delegate();
				}
				return;
			}

			LoginBonusDemo_Impl_Interface(stampData, userDataType, in_end_delegate);
		}


		static void LoginBonusDemo_Impl_Interface( LoginStampData in_stamp_data, UserDataType userDataType, LoginBonusDemoEndHandler in_end_delegate )
		{
			List<BonusListDispInfo> bonusInfoList = new List<BonusListDispInfo>();
			List<RewardInfoBase> getItemList = new List<RewardInfoBase>();
			string schedule;
			WakuColor finalColor = WakuColor.BLUE;

			schedule = in_stamp_data.Setting.ScheduleText;

			// Each stamp gets a frame color from its member rank: Gold and Diamond give GOLD,
			// Silver gives SILVER, and any other rank keeps BLUE. Received stamps start as PUSHED.
			foreach (LoginStampItemData item in in_stamp_data.Items) {
				WakuColor color = WakuColor.BLUE;
				switch (item.ItemMemberRank) {
					case MemberRank.Gold:
					case MemberRank.Diamond:
						color = WakuColor.GOLD;
						break;
					case MemberRank.Silver:
						color = WakuColor.SILVER;
						break;
					default:
						break;
				}

				BonusListDispInfo.StampStatus status = BonusListDispInfo.StampStatus.NONE;
				if (item.IsItemReceived) status = BonusListDispInfo.StampStatus.PUSHED;
				List<RewardInfoBase> rewards = new List<RewardInfoBase>(
					new RewardInfoBase[] {
						new ItemTextured(
							new LocalItemDB.UrlTextureInfo(  item.ItemImageURL, item.ItemImageSHA1 ),
							color,
							default( ItemLocation ) ) });

				bonusInfoList.Add( new BonusListDispInfo( color, rewards, status ) );
			}

			// Scans from the end for the last received stamp and marks it REQUEST. Its color
			// becomes finalColor, which is later given to every reward that is not in a treasure
			// box. For example, with received flags true, true, false, index 1 becomes REQUEST and
			// index 0 stays PUSHED. If no stamp has been received, finalColor stays BLUE.
			if( in_stamp_data.Rewards.Length > 0 ) {
				for( int i=bonusInfoList.Count-1; i>=0; --i ) {
					if( bonusInfoList[i].stampStatus == BonusListDispInfo.StampStatus.PUSHED ) {
						bonusInfoList[i].stampStatus = BonusListDispInfo.StampStatus.REQUEST;
						finalColor = bonusInfoList[i].wakuColor;
						break;
					}
				}
			}

			// Each reward becomes an ItemNaked when its treasureBoxKind is Unknown and an
			// ItemInTreasureBox otherwise. Null rewards and types with no mapped kind are skipped,
			// because continue inside the switch moves on to the next reward.
			foreach( LoginStampRewardData rewardData in in_stamp_data.Rewards ) {
				if( rewardData == null ) {
					continue;
				}

				BonusItemKind kind = BonusItemKind.NONE;
				ItemLocation location = rewardData.rewardData.Location;
				TreasureItemType itemType = rewardData.rewardData.Treasure.ItemType;
				switch( itemType ) {
					case TreasureItemType.CustomizeItem:
						ItemHeader item = (ItemHeader)rewardData.rewardData.Treasure;
						switch( item.Category ) {
							case ItemCategory.Acce:		kind = BonusItemKind.ICON_ACCE;		break;
							case ItemCategory.BG:		kind = BonusItemKind.ICON_BG;		break;
							case ItemCategory.Deco:		kind = BonusItemKind.ICON_DECO;		break;
							case ItemCategory.Face:		kind = BonusItemKind.ICON_FACE;		break;
							case ItemCategory.Head:		kind = BonusItemKind.ICON_HEAD;		break;
							case ItemCategory.Inner:
								// Inner and Outer items whose tops type is TOPS share the
								// ICON_TOPS kind; BG_EX and Waku_EX below reuse the BG and Waku
								// kinds.
								if( ItemDispUtil.getTopsTypes( item ) == Avatar.TopsTypes.TOPS ) {
									kind = BonusItemKind.ICON_TOPS;
								} else {
									kind = BonusItemKind.ICON_INNER;
								}
								break;
							case ItemCategory.Outer:
								if( ItemDispUtil.getTopsTypes( item ) == Avatar.TopsTypes.TOPS ) {
									kind = BonusItemKind.ICON_TOPS;
								} else {
									kind = BonusItemKind.ICON_OUTER;
								}
								break;
							case ItemCategory.Surface:	kind = BonusItemKind.ICON_SURFACE;	break;
							case ItemCategory.Waku:		kind = BonusItemKind.ICON_WAKU;		break;
							case ItemCategory.BGM:		kind = BonusItemKind.ICON_BGM;		break;
							case ItemCategory.Voice:	kind = BonusItemKind.ICON_VOICE;	break;
							case ItemCategory.Character:	kind = BonusItemKind.ICON_CHARA;	break;
							case ItemCategory.BG_EX:	kind = BonusItemKind.ICON_BG;		break;
							case ItemCategory.Waku_EX:	kind = BonusItemKind.ICON_WAKU;		break;
							default:
								break;
						}
						if( kind == BonusItemKind.NONE ) {
							continue;
						} else if( rewardData.treasureBoxKind == TreasureBoxKind.Unknown ) {
							ItemNaked tmp = new ItemNaked( kind, 1, item.NameJP, null, finalColor, location );
							getItemList.Add( tmp );
						} else {
							ItemInTreasureBox tmp = new ItemInTreasureBox( kind, 1, item.NameJP, null, rewardData.treasureBoxKind, location );
							getItemList.Add( tmp );
						}
						break;
					case TreasureItemType.Card:
						kind = BonusItemKind.CARD_ALL;
						CardItem.CardItemHeader card = (CardItem.CardItemHeader)rewardData.rewardData.Treasure;
						// Challenge and Bingo cards get their card label and a line break before
						// the short name; other card types show only the short name.
						string name = string.Empty;
						if( card.Type == CardItem.CardType.Challenge ) {
							name += MjWords.CHALLENGE_CARD + "\n";
						} else if( card.Type == CardItem.CardType.Bingo ) {
							name += MjWords.BINGO_CARD + "\n";
						}
						name += card.ShortName;

						if( rewardData.treasureBoxKind == TreasureBoxKind.Unknown ) {
							ItemNaked tmp = new ItemNaked( kind, 1, name, null, finalColor, location );
							getItemList.Add( tmp );
						} else {
							ItemInTreasureBox tmp = new ItemInTreasureBox( kind, 1, name, null, rewardData.treasureBoxKind, location );
							getItemList.Add( tmp );
						}
						break;
					case TreasureItemType.Medal:
						TreasureMedal medal = (TreasureMedal)rewardData.rewardData.Treasure;
						string medalName = string.Empty;
						switch( medal.Kind ) {
							case MedalKind.Bronze:
								kind = BonusItemKind.MEDAL_BRONZE;
								medalName = MjWords.MEDAL_BRONZE;
								break;
							case MedalKind.Silver:
								kind = BonusItemKind.MEDAL_SILVER;
								medalName = MjWords.MEDAL_SILVER;
								break;
							case MedalKind.Gold:
								kind = BonusItemKind.MEDAL_GOLD;
								medalName = MjWords.MEDAL_GOLD;
								break;
							default:
								break;
						}
						if( kind == BonusItemKind.NONE ) {
							continue;
						} else if( rewardData.treasureBoxKind == TreasureBoxKind.Unknown ) {
							// The count for a medal is AddMedalNum rather than the fixed 1 used
							// for items and cards.
							ItemNaked tmp = new ItemNaked( kind, medal.AddMedalNum, medalName, null, finalColor, location );
							getItemList.Add( tmp );
						} else {
							ItemInTreasureBox tmp = new ItemInTreasureBox( kind, medal.AddMedalNum, medalName, null, rewardData.treasureBoxKind, location );
							getItemList.Add( tmp );
						}
						break;
					case TreasureItemType.Ticket:
						TreasureTicket ticket = (TreasureTicket)rewardData.rewardData.Treasure;
						string ticketName = string.Empty;
						switch (ticket.ImageType) {
							case TicketImageType.DaniPlayTicket:
								kind = BonusItemKind.TICKET_PLAY;
								ticketName = MjWords.TICKET_PLAY;
								break;
							case TicketImageType.EventPlayTicket:
								kind = BonusItemKind.TICKET_EVENT;
								ticketName = MjWords.TICKET_EVENT;
								break;
							case TicketImageType.ChipGacha:
								kind = BonusItemKind.TICKET_GACHA;
								ticketName = MjWords.TICKET_GACHA;
								break;
							case TicketImageType.ChipGachaSP:
								kind = BonusItemKind.TICKET_GACHA_SP;
								ticketName = MjWords.TICKET_GACHA_SP;
								break;
							case TicketImageType.TournamentTicket:
								kind = BonusItemKind.TICKET_TOUR;
								ticketName = MjWords.TICKET_TOUR;
								break;
							case TicketImageType.SPCharaGachaCoin:
								kind = BonusItemKind.GACHA_COIN;
								ticketName = MjWords.SPCHARA_GACHA_COIN;
								break;
							default:
								break;
						}
						if (kind == BonusItemKind.NONE) {
							continue;
						}else if (rewardData.treasureBoxKind == TreasureBoxKind.Unknown) {
							// A naked ticket that matches an earlier entry by IsSameItem is merged
							// into it: that entry's multiplier goes up by one and no new entry is
							// added. Tickets in treasure boxes are always added as separate
							// entries.
							ItemNaked tmpItem = new ItemNaked(kind, 1, ticketName, ticket.ExpireDate, finalColor, location);
							bool duplicateFlag = false;
							// 全く同じもの（プレイチケットと有効期限付きプレイチケット）が無いか確認して、あったら加算、無かったら新規追加
							foreach (RewardInfoBase compareItem in getItemList) {
								if (tmpItem.IsSameItem(compareItem)) {
									compareItem.multiplier += 1;
									duplicateFlag = true;
									break;
								}
							}
							if (duplicateFlag == false) {
								getItemList.Add (tmpItem);
							}
						} else {
							ItemInTreasureBox tmp = new ItemInTreasureBox(kind, 1, ticketName, ticket.ExpireDate, rewardData.treasureBoxKind, location);
							getItemList.Add (tmp);
						}
						break;
					case TreasureItemType.MJChip:
						kind = BonusItemKind.CHIP;
						TreasureMJChip chip = (TreasureMJChip)rewardData.rewardData.Treasure;
						if( rewardData.treasureBoxKind == TreasureBoxKind.Unknown ) {
							// Chip rewards use the granted amount AddMJChip as the count; casino
							// chips below do the same with AddCasinoChip.
							ItemNaked tmp = new ItemNaked( kind, chip.AddMJChip, MjWords.MJCHIP, null, finalColor, location );
							getItemList.Add( tmp );
						} else {
							ItemInTreasureBox tmp = new ItemInTreasureBox( kind, chip.AddMJChip, MjWords.MJCHIP, null, rewardData.treasureBoxKind, location );
							getItemList.Add( tmp );
						}
						break;
					case TreasureItemType.CasinoChip:
						kind = BonusItemKind.CASINO_CHIP;
						TreasureCasinoChip chip2 = (TreasureCasinoChip)rewardData.rewardData.Treasure;
						if( rewardData.treasureBoxKind == TreasureBoxKind.Unknown ) {
							ItemNaked tmp = new ItemNaked( kind, chip2.AddCasinoChip, MjWords.CASINO_CHIP, null, finalColor, location );
							getItemList.Add( tmp );
						} else {
							ItemInTreasureBox tmp = new ItemInTreasureBox( kind, chip2.AddCasinoChip, MjWords.CASINO_CHIP, null, rewardData.treasureBoxKind, location );
							getItemList.Add( tmp );
						}
						break;
					case TreasureItemType.Character:
					case TreasureItemType.Voice:
					case TreasureItemType.BGM:
						// Character, Voice and BGM rewards map directly to ICON_CHARA, ICON_VOICE
						// and ICON_BGM, and are read as ItemHeader to get their name.
						if (itemType == TreasureItemType.BGM)
						{
							kind = BonusItemKind.ICON_BGM;
						}
						else if(itemType == TreasureItemType.Character)
						{
							kind = BonusItemKind.ICON_CHARA;
						}
						else if(itemType == TreasureItemType.Voice)
						{
							kind = BonusItemKind.ICON_VOICE;
						}

						if (kind == BonusItemKind.NONE)
						{
							continue;
						}
						else
						{
							ItemHeader header = (ItemHeader)rewardData.rewardData.Treasure;
							if (rewardData.treasureBoxKind == TreasureBoxKind.Unknown)
							{
								ItemNaked tmp = new ItemNaked(kind, 1, header.NameJP, null, finalColor, location);
								getItemList.Add(tmp);
							}
							else
							{
								ItemInTreasureBox tmp = new ItemInTreasureBox(kind, 1, header.NameJP, null, rewardData.treasureBoxKind, location);
								getItemList.Add(tmp);
							}
						}
						break;
					default:
						break;
				}
			}
			// The stored data is removed before the display is built, even when there are no
			// stamps, so the same bonus is not requested again from stored data.
			UserDataManager.RemoveData<LoginStampData>( userDataType );

			// With no stamps there is nothing to show, so the handler runs at once and any chained
			// request still proceeds.
			if( bonusInfoList.Count == 0 ) {
				if( in_end_delegate != null ) {
					in_end_delegate();
				}
				return;
			}


			int priority = 31;
			int depth = 30;


			// Priority 31 and depth 30 match TestRequest. The last argument tells the display
			// whether this is the new-account stamp set. The callback clears m_display before
			// calling the handler.
			m_display = new LoginBonusDemo_Impl(
				priority, depth, delegate() {
					SafeDispose();
					if( in_end_delegate != null ) {
						in_end_delegate();
					}
				}, schedule, bonusInfoList, getItemList,
				new LocalItemDB.UrlTextureInfo(  in_stamp_data.Setting.BaseImageURL, in_stamp_data.Setting.BaseImageSHA1 ),
				userDataType == UserDataType.NewAccountLoginStampData );
		}
		/// <summary>
		/// Disposes the display only when one exists and then clears the reference, so repeated
		/// calls do nothing and IsBusy turns false.
		/// </summary>
		private static void SafeDispose() {
			if (m_display != null) {
				m_display.Dispose();
				m_display = null;
			}
		}
	}
}
