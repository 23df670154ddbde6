using AE;
using AEU = DraveBex;
using DraveBex;
using MJM;
using MJM.Item;
using MJM.Item.Treasure;
using MJM.Item.Treasure.TreasureProperty;
using MJM.Network;
using MJM.Network.MedalExchange;
using MJM.Network.UserCustomize;
using MJM.SystemUI;
using System.Collections.Generic;
using System.Net;
using UnityEngine;
using TreasureProperty = MJM.Item.Treasure.TreasureProperty;

namespace Menu.Item
{
    //========================================================================
    //========================================================================
    public abstract class PropertyWindowBase : MyItemSubWindowBase
    {
        //========================================================================
        //========================================================================
        public class PropertyArgs
        {
            // このページの親。
            public MyItemMainWindowBase m_parent_page;
            public PropertyWindowBase m_submenu_page;

            // メダル出品の場合はアイテム取得に用いる。
            public ItemLocation m_item_location;
            // メダル出品の場合はアイテム取得に用いる。
            public ILocation m_location_interface;

            // 着せ替え状況／カード所持状況。
            public MyItemInfo m_my_item_info;
            // プレイヤーの情報。
            public PlayerInfoWindow m_player_window;
            // AE。
            public DraveBex.AEScreens m_ae_screen;
            // 買い取り表示するかどうか。
            public SellMode m_sell_mode;
            // 購入ボタンの表示モード。
            public BuyMode m_buy_mode;
            // ローテーションボタンの表示モード。
            public MoveMode m_move_mode;
            // 装備可否の表示モード。
            public EquipMode m_equip_mode;
            // アイテムの種別。
            TreasureItemType m_item_type;

            // 着せ替えアイテム。
            private MJM.Item.ITreasureData m_item;
            public bool m_is_default_item;

            // アイテムテクスチャ（アイテムの者。サンプルとは別）。
            public Texture2D[] m_item_tex;
            // サンプル画像（気になるっ）。
            public Texture2D m_sample_tex;

            // 価格を表示するかどうか。
            public bool m_disp_price;
            // メダル交換時に参照される金額。
            public MedalExchangeShopPrice m_price_on_medal = new MedalExchangeShopPrice(0, 0, 0);
            // カードバインダーカード。
            MJM.CardItem.CardBinderCardItem m_card;
            // カード：装備できないことを伝える。
            public bool m_disp_warning_cannot_equip;
            // カード：装備解除できないことを伝える。
            public bool m_disp_warning_cannot_unequip;

            //========================================================================
            public MedalExchangeShopPrice getPriceOnMedal()
            {
                return m_price_on_medal;
            }
            //========================================================================
            public MJM.Item.TreasureItemType getItemType()
            {
                return this.m_item_type;
            }
            //========================================================================
            public void setItem(MJM.Item.TreasureItemType in_type, ITreasureData in_data)
            {
                this.m_item_type = in_type;
                this.m_item = in_data;
            }
            //========================================================================
            public ItemHeader getItemHeader()
            {
                return (ItemHeader)this.m_item;
            }
            // 装備中かどうか。
            public bool isEquipItem()
            {
                if (m_item_type == TreasureItemType.CustomizeItem) {
                    ItemHeader t = getItemHeader();
                    // 現在装備中ならば装備解除可能。
                    if (t.ID == m_my_item_info.getCurrentEquipItemID(t.Category)) { // 装備IDをカテゴリで取得
                        return true;
                    }

                    // 装備変更中。
                    ItemHeader ah =  m_my_item_info.getAppliedEquipItemHeader(t.Category);
                    if (t.ID == ah.ID) {
                        return true;
                    }
                }
                // それ以外は装備解除済みなので不可能。
                return false;
            }
            //========================================================================
            public void setCard(MJM.CardItem.CardBinderCardItem in_card)
            {
                this.m_item_type = TreasureItemType.Card;
                this.m_card = in_card;
            }
            //========================================================================
            public MJM.CardItem.CardItemHeader getCardItemHeader()
            {
                if (null == this.m_card) {
                    if (this.m_item != null) {
                        return (MJM.CardItem.CardItemHeader)this.m_item;
                    }
                    return null;
                }
                return this.m_card.CardItem;
            }
            //========================================================================
            public bool isEquipCard()
            {
                if (null == this.m_card) {
                    return false;
                }
                return this.m_card.IsEquip;
            }
            //========================================================================
            public bool isUsedCard()
            {
                if (null == this.m_card) {
                    return false;
                }
                return this.m_card.IsUsed;
            }
            //========================================================================
            public ulong getCardUniqueID()
            {
                if (null == this.m_card) {
                    return 0;
                }

                if (this.m_card.CardItem == null) {
                    return 0;
                }
                return this.m_card.CardItem.UCardUID;
            }
            //========================================================================
            public enum SellMode
            {
                NONE = 0,
                ENABLE,     // 買取可能。
                DISCARD     // 捨てる。
            };

            //========================================================================
            public enum BuyMode
            {
                NONE = 0,
                ENABLE, // 購入可能。
                MEDAL_EXCHANGE // メダル交換。
            };

            //========================================================================
            public enum MoveMode
            {
                NONE = 0,
                ENABLE, // ローテーション可能。
            };

            //========================================================================
            public enum EquipMode
            {
                NONE = 0,
                EQUIP_OK, // 装備変更可能。
                REMOVE_OK, // 装備解除可能。
                FORBIDDEN, // 装備変更不可。
            };
        };  //== class PropertyArgs ==
        //
        //
        //========================================================================
        //========================================================================
        protected enum MenuButtonType
        {
            CLOSE = 0,       // 「とじる」
            EQUIP,           // 「着替える」
            EQUIP_REMOVE,    // 「脱ぐ」
            RECYCLE,         // 「買取」
            MOVE,            // 「もちもの変更」
            DESTROY,         // 「捨てる」
            MEDAL_EXCHANGE,  // 「交換する」
            FITTING,         // 「着てみる」
            WARNING_CARD_CANNOT_EQUIP,
            WARNING_CARD_CANNOT_UNEQUIP,
            BGM_PLAY,
            BGM_STOP,
            MAX
        };
        //
        //
        protected delegate void OnRecycleResultReceivedHandler(bool in_is_succeeded);

        protected PropertyWindowBase.PropertyArgs m_args;

        // アイテム詳細情報の中身Getter。
        private PropertyAvatarItem m_item_content;
        private ITreasureProperty m_card_content;
        private PropertyBGM m_bgm_content;

        // ネオンサイン。
        private DraveBex.AEPlayer m_move_symbol;
        private DraveBex.AEPlayer m_no_equip_symbol;
        private DraveBex.AEPlayer m_price_plate;
        private ItemMoveWindow m_move_menu;
        private DraveBex.AEPlayer m_no_exchange_symbol;
        private DraveBex.AEPlayer m_no_recycle_symbol;
        private DraveBex.AEPlayer m_gray_recycle_symbol;
        private DraveBex.AEPlayer m_recycle_price_plate;
        private DraveBex.AEPlayer m_not_enough_medal_symbol;

        // 閉じる予約フラグ。
        // 閉じるは下層ウィンドウが開いている可能性があるので、ひとつ上の層から閉じさせるという操作をさせたい。
        bool m_reserve_close;

        // ボタン。
        AEWidget.LoopPushPauseMarkerButton[] m_menu_button;

        // 確認ダイアログ。
        private MessageDialog m_sell_dialog;
        // ダイアログ表示前のプレイヤー情報表示モード。
        private PlayerInfoWindow.DispMode m_recent_player_window_disp_mode;
        // 処分の応答を受け取った時の処理。
        private OnRecycleResultReceivedHandler m_on_recycle_result_received;
        // メダル交換の応答を受け取った時の処理。
        private ReceiveBuyItemCallback m_on_medal_exchange_result_received;

        //========================================================================
        public abstract void recalcStatus();

        //========================================================================
        public PropertyWindowBase(PropertyWindowBase.PropertyArgs in_args)
            : base(in_args.m_parent_page, in_args.m_submenu_page, in_args.m_ae_screen)
        {
            this.m_args = in_args;

            m_menu_button = new AEWidget.LoopPushPauseMarkerButton[(int)MenuButtonType.MAX];
            m_move_symbol = null;
            m_no_equip_symbol = null;
            m_move_menu = null;
            m_no_exchange_symbol = null;
            m_not_enough_medal_symbol = null;
            m_no_recycle_symbol = null;
            m_gray_recycle_symbol = null;

            m_reserve_close = false; // ふつうfalseだが、ショップのメダル交換時はtrueにして閉じる。

            if (this.m_args.m_location_interface != null && LocationInMenu.MEDAL_EXCHANGE == this.m_args.m_location_interface.LocInMenu) {
                this.createBaseWindow("EDIT_WINDOW_MAIN_SHOP_ARTICLE", 55);
            } else if (this.m_args.getItemType () == TreasureItemType.Card) {
                this.createBaseWindow ("EDIT_WINDOW_MAIN_CARDITEM", 55);
            } else if (this.m_args.getItemType() == TreasureItemType.BGM) {
                this.createBaseWindow("EDIT_WINDOW_MAIN_BGM", 55);
            } else {
                this.createBaseWindow("EDIT_WINDOW_MAIN_AVATARITEM", 55);
            }

            this.m_args.m_parent_page.requestTouchMask ();

            this.requestAppearWindow ();
        }
        //========================================================================
        // PropertyArgsから、MJM.Item.Treasure.TreasureProperty.ITreasurePropertyを得る。
        public void createMainContentFromPropertyArgs()
        {
            if (this.isDisposed ()) {
                return;
            }

            if (m_args.getItemType () == TreasureItemType.CustomizeItem) {
                this.createEquipItemContentEasy();
                return;
            }
                
            if (m_args.getItemType () == TreasureItemType.Card) {
                this.createCardItemContentEasy ();
                return;
            }

            if (m_args.getItemType() == TreasureItemType.BGM) {
                this.createBgmItemContentEasy();
                return;
            }
        }
        //========================================================================
        // 簡易化したもの。
        private void createEquipItemContentEasy()
        {
            this.m_item_content = new PropertyAvatarItem(this.m_args.getItemHeader(), 56, DraveBex.AEFunctions.GetAEManager(m_args.m_ae_screen));
            if (this.m_item_content != null) {
                this.m_item_content.SetTexture(this.m_args.m_sample_tex);

                // 同時装備不可カテゴリ。
                Dictionary<MJM.ItemCategory, string> ng_category_name = new Dictionary<MJM.ItemCategory, string>();
                ng_category_name.Add(MJM.ItemCategory.Outer, "アウター");
                ng_category_name.Add(MJM.ItemCategory.Deco, "装飾");
                ng_category_name.Add(MJM.ItemCategory.Acce, "アクセサリー");
                ng_category_name.Add(MJM.ItemCategory.Face, "顔");
                ng_category_name.Add(MJM.ItemCategory.BG, "背景");
                ng_category_name.Add(MJM.ItemCategory.Head, "頭");
                ng_category_name.Add(MJM.ItemCategory.Inner, "インナー");
                ng_category_name.Add(MJM.ItemCategory.Waku, "枠");

                // 同時装備不可の告知。
                string message = "同時装備不可　";
                bool separator = false;
                foreach (MJM.ItemCategory c in ng_category_name.Keys) {
                    if (m_args.getItemHeader().CanEquipWith(c)) {
                        continue;
                    }
                    if (separator) {
                        message += "／";
                    }
                    message += ng_category_name[c];
                    separator = true;
                }
                if (separator) { // 装備不可だ。人に伝えねば。
                    this.m_item_content.SetInfo(message);
                }
            }

            // 表示位置にとりつける。
            if (this.m_item_content != null) {
                this.snapMainContent(this.m_item_content.aeItem);
            }

        }
        //========================================================================
        // 簡易化したもの。
        private void createCardItemContentEasy()
        {
            MJM.CardItem.CardItemHeader card_item = m_args.getCardItemHeader ();
            if (card_item != null) {
                this.m_card_content = TreasureProperty.TreasurePropertyUtil.TreasurePropertyCreator (card_item, 56, DraveBex.AEFunctions.GetAEManager (m_args.m_ae_screen));

                // 表示位置にとりつける。
                if (this.m_card_content != null) {
                    this.snapMainContent (this.m_card_content.aeItem);
                }
            }
        }
        //========================================================================
        private void createBgmItemContentEasy()
        {
            this.m_bgm_content = new PropertyBGM(this.m_args.getItemHeader(), 56, this.m_args.m_ae_screen);

            // 表示位置にとりつける。
            if (this.m_bgm_content != null) {
                this.snapMainContent(this.m_bgm_content.aeItem);
            }
        }
        //========================================================================
        private void snapMainContent(AEU.SpriteBase in_item)
        {
            if (this.isDisposed()) {
                return;
            }

            if (null == this.m_base_auth) {
                return;
            }

            this.SnapToBaseWindow("CONTENT__POS", in_item);
            in_item.transform.parent = this.m_base_auth.transform;
        }
        //========================================================================
        protected void OnUpdateInner()
        {
            if (this.isDisposed()) {
                return;
            }

            this.Update();

            if (this.m_base_anim != null && this.m_base_auth != null) {
                this.updateMoveNeonSymbol();
                this.updateNoEquipSymbol();
                this.updatePricePlate();
                this.updateNoExchangeSymbol();
                this.updateNotEnoughMedalSymbol();
                this.updateRecyclePricePlate();
                this.updateNoRecycleSymbol();
                this.updateGrayRecycleSymbol();

                if (this.m_item_content != null) {
                    this.SnapToBaseWindow("CONTENT__POS", this.m_item_content.aeItem);
                }
                if (this.m_card_content != null) {
                    this.SnapToBaseWindow("CONTENT__POS", this.m_card_content.aeItem);
                }
                if (this.m_bgm_content != null) {
                    this.SnapToBaseWindow("CONTENT__POS", this.m_bgm_content.aeItem);
                }
            }

            if (this.m_move_menu != null) {
                this.m_move_menu.OnUpdate();
            }
            else {
                if (this.m_reserve_close) {
                    this.requestWindowDisappear();
                    this.m_reserve_close = false;
                }
            }
        }
        //========================================================================
        protected void OnDisposeInner()
        {
            this.closeMoveMenu();
            this.removeMoveNeonSymbol();

            this.removeNoEquipSymbol();
            this.removePricePlate();
            this.removeNoExchangeSymbol();
            this.removeNotEnoughMedalSymbol();
            this.removeRecyclePricePlate();
            this.removeNoRecycleSymbol();
            this.removeGrayRecycleSymbol();


            if (this.m_item_content != null) {
                this.m_item_content.Dispose();
                this.m_item_content = null;
            }
            if (this.m_card_content != null) {
                this.m_card_content.Dispose ();
                this.m_card_content = null;
            }
            if (this.m_bgm_content != null) {
                this.m_bgm_content.Dispose();
                this.m_bgm_content = null;
            }

            this.m_args.m_parent_page.eraseTouchMask ();

            this.Dispose();
        }
        //========================================================================
        public void closeMoveMenu()
        {
            if (this.m_move_menu != null) {
                this.m_move_menu.OnDispose();
                this.m_move_menu = null;
            }
        }
        //========================================================================
        protected AEWidget.LoopPushPauseMarkerButton createMenuButton(MenuButtonType in_type)
        {
            if (this.isDisposed()) {
                return null;
            }
            if (m_menu_button[(int)in_type] != null) {
                return null;
            }

            int pri = 57;

            AEWidget.LoopPushPauseMarkerButton btn = null;

            switch (in_type) {
                case MenuButtonType.CLOSE:
                    btn = this.createCloseButton("EDIT_BUTTON_CLOSE", "EDIT_BUTTON_CLOSE__POS", pri, true); // push起点はコンポジションの主要なとこで良い。
                    break;
                case MenuButtonType.EQUIP:
                    btn = this.createSystemButton("EDIT_BUTTON_EQUIP", "EDIT_BUTTON_EQUIP__POS", pri, true); // ポーズ中のスタート起点がないのでズレる。
                    break;
                case MenuButtonType.EQUIP_REMOVE:
                    btn = this.createSystemButton("EDIT_BUTTON_REMOVE", "EDIT_BUTTON_EQUIP__POS", pri, true); // ポーズ中のスタート起点がないのでズレる。
                    break;
                case MenuButtonType.RECYCLE:
                    btn = this.createSystemButton("EDIT_BUTTON_RECYCLE", "EDIT_BUTTON_MEDAL__POS", pri, true);
                    break;
                case MenuButtonType.MOVE:
                    btn = this.createSystemButton("EDIT_BUTTON_MOVE", "EDIT_BUTTON_MOVE__POS", pri, true);
                    break;
                case MenuButtonType.DESTROY:
                    btn = this.createSystemButton("EDIT_BUTTON_DESTROY", "EDIT_BUTTON_DESTROY__POS", pri, true);
                    break;
                case MenuButtonType.MEDAL_EXCHANGE:
                    btn = this.createSystemButton("EDIT_BUTTON_MEDAL", "EDIT_BUTTON_SELL__POS", pri, true);
                    break;
                case MenuButtonType.FITTING:
                    btn = this.createSystemButton("EDIT_BUTTON_FITTING", "EDIT_BUTTON_EQUIP__POS", pri, true);
                    break;
                case MenuButtonType.WARNING_CARD_CANNOT_EQUIP:
                    btn = this.createSystemButton("EDIT_BUTTON_CARD_NOTEQUIP", "EDIT_BUTTON_EQUIP__POS", pri, false);
                    break;
                case MenuButtonType.WARNING_CARD_CANNOT_UNEQUIP:
                    btn = this.createSystemButton("EDIT_BUTTON_CARD_NOTREMOVE", "EDIT_BUTTON_EQUIP__POS", pri, false);
                    break;
                case MenuButtonType.BGM_PLAY:
                    btn = this.createSystemButton("EDIT_BUTTON_LISTEN", "EDIT_BUTTON_LISTEN__POS", pri, true);
                    break;
                case MenuButtonType.BGM_STOP:
                    btn = this.createSystemButton("EDIT_BUTTON_STOP", "EDIT_BUTTON_LISTEN__POS", pri, true);
                    break;

                default:
                    return null;
            }

            m_menu_button[(int)in_type] = btn;

            return btn;
        }
        //========================================================================
        protected void removeMenuButton(MenuButtonType in_type)
        {
            if (m_menu_button[(int)in_type] == null) {
                return;
            }

            switch (in_type) {
                case MenuButtonType.CLOSE:
                    this.eraseSystemButton("EDIT_BUTTON_CLOSE");
                    break;
                case MenuButtonType.EQUIP:
                    this.eraseSystemButton("EDIT_BUTTON_EQUIP");
                    break;
                case MenuButtonType.EQUIP_REMOVE:
                    this.eraseSystemButton("EDIT_BUTTON_REMOVE");
                    break;
                case MenuButtonType.RECYCLE:
                    this.eraseSystemButton("EDIT_BUTTON_RECYCLE");
                    break;
                case MenuButtonType.MOVE:
                    this.eraseSystemButton("EDIT_BUTTON_MOVE");
                    break;
                case MenuButtonType.DESTROY:
                    this.eraseSystemButton("EDIT_BUTTON_DESTROY");
                    break;
                case MenuButtonType.MEDAL_EXCHANGE:
                    this.eraseSystemButton("EDIT_BUTTON_MEDAL");
                    break;
                case MenuButtonType.FITTING:
                    this.eraseSystemButton("EDIT_BUTTON_FITTING");
                    break;
                case MenuButtonType.WARNING_CARD_CANNOT_EQUIP:
                    this.eraseSystemButton("EDIT_BUTTON_CARD_NOTEQUIP");
                    break;
                case MenuButtonType.WARNING_CARD_CANNOT_UNEQUIP:
                    this.eraseSystemButton("EDIT_BUTTON_CARD_NOTREMOVE");
                    break;
                case MenuButtonType.BGM_PLAY:
                    this.eraseSystemButton("EDIT_BUTTON_LISTEN");
                    break;
                case MenuButtonType.BGM_STOP:
                    this.eraseSystemButton("EDIT_BUTTON_STOP");
                    break;

                default:
                    return;
            }

            m_menu_button[(int)in_type] = null;
        }
        //========================================================================
        // 「閉じる」ボタン付ける。
        protected void createCloseButton()
        {
            if (this.isDisposed()) {
                return;
            }
            // ボタン作成。
            AEWidget.LoopPushPauseMarkerButton btn = this.createMenuButton(MenuButtonType.CLOSE);
            if (btn != null) {

                bool is_touch_valid = true;
                btn.OnPush.AddEventListener((object sender) => {
                    // 二連続タッチじゃ。失敗。
                    if (!ItemDispUtil.OnPushSingleTouchButton ()) {
                        is_touch_valid = false;
                        return;
                    }

                    is_touch_valid = true;

                    this.switchSystemButtonsTouchArea(false);
                    SoundManager.requestSystemSE (Sound.SoundDefines.SYS_SE_BUTTON_TYPE1, SoundManager.SourceCategory.SE_2D, false);
                });
                btn.OnPushAnimEnded.AddEventListener((object sender) => {
                    if (!is_touch_valid) {
                        return;
                    }

                    this.requestWindowDisappear();
                });
            }
        }
        //========================================================================
        // 「売却」ボタン付ける。
        protected bool createRecycleButton()
        {
            if (this.isDisposed()) {
                return false;
            }
            if (this.m_args.m_sell_mode != PropertyWindowBase.PropertyArgs.SellMode.ENABLE) {
                return false;
            }

            // 着用中かどうか。
            // アバターアイテムは着用中はクローゼットにはない。
            if (this.m_args.m_item_location.LocationType == ItemLocationType.Closet) {
                if (this.m_args.isEquipItem ()) {
                    return false;
                }
            }
            // カードは着用中でもカードバインダーにある。
            if (this.m_args.m_item_location.LocationType == ItemLocationType.CardBinder) {
                if (this.m_args.isEquipCard ()) {
                    return false;
                }
            }

            // ボタン作成。
            AEWidget.LoopPushPauseMarkerButton btn = this.createMenuButton(MenuButtonType.RECYCLE);
            if (btn != null) {

                bool is_touch_valid = true;

                btn.OnPush.AddEventListener((object sender) => {
                    
                    // 二連続タッチじゃ。失敗。
                    if (!ItemDispUtil.OnPushSingleTouchButton ()) {
                        is_touch_valid = false;
                        return;
                    }

                    if (ItemEquipUtil.IsEquipChangeForbidden()) {
                        is_touch_valid = false;
                        return;
                    }

                    is_touch_valid = true;

                    this.switchSystemButtonsTouchArea(false);
                    SoundManager.requestSystemSE (Sound.SoundDefines.SYS_SE_BUTTON_TYPE1, SoundManager.SourceCategory.SE_2D, false);
                });
                btn.OnPushAnimEnded.AddEventListener((object sender) => {
                    if (!is_touch_valid) {
                        return;
                    }
                    
                    this.switchSystemButtonsTouchArea(true);

                    // 処理受信後。
                    OnRecycleResultReceivedHandler on_recycle_item_received = 
                        (in_is_succeeded) => {
                            if (in_is_succeeded) {
                                this.m_args.m_parent_page.RequestPageReflesh = true;
                                this.requestWindowDisappear();
                            }
                        };

                    // アバターアイテムなら。
                    if (this.m_args.getItemType () == TreasureItemType.CustomizeItem) {
                        this.requestRecycleDialog(this.m_args.getItemHeader(), on_recycle_item_received);
                        return;
                    }

                    // カードなら。
                    if (this.m_args.getItemType () == TreasureItemType.Card) {
                        this.requestRecycleDialog (this.m_args.getCardItemHeader(), on_recycle_item_received);
                        return;
                    }
                });
            }
            return true;
        }
        //========================================================================
        protected void removeRecycleButton()
        {
            this.removeMenuButton(MenuButtonType.RECYCLE);
        }
        //========================================================================
        // 「ローテーション」ボタン付ける。
        protected void createMoveButton()
        {
            if (this.isDisposed()) {
                return;
            }
            if (this.m_args.m_move_mode != PropertyWindowBase.PropertyArgs.MoveMode.ENABLE) {
                return;
            }
            // 装備済みなら、ローテーション不可。
            if (this.m_args.m_item_location.LocationType == ItemLocationType.Closet) {
                if (this.m_args.isEquipItem ()) {
                    return;
                }
            }
            if (this.m_args.m_item_location.LocationType == ItemLocationType.CardBinder) {
                if (this.m_args.isEquipCard ()) {
                    return;
                }
            }

            // ボタン作成。
            AEWidget.LoopPushPauseMarkerButton btn = this.createMenuButton(MenuButtonType.MOVE);
            if (btn != null) {

                bool is_touch_valid = true;

                btn.OnPush.AddEventListener((object sender) => {
                    
                    // 二連続タッチじゃ。失敗。
                    if (!ItemDispUtil.OnPushSingleTouchButton ()) {
                        is_touch_valid = false;
                        return;
                    }

                    if (ItemEquipUtil.IsEquipChangeForbidden()) {
                        is_touch_valid = false;
                        return;
                    }

                    is_touch_valid = true;

                    this.switchSystemButtonsTouchArea(false);
                    SoundManager.requestSystemSE (Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D, false);
                });
                btn.OnPushAnimEnded.AddEventListener((object sender) => {
                    if (!is_touch_valid) {
                        return;
                    }

                    this.m_move_menu = new ItemMoveWindow(this.m_args);
                    this.requestMoveoutWindow();
                });
            }
        }
        //========================================================================
        protected void removeMoveButton()
        {
            this.removeMenuButton(MenuButtonType.MOVE);
        }
        //========================================================================
        // 「購入」ボタン付ける。
        protected bool createMedalExchangeButton()
        {
            if (this.isDisposed()) {
                return false;
            }
            if (this.m_args.m_buy_mode != PropertyWindowBase.PropertyArgs.BuyMode.MEDAL_EXCHANGE) {
                return false;
            }

            // ボタン作成。
            AEWidget.LoopPushPauseMarkerButton btn = this.createMenuButton(MenuButtonType.MEDAL_EXCHANGE);
            if (btn != null) {

                bool is_touch_valid = true;

                btn.OnPush.AddEventListener((object sender) => {
                    
                    // 二連続タッチじゃ。失敗。
                    if (!ItemDispUtil.OnPushSingleTouchButton ()) {
                        is_touch_valid = false;
                        return;
                    }

                    if (ItemEquipUtil.IsEquipChangeForbidden()) {
                        is_touch_valid = false;
                        return;
                    }

                    is_touch_valid = true;

                    this.switchSystemButtonsTouchArea(false);
                    SoundManager.requestSystemSE (Sound.SoundDefines.SYS_SE_BUTTON_TYPE1, SoundManager.SourceCategory.SE_2D, false);
                });
                btn.OnPushAnimEnded.AddEventListener((object sender) => {
                    if (!is_touch_valid) {
                        return;
                    }

                    MyItemInfo.MyEquipItem shop_article = new MyItemInfo.MyEquipItem(this.m_args.getItemHeader(), this.m_args.m_location_interface, this.m_args.m_price_on_medal);

                    this.requestMedalExchangeDialog(shop_article, null);

                    this.switchSystemButtonsTouchArea(true);
                });
            }
            return true;
        }
        //========================================================================
        protected void removeMedalExchangeButton()
        {
            this.removeMenuButton(MenuButtonType.MEDAL_EXCHANGE);
        }
        //========================================================================
        protected void createNoEquipSymbol()
        {
            if (this.isDisposed()) {
                return;
            }
            if (this.m_no_equip_symbol != null) {
                return;
            }

            this.m_no_equip_symbol = DraveBex.AEItemCreator.CreateAEPlayar(
								                DraveBex.FileSets.MENU.ITEM.CompList.EDIT_BUTTON_NOTAVAILABLE,
								                DraveBex.FileSets.MENU.ITEM.FileSet,
                                                m_args.m_ae_screen );

            this.m_no_equip_symbol.priority = 57;
            this.m_no_equip_symbol.wrapMode = AEU.WrapMode.Loop;
            this.m_no_equip_symbol.Pause();

            this.SnapToBaseWindow("EDIT_BUTTON_EQUIP__POS", this.m_no_equip_symbol);
        }
        //========================================================================
        protected void removeNoEquipSymbol()
        {
            if (this.m_no_equip_symbol != null) {
                this.m_no_equip_symbol.Dispose();
                this.m_no_equip_symbol = null;
            }
        }
        private void updateNoEquipSymbol()
        {
            if (this.m_no_equip_symbol != null) {
                this.SnapToBaseWindow("EDIT_BUTTON_EQUIP__POS", this.m_no_equip_symbol);
            }
        }
        //========================================================================
        protected void createMoveNeonSymbol()
        {
            if (this.isDisposed()) {
                return;
            }
            if (this.m_move_symbol != null) {
                return;
            }

            this.m_move_symbol = DraveBex.AEItemCreator.CreateAEPlayar(
								                DraveBex.FileSets.MENU.ITEM.CompList.EDIT_SYMBOL_MOVE,
								                DraveBex.FileSets.MENU.ITEM.FileSet,
                                                m_args.m_ae_screen );

            this.m_move_symbol.priority = 72;
            this.m_move_symbol.wrapMode = AEU.WrapMode.Loop;

            this.SnapToBaseWindow("EDIT_BUTTON_MOVE__POS", this.m_move_symbol);
        }
        //========================================================================
        protected void removeMoveNeonSymbol()
        {
            if (this.m_move_symbol != null) {
                this.m_move_symbol.Dispose();
                this.m_move_symbol = null;
            }
        }
        private void updateMoveNeonSymbol()
        {
            if (this.m_move_symbol != null) {
                this.SnapToBaseWindow("EDIT_BUTTON_MOVE__POS", this.m_move_symbol);
            }
        }
        //========================================================================
        protected void createNoExchangeSymbol() {
            if (this.isDisposed()) {
                return;
            }
            if (this.m_no_exchange_symbol != null) {
                return;
            }

            this.m_no_exchange_symbol = DraveBex.AEItemCreator.CreateAEPlayar(
                DraveBex.FileSets.MENU.ITEM.CompList.EDIT_BUTTON_MEDAL_DISABLE,
                DraveBex.FileSets.MENU.ITEM.FileSet,
                m_args.m_ae_screen);

            this.m_no_exchange_symbol.priority = 57;
            this.m_no_exchange_symbol.wrapMode = AEU.WrapMode.Loop;
            this.m_no_exchange_symbol.Pause();

            this.SnapToBaseWindow("EDIT_BUTTON_SELL__POS", this.m_no_exchange_symbol);
        }
        //========================================================================
        protected void removeNoExchangeSymbol()
        {
            if (this.m_no_exchange_symbol != null) {
                this.m_no_exchange_symbol.Dispose();
                this.m_no_exchange_symbol = null;
            }
        }
        private void updateNoExchangeSymbol()
        {
            if (this.m_no_exchange_symbol != null) {
                this.SnapToBaseWindow("EDIT_BUTTON_SELL__POS", this.m_no_exchange_symbol);
            }
        }
        //========================================================================
        protected void createNoRecycleSymbol() {
            if (this.isDisposed()) {
                return;
            }
            if (this.m_no_recycle_symbol != null) {
                return;
            }

            this.m_no_recycle_symbol = DraveBex.AEItemCreator.CreateAEPlayar(
                DraveBex.FileSets.MENU.ITEM.CompList.EDIT_BUTTON_SALENOT,
                DraveBex.FileSets.MENU.ITEM.FileSet,
                m_args.m_ae_screen);

            this.m_no_recycle_symbol.priority = 57;
            this.m_no_recycle_symbol.wrapMode = AEU.WrapMode.Loop;
            this.m_no_recycle_symbol.Pause();

            this.SnapToBaseWindow("EDIT_BUTTON_MEDAL__POS", this.m_no_recycle_symbol);
        }
        //========================================================================
        protected void removeNoRecycleSymbol()
        {
            if (this.m_no_recycle_symbol != null) {
                this.m_no_recycle_symbol.Dispose();
                this.m_no_recycle_symbol = null;
            }
        }
        private void updateNoRecycleSymbol()
        {
            if (this.m_no_recycle_symbol != null) {
                this.SnapToBaseWindow("EDIT_BUTTON_MEDAL__POS", this.m_no_recycle_symbol);
            }
        }
        //========================================================================
        protected void createGrayRecycleSymbol()
        {
            if (this.isDisposed()) {
                return;
            }
            if (this.m_gray_recycle_symbol != null) {
                return;
            }

            this.m_gray_recycle_symbol = DraveBex.AEItemCreator.CreateAEPlayar(
                DraveBex.FileSets.MENU.ITEM.CompList.EDIT_BUTTON_RECYCLE_DISABLE,
                DraveBex.FileSets.MENU.ITEM.FileSet,
                m_args.m_ae_screen);

            this.m_gray_recycle_symbol.priority = 57;
            this.m_gray_recycle_symbol.wrapMode = AEU.WrapMode.Loop;
            this.m_gray_recycle_symbol.Pause();

            this.SnapToBaseWindow("EDIT_BUTTON_MEDAL__POS", this.m_gray_recycle_symbol);
        }
        //========================================================================
        protected void removeGrayRecycleSymbol()
        {
            if (this.m_gray_recycle_symbol != null) {
                this.m_gray_recycle_symbol.Dispose();
                this.m_gray_recycle_symbol = null;
            }
        }
        private void updateGrayRecycleSymbol()
        {
            if (this.m_gray_recycle_symbol != null) {
                this.SnapToBaseWindow("EDIT_BUTTON_MEDAL__POS", this.m_gray_recycle_symbol);
            }
        }
        //========================================================================
        // 「メダル不足」ネオンサインを付ける。
        protected void createNotEnoughMedalSymbol()
        {
            if (this.isDisposed()) {
                return;
            }
            if (this.m_not_enough_medal_symbol != null) {
                return;
            }

            this.m_not_enough_medal_symbol = DraveBex.AEItemCreator.CreateAEPlayar(
                DraveBex.FileSets.MENU.ITEM.CompList.EDIT_BUTTON_NOTENOUGH_MEDAL,
                DraveBex.FileSets.MENU.ITEM.FileSet,
                m_args.m_ae_screen);

            this.m_not_enough_medal_symbol.priority = 57;
            this.m_not_enough_medal_symbol.wrapMode = AEU.WrapMode.Loop;
            this.m_not_enough_medal_symbol.Pause();

            this.SnapToBaseWindow("EDIT_BUTTON_WARNING__POS", this.m_not_enough_medal_symbol);
        }
        //========================================================================
        protected void removeNotEnoughMedalSymbol()
        {
            if (this.m_not_enough_medal_symbol != null) {
                this.m_not_enough_medal_symbol.Dispose();
                this.m_not_enough_medal_symbol = null;
            }
        }
        private void updateNotEnoughMedalSymbol()
        {
            if (this.m_not_enough_medal_symbol != null) {
                this.SnapToBaseWindow("EDIT_BUTTON_WARNING__POS", this.m_not_enough_medal_symbol);
            }
        }
        //========================================================================
        // 処分の確認ダイアログを表示する。
        protected void requestRecycleDialog(ITreasureData in_recycle_item_header, OnRecycleResultReceivedHandler in_delegate)
        {
            if (in_recycle_item_header == null) {
                return;
            }
            if (this.m_sell_dialog != null) {
                return;
            }

            // プレイヤー情報表示モードを変更し、いつでも退室できるように予約コマンドを入れておく。
            this.m_recent_player_window_disp_mode = this.m_args.m_player_window.InfoWindowDispMode;
            this.m_args.m_player_window.changeDispMode(PlayerInfoWindow.DispMode.FOR_DIALOGUE);

            // 買い取り価値測定。
            string recycle_result_message = string.Empty;
            MedalExchangeShopPrice recycle_price = new MedalExchangeShopPrice(0, 0, 0);
            if (in_recycle_item_header.ItemType == TreasureItemType.CustomizeItem) {

                ItemHeader h = (ItemHeader)in_recycle_item_header;

                recycle_result_message = recycle_result_message + h.NameJP + "\n↓\n";

                ItemEquipUtil.getItemRecyclePrice(h, out recycle_price);        // メダル出品時の相場を持ってくる。
            }
            else if (in_recycle_item_header.ItemType == TreasureItemType.Card) {

                MJM.CardItem.CardItemHeader h = in_recycle_item_header as MJM.CardItem.CardItemHeader;

                if (h != null) {
                    recycle_result_message = recycle_result_message + h.Name + "\n↓\n";

                    ItemEquipUtil.getCardRecyclePrice(h, out recycle_price);        // メダル出品時の相場を持ってくる。
                }
            }

            // 表示メッセージ。
            if (recycle_price[MedalKind.Bronze] > 0) {
                recycle_result_message += "銅メダル　" + recycle_price[MedalKind.Bronze].ToString () + "枚\n";
            }
            if (recycle_price[MedalKind.Silver] > 0) {
                recycle_result_message += "銀メダル　" + recycle_price[MedalKind.Silver].ToString () + "枚\n";
            }
            if (recycle_price[MedalKind.Gold] > 0) {
                recycle_result_message += "金メダル　" + recycle_price[MedalKind.Gold].ToString () + "枚\n";
            }
            recycle_result_message += "\n交換しても宜しいですか？";

            #if UNITY_IOS || UNITY_ANDROID
            this.m_sell_dialog = new MessageDialog_IgnoreBackKey(
            #else
            this.m_sell_dialog = new MessageDialog(
            #endif
                recycle_result_message,
                new MessageDialog.ButtonType[] { MessageDialog.ButtonType.Cancel, MessageDialog.ButtonType.OK }
            );

            this.m_sell_dialog.OnPush.AddOnceEventListener(
                (MessageDialog.ButtonType btn) => {
                    if (btn == MessageDialog.ButtonType.OK) {

                        // 交換始まったしるしを入れる。
                        ItemEquipUtil.IsSellingItem = true;

                        bool is_sell_request_send = false;

                        // 衣装アイテムの場合。
                        if (in_recycle_item_header.ItemType == TreasureItemType.CustomizeItem) {
                            ItemDispUtil.addNowLoadingEffect(1);
							ItemHeader h = ( ItemHeader )in_recycle_item_header;

                            ApplicationServerAPI.RequestItemToMedal(
                                this.m_args.m_item_location,
                                h,
                                OnReceiveRecycleResult
                            );
                            is_sell_request_send = true;
                        }
                        else if (in_recycle_item_header.ItemType == TreasureItemType.Card) {
                            MJM.CardItem.CardItemHeader card_item = in_recycle_item_header as MJM.CardItem.CardItemHeader;
                            if (card_item != null) {

                                ItemDispUtil.addNowLoadingEffect(1);

                                ApplicationServerAPI.RequestCardToMedal(
                                    this.m_args.m_item_location,
                                    card_item,
                                    OnReceiveRecycleResult
                                );
                                is_sell_request_send = true;
                            }
                        }

                        if (is_sell_request_send) {
                            this.m_on_recycle_result_received = in_delegate;

                            this.switchSystemButtonsTouchArea(false);
                        }
                        else {
                            // 交換失敗。
                            ItemEquipUtil.IsSellingItem = false;
                        }
                    }

                    
                    this.eraseRecycleDialog();
                }
            );

            this.pauseSystemButtons();
        }


        //========================================================================
        // サーバーから「処分の応答」を受け取る。
        private void OnReceiveRecycleResult(
                bool in_success,
                System.Net.HttpStatusCode in_http_code,
                ItemToMedalResponseCode in_sell_code,
                int in_after_medal_bronze,
                int in_after_medal_silver,
                int in_after_medal_gold)
        {
            ItemDispUtil.decNowLoadingEffect(1);

            if (in_success && (in_sell_code == ItemToMedalResponseCode.SUCCESS)) {
                SoundManager.requestSceneSE (Sound.SoundDefines.MENU_SE_ITEM_SOLD, SoundManager.SourceCategory.SE_2D, false);
            }
            else {
                ItemDispUtil.requestWarnMessage ("交換に失敗しました", 2.0f);
            }

            // 処分した直後のアイテムの情報を見るのは悪いので、閉じちゃいます。

            this.switchSystemButtonsTouchArea(true);

            if (this.m_on_recycle_result_received != null) {
                this.m_on_recycle_result_received(in_success);
            }

            // プレイヤーのメダル数。
            this.m_args.m_player_window.UpdatePlayerProfile_Medal(in_after_medal_bronze, in_after_medal_silver, in_after_medal_gold);

            // 交換完了したのな。
            ItemEquipUtil.IsSellingItem = false;
        }

        //========================================================================
        // 処分確認ダイアログを消す。
        private void eraseRecycleDialog()
        {
            this.reactiveSystemButtons();

            if (this.m_sell_dialog != null) {
                this.m_sell_dialog.Dispose();
                this.m_sell_dialog = null;
            }

            this.m_args.m_player_window.changeDispMode(this.m_recent_player_window_disp_mode);
        }

        //========================================================================
        // メダル交換の確認ダイアログを表示する。
        protected void requestMedalExchangeDialog(MyItemInfo.MyEquipItem in_item, ReceiveBuyItemCallback in_delegate)
        {
            if (in_item == null) {
                return;
            }
            // 出品アイテムしか買えないのな。
            if (!in_item.isShopArticle ()) {
                return;
            }
            if (this.m_sell_dialog != null) {
                return;
            }

            // プレイヤー情報表示モードを変更し、いつでも退室できるように予約コマンドを入れておく。
            this.m_recent_player_window_disp_mode = this.m_args.m_player_window.InfoWindowDispMode;
            this.m_args.m_player_window.changeDispMode(PlayerInfoWindow.DispMode.FOR_SHOP_DIALOGUE);

            // 表示メッセージ。
            #if UNITY_IOS || UNITY_ANDROID
            this.m_sell_dialog = new MessageDialog_IgnoreBackKey(
            #else
            this.m_sell_dialog = new MessageDialog(
            #endif
                  "交換してもよろしいですか？",
                  new MessageDialog.ButtonType[] { MessageDialog.ButtonType.Cancel, MessageDialog.ButtonType.OK }
            );

            this.m_sell_dialog.OnPush.AddOnceEventListener(
                (MessageDialog.ButtonType btn) => {
                    if (btn == MessageDialog.ButtonType.OK) {

                        // 交換始まったしるしを入れる。
                        ItemEquipUtil.IsExchangingMedal = true;

                        bool is_buy_item_request_send = false;

                        // アバターアイテムの場合か。
                        if (in_item.Header.ItemType == TreasureItemType.CustomizeItem) {
                            ShopData shopdata;
                            shopdata = new ShopData();
                            bool is_available_shop_data = in_item.getShopData(out shopdata);

                            // 出品中ならデータがある。
                            if (is_available_shop_data) {
                                ItemDispUtil.addNowLoadingEffect(1);
                                ItemEquipUtil.requestMedalExchangeDirect(shopdata, in_item.Header, this.m_args.m_my_item_info.ExchangeToken, onReceiveBuyItemCallback);
                                is_buy_item_request_send = true;
                            }
                        }

                        if (is_buy_item_request_send) {
                            this.m_on_medal_exchange_result_received = in_delegate;
                        }
                        else {
                            // 交換失敗。
                            ItemDispUtil.requestWarnMessage ("交換に失敗しました", 2.0f);

                            ItemEquipUtil.IsExchangingMedal = false;
                        }
                    }

                    this.eraseRecycleDialog();
                }
            );

           this.pauseSystemButtons();
        }

        //========================================================================
        // サーバーから「メダル交換の応答」を受け取る。
        private void onReceiveBuyItemCallback(
                        bool success,
                        HttpStatusCode statusCode,
                        BuyResponseCode responseCode,
                        BuyErrorReason errorReason,
                        ITreasureData[] buyItem,
                        int beforeBronzeMedal, int beforeSilverMedal, int beforeGoldMedal,
                        int afterBronzeMedal, int afterSilverMedal, int afterGoldMedal)
        {
            ItemDispUtil.decNowLoadingEffect(1);

            if (this.m_on_medal_exchange_result_received != null) {
                this.m_on_medal_exchange_result_received(
                          success, statusCode, responseCode, errorReason,
                          buyItem,
                          beforeBronzeMedal, beforeSilverMedal, beforeGoldMedal,
                          afterBronzeMedal, afterSilverMedal, afterGoldMedal);
            }

            // リクエストは成功したか。
            if (success && (responseCode == BuyResponseCode.SUCCESS)) {
                SoundManager.requestSceneSE (Sound.SoundDefines.MENU_SE_ITEM_SOLD, SoundManager.SourceCategory.SE_2D, false);

                // 再描画させる。購入したので。
                this.m_args.m_parent_page.RequestPageReflesh = true;

                // プレイヤーのメダル数。
                this.m_args.m_player_window.UpdatePlayerProfile_Medal(afterBronzeMedal, afterSilverMedal, afterGoldMedal);

                // 購入した直後のアイテムを試着にすると困るので、閉じちゃいます。

                // 購入したのでショップ価格を消去。
                this.m_args.m_my_item_info.clearShopPriceOfFitting(this.m_args.getItemHeader());

                // ここで試着終了要求を送信します。スタートからボタンの再設定。
                ItemEquipUtil.requestConfirmButtons(this.m_args.m_my_item_info, this.m_args.m_player_window);
            }
            else {
                bool is_other_error = true;
                // エラーかの2通りなのだが、
                if (responseCode == BuyResponseCode.ERROR) {
                    // エラー理由は何だ。
                    switch (errorReason) {
                        case BuyErrorReason.MEDAL_NOT_ENOUGH:
                            ItemDispUtil.requestWarnMessage ("メダルが足りません", 2.0f);
                        is_other_error = false;
                            break;

                        case BuyErrorReason.OVER_CAPACITY:
                            ItemDispUtil.requestWarnMessage ("クローゼットに空きがないため\n交換できません", 2.0f);
                        is_other_error = false;
                            break;

                        case BuyErrorReason.TOKEN_DIFFER:
                            ItemDispUtil.requestWarnMessage ("交換に失敗しました", 2.0f);
                        is_other_error = false;
                            break;
                    }
                }
                if (is_other_error) {
                    ItemDispUtil.requestWarnMessage ("交換に失敗しました", 2.0f);
                }
            }

            this.requestWindowDisappear();

            // 交換完了したのな。
            ItemEquipUtil.IsExchangingMedal = false;
        }

        //========================================================================
        // メダル交換確認ダイアログを消す。
        private void eraseMedalExchangeDialog()
        {
            this.reactiveSystemButtons();

            if (this.m_sell_dialog != null) {
                this.m_sell_dialog.Dispose();
                this.m_sell_dialog = null;
            }

            this.m_args.m_player_window.changeDispMode(this.m_recent_player_window_disp_mode);
        }

        //========================================================================
        // ウィンドウ出現。
        private void requestAppearWindow()
        {
            DraveBex.AEPlayer anim = this.requestBaseAnimation("EDIT_TRANSITION_MAIN_IN", "EDIT_WINDOW_MAIN__POS");
            anim.PlayEnd += OnMenuAppeared;

            this.requestBlackScreen(new Color(0.0f, 0.0f, 0.0f, 0.6f), anim.endTime, 50);    // 黒幕。
        }
        //========================================================================
        private void OnMenuAppeared(object in_sender)
        {
            this.switchSystemButtonsTouchArea(true);

            // これ失敗する場合＝後押しされて親ウィンドウが閉じる時。
            this.m_move_menu = null;
        }

        //========================================================================
        // アバターアイテムサブウィンドウ移動。
        private void requestMoveoutWindow()
        {
            this.requestBaseAnimation("EDIT_TRANSITION_MOVE_IN", "EDIT_WINDOW_MAIN__POS");
            this.createMoveNeonSymbol();
        }
        //========================================================================
        // アバターアイテムサブウィンドウ移動。
        public void requestMoveinWindow()
        {
            DraveBex.AEPlayer anim = this.requestBaseAnimation("EDIT_TRANSITION_MOVE_OUT", "EDIT_WINDOW_MAIN__POS");
            anim.PlayEnd += OnMenuReappeared;
        }
        private void OnMenuReappeared(object in_sender)
        {
            this.switchSystemButtonsTouchArea(true);
            this.removeMoveNeonSymbol();
        }

        //========================================================================
        // アバターアイテムサブウィンドウ消失。
        protected void requestWindowDisappear()
        {
            this.switchSystemButtonsTouchArea(false);

            DraveBex.AEPlayer anim = this.requestBaseAnimation("EDIT_TRANSITION_MAIN_OUT", "EDIT_WINDOW_MAIN__POS");
            anim.PlayEnd += OnMenuDisappeared;

            this.requestBlackScreen(new Color(0.0f, 0.0f, 0.0f, 0.0f), anim.endTime, 50);    // 黒幕。
        }
        private void OnMenuDisappeared(object in_sender)
        {
            this.cancelBaseAnimation();
            this.m_args.m_parent_page.closeSubWindow();
        }
        //========================================================================
        public void reserveClose()
        {
            this.m_reserve_close = true;
        }
        //========================================================================
        public void closeImmediate()
        {
            this.m_root.closeSubWindow();
        }
        //========================================================================
        // 価格プレート。
        protected void createPricePlate(int in_price)
        {
            if (this.isDisposed()) {
                return;
            }

            this.m_price_plate = DraveBex.AEItemCreator.CreateAEPlayar(
								                DraveBex.FileSets.MENU.ITEM.CompList.EDIT_WINDOW_PRICE,
								                DraveBex.FileSets.MENU.ITEM.FileSet,
                                                m_args.m_ae_screen );

            this.m_price_plate.priority = 57;
            this.m_price_plate.wrapMode = AEU.WrapMode.Loop;

            this.SnapToBaseWindow("EDIT_WINDOW_PRICE__POS", this.m_price_plate);

            this.setupNumberLayer(this.m_price_plate, this.m_price_plate.composition, in_price);
        }
        //========================================================================
        protected void removePricePlate()
        {
            if (this.m_price_plate != null) {
                this.m_price_plate.Dispose();
                this.m_price_plate = null;
            }
        }
        private void updatePricePlate()
        {
            if (this.m_price_plate != null) {
                this.SnapToBaseWindow("EDIT_WINDOW_PRICE__POS", this.m_price_plate);
            }
        }
        //========================================================================
        // 価格プレート。メダル。
        protected void createPricePlate_ForMedal(MedalExchangeShopPrice in_price)
        {
            if (this.isDisposed()) {
                return;
            }

            this.m_price_plate = DraveBex.AEItemCreator.CreateAEPlayar(
								                DraveBex.FileSets.MENU.ITEM.CompList.EDIT_WINDOW_PRICE_MEDAL,
								                DraveBex.FileSets.MENU.ITEM.FileSet,
                                                m_args.m_ae_screen );

            this.m_price_plate.priority = 57;
            this.m_price_plate.wrapMode = AEU.WrapMode.Loop;

            this.SnapToBaseWindow("EDIT_WINDOW_PRICE__POS", this.m_price_plate);

            // 表示メダルを絞る。
            int n_bronze = in_price[MedalKind.Bronze];
            int n_silver = in_price[MedalKind.Silver];
            int n_gold = in_price[MedalKind.Gold];
            int using_medal_num = 0;

            if (n_gold > 0) {
                ItemDispUtil.selectSingleChildLayer (this.m_price_plate.composition, "MEDAL", "GOLD");
                using_medal_num = n_gold;
            }
            else if (n_silver > 0) {
                ItemDispUtil.selectSingleChildLayer (this.m_price_plate.composition, "MEDAL", "SILVER");
                using_medal_num = n_silver;
            }
            else if (n_bronze > 0) {
                ItemDispUtil.selectSingleChildLayer (this.m_price_plate.composition, "MEDAL", "BRONZE");
                using_medal_num = n_bronze;
            }

            this.setupNumberLayer(this.m_price_plate, this.m_price_plate.composition, using_medal_num);
        }
        //========================================================================
        // 価格プレート。メダル。
        protected void createRecyclePricePlate(MedalExchangeShopPrice in_price)
        {
            if (this.isDisposed()) {
                return;
            }

            this.m_recycle_price_plate = DraveBex.AEItemCreator.CreateAEPlayar(
                DraveBex.FileSets.MENU.ITEM.CompList.EDIT_WINDOW_PRICE_MEDAL,
                DraveBex.FileSets.MENU.ITEM.FileSet,
                m_args.m_ae_screen);

            this.m_recycle_price_plate.priority = 57;
            this.m_recycle_price_plate.wrapMode = AEU.WrapMode.Loop;

            this.SnapToBaseWindow("EDIT_WINDOW_PRICE_MEDAL__POS", this.m_recycle_price_plate);

            // 表示メダルを絞る。
            int n_bronze = in_price[MedalKind.Bronze];
            int n_silver = in_price[MedalKind.Silver];
            int n_gold = in_price[MedalKind.Gold];
            int using_medal_num = 0;

            if (n_gold > 0) {
                ItemDispUtil.selectSingleChildLayer(this.m_recycle_price_plate.composition, "MEDAL", "GOLD");
                using_medal_num = n_gold;
            }
            else if (n_silver > 0) {
                ItemDispUtil.selectSingleChildLayer(this.m_recycle_price_plate.composition, "MEDAL", "SILVER");
                using_medal_num = n_silver;
            }
            else if (n_bronze > 0) {
                ItemDispUtil.selectSingleChildLayer(this.m_recycle_price_plate.composition, "MEDAL", "BRONZE");
                using_medal_num = n_bronze;
            }

            this.setupNumberLayer(this.m_recycle_price_plate, this.m_recycle_price_plate.composition, using_medal_num);
        }
        //========================================================================
        protected void removeRecyclePricePlate()
        {
            if (this.m_recycle_price_plate != null) {
                this.m_recycle_price_plate.Dispose();
                this.m_recycle_price_plate = null;
            }
        }
        private void updateRecyclePricePlate()
        {
            if (this.m_recycle_price_plate != null) {
                this.SnapToBaseWindow("EDIT_WINDOW_PRICE_MEDAL__POS", this.m_recycle_price_plate);
            }
        }
        //========================================================================
        private void setupNumberLayer(DraveBex.AEPlayer in_plate_auth, AE.IComposition in_comp, int in_price)
        {
            int price = Mathf.Clamp(in_price, 0, 99999);

            // 数字を表示する部分。
            string[] number_layer_names = {"NUM0", "NUM00", "NUM000", "NUM0000", "NUM00000"};
            int[] disp_num = new int[number_layer_names.Length];
            for (int i = 0; i < number_layer_names.Length; ++i) {
                disp_num[i] = price % 10;
                ItemDispUtil.selectSingleChildLayer (in_comp, number_layer_names[i], disp_num[i].ToString ());
                price /= 10;
            }

            // 数字を表示したくない部分。
            // 高いほうから順に見ていって、0が見つかったらXと表示する。
            // どこかで非0数値が見つかったらやめる。
            for (int i = number_layer_names.Length - 1; i > 0; --i) {
                if (disp_num [i] != 0) {
                    break;
                }
                ItemDispUtil.selectSingleChildLayer (in_comp, number_layer_names [i], "X");
            }

            // 1000未満はコンマ隠す。
            if (in_price < 1000) {
                AE.ILayer comma_layer = in_plate_auth.composition.FindLayerByName ("COMMA000");
                if (comma_layer != null) {
                    comma_layer.videoActive = false;
                    comma_layer.audioActive = false;
                }
            }
        }
    };
};
