/*
 * Builds the main menu of the menu sequence. The factory wraps it in reload and official-info
 * decorators. CreateButtons picks which mode buttons appear from the offline state and the
 * server's open settings. OnEntry, OnUpdate and OnExit drive the catch-copy animation, the
 * first-play training prompt and a rotating banner coroutine. Two hidden SequenceJumpButtons let
 * the banner and the training prompt jump to the gacha and training menus. isExited, set at the
 * end of OnExit, is what stops the banner coroutine and its push handler. MainMenuButton, also
 * defined here, is a bottom-bar button that answers the Android back key.
 */
using DraveBex;
using DraveBex.FileManage;
using AEWidget;
using Menu.Event;
using Menu.Internal;
using Menu.Item;
using Menu.TrainingMode;
using MJM;
using MJM.Banner;
using MJM.Event;
using MJM.Network;
using MJM.Network.Internal;
using MJM.OfficialInfo;
using MJM.Sequence;
using MJM.SpMode;
using MJM.SystemUI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AEU = DraveBex;
using DispUtil = MJM.DispUtil;

namespace Menu
{
    /// <summary>
    /// メニューシーケンス用MainMenu
    /// </summary>
    class MainMenu : MenuNode
    {
        // Dispose済かどうか
        bool isExited;

        /// <summary>
        /// Looping catch-copy animation, created in OnEntry only when offline with no listed
        /// official mode open; destroyed and nulled in OnExit.
        /// </summary>
        AEPlayer catchCopyPlayer;

        /// <summary>
        /// Created by bannerTask once menu banners exist; OnExit disposes and nulls it, and the
        /// coroutine treats a null banner as the signal to stop.
        /// </summary>
        MJM.Banner.BannerManagerMenu banner;

        // バナー表示などに利用するためのプレイヤー
        AEPlayer baseImagePlayer;

        /// <summary>
        /// Kept while open so repeated banner taps do not stack web views; replaced only after it
        /// is disposed.
        /// </summary>
        WebViewWithSkin bannerWebView;

        /// <summary>
        /// Hidden button pushed when a SequenceJump banner is tapped.
        /// </summary>
        SequenceJumpButton jumpToGachaButton;

        /// <summary>
        /// Set in OnEntry from GlobalTrainingStatus and cleared the moment OnUpdate actually shows
        /// the dialog.
        /// </summary>
        private bool isRequestTrainingFirstPlayDialog;
        MessageDialog_IgnoreBackKey trainingFirstPlayDialog;
        /// <summary>
        /// Hidden button the dialog's OK pushes to open training at the Beginner book.
        /// </summary>
        SequenceJumpButton jumpToTrainingButton;

        #region ctor and factory method

        /// <summary>
        /// Private, so instances come only from Create, which adds the decorators.
        /// </summary>
        private MainMenu(MenuSequenceManager parent)
            : base(parent) { }

        public static SequenceBase<MenuSequenceManager> Create(MenuSequenceManager parent)
        {
            // ReloadButtonDecorator wraps OfficialInfoButtonDecorator, which wraps the menu; the
            // lambda hands the inner decorator a way to build another fully decorated main menu.
            return
                new ReloadButtonDecorator<MenuSequenceManager>(
                new OfficialInfoButtonDecorator<MenuSequenceManager>(
                new MainMenu(parent), () => Create(parent), parent), parent.playerInfoWindow, parent);

        }

        #endregion

        #region implements

        protected override CompData BaseImageCompName
        {
            get { return DraveBex.FileSets.MENU.GAME_OFFLINE.CompList.MAIN; }
        }

        protected override AEAuthFileSet BaseImageFileSet
        {
            get { return DraveBex.FileSets.MENU.GAME_OFFLINE.FileSet; }
        }

        protected override string BackButtonLabel
        {
            get { return "LogOut"; }
        }

        /// <summary>
        /// The back button leads to LogoutSequence rather than to an earlier menu.
        /// </summary>
        protected override SequenceBase<MenuSequenceManager> CreatePreviousSequence()
        {
            return new LogoutSequence(this.parent);
        }

        /// <summary>
        /// LogoutButton registers itself with the Android back-key manager, so the back key on this
        /// menu triggers it.
        /// </summary>
        protected override LoopPushMarkerButton CreateBackButton()
        {
            return new LogoutButton();
        }

        protected override List<MenuButton> CreateButtons(AEPlayer baseImagePlayer)
        {
            // Stored first because bannerTask later lays banners out against this player.
            this.baseImagePlayer = baseImagePlayer;
            // Discards any existing casino game manager each time the main menu builds its
            // buttons.
            GlobalSceneManager.DeleteCasinoGameManager();

            // When offline, the free, PV, dani, tournament and casino buttons appear whatever the
            // open settings say, and their flag argument becomes false.
            bool isOfflineMode = GameModeUtil.IsOfflineMode();

            var list = new List<MenuButton>();

            //フリー対戦
            if (isOfflineMode || IsOpen(MainModeType.FreeMulti))
            {
                // Each mode's destination sequence is created here, when the list is built, not
                // when the button is pushed.
                list.Add(new JumpSequenceMenuButton(FreeMultiModeMenu.Create(this.parent),
                    DraveBex.FileSets.MENU.GAME_OFFLINE.CompList.MAIN_BUTTON_VSHUMAN,
                    baseImagePlayer, !isOfflineMode, this.parent, DraveBex.FileSets.MENU.GAME_OFFLINE.FileSet));
            }

            //１人打ち
            if (isOfflineMode || IsOpen(MainModeType.FreeSingle))
            {
                list.Add(new JumpSequenceMenuButton(FreeSingleModeMenu.Create(this.parent),
                    DraveBex.FileSets.MENU.GAME_OFFLINE.CompList.MAIN_BUTTON_VSCPU,
                    baseImagePlayer, this.parent, DraveBex.FileSets.MENU.GAME_OFFLINE.FileSet));
            }

            //PV対戦
            if (isOfflineMode || IsOpen(MainModeType.FreePV))
            {
                list.Add(new JumpSequenceMenuButton(FreePVModeMenu.Create(this.parent,false),
                    DraveBex.FileSets.MENU.GAME_OFFLINE.CompList.MAIN_BUTTON_PV,
                    baseImagePlayer, !isOfflineMode, this.parent,DraveBex.FileSets.MENU.GAME_OFFLINE.FileSet));
            }

            //段位戦
            if (isOfflineMode || IsOpen(MainModeType.OfficialDani))
            {
                list.Add(new JumpSequenceMenuButton(OfficialDaniSanmaSelectMenu.Create(this.parent),
                    DraveBex.FileSets.MENU.GAME_OFFLINE.CompList.MAIN_BUTTON_DANI,
                    baseImagePlayer, !isOfflineMode, this.parent, DraveBex.FileSets.MENU.GAME_OFFLINE.FileSet));
            }

            // 町個人戦
            if (isOfflineMode || IsOpen(MainModeType.TournamentV2))
            {
                list.Add(new JumpSequenceMenuButton(TournamentV2TopMenu.Create(this.parent),
                    DraveBex.FileSets.MENU.GAME_OFFLINE.CompList.MAIN_BUTTON_TOUR,
                    baseImagePlayer, !isOfflineMode, this.parent, DraveBex.FileSets.MENU.GAME_OFFLINE.FileSet));
            }

            //イベント
            if (IsOpen(MainModeType.OfficialEvent) && !isOfflineMode && EventManager.IsReady)
            {
                // Event mode also needs to be online and needs EventManager ready, unlike the
                // modes above.
                list.Add(new EventModeButton(baseImagePlayer, this.parent));
            }

            //特殊モード
            if (IsOpen(MainModeType.OfficialSpecial))
            {
                // Special mode depends only on its open setting, even when offline.
                list.Add(new Menu.SpecialMode.SpecialModeButton(baseImagePlayer, this.parent));
            }

            // Set when the EventD single-round button is added; it then blocks every EventC button
            // below, since both use the MAIN_BUTTON_EVENTC__POS slot.
            bool hasOtherEventC = false;

            // イベントで連荘カジノ
            List<SpecialModeData> eventSetting;
            // Only the first entry of the EventD list is used; each check guards one level, so a
            // missing or empty list or a null Ikkyoku adds nothing.
            if (IsOpen(MainModeType.OfficialEventD)
                && UserDataManager.GetData(UserDataType.EventDSetting, out eventSetting)
                && eventSetting != null
                && eventSetting.Count > 0
                && eventSetting[0] != null
                && eventSetting[0].Ikkyoku != null)
            {
                string button = DraveBex.FileSets.MENU.GAME_OFFLINE.CompList.MAIN_BUTTON_1KYOKU;
                // The rule checks run in order and the first match wins; a mode for which
                // IsDoubleDoraRule is true gets the WDORA art even if a later check would also
                // pass.
                if (GameModeUtil.IsDoubleDoraRule(eventSetting[0].Mode))
                    button = DraveBex.FileSets.MENU.GAME_OFFLINE.CompList.MAIN_BUTTON_1KYOKU_WDORA;
                else if (GameModeUtil.IsAka2MaiRule(eventSetting[0].Mode))
                    button = DraveBex.FileSets.MENU.GAME_OFFLINE.CompList.MAIN_BUTTON_1KYOKU_WAKA;
                else if (GameModeUtil.IsAka2MaiDoubleDoraRule(eventSetting[0].Mode))
                    button = DraveBex.FileSets.MENU.GAME_OFFLINE.CompList.MAIN_BUTTON_1KYOKU_BAKUDORA;
                list.Add(new JumpSequenceMenuButton(IkkyokuModeMenu.Create(this.parent, MainModeType.OfficialEventD),
                    button,
                    "MAIN_BUTTON_EVENTC__POS",
                    baseImagePlayer, true, this.parent, DraveBex.FileSets.MENU.GAME_OFFLINE.FileSet));
                hasOtherEventC = true;
            }
            SpecialModeData otherEventCSetting;
            // EventC adds at most one button, chosen in this order: GentenKoubou, then
            // ChipCompetition, then Ikkyoku, then the 4-kyoku and 3-kyoku rules by mode, then
            // Doubleup; a setting matching none adds nothing.
            if (!hasOtherEventC
                && IsOpen(MainModeType.OfficialEventC)
                && UserDataManager.GetData(UserDataType.EventCSetting, out otherEventCSetting)
                && otherEventCSetting != null)
            {
                if (otherEventCSetting.GentenKoubou != null)
                {
                    list.Add(new JumpSequenceMenuButton(GentenKoubouModeMenu.Create(this.parent),
                        DraveBex.FileSets.MENU.GAME_OFFLINE.CompList.MAIN_BUTTON_GENTEN,
                        "MAIN_BUTTON_EVENTC__POS",
                        baseImagePlayer, true, this.parent, DraveBex.FileSets.MENU.GAME_OFFLINE.FileSet));
                }
                else if (otherEventCSetting.ChipCompetition != null)
                {
                    list.Add(new JumpSequenceMenuButton(ChipCompetitionModeMenu.Create(this.parent),
                        DraveBex.FileSets.MENU.GAME_OFFLINE.CompList.MAIN_BUTTON_CHIP,
                        "MAIN_BUTTON_EVENTC__POS",
                        baseImagePlayer, true, this.parent, DraveBex.FileSets.MENU.GAME_OFFLINE.FileSet));
                }
                else if (otherEventCSetting.Ikkyoku != null)
                {
                    string button = DraveBex.FileSets.MENU.GAME_OFFLINE.CompList.MAIN_BUTTON_1KYOKU;
                    if (GameModeUtil.IsDoubleDoraRule(otherEventCSetting.Mode))
                        button = DraveBex.FileSets.MENU.GAME_OFFLINE.CompList.MAIN_BUTTON_1KYOKU_WDORA;
                    else if (GameModeUtil.IsAka2MaiRule(otherEventCSetting.Mode))
                        button = DraveBex.FileSets.MENU.GAME_OFFLINE.CompList.MAIN_BUTTON_1KYOKU_WAKA;
                    else if (GameModeUtil.IsAka2MaiDoubleDoraRule(otherEventCSetting.Mode))
                        button = DraveBex.FileSets.MENU.GAME_OFFLINE.CompList.MAIN_BUTTON_1KYOKU_BAKUDORA;
                    list.Add(new JumpSequenceMenuButton(IkkyokuModeMenu.Create(this.parent, MainModeType.OfficialEventC),
                        button,
                        "MAIN_BUTTON_EVENTC__POS",
                        baseImagePlayer, true, this.parent, DraveBex.FileSets.MENU.GAME_OFFLINE.FileSet));
                }
                else if (GameModeUtil.Is4KyokuRule(otherEventCSetting.Mode))
                {
                    list.Add(new JumpSequenceMenuButton(YonkyokuModeMenu.Create(this.parent),
                        DraveBex.FileSets.MENU.GAME_OFFLINE.CompList.MAIN_BUTTON_4KYOKU,
                        "MAIN_BUTTON_EVENTC__POS",
                        baseImagePlayer, true, this.parent, DraveBex.FileSets.MENU.GAME_OFFLINE.FileSet));
                }
                else if (GameModeUtil.Is3KyokuRule(otherEventCSetting.Mode))
                {
                    list.Add(new JumpSequenceMenuButton(SankyokuModeMenu.Create(this.parent),
                        DraveBex.FileSets.MENU.GAME_OFFLINE.CompList.MAIN_BUTTON_3KYOKU,
                        "MAIN_BUTTON_EVENTC__POS",
                        baseImagePlayer, true, this.parent, DraveBex.FileSets.MENU.GAME_OFFLINE.FileSet));
                }
                else if (otherEventCSetting.Doubleup != null)
                {
                    // Doubleup has five rule-specific art variants; the plain WUP art stays if no
                    // rule check matches.
                    string button = DraveBex.FileSets.MENU.GAME_OFFLINE.CompList.MAIN_BUTTON_WUP;
                    if (GameModeUtil.IsDoubleDoraRule(otherEventCSetting.Mode))
                        button = DraveBex.FileSets.MENU.GAME_OFFLINE.CompList.MAIN_BUTTON_WUP_WDORA;
                    else if (GameModeUtil.IsAka2MaiRule(otherEventCSetting.Mode))
                        button = DraveBex.FileSets.MENU.GAME_OFFLINE.CompList.MAIN_BUTTON_WUP_WAKA;
                    else if (GameModeUtil.IsAka2MaiDoubleDoraRule(otherEventCSetting.Mode))
                        button = DraveBex.FileSets.MENU.GAME_OFFLINE.CompList.MAIN_BUTTON_WUP_BAKUDORA;
                    else if (GameModeUtil.IsDoraZoushokuRule(otherEventCSetting.Mode))
                        button = DraveBex.FileSets.MENU.GAME_OFFLINE.CompList.MAIN_BUTTON_WUP_DORAMASHI;
                    else if (GameModeUtil.IsInflationRule(otherEventCSetting.Mode))
                        button = DraveBex.FileSets.MENU.GAME_OFFLINE.CompList.MAIN_BUTTON_WUP_WAREME;
                    // Unlike the other EventC buttons, which always pass true, this one passes
                    // !isOfflineMode.
                    list.Add(new JumpSequenceMenuButton(WupChanceModeMenu.Create(this.parent),
                        button,
                        "MAIN_BUTTON_EVENTC__POS",
                        baseImagePlayer, !isOfflineMode, this.parent, DraveBex.FileSets.MENU.GAME_OFFLINE.FileSet));
                }
            }

            //	トレーニングモード
            list.Add(new JumpSequenceMenuButton(
                TrainingModeMenu_SelectBook.Create(this.parent, GlobalTrainingStatus.BookName.None),
                    DraveBex.FileSets.MENU.GAME_OFFLINE.CompList.MAIN_BUTTON_TRANING,
                    baseImagePlayer, this.parent, DraveBex.FileSets.MENU.GAME_OFFLINE.FileSet));

            //カジノ
            if (isOfflineMode || IsOpen(MainModeType.Casino))
            {
                list.Add(new JumpSequenceMenuButton(CasinoModeMenu.Create(this.parent),
                    DraveBex.FileSets.MENU.GAME_OFFLINE.CompList.MAIN_BUTTON_CASINO,
                    baseImagePlayer, !isOfflineMode, this.parent, DraveBex.FileSets.MENU.GAME_OFFLINE.FileSet));
            }

            //オフライン時にはアイテム画面と設定以外へは進ませない
            if (!GameModeUtil.IsOfflineMode())
            {
                //アイテム
                list.Add(new MenuMyItemButton(this.parent));

                //アイテム交換所
                list.Add(new MenuShopButton(this.parent));

                //ガチャボタン
                list.Add(new MenuGachaButton(this.parent, this.parent.GachaNoticeMessage));
            }

            //設定
            list.Add(new ConfigButton(this.parent, Create(this.parent)));

            BeginnerGuideSetting beginnerGuideSetting;
            // The guide button needs both a GUIDE_BTN comp in the file set and user guide data
            // with is_disp_on set.
            if (DraveBex.FileSets.MENU.GAME_OFFLINE.FileSet.Contain("GUIDE_BTN")
                && UserDataManager.GetData(UserDataType.BeginnerGuideSetting, out beginnerGuideSetting)
                && beginnerGuideSetting.is_disp_on)
            {
                // ガイド＆ルール説明
                list.Add(new MenuGuideButton(Create(this.parent), this.parent, "GUIDE_BTN", baseImagePlayer,
                    DraveBex.FileSets.MENU.GAME_OFFLINE.FileSet));
            }

            //Disconnect発生時に、ここへ復帰すると戦績情報が更新されない恐れがあるため、
            //オンライン時にのみボタンを表示
            if (!GameModeUtil.IsOfflineMode())
            {
                // These buttons each receive a newly built, decorated main menu from Create as a
                // constructor argument.
                list.Add(new MenuMyDataButton(Create(this.parent), this.parent));

                list.Add(new MenuMailBoxButton(Create(this.parent), this.parent));

                list.Add(new Replay.MenuReplayButton(this.parent));
            }

            // The factory lambda builds the gacha menu only when Destination is read. The field
            // keeps the button so onBannerPushed can Push it later, alongside the visible buttons
            // in the list.
            jumpToGachaButton = new SequenceJumpButton(() => GachaMenu.Create(this.parent), this.parent);
            list.Add(jumpToGachaButton);

            // Kept in a field so the first-play dialog's OK can Push it.
            jumpToTrainingButton = new SequenceJumpButton(
                () => TrainingModeMenu_SelectBook.Create(this.parent, GlobalTrainingStatus.BookName.Beginner),
                this.parent);
            list.Add(jumpToTrainingButton);

            return list;
        }

        public override void OnEntry()
        {
            // Stays true while this menu is active; OnExit clears it.
            this.parent.IsPassedMainMenu = true;
            // Its result decides whether OnUpdate later shows the training first-play dialog.
            isRequestTrainingFirstPlayDialog = GlobalTrainingStatus.SetupOnMainMenu();
            CpuGameCount.GameCountInfo.SetupOnMainmenu();
            base.OnEntry();

            // flg stays true only when offline and none of the listed official modes is open; for
            // example, offline with only Casino open still shows the catch copy, because Casino is
            // not checked.
            bool flg = true;
            if (!GameModeUtil.IsOfflineMode()) flg = false;
            else if (IsOpen(MainModeType.OfficialEvent)) flg = false;
            else if (IsOpen(MainModeType.OfficialHighRank)) flg = false;
            else if (IsOpen(MainModeType.OfficialSpecial)) flg = false;
            else if (IsOpen(MainModeType.TournamentV2)) flg = false;
            else if (IsOpen(MainModeType.OfficialEventC)) flg = false;
            else if (IsOpen(MainModeType.OfficialEventD)) flg = false;

            if (flg)
            {
                catchCopyPlayer = AEItemCreator.CreateAEPlayar(
                   DraveBex.FileSets.MENU.GAME_OFFLINE.CompList.MODE_KOUSHIKI_CATCHCOPY,
                   DraveBex.FileSets.MENU.GAME_OFFLINE.FileSet, MenuAEManager.Instance.UserScreenManager);
                catchCopyPlayer.wrapMode = AEU.WrapMode.Loop;
                catchCopyPlayer.priority = 3;
                // Snapped to the matching __POS marker in the base image.
                this.SnapToBaseImage(DraveBex.FileSets.MENU.GAME_OFFLINE.CompList.MODE_KOUSHIKI_CATCHCOPY + "__POS", catchCopyPlayer.transform);
                catchCopyPlayer.Play();
            }

            // Entering the main menu clears the current mode ticket and the stored tournament
            // recovery stage ID.
            this.parent.ModePlayTicket = null;

            Tournament.Util.ClearStageID_ForRecover();

            this.parent.playerInfoWindow.changeDispMode(PlayerInfoWindow.DispMode.DEFAULT);

            // Runs as a coroutine on the parent, so it can outlive this call and relies on
            // isExited to stop.
            this.parent.StartCoroutine(bannerTask());
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            // 入門編確認ダイアログ
            if (isRequestTrainingFirstPlayDialog && trainingFirstPlayDialog == null)
            {
                if (!DispUtil.IsMenuNoticeDemosBusy())
                {
                    isRequestTrainingFirstPlayDialog = false;
                    trainingFirstPlayDialog = new MessageDialog_IgnoreBackKey(
                        "麻雀の基本ルールを学べる\n「トレーニングモード・入門編」を\nプレイしますか？",
                        MessageDialog.ButtonType.OK, MessageDialog.ButtonType.No);
                    // The listener plays its own sound instead: TYPE3 for OK, TYPE2 for any other
                    // button.
                    trainingFirstPlayDialog.DontRequestButtonSE = true;

                    trainingFirstPlayDialog.OnPush.AddOnceEventListener(
                        (button) =>
                        {
                            if (button == MessageDialog.ButtonType.OK)
                            {
                                SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE3, SoundManager.SourceCategory.SE_2D, false, 0f, null);

                                // Opens the training book menu at the Beginner book through the
                                // hidden button.
                                jumpToTrainingButton.Push();
                            }
                            else
                            {
                                SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D, false, 0f, null);
                            }

                            // Clearing the field lets OnExit skip this dialog, and the request
                            // flag is already false, so the block above does not reopen it.
                            trainingFirstPlayDialog.Dispose();
                            trainingFirstPlayDialog = null;
                        });

                }
            }

            //切断エラー時は終了（接続先が変更した可能性があるため）

            if (BribeVex.SpAPI.IsPushDisconnectErrButton())
            {
                // Finish(false) runs only when clearing the pressed state reports success.
                if (BribeVex.SpAPI.ClrPushDisconnectErrButton())
                {
                    BribeVex.SpAPI.Finish(false);
                }
            }
        }

        public override void OnExit()
        {
            this.parent.IsPassedMainMenu = false;

            if (trainingFirstPlayDialog != null)
            {
                trainingFirstPlayDialog.Dispose();
                trainingFirstPlayDialog = null;
            }

            if (catchCopyPlayer != null)
            {
                AEItemCreator.DestroyAEPlayer(catchCopyPlayer);
                catchCopyPlayer = null;
            }

            if (banner != null)
            {
                banner.Dispose();
                banner = null;
            }

            base.OnExit();
            // Set last, after base.OnExit; bannerTask and the banner push handler check it at each
            // resume.
            isExited = true;
        }

        #endregion

        // ===============================================
        //  以下、前から在る処理
        // ===============================================

        public static bool IsOpen(MainModeType mainModeType)
        {
            MainMenuOpenSetting mainMenuOpenSetting = null;
            // Without server open settings only FreeSingle counts as open; for example,
            // IsOpen(Casino) is false until MainMenuOpenSetting data exists.
            if (UserDataManager.GetData(UserDataType.MainMenuOpenSetting, out mainMenuOpenSetting)
                && mainMenuOpenSetting != null)
            {
                return mainMenuOpenSetting.IsOpen(mainModeType);
            }
            else
            {
                if (mainModeType == MainModeType.FreeSingle)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Busy while notice demos run or while the training dialog is pending or showing.
        /// </summary>
        public bool IsAnyDemoPlaying()
        {
            if (DispUtil.IsMenuNoticeDemosBusy())
            {
                return true;
            }
            if (isRequestTrainingFirstPlayDialog || (trainingFirstPlayDialog != null))
            {
                return true;
            }
            return false;
        }

        #region バナー表示タスク
        /// <summary>
        /// バナー表示タスク
        /// </summary>
        /// <returns></returns>
        private IEnumerator bannerTask()
        {
            // Quits early if OnExit already ran, if offline, or if there are no banners at all.
            if (isExited)
            {
                yield break;
            }
            if (GameModeUtil.IsOfflineMode())
            {
                //オフライン時は表示しない
                yield break;
            }

            if (BannerInfoManager.Count <= 0)
            {
                //メニューに設定されているバナーがなければ抜ける

                yield break;
            }

            // Only banners placed on Menu are kept, so the array can be empty even when Count was
            // positive.
            var banners = BannerInfoManager.BannerInfoList.Where(bnr => bnr.Place == BannerInfo.DispPlace.Menu)
                .ToArray();

            banner = new BannerManagerMenu(banners);

            banner.SetBasePlayer(BannerInfo.DispPlace.Menu, baseImagePlayer);

            banner.Enable();
            banner.Load();
            // Polls once a frame until loaded; the loop also ends if OnExit ran or the banner was
            // cleared, and the checks right after tell which.
            while (!isExited && banner != null && !banner.IsLoaded())
            {
                //バナーの情報が取得できていない間ループ
                yield return new UnityEngine.WaitForEndOfFrame();
            }
            if (isExited)
            {
                yield break;
            }
            if (banner == null)
            {
                yield break;
            }

            banner.Start(MenuAEManager.Instance.UserScreenManager, 4);

            // Rechecks isExited and banner because the handler can fire after OnExit has begun.
            banner.OnPush.AddEventListener(sender =>
            {
                if (!isExited && banner != null)
                {
                    onBannerPushed(banner.CurrentBannerInfo);
                }
            });

            // Every 5 seconds the current banner is stopped, advanced and restarted, until OnExit
            // sets isExited or nulls the banner.
            while (!isExited && banner != null)
            {
                yield return new UnityEngine.WaitForSeconds(5);
                if (!isExited && banner != null)
                {
                    banner.Stop();
                    banner.MoveNext();
                    banner.Start(MenuAEManager.Instance.UserScreenManager, 4);
                }
                else
                {
                    //ループを抜ける
                    yield break;
                }
            }
        }

        /// <summary>
        /// WebView opens in-app or falls back to the browser. Browser always opens externally.
        /// SequenceJump pushes the hidden gacha button, or without WebView support opens the gacha
        /// page in the browser and resets the gacha notice. Any other action does nothing.
        /// </summary>
        private void onBannerPushed(BannerInfo info)
        {
            switch (info.Action)
            {
                case BannerInfo.ActionType.WebView:
                    if (!WebView.IsWebViewSupported)
                    {
                        //WebView表示できなければブラウザで開く
                        NetworkUtil.OpenBrowser(info.Destination);
                        return;
                    }
                    // An open web view is kept, so a second tap while it is showing opens nothing
                    // new.
                    if (this.bannerWebView == null || this.bannerWebView.IsDisposed)
                    {
                        //WebView表示中でなければ、表示
                        this.bannerWebView = new WebViewWithSkin(info.Destination, true);
                    }
                    break;

                case BannerInfo.ActionType.Browser:
                    NetworkUtil.OpenBrowser(info.Destination);
                    break;

                case BannerInfo.ActionType.SequenceJump:
                    if (!WebView.IsWebViewSupported)
                    {
                        GachaMenu.OpenBrowser();
                        this.parent.ResetGachaNoticeMessage();
                        return;
                    }
                    jumpToGachaButton.Push();
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Invisible MenuButton: the base gets no comp name, Push raises its OnPush, and each read
        /// of Destination builds a new sequence from the factory.
        /// </summary>
        private class SequenceJumpButton : MenuButton
        {
            private Func<SequenceBase<MenuSequenceManager>> createSeq;
            private EventHandlerObject dummyOnPush = new EventHandlerObject();

            public SequenceJumpButton(
                Func<SequenceBase<MenuSequenceManager>> createNextSeqFunc,
                MenuSequenceManager manager)
                : base(null, manager)
            {
                this.createSeq = createNextSeqFunc;
            }

            public override SequenceBase<MenuSequenceManager> Destination
            {
                get
                {
                    return createSeq();
                }
            }

            /// <summary>
            /// Overrides the base Dispose with nothing, so base cleanup does not run for these
            /// buttons.
            /// </summary>
            public override void Dispose()
            {
            }

            /// <summary>
            /// Returns a private handler object that Push raises; listeners attach to it as they
            /// would to any OnPush.
            /// </summary>
            public override EventHandlerObject OnPush
            {
                get { return this.dummyOnPush; }
            }

            public void Push()
            {
                this.dummyOnPush.Exec(this);
            }
        }
    }

    /// <summary>
    /// 戻るボタン
    /// </summary>
    class MainMenuButton : MJM.BottomBarButton,
        MJM.SystemUI.Android.IAndroidBackButton
    {
        private bool isDisposed;
        private static AEWidget.EventHandler onPush =
            (object sender) => SoundManager.requestSystemSE(
                Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D, false, 0f, null);

        /// <summary>
        /// Registers with the back-key manager on construction; Dispose removes it.
        /// </summary>
        public MainMenuButton()
            : base("MainMenu", BottomBarButtonBase<BottomBarButton>.IconType.MainMenu)
        {
            this.isDisposed = false;
            this.OnPush.AddEventListener(onPush);
            MJM.SystemUI.Android.BackButtonEventManager.getInstance().pushButton(this);
        }

        #region IAndroidBackButton

        /// <summary>
        /// The back key raises OnPush, which plays the sound, and then OnPushAnimEnded.
        /// </summary>
        public void onAndroidBackButtonPush()
        {
            this.OnPush.Exec(this);
            this.OnPushAnimEnded.Exec(this);
        }

        #endregion

        public override void Dispose()
        {
            // The guard makes the base dispose and the back-key pop happen only once, even if
            // Dispose is called again.
            if (!this.isDisposed)
            {
                base.Dispose();
                MJM.SystemUI.Android.BackButtonEventManager.getInstance().popMatchButton(this);
                this.isDisposed = true;
            }
        }
    }
}
