/*
 * Recovers a casino game that was interrupted before login, as a chain of login sequences that
 * each decide their successor. StartCasinoRecoverySequence.Create turns the post-login status into
 * a CasinoRecoveryData and routes it. A ready status cancels the play on the application server,
 * and an end status ends it. Any other status logs into the casino game server, falling back to a
 * server-side play recovery that may end, reset or fail. Each step is finished once IsFinish is
 * true, and then CreateNextSequence returns the next step. Steps share the recovery data and one
 * BusyAuth through the copying constructor, and ExitCasinoRecoverySequence picks the final scene.
 */
using System.Collections.Generic;
using DraveBex;
using DraveBex.FileManage;
using MJM;
using MJM.Casino;
using MJM.Network;
using MJM.Network.CasinoPlay;
using MJM.Network.Login;
using MJM.SystemUI;
using BribeVex;

namespace Login
{
    /// <summary>
    /// Immutable bundle of what recovery needs, built only through the three factories below, each
    /// of which fixes LoginStatus; fields a status does not use keep the constructor defaults
    /// (null, 0, CasinoGame.Slot).
    /// </summary>
    internal class CasinoRecoveryData
    {
        public readonly PostLoginStatusCode LoginStatus;
        public readonly string AuthKey;
        public readonly string MatchingServerHost;
        public readonly uint DistKey;
        public readonly uint RoomKey;
        public readonly uint WeekKey;
        public readonly uint BootID;
        public readonly CasinoGame GameID;

        /// <summary>
        /// Private, so callers must go through a factory and cannot pair a status with fields it
        /// does not use.
        /// </summary>
        private CasinoRecoveryData(PostLoginStatusCode stat, string key=null, string host=null, uint dist=0, uint room=0, uint week=0, uint boot=0, CasinoGame game=CasinoGame.Slot)
        {
            LoginStatus = stat;
            AuthKey = key;
            MatchingServerHost = host;
            DistKey = dist;
            RoomKey = room;
            WeekKey = week;
            BootID = boot;
            GameID = game;
        }

        public static CasinoRecoveryData CreatePlayCasinoReadyData()
        {
            // A ready status carries no auth key or server data, because the cancel step sends
            // none.
            return new CasinoRecoveryData(PostLoginStatusCode.OK_PLAY_CASINO_READY);
        }

        public static CasinoRecoveryData CreatePlayCasinoNowData(string authKey, string msHost, uint dist, uint room, uint week, uint boot, CasinoGame game)
        {
            return new CasinoRecoveryData(PostLoginStatusCode.OK_PLAY_CASINO_NOW, authKey, msHost, dist, room, week, boot, game);
        }

        public static CasinoRecoveryData CreatePlayCasinoEndData(string authKey)
        {
            // Only AuthKey is read on the end path (by CasinoPlayEndSequence), so host and keys
            // get placeholder values.
            return new CasinoRecoveryData(PostLoginStatusCode.OK_PLAY_CASINO_END, authKey, "dummy", 0, 0, 0, 0, CasinoGame.Unknown);
        }
    }

    /// <summary>
    /// カジノゲームの異常系の復帰処理を行う。
    /// </summary>
    internal abstract class CasinoRecoverySequenceBase : MJM.Sequence.SequenceBase<LoginSequenceManager>
    {
        /// <summary>
        /// Not readonly: LoginCasinoGameServerSequence replaces it with a copy whose BootID is one
        /// higher before retrying.
        /// </summary>
        protected CasinoRecoveryData recoveryData;
        /// <summary>
        /// One BusyAuth is shared by the whole chain: it is created by the first step and handed on
        /// by the copying constructor.
        /// </summary>
        private BusyAuth busyAuth;

        protected CasinoRecoverySequenceBase(CasinoRecoveryData recoveryData, LoginSequenceManager parent)
            : base(parent)
        {
            this.recoveryData = recoveryData;
        }

        /// <summary>
        /// Every step after the first is built from its predecessor, so recovery data and the busy
        /// indicator carry over unchanged.
        /// </summary>
        protected CasinoRecoverySequenceBase(CasinoRecoverySequenceBase prev)
            : base(prev.parent)
        {
            this.recoveryData = prev.recoveryData;
            this.busyAuth = prev.busyAuth;
        }

        public override void OnEntry()
        {
            base.OnEntry();

            // Only the first step finds this null; later steps already hold the predecessor's
            // instance.
            if (busyAuth == null)
            {
                busyAuth = new BusyAuth(GetType().Name, true);
            }
        }

        public override void OnExit()
        {
            // The indicator is released only by steps whose override returns true, which are
            // ExitCasinoRecoverySequence and LoginCasinoGameServerSequence.
            if (isExistRecoverSequence)
            {
                busyAuth.Dispose();
                busyAuth = null;
            }

            base.OnExit();
        }

        protected virtual bool isExistRecoverSequence
        {
            get { return false; }
        }
    }

    /// <summary>
    /// Entry step of the chain; IsFinish is always true, so it does no work and only routes on the
    /// login status.
    /// </summary>
    internal class StartCasinoRecoverySequence : CasinoRecoverySequenceBase
    {
        private StartCasinoRecoverySequence(CasinoRecoveryData recoveryData, LoginSequenceManager parent)
            : base(recoveryData, parent)
        {
        }

        public override MJM.Sequence.SequenceBase<LoginSequenceManager> CreateNextSequence()
        {
            // Ready means a play was reserved but not started, so it is cancelled.
            if (recoveryData.LoginStatus == PostLoginStatusCode.OK_PLAY_CASINO_READY)
            {
                return new CasinoPlayCancelSequence(this);
            }

            if (recoveryData.LoginStatus == PostLoginStatusCode.OK_PLAY_CASINO_END)
            {
                return new CasinoPlayEndSequence(this);
            }

            // The play-now status, and any other, goes to the game server login.
            return new LoginCasinoGameServerSequence(this);
        }

        public override bool IsFinish()
        {
            return true;
        }

        // ----------------------------------------------------
        public static MJM.Sequence.SequenceBase<LoginSequenceManager> Create(
            PostLoginStatusCode statusCode,
            string authKey, string msHost, uint dist, uint room, uint week, uint boot, CasinoGame game,
            LoginSequenceManager parent)
        {
            // Only the play-now status uses the host, keys and game; the end status keeps just the
            // auth key.
            CasinoRecoveryData data =
                (statusCode == PostLoginStatusCode.OK_PLAY_CASINO_READY) ? CasinoRecoveryData.CreatePlayCasinoReadyData() :
                (statusCode == PostLoginStatusCode.OK_PLAY_CASINO_NOW) ? CasinoRecoveryData.CreatePlayCasinoNowData(authKey, msHost, dist, room, week, boot, game) :
                (statusCode == PostLoginStatusCode.OK_PLAY_CASINO_END) ? CasinoRecoveryData.CreatePlayCasinoEndData(authKey) :
                null;

            var core = new StartCasinoRecoverySequence(data, parent);

            // The common and menu casino file-set managers are passed to LoadAEFileDecorator,
            // which wraps the start step and is what callers receive.
            var whites = new List<AEFileSetManager>();
            whites.Add(DraveBex.FileSets.CASINO.CASINO_CMN.Manager);
            whites.Add(DraveBex.FileSets.CASINO.CASINO_MENU.Manager);

            var ret = new MJM.Sequence.LoadAEFileDecorator<LoginSequenceManager>(core, whites, parent);

            return ret;
        }
    }

    /// <summary>
    /// ゲーム中でないときのカジノの復帰を行う。
    /// </summary>
    internal class ExitCasinoRecoverySequence : CasinoRecoverySequenceBase
    {
        /// <summary>
        /// Where the chain ends: the login entry, the menu scene, or back into a casino scene.
        /// </summary>
        public enum Destination
        {
            Login,
            Menu,
            Casino,
        }

        private readonly Destination dest;

        public ExitCasinoRecoverySequence(Destination dest, CasinoRecoverySequenceBase prev)
            : base(prev)
        {
            this.dest = dest;
        }

        public override MJM.Sequence.SequenceBase<LoginSequenceManager> CreateNextSequence()
        {
            switch (dest)
            {
                case Destination.Login:
                    // Restarts from the login entry, used after every communication error in this
                    // chain.
                    return new EntryLoginSequence(parent);
                case Destination.Menu:
                    // Loads the menu scene, with a popup shown for one second while it loads.
                    return new MJM.Sequence.PopupWindowDecorator<LoginSequenceManager>(
                            new LoadLevelWithResourceSequence(SceneName.Menu, parent),
                            "認証ＯＫ",
                            new System.TimeSpan(0, 0, 1), parent);
                case Destination.Casino:
                    {
                        // The auth key and the casino marker are set before any scene is chosen,
                        // so they apply to every casino destination.
                        CasinoGameManager.SetAuthKey(recoveryData.AuthKey);
                        MenuSequenceManager.LastAutholizedGame = MenuSequenceManager.LastPlayAutholizedGameType.CASINO;
                        var api = GlobalSceneManager.GetCasinoAPI();
                        // Null when the casino API reported no slot or poker recovery state.
                        var rec = api.GetSpRecoveryMode();
                        // When there is no slot or poker recovery state, a SelnoLix recovery state is
                        // expected. If neither exists, this throws.
                        if (rec == null)
                        {
                            var janQAPI = GlobalSceneManager.GetJanQAPI();
                            var selnoLix = janQAPI != null ? janQAPI.GetSpRecoverySelnoLix() : null;
                            if (selnoLix != null)
                            {
                                // In R mode the SelnoLix recovery entry is deleted first, so the game
                                // can finish without resuming.
                                if (selnoLix.isRMode) // Rキャンプ客が順番待ちで異常は復帰（ステップ０）
                                {
                                    janQAPI.DeleteSpRecoverySelnoLix();
                                    return new WaitFinishGameSequence(this);
                                }
                                else
                                {
                                    return new MJM.Sequence.LoadLevelSequence<LoginSequenceManager>(SceneName.SelnolixGame, parent);
                                }
                            }
                            else
                            {
                                throw new System.InvalidOperationException();
                            }
                        }
                        else if (rec.gameMode == CasinoGame.Slot)
                        {
                            // A menu-mode slot recovery has no scene to resume, so the chain waits
                            // for the game to finish; otherwise the slot rule picks one of four
                            // scenes.
                            if (rec.mode == (int)BribeVex.CasinoAPI.RecoveryMode.Menu)
                            {
                                return new WaitFinishGameSequence(this);
                            }
                            else if (rec.gameRule == (int)MJM.Casino.SlotRule.TimeToSpinDouble)
                            {
                                return new MJM.Sequence.LoadLevelSequence<LoginSequenceManager>(SceneName.TimeToSpinDouble, parent);
                            }
                            else if (rec.gameRule == (int)MJM.Casino.SlotRule.TimeToSpinWild)
                            {
                                return new MJM.Sequence.LoadLevelSequence<LoginSequenceManager>(SceneName.TimeToSpinWild, parent);
                            }
                            else if (rec.gameRule == (int)MJM.Casino.SlotRule.TimeToSpinRush)
                            {
                                return new MJM.Sequence.LoadLevelSequence<LoginSequenceManager>(SceneName.TimeToSpinRush, parent);
                            }
                            else if (rec.gameRule == (int)MJM.Casino.SlotRule.TimeToSpinExtreme)
                            {
                                return new MJM.Sequence.LoadLevelSequence<LoginSequenceManager>(SceneName.TimeToSpinExtreme, parent);
                            }
                            else
                            {
                                // An unknown slot rule also falls back to waiting for the game to
                                // finish.
                                return new WaitFinishGameSequence(this);
                            }
                        }
                        else if (rec.gameMode == CasinoGame.Poker)
                        {
                            // Poker compares against its own PokerRecoveryMode.Menu value rather
                            // than RecoveryMode.Menu.
                            if (rec.mode == (int)BribeVex.CasinoAPI.PokerRecoveryMode.Menu)
                            {
                                return new WaitFinishGameSequence(this);
                            }
                            else if (rec.gameRule == (int)MJM.Casino.PokerRule.JokersDouble)
                            {
                                // The JokersDouble rule loads JokersDouble, and every other rule loads
                                // JokersWild.
                                return new MJM.Sequence.LoadLevelSequence<LoginSequenceManager>(SceneName.JokersDouble, parent);
                            }
                            else
                            {
                                return new MJM.Sequence.LoadLevelSequence<LoginSequenceManager>(SceneName.JokersWild, parent);
                            }
                        }
                        else
                        {
                            // Any other game mode is treated as SelnoLix: menu mode waits,
                            // anything else loads the SelnoLix scene.
                            if (rec.mode == (int)BribeVex.CasinoAPI.RecoveryMode.Menu)
                            {
                                return new WaitFinishGameSequence(this);
                            }
                            else
                            {
                                return new MJM.Sequence.LoadLevelSequence<LoginSequenceManager>(SceneName.SelnolixGame, parent);
                            }
                        }
                    }
            }
            // Reached only if dest holds a value outside the three enum members.
            throw new System.InvalidOperationException();
        }

        public override bool IsFinish()
        {
            return true;
        }

        protected override bool isExistRecoverSequence
        {
            get { return true; }
        }
    }

    /// <summary>
    /// PlayCasinoIDをキャンセルして処理を抜ける。
    /// </summary>
    internal class CasinoPlayCancelSequence : CasinoRecoverySequenceBase
    {
        /// <summary>
        /// Stays null until the server callback sets it, so IsFinish keeps the step running until
        /// then.
        /// </summary>
        private MJM.Sequence.SequenceBase<LoginSequenceManager> next;

        public CasinoPlayCancelSequence(CasinoRecoverySequenceBase prev)
            : base(prev)
        {
        }

        public override MJM.Sequence.SequenceBase<LoginSequenceManager> CreateNextSequence()
        {
            return next;
        }

        public override bool IsFinish()
        {
            return next != null;
        }

        public override void OnEntry()
        {
            base.OnEntry();

            // Only the ok_ flag decides: the play is cancelled and the chain goes to the menu,
            // otherwise an error dialog leads back to login.
            ApplicationServerAPI.RequestCasinoPlayCancel(delegate (bool success_, System.Net.HttpStatusCode stat_, bool ok_)
                {
                    if (ok_)
                    {
                        next = new ExitCasinoRecoverySequence(ExitCasinoRecoverySequence.Destination.Menu, this);
                    }
                    else
                    {
                        next = new MJM.Sequence.MessageDialogSequence<LoginSequenceManager>("サーバーと通信できません。", new ExitCasinoRecoverySequence(ExitCasinoRecoverySequence.Destination.Login, this), parent);
                    }
                });
        }
    }

    /// <summary>
    /// CasinoGameServerにログインする。
    /// </summary>
    internal class LoginCasinoGameServerSequence : CasinoRecoverySequenceBase
    {
        /// <summary>
        /// Null while the server login is pending; true once a recovery state arrives; false on
        /// timeout.
        /// </summary>
        private bool? isLoginSuccess;
        /// <summary>
        /// Created in OnEntry, so the timeout is measured from when this step starts.
        /// </summary>
        private CasinoAPI.CheckTimeout checkTimeout;
        private bool isGsDown;
        private bool isDistDown;

        public LoginCasinoGameServerSequence(CasinoRecoverySequenceBase prev)
            : base(prev)
        {
        }

        public override MJM.Sequence.SequenceBase<LoginSequenceManager> CreateNextSequence()
        {
            // Order matters: a dist-down report wins over a game-server-down report, which wins
            // over the login result.
            if (isDistDown)
            {
                return new MJM.Sequence.MessageDialogSequence<LoginSequenceManager>("サーバーと通信できません。", new ExitCasinoRecoverySequence(ExitCasinoRecoverySequence.Destination.Login, this), parent);
            }

            if (isGsDown)
            {
                // Retries with a fresh step that copies recoveryData, which OnUpdate has already
                // rebuilt with the next BootID.
                return new LoginCasinoGameServerSequence(this);
            }

            // Reached only when IsFinish held with neither down flag set, so isLoginSuccess has a
            // value here.
            if (isLoginSuccess.Value)
            {
                return new ExitCasinoRecoverySequence(ExitCasinoRecoverySequence.Destination.Casino, this);
            }
            else
            {
                // No recovery state arrived before the timeout, so the application server is asked
                // how to recover the play.
                return new CasinoPlayRecoverySequence(this);
            }
        }

        public override bool IsFinish()
        {
            return isLoginSuccess.HasValue || isGsDown || isDistDown;
        }

        public override void OnEntry()
        {
            base.OnEntry();

            var userid = (uint)NetworkSessionManager.sessionData.UserID;

            // The host is set before the manager is created from the stored keys and game.
            CasinoGameManager.SetMsHostName(recoveryData.MatchingServerHost);

            GlobalSceneManager.CreateCasinoGameManager(userid, recoveryData.GameID, true, recoveryData.DistKey, recoveryData.RoomKey, recoveryData.WeekKey, recoveryData.BootID);

            // Timer consulted in OnUpdate once the casino API is no longer waiting to start.
            checkTimeout = new CasinoAPI.CheckTimeout();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            var api = GlobalSceneManager.GetCasinoAPI();
            var apiJ = GlobalSceneManager.GetJanQAPI();

            // Any slot, poker or SelnoLix recovery state from the server counts as a successful login.
            bool isRecovery =
                (api != null && api.GetSpRecoveryMode() != null) ||
                (apiJ != null && apiJ.GetSpRecoverySelnoLix() != null);
            // Any slot, poker or SelnoLix recovery state from the server counts as a successful
            // login.
            if (isRecovery)
            {
                isLoginSuccess = true;
            }

            if (api != null && api.GetSpDistDown() != null)
            {
                isDistDown = true;
                // The report is consumed so a later step does not see it again.
                api.DeleteSpDistDown();
            }

            if (api != null && api.IsGsDown())
            {
                isGsDown = true;
                // Same data with BootID raised by one; for example, boot 3 becomes 4 for the
                // retry.
                recoveryData = CasinoRecoveryData.CreatePlayCasinoNowData(
                    recoveryData.AuthKey, recoveryData.MatchingServerHost, recoveryData.DistKey,
                    recoveryData.RoomKey, recoveryData.WeekKey, recoveryData.BootID + 1, recoveryData.GameID);
                api.ClrGsDown();
            }

            // Checked after the recovery state, so if both happen in the same update the timeout
            // result (false) is what remains.
            if (api != null && !api.IsWaitStart() && checkTimeout.IsTimeout())
            {
                isLoginSuccess = false;
            }
        }

        protected override bool isExistRecoverSequence
        {
            get { return true; }
        }
    }

    /// <summary>
    /// カジノゲームのリプレイ処理をする。
    /// </summary>
    internal class CasinoPlayRecoverySequence : CasinoRecoverySequenceBase
    {
        /// <summary>
        /// Set by the recovery callback; IsFinish waits for it.
        /// </summary>
        private MJM.Sequence.SequenceBase<LoginSequenceManager> next;

        public CasinoPlayRecoverySequence(CasinoRecoverySequenceBase prev)
            : base(prev)
        {
        }

        public override MJM.Sequence.SequenceBase<LoginSequenceManager> CreateNextSequence()
        {
            return next;
        }

        public override bool IsFinish()
        {
            return next != null;
        }

        // ---------------------------------------
        public override void OnEntry()
        {
            base.OnEntry();

            // The server answers with a recovery status and, for the no-count case, a reset key.
            ApplicationServerAPI.RequestCasinoPlayRecovery(recoveryData.AuthKey, delegate (bool success_, System.Net.HttpStatusCode statusCode_, RecoveryStatus recoveryStatus_, string resetKey_)
                {
                    if (success_)
                    {
                        switch (recoveryStatus_)
                        {
                            case RecoveryStatus.RECOVERY_WAIT:
                                // Wait status shows a try-again-later dialog, then returns to
                                // login.
                                next = new MJM.Sequence.MessageDialogSequence<LoginSequenceManager>("サーバーと通信できません。\n時間をおいて再度お試しください。", new ExitCasinoRecoverySequence(ExitCasinoRecoverySequence.Destination.Login, this), parent);
                                break;
                            case RecoveryStatus.RECOVERY_END:
                                next = new CasinoPlayEndSequence(this);
                                break;
                            case RecoveryStatus.RECOVERY_NOCOUNT:
                                // The server's reset key is kept for the reset request after the
                                // user confirms.
                                next = new CasinoPlayResetSequence(resetKey_, this);
                                break;
                        }
                    }
                    else
                    {
                        next = new MJM.Sequence.MessageDialogSequence<LoginSequenceManager>("サーバーと通信できません。", new ExitCasinoRecoverySequence(ExitCasinoRecoverySequence.Destination.Login, this), parent);
                    }

                    // Any other recovery status leaves next unset and throws inside the callback.
                    if (next == null)
                    {
                        throw new System.ApplicationException("ここでnextが決まっていないということはありえない");
                    }
                });
        }
    }

    /// <summary>
    /// カジノゲームのプレイを終了する。
    /// </summary>
    internal class CasinoPlayEndSequence : CasinoRecoverySequenceBase
    {
        private MJM.Sequence.SequenceBase<LoginSequenceManager> next;

        public CasinoPlayEndSequence(CasinoRecoverySequenceBase prev)
            : base(prev)
        {
        }

        public override MJM.Sequence.SequenceBase<LoginSequenceManager> CreateNextSequence()
        {
            return next;
        }

        public override bool IsFinish()
        {
            return next != null;
        }

        public override void OnEntry()
        {
            base.OnEntry();

            ApplicationServerAPI.RequestCasinoPlayEnd(recoveryData.AuthKey, delegate (bool success_, System.Net.HttpStatusCode statusCode_, bool endOK_)
                {
                    // Both the transport result and the server's end flag must be true to go to
                    // the menu.
                    if (success_ && endOK_)
                    {
                        next = new ExitCasinoRecoverySequence(ExitCasinoRecoverySequence.Destination.Menu, this);
                    }
                    else
                    {
                        next = new MJM.Sequence.MessageDialogSequence<LoginSequenceManager>("サーバーと通信できません。", new ExitCasinoRecoverySequence(ExitCasinoRecoverySequence.Destination.Login, this), parent);
                    }
                });
        }
    }

    /// <summary>
    /// カジノゲームのプレイをリセットする。
    /// </summary>
    internal class CasinoPlayResetSequence : CasinoRecoverySequenceBase
    {
        /// <summary>
        /// Reset key from the recovery response, sent back with the auth key on reset.
        /// </summary>
        private readonly string resetKey;
        private MJM.Sequence.SequenceBase<LoginSequenceManager> next;

        public CasinoPlayResetSequence(string resetKey, CasinoRecoverySequenceBase prev)
            : base(prev)
        {
            this.resetKey = resetKey;
        }

        public override MJM.Sequence.SequenceBase<LoginSequenceManager> CreateNextSequence()
        {
            return next;
        }

        public override bool IsFinish()
        {
            return next != null;
        }

        public override void OnEntry()
        {
            base.OnEntry();

            // Asks the user to confirm that logging in now counts the unfinished play as no-count;
            // OK resets it, Cancel returns to login.
            MessageDialog dialog = new MessageDialog("前回のプレイが正常に終了していません。\nこのままLOGINするとノーカウントと\nなります。宜しいですか？", MessageDialog.ButtonType.OK, MessageDialog.ButtonType.Cancel);
            // The listener fires once; on OK, next is set only when the reset request answers, so
            // the step keeps waiting after the dialog closes.
            dialog.OnPush.AddOnceEventListener(delegate(MessageDialog.ButtonType btn)
                {
                    if (btn == MessageDialog.ButtonType.OK)
                    {
                        ApplicationServerAPI.RequestCasinoPlayReset(recoveryData.AuthKey, resetKey, delegate (bool success_, System.Net.HttpStatusCode statusCode_, bool resetOK_)
                        {
                            if (success_ && resetOK_)
                            {
                                next = new ExitCasinoRecoverySequence(ExitCasinoRecoverySequence.Destination.Menu, this);
                            }
                            else
                            {
                                next = new MJM.Sequence.MessageDialogSequence<LoginSequenceManager>("サーバーと通信できません。", new ExitCasinoRecoverySequence(ExitCasinoRecoverySequence.Destination.Login, this), parent);
                            }
                        });
                    }
                    else
                    {
                        next = new ExitCasinoRecoverySequence(ExitCasinoRecoverySequence.Destination.Login, this);
                    }

                    // The dialog is disposed after either button, before any reset reply arrives.
                    dialog.Dispose();
                });
        }
    }

    /// <summary>
    /// ゲームが終わるのを待つ
    /// </summary>
    internal class WaitFinishGameSequence : CasinoRecoverySequenceBase
    {
        /// <summary>
        /// Set once either API reports a finished game.
        /// </summary>
        private MJM.Sequence.SequenceBase<LoginSequenceManager> next;

        public WaitFinishGameSequence(CasinoRecoverySequenceBase prev) : base(prev)
        {
        }

        public override MJM.Sequence.SequenceBase<LoginSequenceManager> CreateNextSequence()
        {
            return next;
        }

        public override bool IsFinish()
        {
            return next != null;
        }

        public override void OnEntry()
        {
            base.OnEntry();
        }

        /// <summary>
        /// Polls both APIs every update, casino first; whichever reports a finished game ends the
        /// play through CasinoPlayEndSequence.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();

            var api = GlobalSceneManager.GetCasinoAPI();
            if (api != null)
            {
                if (api.GetSpFinishGame() != null)
                {
                    next = new CasinoPlayEndSequence(this); // 再ログインチェックがあった場合に考慮できるように。
                    return;
                }
            }
            var apiSelnoLix = GlobalSceneManager.GetJanQAPI();
            if (apiSelnoLix != null)
            {
                if (apiSelnoLix.GetSpFinishGame() != null)
                {
                    next = new CasinoPlayEndSequence(this); // 再ログインチェックがあった場合に考慮できるように。
                    return;
                }
            }
            
        }
    }
}
