/*
 * Runs the pai color selection page of the My Item menu. PaiColorSelectPage is the menu sequence:
 * on entry it builds a PaiColorSelectPageDisp and forwards updates to it, and when the page's back
 * button is pressed it finishes by returning the previous sequence. On each page change the
 * display first asks APIHelper_EquipPaiColor for the equipped item, and only then loads one page
 * of pai color items and builds icon buttons, putting a default entry in front on page 1. Tapping
 * an unequipped button asks for confirmation; after OK it sends the equip update, looks up the pai
 * color id, saves it to user data and re-marks the equipped icon. OnInitPage must run before the
 * page is updated, and OnExitPage clears the loader and helpers so that callbacks still pending
 * return early through IsShutDowned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;

using UnityEngine;

using MJM;
using MJM.OfficialInfo;
using MJM.Item;
using MJM.Item.Treasure;
using MJM.Item.Treasure.TreasureDisp;
using MJM.Network;
using MJM.Network.UserCustomize;
using MJM.SystemUI;
using MJM.Sequence;

using Sound;


namespace Menu.Item
{
    /// <summary>
    /// Wraps the get and update server calls for the equipped pai color and caches the last
    /// equipped item id they confirmed.
    /// </summary>
    internal class APIHelper_EquipPaiColor
    {
        /// <summary>
        /// Both callbacks get one flag; for an update it is true only when the request succeeded
        /// and the server reports the equip as changed.
        /// </summary>
        public delegate void ReciveDownloadEquipPaiColor(bool success);
        public delegate void ReciveUpdateEquipPaiColor(bool success);

        /// <summary>
        /// Holds the id that was sent, so the reply handler can commit it to _equipItemId once the
        /// server accepts it.
        /// </summary>
        private uint _updatingEquipItemId = 0;  // 送信時の装備品ID
        private uint _equipItemId = 0;          // 装備品ID

        /// <summary>
        /// Only one pending callback of each kind is held, so starting a second request of the same
        /// kind before the first replies replaces the first callback.
        /// </summary>
        private ReciveDownloadEquipPaiColor _onReciveDownload = null;   // コールバック通知
        private ReciveUpdateEquipPaiColor _onReciveUpdate = null;       // コールバック通知

        public bool isLoading { get; private set; }

        /// <summary>
        /// Stays 0 until a download or an accepted update sets it; the display compares each
        /// button's itemId with it to mark the equipped icon.
        /// </summary>
        public uint equipItemId { get { return this._equipItemId; } }       // 装備品ID

        public APIHelper_EquipPaiColor() { }

        /// <summary>
        /// 牌カラー装備情報の取得
        /// </summary>
        /// <param name="callback">コールバック</param>
        public void RequestDownloadEquipPaiColor(ReciveDownloadEquipPaiColor callback)
        {
            // Adds one to the loading effect; the reply handler removes exactly one, so each
            // request keeps the count balanced.
            ItemDispUtil.addNowLoadingEffect(1);

            this.isLoading = true;
            this._onReciveDownload = callback;

            ApplicationServerAPI.RequestGetUserEquipPaiColor(OnReciveDownloadEquipPaiColor);
        }
        private void OnReciveDownloadEquipPaiColor(bool success, HttpStatusCode statusCode, int itemId)
        {
            ItemDispUtil.decNowLoadingEffect(1);
            this.isLoading = false;

            if(success)
            {
                // A successful download sets both the cached and the pending id, so a later update
                // that fails leaves a consistent value behind.
                this._equipItemId = (this._updatingEquipItemId = (uint)itemId);
            }

            if (this._onReciveDownload != null)
            {
                this._onReciveDownload(success);
                // Cleared after use, so each request notifies its caller exactly once.
                this._onReciveDownload = null;
            }
        }

        /// <summary>
        /// 牌カラー装備情報の更新
        /// </summary>
        /// <param name="itemId">対象アイテムID</param>
        /// <param name="callback">コールバック</param>
        public void RequestUpdateEquipPaiColor(int itemId, ReciveUpdateEquipPaiColor callback)
        {
            ItemDispUtil.addNowLoadingEffect(1);

            this.isLoading = true;
            this._onReciveUpdate = callback;
            // Only staged here; _equipItemId keeps the old value until the reply confirms the
            // change.
            this._updatingEquipItemId = (uint)itemId;

            ApplicationServerAPI.RequestUpdateEquipPaiColor(itemId, OnReciveUpdateEquipPaiColor);
        }
        private void OnReciveUpdateEquipPaiColor(bool success, HttpStatusCode statusCode, bool isEquipUpdated, string message)
        {
            ItemDispUtil.decNowLoadingEffect(1);
            this.isLoading = false;

            // Needs both a successful request and isEquipUpdated; if either is false the cached id
            // stays the same, and the refreshed icons keep showing the earlier equipment.
            if (success && isEquipUpdated)
            {
                this._equipItemId = this._updatingEquipItemId;
            }

            if (this._onReciveUpdate != null)
            {
                this._onReciveUpdate(success && isEquipUpdated);
                this._onReciveUpdate = null;
            }
        }
    }

    /// <summary>
    /// シーケンサークラス
    /// </summary>
    internal class PaiColorSelectPage : BackableSequenceBase<MenuSequenceManager>
    {
        /// <summary>
        /// Stays null until Back runs; IsFinish checks this field, so the sequence keeps running
        /// until then.
        /// </summary>
        private SequenceBase<MenuSequenceManager> _next = null;
        private SequenceBase<MenuSequenceManager> _prev = null;
        private ILocation _itemLocation = null;

        private MyItemInfo _myItemInfo = null;

        private PaiColorSelectPageDisp _disp = null;

        protected PaiColorSelectPage(ILocation iLocation, SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent) : base(parent)
        {
            this._prev = prev;

            this._itemLocation = iLocation;

            // Read from the manager once, at construction, and passed to the display when it is
            // built in OnEntry.
            this._myItemInfo = parent.myItemInfo;
        }

        public override void OnEntry()
        {
            base.OnEntry();

            // ページ表示.
            this._disp = new PaiColorSelectPageDisp();
            // The back callback only records the previous sequence as the next one; the actual
            // switch happens when the manager next checks IsFinish.
            this._disp.OnInitPage(this._itemLocation, this._myItemInfo, base.parent.playerInfoWindow, () => { Back(); });
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            if (null != this._disp)
                this._disp.OnUpdate();
        }

        public override void OnExit()
        {
            if(null != this._disp)
            {
                // The display is released before base.OnExit, so its loader, dialog and helpers
                // are gone before the base sequence shuts down.
                this._disp.OnExitPage();
                this._disp = null;
            }

            base.OnExit();
        }

        public override void OnGUI()
        {
            base.OnGUI();
        }

        /// <summary>
        /// 次のシーケンスを設定
        /// </summary>
        /// <returns></returns>
        public override SequenceBase<MenuSequenceManager> CreateNextSequence()
        {
            return _next;
        }

        /// <summary>
        /// 前のシーケンスを設定
        /// </summary>
        /// <returns></returns>
        public override SequenceBase<MenuSequenceManager> CreatePreviousSequence()
        {
            return _prev;
        }

        /// <summary>
        /// 遷移判定(遷移先無ければfalse)
        /// </summary>
        public override bool IsFinish()
        {
            return null != _next;
        }

        /// <summary>
        /// Wraps the page in the same decorators as the My Item menu; the lambda lets the official
        /// info decorator build the page again with the same location, previous sequence and
        /// parent.
        /// </summary>
        public static SequenceBase<MenuSequenceManager> Create(ILocation iLocation, SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent)
        {
            return
                new OfficialInfoButtonDecorator<MenuSequenceManager>(
                    new MenuItemTabDecorator<MyItemMenu>(
                        new MainMenuButtonDecorator(
                            new PaiColorSelectPage(iLocation, prev, parent),
                            parent),
                        parent),
                    () => Create(iLocation, prev, parent),
                parent);
        }

        /// <summary>
        /// 戻るボタンが押された場合の処理
        /// </summary>
        private void Back()
        {
            // Setting _next to the previous sequence makes IsFinish return true, so the manager
            // moves back to the page that opened this one.
            this._next = CreatePreviousSequence();
        }
    }

    /// <summary>
    /// Pai color page view: pages through items, shows equipped state, and runs the equip flow
    /// through the two API helpers.
    /// </summary>
    public class PaiColorSelectPageDisp : MyItemMainWindowBase
    {
        /// <summary>
        /// ボタン生成用の情報
        /// </summary>
        private class PaiColorSelectButtonInfo
        {
            /// <summary>
            /// The item data shown by one button; a default entry uses a header built in code
            /// instead of one from the loader.
            /// </summary>
            public readonly ItemHeader header;
            public readonly bool isDefault;

            public PaiColorSelectButtonInfo(ItemHeader header, bool isDefault)
            {
                this.header = header;
                this.isDefault = isDefault;
            }
        }

        ILocation m_location_interface = null;

        MyItemInfo m_my_item_info = null;

        ItemListLoader m_loader = null;

        /// <summary>
        /// The number of built-in entries that come before the loaded items in the list; changePage
        /// sets it to 1 for the default button.
        /// </summary>
        int m_nb_system_button_count = 0;       // システムスロット表現のために用意した専用のアイコンのカウント


        private MessageDialog m_checkDialog = null;

        private APIHelper_EquipPaiColor m_apiHelperEquip = null;
        private APIHelper_PaiColorId m_apiHelperPaiColorId = null;

        /// <summary>
        /// The first loaded item index for the page being requested, kept here until the equip
        /// download finishes and the list load can start.
        /// </summary>
        private int m_tempTopId = 0;


        public PaiColorSelectPageDisp() { }

        /// <summary>
        /// ページの初期化を行う。Update等で1回だけ呼び出す
        /// </summary>
        /// <param name="in_location_interface">アイテム一覧を取得するのに必要な、対象の情報を選択している個所</param>
        /// <param name="in_my_item_info">MYアイテムの情報を取得するのに必要な情報。</param>
        public void OnInitPage(ILocation in_location_interface, MyItemInfo in_my_item_info, PlayerInfoWindow in_player_window, Action in_request_back_func)
        {
            m_location_interface = in_location_interface;
            m_my_item_info = in_my_item_info;


            RequestBG("PAI_MENU", 1);

            this.RequestBackButton(
                    (object sender) =>
                    {
                        in_request_back_func();
                    }
                );

            SetDirectoryText("MYアイテム", "牌カラー", null);

            // Only reloads when m_is_page_changed is set, and then clears it, so a scroll event
            // that does not change the page does nothing.
            AEWidget.EventHandler page_change_call = (object push_sender) =>
            {
                if (m_is_page_changed)
                {
                    changePage(m_current_page);

                    m_is_page_changed = false;
                }
            };



            this.InitPageScrollEasy(2, page_change_call);

            RequestPaiColorSortButton();


            m_loader = new ItemListLoader(m_my_item_info, m_location_interface);

            ResetWatchingContentsLoad();


            // Both helpers must exist before changePage(1) below, because changePage starts its
            // request through m_apiHelperEquip.
            m_apiHelperEquip = new APIHelper_EquipPaiColor();
            m_apiHelperPaiColorId = new APIHelper_PaiColorId();

            changePage(1);
        }

        /// <summary>
        /// ページの情報を解放する。１回だけ呼び出す
        /// </summary>
        public void OnExitPage()
        {
            if (m_loader != null)
            {
                m_loader.OnDispose();
                m_loader = null;
            }

            // Runs in order: loader, dialog, then the helpers are cleared; once they are null,
            // IsShutDowned is true, and network or icon callbacks that arrive later do nothing.
            closeSubWindow();

            if (m_checkDialog != null)
            {
                m_checkDialog.Dispose();
                m_checkDialog = null;
            }

            m_apiHelperEquip = null;
            m_apiHelperPaiColorId = null;

            Dispose();
        }

        public void OnUpdate()
        {
            Update();
        }

        public override void changePage(int in_page)
        {
            DisableSortButton();

            clearContentsButton();

            // Pages start at 1; smaller values are raised to 1.
            in_page = Mathf.Max(in_page, 1);
            int nTopId = (in_page - 1) * NUM_OF_CONTENT;
            m_nb_system_button_count = 1;

            // Moves the index back by one slot for the default button on page 1. With a page size
            // of 10, page 1 gives 0 and shows the default plus items 0 to 8; page 2 gives 10 - 1 =
            // 9 and shows items 9 to 18.
            if (nTopId >= m_nb_system_button_count)
            {
                nTopId -= m_nb_system_button_count;
            }

            m_tempTopId = nTopId;

            // 先に装備品を取ってCallbackしてもらう
            m_apiHelperEquip.RequestDownloadEquipPaiColor(OnReciveDownloadEquip);
        }
        /// <summary>
        /// Starts the item list load only once the equipped id is known, so the new buttons can be
        /// marked at creation; when the download fails, no list is loaded.
        /// </summary>
        private void OnReciveDownloadEquip(bool success)
        {
            if (IsShutDowned())
            {
                return;
            }

            if (success)
            {
                MyItemLocation location = this.m_location_interface as MyItemLocation;
                if (location != null)
                {
                    StartWatchingContentsLoad();

                    // 牌カラーリストの読み込み
                    this.m_loader.requestLoad(location.m_item_location, ItemCategory.PaiColor, m_tempTopId, NUM_OF_CONTENT, m_sort_type, OnReceiveHeader);
                }
            }
        }

        /// <summary>
        /// Fills out_item_list with the buttons built for this page; it is still set to an empty
        /// list when the view has already shut down.
        /// </summary>
        private void OnReceiveHeader(ItemHeader[] in_headers, int in_top_id, int in_total_item_count, out List<LoadedItemInfo> out_item_list)
        {
            out_item_list = new List<LoadedItemInfo>();

            if (IsShutDowned())
            {
                return;
            }

            // When a later page comes back empty, for example after the item count dropped, it
            // steps back one page and requests again; an empty first page is kept so the default
            // button still shows.
            if(in_top_id != 0)
            {
                if(in_headers == null || in_headers.Length == 0)
                {
                    --m_current_page;
                    changePage(m_current_page);
                    return;
                }
            }

            // The default entry counts as one item, so 10 items with a page size of 10 give 11
            // entries and two pages.
            int nMaxPage = ItemDispUtil.calcMaxPageNumber(in_total_item_count + m_nb_system_button_count, NUM_OF_CONTENT);

            UpdatePageNumber(m_current_page, nMaxPage);


            // デフォルトを生成
            List<PaiColorSelectButtonInfo> btnInfos = new List<PaiColorSelectButtonInfo>();

            // Positive only on page 1: 1 - 0 = 1 there, while page 2 gives 1 - 10 = -9 for a page
            // size of 10.
            int nShiftCount = m_nb_system_button_count - (m_current_page - 1) * NUM_OF_CONTENT;
            if (nShiftCount > 0)
            {
                BitArray tateFlags = new BitArray(0);
                ItemHeader defaultHeader = new ItemHeader(
                        0,
                        0,
                        ItemCategory.PaiColor,
                        "デフォルト(オレンジ)"   
                        , string.Empty
                        , ItemRarity.Common
                        , string.Empty
                        , 0
                        , 0
                        , false
                        , false
                        , 0
                        , string.Empty
                        , tateFlags
                        , tateFlags
                        , false
                        , CharacterType.Street
                        , CharaVoiceInfo.DefaultVoiceType.Unknown
                        , VoiceItemIconType.Unknown
                        , false
                        , 0
                        , 0
                        , string.Empty
                        , TreasureItemType.CustomizeItem
                        );
                btnInfos.Add(new PaiColorSelectButtonInfo(defaultHeader, true));
            }

            foreach (var header in in_headers)
            {
                // The default entry takes one slot, so on page 1 at most NUM_OF_CONTENT - 1 loaded
                // headers are added.
                if (btnInfos.Count >= NUM_OF_CONTENT)
                {
                    break;
                }
                btnInfos.Add(new PaiColorSelectButtonInfo(header, false));
            }
            CreateIconButtons(out out_item_list, btnInfos.ToArray());
        }

        private void CreateIconButtons(out List<LoadedItemInfo> out_item_list, params PaiColorSelectButtonInfo[] in_btnInfos)
        {
            // Counts buttons by their slot index and places each one in its content slot.
            out_item_list = new List<LoadedItemInfo>();

            int content_id = 0;
            bool allContentsLoaded = false;
            foreach (var btnInfo in in_btnInfos)
            {
                if(content_id >= NUM_OF_CONTENT)
                {
                    break;
                }

                var newButton = CreateIconButton(content_id, btnInfo.header, btnInfo.isDefault);
                // Buttons start untouchable; AddOnItemLoadedReaction turns them on once their icon
                // is ready, or at once for the default button.
                newButton.IsTouchable = false;

                var contentsButton = addContentsButton<ITreasureDisp>(newButton);

                if (newButton.itemId == this.m_apiHelperEquip.equipItemId)
                {
                    newButton.EquipState = EquipStates.CURRENT;
                }
                else
                {
                    newButton.EquipState = EquipStates.NONE;
                }

                LoadedItemInfo loadedInfo = new LoadedItemInfo(btnInfo.header, HoldingAttribute.MY_ITEM, default(MedalExchangeShopPrice));

                AddOnItemLoadedReaction(newButton, contentsButton);
                AddCheckDialogReaction(newButton, loadedInfo);

                out_item_list.Add(loadedInfo);

                // The flag turns true as soon as any non-default button is created; that button's
                // icon-load callback later calls CheckAllContentsLoadEnd.
                if (!newButton.IsDefaultItem)
                {
                    allContentsLoaded = true;
                }

                ++content_id;
            }

            // If only default buttons were made, no icon callback will ever fire, so the end of
            // loading is reported here.
            if (!allContentsLoaded)
            {
                OnAllContentsLoadEnd();
            }
        }
        
        TreasureDispPaiColor CreateIconButton(int in_content_id, ItemHeader in_header, bool in_isDefault = false)
        {
            // Each button is attached to the user screen's content center with safe area layout,
            // then snapped to its slot's BASE layer.
            var newButton = new TreasureDispPaiColor(in_header, in_isDefault, 10, DraveBex.AEScreens.User);

            DraveBex.AEFunctions.ConnectToLayoutPivot(newButton.gameObject, DraveBex.AEScreens.User, DraveBex.LayoutBase.CONTENT_CENTER, DraveBex.LayoutMode.SAFE_AREA);

            SnapToContentLayer(in_content_id, newButton.aeItem, "BASE");

            return newButton;
        }

        private void AddOnItemLoadedReaction(TreasureDispPaiColor in_button, ContentsButton in_contents_button)
        {
            var button = in_button;
            var contents_button = in_contents_button;
            if (button.IsDefaultItem)
            {
                button.IsTouchable = true;
                contents_button.IsReady = true;
            }
            else
            {
                // The callback may arrive after the page or this button has been released, so it
                // checks for both first; if loading fails, the button stays untouchable and is not
                // counted as ready.
                button.LoadItemIconType((bool success) =>
                {
                    if (IsShutDowned()) return;

                    if (contents_button.IsDisposed) return;

                    if (!success) return;

                    button.IsTouchable = true;
                    contents_button.IsReady = true;

                    CheckAllContentsLoadEnd();
                });
            }
        }

        private void AddCheckDialogReaction(TreasureDispPaiColor in_button, LoadedItemInfo in_linfo)
        {
            if (in_button == null)
            {
                return;
            }

            // The button sound plays on every press, including on the button that is already
            // equipped.
            in_button.OnPush.AddEventListener((object sender) =>
                {
                    SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE2);
                });

            // Pressing the equipped button shows no dialog, so it cannot send a second equip
            // request for the same item.
            in_button.OnPush.AddEventListener((object sender) =>
            {
                // 未装備の場合のみ確認する
                if (in_button.EquipState == EquipStates.NONE)
                {
                    RequestCheckDialog((int)in_button.itemId);
                }
            });
        }

        public override void recalcStatus()
        {
            refleshEquipIcons();
        }

        // 装備しているかどうかで表示を切り替える
        void refleshEquipIcons()
        {
            if (IsShutDowned())
            {
                return;
            }

            List<ContentsButton> contentsList = getContentsList();

            foreach (ContentsButton contentsButton in contentsList)
            {
                // Slots holding anything other than a pai color display are skipped.
                TreasureDispPaiColor treasureDisp = contentsButton.getContent<ITreasureDisp>() as TreasureDispPaiColor;
                if (treasureDisp == null)
                {
                    continue;
                }

                if (treasureDisp.itemId == this.m_apiHelperEquip.equipItemId)
                {
                    treasureDisp.EquipState = EquipStates.CURRENT;
                }
                else
                {
                    treasureDisp.EquipState = EquipStates.NONE;
                }
            }
        }

        // ------------------------------
        // 確認ダイアログ
        // ------------------------------
        void RequestCheckDialog(int itemId)
        {
            // Only one dialog can be open; further presses are ignored until it closes.
            if (m_checkDialog != null)
            {
                return;
            }

            m_checkDialog = new MessageDialog_IgnoreBackKey("牌カラーを切り換えますか？", MessageDialog.ButtonType.OK, MessageDialog.ButtonType.Cancel);

            // The dialog is disposed and cleared before the equip request, so another button can
            // open a new dialog right away; Cancel only closes it.
            m_checkDialog.OnPush.AddOnceEventListener((MessageDialog.ButtonType btn) =>
            {
                m_checkDialog.Dispose();
                m_checkDialog = null;

                if (btn == MessageDialog.ButtonType.OK)
                {
                    m_apiHelperEquip.RequestUpdateEquipPaiColor(itemId, OnReciveUpdateEquip);
                }
            });
        }
        private void OnReciveUpdateEquip(bool success)
        {
            if (IsShutDowned())
            {
                return;
            }

            if (success)
            {
                // Reads the id the helper committed after the server accepted the change; a
                // non-zero id needs a second request to get its pai color id, while 0 stores 0
                // without a request.
                uint id = m_apiHelperEquip.equipItemId;
                if (id != 0)
                {
                    m_apiHelperPaiColorId.Request(id, OnReciveGetPaiColorId);
                }
                else
                {
                    OnReciveGetPaiColorId(true, 0);
                }
            }
            else
            {
                // 通信失敗
                OnFaildEquipMessage();
            }
        }
        private void OnReciveGetPaiColorId(bool success, int paicolorId)
        {
            if (IsShutDowned())
            {
                return;
            }
            if (success)
            {
                // 通信成功
                MJM.UserDataManager.SetData(MJM.UserDataType.PaiColorID, paicolorId);

                // 装備したときのSE
                SoundManager.requestSceneSE(SoundDefines.MENU_SE_EQUIP_DECIDED);

                // アイコンの表示を更新
                refleshEquipIcons();
            }
            else
            {
                // 通信失敗
                OnFaildEquipMessage();
            }
        }
        private void OnFaildEquipMessage()
        {
            // The warning is shown through ItemDispUtil with a value of 2.0f.
            ItemDispUtil.requestWarnMessage("装備変更に失敗しました", 2.0f);
        }

        /// <summary>
        /// True once OnExitPage has run, since it clears the loader and both helpers, or when the
        /// loader reports shutdown or m_bg_auth is null; every async callback returns early when
        /// this is true.
        /// </summary>
        bool IsShutDowned()
        {
            return
                m_loader == null ||
                m_loader.IsShutDowned ||
                m_bg_auth == null ||
                m_apiHelperEquip == null ||
                m_apiHelperPaiColorId == null;

        }

        // 親クラスでは、サブウインドウを内包していないので、仮想関数を具体化していない
        public override void closeSubWindow()
        {
        }
    }
}
