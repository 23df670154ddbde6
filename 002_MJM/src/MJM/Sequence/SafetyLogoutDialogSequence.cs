/*
 * Runs emergency logout as two sequences. SafetyLogoutDialogSequence shows a SafetyLogoutDialog on
 * entry, reports finished once its button is pushed, disposes the dialog on exit and hands over to
 * SafetyLogoutSequence. That sequence finds the current scene from its parent manager, runs that
 * scene's cleanup, then the shared cleanup, then clears the recorded exceptions. It reports
 * finished at once and loads the Login scene unless the parent is the login manager.
 */
namespace MJM.Sequence {
    using System;
    using System.Diagnostics.CodeAnalysis;
    using Casino;
    using Game;
    using Replay;

    /// <summary>緊急ログアウト matchingUtil_connectServerを参考</summary>
    public class SafetyLogoutDialogSequence<T> : SequenceBase<T> where T : SequenceManager<T> {
        /// <summary>ダイアログ表示用</summary>
        private SafetyLogoutDialog dialog;
        private string message;
        private bool isFinish;

        public SafetyLogoutDialogSequence(string message, T parent)
            : base(parent) {
            this.message = message;
        }

        #region implement function

        public override void OnEntry() {
            base.OnEntry();

            // The null check stops a repeated entry from creating a second dialog and taking the
            // lock again.
            if (dialog == null) {
                dialog = new SafetyLogoutDialog(this.message);
                dialog.OnPush.AddOnceEventListener((bSender) => {
                    this.isFinish = true;
                });
            }
        }

        public override void OnExit() {
            base.OnExit();

            // Disposing through the IDisposable cast runs SafetyLogoutDialog's explicit Dispose,
            // which releases the dialog lock. Setting the field to null lets a later entry build a
            // new dialog.
            if (dialog != null) {
                ((IDisposable)dialog).Dispose();
                dialog = null;
            }
        }

        public override sealed bool IsFinish() { return this.isFinish; }
        public override sealed SequenceBase<T> CreateNextSequence() { return new SafetyLogoutSequence<T>(parent); }

        #endregion
    }

    /// <summary>緊急ログアウト共通処理</summary>
    internal sealed class SafetyLogoutSequence<T> : SequenceBase<T> where T : SequenceManager<T> {
        public SafetyLogoutSequence(T parent) : base(parent) { }

        #region implement functtion

        public override SequenceBase<T> CreateNextSequence() {
            // Login画面の場合は遷移しない
            if (this.parent is LoginSequenceManager) {
                return null;
            }
            else {
                return new LoadLevelSequence<T>( SceneName.Login, parent);
            }
        }

        public override bool IsFinish() { return true; }

        #endregion

        public override void OnEntry() {
            base.OnEntry();

            SceneName? currentScene = null;
            try {
                // Any failure here, such as a manager type with no SceneName, leaves currentScene
                // null, so only the common cleanup runs.
                currentScene = SceneNameUtil.GetSceneName(this.parent);
            } catch {
            }

            if (currentScene != null) {
                // 各画面別の処理
                try {
                    // Scene cleanup and common cleanup sit in separate try blocks, so a throw in a
                    // scene step still lets the common cleanup run. SceneName values without a
                    // case here, such as TimeToSpinRush and TimeToSpinExtreme, get no
                    // scene-specific step.
                    switch (currentScene.Value) {
                        case SceneName.Login: leaveLoginScene(); break;
                        case SceneName.Regist: leaveRegistScene(); break;
                        case SceneName.Menu: leaveMenuScene(); break;
                        case SceneName.Matching: leaveMatchingScene(); break;
                        case SceneName.Game: leaveGameScene(); break;
                        case SceneName.Result: leaveResultScene(); break;
                        case SceneName.TimeToSpinDouble:
                        case SceneName.TimeToSpinWild:
                        case SceneName.JokersDouble:
                        case SceneName.JokersWild:
                        case SceneName.SelnolixGame:
                            leaveCasinoScene(currentScene.Value);
                            break;
                        case SceneName.Boot:
                            break;
                    }
                }
                catch {
                }
            }
            
            //共通事後処理
            try {
                // This runs even when the scene lookup failed. The ClearExceptions call after it
                // is outside any try, so a throw there reaches the caller.
                this.leaveCommonScene();
            }
            catch {
            }

            // ExceptionExportMonoBehaviourBaseのerrorExportsを空にする
            ExceptionExportMonoBehaviourBase.ClearExceptions();
        }

        #region 各シーン別終了処理
        private void leaveLoginScene() {
        }

        private void leaveRegistScene() {
        }

        private void leaveMenuScene() {
            var manager = this.parent as MenuSequenceManager;
            if (manager != null) {
                manager.Clear();
            }
        }

        private void leaveMatchingScene() {
            Matching.MatchingAEManager.Reset();
        }

        private void leaveGameScene() {
            // アニメーション削除
            DraveBex.FileSets.GAME.JUJU.Unload();
            DraveBex.FileSets.GAME.YAKU.Unload();

            // DispSetting削除
            DispManager.onGameEnd();

            // ゲームデータ保存
            LeaveGameSceneSequenceBase.SaveRankTenbou(MJM.PlayCertify.Util.getErrorGameFileName(Network.NetworkSessionManager.sessionData.LoginID));
        }

        private void leaveResultScene() {
        }

        /// <summary>sceneに応じたアニメーション削除処理</summary>
        private void leaveCasinoScene(SceneName scene) {
            // SceneName依存なしで共通削除
            DraveBex.FileSets.CASINO.CASINO_SLOT.Unload();
            DraveBex.FileSets.CASINO.CASINO_MENU.Unload();
            DraveBex.FileSets.CASINO.CASINO_CMN.Unload();
        }
        #endregion

        [SuppressMessage( "Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes" , Justification = "非正常系" )]
        private void leaveCommonScene() {
            // PlayAuth画面共通処理
            {
                // The steps in this block are not guarded one by one. The only catch is around the
                // whole call in OnEntry, so one step that throws skips all the steps after it.
                Global.BottomBar.IsVisible = true;
                Global.StatusBar.IsFull = true;

                // ダイアログキャンセル処理
                SequenceAuthController.SkipManager.SkipEnd();

                // プレイ認証用Disableボタン削除
                Global.BottomBar.ButtonManager.RemoveAll();

                // アップロード
                Network.ApplicationServerAPI.RemoveFinishedUploads();

                // アバター
                Avatar.AvatarUtil.Reset();

                // WebView
                WebView.DisposeAll();

                // 練習モードをOFF
                TrainingMode.TrainingMode.ExitTrainingMode();

                // タス自殺確認用
                MenuSequenceManager.LastAutholizedGame = MenuSequenceManager.LastPlayAutholizedGameType.NONE;

				BribeVex.SpAPI.FinishCommandManager();

				// フリー退席イベント削除(プレイ認証確認が終わっていない状態で通信断になったとき用)
				BribeVex.SpAPI.DelPushDisconnectErrButton(false);

				// Sphigo.
				BribeVex.SpAPI.Finish(false);

				// ネットワーク対戦でない.
				BribeVex.SpAPI.SetVsNetwork(false);
            }
        }
    }
}
