/*
 * Shows the property window for one card item and runs the server requests behind its equip,
 * unequip and discard buttons. The constructor builds buttons from the PropertyArgs it receives,
 * switches the player window to card-equip mode and registers itself as the current property
 * window; OnDispose reverses those steps. Each request runs as a coroutine on GlobalSceneManager:
 * it holds a BusyAuth, shows a loading effect, sends the request and polls every frame until the
 * matching callback moves a RequestStatus field out of Waiting. Callbacks warn on failure;
 * afterwards the coroutine closes the window and clears the ItemEquipUtil flag that the button
 * handler set.
 */
using MJM.CardItem;
using MJM.Item;
using MJM.Network.UserCustomize;
using MJM.SystemUI;
using System.Collections;
using System.Net;

namespace Menu.Item
{
    /// <summary>
    /// カードプロパティウィンドウ
    /// </summary>
    public class CardPropertyWindow : PropertyWindowBase
    {
        /// <summary>
        /// リクエストの状態
        /// </summary>
        private enum RequestStatus
        {
            /// <summary>
            /// 何もリクエストはしていない
            /// </summary>
            None,
            /// <summary>
            /// リクエスト送信中
            /// </summary>
            Waiting,
            /// <summary>
            /// リクエストが成功した
            /// </summary>
            Success,
            /// <summary>
            /// リクエストに失敗した
            /// </summary>
            Failed,
        }

        /// <summary>
        /// 装備リクエストの状態
        /// </summary>
        private RequestStatus m_equip_request_status;

        /// <summary>
        /// 破棄リクエストの状態
        /// </summary>
        private RequestStatus m_discard_request_status;

        /// <summary>
        /// 操作権限
        /// </summary>
        private MJM.SystemUI.BusyAuth m_busy_auth;

        /// <summary>
        /// 破棄確認メッセージダイアログ
        /// </summary>
        private MessageDialog m_discard_dialog;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CardPropertyWindow(PropertyArgs in_args)
            : base(in_args)
        {
            // Stores this window in the shared args as the submenu page before any content or
            // buttons are built.
            this.m_args.m_submenu_page = this;

            this.createMainContentFromPropertyArgs();
            this.createCloseButton();

            // At most one equip-related button is created: REMOVE_OK gives unequip, EQUIP_OK gives
            // equip, and FORBIDDEN and NONE give neither. So within one window, equipTask and
            // unequipTask are not both reachable, even though they share m_equip_request_status.
            switch (this.m_args.m_equip_mode)
            {
                case PropertyArgs.EquipMode.REMOVE_OK: { this.createUnequipButton(); break; }
                case PropertyArgs.EquipMode.EQUIP_OK: { this.createEquipButton(); break; }
                case PropertyArgs.EquipMode.FORBIDDEN: { break; }
                case PropertyArgs.EquipMode.NONE: { break; }
            }

            this.createMoveButton();

            CardItemHeader card = in_args.getCardItemHeader();
            // This zero price is only read when getCardRecyclePrice reports that a price exists. A
            // null card skips the lookup and leaves is_price_exist false, which sends control to
            // the discard branch.
            MedalExchangeShopPrice discard_price = new MedalExchangeShopPrice(0, 0, 0);
            bool is_price_exist = false;
            if(card != null)
            {
                is_price_exist = ItemEquipUtil.getCardRecyclePrice(card, out discard_price);
            }

            // Recycle is used when a price exists and createRecycleButton succeeds. Otherwise a
            // discard button is tried, and if that is refused too (window disposed or sell mode
            // not DISCARD), a gray recycle symbol is shown. Example: a card with a price whose
            // recycle button is refused still falls to the discard branch.
            if (is_price_exist && this.createRecycleButton())
            {
                if (this.m_args.m_disp_price && card != null)
                {
                    this.createRecyclePricePlate(discard_price);
                }
            }
            else
            {
                if (!this.createDiscardButton())
                {
                    this.createGrayRecycleSymbol();
                }
            }

            // Warningボタンは見た目だけ
            if (this.m_args.m_disp_warning_cannot_equip)
            {
                // The else-if gives the cannot-equip warning precedence, so only one warning
                // button appears when both flags are set.
                this.createMenuButton(MenuButtonType.WARNING_CARD_CANNOT_EQUIP);
            }
            else if (this.m_args.m_disp_warning_cannot_unequip)
            {
                this.createMenuButton(MenuButtonType.WARNING_CARD_CANNOT_UNEQUIP);
            }

            this.switchSystemButtonsTouchArea(false);

            // The player window keeps this display mode until OnDispose sets it back to DEFAULT.
            this.m_args.m_player_window.changeDispMode(PlayerInfoWindow.DispMode.FOR_CARD_EQUIP_MENU);

            // Paired with clearCurrentPropertyWindow in OnDispose.
            this.m_args.m_my_item_info.setCurrentPropertyWindow(this);
        }

        public void OnUpdate() { this.OnUpdateInner(); }
        public void OnDispose() {
            // Undoes the registration made at the end of the constructor before the inner content
            // is disposed and the display mode is restored.
            this.m_args.m_my_item_info.clearCurrentPropertyWindow();
            this.OnDisposeInner();
            this.m_args.m_player_window.changeDispMode(PlayerInfoWindow.DispMode.DEFAULT);
        }

        public override void recalcStatus()
        {
        }

        /// <summary>
        /// 装備ボタン
        /// </summary>
        private void createEquipButton()
        {
            AEWidget.LoopPushPauseMarkerButton button = this.createMenuButton(MenuButtonType.EQUIP);

            if (button != null)
            {
                // Guards run in order: the single-touch check, then the equip-change lock. Only
                // when both pass is IsChangingEquip raised and the request started.
                button.OnPush.AddEventListener((object sender) =>
                {
                    if (!ItemDispUtil.OnPushSingleTouchButton())
                    {
                        return;
                    }

                    if (ItemEquipUtil.IsEquipChangeForbidden())
                    {
                        // 装備変更できない状態
                        return;
                    }

                    // Set before the coroutine starts and cleared only at the end of equipTask, so
                    // the flag covers the whole request, including the wait for the server.
                    ItemEquipUtil.IsChangingEquip = true;

                    GlobalSceneManager.StartGlobalCoroutine(this.equipTask());

                    // The equip sound plays as soon as the coroutine is started, before the server
                    // answers.
                    SoundManager.requestSceneSE(Sound.SoundDefines.MENU_SE_EQUIP, SoundManager.SourceCategory.SE_2D);
                });
            }
        }

        /// <summary>
        /// 装備解除ボタン
        /// </summary>
        private void createUnequipButton()
        {
            AEWidget.LoopPushPauseMarkerButton button = this.createMenuButton(MenuButtonType.EQUIP_REMOVE);

            if (button != null)
            {
                // Same guard order as the equip button; the flag raised below is cleared at the
                // end of unequipTask.
                button.OnPush.AddEventListener((object sender) =>
                {
                    if (!ItemDispUtil.OnPushSingleTouchButton())
                    {
                        return;
                    }

                    if (ItemEquipUtil.IsEquipChangeForbidden())
                    {
                        // 装備変更できない状態
                        return;
                    }

                    ItemEquipUtil.IsChangingEquip = true;

                    GlobalSceneManager.StartGlobalCoroutine(this.unequipTask());

                    SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE1, SoundManager.SourceCategory.SE_2D);
                });
            }
        }

        private void removeUnequipButton()
        {
            this.removeMenuButton(MenuButtonType.EQUIP_REMOVE);
        }

        /// <summary>
        /// 破棄ボタン
        /// </summary>
        private bool createDiscardButton()
        {
            // Returning false here creates no button, and the constructor then shows the gray
            // recycle symbol instead.
            if (this.isDisposed())
            {
                return false;
            }

            if (this.m_args.m_sell_mode != PropertyArgs.SellMode.DISCARD)
            {
                return false;
            }

            AEWidget.LoopPushPauseMarkerButton button = this.createMenuButton(MenuButtonType.DESTROY);

            if (button != null)
            {
                button.OnPush.AddEventListener((object sender) =>
                {
                    if (!ItemDispUtil.OnPushSingleTouchButton())
                    {
                        return;
                    }

                    if (ItemEquipUtil.IsEquipChangeForbidden())
                    {
                        // 装備変更できない状態
                        return;
                    }

                    // Discard goes through a confirmation dialog instead of starting removeTask
                    // directly, and no flag is raised until OK is chosen.
                    this.requestDiscardDialog();
                });
            }
            // Reports true once both checks pass, whether or not createMenuButton returned a
            // button.
            return true;
        }

        private void removeDiscardButton()
        {
            this.removeMenuButton(MenuButtonType.DESTROY);
        }

        /// <summary>
        /// 装備切替リクエスト＆コールバック処理
        /// </summary>
        /// <returns>コルーチンイテレータ</returns>
        private IEnumerator equipTask()
        {
            // Releases a BusyAuth left over from an earlier task before this task creates its own.
            if(this.m_busy_auth != null)
            {
                this.m_busy_auth.Dispose();
            }

            // 受信待ちになったら、閉じボタンを無効にする
            this.switchSystemButtonsTouchArea(false);

            // The BusyAuth lives only for the wait loop; leaving the using block disposes it, and
            // the field is nulled afterwards.
            using (this.m_busy_auth = new MJM.SystemUI.BusyAuth("CardPropertyWindow.equipTask", true))
            {
                // Adds one loading effect, which onReceiveEquipCard removes on every branch.
                ItemDispUtil.addNowLoadingEffect(1);

                MJM.Network.ApplicationServerAPI.RequestEquipCard(
                    this.m_args.getCardUniqueID(), new ReceiveEquipCardCallback(this.onReceiveEquipCard));

                // Waiting is set after the request call. The loop below ends only when
                // onReceiveEquipCard writes Success or Failed; it has no timeout.
                this.m_equip_request_status = RequestStatus.Waiting;
                while (this.m_equip_request_status == RequestStatus.Waiting)
                {
                    yield return new UnityEngine.WaitForEndOfFrame();
                }
            }

            // 手前のウインドを閉じるように指定
            this.requestWindowDisappear();

            this.m_busy_auth = null;
            // The outcome is not read here; the window closes on both success and failure, and the
            // status is reset for the next request.
            this.m_equip_request_status = RequestStatus.None;

            // Clears the flag raised by the equip button handler.
            ItemEquipUtil.IsChangingEquip = false;
        }

        /// <summary>
        /// 装備リクエスト＆コールバック処理
        /// </summary>
        private void onReceiveEquipCard(bool success, HttpStatusCode statusCode, EquipCardResponseCode res)
        {
            // The decrement comes first, so the loading effect is removed whatever the outcome.
            ItemDispUtil.decNowLoadingEffect(1);

            // Three failure checks in order: transport failure, an HTTP status other than OK, then
            // a response code other than SUCCESS. Each sets Failed and shows the same warning for
            // 2.0 seconds.
            if(!success)
            {
                this.m_equip_request_status = RequestStatus.Failed;

                ItemDispUtil.requestWarnMessage("装着に失敗しました", 2.0f);
            }
            else if (statusCode != HttpStatusCode.OK)
            {
                this.m_equip_request_status = RequestStatus.Failed;

                ItemDispUtil.requestWarnMessage("装着に失敗しました", 2.0f);
            }
            else if (res != EquipCardResponseCode.SUCCESS)
            {
                this.m_equip_request_status = RequestStatus.Failed;

                ItemDispUtil.requestWarnMessage("装着に失敗しました", 2.0f);
            }
            else
            {
                // 装備を入れ替えたので、カード情報だけ差し替える
                this.m_args.m_player_window.ChangeEquipCardItem(this.m_args.getCardItemHeader());

                // Success is written before the page refresh runs; equipTask only sees it when it
                // resumes on a later frame.
                this.m_equip_request_status = RequestStatus.Success;

                // サーバ取得結果を元に、DMで所持済みをClearした結果を反映
                this.m_root.RequestPageReflesh = true;
                // The refresh request is raised and then processed at once, inside the callback.
                this.m_root.execRefleshPageIfRequested();
            }

        }

        /// <summary>
        /// 装備解除リクエスト＆コールバック処理
        /// </summary>
        /// <returns>コルーチンイテレータ</returns>
        private IEnumerator unequipTask()
        {
            if (this.m_busy_auth != null)
            {
                this.m_busy_auth.Dispose();
            }

            // 受信待ちになったら、閉じボタンを無効にする
            this.switchSystemButtonsTouchArea(false);

            using (this.m_busy_auth = new MJM.SystemUI.BusyAuth("CardPropertyWindow.unequipTask", true))
            {
                ItemDispUtil.addNowLoadingEffect(1);

                MJM.Network.ApplicationServerAPI.RequestReleaseCard(
                    this.m_args.getCardUniqueID(), new ReceiveReleaseCardCallback(this.onReceiveUnequipCard));

                this.m_equip_request_status = RequestStatus.Waiting;
                while (this.m_equip_request_status == RequestStatus.Waiting)
                {
                    yield return new UnityEngine.WaitForEndOfFrame();
                }
            }

            // 手前のウインドを閉じるように指定
            this.requestWindowDisappear();

            this.m_busy_auth = null;
            // Read before the reset on the next line, since after it the status is always None.
            bool is_released = this.m_equip_request_status == RequestStatus.Success;
            this.m_equip_request_status = RequestStatus.None;
            // This runs after the wait only when the release succeeded, so the player window keeps
            // the equipped card when the release failed.
            if (is_released)
            {
                this.m_args.m_player_window.ChangeEquipCardItem(null);
            }

            ItemEquipUtil.IsChangingEquip = false;
        }

        /// <summary>
        /// 装備解除リクエストのコールバック処理
        /// </summary>
        private void onReceiveUnequipCard(bool success, HttpStatusCode statusCode, ReleaseCardResponseCode res)
        {
            // Same three-step check as onReceiveEquipCard. On success, this callback does not
            // update the player window; unequipTask clears the equipped card after the wait.
            ItemDispUtil.decNowLoadingEffect(1);

            if (!success)
            {
                this.m_equip_request_status = RequestStatus.Failed;

                ItemDispUtil.requestWarnMessage("解除に失敗しました", 2.0f);
            }
            else if (statusCode != HttpStatusCode.OK)
            {
                this.m_equip_request_status = RequestStatus.Failed;

                ItemDispUtil.requestWarnMessage("解除に失敗しました", 2.0f);
            }
            else if (res != ReleaseCardResponseCode.SUCCESS)
            {
                this.m_equip_request_status = RequestStatus.Failed;

                ItemDispUtil.requestWarnMessage("解除に失敗しました", 2.0f);
            }
            else
            {
                this.m_equip_request_status = RequestStatus.Success;

                // サーバ取得結果を元に、DMで所持済みをClearした結果を反映
                this.m_root.RequestPageReflesh = true;
                this.m_root.execRefleshPageIfRequested();
            }
        }

        /// <summary>
        /// 破棄ダイアログを消去
        /// </summary>
        private void eraseDialog()
        {
            // Restores the system buttons paused by requestDiscardDialog; runs for both OK and
            // Cancel.
            this.reactiveSystemButtons();

            if (this.m_discard_dialog != null)
            {
                // Disposing the dialog and nulling the field lets requestDiscardDialog open a new
                // dialog next time.
                this.m_discard_dialog.Dispose();
                this.m_discard_dialog = null;
            }
        }

        /// <summary>
        /// 破棄ダイアログ
        /// </summary>
        protected void requestDiscardDialog()
        {
            // Only one confirmation dialog at a time; a push while one is open is ignored.
            if (this.m_discard_dialog != null)
            {
                return;
            }

            this.m_discard_dialog = new MessageDialog_IgnoreBackKey(
                "破棄しますか？",
                new MessageDialog.ButtonType[]{ MessageDialog.ButtonType.Cancel, MessageDialog.ButtonType.OK } );
            this.m_discard_dialog.OnPush.AddEventListener((MessageDialog.ButtonType btn) =>
            {
                if (btn == MessageDialog.ButtonType.OK)
                {
                    // Raised before removeTask starts; removeTask clears it at its end.
                    ItemEquipUtil.IsDiscardingItem = true;

                    GlobalSceneManager.StartGlobalCoroutine(this.removeTask());

                    SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D);
                }

                // Runs after any button, so choosing OK both starts removeTask and closes the
                // dialog in the same push.
                this.eraseDialog();
            });

            // The system buttons stay paused while the dialog is open, until eraseDialog
            // reactivates them.
            this.pauseSystemButtons();
        }

        /// <summary>
        /// 破棄リクエスト＆コールバック処理
        /// </summary>
        /// <returns>コルーチンイテレータ</returns>
        private IEnumerator removeTask()
        {
            // Uses the same BusyAuth handling and polling as equipTask, but on
            // m_discard_request_status, so a discard keeps its own status apart from equip and
            // unequip.
            if (this.m_busy_auth != null)
            {
                this.m_busy_auth.Dispose();
            }

            // 受信待ちになったら、閉じボタンを無効にする
            this.switchSystemButtonsTouchArea(false);

            using (this.m_busy_auth = new MJM.SystemUI.BusyAuth("CardPropertyWindow.removeTask", true))
            {
                ItemDispUtil.addNowLoadingEffect(1);

                MJM.Network.ApplicationServerAPI.RequestDiscardCard(
                    this.m_args.getCardUniqueID(), new ReceiveDiscardCardCallback(this.onReceiveDiscardCard));

                this.m_discard_request_status = RequestStatus.Waiting;
                while (this.m_discard_request_status == RequestStatus.Waiting)
                {
                    yield return new UnityEngine.WaitForEndOfFrame();
                }
            }

            this.m_busy_auth = null;
            // The result is captured before the status is reset to None.
            bool is_discarded = this.m_discard_request_status == RequestStatus.Success;
            this.m_discard_request_status = RequestStatus.None;

            // サーバ取得結果を元に、DMで所持済みをClearした結果を反映
            this.m_root.RequestPageReflesh = true;
            // Unlike equip and unequip, the page refresh runs here after the wait, on both success
            // and failure, rather than in the callback.
            this.m_root.execRefleshPageIfRequested();

            // 手前のウインドを閉じるように指定
            this.requestWindowDisappear();

            if (is_discarded)
            {
                // Only a successful discard tells the player window to drop the card; the window
                // still closes when the discard fails.
                this.m_args.m_player_window.OnDiscardCardItem(this.m_args.getCardItemHeader());
            }

            // Clears the flag raised when OK was chosen in the discard dialog.
            ItemEquipUtil.IsDiscardingItem = false;
        }

        /// <summary>
        /// 破棄リクエストのコールバック処理
        /// </summary>
        private void onReceiveDiscardCard(bool success, HttpStatusCode statusCode, DiscardCardResponseCode res)
        {
            // Matches the single loading effect added in removeTask.
            ItemDispUtil.decNowLoadingEffect(1);

            if (!success)
            {
                this.m_discard_request_status = RequestStatus.Failed;

                ItemDispUtil.requestWarnMessage("破棄に失敗しました", 2.0f);
            }
            else if (statusCode != HttpStatusCode.OK)
            {
                this.m_discard_request_status = RequestStatus.Failed;

                ItemDispUtil.requestWarnMessage("破棄に失敗しました", 2.0f);
            }
            else if (res != DiscardCardResponseCode.SUCCESS)
            {
                this.m_discard_request_status = RequestStatus.Failed;

                ItemDispUtil.requestWarnMessage("破棄に失敗しました", 2.0f);
            }
            else
            {
                // The sold sound plays only on success, from the callback, before removeTask
                // resumes.
                SoundManager.requestSceneSE(Sound.SoundDefines.MENU_SE_ITEM_SOLD, SoundManager.SourceCategory.SE_2D);

                this.m_discard_request_status = RequestStatus.Success;
            }
        }
    }
}
