/*
 * Shows one page of owned items for a single location and category. OnInitPage must run first: it
 * stores the context, builds the back button, directory text, page scroll and sort buttons,
 * creates the ItemListLoader and loads page 1. Each load goes from changePage through the loader
 * to OnReceiveHeader, which makes one untouchable icon per header. Each icon becomes touchable
 * when its LoadedItemInfo raises OnItemLoaded, and the load watcher ends once every icon has.
 * m_icons keeps each icon with its item so equip marks can be recomputed, and IsShutDowned stops
 * late callbacks after OnExitPage.
 */
using System.Collections.Generic;
using MJM;
using MJM.Item;
using MJM.Item.Treasure.TreasureDisp;
using Sound;

namespace Menu.Item
{
    /// <summary>
    /// アイテムリストページの表示。
    /// 一つの置き場（クローゼット・倉庫など）の一つのカテゴリのアイテムを、ソートボタンで選んだ順に
    /// ページ単位で並べる。アイコンには装備中・試着中を出し、押すとアイテムウィンドウを開く。
    /// </summary>
    public class ItemListPageDisp : MyItemMainWindowBase
    {
        public ItemListPageDisp()
        {
        }

        // --------------------------------------------

        public void OnInitPage(
            ILocation in_location,
            MyItemInfo in_my_item_info,
            PlayerInfoWindow in_player_window,
            ItemCategory in_category,
            System.Action requestBackFunc)
        {
            m_location = in_location;
            m_my_item_info = in_my_item_info;
            m_player_window = in_player_window;
            m_category = in_category;

            MyItemLocation my_item_location = in_location as MyItemLocation;
            // Locations other than a MyItemLocation get an empty ItemLocation, so later code can
            // always read m_item_location.ID.
            m_item_location = (my_item_location != null) ? my_item_location.m_item_location : ItemDispUtil.createEmptyItemLocation();

            m_item_sub_menu = null;

            // 背景画像読み込み
            RequestBG("LIST_MENU");

            // The back button only calls the caller's requestBackFunc; leaving the page is up to
            // the caller.
            this.RequestBackButton(
                (sender) =>
                {
                    requestBackFunc();
                });

            // ディレクトリ表示テキストを初期化
            SetDirectoryText(
                "MYアイテム",
                ItemDispUtil.getItemLocationStringJP(m_location.LocInMenu, m_item_location.ID),
                ItemDispUtil.getCategoryStringJP(m_category));

            // The page reload waits until the scroll's push event has fired and the page has
            // actually changed.
            AEWidget.EventHandler callback = ((push_sender) =>
            {
                // The flag is cleared after the reload, so a later push with no new page change
                // does not reload again.
                if (this.m_is_page_changed)
                {
                    this.changePage(m_current_page);
                    m_is_page_changed = false;
                }
            });

            InitPageScrollEasy(2, callback);

            // ソートボタン（新着・名前・レア度・装備可能）。押されると m_sort_type を変えて1ページ目から読み直す。
            RequestItemSortButton();

            // The loader must exist before the first changePage below, which sends its request
            // through it.
            m_loader = new ItemListLoader(m_my_item_info, m_location);

            // Load watching is reset once before the first page request; each changePage then
            // starts it again.
            ResetWatchingContentsLoad();

            this.changePage(1);
        }

        public override void recalcStatus()
        {
            refleshEquipIcons();
        }

        public override void changePage(int in_page)
        {
            // Old buttons and icon pairs are dropped before the request, so replies meant for the
            // previous page find their buttons disposed.
            clearContentsButton();
            m_icons.Clear();

            // Page numbers are 1-based; values below 1 are clamped.
            if (in_page < 1)
                in_page = 1;

            // Example: page 3 starts at index 2 × NUM_OF_CONTENT, and page 0 becomes page 1, which
            // starts at index 0. changePage does not set m_current_page; callers that change the
            // page update it themselves.
            int index = (in_page - 1) * NUM_OF_CONTENT;

            StartWatchingContentsLoad();

            // The reply arrives in OnReceiveHeader and follows the current m_sort_type.
            m_loader.requestLoad(m_item_location, m_category, index, NUM_OF_CONTENT, m_sort_type, OnReceiveHeader);
        }

        /// <summary>
        /// 装備が変わった（着けた・外した）ときに呼ばれる。アイコンの装備状態を付け直し、変更の確定ボタンを出す。
        /// </summary>
        public void onEquipChanged()
        {
            refleshEquipIcons();
            // After the icons are recoloured, confirm buttons for the pending equip change are
            // requested on the player window.
            ItemEquipUtil.requestConfirmButtons(m_my_item_info, m_player_window);
        }

        /// <summary>
        /// 表示中の全アイコンの装備状態（装備中・試着中・装備不可）を計算し直す。
        /// </summary>
        public void refleshEquipIcons()
        {
            // Skipped once the page is shut down, because its icons may already be disposed.
            if (IsShutDowned())
                return;

            foreach (var icon in m_icons)
            {
                // Icons disposed elsewhere stay in m_icons until the next changePage, so they are
                // skipped instead of updated.
                if (icon.Key.IsDisposed)
                    continue;
                icon.Key.SetEquipState(ItemEquipUtil.calcEquipState_CustomizeItem(m_location.LocInMenu, m_my_item_info, icon.Value));
            }
        }

        private void OnReceiveHeader(
            ItemHeader[] in_headers,
            int in_top_id, int in_total_item_count,
            out List<LoadedItemInfo> out_item_list)
        {
            // The list is assigned first so the loader can always iterate it.
            out_item_list = new List<LoadedItemInfo>();

            if (IsShutDowned())
                return;

            // An empty result for any page except the first means the page is past the end, for
            // example after items were moved away, so the previous page is loaded instead.
            if (in_top_id != 0)
            {
                if (in_headers == null || in_headers.Length == 0)
                {
                    // Because m_current_page is lowered before the reload, repeated empty replies
                    // step back one page at a time until a reply has items or has top id 0.
                    m_current_page--;
                    changePage(m_current_page);
                    return;
                }
            }

            int content_id = 0;

            // 最大ページ数を再計算
            int max_page = ItemDispUtil.calcMaxPageNumber(in_total_item_count, NUM_OF_CONTENT);

            // The page count comes from the reported total and the per-page count, so the
            // indicator stays right even when fewer headers than a full page arrive.
            UpdatePageNumber(m_current_page, max_page);

            if (in_headers != null)
            {
                foreach (var header in in_headers)
                {
                    // At most NUM_OF_CONTENT icons are made even when more headers arrive, one per
                    // content slot.
                    if (content_id >= NUM_OF_CONTENT)
                        break;

                    var cb = createIconButton(content_id, header);
                    // The icon stays untouchable until its textures have loaded.
                    cb.IsTouchable = false;
                    var content_button = addContentsButton(cb);

                    // Each item is marked MY_ITEM with an empty MedalExchangeShopPrice. The same
                    // LoadedItemInfo goes to m_icons, the load reaction, the push reaction and the
                    // returned list, so whatever later fills it is seen by all four.
                    LoadedItemInfo lnfo = new LoadedItemInfo(header, HoldingAttribute.MY_ITEM, new MedalExchangeShopPrice());
                    m_icons.Add(new KeyValuePair<TreasureDispLegacy, LoadedItemInfo>(cb, lnfo));
                    addOnItemLoadedReaction(cb, content_button, lnfo);
                    addSubMenuReaction(cb, lnfo);

                    out_item_list.Add(lnfo);
                    content_id++;
                }
            }

            // When no icon was shown, no load callback will ever fire, so the end of loading is
            // reported here.
            if (content_id == 0)
            {
                OnAllContentsLoadEnd();
            }
        }

        private bool IsShutDowned()
        {
            // A null loader, a loader reporting IsShutDowned or a null m_bg_auth all count as shut
            // down, so every callback that checks this stops after OnExitPage.
            if (null == m_loader ||
                m_loader.IsShutDowned ||
                null == m_bg_auth)
            {
                return true;
            }
            return false;
        }

        private TreasureDispLegacy createIconButton(int in_content_id, ItemHeader in_header)
        {
            // The second argument is true only for a header with ID 0; the icon is drawn on the
            // User screen.
            TreasureDispLegacy cb = new TreasureDispLegacy(in_header, in_header.ID == 0, 10, DraveBex.AEScreens.User);

            // The icon is anchored to the content centre inside the safe area and then placed into
            // slot in_content_id of the page's BASE layer.
            DraveBex.AEFunctions.ConnectToLayoutPivot(
                cb.gameObject,
                DraveBex.AEScreens.User,
                DraveBex.LayoutBase.CONTENT_CENTER,
                DraveBex.LayoutMode.SAFE_AREA);

            this.SnapToContentLayer(in_content_id, cb.aeItem, "BASE");

            return cb;
        }

        private void addOnItemLoadedReaction(TreasureDispLegacy in_button, ContentsButton in_contents_button, LoadedItemInfo in_linfo)
        {
            TreasureDispLegacy button = in_button;
            ContentsButton contents_button = in_contents_button;
            LoadedItemInfo linfo = in_linfo;

            linfo.OnItemLoaded += delegate()
            {
                if (IsShutDowned())
                    return;

                // A reply can arrive after the page has changed and the button has been cleared.
                if (contents_button.IsDisposed)
                    return;

                // Without a sample texture the icon keeps its default look but still becomes
                // touchable below.
                if (linfo.m_sample_texture != null)
                {
                    button.SetTexture(linfo.m_sample_texture);
                }

                // The equip state is computed only now that the item data has loaded. Marking the
                // contents button ready is what CheckAllContentsLoadEnd counts.
                button.SetEquipState(ItemEquipUtil.calcEquipState_CustomizeItem(m_location.LocInMenu, m_my_item_info, linfo));
                button.IsTouchable = true;
                contents_button.IsReady = true;

                CheckAllContentsLoadEnd();
            };
        }

        public void OnExitPage()
        {
            // The loader is disposed first, so late replies find the page shut down before its
            // widgets are disposed.
            if (m_loader != null)
            {
                m_loader.OnDispose();
            }

            // Any open item window is closed before the page itself is disposed.
            closeSubWindow();

            Dispose();
        }

        public void OnUpdate()
        {
            // The item window is updated only while one is open.
            Update();
            if (m_item_sub_menu != null)
                m_item_sub_menu.OnUpdate();
        }

        public override void closeSubWindow()
        {
            if (m_item_sub_menu != null)
            {
                m_item_sub_menu.OnDispose();
                // Clearing the field lets the next icon push open a new window.
                m_item_sub_menu = null;
            }

            // Runs any page refresh that is pending, now that the window has closed.
            this.execRefleshPageIfRequested();
        }

        // アイテムウィンドウ（装備・外す・処分・移動）
        private void addSubMenuReaction(TreasureDispLegacy in_button, LoadedItemInfo in_linfo)
        {
            AEWidget.EventHandler push_event = (sender) =>
            {
                // Only one item window opens at a time.
                if (m_item_sub_menu != null)
                    return;

                if (in_linfo == null)
                    return;

                var args = new PropertyWindowBase.PropertyArgs();
                args.m_parent_page = this;
                args.m_submenu_page = null;
                args.m_item_location = this.m_item_location;
                args.m_location_interface = this.m_location;
                args.m_my_item_info = this.m_my_item_info;
                args.m_player_window = this.m_player_window;
                args.m_ae_screen = DraveBex.AEScreens.ItemMenu;

                ItemHeader item_header = in_linfo.m_header;
                args.m_is_default_item = in_button.IsDefaultItem;
                args.setItem(TreasureItemType.CustomizeItem, item_header);
                args.m_item_tex = in_linfo.m_item_textures;
                args.m_sample_tex = in_linfo.m_sample_texture;
                args.m_move_mode = PropertyWindowBase.PropertyArgs.MoveMode.ENABLE;
                args.m_sell_mode = PropertyWindowBase.PropertyArgs.SellMode.ENABLE;
                args.m_disp_price = true;

                // 装備できるのはクローゼットのみ。装備中なら外す、着けられるなら着ける。
                EquipStates state = ItemEquipUtil.calcEquipState_CustomizeItem(m_location.LocInMenu, m_my_item_info, in_linfo);
                // Example: an item in the closet whose state is CURRENT or FITTING gets REMOVE_OK.
                // The same item seen from any other location gets FORBIDDEN, as does a DISABLE or
                // NOT_DOWNLOADED_YET item anywhere.
                if (m_location.LocInMenu != LocationInMenu.CLOSET || state == EquipStates.DISABLE || state == EquipStates.NOT_DOWNLOADED_YET)
                {
                    args.m_equip_mode = PropertyWindowBase.PropertyArgs.EquipMode.FORBIDDEN;
                }
                else if (state == EquipStates.CURRENT || state == EquipStates.FITTING)
                {
                    args.m_equip_mode = PropertyWindowBase.PropertyArgs.EquipMode.REMOVE_OK;
                }
                else
                {
                    args.m_equip_mode = PropertyWindowBase.PropertyArgs.EquipMode.EQUIP_OK;
                }

                // アイテムのリサイクルチェック
                if (!ItemEquipUtil.isItemRecycleEnable(item_header))
                {
                    // An item that cannot be recycled switches selling to DISCARD and hides the
                    // price, overriding the ENABLE values set above.
                    args.m_sell_mode = PropertyWindowBase.PropertyArgs.SellMode.DISCARD;
                    args.m_disp_price = false;
                }

                // Storing the window here is what blocks further pushes until closeSubWindow
                // clears it.
                this.m_item_sub_menu = new ItemPropertyWindow(args);
            };

            in_button.OnPush.AddEventListener(push_event);
            // The sound is a separate listener, so it plays even when no window opens because one
            // is already open.
            in_button.OnPush.AddEventListener((sender) =>
            {
                SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE2);
            });
        }

        // ---------------------------
        // Instance Variables

        private ILocation m_location;
        private ItemLocation m_item_location;
        private ItemCategory m_category;
        private MyItemInfo m_my_item_info = null;
        private PlayerInfoWindow m_player_window = null;

        private ItemListLoader m_loader;
        private ItemPropertyWindow m_item_sub_menu = null;
        /// <summary>
        /// Each icon on the current page paired with its loaded item; cleared on every changePage,
        /// and readonly so the list itself is never replaced.
        /// </summary>
        private readonly List<KeyValuePair<TreasureDispLegacy, LoadedItemInfo>> m_icons = new List<KeyValuePair<TreasureDispLegacy, LoadedItemInfo>>();
    }
}
