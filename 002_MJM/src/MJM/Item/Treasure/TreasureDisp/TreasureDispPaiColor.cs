/*
 * Shows a mahjong tile item whose back-colour variant has to be fetched from the application
 * server before the icon can appear. APIHelper_PaiColorId sends the request for an item id, parses
 * the reply body as an integer id, and passes (success, id) to a single stored callback.
 * TreasureDispPaiColor picks its composition from the default flag. LoadItemIconType then masks
 * the icon and shows the wait counter, and sends the request. On success it switches the PAI_TYPE
 * layer to the child named COLOR plus the two-digit id, and unmasks. Default items are ready at
 * construction and skip the request. Dispose sets a flag that makes late replies be ignored.
 */
using System;
using UnityEngine;

namespace MJM.Item.Treasure.TreasureDisp
{
    // 牌の裏色取得API用
    // LoadItemIconType関数で使います
    class APIHelper_PaiColorId
    {
        /// <summary>
        /// paicolorId is 0 whenever success is false.
        /// </summary>
        public delegate void ReceivePaiColorId(bool success, int paicolorId);

        /// <summary>
        /// Holds only the most recent callback. It is cleared after use, so one reply invokes it at
        /// most once.
        /// </summary>
        ReceivePaiColorId _onReceive;

        public APIHelper_PaiColorId()
        {
            this.isLoading = false;
            this.isLoaded = false;
            this._onReceive = null;
        }

        public bool isLoading
        {
            get;
            private set;
        }

        public bool isLoaded
        {
            get;
            private set;
        }

        /// <summary>
        /// Each call replaces the stored callback, so if two requests overlap, the first reply goes
        /// to the latest callback and clears it, and the second reply is dropped.
        /// </summary>
        public void Request(uint itemId, ReceivePaiColorId onReceive) 
        {
            if (onReceive == null)
            {
                // 通知するデリゲート関数が空の場合は通知の必要はないと判断して、リクエスト処理を実行しません
                return;
            }

            // The callback is stored before the request is sent, so the reply handler can find it.
            this._onReceive = onReceive;

            // These stay in this state until OnReceivePaiColor runs.
            this.isLoading = true;
            this.isLoaded = false;

            MJM.Network.ApplicationServerAPI.RequestDownloadPaiColorInfo(itemId, this.OnReceivePaiColor);
        }

        /// <summary>
        /// Success needs the transport to succeed, HTTP 200, and a non-empty body that parses as
        /// Int32. For example, body "7" gives (true, 7). Body "abc" gives (false, 0), because
        /// TryParse sets the out value to 0 when it fails. A 404 reply gives (false, 0).
        /// </summary>
        void OnReceivePaiColor(bool success, System.Net.HttpStatusCode statusCode, string contentText) 
        {
            // The flags change even on failure, so isLoaded means a reply arrived, not that it
            // succeeded.
            this.isLoading = false;
            this.isLoaded = true;

            int resultPaiColorId = 0;
            if (success && statusCode == System.Net.HttpStatusCode.OK && !String.IsNullOrEmpty(contentText) )
            {
                if (!Int32.TryParse(contentText, out resultPaiColorId))
                {
                    success = false;
                }
            }
            else
            {
                success = false;
                resultPaiColorId = 0;
            }

            if (this._onReceive != null)
            {
                this._onReceive(success, resultPaiColorId);
            }
            this._onReceive = null;
        }


    }

    /// <summary>
    /// Tile item display. Apart from default items, IsReady stays false until a successful colour
    /// lookup.
    /// </summary>
    class TreasureDispPaiColor : Impl.TreasureDispBase
    {
        public delegate void OnReadyCall(bool success);

        /// <summary>
        /// The key sent to the server for the colour lookup.
        /// </summary>
        public readonly uint itemId;

        /// <summary>
        /// PAI_TYPE is the parent layer. COLOR is the prefix of its per-colour child layers, and
        /// RESTORE is the child used when SetItemIconType is asked to restore.
        /// </summary>
        readonly static string LAYER_NAME_PAI_TYPE = "PAI_TYPE";
        readonly static string LAYER_NAME_RESTORE = "RESTORE";
        readonly static string LAYER_NAME_PAI_URA = "COLOR";

        /// <summary>
        /// Backing field for IsReady. It is cleared by OnPreparing and set by OnReady.
        /// </summary>
        bool _isReady;

        /// <summary>
        /// The PAI_TYPE layer, looked up on first use and cached here.
        /// </summary>
        AE.ILayer _layer;
        APIHelper_PaiColorId _apiHelper;
        OnReadyCall _onReadyCall;

        public TreasureDispPaiColor(ItemHeader itemHeader,
                                    bool isDefault,
                                    int priority,
                                    AEAuthScreenManager aeManager)
            : base(itemHeader.NameJP,
                   RarityToCompName(itemHeader.Rarity, isDefault),
                   priority, aeManager)
        {
            this.isDisposed = false;

            this._apiHelper = new APIHelper_PaiColorId();

            this.itemId = itemHeader.ID;

            this.IsDefaultItem = isDefault;

            // The rarity is always set to Uncommon, whatever the header says.
            this.ItemRarity = MJM.Item.ItemRarity.Uncommon;

            SetPriceVisible(false);

            // Default items need no server lookup, so they are marked ready here. Other items stay
            // not ready until LoadItemIconType succeeds.
            if (this.IsDefaultItem)
            {
                this.OnReady();
                return;
            }
        }

        public TreasureDispPaiColor(ItemHeader itemHeader,
                                    int priority,
                                    AEAuthScreenManager aeManager)
            : this(itemHeader, false, priority, aeManager)
        {
        }

        /// <summary>
        /// Resolves the screen manager from the AEScreens value, then runs the main constructor.
        /// </summary>
        public TreasureDispPaiColor(ItemHeader itemHeader, bool isDefault, int priority, DraveBex.AEScreens aeScreens)
            :this(itemHeader, isDefault, priority, DraveBex.AEFunctions.GetAEManager(aeScreens))
        {

        }

        public TreasureDispPaiColor(ItemHeader itemHeader, int priority, DraveBex.AEScreens aeScreens)
            : this(itemHeader, false, priority, aeScreens)
        {

        }

        #region Dispose_ functions

        public bool isDisposed { get; private set; }

        public override bool IsReady
        {
            get { return this._isReady; }
        }

        /// <summary>
        /// Each entry point checks isDisposed, so after this call, loads and replies that are still
        /// in progress do nothing.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            // dispose
            this._layer = null;
            this._apiHelper = null;
            this._onReadyCall = null;

            this.isDisposed = true;
        }

        #endregion

        // 牌の画像を取得するには少し特殊な事情があります
        // 牌は裏と表の模様が可能なため、今持っている牌を取得するのは少しめんどくさいです

        public void LoadItemIconType(OnReadyCall onReadyCall)
        {
            // A disposed display reports failure at once and sends no request.
            if (this.isDisposed)
            {
                if (onReadyCall != null)
                {
                    onReadyCall(false);
                }
                return;
            }

            // A default item is already ready, so success is reported at once and no request is
            // sent.
            if (this.IsDefaultItem)
            {
                if (onReadyCall != null)
                {
                    onReadyCall(true);
                }
                return;
            }

            // Replaced on each call, so only the most recent caller is notified.
            this._onReadyCall = onReadyCall;

            // Masks the icon and shows the wait counter while the reply is pending.
            this.OnPreparing();

            this._apiHelper.Request(this.itemId, OnReciveLoadedItemIcon);
        }

        /// <summary>
        /// On failure the display stays in its preparing state, masked with the wait counter
        /// showing, and the caller is told false.
        /// </summary>
        void OnReciveLoadedItemIcon(bool success, int paicolorId)
        {
            if (this.isDisposed)
            {
                return;
            }

            if (success)
            {
                this.SetItemIconType(paicolorId);
                this.OnReady();
            }
            else
            {
                // NOTHING
            }

            if (this._onReadyCall != null)
            {
                this._onReadyCall(success);
            }
        }

        /// <summary>
        /// The default flag wins. Each listed rarity maps to PAI_UNCOMMON, and any other value
        /// falls back to PAI_DEFAULT.
        /// </summary>
        static string RarityToCompName(ItemRarity itemRarity, bool isDefault)
        {
            // デフォルトの時
            if (isDefault)
            {
                return DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.PAI_DEFAULT;
            }

            switch (itemRarity)
            {
                case MJM.Item.ItemRarity.Common: return DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.PAI_UNCOMMON;
                case MJM.Item.ItemRarity.Uncommon: return DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.PAI_UNCOMMON;
                case MJM.Item.ItemRarity.Rare: return DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.PAI_UNCOMMON;
                case MJM.Item.ItemRarity.SuperRare: return DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.PAI_UNCOMMON;
                default: return DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.PAI_DEFAULT;
            }
        }

        #region texture_ functions
        /// <summary>
        /// The reverse of OnPreparing: it hides the mask and the wait counter, shows the icon layer
        /// and marks the display ready.
        /// </summary>
        void OnReady()
        {
            this.ToggleMask(false);
            this.ToggleWaitCounter(false);
            this.ToggleIcon(true);

            this._isReady = true;
        }

        void OnPreparing()
        {
            this.ToggleMask(true);
            this.ToggleWaitCounter(true);
            this.ToggleIcon(false);

            this._isReady = false;
        }

        /// <summary>
        /// Builds the child name with the D2 format. For example, id 3 gives "COLOR03" and id 12
        /// gives "COLOR12"; ids over 99 keep all their digits, so 123 gives "COLOR123".
        /// </summary>
        void SetItemIconType(int paicolorId, bool isRestore = false)
        {
            if (this.isDisposed)
            {
                return;
            }

            // If the layer is missing, nothing changes. _layer stays null, so the next call looks
            // it up again.
            if (this._layer == null)
            {
                this._layer = this.comp.FindLayerByName(LAYER_NAME_PAI_TYPE);
                if (this._layer == null)
                {
                    // レイヤが見つからないので、処理を抜けます
                    return;
                }
            }

            if (isRestore)
            {
                this.visibleSwitch(this._layer, LAYER_NAME_RESTORE, true);
            }
            else
            {
                // 裏色ID
                string layer_name = String.Format("{0}{1:D2}", LAYER_NAME_PAI_URA, paicolorId);

                this.visibleSwitch(this._layer, layer_name, true);
            }
        }

        /// <summary>
        /// 汎用表示プロパティのテクスチャ表示を on/off します
        /// </summary>
        /// <param name="isVisible"></param>
        void ToggleIcon(bool isVisible)
        {
            if (this.isDisposed)
            {
                return;
            }

            if (this._layer == null)
            {
                this._layer = this.comp.FindLayerByName(LAYER_NAME_PAI_TYPE);
                if (this._layer == null)
                {
                    // レイヤが見つからないので、処理を抜けます
                    return;
                }
            }

            // Turns the whole PAI_TYPE layer on or off, not one colour child.
            this._layer.videoActive = isVisible;
        }

        #endregion texture_ functions
    }
}
