/*
 * A paged card binder screen. OnInitPage stores the item location, item info and player window,
 * and records the equipped card. It then sets up the background, back button, directory text, page
 * scroll and sort button, creates a CardListLoader and requests page 1. changePage asks the loader
 * for one page of cards, and the loader answers through OnReceiveHeader, which builds one button
 * per card and updates the page counter. A push on a card opens a CardPropertyWindow held in
 * m_sub_menu; OnUpdate drives it and closeSubWindow disposes it.
 */
using Menu.Item;
using MJM.CardItem;
using System.Runtime.CompilerServices;

namespace Menu.Item
{
	public class CardBinderPageDisp : MyItemMainWindowBase
	{
		private MJM.Item.ItemLocation m_item_location;
		private MyItemInfo m_my_item_info;
		private PlayerInfoWindow m_player_window;
		/// <summary>
		/// Equipped card captured at init and again on each sort-button push; every load request
		/// passes it to the loader.
		/// </summary>
		private CardItemHeader m_initial_equip_card;
		private CardListLoader m_loader;
		private CardPropertyWindow m_sub_menu;
		
		public CardBinderPageDisp()
		{
		}

        public void OnInitPage(MJM.Item.ItemLocation in_item_location, MyItemInfo in_my_item_info, PlayerInfoWindow in_player_window, System.Action requestBackFunc)
		{
			this.m_item_location = in_item_location;
			this.m_my_item_info = in_my_item_info;
			this.m_player_window = in_player_window;
			this.m_initial_equip_card = CardItemManager.GetCardItem();
			this.m_sub_menu = null;
			this.RequestBG("CARDBINDER_MENU", 1);
			this.RequestBackButton((object sender) => requestBackFunc.Invoke());
			this.SetDirectoryText("MYアイテム", "カードバインダー", null);
			// Scroll callback reloads only when m_is_page_changed is set, then clears the flag, so
			// a push with no page change causes no reload.
			AEWidget.EventHandler b = delegate(object push_sender)
			{
				if (this.m_is_page_changed)
				{
					this.changePage(this.m_current_page);
					this.m_is_page_changed = false;
				}
			};
			this.InitPageScrollEasy(2, b);
			this.RequestCardSortButton((object sender) => this.m_initial_equip_card = CardItemManager.GetCardItem());
			MyItemLocation myItemLocation = new MyItemLocation(LocationInMenu.CARD_BINDER, this.m_item_location);
			if (myItemLocation != null)
			{
				this.m_loader = new CardListLoader(this.m_my_item_info, myItemLocation);
			}
			this.changePage(1);
		}
		
		public void OnExitPage()
		{
			if (this.m_loader != null)
			{
				this.m_loader.OnDispose();
			}
			this.closeSubWindow();
			this.Dispose();
		}
		
		public void OnUpdate()
		{
			this.Update();
			if (this.m_sub_menu != null)
			{
				this.m_sub_menu.OnUpdate();
			}
		}
		
		public override void recalcStatus()
		{
		}
		
		public override void changePage(int in_page)
		{
			this.DisableSortButton();
			this.clearContentsButton();
			// Pages start at 1; for example, page 3 with a NUM_OF_CONTENT of 8 gives start index
			// 16.
			in_page = UnityEngine.Mathf.Max(in_page, 1);
			int in_item_start_index = (in_page - 1) * base.NUM_OF_CONTENT;
			int num_of_content = base.NUM_OF_CONTENT;
			// m_loader must already be set by OnInitPage. The sort button stays disabled until
			// OnReceiveHeader re-enables it.
			this.m_loader.requestLoad(in_item_start_index, num_of_content, this.m_sort_type, this.m_initial_equip_card, new CardListLoader.OnReceiveHeaderCallback(this.OnReceiveHeader));
		}
		
		public void OnReceiveHeader(System.Collections.Generic.List<ILoadedItem> in_loaded_item_list, int in_top_id, int in_total_item_count)
		{
			// Drops callbacks that arrive after the loader has shut down or the background is
			// gone.
			if (this.m_loader == null || this.m_loader.IsShutDowned || this.m_bg_auth == null)
			{
				return;
			}
			// A non-empty list that yields nothing for this page means the page is past the end,
			// so step back one page and reload; changePage clamps the result to 1.
			if (in_top_id != 0 && in_loaded_item_list.Count == 0)
			{
				this.m_current_page--;
				this.changePage(this.m_current_page);
				return;
			}
			// slot counts only buttons actually created, so it is both the content layer index and
			// the push message suffix. Items beyond NUM_OF_CONTENT are dropped.
			int slot = 0;
			foreach (ILoadedItem iloadedItem in in_loaded_item_list)
			{
				if (slot >= base.NUM_OF_CONTENT)
				{
					break;
				}
				LoadedCardInfo loadedCardInfo = iloadedItem as LoadedCardInfo;
				if (loadedCardInfo != null)
				{
					MJM.Item.Treasure.TreasureDisp.ITreasureDisp itreasureDisp = this.createCardButton(slot, loadedCardInfo);
					if (itreasureDisp != null)
					{
						this.addContentsButton<MJM.Item.Treasure.TreasureDisp.ITreasureDisp>(itreasureDisp);
						this.addCardSubMenuReaction(itreasureDisp, loadedCardInfo, "PUSHED:" + slot.ToString());
						slot++;
					}
				}
			}
			int in_max_page = MJM.Item.ItemDispUtil.calcMaxPageNumber(in_total_item_count, base.NUM_OF_CONTENT);
			this.UpdatePageNumber(this.m_current_page, in_max_page);
			this.EnableSortButton();
		}
		
		public override void closeSubWindow()
		{
			if (this.m_sub_menu == null)
			{
				return;
			}
			this.m_sub_menu.OnDispose();
			this.m_sub_menu = null;
			// Disposing the window first lets a pending page refresh run against the page without
			// an open window.
			this.execRefleshPageIfRequested();
		}
		
		private MJM.Item.Treasure.TreasureDisp.ITreasureDisp createCardButton(int in_content_id, LoadedCardInfo in_card_info)
		{
			CardItemHeader header = in_card_info.m_header;
			MJM.Item.Treasure.TreasureDisp.ITreasureDisp itreasureDisp = MJM.Item.Treasure.TreasureDisp.TreasureDispUtil.TreasureDispCreator(header, 10, DraveBex.AEScreens.User);
			if (itreasureDisp == null)
			{
				return null;
			}
			// Anchors the button to the user screen's centre pivot inside the safe area before it
			// is snapped into its slot.
			DraveBex.AEFunctions.ConnectToLayoutPivot(itreasureDisp.gameObject, DraveBex.AEScreens.User, DraveBex.LayoutBase.CONTENT_CENTER, DraveBex.LayoutMode.SAFE_AREA);
			// Marks the currently equipped card so the button shows it.
			if (in_card_info.IsEquip)
			{
				itreasureDisp.EquipState = MJM.Item.Treasure.TreasureDisp.EquipStates.CURRENT;
			}
			else
			{
				itreasureDisp.EquipState = MJM.Item.Treasure.TreasureDisp.EquipStates.NONE;
			}
			base.SnapToContentLayer(in_content_id, itreasureDisp.aeItem, "BASE");
			return itreasureDisp;
		}
		
		private void addCardSubMenuReaction(MJM.Item.Treasure.TreasureDisp.ITreasureDisp in_button, LoadedCardInfo in_cinfo, string in_push_message = null)
		{
			CardBinderCardItem cbci = new CardBinderCardItem(in_cinfo.IsEquip, in_cinfo.IsUsed, in_cinfo.m_header);
			if (cbci == null)
			{
				return;
			}
			AEWidget.EventHandler handler = delegate(object sender)
			{
				// Ignores pushes while a property window is already open, so at most one exists
				// through this handler.
				if (this.m_sub_menu != null)
				{
					return;
				}
				PropertyWindowBase.PropertyArgs propertyArgs = new PropertyWindowBase.PropertyArgs();
				propertyArgs.m_parent_page = this;
				propertyArgs.m_submenu_page = null;
				propertyArgs.m_item_location = this.m_item_location;
				propertyArgs.m_my_item_info = this.m_my_item_info;
				propertyArgs.m_player_window = this.m_player_window;
				propertyArgs.m_ae_screen = DraveBex.AEScreens.ItemMenu;
				propertyArgs.setCard(cbci);
				propertyArgs.m_move_mode = PropertyWindowBase.PropertyArgs.MoveMode.NONE;
				// Unused and not equipped: sellable with price, and equipping is allowed unless
				// the player has a used card equipped, which shows a warning instead. Unused and
				// equipped: removable and sellable. Used: discard only, with a cannot-unequip
				// warning.
				if (!cbci.IsUsed)
				{
					if (!cbci.IsEquip)
					{
						propertyArgs.m_sell_mode = PropertyWindowBase.PropertyArgs.SellMode.ENABLE;
						propertyArgs.m_disp_price = true;
						if (this.m_player_window.isUsedCardEquipped())
						{
							propertyArgs.m_disp_warning_cannot_equip = true;
						}
						else
						{
							propertyArgs.m_equip_mode = PropertyWindowBase.PropertyArgs.EquipMode.EQUIP_OK;
						}
					}
					else
					{
						propertyArgs.m_equip_mode = PropertyWindowBase.PropertyArgs.EquipMode.REMOVE_OK;
						propertyArgs.m_sell_mode = PropertyWindowBase.PropertyArgs.SellMode.ENABLE;
					}
				}
				else
				{
					propertyArgs.m_sell_mode = PropertyWindowBase.PropertyArgs.SellMode.DISCARD;
					propertyArgs.m_disp_warning_cannot_unequip = true;
				}
				// A sellable card that cannot be recycled is downgraded to discard.
				if (propertyArgs.m_sell_mode == PropertyWindowBase.PropertyArgs.SellMode.ENABLE && !ItemEquipUtil.isCardRecycleEnable(cbci.CardItem))
				{
					propertyArgs.m_sell_mode = PropertyWindowBase.PropertyArgs.SellMode.DISCARD;
				}
				this.m_sub_menu = new CardPropertyWindow(propertyArgs);
			};
			in_button.OnPush.AddEventListener(handler);
			// The sound listener is separate, so it plays on every push even when the handler
			// above returns early.
			in_button.OnPush.AddEventListener(delegate(object sender)
			{
				SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D, false, 0f, null);
			});
		}
	}
}
