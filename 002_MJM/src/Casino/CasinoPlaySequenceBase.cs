/*
 * Shared base for casino play sequences. Derived classes decide when to finish and what comes
 * next, but a next sequence stored in the private next field overrides both. Each frame, OnUpdate
 * toggles the close notice and handles a pending logout with a reason-specific dialog. It also
 * holds a busy indicator while the casino API reconnects and shows a timeout dialog while the
 * manager's IsTimeout flag is set. Pressing OK on the logout, timeout or wifi dialog stores a move
 * to the login scene in next, which ends the sequence at the next IsFinish check.
 */
using MJM.Sequence;
using MJM.Casino;
using BribeVex;
using MJM.SystemUI;
using AE;
using UnityEngine;

namespace Casino {
	/// <summary>
	/// カジノのシーケンスの先頭
	/// </summary>
	abstract class CasinoPlaySequenceBase : SequenceBase<CasinoSequenceManager> {
        /// <summary>外部から指定された次のシーケンス</summary>
        SequenceBase<CasinoSequenceManager> next = null;

        /// <summary>終了時エラーダイアログ</summary>
        MessageDialog err_logout_dialog = null;
        /// <summary>
        /// Cached reference to TouchMaskForErrorDialog under TouchMaskCanvas. It is found on the
        /// first SelnoLix logout dialog and switched on and off with that dialog.
        /// </summary>
        UnityEngine.GameObject ref_selnolix_err_touch_mask = null;

        /// <summary>選択時間が戻るまでのダイアログ</summary>
        MessageDialog timeout_dialog = null;

        /// <summary>通信切断時のダイアログ</summary>
        MessageDialog wifi_dialog = null;

        /// <summary>
        /// Busy indicator held while the casino API reports a reconnect.
        /// </summary>
        BusyAuth busyAuth = null;

        public CasinoPlaySequenceBase( CasinoSequenceManager parent ) : base( parent ) {
        }

        /// <summary>
        /// シーケンスの作成
        /// </summary>
        /// <returns>次のシーケンス</returns>
        public sealed override SequenceBase<CasinoSequenceManager> CreateNextSequence() {

            // A stored next sequence takes priority over the derived choice.
            if ( this.next != null ) {
                //既に外部から次のシーケンスを搾れている場合
                return this.next;
            }
            else {
                return this.CreateNextSequence_Derived();
            }
        }
        /// <summary>
        /// Called only when no next sequence has been stored.
        /// </summary>
        public abstract SequenceBase<CasinoSequenceManager> CreateNextSequence_Derived();


        /// <summary>
        /// 終了できるか
        /// </summary>
        /// <returns>終了できる場合はtrue</returns>
        public sealed override bool IsFinish() {
            // A stored next sequence ends the sequence whatever the derived condition says.
            if ( this.next != null ) {
                return true;
            }
            else {
                return this.IsFinish_Derived();
            }
        }
        public abstract bool IsFinish_Derived();

        /// <summary>
        /// 入場時
        /// </summary>
        public override void OnEntry() {
            base.OnEntry();
        }

        /// <summary>
        /// 更新
        /// </summary>
        public override void OnUpdate() {
            base.OnUpdate();

            CasinoAPI casino_ = GlobalSceneManager.GetCasinoAPI();
            // Without a casino API none of the checks below run, so no dialog or busy indicator
            // changes on that frame.
            if (casino_ == null) {
                return;
            }

            CasinoAPI.spNoticeClose spNoticeClose = null;
            if ( casino_ != null ) {
                spNoticeClose = casino_.GetSpNoticeClose();
            }

            // The close plate is shown or hidden every frame to match whether a close notice is
            // present.
            if ( parent.CasinoCommonDisp != null ) {
                if ( spNoticeClose != null ) {
                    parent.CasinoCommonDisp.ActivateNoticeClosePlate();
                }
                else {
                    parent.CasinoCommonDisp.DeactivateNoticeClosePlate();
                }
            }


            //終了時エラーのチェック ---------------------------------------------
            CasinoAPI casino = GlobalSceneManager.GetCasinoAPI();

            if ( casino != null ) {
                CasinoAPI.spLogout logout = casino.GetSpLogout();
                if ( logout != null ) {
                    casino.DeleteSpLogout();

                    string message = string.Empty;
                    bool needDialog = false;
                    bool needLeave = false;

                    // Maps the reason to a dialog and a leave flag. NO_COUNT shows nothing.
                    // EXCEPTION shows a dialog and also stores the login-scene move at once, so
                    // the sequence ends without waiting for OK. The other listed reasons show a
                    // dialog and leave only after OK, and unlisted reasons change nothing.
                    switch ( logout.reason ) {
                        case CasinoAPI.Logoutreason.LO_REASON_CLOSE:
                            needDialog = true;
                            message = "まもなくメンテナンスを行いますので\nゲームを終了します";
                            break;
                        case CasinoAPI.Logoutreason.LO_REASON_NONE:
                        case CasinoAPI.Logoutreason.LO_REASON_ERROR:
                            needDialog = true;
                            message = "エラーが発生しました\nタイトルへ戻ります";
                            break;
                        case CasinoAPI.Logoutreason.LO_REASON_EXCEPTION:
                            needDialog = true;
                            needLeave = true;
                            message = "エラーが発生しました\nタイトルへ戻ります";
                            break;
                        case CasinoAPI.Logoutreason.LO_REASON_LIMIT:
                            needDialog = true;
                            message = "一定時間が経過したので\nタイトルへ戻ります";
                            break;
                        case CasinoAPI.Logoutreason.LO_REASON_NO_COUNT:
                            needDialog = false;
                            break;
                        case CasinoAPI.Logoutreason.LO_REASON_TIMEOUT:
                            needDialog = true;
                            message = "サーバと通信できません";
                            break;
                    }

                    if ( needDialog ) {
                        // For every reason that shows a dialog, the casino game manager is deleted
                        // before the dialog is created.
                        GlobalSceneManager.DeleteCasinoGameManager();
                        createErrLogoutDialog(message);
                    }
                    if ( needLeave ) {
                        this.next = new LeaveCasinoSceneSequence( MJM.SceneName.Login, this.parent );
                    }
                }
            }

            // エラーのチェック
            if ( casino != null ) {
                // RequestBusyAuth and DeleteBusyAuth both allow repeated calls, so calling one of
                // them every frame keeps at most one indicator.
                if ( casino.IsReconnectNow() ) {
                    this.RequestBusyAuth();
                }
                else {
                    this.DeleteBusyAuth();
                }
            }

            // Checked every frame; CreateTimeoutDialog builds only one dialog while one exists.
            if ( this.parent.IsTimeout ) {
                this.CreateTimeoutDialog();
            }
        }

        /// <summary>
        /// Only the first logout dialog is shown; a later message that arrives while one is open is
        /// dropped.
        /// </summary>
        private void createErrLogoutDialog(string in_message) {
            // エラー
            // エラードウコクダイアログ
            if ( this.err_logout_dialog == null ) {
                this.err_logout_dialog = new MJM.SystemUI.MessageDialog( in_message, MJM.SystemUI.MessageDialog.ButtonType.OK );
                this.err_logout_dialog.OnPush.AddOnceEventListener( ( sender ) => {
                    // disposeErrLogoutDialog returns true only if the dialog still existed, so the
                    // move to the login scene is stored at most once per dialog.
                    if ( this.disposeErrLogoutDialog() ) {
                        //遷移させる
                        this.next = new LeaveCasinoSceneSequence( MJM.SceneName.Login, this.parent );
                    }
                } );

                if ( this.parent.GameRule.Game == MJM.Casino.CasinoGame.SelnoLix ) {
                    // The mask lookup is cached. The mask is shown only for SelnoLix and hidden again
                    // in disposeErrLogoutDialog.
                    if ( this.ref_selnolix_err_touch_mask == null ) {
                        UnityEngine.GameObject touch_mask_canvas = GameObject.Find( "TouchMaskCanvas" );
                        if ( touch_mask_canvas != null ) {
                            Transform touch_mask_for_error_dialog = touch_mask_canvas.transform.Find( "TouchMaskForErrorDialog" );
                            if ( touch_mask_for_error_dialog != null ) {
                                this.ref_selnolix_err_touch_mask = touch_mask_for_error_dialog.gameObject;
                            }
                        }
                    }
                    if ( this.ref_selnolix_err_touch_mask != null ) {
                        this.ref_selnolix_err_touch_mask.SetActive(true);
                    }
                }
            }
        }
        /// <summary>
        /// Hides the touch mask even when no dialog exists, and returns whether a dialog was
        /// actually disposed.
        /// </summary>
        private bool disposeErrLogoutDialog() {
            if ( this.ref_selnolix_err_touch_mask != null ) {
                this.ref_selnolix_err_touch_mask.SetActive( false );
            }
            if ( this.err_logout_dialog != null ) {
                this.err_logout_dialog.Dispose(); this.err_logout_dialog = null;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 時間切れエラーモード投下
        /// </summary>
        public void CreateTimeoutDialog() {
            // Called every frame while IsTimeout is set; the null check keeps a single dialog, and
            // its OK leads to the login scene.
            if ( this.timeout_dialog == null ) {
                string message = string.Empty;
                message = "サーバと通信できません";
                this.timeout_dialog = new MJM.SystemUI.MessageDialog( message, MJM.SystemUI.MessageDialog.ButtonType.OK );
                this.timeout_dialog.OnPush.AddOnceEventListener( ( sender ) => {
                    if ( this.disposeTimeoutDialog() ) {
                        //遷移させる
                        this.next = new LeaveCasinoSceneSequence( MJM.SceneName.Login, this.parent );
                    }
                } );
            }
        }
        /// <summary>
        /// Returns false when the dialog is already gone, so OK and OnExit never both act on it.
        /// </summary>
        private bool disposeTimeoutDialog() {
            if ( this.timeout_dialog != null ) {
                this.timeout_dialog.Dispose(); this.timeout_dialog = null;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 通信がおかしい問い合わせエラーモード投下
        /// </summary>
        public void CreateWifiDialog() {
            // Public so that BetMenu can call it on an address lookup error. It follows the same
            // single-dialog rule and login-scene exit as the timeout dialog.
            if (this.wifi_dialog == null)
            {
                string message = string.Empty;
                message = "通信状態が不安定になっています。\n通信環境を確認して下さい。";
                this.wifi_dialog = new MJM.SystemUI.MessageDialog(message, MJM.SystemUI.MessageDialog.ButtonType.OK);
                this.wifi_dialog.OnPush.AddOnceEventListener((sender) =>
                {
                    if (this.disposeWifiDialog())
                    {
                        //遷移させる
                        this.next = new LeaveCasinoSceneSequence(MJM.SceneName.Login, this.parent);
                    }
                });
            }
        }
        private bool disposeWifiDialog() {
            if ( this.wifi_dialog != null ) {
                this.wifi_dialog.Dispose(); this.wifi_dialog = null;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Creates an indicator only if none is held, unlike BetMenu's requestBusyAuth, which
        /// replaces the one it holds.
        /// </summary>
        protected void RequestBusyAuth() {
            if ( this.busyAuth == null ) {
                this.busyAuth = new BusyAuth("RECONNECT", true);
            }
        }
        protected void DeleteBusyAuth() {
            if ( this.busyAuth != null ) {
                this.busyAuth.Dispose(); this.busyAuth = null;
            }
        }

        /// <summary>
        /// 退場時
        /// </summary>
        public override void OnExit() {
            // After the base exit, releases the reconnect indicator and the timeout and wifi
            // dialogs.
            base.OnExit();

            this.DeleteBusyAuth();
            
            this.disposeTimeoutDialog();
            this.disposeWifiDialog();

        }
	}
}
