/*
 * Abstract base for a paged menu window built on one background player. The background is either
 * created by RequestBG or borrowed through SetReferenceToBG, and the back button, the sort button,
 * the content slots, the page text and the directory texts are all placed on its named layers. So
 * a background must exist before those calls, or they return early or snap nothing. Content
 * buttons are tracked in a list, and a polled load watch re-enables sorting and unloads unused
 * assets once every live button reports ready. Paging is shared by the scroll bar, the sort
 * buttons and the refresh request, which all end in the derived class's changePage. Dispose tears
 * everything down and disposes the background only when this window created it.
 */
using AEU = DraveBex;
namespace Menu.Item
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using MJM.SystemUI;

    /// <summary>
    /// Derived windows supply changePage, which the refresh request and every sort choice call with
    /// the 1-based page to show.
    /// </summary>
    public abstract class MyItemMainWindowBase : IDisposable
    {
        /// <summary>
        /// File set used to create the background and the back button; Dispose sets it to null.
        /// </summary>
        protected AEAuthFileSet m_auth_file_set;
        /// <summary>
        /// Background player that every layer lookup and snap in this class goes through; null
        /// means those helpers do nothing.
        /// </summary>
        protected DraveBex.AEPlayer m_bg_auth;
        /// <summary>
        /// Buttons owned by this window; clearContentsButton disposes each one and empties the
        /// list.
        /// </summary>
        private List<ContentsButton> m_button_list = new List<ContentsButton>();
        /// <summary>
        /// True when m_bg_auth came from SetReferenceToBG, so Dispose drops the reference without
        /// disposing the player.
        /// </summary>
        private bool m_is_referenced_bg;

        protected readonly int NUM_OF_CONTENT = 8;

        private PageScrollBar m_page_scroll_bar;
        /// <summary>
        /// Current page, 1-based, kept within 1..m_max_page by UpdatePageNumber and by the scroll
        /// handler.
        /// </summary>
        protected int m_current_page;
        protected int m_max_page;
        /// <summary>
        /// Set to true by the scroll-bar handler when a drag lands on a different page; in this
        /// class only the constructor sets it back to false.
        /// </summary>
        protected bool m_is_page_changed;

        private AEWidget.ItemMenuSortButton m_item_sort_button;
        private AEWidget.CardItemMenuSortButton m_card_sort_button;
        private AEWidget.MedalExchangeSortButton m_medal_exchange_sort_button;
        private AEWidget.CharaSelectorSortButton m_chara_selector_sort_button;
        private AEWidget.BgmSelectorSortButton m_bgm_selector_sort_button;
        private AEWidget.PaiColorSelectorSortButton m_paicolor_selector_sort_button;
        private AEWidget.AgariEffectSelectorSortButton m_agari_effect_selector_sort_button;
        /// <summary>
        /// Order that changePage implementations can read; each sort handler sets it before calling
        /// OnSortRequested.
        /// </summary>
        protected MJM.Item.ItemSort m_sort_type;

        private TouchMask m_touch_mask;
        private ItemPageBackButton m_back_button;

        /// <summary>
        /// Set through RequestPageReflesh and consumed by execRefleshPageIfRequested.
        /// </summary>
        private bool m_request_reflesh;
        /// <summary>
        /// Gate for CheckAllContentsLoadEnd: only while true does polling look at the buttons.
        /// </summary>
        private bool m_is_loading_contents;

        public MyItemMainWindowBase()
        {
            m_auth_file_set = DraveBex.FileSets.MENU.ITEM.FileSet;
            m_current_page = 1;
            m_max_page = 1;
            m_is_page_changed = false;
            m_sort_type = MJM.Item.ItemSort.InsertTimeDesc;
            m_request_reflesh = false;

            ResetWatchingContentsLoad();
        }

        /// <summary>
        /// Write-only; nothing happens until execRefleshPageIfRequested is called.
        /// </summary>
        public bool RequestPageReflesh { set { m_request_reflesh = value; } }

        /// <summary>
        /// Reloads the current page through changePage. The flag is cleared after changePage
        /// returns, so a request raised inside changePage is cleared as well.
        /// </summary>
        public void execRefleshPageIfRequested()
        {
            if (m_request_reflesh)
            {
                changePage(m_current_page);
                m_request_reflesh = false;
            }
        }

        public AEAuthFileSet getItemAuthFileSet()
        {
            return m_auth_file_set;
        }

        /// <summary>
        /// Plays the named composition as a looping background on the User screen. If creation
        /// returns null, m_bg_auth stays null and the layer helpers below all return early.
        /// </summary>
        protected void RequestBG(string in_bg_auth_name, int in_priority = 1)
        {
            m_bg_auth = DraveBex.AEItemCreator.CreateAEPlayar(in_bg_auth_name, m_auth_file_set, DraveBex.AEScreens.User);
            if (m_bg_auth == null) { return; }

            m_bg_auth.wrapMode = AEU.WrapMode.Loop;
            m_bg_auth.priority = in_priority;
            m_bg_auth.Play();
        }

        /// <summary>
        /// Screen rectangle of the background's WEBVIEW__POS layer, with y measured from the top of
        /// the screen as the web view expects. False, with an empty rectangle, when there is no
        /// background or no such layer.
        /// </summary>
        protected bool getWebViewScreenRectFromBG(out UnityEngine.Rect dst_rect)
        {
            dst_rect = new UnityEngine.Rect();
            if (m_bg_auth == null || m_bg_auth.composition == null) { return false; }

            var ae_layer = m_bg_auth.composition.FindLayerByName("WEBVIEW__POS");
            if (ae_layer == null) { return false; }

            dst_rect = DraveBex.Conversion.AELayerToRect(m_bg_auth, ae_layer);
            // For example, on a 720-pixel-high screen, a layer rect with y 100 and height 200 has
            // yMax 300, so y becomes 420.
            dst_rect.y = UnityEngine.Screen.height - dst_rect.yMax;
            return true;
        }

        /// <summary>
        /// Keeps an existing background: a reference is taken only when none is set yet, and it is
        /// then marked as borrowed.
        /// </summary>
        protected void SetReferenceToBG(DraveBex.AEPlayer in_bg_auth)
        {
            if (m_bg_auth != null) { return; }

            m_bg_auth = in_bg_auth;
            m_is_referenced_bg = true;
        }

        /// <summary>
        /// The handler is attached to OnPushAnimEnded, so it runs after the push animation; the
        /// Android back key also reaches it through onAndroidBackButtonPush.
        /// </summary>
        protected void RequestBackButton(AEWidget.EventHandler onBackButtonPushed)
        {
            if (null == m_bg_auth) { return; }

            m_back_button = new ItemPageBackButton(m_bg_auth, "BTN_BACK__POS", m_auth_file_set);
            m_back_button.OnPushAnimEnded.AddEventListener(onBackButtonPushed);
        }

        /// <summary>
        /// Builds the slot layer path from the base path and id, for example id 3 with the default
        /// base gives "BASE/CONTENT_3__POS".
        /// </summary>
        protected void SnapToContentLayer(int in_id, AEU.SpriteBase in_ae_item, string in_base_path = "BASE")
        {
            if (m_bg_auth == null) { return; }

            DraveBex.AEFunctions.SnapToAELayer(
                m_bg_auth,
                in_base_path + "/CONTENT_" + in_id + "__POS",
                in_ae_item
                );
        }

        protected void SnapToLayerInBG(string in_layer_name, AEU.SpriteBase in_ae_item)
        {
            if (m_bg_auth == null) { return; }

            DraveBex.AEFunctions.SnapToAELayer(
                m_bg_auth,
                in_layer_name,
                in_ae_item
                );
        }

        /// <summary>
        /// Fills three text layers in order. The divider after entry n is shown only when entry n+1
        /// is non-null, and DIRECTORY_2__DIV is hidden in every case. For example, ("A", "B") shows
        /// DIRECTORY_0__DIV, hides DIRECTORY_1__DIV and sets the third text to null.
        /// </summary>
        protected void SetDirectoryText(string in_str1, string in_str2 = null, string in_str3 = null)
        {
            if (null == m_bg_auth) { return; }

            m_bg_auth.FindTextLayer("DIRECTORY_0__TEXT").Text = in_str1;
            var dir1 = DraveBex.AEFunctions.FindLayer(m_bg_auth.gameObject, "DIRECTORY_0__DIV");
            if (in_str2 == null) { dir1.videoActive = false; }
            else { dir1.videoActive = true; }

            m_bg_auth.FindTextLayer("DIRECTORY_1__TEXT").Text = in_str2;
            var dir2 = DraveBex.AEFunctions.FindLayer(m_bg_auth.gameObject, "DIRECTORY_1__DIV");
            if (in_str3 == null) { dir2.videoActive = false; }
            else { dir2.videoActive = true; }

            m_bg_auth.FindTextLayer("DIRECTORY_2__TEXT").Text = in_str3;
            var dir3 = DraveBex.AEFunctions.FindLayer(m_bg_auth.gameObject, "DIRECTORY_2__DIV");
            dir3.videoActive = false;
        }

        /// <summary>
        /// Forwards to the back button, whose first Update registers it with the Android
        /// back-button manager, so RequestBackButton must have run before this.
        /// </summary>
        protected void Update()
        {
            m_back_button.Update();
        }

        /// <summary>
        /// Releases the scroll bar, each sort button that was created, the background (unless
        /// borrowed), the back button and the content buttons; the sort buttons, background and
        /// back button fields are set to null.
        /// </summary>
        public void Dispose()
        {
            if (m_page_scroll_bar != null) { m_page_scroll_bar.Dispose(); }

            if (m_item_sort_button != null)
            {
                m_item_sort_button.Dispose();
                m_item_sort_button = null;
            }

            if (m_card_sort_button != null)
            {
                m_card_sort_button.Dispose();
                m_card_sort_button = null;
            }

            if (m_medal_exchange_sort_button != null)
            {
                m_medal_exchange_sort_button.Dispose();
                m_medal_exchange_sort_button = null;
            }

            if (m_chara_selector_sort_button != null)
            {
                m_chara_selector_sort_button.Dispose();
                m_chara_selector_sort_button = null;
            }
            if (m_bgm_selector_sort_button != null)
            {
                m_bgm_selector_sort_button.Dispose();
                m_bgm_selector_sort_button = null;
            }
            if (m_paicolor_selector_sort_button != null)
            {
                m_paicolor_selector_sort_button.Dispose();
                m_paicolor_selector_sort_button = null;
            }
            if (m_agari_effect_selector_sort_button != null)
            {
                m_agari_effect_selector_sort_button.Dispose();
                m_agari_effect_selector_sort_button = null;
            }

            if (m_bg_auth != null)
            {
                // A borrowed background belongs to whoever passed it to SetReferenceToBG, so only
                // the reference is dropped.
                if (!m_is_referenced_bg)
                {
                    m_bg_auth.Dispose();
                }
                m_bg_auth = null;
            }

            if (m_back_button != null)
            {
                m_back_button.Dispose();
                m_back_button = null;
            }

            clearContentsButton();
            m_auth_file_set = null;
        }

        /// <summary>
        /// Wraps a widget in a new ContentsButton that the list now owns; the caller keeps the
        /// returned button to set IsReady when the widget is loaded.
        /// </summary>
        public ContentsButton addContentsButton<Type>(Type in_content) where Type : AEWidget.IAEWidget
        {
            var button = new ContentsButton();
            button.setContent<Type>(in_content);
            m_button_list.Add(button);

            return button;
        }

        /// <summary>
        /// Disposes every button through a copy of the list, then empties the list; the list
        /// instance itself is kept, so references from getContentsList stay valid but become empty.
        /// </summary>
        public void clearContentsButton()
        {
            if (m_button_list != null)
            {
                m_button_list.ToList().ForEach((button) => button.Dispose());
                m_button_list.Clear();
            }
        }
        /// <summary>
        /// Returns the live list, not a copy, so callers see later adds and clears.
        /// </summary>
        public List<ContentsButton> getContentsList()
        {
            return m_button_list;
        }
        /// <summary>
        /// True as soon as one non-disposed button is not ready; disposed buttons are skipped, so
        /// an empty list or a list of only disposed buttons gives false.
        /// </summary>
        public bool isAnyContentsButtonLoading()
        {
            if (m_button_list == null) { return false; }

            var is_loading = false;
            foreach (var button in m_button_list)
            {
                if (button.IsDisposed) { continue; }
                if (!button.IsReady)
                {
                    is_loading = true;
                    break;
                }
            }
            return is_loading;
        }

        protected void ResetWatchingContentsLoad()
        {
            m_is_loading_contents = false;
        }

        protected void StartWatchingContentsLoad()
        {
            m_is_loading_contents = true;
        }

        /// <summary>
        /// Meant to be polled. It does nothing until StartWatchingContentsLoad, then ends the watch
        /// on the first poll where no live button is still loading. For example, with three buttons
        /// where one is not ready, nothing happens until that one sets IsReady.
        /// </summary>
        protected void CheckAllContentsLoadEnd()
        {
            if (!m_is_loading_contents) { return; }
            if (!isAnyContentsButtonLoading())
            {
                OnAllContentsLoadEnd();
            }
        }

        /// <summary>
        /// Clears the watch flag last, so the end actions run once per StartWatchingContentsLoad.
        /// </summary>
        protected void OnAllContentsLoadEnd()
        {
            EnableSortButton();
            UnityEngine.Resources.UnloadUnusedAssets();
            m_is_loading_contents = false;
        }

        /// <summary>
        /// Creates the scroll bar only on the first call. Later calls only reset the page text to
        /// 1/1 and add no listeners, so a new in_release_delegate is not registered.
        /// </summary>
        protected void InitPageScrollEasy(int in_priority, AEWidget.EventHandler in_release_delegate)
        {
            AEWidget.EventHandler to_update_scroll_number = (push_sender) =>
            {
                var slide_ratio = m_page_scroll_bar.getSlideRatio();
                // Page from the knob position: with m_max_page 5, a ratio of 0.5 gives (int)2.5 +
                // 1 = 3, and a ratio of 1.0 gives 6, which is clamped to 5.
                var page = UnityEngine.Mathf.Clamp((int)(m_max_page * slide_ratio) + 1, 1, m_max_page);
                if (page != m_current_page)
                {
                    m_is_page_changed = true;
                }

                m_current_page = page;
                UpdatePageNumber(m_current_page, m_max_page);
            };

            if (m_page_scroll_bar == null)
            {
                // The knob texture is given in_priority + 1, one above the base texture.
                m_page_scroll_bar = new PageScrollBar(
                    DraveBex.AEScreens.User,
                    370,
                    370,
                    in_priority,
                    in_priority + 1,
                    "Texture/GUI/SCROLLBAR_BASE",
                    "Texture/GUI/SCROLLBAR_NOB");

                if (m_page_scroll_bar.aeItem != null && m_page_scroll_bar.Transform != null)
                {
                    // The offset from the content-center pivot below is multiplied by this scale.
                    var current_scale = MJM.ScreenUtil.getResolutionScale();

                    // HGUIとの入れ換えにより一時的に親がHGUIになむすぶ
                    var parent_trans = m_page_scroll_bar.Transform.parent;

                    DraveBex.AEFunctions.ConnectToLayoutPivot(
                        m_page_scroll_bar.aeItem.gameObject,
                        DraveBex.AEScreens.User,
                        DraveBex.LayoutBase.CONTENT_CENTER,
                        DraveBex.LayoutMode.SAFE_AREA);

                    m_page_scroll_bar.Transform.Translate(437 * current_scale, 160 * current_scale, 0);

                    // ここで親を元に戻さないと参照が切れてテクスチャが表示されなくなる
                    m_page_scroll_bar.Transform.parent = parent_trans;
                }

                // Dragging updates the page number live. On release the page is recomputed by the
                // listener added first, and the caller's delegate is added after it.
                m_page_scroll_bar.AddMoveEventListener(to_update_scroll_number);

                m_page_scroll_bar.AddReleaseEventListener(to_update_scroll_number);
                m_page_scroll_bar.AddReleaseEventListener(in_release_delegate);
            }

            // If m_max_page is already 1, the scroll bar is not recalculated here.
            UpdatePageNumber(1, 1);
        }

        /// <summary>
        /// Clamps the page into 1..in_max_pages, then writes text such as "3/7" to PAGE__TEXT. With
        /// in_max_pages 0, the lower clamp gives 1 and then the upper clamp gives 0.
        /// </summary>
        protected void UpdatePageNumber(int in_currrent_page, int in_max_pages)
        {
            if (in_currrent_page < 1) { in_currrent_page = 1; }
            if (in_currrent_page > in_max_pages) { in_currrent_page = in_max_pages; }

            // The knob is rebuilt and moved only when the page count changes; callers that keep
            // the count, such as OnSortRequested, move the knob themselves.
            if (in_max_pages != m_max_page && m_page_scroll_bar != null)
            {
                m_page_scroll_bar.ReacalcScrollBarNobStat(in_max_pages);
                m_page_scroll_bar.remoteMoveNob(in_currrent_page);
            }

            m_current_page = in_currrent_page;
            m_max_page = in_max_pages;

            if (null == m_bg_auth) { return; }

            var page_text = in_currrent_page + "/" + in_max_pages;

            m_bg_auth.FindTextLayer("PAGE__TEXT").Text = page_text;
        }

        /// <summary>
        /// Shared ending of every sort choice: it resets to page 1, reloads it with the new
        /// m_sort_type, moves the knob back to the start and plays the button sound.
        /// </summary>
        private void OnSortRequested()
        {
            UpdatePageNumber(1, m_max_page);
            changePage(1);
            if (m_page_scroll_bar != null) { m_page_scroll_bar.remoteMoveNob(1); }

            SoundManager.requestSystemSE(
                Sound.SoundDefines.SYS_SE_BUTTON_TYPE2,
                SoundManager.SourceCategory.SE_2D);
        }

        /// <summary>
        /// Created once. Every sort button variant snaps to the same BTN_SORT__POS layer at
        /// priority 2. Its four choices map to newest-first, name, rarity descending and equipable
        /// orders.
        /// </summary>
        protected void RequestItemSortButton()
        {
            if (m_item_sort_button != null) { return; }

            m_item_sort_button = new AEWidget.ItemMenuSortButton("SORT BUTTON", DraveBex.AEScreens.User);
            SnapToLayerInBG("BTN_SORT__POS", m_item_sort_button.aeItem);
            m_item_sort_button.aeItem.priority = 2;

            m_item_sort_button.OnByNew.AddEventListener((object sender) =>
            {
                m_sort_type = MJM.Item.ItemSort.InsertTimeDesc;
                OnSortRequested();
            });
            m_item_sort_button.OnByName.AddEventListener((object sender) =>
            {
                m_sort_type = MJM.Item.ItemSort.KanaAsc;
                OnSortRequested();
            });
            m_item_sort_button.OnByRarity.AddEventListener((object sender) =>
            {
                m_sort_type = MJM.Item.ItemSort.RarityDesc;
                OnSortRequested();
            });
            m_item_sort_button.OnByAvailable.AddEventListener((object sender) =>
            {
                m_sort_type = MJM.Item.ItemSort.Equipable;
                OnSortRequested();
            });
        }

        /// <summary>
        /// When in_common_action is given, it is added to each choice before the handler that sets
        /// the sort and reloads.
        /// </summary>
        protected void RequestCardSortButton(AEWidget.EventHandler in_common_action)
        {
            if (m_card_sort_button != null)
            {
                return;
            }

            m_card_sort_button = new AEWidget.CardItemMenuSortButton("SORT BUTTON", DraveBex.AEScreens.User);
            SnapToLayerInBG("BTN_SORT__POS", m_card_sort_button.aeItem);
            m_card_sort_button.aeItem.priority = 2;

            if (in_common_action != null) { m_card_sort_button.OnByNew.AddEventListener(in_common_action); }
            m_card_sort_button.OnByNew.AddEventListener((object sender) =>
            {
                m_sort_type = MJM.Item.ItemSort.InsertTimeDesc;
                OnSortRequested();
            });

            if (in_common_action != null) { m_card_sort_button.OnByRarity.AddEventListener(in_common_action); }
            m_card_sort_button.OnByRarity.AddEventListener((object sender) =>
            {
                m_sort_type = MJM.Item.ItemSort.RarityDesc;
                OnSortRequested();
            });

            if (in_common_action != null) { m_card_sort_button.OnByModeTonpu.AddEventListener(in_common_action); }
            m_card_sort_button.OnByModeTonpu.AddEventListener((object sender) =>
            {
                m_sort_type = MJM.Item.ItemSort.TargetRuleAsc;
                OnSortRequested();
            });

            if (in_common_action != null) { m_card_sort_button.OnByModeSanma.AddEventListener(in_common_action); }
            m_card_sort_button.OnByModeSanma.AddEventListener((object sender) =>
            {
                m_sort_type = MJM.Item.ItemSort.TargetRuleDesc;
                OnSortRequested();
            });
        }

        /// <summary>
        /// Unlike the item sort, rarity here sorts ascending and the availability choice uses
        /// EquipableRarityAsc.
        /// </summary>
        protected void RequestMedalExchangeSortButton()
        {
            if (m_medal_exchange_sort_button != null) { return; }

            m_medal_exchange_sort_button = new AEWidget.MedalExchangeSortButton("SORT BUTTON", DraveBex.AEScreens.User);
            SnapToLayerInBG("BTN_SORT__POS", m_medal_exchange_sort_button.aeItem);
            m_medal_exchange_sort_button.aeItem.priority = 2;

            m_medal_exchange_sort_button.OnByName.AddEventListener((object sender) =>
            {
                m_sort_type = MJM.Item.ItemSort.KanaAsc;
                OnSortRequested();
            });
            m_medal_exchange_sort_button.OnByRarity.AddEventListener((object sender) =>
            {
                m_sort_type = MJM.Item.ItemSort.RarityAsc;
                OnSortRequested();
            });
            m_medal_exchange_sort_button.OnByAvailable.AddEventListener((object sender) =>
            {
                m_sort_type = MJM.Item.ItemSort.EquipableRarityAsc;
                OnSortRequested();
            });
        }

        /// <summary>
        /// Offers only newest-first and rarity-descending orders.
        /// </summary>
        protected void RequestCharaSelectorSortButton()
        {
            if (m_chara_selector_sort_button != null)
            {
                return;
            }

            m_chara_selector_sort_button = new AEWidget.CharaSelectorSortButton("SORT BUTTON", DraveBex.AEScreens.User);
            SnapToLayerInBG("BTN_SORT__POS", m_chara_selector_sort_button.aeItem);
            m_chara_selector_sort_button.aeItem.priority = 2;

            m_chara_selector_sort_button.OnByNew.AddEventListener((object sender) =>
            {
                m_sort_type = MJM.Item.ItemSort.InsertTimeDesc;
                OnSortRequested();
            });
            m_chara_selector_sort_button.OnByRarity.AddEventListener((object sender) =>
            {
                m_sort_type = MJM.Item.ItemSort.RarityDesc;
                OnSortRequested();
            });
        }

        /// <summary>
        /// Offers newest-first and name orders.
        /// </summary>
        protected void RequestBgmSortButton()
        {
            if (m_bgm_selector_sort_button != null)
            {
                return;
            }

            m_bgm_selector_sort_button = new AEWidget.BgmSelectorSortButton("SORT BUTTON", DraveBex.AEScreens.User);
            SnapToLayerInBG("BTN_SORT__POS", m_bgm_selector_sort_button.aeItem);
            m_bgm_selector_sort_button.aeItem.priority = 2;

            m_bgm_selector_sort_button.OnByNew.AddEventListener((object sender) =>
            {
                m_sort_type = MJM.Item.ItemSort.InsertTimeDesc;
                OnSortRequested();
            });
            m_bgm_selector_sort_button.OnByName.AddEventListener((object sender) =>
            {
                m_sort_type = MJM.Item.ItemSort.KanaAsc;
                OnSortRequested();
            });
        }

        /// <summary>
        /// Offers newest-first and name orders.
        /// </summary>
        protected void RequestPaiColorSortButton()
        {
            if (m_paicolor_selector_sort_button != null)
            {
                return;
            }

            m_paicolor_selector_sort_button = new AEWidget.PaiColorSelectorSortButton("SORT BUTTON", DraveBex.AEScreens.User);
            SnapToLayerInBG("BTN_SORT__POS", m_paicolor_selector_sort_button.aeItem);
            m_paicolor_selector_sort_button.aeItem.priority = 2;

            m_paicolor_selector_sort_button.OnByNew.AddEventListener((object sender) =>
            {
                m_sort_type = MJM.Item.ItemSort.InsertTimeDesc;
                OnSortRequested();
            });
            m_paicolor_selector_sort_button.OnByName.AddEventListener((object sender) =>
            {
                m_sort_type = MJM.Item.ItemSort.KanaAsc;
                OnSortRequested();
            });
        }

        /// <summary>
        /// Offers newest-first and name orders.
        /// </summary>
        protected void RequestAgariEffectSortButton()
        {
            if (m_agari_effect_selector_sort_button != null)
            {
                return;
            }

            m_agari_effect_selector_sort_button = new AEWidget.AgariEffectSelectorSortButton("SORT BUTTON", DraveBex.AEScreens.User);
            SnapToLayerInBG("BTN_SORT__POS", m_agari_effect_selector_sort_button.aeItem);
            m_agari_effect_selector_sort_button.aeItem.priority = 2;

            m_agari_effect_selector_sort_button.OnByNew.AddEventListener((object sender) =>
            {
                m_sort_type = MJM.Item.ItemSort.InsertTimeDesc;
                OnSortRequested();
            });
            m_agari_effect_selector_sort_button.OnByName.AddEventListener((object sender) =>
            {
                m_sort_type = MJM.Item.ItemSort.KanaAsc;
                OnSortRequested();
            });
        }

        /// <summary>
        /// Makes every sort button that exists touchable; OnAllContentsLoadEnd calls this when a
        /// load watch ends.
        /// </summary>
        protected void EnableSortButton()
        {
            if (m_item_sort_button != null) { m_item_sort_button.IsTouchable = true; }

            if (m_card_sort_button != null) { m_card_sort_button.IsTouchable = true; }

            if (m_medal_exchange_sort_button != null) { m_medal_exchange_sort_button.IsTouchable = true; }

            if (m_chara_selector_sort_button != null) { m_chara_selector_sort_button.IsTouchable = true; }
            if (m_bgm_selector_sort_button != null) { m_bgm_selector_sort_button.IsTouchable = true; }
            if (m_paicolor_selector_sort_button != null) { m_paicolor_selector_sort_button.IsTouchable = true; }
            if (m_agari_effect_selector_sort_button != null) { m_agari_effect_selector_sort_button.IsTouchable = true; }
        }

        /// <summary>
        /// Counterpart of EnableSortButton; it affects only the sort buttons that were created.
        /// </summary>
        protected void DisableSortButton()
        {
            if (m_item_sort_button != null) { m_item_sort_button.IsTouchable = false; }

            if (m_card_sort_button != null) { m_card_sort_button.IsTouchable = false; }

            if (m_medal_exchange_sort_button != null) { m_medal_exchange_sort_button.IsTouchable = false; }

            if (m_chara_selector_sort_button != null) { m_chara_selector_sort_button.IsTouchable = false; }
            if (m_bgm_selector_sort_button != null) { m_bgm_selector_sort_button.IsTouchable = false; }
            if (m_paicolor_selector_sort_button != null) { m_paicolor_selector_sort_button.IsTouchable = false; }
            if (m_agari_effect_selector_sort_button != null) { m_agari_effect_selector_sort_button.IsTouchable = false; }
        }

        /// <summary>
        /// Disposes any current mask before creating a new one in the ItemMenu touch area group.
        /// </summary>
        public void requestTouchMask()
        {
            eraseTouchMask();
            m_touch_mask = new TouchMask("ItemMenuPage_TouchMask", TouchWrapper.TouchAreaGroupName.ItemMenu);
        }

        public void eraseTouchMask()
        {
            if (m_touch_mask != null) { m_touch_mask.Dispose(); }
        }

        #region 派生クラスごとに共通のメソッド
        /// <summary>
        /// changePage receives a 1-based page; OnSortRequested and execRefleshPageIfRequested both
        /// call it.
        /// </summary>
        public abstract void recalcStatus();
        public abstract void changePage(int in_page);
        public abstract void closeSubWindow();
        #endregion

        /// <summary>
        /// AEコンテンツとボタンのペア。
        /// 基本的にAEコンテンツは1つのボタンにのみ紐付く。
        /// </summary>
        public class ContentsButton : IDisposable
        {
            /// <summary>
            /// Runtime type of the stored widget, taken from GetType, not from the generic
            /// argument.
            /// </summary>
            private Type m_type;
            private AEWidget.IAEWidget m_content;
            private bool m_is_disposed;
            /// <summary>
            /// Starts false, so a new button counts as loading in isAnyContentsButtonLoading until
            /// outside code sets IsReady.
            /// </summary>
            private bool m_is_ready;

            public ContentsButton()
            {
                m_content = null;
                m_type = null;
                m_is_disposed = false;
                m_is_ready = false;
            }

            public bool IsDisposed { get { return m_is_disposed; } }
            public bool IsReady { get { return m_is_ready; } set { m_is_ready = value; } }

            /// <summary>
            /// A second call skips the content because it is already null, and still leaves
            /// IsDisposed true.
            /// </summary>
            public void Dispose()
            {
                if (null != m_content) { m_content.Dispose(); }
                m_content = null;
                m_type = null;
                m_is_disposed = true;
            }

            /// <summary> Contentのセット </summary>
            public void setContent<Type>(Type in_content) where Type : AEWidget.IAEWidget
            {
                // GetType gives the concrete class even when Type is an interface, and a null
                // in_content throws NullReferenceException here.
                m_type = in_content.GetType();
                m_content = in_content;
            }

            /// <summary> Contentの型のゲッタ </summary>
            public Type getType()
            {
                return this.m_type;
            }

            /// <summary> Contentのゲッタ </summary>
            public Type getContent<Type>() where Type : AEWidget.IAEWidget
            {
                // Casts without a check, so a Type that does not match the stored widget throws
                // InvalidCastException.
                return (Type)this.m_content;
            }

            /// <summary>
            /// Null before setContent or after Dispose, since both the content and the type are
            /// cleared then.
            /// </summary>
            public AEU.SpriteBase getAEItem()
            {
                if (m_content == null || m_type == null)
                {
                    return null;
                }

                return m_content.aeItem;
            }
        }

        /// <summary>
        /// Back button that is also the target of the device back key: it registers itself with
        /// BackButtonEventManager on its first Update and removes itself when disposed.
        /// </summary>
        private class ItemPageBackButton : AEWidget.LoopPushMarkerButton, MJM.SystemUI.Android.IAndroidBackButton
        {
            // NOTE: constructor で追加すると、 destructor で削除されないうちに再度追加される可能性があるので、常駐シーンの Update で追加する。
            private bool isAndroidButtonAdded;

            public ItemPageBackButton(AEU.PlayerBase snapTarget, string posLayerName, AEAuthFileSet fileSet)
                : base(fileSet, "COMMON_BUTTON_PAGE_BACK", 2, Menu.Internal.MenuAEManager.Instance.UserScreenManager, null)
            {
                // Places the button on the given layer of the background, and each push plays the
                // button sound.
                DraveBex.AEFunctions.SnapToAELayer(snapTarget, posLayerName, this.transform);

                OnPush.AddEventListener((sender) =>
                {
                    SoundManager.requestSystemSE(
                        Sound.SoundDefines.SYS_SE_BUTTON_TYPE2,
                        SoundManager.SourceCategory.SE_2D);
                }
                );

                isAndroidButtonAdded = false;
            }

            /// <summary>
            /// Registration is done once; the flag stops Update from adding the same button again
            /// on each frame.
            /// </summary>
            public void Update()
            {
                // 追加されていなければ追加する。
                if (!isAndroidButtonAdded)
                {
                    MJM.SystemUI.Android.BackButtonEventManager.getInstance().pushButton(this);
                    isAndroidButtonAdded = true;
                }
            }

            /// <summary>
            /// Runs the same events as a touch, OnPush (the sound) and then OnPushAnimEnded (the
            /// window's back handler), without waiting for an animation.
            /// </summary>
            public void onAndroidBackButtonPush()
            {
                OnPush.Exec(this);
                OnPushAnimEnded.Exec(this);
            }

            /// <summary>
            /// The IsDisposed check lets repeated calls do nothing; removal from the manager
            /// follows the base disposal.
            /// </summary>
            public override void Dispose()
            {
                if (!this.IsDisposed)
                {
                    base.Dispose();
                    MJM.SystemUI.Android.BackButtonEventManager.getInstance().popMatchButton(this);
                }
            }
        }
    }
}
