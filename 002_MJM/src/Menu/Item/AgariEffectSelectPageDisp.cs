/*
 * Shows a paged grid of the player's agari effect items, with a built-in "default" entry at the
 * head of page one, and lets the player switch the equipped effect. OnInitPage sets up the page,
 * creates an ItemListLoader and loads page 1. changePage asks the loader for one page, and
 * OnReceiveHeader builds an icon button from each returned header. Each button loads its thumbnail
 * asynchronously and, when pushed, opens a confirmation dialog. Choosing OK sends an equip request
 * to the server; on success the locally stored equipped ID is updated and the equip marks are
 * redrawn. IsShutDowned lets callbacks that arrive after OnExitPage return without touching the
 * page.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using MJM;
using MJM.Network;
using MJM.Network.UserCustomize;
using MJM.AgariEffectItem;
using MJM.SystemUI;
using MJM.Item;
using MJM.Item.Treasure;
using MJM.Item.Treasure.TreasureDisp;

namespace Menu.Item
{
	/// <summary>
	/// アガり演出選択ページ
	/// </summary>
	public class AgariEffectSelectPageDisp : MyItemMainWindowBase
	{
		private ILocation m_location_interface = null;

		private MyItemInfo m_my_item_info = null;

		private ItemListLoader m_loader = null;

		/// <summary>
		/// Number of non-item buttons, here only the default entry, placed before the items;
		/// changePage sets it to 1, and it shifts the item offset and adds to the page count.
		/// </summary>
		private int m_nb_system_button_count = 0;

		/// <summary>
		/// The open confirmation dialog; while it is non-null, RequestCheckDialog refuses to open
		/// another one.
		/// </summary>
		private MessageDialog m_checkDialog;

		/// <summary>
		/// Item ID of the last equip request, kept because the server callback does not carry it;
		/// it is stored as the equipped ID once the server confirms.
		/// </summary>
		private int m_selectr_id = 0;

		private const string m_FaildEquipMessage = "装備変更に失敗しました";

		private const string m_CheckEquipMessage = "アガリ演出を切り換えますか？";
		private const string m_EquippedMessage = "装備中のアイテムです";

		private int m_tempTopId = 0;

		public AgariEffectSelectPageDisp() { }

		/// <summary>
		/// Must be called before any other page method, since changePage(1) at the end relies on
		/// the loader created here.
		/// </summary>
		public void OnInitPage(ILocation in_location_interface, MyItemInfo in_my_item_info, PlayerInfoWindow in_player_window, System.Action in_request_back_func)
		{
			m_location_interface = in_location_interface;
			m_my_item_info = in_my_item_info;

			this.RequestBG("AGARI_MENU", 1);
			this.RequestBackButton((object button) =>
								{
									in_request_back_func();
								});
			this.SetDirectoryText("MYアイテム", "アガリ演出", null);

			// Reloads only when scrolling actually changed m_current_page, then clears the flag so
			// later scroll ends do not reload the same page.
			AEWidget.EventHandler page_scroll_up = (object push_sender) =>
						{
							if (m_is_page_changed)
							{
								this.changePage(m_current_page);
								m_is_page_changed = false;
							}
						};
			this.InitPageScrollEasy(2, page_scroll_up);

			// テキストをリクエスト(ソート)
			RequestAgariEffectSortButton();

			// ローダーを初期化
			m_loader = new ItemListLoader(m_my_item_info, m_location_interface);

			ResetWatchingContentsLoad();

			this.changePage(1);
		}

		/// <summary>
		/// Nulling the loader makes IsShutDowned return true, so pending load and server callbacks
		/// return early instead of touching disposed UI.
		/// </summary>
		public void OnExitPage()
		{
			if (m_loader != null)
			{
				m_loader.OnDispose();
				m_loader = null;
			}

			this.closeSubWindow();

			if (m_checkDialog != null)
			{
				m_checkDialog.Dispose();
				m_checkDialog = null;
			}

			this.Dispose();
		}

		/// <summary>
		/// 更新
		/// </summary>
		public void OnUpdate()
		{
			this.Update();
		}

		/// <summary>
		/// 表示ページの変更
		/// </summary>
		public override void changePage(int in_page)
		{
			DisableSortButton();

			this.clearContentsButton();

			// Example with NUM_OF_CONTENT = N: page 1 gives offset 0, which stays 0 because 0 < 1;
			// page 2 gives N, which becomes N-1 because page 1 showed the default entry plus only
			// N-1 items.
			in_page = Mathf.Max(in_page, 1);
			int offset = (in_page - 1) * NUM_OF_CONTENT;
			m_nb_system_button_count = 1;

			if (offset >= m_nb_system_button_count)
			{
				offset -= m_nb_system_button_count;
			}

			m_tempTopId = offset;

			// If the location is not a MyItemLocation, no load is requested and the page stays
			// empty.
			MyItemLocation location = (m_location_interface as MyItemLocation);
			if (location != null)
			{
				this.StartWatchingContentsLoad();
				m_loader.requestLoad(
							location.m_item_location,
							ItemCategory.AgariEffect,
							offset,
							NUM_OF_CONTENT,
							m_sort_type,
							OnReceiveHeader
				);
			}
		}

		/// <summary>
		/// ヘッダーを受信した
		/// </summary>
		void OnReceiveHeader(ItemHeader[] in_headers, int in_top_id, int in_total_item_count, out List<LoadedItemInfo> out_item_list)
		{
			// The out list is returned empty; the buttons are built directly in this method
			// instead.
			out_item_list = new List<LoadedItemInfo>();

			if (this.IsShutDowned()) return;

			// ページヘッダーがなかったら1ページ戻る。
			if (in_top_id != 0)
			{
				// Applies only when the page does not start at the first item, for example when
				// the last page has become empty; the first page still gets the default entry even
				// when there are no headers.
				if (in_headers == null || in_headers.Length == 0)
				{
					m_current_page--;
					this.changePage(m_current_page);
					return;
				}
			}

			// 総ページ数はアイテムボタンとシステムボタンを足して計算
			int max_page_number = ItemDispUtil.calcMaxPageNumber(in_total_item_count + m_nb_system_button_count, NUM_OF_CONTENT);
			this.UpdatePageNumber(m_current_page, max_page_number);

			int index = 0; // attach to contents node.

			bool isRequestLoad = false;

			// システムボタン追加
			int nbSystemButton_MaxShowPageNum = m_nb_system_button_count - ((m_current_page-1) * NUM_OF_CONTENT);
			// Page 1 gives 1 - 0 = 1, so the default entry is placed; any later page gives 1 - N
			// or less, so it is not.
			if(nbSystemButton_MaxShowPageNum > 0)
			{
				BitArray checkBits = new BitArray(0);
				// The default entry has ID 0, the same value refleshEquipIcons uses for the
				// default item, so it shows as equipped when the stored equipped ID is 0.
				ItemHeader header = new ItemHeader(
					0,
					0,
					ItemCategory.AgariEffect,
					"デフォルト",
					string.Empty, // description
					ItemRarity.Common,
					string.Empty,// detail
					0,  //SellingPrice
					0,  //EquipPrice
					false,  //IsEquip
					false,  //IsSellable
					0,  //Level
					string.Empty, //Status
					checkBits,  //MaskFlag
					checkBits,  //CautionFlag
					false,	//MaskAll
					CharacterType.Street,  //CharacterType
					Sound.CharaVoiceInfo.DefaultVoiceType.Unknown, //VoiceType
					VoiceItemIconType.Unknown, //VoiceIconType
					false,  //IsEquipCombined
					0, //OwningTerm
					0, //EquippableNum
					string.Empty,
					TreasureItemType.CustomizeItem
				);
				// Items are then placed from slot 1 onward.
				SetupIconButton(index, header, true); index++;
			}

			foreach (ItemHeader header in in_headers)
			{
				if (index >= NUM_OF_CONTENT) break;

				var dispItem = this.SetupIconButton(index, header, false);
				// Only non-default buttons load a thumbnail. If none do, completion is signalled
				// right away, because CheckAllContentsLoadEnd runs only from thumbnail callbacks.
				if (dispItem.IsDefaultItem == false)
				{
					isRequestLoad = true;
				}
				index++;
			}

			if (isRequestLoad == false)
			{
				OnAllContentsLoadEnd();
			}
		}

		/// <summary>
		/// 全てのコンテンツを配置し、読み込みリクエストします
		/// </summary>
		private TreasureDispAgariEffect SetupIconButton(int in_button_id, ItemHeader in_header, bool in_is_default)
		{
			var disp_item = CreateIconButton(in_button_id, in_header, in_is_default);
			// The button stays untouchable until AddOnItemLoadedReaction marks it ready.
			disp_item.IsTouchable = false;

			var contents_button_item = this.addContentsButton<ITreasureDisp>(disp_item);

			int equip_item_id;
			// The equipped ID is read again for each button, so every button reflects the stored
			// value at the time it is built.
			UserDataManager.GetData<int>(UserDataType.AgariEffect, out equip_item_id);

			// 自分が装備中
			if (in_header.ID == equip_item_id)
			{
				disp_item.EquipState = EquipStates.CURRENT;
			}
			else
			{
				disp_item.EquipState = EquipStates.NONE;
			}

			// 別オブジェクトへの参照が残らないように
			var loadedItem = new LoadedItemInfo(in_header, HoldingAttribute.MY_ITEM, new MedalExchangeShopPrice());

			// 装備選択Funcを追加する
			AddOnItemLoadedReaction(in_header.ID, disp_item, contents_button_item);
			AddCheckDialogReaction(
								in_header.ID,
								disp_item,
								loadedItem);

			return disp_item;
		}

		/// <summary>
		/// リスト中に配置するアイコンを作成
		/// </summary>
		private TreasureDispAgariEffect CreateIconButton(int in_content_id, ItemHeader in_header, bool in_isDefault = false)
		{
			// アイコン作成
			TreasureDispAgariEffect item_icon = new TreasureDispAgariEffect(in_content_id, in_header, in_isDefault, 10, DraveBex.AEScreens.User);
			DraveBex.AEFunctions.ConnectToLayoutPivot(item_icon.gameObject, DraveBex.AEScreens.User, DraveBex.LayoutBase.CONTENT_CENTER, DraveBex.LayoutMode.SAFE_AREA);
			SnapToContentLayer(in_content_id, item_icon.aeItem, "BASE");
			return item_icon;
		}

		/// <summary>
		/// The default item is ready at once with no thumbnail. Other items load by ID; if a load
		/// fails, the button stays untouchable and is never marked ready.
		/// </summary>
		private void AddOnItemLoadedReaction(uint in_item_id, TreasureDispAgariEffect in_button, MyItemMainWindowBase.ContentsButton in_contents_button)
		{
			TreasureDispAgariEffect button = in_button;
			MyItemMainWindowBase.ContentsButton contents_button = in_contents_button;

			if(button.IsDefaultItem)
			{
				button.SetThumbnail(null);
				button.IsTouchable = true;
				contents_button.IsReady = true;
			}
			else
			{
				button.LoadItem(
					in_item_id,
					(bool success, AgariEffectItemLoader.Contents contents) =>
					{
						// Drops the result if the page has been exited, or if a page change has
						// disposed this button.
						if (IsShutDowned()) return;
						if (contents_button.IsDisposed) return;

						if (!success) return;

						button.SetThumbnail(contents.Thumbnail);
						button.IsTouchable = true;

						contents_button.IsReady = true;
						CheckAllContentsLoadEnd();
					});

			}
		}

		/// <summary>
		/// ダイアログ表示を追加
		/// </summary>
		private void AddCheckDialogReaction(uint in_item_id, TreasureDispAgariEffect in_button, LoadedItemInfo in_linfo)
		{
			// Two listeners in order: the button sound, then the dialog. The dialog receives the
			// button's loadedItem read at push time.
			if (in_button == null) return;

			// チェック
			in_button.OnPush.AddEventListener((object sender) =>
						{
							SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2);
						});
			in_button.OnPush.AddEventListener((object sender) =>
						{
							this.RequestCheckDialog((int)in_item_id, in_button.IsDefaultItem, in_button.loadedItem, in_button.EquipState);
						});
		}

		/// <summary>
		/// 選択情報を再描画
		/// </summary>
		public override void recalcStatus()
		{
			refleshEquipIcons();
		}

		/// <summary>
		/// 装備アイコン表示の再描画
		/// </summary>
		private void refleshEquipIcons()
		{
			if (this.IsShutDowned()) return;

			// Recomputes every button's mark from the stored equipped ID. Default entries compare
			// as ID 0.
			List<ContentsButton> content_list = this.getContentsList();
			foreach (ContentsButton button in content_list)
			{
				var i = button.getContent<ITreasureDisp>() as TreasureDispAgariEffect;
				if (i == null) continue;

				// 装備しているID
				Int32 equip_item_id;
				UserDataManager.GetData<int>(UserDataType.AgariEffect, out equip_item_id);

				Int32 current_id = 0;
				if(!i.IsDefaultItem)
				{
					current_id = i.loadedItem.ItemID;
				}

				if (current_id == equip_item_id)
				{
					i.EquipState = EquipStates.CURRENT;
				}
				else
				{
					i.EquipState = EquipStates.NONE;
				}
			}
		}

		/// <summary>
		/// Only the NONE and CURRENT states open a dialog. For CURRENT the dialog has no OK button,
		/// so the player can only preview or cancel.
		/// </summary>
		private void RequestCheckDialog(int in_itemId, bool in_is_default, AgariEffectItemLoader.Contents in_contents, EquipStates in_equip_status)
		{
			// 他のダイアログを開いている場合はキャンセル
			if (m_checkDialog != null) return;
			if (in_equip_status != EquipStates.NONE && in_equip_status != EquipStates.CURRENT) return;

			string message = GetDialogMessage(in_equip_status);
			MessageDialog.ButtonType[] buttons = GetDialogButtonTypes(in_equip_status);

			// 一旦システムSE無しで作る
			m_checkDialog = new MessageDialog_IgnoreBackKey(
				message,
				buttons
			);
			// The dialog's own button sound is off; the handler below plays it for every button
			// except preview.
			m_checkDialog.DontRequestButtonSE = true;

			AgariEffectPreviewSound previewSound = new AgariEffectPreviewSound();
			// For the default entry, null contents are passed to the preview sound.
			previewSound.AddRequestSounds(in_is_default ? null :in_contents);

			m_checkDialog.OnPush.AddEventListener((MessageDialog.ButtonType btn) =>
					{
						if (btn == MessageDialog.ButtonType.PreviewSound)
						{
							previewSound.RequestPreviewSound();
						}
						else
						{
							// 押下SE
							SoundManager.requestSystemSE_StepOverScenes(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2);

							// Preview leaves the dialog open. Any other button closes it and
							// clears the field so a new dialog can open.
							m_checkDialog.Dispose();
							m_checkDialog = null;

							if (btn == MessageDialog.ButtonType.OK)
							{
								ItemDispUtil.addNowLoadingEffect();
								m_selectr_id = in_itemId;
								ApplicationServerAPI.RequestUpdateEquipAgariEffect(
										in_itemId, OnReciveUpdateEquip);
							}
						}
					});
		}

		/// <summary>
		/// 装備結果の受診
		/// </summary>
		private void OnReciveUpdateEquip(
				Boolean success,
				System.Net.HttpStatusCode statusCode,
				Boolean isEquipUpdated,
				String message)
		{
			// Runs before the shutdown check so the loading effect is removed even after the page
			// has been left.
			ItemDispUtil.endNowLoadingEffect();
			if (this.IsShutDowned()) return;

			// Both a successful request and a server-side equip update are needed; otherwise a
			// warning is shown and the stored ID is left unchanged.
			if (success  && isEquipUpdated)
			{
				UserDataManager.SetData<int>(UserDataType.AgariEffect, m_selectr_id);

				SoundManager.requestSceneSE(Sound.SoundDefines.MENU_SE_EQUIP_DECIDED);
				refleshEquipIcons();
			}
			else
			{
				ItemDispUtil.requestWarnMessage(m_FaildEquipMessage, 2);
			}
		}

		private string GetDialogMessage(EquipStates in_equip_status)
		{
			switch (in_equip_status)
			{
				case EquipStates.NONE:
					return m_CheckEquipMessage;
				case EquipStates.CURRENT:
					return m_EquippedMessage;
				default:
					return string.Empty;
			}
		}

		private MessageDialog.ButtonType[] GetDialogButtonTypes(EquipStates in_equip_status)
		{
			switch (in_equip_status)
			{
				case EquipStates.NONE:
					return new MessageDialog.ButtonType[] {
						MessageDialog.ButtonType.OK,
						MessageDialog.ButtonType.PreviewSound,
						MessageDialog.ButtonType.Cancel
					};
				case EquipStates.CURRENT:
					return new MessageDialog.ButtonType[] {
						MessageDialog.ButtonType.PreviewSound,
						MessageDialog.ButtonType.Cancel
					};
				default:
					return null;
			}
		}

		private bool IsShutDowned()
		{
			// Counts the page as shut down when the loader is gone or shut down, or when m_bg_auth
			// is null.
			return m_loader == null || m_loader.IsShutDowned || m_bg_auth == null;
		}

		public override void closeSubWindow() {}
	}
}
