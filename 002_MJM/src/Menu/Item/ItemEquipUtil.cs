/*
 * Static helpers for the item menu that confirm tried-on equipment by uploading the avatar to the
 * application server. They also switch characters and voices, buy tried-on shop articles with
 * medals, confirm leaving the menu, and work out the equip state shown for each listed item. Five
 * static busy flags together decide IsEquipChangeForbidden, which gates button handlers and
 * dialogs so only one server operation runs at a time. The single m_dialog slot holds at most one
 * confirmation dialog, and the Tmp fields carry context from a request to its static callback. A
 * typical path runs from requestConfirmButtons to a button handler, then uploadEquipment or
 * requestMedalExchangeDialog, the server, and a callback that applies or rolls back changes,
 * clears the flags and refreshes the buttons.
 */
using AEWidget;
using AEWidget.Generic;
using MJM;
using MJM.CardItem;
using MJM.Item;
using MJM.Network;
using MJM.Network.MedalExchange;
using MJM.Network.Userdata;
using MJM.SystemUI;
using Sound;
using System.Collections.Generic;
using System.Net;
using UnityEngine;
using Treasure = MJM.Item.Treasure;

namespace Menu.Item
{
	public partial class ItemEquipUtil
	{
		public delegate void ChangeCharacterHandler(MyItemInfo in_my_item_info, PlayerInfoWindow in_player_window, ItemHeader in_change_header);

		/// <summary>
		/// requestMyItemMenuExitDialog invokes this with null, either at once when there is nothing
		/// to discard or after the player confirms.
		/// </summary>
		public delegate void MyItemMenuExitHandler(UnityEngine.Object obj);

		/// <summary>
		/// requestMedalExchangeExitDialog invokes this with null before it resets the shop try-on
		/// changes.
		/// </summary>
		public delegate void MedalExchangeExitHandler(UnityEngine.Object obj);

		/// <summary>
		/// Busy flags. Each one is true while its operation is in progress, and if any of them is
		/// true IsEquipChangeForbidden returns true, which blocks button handlers and new dialogs.
		/// </summary>
		private static bool m_is_uploading_equip = false;

		private static bool m_is_exchanging_medal;

		private static bool m_is_selling_item;

		private static bool m_is_discarding_item;

		private static bool m_is_changing_equip;

		/// <summary>
		/// Context for OnReceiveUploadResult and OnReceiveChangeCharacterResult. The static
		/// callbacks receive only server results, so the item info and window are stored here just
		/// before the request is sent.
		/// </summary>
		private static PlayerInfoWindow TmpPlayerWindow;

		private static MyItemInfo TmpMyItemInfo;

		/// <summary>
		/// The one dialog slot. Most request methods refuse to open a dialog while this is
		/// non-null, and every close path disposes the dialog and sets this back to null.
		/// </summary>
		private static MessageDialog m_dialog;

		/// <summary>
		/// Display mode saved by requestItemDialog and restored by eraseItemDialog when the dialog
		/// closes.
		/// </summary>
		private static PlayerInfoWindow.DispMode m_recent_player_window_disp_mode;

		/// <summary>
		/// Context for onReceiveBuyItemCallback, set by requestMedalExchangeDialog. It is kept
		/// apart from TmpMyItemInfo because a successful purchase calls uploadEquipment, which
		/// writes TmpMyItemInfo itself. Only clear() resets these.
		/// </summary>
		private static MyItemInfo tmp_my_item_info;

		private static PlayerInfoWindow tmp_player_window;

		/// <summary>
		/// The setter is private, so only the upload paths in this class raise or lower this flag.
		/// The other four flags have public setters.
		/// </summary>
		public static bool IsUploadingEquip
		{
			get
			{
				return m_is_uploading_equip;
			}
			private set
			{
				m_is_uploading_equip = value;
			}
		}

		public static bool IsExchangingMedal
		{
			get
			{
				return m_is_exchanging_medal;
			}
			set
			{
				m_is_exchanging_medal = value;
			}
		}

		public static bool IsSellingItem
		{
			get
			{
				return m_is_selling_item;
			}
			set
			{
				m_is_selling_item = value;
			}
		}

		public static bool IsDiscardingItem
		{
			get
			{
				return m_is_discarding_item;
			}
			set
			{
				m_is_discarding_item = value;
			}
		}

		public static bool IsChangingEquip
		{
			get
			{
				return m_is_changing_equip;
			}
			set
			{
				m_is_changing_equip = value;
			}
		}

		/// <summary>
		/// Resets every flag, the Tmp contexts, the dialog slot and the saved display mode through
		/// clear().
		/// </summary>
		public static void OnInit()
		{
			clear();
		}

		public static void OnDispose()
		{
			clear();
		}

		/// <summary>
		/// Returns true when any of the five busy flags is set. Because each check returns at once,
		/// the order of the checks does not change the result.
		/// </summary>
		public static bool IsEquipChangeForbidden()
		{
			if (IsUploadingEquip)
			{
				return true;
			}
			if (IsExchangingMedal)
			{
				return true;
			}
			if (IsChangingEquip)
			{
				return true;
			}
			if (IsSellingItem)
			{
				return true;
			}
			if (IsDiscardingItem)
			{
				return true;
			}
			return false;
		}

		private static void clear()
		{
			// The flags are lowered here without regard to pending requests. A callback that
			// arrives later still runs and lowers them again.
			IsUploadingEquip = false;
			IsExchangingMedal = false;
			IsChangingEquip = false;
			IsSellingItem = false;
			IsDiscardingItem = false;
			TmpPlayerWindow = null;
			TmpMyItemInfo = null;
			// m_dialog is disposed and set to null, so the request*Dialog methods that check
			// for null can open a dialog again.
			if (m_dialog != null)
			{
				m_dialog.Dispose();
				m_dialog = null;
			}
			m_recent_player_window_disp_mode = PlayerInfoWindow.DispMode.DEFAULT;
			tmp_my_item_info = null;
			tmp_player_window = null;
		}

		/// <summary>
		/// Picks the button the player window shows, in this order. A tried-on shop article gets a
		/// purchase button with its medal price. A tried-on shop item, or any unsaved equip change,
		/// gets a confirm button. Otherwise the button is erased. The upload, purchase and exit
		/// paths call this again to refresh the button.
		/// </summary>
		public static void requestConfirmButtons(MyItemInfo in_my_item_info, PlayerInfoWindow in_player_window)
		{
			if (in_my_item_info.isShopArticleEquipping())
			{
				requestPurchaseButton(in_my_item_info, in_player_window);
			}
			else if (in_my_item_info.isShopItemEquipping())
			{
				requestConfirmButton(in_my_item_info, in_player_window);
			}
			else if (in_my_item_info.isEquipChangesExist())
			{
				requestConfirmButton(in_my_item_info, in_player_window);
			}
			else
			{
				eraseConfirmButton(in_player_window);
			}
		}

		/// <summary>
		/// Wraps the single item in a list and sends the buy request directly. No busy flag or
		/// loading effect is set here, and the caller's callback handles the result.
		/// </summary>
		public static void requestMedalExchangeDirect(ShopData in_shop, ItemHeader in_item, string in_exchange_token, ReceiveBuyItemCallback in_on_received)
		{
			List<IMasterIDItem> list = new List<IMasterIDItem>();
			list.Add(in_item);
			ApplicationServerAPI.RequestBuyItem(in_shop, list, in_exchange_token, in_on_received);
		}

		/// <summary>
		/// Builds the avatar from the current, tried-on equip ID of each category. The character
		/// type is passed separately so uploadChangeCharacter can supply the new type. The frame
		/// slot is read from the Waku category.
		/// </summary>
		private static CharacterAvatar getCharacterAvatar(CharacterType in_chara_type, MyItemInfo in_my_item_info)
		{
			MyItemInfo myItemInfo = in_my_item_info;
			CharacterAvatar result = default(CharacterAvatar);
			result.Type = in_chara_type;
			result.HeadItemID = myItemInfo.getCurrentEquipItemID(ItemCategory.Head);
			result.FaceItemID = myItemInfo.getCurrentEquipItemID(ItemCategory.Face);
			result.AcceItemID = myItemInfo.getCurrentEquipItemID(ItemCategory.Acce);
			result.DecoItemID = myItemInfo.getCurrentEquipItemID(ItemCategory.Deco);
			result.InnerItemID = myItemInfo.getCurrentEquipItemID(ItemCategory.Inner);
			result.OuterItemID = myItemInfo.getCurrentEquipItemID(ItemCategory.Outer);
			result.FrameItemID = myItemInfo.getCurrentEquipItemID(ItemCategory.Waku);
			result.BGItemID = myItemInfo.getCurrentEquipItemID(ItemCategory.BG);
			result.SurfaceItemID = myItemInfo.getCurrentEquipItemID(ItemCategory.Surface);
			result.CharacterItemID = myItemInfo.getCurrentEquipItemID(ItemCategory.Character);
			result.VoiceItemID = myItemInfo.getCurrentEquipItemID(ItemCategory.Voice);
			return result;
		}

		/// <summary>
		/// The arguments follow the EquipItemUID constructor order (Waku, BG, Head, Acce, Face,
		/// Deco, Outer, Inner, Surface, Character, Voice), which differs from the field order in
		/// getCharacterAvatar.
		/// </summary>
		private static EquipItemUID getItemUIDs(MyItemInfo in_my_item_info)
		{
			MyItemInfo myItemInfo = in_my_item_info;
			return new EquipItemUID(myItemInfo.getCurrentEquipItemHeader(ItemCategory.Waku).UItemUID, myItemInfo.getCurrentEquipItemHeader(ItemCategory.BG).UItemUID, myItemInfo.getCurrentEquipItemHeader(ItemCategory.Head).UItemUID, myItemInfo.getCurrentEquipItemHeader(ItemCategory.Acce).UItemUID, myItemInfo.getCurrentEquipItemHeader(ItemCategory.Face).UItemUID, myItemInfo.getCurrentEquipItemHeader(ItemCategory.Deco).UItemUID, myItemInfo.getCurrentEquipItemHeader(ItemCategory.Outer).UItemUID, myItemInfo.getCurrentEquipItemHeader(ItemCategory.Inner).UItemUID, myItemInfo.getCurrentEquipItemHeader(ItemCategory.Surface).UItemUID, myItemInfo.getCurrentEquipItemHeader(ItemCategory.Character).UItemUID, myItemInfo.getCurrentEquipItemHeader(ItemCategory.Voice).UItemUID);
		}

		/// <summary>
		/// The price and medal count are computed once here to label the button. The handler
		/// computes them again when the button is pressed and opens the exchange dialog only if the
		/// medals cover the price. Otherwise the press only plays the button sound.
		/// </summary>
		private static void requestPurchaseButton(MyItemInfo in_my_item_info, PlayerInfoWindow in_player_window)
		{
			EventHandler tmp_event_handler = delegate
			{
				// Presses are ignored unless the single-touch check passes and no upload,
				// exchange, equip change, sale or discard is in progress.
				if (ItemDispUtil.OnPushSingleTouchButton() && !IsEquipChangeForbidden())
				{
					SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE3, SoundManager.SourceCategory.SE_2D);
					// The handler stays bound to the window, so it checks again at press time that
					// a shop article is still being tried on.
					if (in_my_item_info.isShopArticleEquipping())
					{
						getMedalExchangePriceParams(in_my_item_info, in_player_window, out var price2, out var my_medals2);
						if (price2.Enough(my_medals2))
						{
							requestMedalExchangeDialog(in_my_item_info, in_player_window);
						}
					}
				}
			};
			getMedalExchangePriceParams(in_my_item_info, in_player_window, out var price, out var my_medals);
			in_player_window.requestMedalExchangeConfirmButton(tmp_event_handler, price, my_medals);
		}

		/// <summary>
		/// The price is the total over the preferred shop article list, and my_medals is the
		/// player's medal count as held by the window.
		/// </summary>
		private static void getMedalExchangePriceParams(MyItemInfo in_my_item_info, PlayerInfoWindow in_player_window, out MedalExchangeShopPrice price, out MedalExchangeShopPrice my_medals)
		{
			List<MyItemInfo.MyEquipItem> preferredShopArticleList = in_my_item_info.getPreferredShopArticleList();
			price = in_my_item_info.getTotalMedalExchangePrice(preferredShopArticleList);
			my_medals = in_player_window.getMyMedals_Price();
		}

		/// <summary>
		/// Returns the first kind with a nonzero count, checked in the order Gold, Silver, Bronze.
		/// For example, a price of 0 gold, 3 silver and 10 bronze yields Silver, and an all-zero
		/// price yields Unknown.
		/// </summary>
		public static MedalKind getPreferredMedalKind(MedalExchangeShopPrice in_price)
		{
			if (in_price[MedalKind.Gold] > 0)
			{
				return MedalKind.Gold;
			}
			if (in_price[MedalKind.Silver] > 0)
			{
				return MedalKind.Silver;
			}
			if (in_price[MedalKind.Bronze] > 0)
			{
				return MedalKind.Bronze;
			}
			return MedalKind.Unknown;
		}

		private static void requestConfirmButton(MyItemInfo in_my_item_info, PlayerInfoWindow in_player_window)
		{
			EventHandler tmp_event_handler = delegate
			{
				if (ItemDispUtil.OnPushSingleTouchButton() && !IsEquipChangeForbidden())
				{
					SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE3, SoundManager.SourceCategory.SE_2D);
					// Shop articles have to be bought through the medal exchange before they can
					// be uploaded, so this handler uploads only when none is being tried on.
					if (!in_my_item_info.isShopArticleEquipping())
					{
						uploadEquipment(in_my_item_info, in_player_window);
					}
				}
			};
			in_player_window.requestConfirmButton(tmp_event_handler);
		}

		private static void eraseConfirmButton(PlayerInfoWindow in_player_window)
		{
			in_player_window.eraseConfirmButton();
		}

		private static void uploadEquipment(MyItemInfo in_my_item_info, PlayerInfoWindow in_player_window)
		{
			IsUploadingEquip = true;
			IsChangingEquip = true;
			MyItemInfo.IllegalEquipmentCheckStatus illegalEquipmentCheckStatus = in_my_item_info.checkIllegalEquipment();
			if (illegalEquipmentCheckStatus != MyItemInfo.IllegalEquipmentCheckStatus.OK)
			{
				if (illegalEquipmentCheckStatus == MyItemInfo.IllegalEquipmentCheckStatus.NG_COPYRIGHT)
				{
					requestCopyrightConflictDialog(in_my_item_info);
				}
				else
				{
					ItemDispUtil.requestWarnMessage("装備変更に失敗しました");
				}
				IsUploadingEquip = false;
				IsChangingEquip = false;
			}
			else
			{
				CharacterAvatar inAvatar = getCharacterAvatar(in_my_item_info.CurrentCharaType, in_my_item_info);
				EquipItemUID itemUIDs = getItemUIDs(in_my_item_info);
				// The texture is destroyed right after RequestUploadAvatar returns, so it is valid
				// only for the duration of that call.
				Texture2D texture2D = in_my_item_info.createCombinedAvatarImage();
				TmpMyItemInfo = in_my_item_info;
				TmpPlayerWindow = in_player_window;
				// Paired with decNowLoadingEffect in OnReceiveUploadResult.
				ItemDispUtil.addNowLoadingEffect();
				ApplicationServerAPI.RequestUploadAvatar(inAvatar, itemUIDs, texture2D, OnReceiveUploadResult);
				UnityEngine.Object.DestroyImmediate(texture2D);
			}
		}

		/// <summary>
		/// Success needs both uploadSuccess and HTTP 200. On success the changes are applied, the
		/// window textures and profile IDs are updated, the voice ID is written to the stored
		/// profile, and the buttons are refreshed. The Tmp context is cleared only on this success
		/// path, while the busy flags are lowered on both paths.
		/// </summary>
		private static void OnReceiveUploadResult(bool success, HttpStatusCode statusCode, bool uploadSuccess)
		{
			ItemDispUtil.decNowLoadingEffect();
			if (uploadSuccess && statusCode == HttpStatusCode.OK)
			{
				SoundManager.requestSceneSE(SoundDefines.MENU_SE_EQUIP_DECIDED);
				if (TmpMyItemInfo != null)
				{
					TmpMyItemInfo.applyEquipChanges();
					if (TmpPlayerWindow != null)
					{
						TmpPlayerWindow.ApplyAvatarTextureChanges();
						uint currentEquipItemID = TmpMyItemInfo.getCurrentEquipItemID(ItemCategory.BG);
						// A BG or frame ID of zero leaves the profile's current value unchanged.
						// The surface ID below is always written, zero included.
						if (currentEquipItemID != 0)
						{
							TmpPlayerWindow.UpdateProfileBGItemID(currentEquipItemID);
						}
						uint currentEquipItemID2 = TmpMyItemInfo.getCurrentEquipItemID(ItemCategory.Waku);
						if (currentEquipItemID2 != 0)
						{
							TmpPlayerWindow.UpdateProfileFrameItemID(currentEquipItemID2);
						}
						uint currentEquipItemID3 = TmpMyItemInfo.getCurrentEquipItemID(ItemCategory.Surface);
						TmpPlayerWindow.UpdateProfileSurfaceItemID(currentEquipItemID3);
						uint currentEquipItemID4 = TmpMyItemInfo.getCurrentEquipItemID(ItemCategory.Voice);
						// If no PlayerProfile data is stored, the voice ID is not saved anywhere.
						if (UserDataManager.GetData<PlayerProfileData>(UserDataType.PlayerProfile, out var out_mydata))
						{
							out_mydata.AvatarData.VoiceItemID = currentEquipItemID4;
							UserDataManager.SetData(UserDataType.PlayerProfile, out_mydata);
						}
						// Refreshes the button against the state that was just applied.
						requestConfirmButtons(TmpMyItemInfo, TmpPlayerWindow);
					}
				}
				TmpMyItemInfo = null;
				TmpPlayerWindow = null;
			}
			else
			{
				ItemDispUtil.requestWarnMessage("装備変更に失敗しました");
			}
			IsUploadingEquip = false;
			IsChangingEquip = false;
		}

		/// <summary>
		/// Uploads the caller's texture with the current avatar and item UIDs, reporting to the
		/// caller's callback. No busy flags or loading effect are set, and the texture is not
		/// destroyed here, so the caller keeps ownership of it.
		/// </summary>
		public static void RequestUploadAvatarImage(Texture2D in_avatar_texture, MyItemInfo in_my_item_info, ReceiveUploadAvatarCallback receiveCallback)
		{
			CharacterAvatar inAvatar = getCharacterAvatar(in_my_item_info.CurrentCharaType, in_my_item_info);
			EquipItemUID itemUIDs = getItemUIDs(in_my_item_info);
			ApplicationServerAPI.RequestUploadAvatar(inAvatar, itemUIDs, in_avatar_texture, receiveCallback);
		}

		/// <summary>
		/// Unlike the other dialog requests, this one replaces an open dialog instead of refusing.
		/// Pressing OK disposes it and frees the slot.
		/// </summary>
		public static void requestWarnDialog(string in_message)
		{
			if (m_dialog != null)
			{
				m_dialog.Dispose();
				m_dialog = null;
			}
			m_dialog = new MessageDialog_IgnoreBackKey(in_message, MessageDialog.ButtonType.OK);
			m_dialog.OnPush.AddOnceEventListener(delegate
			{
				m_dialog.Dispose();
				m_dialog = null;
			});
		}

		/// <summary>
		/// Lists up to five conflicting item names, one per bracketed line. A sixth entry stops the
		/// loop and switches to the alternate closing text. For example, 7 headers give 5 names
		/// plus the "など" ending, and 3 headers give 3 names plus the plain ending. An empty list
		/// gives only the plain ending.
		/// </summary>
		private static void requestCopyrightConflictDialog_Inner(List<ItemHeader> in_headers)
		{
			string text = string.Empty;
			int count = 0;
			bool hasOthers = false;
			foreach (ItemHeader in_header in in_headers)
			{
				// The pre-increment makes count reach 6 on the sixth item, which ends the loop.
				if (++count <= 5)
				{
					text = text + "「" + in_header.NameJP + "」\n";
					continue;
				}
				hasOthers = true;
				break;
			}
			if (hasOthers)
			{
				text += "\nなどは同時に装着できません";
			}
			else
			{
				text += "\nは同時に装着できません";
			}
			requestWarnDialog(text);
		}

		public static void requestCopyrightConflictDialog(MyItemInfo in_my_item_info)
		{
			List<ItemHeader> copyrightConflictListForWarningDisp = in_my_item_info.GetCopyrightConflictListForWarningDisp();
			requestCopyrightConflictDialog_Inner(copyrightConflictListForWarningDisp);
		}

		/// <summary>
		/// Opens only when the slot is free and nothing is busy. The once-listener disposes the
		/// dialog before uploading, so the failure path of the upload can open its own warning.
		/// Cancel only closes the dialog.
		/// </summary>
		public static void requestChangeCharacterDialog(MyItemInfo in_my_item_info, PlayerInfoWindow in_player_window, ItemHeader in_change_item_header, Texture2D[] in_change_texture = null)
		{
			if (m_dialog == null && !IsEquipChangeForbidden())
			{
				m_dialog = new MessageDialog_IgnoreBackKey("キャラクターを切り替えますか？\n(枠/背景/表面/ボイス以外の装備が外れます)", MessageDialog.ButtonType.OK, MessageDialog.ButtonType.Cancel);
				m_dialog.OnPush.AddOnceEventListener(delegate(MessageDialog.ButtonType btn)
				{
					m_dialog.Dispose();
					m_dialog = null;
					if (btn == MessageDialog.ButtonType.OK)
					{
						uploadChangeCharacter(in_my_item_info, in_player_window, in_change_item_header, in_change_texture, is_reset_voice_item: false);
					}
				});
			}
		}

		/// <summary>
		/// Takes the character's default equip for the category, indexed by the category's int
		/// value. A null chara_info or a missing default fits an empty header, which clears that
		/// slot.
		/// </summary>
		private static void fitNewCharacterEquip(MyItemInfo in_my_item_info, MyItemInfo.MyDefaultCharaInfo chara_info, ItemCategory in_category)
		{
			MyItemInfo.MyEquipInfo myEquipInfo = null;
			if (chara_info != null)
			{
				myEquipInfo = chara_info.m_default_equip[(int)in_category];
			}
			if (myEquipInfo == null)
			{
				in_my_item_info.fitNewEquipItem_Character(in_category, default(ItemHeader));
			}
			else
			{
				in_my_item_info.fitNewEquipItem_Character(in_category, myEquipInfo.m_equip.Header, myEquipInfo.m_mytex2d_array.Textures);
			}
		}

		/// <summary>
		/// A normal character type needs its default info to have been received; without it the
		/// method warns, lowers the flags and returns before changing anything. It then sets the
		/// type, fits the defaults into the six body categories and clears the Character slot. The
		/// Special type empties the body slots, optionally the voice slot, and fits the chosen
		/// character item with its textures. Waku, BG and Surface are left untouched in both
		/// branches.
		/// </summary>
		private static void uploadChangeCharacter(MyItemInfo in_my_item_info, PlayerInfoWindow in_player_window, ItemHeader in_change_item_header, Texture2D[] in_change_texture, bool is_reset_voice_item)
		{
			IsUploadingEquip = true;
			IsChangingEquip = true;
			MyItemInfo myItemInfo = in_my_item_info;
			CharacterType type = in_change_item_header.CharacterType;
			if (type != CharacterType.Special)
			{
				MyItemInfo.MyDefaultCharaInfo myDefaultCharaInfo = myItemInfo.getMyDefaultCharaInfo(type);
				if (myDefaultCharaInfo == null)
				{
					ItemDispUtil.requestWarnMessage("キャラクター情報の受信が完了していません");
					IsUploadingEquip = false;
					IsChangingEquip = false;
					return;
				}
				myItemInfo.fitNewCharacter(type);
				fitNewCharacterEquip(myItemInfo, myDefaultCharaInfo, ItemCategory.Head);
				fitNewCharacterEquip(myItemInfo, myDefaultCharaInfo, ItemCategory.Face);
				fitNewCharacterEquip(myItemInfo, myDefaultCharaInfo, ItemCategory.Acce);
				fitNewCharacterEquip(myItemInfo, myDefaultCharaInfo, ItemCategory.Deco);
				fitNewCharacterEquip(myItemInfo, myDefaultCharaInfo, ItemCategory.Inner);
				fitNewCharacterEquip(myItemInfo, myDefaultCharaInfo, ItemCategory.Outer);
				fitNewCharacterEquip(myItemInfo, null, ItemCategory.Character);
			}
			else
			{
				myItemInfo.fitNewCharacter(type);
				fitNewCharacterEquip(myItemInfo, null, ItemCategory.Head);
				fitNewCharacterEquip(myItemInfo, null, ItemCategory.Face);
				fitNewCharacterEquip(myItemInfo, null, ItemCategory.Acce);
				fitNewCharacterEquip(myItemInfo, null, ItemCategory.Deco);
				fitNewCharacterEquip(myItemInfo, null, ItemCategory.Inner);
				fitNewCharacterEquip(myItemInfo, null, ItemCategory.Outer);
				// Only requestChangeCharacterPlusDialog passes true, so the plain character switch
				// keeps the equipped voice.
				if (is_reset_voice_item)
				{
					fitNewCharacterEquip(myItemInfo, null, ItemCategory.Voice);
				}
				myItemInfo.fitNewEquipItem_Character(ItemCategory.Character, in_change_item_header, in_change_texture);
			}
			// If the check fails, both the character switch and the equip changes are rolled back
			// before the flags are lowered, so the window returns to its previous state.
			MyItemInfo.IllegalEquipmentCheckStatus illegalEquipmentCheckStatus = myItemInfo.checkIllegalEquipment();
			if (illegalEquipmentCheckStatus != MyItemInfo.IllegalEquipmentCheckStatus.OK)
			{
				if (illegalEquipmentCheckStatus == MyItemInfo.IllegalEquipmentCheckStatus.NG_COPYRIGHT)
				{
					requestCopyrightConflictDialog(in_my_item_info);
				}
				else
				{
					ItemDispUtil.requestWarnMessage("切り替えに失敗しました");
				}
				myItemInfo.undoChangeNewCharacter();
				myItemInfo.resetEquipChanges();
				IsUploadingEquip = false;
				IsChangingEquip = false;
			}
			else
			{
				// The new type is passed explicitly to both the avatar and the image builder
				// rather than being read from CurrentCharaType.
				CharacterAvatar inAvatar = getCharacterAvatar(type, in_my_item_info);
				EquipItemUID itemUIDs = getItemUIDs(in_my_item_info);
				Texture2D texture2D = myItemInfo.createCombinedAvatarImage(type);
				TmpMyItemInfo = in_my_item_info;
				TmpPlayerWindow = in_player_window;
				ItemDispUtil.addNowLoadingEffect();
				ApplicationServerAPI.RequestUploadAvatar(inAvatar, itemUIDs, texture2D, OnReceiveChangeCharacterResult);
				UnityEngine.Object.DestroyImmediate(texture2D);
			}
		}

		/// <summary>
		/// Reads the context into locals. If either value is null, everything is skipped, including
		/// decNowLoadingEffect, and only the context and flags are cleared. On success the
		/// character and then the equip changes are applied, and the avatar and nameplate textures
		/// are rebuilt. The type, body, character and voice IDs are saved to the profile, while BG,
		/// frame and surface are not written here.
		/// </summary>
		private static void OnReceiveChangeCharacterResult(bool success, HttpStatusCode statusCode, bool uploadSuccess)
		{
			MyItemInfo tmpMyItemInfo = TmpMyItemInfo;
			PlayerInfoWindow tmpPlayerWindow = TmpPlayerWindow;
			if (tmpMyItemInfo != null && tmpPlayerWindow != null)
			{
				ItemDispUtil.decNowLoadingEffect();
				if (uploadSuccess && statusCode == HttpStatusCode.OK)
				{
					SoundManager.requestSceneSE(SoundDefines.MENU_SE_EQUIP_DECIDED);
					tmpMyItemInfo.applyChangeNewCharacter();
					tmpMyItemInfo.applyEquipChanges();
					// TmpMyItemInfo still refers to the same object as tmpMyItemInfo here, because
					// the fields are cleared only at the end.
					Texture2D avatarTexture = TmpMyItemInfo.createCombinedAvatarImage();
					Texture2D avatarTextureForNamePlate = TmpMyItemInfo.getAvatarImageForNamePlate();
					tmpPlayerWindow.ChangeAvatarTexture(avatarTexture, avatarTextureForNamePlate);
					tmpPlayerWindow.ApplyAvatarTextureChanges();
					if (UserDataManager.GetData<PlayerProfileData>(UserDataType.PlayerProfile, out var out_mydata))
					{
						out_mydata.AvatarData.Type = tmpMyItemInfo.CurrentCharaType;
						out_mydata.AvatarData.HeadItemID = tmpMyItemInfo.getCurrentEquipItemID(ItemCategory.Head);
						out_mydata.AvatarData.FaceItemID = tmpMyItemInfo.getCurrentEquipItemID(ItemCategory.Face);
						out_mydata.AvatarData.AcceItemID = tmpMyItemInfo.getCurrentEquipItemID(ItemCategory.Acce);
						out_mydata.AvatarData.DecoItemID = tmpMyItemInfo.getCurrentEquipItemID(ItemCategory.Deco);
						out_mydata.AvatarData.InnerItemID = tmpMyItemInfo.getCurrentEquipItemID(ItemCategory.Inner);
						out_mydata.AvatarData.OuterItemID = tmpMyItemInfo.getCurrentEquipItemID(ItemCategory.Outer);
						out_mydata.AvatarData.CharacterItemID = tmpMyItemInfo.getCurrentEquipItemID(ItemCategory.Character);
						out_mydata.AvatarData.VoiceItemID = tmpMyItemInfo.getCurrentEquipItemID(ItemCategory.Voice);
						UserDataManager.SetData(UserDataType.PlayerProfile, out_mydata);
					}
				}
				else
				{
					// A status cast from -1 gets its own message. Every other failure, including
					// upload rejection with status 200, gets the generic switch-failure text.
					if (statusCode == (HttpStatusCode)(-1))
					{
						ItemDispUtil.requestWarnMessage("データの受信に失敗しました");
					}
					else
					{
						ItemDispUtil.requestWarnMessage("切り替えに失敗しました");
					}
					tmpMyItemInfo.undoChangeNewCharacter();
					tmpMyItemInfo.resetEquipChanges();
				}
			}
			TmpMyItemInfo = null;
			TmpPlayerWindow = null;
			IsUploadingEquip = false;
			IsChangingEquip = false;
		}

		/// <summary>
		/// There are three cases. A target ID of zero removes the voice: the method returns with no
		/// dialog if none is equipped, and otherwise offers OK and Cancel. A target equal to the
		/// equipped voice offers only preview and Cancel. Any other target offers OK, preview and
		/// Cancel. DontRequestButtonSE is set because the handler plays its own sound on closing
		/// buttons.
		/// </summary>
		public static void requestChangeVoiceDialog(MyItemInfo in_my_item_info, PlayerInfoWindow in_player_window, ItemHeader in_change_item_header, string in_voice_prefix, List<string> in_suffix_list)
		{
			if (m_dialog == null && !IsEquipChangeForbidden())
			{
				int voice_id = 0;
				uint currentEquipItemID = in_my_item_info.getCurrentEquipItemID(ItemCategory.Voice);
				if (in_change_item_header.ID == 0)
				{
					if (currentEquipItemID == 0)
					{
						return;
					}
					m_dialog = new MessageDialog_IgnoreBackKey("ボイスを切り替えますか？", MessageDialog.ButtonType.OK, MessageDialog.ButtonType.Cancel);
				}
				else if (in_change_item_header.ID == currentEquipItemID)
				{
					m_dialog = new MessageDialog_IgnoreBackKey("装備中のボイスです", MessageDialog.ButtonType.PreviewSound, MessageDialog.ButtonType.Cancel);
				}
				else
				{
					m_dialog = new MessageDialog_IgnoreBackKey("ボイスを切り替えますか？", MessageDialog.ButtonType.OK, MessageDialog.ButtonType.PreviewSound, MessageDialog.ButtonType.Cancel);
				}
				m_dialog.DontRequestButtonSE = true;
				// The listener is persistent rather than once-only, so preview presses leave the
				// dialog open and only OK or Cancel dispose it.
				m_dialog.OnPush.AddEventListener(delegate(MessageDialog.ButtonType btn)
				{
					if (btn == MessageDialog.ButtonType.PreviewSound)
					{
						if (SoundManager.isPlayingAnySE())
						{
							SoundManager.stopAllSE();
						}
						// voice_id is captured by the closure and cycles through the suffixes.
						// With 3 suffixes, presses play 0, 1, 2, 0 and so on. With an empty list,
						// a preview press only stops any playing sound effect.
						if (in_suffix_list.Count >= 1)
						{
							SoundManager.requestSceneAddonSound(in_voice_prefix + "_" + in_suffix_list[voice_id], SoundManager.SourceCategory.CHARA_VOICE_SP);
							if (++voice_id >= in_suffix_list.Count)
							{
								voice_id = 0;
							}
						}
					}
					else
					{
						SoundManager.requestSystemSE_StepOverScenes(SoundDefines.SYS_SE_BUTTON_TYPE2);
						m_dialog.Dispose();
						m_dialog = null;
						if (btn == MessageDialog.ButtonType.OK)
						{
							ItemHeader currentEquipItemHeader = in_my_item_info.getCurrentEquipItemHeader(ItemCategory.Character);
							bool isSpCharPlus = currentEquipItemHeader.IsSpCharPlus;
							uint spCharPlusVoiceID = currentEquipItemHeader.SpCharPlusVoiceID;
							// An SP Plus character with its own voice ID blocks the voice change,
							// and a message dialog reuses the slot that was just freed. No upload
							// happens in that case.
							if (currentEquipItemHeader.ID != 0 && isSpCharPlus && spCharPlusVoiceID != 0)
							{
								m_dialog = new MessageDialog_IgnoreBackKey(MjWords.SP_CHARA_WITH_VOICE + "を装備している為\nボイスを切り替えできません", MessageDialog.ButtonType.OK);
								m_dialog.OnPush.AddEventListener(delegate
								{
									m_dialog.Dispose();
									m_dialog = null;
								});
							}
							else
							{
								// The voice is fitted through the closet path first, so
								// uploadChangeVoice checks and sends the new selection.
								in_my_item_info.fitNewEquipItem_Closet(ItemCategory.Voice, in_change_item_header);
								uploadChangeVoice(in_my_item_info, in_player_window);
							}
						}
					}
				});
			}
		}

		/// <summary>
		/// Mirrors uploadEquipment, but a failed legality check resets all equip changes. The
		/// callback receives its context through a closure instead of the Tmp fields, so a voice
		/// upload does not overwrite them.
		/// </summary>
		private static void uploadChangeVoice(MyItemInfo in_my_item_info, PlayerInfoWindow in_player_window)
		{
			IsUploadingEquip = true;
			IsChangingEquip = true;
			MyItemInfo.IllegalEquipmentCheckStatus illegalEquipmentCheckStatus = in_my_item_info.checkIllegalEquipment();
			if (illegalEquipmentCheckStatus != MyItemInfo.IllegalEquipmentCheckStatus.OK)
			{
				if (illegalEquipmentCheckStatus == MyItemInfo.IllegalEquipmentCheckStatus.NG_COPYRIGHT)
				{
					requestCopyrightConflictDialog(in_my_item_info);
				}
				else
				{
					ItemDispUtil.requestWarnMessage("切り替えに失敗しました");
				}
				in_my_item_info.resetEquipChanges();
				IsUploadingEquip = false;
				IsChangingEquip = false;
			}
			else
			{
				CharacterAvatar inAvatar = getCharacterAvatar(in_my_item_info.CurrentCharaType, in_my_item_info);
				EquipItemUID itemUIDs = getItemUIDs(in_my_item_info);
				Texture2D texture2D = in_my_item_info.createCombinedAvatarImage();
				ItemDispUtil.addNowLoadingEffect();
				ApplicationServerAPI.RequestUploadAvatar(inAvatar, itemUIDs, texture2D, delegate(bool success, HttpStatusCode statusCode, bool uploadSuccess)
				{
					OnReceiveChangeVoiceResult(success, statusCode, uploadSuccess, in_my_item_info, in_player_window);
				});
				UnityEngine.Object.DestroyImmediate(texture2D);
			}
		}

		/// <summary>
		/// On success the changes are applied and only the voice ID is saved to the profile, with
		/// no player-window update. On failure the equip changes are reset and a message is shown,
		/// with a status cast from -1 distinguished from other failures as in the character
		/// callback.
		/// </summary>
		private static void OnReceiveChangeVoiceResult(bool success, HttpStatusCode statusCode, bool uploadSuccess, MyItemInfo in_my_item_info, PlayerInfoWindow in_player_info_window)
		{
			ItemDispUtil.decNowLoadingEffect();
			if (uploadSuccess && statusCode == HttpStatusCode.OK)
			{
				SoundManager.requestSceneSE(SoundDefines.MENU_SE_EQUIP_DECIDED);
				if (in_my_item_info != null)
				{
					in_my_item_info.applyEquipChanges();
					uint currentEquipItemID = in_my_item_info.getCurrentEquipItemID(ItemCategory.Voice);
					if (UserDataManager.GetData<PlayerProfileData>(UserDataType.PlayerProfile, out var out_mydata))
					{
						out_mydata.AvatarData.VoiceItemID = currentEquipItemID;
						UserDataManager.SetData(UserDataType.PlayerProfile, out_mydata);
					}
				}
			}
			else
			{
				in_my_item_info.resetEquipChanges();
				if (statusCode == (HttpStatusCode)(-1))
				{
					ItemDispUtil.requestWarnMessage("データ受信に失敗しました");
				}
				else
				{
					ItemDispUtil.requestWarnMessage("切り替えに失敗しました");
				}
			}
			IsUploadingEquip = false;
			IsChangingEquip = false;
		}

		/// <summary>
		/// Works like the voice dialog, with a cycling preview of the Plus character's voice.
		/// Choosing the equipped item offers only preview and Cancel, and there is no early return
		/// for ID zero. OK switches the character with is_reset_voice_item true.
		/// DontRequestButtonSE is not set here, and closing plays no extra sound.
		/// </summary>
		public static void requestChangeCharacterPlusDialog(MyItemInfo in_my_item_info, PlayerInfoWindow in_player_window, ItemHeader in_change_item_header, Texture2D[] in_change_texture, string in_voice_prefix, List<string> in_suffix_list)
		{
			if (m_dialog == null && !IsEquipChangeForbidden())
			{
				int voice_id = 0;
				uint currentEquipItemID = in_my_item_info.getCurrentEquipItemID(ItemCategory.Character);
				if (in_change_item_header.ID == currentEquipItemID)
				{
					m_dialog = new MessageDialog_IgnoreBackKey("装備中です", MessageDialog.ButtonType.PreviewSound, MessageDialog.ButtonType.Cancel);
				}
				else
				{
					m_dialog = new MessageDialog_IgnoreBackKey("キャラクターを切り替えますか？\n(枠/背景/表面以外の装備が外れます)", MessageDialog.ButtonType.OK, MessageDialog.ButtonType.PreviewSound, MessageDialog.ButtonType.Cancel);
				}
				m_dialog.OnPush.AddEventListener(delegate(MessageDialog.ButtonType btn)
				{
					if (btn == MessageDialog.ButtonType.PreviewSound)
					{
						if (SoundManager.isPlayingAnySE())
						{
							SoundManager.stopAllSE();
						}
						if (in_suffix_list.Count >= 1)
						{
							SoundManager.requestSceneAddonSound(in_voice_prefix + "_" + in_suffix_list[voice_id], SoundManager.SourceCategory.CHARA_VOICE_SP);
							if (++voice_id >= in_suffix_list.Count)
							{
								voice_id = 0;
							}
						}
					}
					else
					{
						m_dialog.Dispose();
						m_dialog = null;
						if (btn == MessageDialog.ButtonType.OK)
						{
							uploadChangeCharacter(in_my_item_info, in_player_window, in_change_item_header, in_change_texture, is_reset_voice_item: true);
						}
					}
				});
			}
		}

		/// <summary>
		/// Does nothing while the slot is busy, and in that case in_push_delegate never runs.
		/// Otherwise it saves the window's display mode before switching to in_disp_mode, so
		/// eraseItemDialog can restore it.
		/// </summary>
		private static void requestItemDialog(string in_message, bool in_mute_se, PlayerInfoWindow.DispMode in_disp_mode, EventHandler<MessageDialog.ButtonType> in_push_delegate, MyItemInfo in_my_item_info, PlayerInfoWindow in_player_window)
		{
			if (m_dialog == null)
			{
				m_recent_player_window_disp_mode = in_player_window.InfoWindowDispMode;
				in_player_window.changeDispMode(in_disp_mode);
				m_dialog = new MessageDialog_IgnoreBackKey(in_message, MessageDialog.ButtonType.Cancel, MessageDialog.ButtonType.OK);
				m_dialog.DontRequestButtonSE = in_mute_se;
				m_dialog.OnPush.AddOnceEventListener(in_push_delegate);
			}
		}

		/// <summary>
		/// The display mode is restored only when a dialog was actually open.
		/// </summary>
		private static void eraseItemDialog(PlayerInfoWindow in_player_window)
		{
			if (m_dialog != null)
			{
				m_dialog.Dispose();
				m_dialog = null;
				in_player_window.changeDispMode(m_recent_player_window_disp_mode);
			}
		}

		/// <summary>
		/// The context is stored before the dialog opens so the buy callback can reach it. On OK
		/// the medal exchange flag is raised, the headers of preferred articles located in
		/// medal-exchange shops are collected, and the legality check runs before the buy request,
		/// so an illegal combination is rejected without any purchase.
		/// </summary>
		private static void requestMedalExchangeDialog(MyItemInfo in_my_item_info, PlayerInfoWindow in_player_window)
		{
			tmp_my_item_info = in_my_item_info;
			tmp_player_window = in_player_window;
			requestItemDialog("交換してもよろしいですか？", in_mute_se: false, PlayerInfoWindow.DispMode.FOR_SHOP_DIALOGUE, delegate(MessageDialog.ButtonType btn)
			{
				eraseItemDialog(in_player_window);
				if (btn == MessageDialog.ButtonType.OK)
				{
					IsExchangingMedal = true;
					List<MyItemInfo.MyEquipItem> preferredShopArticleList = in_my_item_info.getPreferredShopArticleList();
					List<IMasterIDItem> list = new List<IMasterIDItem>();
					ShopData empty = ShopData.CreateEmpty();
					foreach (MyItemInfo.MyEquipItem item in preferredShopArticleList)
					{
						if (item.LocationInterface is ShopLocation shopLocation && shopLocation.m_shop.Type == ShopType.MedalExchange)
						{
							// Each matching article overwrites the target shop, so with articles
							// from several exchange shops the last shop seen receives all
							// collected headers.
							empty = shopLocation.m_shop;
							list.Add(item.Header);
						}
					}
					// No matching article leaves both the empty shop and an empty list, which ends
					// in the exchange-failure message with the flag lowered.
					if (empty.Type != ShopType.Unknown && list.Count > 0)
					{
						MyItemInfo.IllegalEquipmentCheckStatus illegalEquipmentCheckStatus = in_my_item_info.checkIllegalEquipment();
						if (illegalEquipmentCheckStatus != MyItemInfo.IllegalEquipmentCheckStatus.OK)
						{
							if (illegalEquipmentCheckStatus == MyItemInfo.IllegalEquipmentCheckStatus.NG_COPYRIGHT)
							{
								requestCopyrightConflictDialog(in_my_item_info);
							}
							else
							{
								ItemDispUtil.requestWarnMessage("装備変更に失敗しました");
							}
							IsExchangingMedal = false;
						}
						else
						{
							ItemDispUtil.addNowLoadingEffect();
							ApplicationServerAPI.RequestBuyItem(empty, list, in_my_item_info.ExchangeToken, onReceiveBuyItemCallback);
						}
					}
					else
					{
						ItemDispUtil.requestWarnMessage("交換に失敗しました");
						IsExchangingMedal = false;
					}
				}
			}, in_my_item_info, in_player_window);
		}

		/// <summary>
		/// Success needs both success and BuyResponseCode.SUCCESS. The window is refreshed, the
		/// medal counts are set from the after values, the shop prices of the preferred equips are
		/// cleared, the buttons are refreshed, and the bought outfit is uploaded through
		/// uploadEquipment. IsExchangingMedal is still true during that upload and is lowered only
		/// at the end.
		/// </summary>
		private static void onReceiveBuyItemCallback(bool success, HttpStatusCode statusCode, BuyResponseCode responseCode, BuyErrorReason errorReason, ITreasureData[] buyItem, int beforeBronzeMedal, int beforeSilverMedal, int beforeGoldMedal, int afterBronzeMedal, int afterSilverMedal, int afterGoldMedal)
		{
			ItemDispUtil.decNowLoadingEffect();
			if (success && responseCode == BuyResponseCode.SUCCESS)
			{
				SoundManager.requestSceneSE(SoundDefines.MENU_SE_ITEM_SOLD);
				tmp_my_item_info.refleshCurrentMainWindow();
				tmp_player_window.UpdatePlayerProfile_Medal(afterBronzeMedal, afterSilverMedal, afterGoldMedal);
				tmp_my_item_info.clearShopPricesOfPreferredEquips();
				requestConfirmButtons(tmp_my_item_info, tmp_player_window);
				uploadEquipment(tmp_my_item_info, tmp_player_window);
				tmp_my_item_info.requestCloseCurrentPropertyWindow();
			}
			else
			{
				// Known error reasons show their own message and clear flag. Every other failure
				// falls back to the generic exchange-failure message. TOKEN_DIFFER shows the same
				// text as the fallback.
				bool flag = true;
				if (responseCode == BuyResponseCode.ERROR)
				{
					if (errorReason == BuyErrorReason.MEDAL_NOT_ENOUGH)
					{
						ItemDispUtil.requestWarnMessage("メダルが足りません");
						flag = false;
					}
					else if (errorReason == BuyErrorReason.OVER_CAPACITY)
					{
						ItemDispUtil.requestWarnMessage("クローゼットに空きがないため\n交換できません");
						flag = false;
					}
					else if (errorReason == BuyErrorReason.TOKEN_DIFFER)
					{
						ItemDispUtil.requestWarnMessage("交換に失敗しました");
						flag = false;
					}
				}
				if (flag)
				{
					ItemDispUtil.requestWarnMessage("交換に失敗しました");
				}
			}
			IsExchangingMedal = false;
		}

		/// <summary>
		/// With no shop try-on changes, the method exits at once, resets the shop changes and
		/// refreshes the buttons. Otherwise it asks first, and on OK it also reapplies the
		/// preferred equip textures to the window. IsChangingEquip is held true while these
		/// synchronous steps run. The dialog is disposed on every button.
		/// </summary>
		public static void requestMedalExchangeExitDialog(MyItemInfo in_my_item_info, PlayerInfoWindow in_player_window, MedalExchangeExitHandler in_exit_delegate)
		{
			if (m_dialog == null && !IsEquipChangeForbidden())
			{
				if (!in_my_item_info.isShopEquipChangesExist())
				{
					in_exit_delegate(null);
					in_my_item_info.resetEquipChanges_Shop();
					requestConfirmButtons(in_my_item_info, in_player_window);
				}
				else
				{
					m_dialog = new MessageDialog_IgnoreBackKey("試着を破棄しますがよろしいですか？", MessageDialog.ButtonType.OK, MessageDialog.ButtonType.Cancel);
					m_dialog.OnPush.AddOnceEventListener(delegate(MessageDialog.ButtonType btn)
					{
						if (btn == MessageDialog.ButtonType.OK)
						{
							IsChangingEquip = true;
							in_exit_delegate(null);
							in_my_item_info.resetEquipChanges_Shop();
							in_my_item_info.applyPreferredEquipItemTexture(in_player_window);
							requestConfirmButtons(in_my_item_info, in_player_window);
							IsChangingEquip = false;
						}
						if (m_dialog != null)
						{
							m_dialog.Dispose();
							m_dialog = null;
						}
					});
				}
			}
		}

		/// <summary>
		/// With no equip changes and no shop items, the method exits without asking. On OK it
		/// exits, resets the avatar textures and all equip changes, and erases the confirm button.
		/// Cancel only closes the dialog.
		/// </summary>
		public static void requestMyItemMenuExitDialog(MyItemInfo in_my_item_info, PlayerInfoWindow in_player_window, MyItemMenuExitHandler in_exit_delegate)
		{
			if (m_dialog != null || IsEquipChangeForbidden())
			{
				return;
			}
			if (!in_my_item_info.isEquipChangesExist() && !in_my_item_info.isShopItemExist())
			{
				in_exit_delegate(null);
				return;
			}
			m_dialog = new MessageDialog_IgnoreBackKey("試着を破棄しますがよろしいですか？", MessageDialog.ButtonType.OK, MessageDialog.ButtonType.Cancel);
			m_dialog.OnPush.AddOnceEventListener(delegate(MessageDialog.ButtonType btn)
			{
				if (btn == MessageDialog.ButtonType.OK)
				{
					IsChangingEquip = true;
					in_exit_delegate(null);
					in_player_window.ResetAvatarTextures();
					in_my_item_info.resetEquipChanges();
					in_player_window.eraseConfirmButton();
					IsChangingEquip = false;
				}
				m_dialog.Dispose();
				m_dialog = null;
			});
		}

		/// <summary>
		/// None, Temporary and CardBinder are never valid destinations. The same type is allowed
		/// only for Garage with a different ID. For example, Garage 1 to Garage 2 is true, Garage 1
		/// to Garage 1 is false, Closet to Closet is false, and Closet to Garage is true.
		/// </summary>
		public static bool isValidItemMoveDestination(ItemLocationType in_dst_type, uint in_dst_id, ItemLocationType in_src_type, uint in_src_id)
		{
			if (in_dst_type == ItemLocationType.None)
			{
				return false;
			}
			if (in_dst_type == ItemLocationType.Temporary)
			{
				return false;
			}
			if (in_dst_type == ItemLocationType.CardBinder)
			{
				return false;
			}
			if (in_dst_type == in_src_type)
			{
				if (in_dst_type != ItemLocationType.Garage)
				{
					return false;
				}
				if (in_dst_id == in_src_id)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Maps the four menu locations. Any other type yields NONE.
		/// </summary>
		public static LocationInMenu ItemLocationType_to_LocationInMenu(ItemLocationType in_type)
		{
			LocationInMenu result = LocationInMenu.NONE;
			switch (in_type)
			{
			case ItemLocationType.Closet:
				result = LocationInMenu.CLOSET;
				break;
			case ItemLocationType.CardBinder:
				result = LocationInMenu.CARD_BINDER;
				break;
			case ItemLocationType.Temporary:
				result = LocationInMenu.TEMPORARY;
				break;
			case ItemLocationType.Garage:
				result = LocationInMenu.GARAGE;
				break;
			}
			return result;
		}

		/// <summary>
		/// Inverse of ItemLocationType_to_LocationInMenu. Any other location yields None.
		/// </summary>
		public static ItemLocationType LocationInMenu_to_ItemLocationType(LocationInMenu in_loc)
		{
			ItemLocationType result = ItemLocationType.None;
			switch (in_loc)
			{
			case LocationInMenu.CLOSET:
				result = ItemLocationType.Closet;
				break;
			case LocationInMenu.CARD_BINDER:
				result = ItemLocationType.CardBinder;
				break;
			case LocationInMenu.TEMPORARY:
				result = ItemLocationType.Temporary;
				break;
			case LocationInMenu.GARAGE:
				result = ItemLocationType.Garage;
				break;
			}
			return result;
		}

		/// <summary>
		/// 下取り価格（銅メダル）。ヘッダーの売値がそのまま枚数になる。売値の無いアイテムは false。
		/// </summary>
		public static bool getItemRecyclePrice(ItemHeader in_header, out MedalExchangeShopPrice out_price)
		{
			// The out value is preset to zero so it is defined even when the method returns false.
			out_price = new MedalExchangeShopPrice(0, 0, 0);
			if (in_header.SellingPrice <= 0)
			{
				return false;
			}
			// The price goes into the first constructor argument only. For example, a SellingPrice
			// of 12 gives (12, 0, 0).
			out_price = new MedalExchangeShopPrice(in_header.SellingPrice, 0, 0);
			return true;
		}

		/// <summary>
		/// カードの下取り価格（銅メダル）。ヘッダーの下取り値が枚数になる。値の無いカードは false。
		/// </summary>
		public static bool getCardRecyclePrice(CardItemHeader in_header, out MedalExchangeShopPrice out_price)
		{
			out_price = new MedalExchangeShopPrice(0, 0, 0);
			if (in_header == null || in_header.TradeinPrice <= 0)
			{
				return false;
			}
			out_price = new MedalExchangeShopPrice(in_header.TradeinPrice, 0, 0);
			return true;
		}

		/// <summary>
		/// Gold items are excluded even when they have a selling price.
		/// </summary>
		public static bool isItemRecycleEnable(ItemHeader in_header)
		{
			if (in_header.IsGoldItem)
			{
				return false;
			}
			return getItemRecyclePrice(in_header, out var _);
		}

		/// <summary>
		/// A null header returns false before any property is read.
		/// </summary>
		public static bool isCardRecycleEnable(CardItemHeader in_header)
		{
			if (in_header == null)
			{
				return false;
			}
			if (in_header.IsGoldItem)
			{
				return false;
			}
			return getCardRecyclePrice(in_header, out var _);
		}

		/// <summary>
		/// Returns NONE for a null entry, an entry whose textures are still loading, or ID zero.
		/// Missing textures give DISABLE. An SP Plus item whose voice is not yet valid gives
		/// NOT_DOWNLOADED_YET. A match with the preferred (tried-on) character type gives CURRENT,
		/// and a Special type also needs its ID to match the applied Character header. All other
		/// cases stay NONE.
		/// </summary>
		public static Treasure.TreasureDisp.EquipStates calcEquipState_CharacterItem(MyItemInfo in_my_item_info, LoadedItemInfo linfo)
		{
			Treasure.TreasureDisp.EquipStates result = Treasure.TreasureDisp.EquipStates.NONE;
			if (linfo == null)
			{
				return result;
			}
			if (linfo.m_is_texture_loading)
			{
				return result;
			}
			ItemHeader header = linfo.m_header;
			if (header.ID == 0)
			{
				return result;
			}
			ItemHeader appliedEquipItemHeader = in_my_item_info.getAppliedEquipItemHeader(header.Category);
			if (linfo.m_item_textures == null || linfo.m_item_textures.Length == 0)
			{
				result = Treasure.TreasureDisp.EquipStates.DISABLE;
			}
			else if (header.CharacterType == CharacterType.Special && header.IsSpCharPlus && header.SpCharPlusVoiceID != 0 && CharaVoiceLoader.GetValidVoiceInfo(AddonSoundInfo.SoundGroup.PLUS_VOICE, header.SpCharPlusVoiceID) == null)
			{
				result = Treasure.TreasureDisp.EquipStates.NOT_DOWNLOADED_YET;
			}
			else if (header.CharacterType == in_my_item_info.PreferredCharaType)
			{
				if (header.CharacterType == CharacterType.Special)
				{
					if (appliedEquipItemHeader.ID == header.ID)
					{
						result = Treasure.TreasureDisp.EquipStates.CURRENT;
					}
				}
				else
				{
					result = Treasure.TreasureDisp.EquipStates.CURRENT;
				}
			}
			return result;
		}

		/// <summary>
		/// ID zero stands for the "no voice" entry and is CURRENT when no voice is applied. A
		/// nonzero ID gives NOT_DOWNLOADED_YET without valid voice info, or CURRENT when it is the
		/// applied voice. Voices never get FITTING.
		/// </summary>
		public static Treasure.TreasureDisp.EquipStates calcEquipState_VoiceItem(MyItemInfo in_my_item_info, uint in_voice_item_id)
		{
			Treasure.TreasureDisp.EquipStates result = Treasure.TreasureDisp.EquipStates.NONE;
			ItemHeader appliedEquipItemHeader = in_my_item_info.getAppliedEquipItemHeader(ItemCategory.Voice);
			if (in_voice_item_id == 0)
			{
				if (appliedEquipItemHeader.ID == 0)
				{
					result = Treasure.TreasureDisp.EquipStates.CURRENT;
				}
			}
			else
			{
				AddonSoundAssetInfo validVoiceInfo = CharaVoiceLoader.GetValidVoiceInfo(AddonSoundInfo.SoundGroup.SP_VOICE, in_voice_item_id);
				if (validVoiceInfo == null)
				{
					result = Treasure.TreasureDisp.EquipStates.NOT_DOWNLOADED_YET;
				}
				else if (appliedEquipItemHeader.ID == in_voice_item_id)
				{
					result = Treasure.TreasureDisp.EquipStates.CURRENT;
				}
			}
			return result;
		}

		/// <summary>
		/// Compares against the set list's BGM for this kind. ID zero is CURRENT when the set list
		/// has none. Otherwise an empty or missing voice-list entry gives DISABLE, not downloaded
		/// gives NOT_DOWNLOADED_YET, and a load-ready matching ID gives CURRENT. Any other status
		/// leaves NONE.
		/// </summary>
		public static Treasure.TreasureDisp.EquipStates calcEquipState_BgmItem(uint in_setlist_id, BgmKind in_bgm_kind, uint in_bgm_item_id)
		{
			Treasure.TreasureDisp.EquipStates result = Treasure.TreasureDisp.EquipStates.NONE;
			uint setListBgmID = SoundManager.getSetListBgmID(in_setlist_id, in_bgm_kind);
			if (in_bgm_item_id == 0)
			{
				if (setListBgmID == 0)
				{
					result = Treasure.TreasureDisp.EquipStates.CURRENT;
				}
			}
			else
			{
				switch (BgmItemUtil.GetLoadingReadyStatus(in_bgm_item_id))
				{
				case AddonSoundLoader.ReadyStatus.VOICE_LIST_IS_EMPTY:
				case AddonSoundLoader.ReadyStatus.NOT_FOUND_IN_VOICE_LIST:
					result = Treasure.TreasureDisp.EquipStates.DISABLE;
					break;
				case AddonSoundLoader.ReadyStatus.NOT_DOWNLOADED_YET:
					result = Treasure.TreasureDisp.EquipStates.NOT_DOWNLOADED_YET;
					break;
				case AddonSoundLoader.ReadyStatus.LOAD_READY:
					if (setListBgmID == in_bgm_item_id)
					{
						result = Treasure.TreasureDisp.EquipStates.CURRENT;
					}
					break;
				}
			}
			return result;
		}

		public static Treasure.TreasureDisp.EquipStates calcEquipState_CustomizeItem(LocationInMenu in_loc, MyItemInfo in_my_item_info, LoadedItemInfo linfo)
		{
			Treasure.TreasureDisp.EquipStates result = Treasure.TreasureDisp.EquipStates.NONE;
			if (linfo == null)
			{
				return result;
			}
			if (linfo.m_is_texture_loading)
			{
				return result;
			}
			ItemHeader header = linfo.m_header;
			ItemHeader appliedEquipItemHeader = in_my_item_info.getAppliedEquipItemHeader(header.Category);
			ItemHeader currentEquipItemHeader = in_my_item_info.getCurrentEquipItemHeader(header.Category);
			// The empty-slot entry matters only in the closet. It is CURRENT when nothing is
			// applied, or FITTING when nothing is tried on. Applied is checked first, so an entry
			// that is both applied and current shows CURRENT.
			if (header.ID == 0)
			{
				if (in_loc == LocationInMenu.CLOSET)
				{
					if (header.ID == appliedEquipItemHeader.ID)
					{
						result = Treasure.TreasureDisp.EquipStates.CURRENT;
					}
					else if (header.ID == currentEquipItemHeader.ID)
					{
						result = Treasure.TreasureDisp.EquipStates.FITTING;
					}
				}
			}
			else if (linfo.m_item_textures == null || linfo.m_item_textures.Length == 0)
			{
				result = Treasure.TreasureDisp.EquipStates.DISABLE;
			}
			else if (!in_my_item_info.isEquipEnable(header))
			{
				result = Treasure.TreasureDisp.EquipStates.DISABLE;
			}
			else if (in_loc == LocationInMenu.CLOSET)
			{
				if (header.ID == appliedEquipItemHeader.ID)
				{
					result = Treasure.TreasureDisp.EquipStates.CURRENT;
				}
				else if (header.ID == currentEquipItemHeader.ID)
				{
					result = Treasure.TreasureDisp.EquipStates.FITTING;
				}
			}
			return result;
		}

		/// <summary>
		/// In the shop list, ID zero is DISABLE, and FITTING requires both the ID and the UItemUID
		/// to match the tried-on shop item, so two entries with the same item ID are told apart.
		/// Shop articles never get CURRENT.
		/// </summary>
		public static Treasure.TreasureDisp.EquipStates calcEquipState_ShopArticleCustomizeItem(MyItemInfo in_my_item_info, LoadedItemInfo linfo)
		{
			Treasure.TreasureDisp.EquipStates result = Treasure.TreasureDisp.EquipStates.NONE;
			if (linfo == null)
			{
				return result;
			}
			if (linfo.m_is_texture_loading)
			{
				return result;
			}
			ItemHeader header = linfo.m_header;
			uint currentEquipShopItemID = in_my_item_info.getCurrentEquipShopItemID(header.Category);
			ulong currentEquipShopItemUItemUID = in_my_item_info.getCurrentEquipShopItemUItemUID(header.Category);
			if (header.ID == 0)
			{
				result = Treasure.TreasureDisp.EquipStates.DISABLE;
			}
			else if (linfo.m_item_textures == null || linfo.m_item_textures.Length == 0)
			{
				result = Treasure.TreasureDisp.EquipStates.DISABLE;
			}
			else if (!in_my_item_info.isEquipEnable(header))
			{
				result = Treasure.TreasureDisp.EquipStates.DISABLE;
			}
			else if (header.ID == currentEquipShopItemID && header.UItemUID == currentEquipShopItemUItemUID)
			{
				result = Treasure.TreasureDisp.EquipStates.FITTING;
			}
			return result;
		}
	}
}
