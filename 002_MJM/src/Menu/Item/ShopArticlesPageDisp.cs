/*
 * Shows one page of a medal-exchange shop category as a grid of item icons, and opens a property
 * window when an icon is pushed. OnInitPage sets up the background, title, back button and sort
 * and page controls, creates a MedalExchangeListLoader and requests page 1. changePage asks the
 * loader for one slice of products, and the loader hands the product headers to OnReceiveHeader,
 * which builds a button for each usable customize item. Each button stays untouchable until its
 * LoadedItemInfo raises OnItemLoaded. m_sub_menu holds the single open property window, which
 * OnUpdate drives and closeSubWindow releases.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


using DraveBex;
using AEWidget;


using SoundDefines = Sound.SoundDefines;
using EventHandler = AEWidget.EventHandler;

namespace Menu.Item
{
	public class ShopArticlesPageDisp : MyItemMainWindowBase
	{
		private ILocation m_location_interface = null;
		private MyItemInfo m_my_item_info = null;
		private PlayerInfoWindow m_player_window = null;
		private MJM.ItemCategory m_item_category;
		private MJM.Item.MedalExchangeListLoader m_loader;


		/// <summary>
		/// The open property window, or null. The push handler does nothing while this is set, so
		/// at most one window exists at a time.
		/// </summary>
		private ShopArticlePropertyWindow m_sub_menu;
		public ShopArticlesPageDisp() : base()
		{
			m_sub_menu = null;
		}

		public void OnInitPage(ILocation in_location_interface, MyItemInfo in_my_item_info, PlayerInfoWindow in_player_window, MJM.ItemCategory in_category, System.Action requestBackFunc)
		{
			m_location_interface = in_location_interface;
			m_my_item_info = in_my_item_info;
			m_player_window = in_player_window;
			m_item_category = in_category;

			// The default order is set before the sort button is requested and before the first
			// load uses m_sort_type.
			m_sort_type = MJM.Item.ItemSort.EquipableRarityAsc;

			RequestBG("LIST_MENU", 1);

			RequestBackButton((object sender)=>{
				requestBackFunc();
			});

			LocationInMenu loc_in_menu;
			uint garage_id;
			string garage_name;
			// Only garage_name is used from the current location, as part of the directory text.
			in_my_item_info.getCurrentLocation(out loc_in_menu, out garage_id, out garage_name);
			
			string category = MJM.Item.ItemDispUtil.getCategoryAuthName(m_item_category, true);
			MJM.Item.ItemDispUtil.selectSingleChildLayer(m_bg_auth.composition , "TITLE", category);
			
			string category_name = MJM.Item.ItemDispUtil.getCategoryStringJP(m_item_category, true);
			SetDirectoryText("ショップ", garage_name , category_name);

			// Reloads the current page only when m_is_page_changed is set, then clears the flag so
			// a second push does not reload again.
			EventHandler on_pushed_sortbutton = (object push_sender)=>{
				if(m_is_page_changed) {
					changePage(m_current_page);
					m_is_page_changed = false;
				}
			};

			InitPageScrollEasy(2, on_pushed_sortbutton);
			RequestMedalExchangeSortButton();

			// The loader must exist before changePage(1), because changePage dereferences m_loader
			// without a null check.
			m_loader = new MJM.Item.MedalExchangeListLoader(m_my_item_info, m_location_interface);	
			ResetWatchingContentsLoad();
			changePage(1);

			m_my_item_info.setCurrentMainWindow(this);
		}

		public void OnExitPage()
		{
			m_my_item_info.clearCurrentMainWindow();

			if(m_loader!=null){
				m_loader.OnDispose();
			}

			closeSubWindow();
			Dispose();
		}

		public void OnUpdate()
		{
			Update();

			if(m_sub_menu!=null) {
				m_sub_menu.OnUpdate();
			}
		}


		public override void recalcStatus() { refleshEquipIcons(); }

		/// <summary>
		/// Clears the current buttons, clamps the page to at least 1 and turns it into an item
		/// offset. For example, if NUM_OF_CONTENT were 8, page 3 would request 8 items starting at
		/// offset 16. The buttons themselves are built later in OnReceiveHeader.
		/// </summary>
		public override void changePage(int in_page)
		{
			DisableSortButton();
			
			clearContentsButton();

			if(in_page<1){
				in_page=1;
			}

			int content_offset = (in_page - 1) * NUM_OF_CONTENT;

			StartWatchingContentsLoad();
			
			// load
			m_loader.requestLoad(content_offset, NUM_OF_CONTENT, m_item_category, m_sort_type,
			                     new MJM.Item.MedalExchangeListLoader.OnReceiveHeaderCallback(OnReceiveHeader));
		}

		/// <summary>
		/// Loader callback. out_item_list is always assigned a new list first, so even the early
		/// returns hand back an empty list.
		/// </summary>
		private void OnReceiveHeader(MJM.Item.MedalExchangeShopProduct[] in_headers
			, int in_top_id
			, int in_total_item_count
			, out List<LoadedItemInfo> out_item_list)
		{
			out_item_list = new List<LoadedItemInfo>();

			// No buttons are built once the loader has been released or shut down, or once the
			// background has been released.
			if(IsShutDowned()) { return; }

			// A nonzero in_top_id with no headers makes it decrement m_current_page and request
			// that page instead of showing an empty one.
			if(in_top_id!=0 && (in_headers==null || in_headers.Length==0) ) {
				--m_current_page;
				changePage(m_current_page);
				return;
			}

			int disp_pos = 0;
			bool is_any_item_data_used = false;

			int page_max = MJM.Item.ItemDispUtil.calcMaxPageNumber(in_total_item_count, NUM_OF_CONTENT);
			UpdatePageNumber(m_current_page, page_max);

			// A null header array ends content loading at once. An array whose entries are all
			// skipped ends it at the check after the loop.
			if(in_headers==null) { OnAllContentsLoadEnd(); }
			if(in_headers!=null && disp_pos < NUM_OF_CONTENT) {
				foreach( MJM.Item.MedalExchangeShopProduct md_header in in_headers
				        ) {
					if(disp_pos >= NUM_OF_CONTENT) { break; }
					
					MJM.Item.ITreasureData item_data = md_header.Product;
					// Entries with no product, with a type other than CustomizeItem, with ID 0 or
					// with a negative category are skipped without taking a slot, so disp_pos
					// counts only the icons that are shown.
					if(item_data == null) { continue; }
					
					// typecheck
					if(item_data.ItemType != MJM.Item.TreasureItemType.CustomizeItem) { continue; }
					
					MJM.Item.ItemHeader header = (MJM.Item.ItemHeader)item_data;
					if(header.ID == 0) { continue; } // exclude 0
					
					if((int)header.Category < 0) { continue; } // exclude NONE
					
					MJM.Item.Treasure.TreasureDisp.TreasureDispLegacy button
						= createIconButton(disp_pos, header);
					
					// The button is enabled only when OnItemLoaded fires for its LoadedItemInfo.
					button.IsTouchable = false;
					
					ContentsButton contents_button = addContentsButton<MJM.Item.Treasure.TreasureDisp.ITreasureDisp>(button);
					
					// The price is shown in one medal kind, falling back to Gold when no preferred
					// kind is found.
					MJM.Item.MedalKind preferd_kind = ItemEquipUtil.getPreferredMedalKind(md_header.Price);
					if(preferd_kind==MJM.Item.MedalKind.Unknown) { preferd_kind = MJM.Item.MedalKind.Gold; }

					MJM.Item.Treasure.TreasureDisp.PriceTagState price_tag_state
						= MJM.Item.Treasure.TreasureDisp.PriceTagState.NOTENOUGH;

					// The tag starts as NOTENOUGH and becomes NORMAL only when the player's medals
					// cover the price.
					if( md_header.Price.Enough(m_player_window.getMyMedals_Price()) ) {
						price_tag_state = MJM.Item.Treasure.TreasureDisp.PriceTagState.NORMAL;
					}

					button.SetPriceInMedal(
						price_tag_state,
						preferd_kind,
						md_header.Price[preferd_kind]);

					button.SetPriceVisible(true);
					
					
					LoadedItemInfo linfo = new LoadedItemInfo(header, HoldingAttribute.MEDAL_EXCHANGE_ARTICLE, md_header.Price);
					addOnItemLoadedReaction(button, contents_button, linfo);
					addSubMenuReaction(button, linfo, "PUSHED:" + disp_pos.ToString());

					// Items are added in display order, the same order in which the contents
					// buttons were added.
					out_item_list.Add(linfo);

					
					is_any_item_data_used = true;
					
					++disp_pos;
				}
				
				if(!is_any_item_data_used) {
					OnAllContentsLoadEnd();
				}
			}
		}
		
		
		/// <summary>
		/// Does nothing when no window is open. Otherwise it disposes the window, clears the field
		/// so pushes work again, and then applies any pending page refresh.
		/// </summary>
		public override void closeSubWindow()
		{
			if(m_sub_menu == null) { return; }
			
			m_sub_menu.OnDispose();
			m_sub_menu = null;

			execRefleshPageIfRequested();
		}
		



		/// <summary>
		/// Resets every icon's equip state to NONE and then recomputes it from the loader's info at
		/// the same index. Icons whose info is not available stay NONE.
		/// </summary>
		public void refleshEquipIcons()
		{
			List<ContentsButton> contents_list = getContentsList();

			for(int idx = 0; idx < contents_list.Count; ++idx) {
				MJM.Item.Treasure.TreasureDisp.ITreasureDisp button
					= contents_list[idx].getContent<MJM.Item.Treasure.TreasureDisp.ITreasureDisp>();
				if(button == null) { continue; }
				button.EquipState = MJM.Item.Treasure.TreasureDisp.EquipStates.NONE;

				LoadedItemInfo linfo = m_loader.getLoadedItemInfo(idx);
				if(linfo == null) { continue; }

				button.EquipState
					= ItemEquipUtil.calcEquipState_ShopArticleCustomizeItem(m_my_item_info, linfo);
			}
		}

		/// <summary>
		/// Refreshes the icons and then asks for the confirm buttons to be updated.
		/// </summary>
		public void onEquipChanged()
		{
			refleshEquipIcons();
			ItemEquipUtil.requestConfirmButtons(m_my_item_info, m_player_window);
		}
		
		/// <summary>
		/// True once the loader is missing or shut down, or the background has been released.
		/// Asynchronous callbacks check this before touching the page.
		/// </summary>
		private bool IsShutDowned()
		{
			if(m_loader == null ||
			   m_loader.IsShutDowned ||
			   m_bg_auth == null) { return true; }
			
			return false;
		}
		
		
		
		
		/// <summary>
		/// Creates the icon, pins it to the centre layout pivot inside the safe area, and places it
		/// in the BASE layer of content slot in_content_id.
		/// </summary>
		private MJM.Item.Treasure.TreasureDisp.TreasureDispLegacy
			createIconButton(int in_content_id,
			                 MJM.Item.ItemHeader in_header,
			                 bool isDefault = false)
		{
			var button = new MJM.Item.Treasure.TreasureDisp.TreasureDispLegacy(
				in_header,
				isDefault,
				10,
				AEScreens.User);
			
			AEFunctions.ConnectToLayoutPivot(button.gameObject, AEScreens.User, LayoutBase.CONTENT_CENTER, LayoutMode.SAFE_AREA);
			
			SnapToContentLayer(in_content_id, button.aeItem, "BASE");
			
			return button;
		}
		
		private void addOnItemLoadedReaction(MJM.Item.Treasure.TreasureDisp.TreasureDispLegacy in_button
		                                     , ContentsButton in_contents_button
		                                     , LoadedItemInfo          in_linfo)
		{
			// The parameters are copied into locals that the OnItemLoaded lambda captures.
			var button            = in_button;
			ContentsButton contents_button = in_contents_button;
			LoadedItemInfo          linfo          = in_linfo;
			
			linfo.OnItemLoaded += ()=>{
				if(IsShutDowned())  { return; }
				
				// A disposed contents button means the page was rebuilt before this item finished
				// loading, so the old icon is left alone.
				if(contents_button.IsDisposed) { return; }
				
				if(linfo.m_sample_texture != null) {
					button.SetTexture(linfo.m_sample_texture);
				}

				button.EquipState = ItemEquipUtil.calcEquipState_ShopArticleCustomizeItem(m_my_item_info, linfo);
				button.IsTouchable = true;

				// Marking the slot ready lets CheckAllContentsLoadEnd detect when every slot on
				// the page has finished.
				contents_button.IsReady = true;
				CheckAllContentsLoadEnd();
			};
		}
		
		
		private void addSubMenuReaction(MJM.Item.Treasure.TreasureDisp.ITreasureDisp    in_button
		                                , LoadedItemInfo                                     in_linfo
		                                , string                                             in_push_message = null)
		{
			// Acts only at a ShopLocation and only when no window is open. It fills PropertyArgs
			// from the loaded item and opens a ShopArticlePropertyWindow.
			var push_on_icon_Handler = new EventHandler((object sender)=>{
				var location_interface = m_location_interface as ShopLocation;
				if(location_interface == null) { return; }
				
				if(m_sub_menu != null) { return; }
				
				bool is_sub_menu_created = false;
				var args = new PropertyWindowBase.PropertyArgs();
				args.m_parent_page             = this;
				args.m_submenu_page            = null;
				args.m_location_interface      = m_location_interface;
				args.m_my_item_info            = m_my_item_info;
				args.m_player_window           = m_player_window;
				
				args.m_ae_screen               = AEScreens.ItemMenu;
				
				if(in_linfo != null) {
					MJM.Item.ItemHeader header         = in_linfo.m_header;
					Texture2D[] item_tex               = in_linfo.m_item_textures;
					
					args.m_is_default_item = in_button.IsDefaultItem;
					
					args.setItem( MJM.Item.TreasureItemType.CustomizeItem, header);
					
					args.m_item_tex                = item_tex;
					args.m_sample_tex              = in_linfo.m_sample_texture;
					
					// REMOVE_OK when this item is the one currently equipped from the shop for its
					// category, otherwise EQUIP_OK. The two checks below can still override this
					// to FORBIDDEN.
					if(header.ID == m_my_item_info.getCurrentEquipShopItemID(header.Category)) {
						args.m_equip_mode = PropertyWindowBase.PropertyArgs.EquipMode.REMOVE_OK;
					} else {
						args.m_equip_mode = PropertyWindowBase.PropertyArgs.EquipMode.EQUIP_OK;
					}
					
					
					args.m_sell_mode               = PropertyWindowBase.PropertyArgs.SellMode.NONE;
					
					args.m_move_mode               = PropertyWindowBase.PropertyArgs.MoveMode.NONE;
					args.m_disp_price              = false;
					
					// A medal price and buy mode are set only at the medal exchange location.
					// Elsewhere they keep their PropertyArgs defaults.
					if(m_location_interface.LocInMenu == LocationInMenu.MEDAL_EXCHANGE) {
						args.m_price_on_medal = in_linfo.PriceOnMedal;
						args.m_buy_mode        = PropertyWindowBase.PropertyArgs.BuyMode.MEDAL_EXCHANGE;
					}
					
					if(in_button.EquipState == MJM.Item.Treasure.TreasureDisp.EquipStates.DISABLE) {
						args.m_equip_mode  = PropertyWindowBase.PropertyArgs.EquipMode.FORBIDDEN;
					}
					
					// An item with a nonzero ID but no textures cannot be equipped.
					if(header.ID != 0) {
						if(item_tex == null || item_tex.Length == 0) {
							args.m_equip_mode = PropertyWindowBase.PropertyArgs.EquipMode.FORBIDDEN;
						}
					}
					
					is_sub_menu_created = true;
				}
				
				if(is_sub_menu_created ) {
					m_sub_menu  = new ShopArticlePropertyWindow(args);
				}
			});
			
			in_button.OnPush.AddEventListener(push_on_icon_Handler);
			
			// Registered as a separate listener, so the sound plays even when the window handler
			// returns early.
			in_button.OnPush.AddEventListener((object sender)=>{
				// push sound
				SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE2,SoundManager.SourceCategory.SE_2D);
			});
		}
	}
}
