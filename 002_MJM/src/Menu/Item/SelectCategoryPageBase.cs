/*
 * A menu page that lets the player pick an item category and then moves on to a sequence that a
 * subclass builds for it. The page counts as finished once its next field is set, and only the
 * nested display's button callbacks set it: the back button stores the previous sequence, and a
 * category button stores createSequence(category). OnEntry creates the display and, at a shop
 * location, puts the player info window into shop mode. OnExit puts that mode back to default and
 * disposes the display. OnUpdate relies on OnEntry having run first, because it calls disp.Update
 * without a null check.
 */
using UnityEngine;
using System.Collections.Generic;

using DraveBex;
using AEWidget;

using MJM;
using MJM.Sequence;
using MJM.Item;
using EventHandler = AEWidget.EventHandler;

namespace Menu.Item
{
    internal abstract class SelectCategoryPageBase : BackableSequenceBase<MenuSequenceManager>
    {
        private SequenceBase<MenuSequenceManager> prev;
        /// <summary>
        /// Stays null until a button callback assigns it; IsFinish turns true as soon as it is
        /// non-null, and CreateNextSequence hands the same value on.
        /// </summary>
        private SequenceBase<MenuSequenceManager> next;
        protected ILocation itemLocation;

        protected SelectCategoryPageBase(ILocation itemLocation, SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent) : base(parent)
        {
            this.prev = prev;
            this.itemLocation = itemLocation;
        }

        private SelectCategoryDisp disp;

        public override bool IsFinish()
        {
            return next != null;
        }

        public override SequenceBase<MenuSequenceManager> CreateNextSequence()
        {
            return next;
        }

        public override SequenceBase<MenuSequenceManager> CreatePreviousSequence()
        {
            // The back-button callbacks also go through this method, so going back is done by
            // finishing with prev stored as next.
            return prev;
        }

        public override void OnEntry()
        {
            base.OnEntry();

            // The shop check here is paired with the one in OnExit, which restores
            // DispMode.DEFAULT; changing one without the other leaves the window in the wrong
            // mode.
            if (itemLocation is ShopLocation)
            {
                parent.playerInfoWindow.changeDispMode(PlayerInfoWindow.DispMode.FOR_SHOP_MENU);
            }

            // A new display is built on every entry, and its constructor registers all of the
            // page's buttons.
            disp = new SelectCategoryDisp(this, parent.myItemInfo, parent.playerInfoWindow);
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            disp.Update();
        }

        public override void OnExit()
        {
            base.OnExit();

            if (itemLocation is ShopLocation)
            {
                parent.playerInfoWindow.changeDispMode(PlayerInfoWindow.DispMode.DEFAULT);
            }

            // Guards the case where OnExit runs without a display having been created.
            if (disp != null)
            {
                disp.OnExit();
            }
        }

		/// <summary>
		/// Receives the category of the tapped button as it is; Outer is passed as Outer even
		/// though the default-item check looks it up as Inner.
		/// </summary>
		protected abstract SequenceBase<MenuSequenceManager> createSequence(ItemCategory category);

        private class SelectCategoryDisp : MyItemMainWindowBase
        {
            //アイテムの装着可能箇所
            private static readonly Dictionary<ItemCategory, string> button_param = new Dictionary<ItemCategory, string>()
            {
                {ItemCategory.Head, "HEAD"},
                {ItemCategory.Acce, "ACCE"},
                {ItemCategory.Face, "FACE"},
                {ItemCategory.Deco, "DECO"},
                {ItemCategory.Outer, "TOPS"},
                {ItemCategory.Waku, "WAKU"},
                {ItemCategory.BG,   "BG"},
                {ItemCategory.Surface, "SURFACE"}
            };

            public SelectCategoryDisp(
                SelectCategoryPageBase in_parent, 
                MyItemInfo in_my_item_info, 
                PlayerInfoWindow in_player_window
            )
            {
                LocationInMenu location;
                uint ownerId;
                string ownerName;

                // Fills location and ownerName; ownerName becomes part of the directory text
                // below.
                in_my_item_info.getCurrentLocation(out location, out ownerId, out ownerName);

                // For any location not listed here, no background or directory text is requested,
                // but the buttons are still created.
                switch (location)
                {
                    case LocationInMenu.CLOSET:
                        RequestBG("CATEGORY_MENU", 1);
                        ItemDispUtil.selectSingleChildLayer(m_bg_auth.composition, "TITLE", "CLOSET");
                        SetDirectoryText("MYアイテム", ownerName, null);
                        break;
                    case LocationInMenu.GARAGE:
                        RequestBG("CATEGORY_MENU", 1);
                        ItemDispUtil.selectSingleChildLayer(m_bg_auth.composition, "TITLE", "GARAGE");
                        SetDirectoryText("MYアイテム", ownerName, null);
                        break;
                    case LocationInMenu.CARD_BINDER:
                        RequestBG("CATEGORY_MENU", 1);
                        ItemDispUtil.selectSingleChildLayer(m_bg_auth.composition, "TITLE", "CARDBINDER");
                        SetDirectoryText("MYアイテム", ownerName, null);
                        break;
                    case LocationInMenu.MEDAL_EXCHANGE:
                        RequestBG("SHOP_MENU_MEDAL", 1);
                        SetDirectoryText("ショップ", ownerName, null);
                        break;
                    default:
                        break;
                }

                // At medal exchange, the back button opens an exit dialog, and next is set only
                // when that dialog calls the handler; elsewhere, back sets next at once.
                if (location == LocationInMenu.MEDAL_EXCHANGE)
                {
                    ItemEquipUtil.MedalExchangeExitHandler medal_exchange_exit_handler = 
                        (sender) => { in_parent.next = in_parent.CreatePreviousSequence(); };

                    RequestBackButton((sender) => ItemEquipUtil.requestMedalExchangeExitDialog(in_my_item_info, in_player_window, medal_exchange_exit_handler));
                }
                else
                {
                    RequestBackButton((sender) => { in_parent.next = in_parent.CreatePreviousSequence(); });
                }

                {
                    int id = 0;
                    foreach (ItemCategory category in button_param.Keys)
                    {
                        // A per-iteration copy, so each closure keeps the category of its own
                        // button rather than a loop variable shared across iterations.
                        ItemCategory tmp_category = category;

                        EventHandler push_delegate = (sender) =>
                        {
                            // Nothing happens until the equipment and default-item data have
                            // loaded; a warning is shown for 2 seconds instead.
                            if (!in_my_item_info.isEquipAndDefaultItemLoaded())
                            {
                                ItemDispUtil.requestWarnMessage("装備情報の受信が完了していません", 2f);
                                return;
                            }

                            // Outer is checked against the Inner defaults; for example, the TOPS
                            // button looks up Inner default items.
                            var normalized_category = tmp_category == ItemCategory.Outer ?
                                                        ItemCategory.Inner : tmp_category;
                            var contain_default = false;
                            // Head and Inner need default items unless the character type is
                            // Special, and Waku and BG always need them; Acce, Face, Deco and
                            // Surface skip the check.
                            switch (normalized_category)
                            {
                                case ItemCategory.Head:
                                case ItemCategory.Inner:
                                    contain_default = in_my_item_info.CurrentCharaType != CharacterType.Special;
                                    break;
                                case ItemCategory.Waku:
                                case ItemCategory.BG:
                                    contain_default = true;
                                    break;
                            }

                            if (contain_default)
                            {
                                var defaultItemInfoArray = in_my_item_info.getDefaultItemInfoArray(normalized_category);
                                // An empty default list shows the warning, retries both downloads
                                // for the current character type and returns without setting next,
                                // so the page stays open.
                                if (defaultItemInfoArray.Length < 1)
                                {
                                    ItemDispUtil.requestWarnMessage("装備情報の受信が完了していません", 2f);
                                    in_my_item_info.retryDownloadEquipItems();
                                    in_my_item_info.retryDownloadDefaultItems(in_my_item_info.CurrentCharaType);
                                    return;
                                }
                            }

                            in_parent.next = in_parent.createSequence(tmp_category);
                        };

                        createButton(id, category, push_delegate, 2);
                        id++;
                    }
                }

                // Calls changePage with the current page only when m_is_page_changed is set, then
                // clears the flag so the next call skips it.
                EventHandler change_delegate = (push_sender) => { if (m_is_page_changed) { changePage(m_current_page); m_is_page_changed = false; } };

                InitPageScrollEasy(2, change_delegate);
            }

            public override void recalcStatus()
            {
            }

            public override void changePage(int in_page)
            {
            }

            public override void closeSubWindow()
            {
            }


            private void createButton(int in_id, ItemCategory in_category, EventHandler in_push_delegate, int in_priority)
            {
                string category;

                // A category with no label gets no button, but the caller still increments id, so
                // a gap is left in the slot numbers.
                if (!button_param.TryGetValue(in_category, out category))
                {
                    return;
                }

                LoopPushMarkerButton button = ItemDispUtil.createItemMenuButton(
                    m_auth_file_set, 
                    "CATEGORY_BUTTON",
                    category, 
                    in_priority,
                    AEScreens.User
                );

                // Places the button in content slot in_id, aligned to its "BASE" layer.
                SnapToContentLayer(in_id, button.aeItem, "BASE");

                // Selection runs after the push animation ends, while the button sound is hooked
                // to OnPush with AddOnceEventListener.
                button.OnPushAnimEnded.AddEventListener(in_push_delegate);
                button.OnPush.AddOnceEventListener((sender) => { SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2); });

                addContentsButton<LoopPushMarkerButton>(button);
            }

            public void Update()
            {
                base.Update();
            }

            public void OnExit()
            {
                // Dispose here releases what the display created; after this, Update must not be
                // called.
                Dispose();
            }
        }
    }
}
