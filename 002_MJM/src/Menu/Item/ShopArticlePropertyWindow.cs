/*
 * Shows a shop article's property window and lets the player try the article on the preview
 * character. The constructor builds the content, a close button and one action control picked by
 * the equip mode, then builds the medal price controls and puts the player window into its
 * shop-equip display. OnDispose undoes this and re-applies the shop fitting. The equip and remove
 * buttons replace each other: a push that passes the checks changes the fitting while
 * ItemEquipUtil.IsChangingEquip is set, and the end of the push animation creates the opposite
 * button. equipItemInner fits the article, puts Inner or Outer back to default when the two can't
 * be worn together, and notifies the parent ShopArticlesPageDisp.
 */
using Sound;
using MJM.Item;
using Category = MJM.ItemCategory;

namespace Menu.Item
{
    public class ShopArticlePropertyWindow : PropertyWindowBase
    {
        public ShopArticlePropertyWindow(PropertyArgs in_args) : base(in_args)
        {
            // The window is stored in the shared args as the submenu page before any content is
            // built.
            m_args.m_submenu_page = this;
            this.createMainContentFromPropertyArgs();
            this.createCloseButton();
            
            // At most one action control is added. FORBIDDEN adds a no-equip symbol, REMOVE_OK
            // adds a remove button and EQUIP_OK adds an equip button. NONE and any other value add
            // nothing.
            switch(m_args.m_equip_mode)
            {
                case PropertyArgs.EquipMode.FORBIDDEN: this.createNoEquipSymbol(); break;
                case PropertyArgs.EquipMode.REMOVE_OK: this.createItemRemoveButton(); break;
                case PropertyArgs.EquipMode.EQUIP_OK: this.createItemEquipButton(); break;
                case PropertyArgs.EquipMode.NONE:
                default: break;
            }

            // recalcStatus removes the price controls before it rebuilds them, so it can run here
            // and again later without stacking duplicates.
            this.recalcStatus();
			// The system buttons stay untouchable while the window opens. The equip and remove
			// handlers switch them back on only after a valid push animation ends.
			this.switchSystemButtonsTouchArea(false);
            m_args.m_player_window.changeDispMode(PlayerInfoWindow.DispMode.FOR_SHOP_EQUIP_MENU);
            // This registration is cleared first thing in OnDispose.
            m_args.m_my_item_info.setCurrentPropertyWindow( this );
		}

        // --------------------------------------------
        // Public Methods

        public void OnUpdate()
        {
            OnUpdateInner();
        }
        
        public void OnDispose()
        {
            m_args.m_my_item_info.clearCurrentPropertyWindow();

            // Inner and Outer are re-applied together because equipItemInner can reset either one
            // to default when the other is fitted.
            Category item_category = m_args.getItemHeader().Category;
            if(item_category == Category.Inner || item_category == Category.Outer)
            {
                m_args.m_my_item_info.applyFittingNewEquipItem_Shop(Category.Inner);
                m_args.m_my_item_info.applyFittingNewEquipItem_Shop(Category.Outer);
            }
            else
            {
                m_args.m_my_item_info.applyFittingNewEquipItem_Shop(item_category);
            }            
            OnDisposeInner();

            m_args.m_player_window.changeDispMode(PlayerInfoWindow.DispMode.FOR_SHOP_MENU);
        }

        /// <summary>
        /// The three medal controls are always removed first. In any buy mode other than
        /// MEDAL_EXCHANGE the window therefore ends up with none of them.
        /// </summary>
        public override void recalcStatus()
        {
            this.removeMedalExchangeButton();
            this.removeNoExchangeSymbol();
            this.removePricePlate();

            if (m_args.m_buy_mode == PropertyArgs.BuyMode.MEDAL_EXCHANGE)
            {
                MedalExchangeShopPrice my_medal_price = m_args.m_player_window.getMyMedals_Price();
                // Enough checks the article's medal price against the medals the player window
                // reports. If the player is short, the no-exchange and not-enough symbols are
                // shown; otherwise the exchange button is shown. The price plate appears in both
                // cases.
                if (!m_args.m_price_on_medal.Enough(my_medal_price))
                {
                    this.createNoExchangeSymbol();
                    this.createNotEnoughMedalSymbol();
                }
                else
                {
                    this.createMedalExchangeButton();
                }
                this.createPricePlate_ForMedal(m_args.m_price_on_medal);
            }
        }

        // ---------------------
        // Button Extentions

        private void createItemEquipButton()
        {
            if (m_args.m_equip_mode == PropertyArgs.EquipMode.FORBIDDEN)
                return;

            // Removing the remove button keeps at most one of the equip/remove pair on screen.
            this.removeItemRemoveButton();

            var equip_btn = createMenuButton(MenuButtonType.FITTING);
            if(equip_btn != null)
            {
                // Both listeners share this captured flag. OnPush records whether this push was
                // accepted, and OnPushAnimEnded swaps the buttons only when it is true.
                bool is_touch_valid = true;
                equip_btn.OnPush.AddEventListener((sender) =>
                {
                    if (! ItemDispUtil.OnPushSingleTouchButton())
                    {
                        is_touch_valid = false;
                        return;
                    }

                    if (!ItemEquipUtil.IsEquipChangeForbidden())
                    {
                        is_touch_valid = true;

                        if (!m_args.m_my_item_info.isEquipAndDefaultItemLoaded())
                        {
                            // ロード前に装備変更不可
                            return;
                        }

                        // The flag is set only around the fitting change and the sound request.
                        // The system buttons remain disabled until the push animation ends.
                        ItemEquipUtil.IsChangingEquip = true;
                        switchSystemButtonsTouchArea(false);
                        equipItemInner();

                        SoundManager.requestSceneSE(SoundDefines.MENU_SE_EQUIP);
                        ItemEquipUtil.IsChangingEquip = false;
                    }
                    else
                    {
                        is_touch_valid = false;
                    }
                });

                equip_btn.OnPushAnimEnded.AddEventListener((sender) =>
                {
                    if (!is_touch_valid)
                        return;

                    switchSystemButtonsTouchArea(true);
                    // A non-default article gets a remove button. A default article instead asks
                    // the window to disappear.
                    if(m_args.m_is_default_item == false)
                    {
                        this.createItemRemoveButton();
                    }
                    else
                    {
                        this.requestWindowDisappear();
                    }
                });
            }
        }

        private void removeItemEquipButton()
        {
            this.removeMenuButton(MenuButtonType.FITTING);
        }

        private void createItemRemoveButton()
        {
            if (m_args.m_equip_mode == PropertyArgs.EquipMode.FORBIDDEN)
                return;

            this.removeItemEquipButton();

            var rem_btn = createMenuButton(MenuButtonType.EQUIP_REMOVE);
            if(rem_btn != null)
            {
                // This works like the equip button: OnPush records whether the push was accepted,
                // and the animation-end handler acts only then.
                bool is_touch_valid = true;
                rem_btn.OnPush.AddEventListener((sender) =>
                {
                    if (!ItemDispUtil.OnPushSingleTouchButton())
                    {
                        is_touch_valid = false;
                        return;
                    }

                    if (!ItemEquipUtil.IsEquipChangeForbidden())
                    {
                        is_touch_valid = true;
                        ItemEquipUtil.IsChangingEquip = true;
                        switchSystemButtonsTouchArea(false);
                        this.removeItemInner();

                        SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE1);
                        ItemEquipUtil.IsChangingEquip = false;
                    }
                    else
                    {
                        is_touch_valid = false;
                    }
                });

                rem_btn.OnPushAnimEnded.AddEventListener((sender) =>
                {
                    if (!is_touch_valid)
                        return;

                    this.switchSystemButtonsTouchArea(true);
                    // After the article is removed, the equip button takes the remove button's
                    // place.
                    this.createItemEquipButton();
                });
            }
        }

        private void removeItemRemoveButton()
        {
            removeMenuButton(MenuButtonType.EQUIP_REMOVE);
        }

        /// <summary>
        /// Nothing changes unless the parent page is a ShopArticlesPageDisp. Otherwise, the fitting
        /// for this article's category and ID is undone, the preferred textures are applied to the
        /// player window, and the parent is notified.
        /// </summary>
        private void removeItemInner()
        {
            ShopArticlesPageDisp parent_page = m_args.m_parent_page as ShopArticlesPageDisp;
            if (parent_page == null)
                return;

            Category equip_category = m_args.getItemHeader().Category;
            uint id = m_args.getItemHeader().ID;
            m_args.m_my_item_info.undoEquipChanges_Shop(equip_category, id);
            m_args.m_my_item_info.applyPreferredEquipItemTexture(this.m_args.m_player_window); 
            parent_page.onEquipChanged();         
        }

        private void equipItemInner()
        {
			MJM.Item.ItemHeader header = m_args.getItemHeader();
            Category equip_category     = header.Category;
            UnityEngine.Texture2D[] tex = m_args.m_item_tex;

            // Both casts must succeed; if either fails, the method returns before the icons or the
            // fitting are touched.
            ShopArticlesPageDisp parent_page = m_args.m_parent_page as ShopArticlesPageDisp;
            if (parent_page == null)
                return;

            ShopLocation loc = m_args.m_location_interface as ShopLocation;
            if (loc == null)
                return;

            parent_page.refleshEquipIcons();
            bool update_req = false;

            // The article is fitted with its shop location, its medal price and its loaded
            // textures.
            m_args.m_my_item_info.fitNewEquipItem_Shop(
                equip_category,
                loc,
                header,
                m_args.getPriceOnMedal(),
                tex);
            update_req = true;

            // 新しく置き換えたItemについてItem間の装着可不可をチェックします
            // 1. equip_category==InnerかつOuterを装着していてかつOuterが脱げない時は
            // 仕方がないのでOuterを外します
            // 2. equip_category==OuterなのにInnerが脱げない時は
            // 仕方がないのでInnerを外します
            // ①
            if (equip_category == Category.Inner
                && m_args.m_my_item_info.getCurrentEquipItemID(Category.Outer) != 0u
                && !header.CanEquipWith(Category.Outer))
            {
                // Case ①, worked through: equipping an Inner whose header rejects Outer while the
                // Outer slot holds ID 5 replaces the Outer with its default. An Outer ID of 0u
                // skips this case.
                m_args.m_my_item_info.fitDefaultEquipItem_Shop(Category.Outer);
                update_req = true;
            }

            // ②
            if (equip_category == Category.Outer)
            {
                // Both cases ask an Inner header whether it can go with Outer. Case ① asks the new
                // Inner; case ② asks the Inner currently fitted.
                if(!m_args.m_my_item_info.getCurrentEquipItemHeader(Category.Inner)
                    .CanEquipWith(Category.Outer))
                {
                    m_args.m_my_item_info.fitDefaultEquipItem_Shop(Category.Inner);
                    update_req = true;
                }
            }

            // 何も装着するものが変わっていない場合はここで終了
            if (!update_req)
                return;
            
            // The textures are re-applied only after all slot resets, so the player window shows
            // the final combination.
            m_args.m_my_item_info.applyPreferredEquipItemTexture(this.m_args.m_player_window);
            parent_page.onEquipChanged();
        }
    }
}
