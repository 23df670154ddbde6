/*
 * Lists, one page at a time, the items and cards held at an item location, and opens a property
 * window when one is pushed. OnInitPage stores the location, item info and player window, sets the
 * background, back button, directory text and page scroll, creates a TreasureListLoader and loads
 * page 1. changePage asks the loader for one page's slice. The loader calls OnReceiveHeader, which
 * builds a button for each usable header and returns the customize items so the loader can fetch
 * their textures. An item button becomes touchable only after its texture load reports back.
 * OnUpdate drives any open property window, and OnExitPage disposes the windows together with the
 * loader.
 */
using MJM.Item.Treasure.TreasureDisp;
using System.Collections.Generic;
using Sound;

namespace Menu.Item
{
    public class TemporaryPageDisp : MyItemMainWindowBase
    {
        public TemporaryPageDisp()
        {
        }
        
        // --------------------------------------------

        public void OnInitPage(
            MJM.Item.ItemLocation in_item_location,
            MyItemInfo in_my_item_info,
            PlayerInfoWindow in_player_window,
            System.Action requestBackFunc)
        {
            m_item_location = in_item_location;
            m_my_item_info = in_my_item_info;
            m_player_window = in_player_window;

            // Both window fields start null, so the first push on an item or a card can open a
            // window.
            m_item_sub_menu = null;
            m_card_sub_menu = null;

            // 背景画像読み込みもここ
            RequestBG("TEMPORARY_MENU");

            this.RequestBackButton(
                (sender) =>
                {
                    requestBackFunc();
                });

            // ディレクトリ表示テキストを初期化
            SetDirectoryText("MYアイテム", "一時預り所");
            
            // The scroll callback reloads m_current_page only when m_is_page_changed is set, then
            // clears the flag so that one change causes one reload.
            AEWidget.EventHandler callback = ((push_sender) =>
            {
                // ページ更新
                if (this.m_is_page_changed)
                {
                    this.changePage(m_current_page);
                    m_is_page_changed = false;
                }
            });

            InitPageScrollEasy(2, callback);

            // The location is tagged TEMPORARY. TreasureListLoader.requestLoad sends a request
            // only when its location is a MyItemLocation.
            MyItemLocation myitem_loc = new MyItemLocation(LocationInMenu.TEMPORARY, m_item_location);

            m_loader = new TreasureListLoader(m_my_item_info, myitem_loc);

            // The load watch is reset before the first changePage starts watching.
            ResetWatchingContentsLoad(); 

            this.changePage(1);
        }
        
        public override void recalcStatus()
        {
        }

        public override void changePage(int in_page)
        {
            // Old buttons are cleared before the request, so a slow reply fills an empty page.
            clearContentsButton();

            if (in_page < 1)
                in_page = 1;

            // A page maps to a slice of NUM_OF_CONTENT entries. Page 3 starts at index 2 ×
            // NUM_OF_CONTENT, and a page of 0 or less is clamped to page 1, which starts at index
            // 0.
            int index = (in_page - 1) * NUM_OF_CONTENT;
            int nb_item = NUM_OF_CONTENT;

            StartWatchingContentsLoad();

            m_loader.requestLoad(index, nb_item, OnReceiveHeader);
        }

        private void OnReceiveHeader(
            MJM.Item.ITreasureData[] in_headers,
            int in_top_id, int in_total_item_count,
            out List<LoadedItemInfo> out_item_list)
        {
            // The out list is assigned before any early return, so the loader always gets a list,
            // empty when the page is shut down or steps back.
            out_item_list = new List<LoadedItemInfo>();

            if (IsShutDowned())
                return;

            // If a later page comes back empty, the display steps back one page and reloads. For
            // example, an empty reply while on page 3 reloads page 2. An empty first page, with
            // top ID 0, is shown as it is.
            if (in_top_id != 0)
            {
                if (in_headers == null || in_headers.Length == 0)
                {
                    m_current_page--;
                    changePage(m_current_page);
                    return;
                }
            }

            int content_id = 0;
            bool is_any_contents_disp = false;

            // 最大ページ数を再計算
            int max_page = MJM.Item.ItemDispUtil.calcMaxPageNumber(in_total_item_count, NUM_OF_CONTENT);

            // The page indicator is updated from the total count of the reply, not from the
            // headers returned.
            UpdatePageNumber(m_current_page, max_page);

            if (in_headers != null)
            {
                foreach (var header in in_headers)
                {
                    // A null header uses no content ID, so the next button takes its slot.
                    if (header == null)
                    {
                        continue;
                    }

                    if (header.ItemType == MJM.Item.TreasureItemType.CustomizeItem)
                    {
                        MJM.Item.ItemHeader item_header = (MJM.Item.ItemHeader)header;
                        // Customize items with ID 0 or a negative category are skipped without
                        // using a slot.
                        if (item_header.ID == 0)
                        {
                            continue;
                        }

                        if (item_header.Category < 0)
                        {
                            continue;
                        }

                        var cb = createIconButton(content_id, item_header);
                        // The icon stays untouchable until addOnItemLoadedReaction's handler runs
                        // after the texture load.
                        cb.IsTouchable = false;
                        var content_button = addContentsButton(cb);

                        LoadedItemInfo lnfo = new LoadedItemInfo(item_header, HoldingAttribute.MY_ITEM, new MJM.Item.MedalExchangeShopPrice());
                        addOnItemLoadedReaction(cb, content_button, lnfo);
                        addSubMenuReaction(cb, lnfo, "PUSHED:" + content_id.ToString());

                        // Only customize items are returned to the loader, so only they get
                        // texture loads.
                        out_item_list.Add(lnfo);

                        is_any_contents_disp = true;
                        content_id++;
                    }
                    else if (header.ItemType == MJM.Item.TreasureItemType.Card)
                    {
                        // Cards get a generic button and no texture tracking. They are not added
                        // to the returned list and do not set is_any_contents_disp.
                        var cb = createGenericButton(content_id, header);
                        if (cb == null)
                        {
                            continue;
                        }

                        addContentsButton(cb);

                        MJM.CardItem.CardItemHeader card_header = header as MJM.CardItem.CardItemHeader;
                        if (card_header == null)
                        {
                            continue;
                        }

                        // カードの場合
                        LoadedCardInfo lnfo = new LoadedCardInfo(card_header, HoldingAttribute.MY_ITEM);
                        addCardSubMenuReaction(cb, lnfo, "PUSHED:" + content_id.ToString());

                        content_id++;
                    }
                }
            }

            // With no customize item on the page, no texture callback will call
            // CheckAllContentsLoadEnd, so the end of loading is signalled here.
            if (!is_any_contents_disp)
            {
                OnAllContentsLoadEnd();
            }
        }

        /// <summary>
        /// The page counts as shut down when the loader is missing or shut down, or when m_bg_auth
        /// is null. Asynchronous callbacks check this before touching the page.
        /// </summary>
        private bool IsShutDowned()
        {
            if (null == m_loader ||
                m_loader.IsShutDowned ||
                null == m_bg_auth)
            {
                return true;
            }
            return false;
        }

        private TreasureDispLegacy createIconButton(int in_content_id, MJM.Item.ItemHeader in_header)
        {
            // The icon is pinned to the content-center pivot in the safe area and snapped into the
            // BASE layer of slot in_content_id.
            TreasureDispLegacy cb = new TreasureDispLegacy(in_header, false, 10, DraveBex.AEScreens.User);

            DraveBex.AEFunctions.ConnectToLayoutPivot(
                cb.gameObject,
                DraveBex.AEScreens.User,
                DraveBex.LayoutBase.CONTENT_CENTER,
                DraveBex.LayoutMode.SAFE_AREA);

            this.SnapToContentLayer(in_content_id, cb.aeItem, "BASE");
            
            return cb;
        }

        private ITreasureDisp createGenericButton(int in_content_id, MJM.Item.ITreasureData header)
        {
            // TreasureDispCreator may return null; the button is laid out only when it does not,
            // and the caller skips a null result.
            ITreasureDisp cb = TreasureDispUtil.TreasureDispCreator(header, 10, DraveBex.AEScreens.User);

            if (cb != null)
            {
                DraveBex.AEFunctions.ConnectToLayoutPivot(
                    cb.gameObject,
                    DraveBex.AEScreens.User,
                    DraveBex.LayoutBase.CONTENT_CENTER,
                    DraveBex.LayoutMode.SAFE_AREA);

                this.SnapToContentLayer(in_content_id, cb.aeItem, "BASE");
            }

            return cb;
        }

        private void addOnItemLoadedReaction(TreasureDispLegacy in_button, ContentsButton in_contents_button, LoadedItemInfo in_linfo)
        {
            TreasureDispLegacy button = in_button;
            ContentsButton contents_button = in_contents_button;
            LoadedItemInfo linfo = in_linfo;

            // A late texture is ignored once the page is shut down or its contents button has been
            // disposed. Otherwise the button becomes touchable and ready even when no sample
            // texture arrived, and then the page checks whether every slot has finished loading.
            linfo.OnItemLoaded += delegate()
            {
                if (IsShutDowned())
                {
                    return;
                }
                
                if (contents_button.IsDisposed)
                {
                    return;
                }

                if (linfo.m_sample_texture != null)
                {
                    button.SetTexture(linfo.m_sample_texture);
                }
                
                button.IsTouchable = true;
                contents_button.IsReady = true;

                CheckAllContentsLoadEnd();
            };
        }

        public void OnExitPage()
        {
            if (m_loader != null)
            {
                // The loader is disposed first so that any reply still pending sees IsShutDowned
                // and leaves the page alone.
                m_loader.OnDispose();
            }

            // 表示している可能性のある
            // サブウィンドウを消す
            closeSubWindow();

            Dispose();
        }

        public void OnUpdate()
        {
            Update();
            // サブウィンドウを更新
            if (m_item_sub_menu != null)
                m_item_sub_menu.OnUpdate();
            // サブウィンドウを更新
            if (m_card_sub_menu != null)
                m_card_sub_menu.OnUpdate();
        }

        /// <summary>
        /// Both windows are disposed and nulled so the push handlers can open new ones, then a page
        /// refresh runs if one was requested.
        /// </summary>
        public override void closeSubWindow()
        {
            if (m_item_sub_menu != null)
            {
                m_item_sub_menu.OnDispose();
                m_item_sub_menu = null;
            }

            if (m_card_sub_menu != null)
            {
                m_card_sub_menu.OnDispose();
                m_card_sub_menu = null;
            }

            this.execRefleshPageIfRequested();
        }

        // ---------------------------
        // Delegators

        // カード
        private void addCardSubMenuReaction(ITreasureDisp in_button, LoadedCardInfo in_cinfo, string in_push_message = null)
        {
            AEWidget.EventHandler push_event = (sender) =>
            {
                // Only one card window can be open at a time. The item window is tracked
                // separately, in m_item_sub_menu.
                if (m_card_sub_menu != null)
                {
                    // 既に開いてる場合は何もしない
                    return;
                }

                if (in_cinfo != null)
                {
                    var args = new PropertyWindowBase.PropertyArgs();
                    args.m_parent_page = this;
                    args.m_submenu_page = null;
                    args.m_item_location = this.m_item_location;
                    args.m_my_item_info     = this.m_my_item_info;
                    args.m_player_window    = this.m_player_window;
                    args.m_ae_screen        = DraveBex.AEScreens.ItemMenu;
                    // The card window works on a CardBinderCardItem built from the loaded card's
                    // equip and used flags and its header.
                    args.setCard(new MJM.CardItem.CardBinderCardItem(in_cinfo.IsEquip, in_cinfo.IsUsed, in_cinfo.m_header));
                    args.m_move_mode = PropertyWindowBase.PropertyArgs.MoveMode.ENABLE;
                    
                    MJM.CardItem.CardItemHeader ch = args.getCardItemHeader();
                    if (ch == null)
                    {
                        return;
                    }
                    
                    // カードのリサイクルチェック
                    if (!ItemEquipUtil.isCardRecycleEnable(ch))
                    {
                        args.m_sell_mode = PropertyWindowBase.PropertyArgs.SellMode.DISCARD;
                        args.m_disp_price = false;
                    }
                    else
                    {
                        args.m_sell_mode = PropertyWindowBase.PropertyArgs.SellMode.ENABLE;
                        args.m_disp_price = true;
                    }

                    this.m_card_sub_menu = new CardPropertyWindow(args);
                }
            };

            in_button.OnPush.AddEventListener(push_event);
            // This listener is added after push_event, so the button sound plays on every push,
            // even when a window is already open.
            in_button.OnPush.AddEventListener((sender) =>
            {
                SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE2);
            });
        }

        // アイテム(防髪装備品)
        private void addSubMenuReaction(TreasureDispLegacy in_button, LoadedItemInfo in_linfo, string in_push_message = null)
        {
            AEWidget.EventHandler push_event = (sender) =>
            {
                if (m_item_sub_menu != null)
                {
                    // 既に開いてる場合は何もしない
                    return;
                }

                // The args are filled as for the card window but carry the item's header, textures
                // and default flag. The equip mode is NONE, so the item window gets no equip
                // control.
                var args = new PropertyWindowBase.PropertyArgs();
                args.m_parent_page = this;
                args.m_submenu_page = null;
                args.m_item_location = this.m_item_location;
                args.m_my_item_info = this.m_my_item_info;
                args.m_player_window = this.m_player_window;
                args.m_ae_screen        = DraveBex.AEScreens.ItemMenu;

                if (in_linfo != null)
                {
					MJM.Item.ItemHeader item_header = in_linfo.m_header;
                    UnityEngine.Texture2D[] item_tex = in_linfo.m_item_textures;

                    args.m_is_default_item = in_button.IsDefaultItem;
                    args.setItem(MJM.Item.TreasureItemType.CustomizeItem, item_header);
                    args.m_item_tex = item_tex;
                    args.m_sample_tex = in_linfo.m_sample_texture;
                    args.m_equip_mode = PropertyWindowBase.PropertyArgs.EquipMode.NONE;
                    args.m_sell_mode = PropertyWindowBase.PropertyArgs.SellMode.ENABLE;
                    args.m_move_mode = PropertyWindowBase.PropertyArgs.MoveMode.ENABLE;
                    args.m_disp_price = true;

                    // Either a false IsPresentOK or a failed recycle check makes the item
                    // discard-only with no price; the two checks set the same values.
                    if (item_header.IsPresentOK == false)
                    {
                        args.m_sell_mode = PropertyWindowBase.PropertyArgs.SellMode.DISCARD;
                        args.m_disp_price = false;
                    }
                    
                    // アイテムのリサイクルチェック
                    if (!ItemEquipUtil.isItemRecycleEnable(item_header))
                    {
                        args.m_sell_mode = PropertyWindowBase.PropertyArgs.SellMode.DISCARD;
                        args.m_disp_price = false;
                    }
                    
                    this.m_item_sub_menu = new ItemPropertyWindow(args);
                }
            };

            in_button.OnPush.AddEventListener(push_event);
            in_button.OnPush.AddEventListener((sender) =>
            {
                SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE2);
            });
        }

        // ---------------------------
        // Instance Variables

        private MJM.Item.ItemLocation m_item_location;
        private MyItemInfo m_my_item_info = null;
        private PlayerInfoWindow m_player_window = null;

        /// <summary>
        /// Created in OnInitPage and disposed in OnExitPage. While it is null, IsShutDowned returns
        /// true.
        /// </summary>
        private TreasureListLoader m_loader;
        /// <summary>
        /// A non-null value means the item window is open, and item pushes are ignored until
        /// closeSubWindow clears it.
        /// </summary>
        private ItemPropertyWindow m_item_sub_menu = null;
        private CardPropertyWindow m_card_sub_menu = null;
    }
}
