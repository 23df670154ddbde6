/*
 * Builds and runs the tournament mode menu. CreateButtons reads the stored TournamentModeMenuData
 * and lays out the tournament button, guide and entry buttons, a four-stage map whose layers show
 * win, lose or in-progress states, item and system buttons, the season title and the
 * remaining-games panel. The guide, entry and map buttons open tournament pages in one shared web
 * view, or in the browser where web views are unsupported, using relative paths from the make*URI
 * helpers. OnEntry opens a ticket window and requests notices; OnExit writes the ticket choice
 * back to the parent and disposes what this class holds. Create wraps a new menu in download,
 * loading and button decorators.
 */
using System;
using System.Collections.Generic;
using AEU = DraveBex;
using DraveBex;
using MJM.Delivery;
using Sound;
using MJM.OfficialInfo;
using MJM.Network;
using MJM.Network.Internal;
using MJM.Sequence;
using Menu.Internal;
using Tournament;
using System.Collections.Specialized;

namespace Menu
{
    internal class TournamentModeMenu : Menu.Internal.MenuNode
    {
        /// <summary>
        /// Created in OnEntry and disposed in OnExit, after its UseTicket value has been copied
        /// back to the parent.
        /// </summary>
        private TicketWindow ticketWindow = null;

        /// <summary>
        /// Shared by the guide, entry and map buttons; a new view is made only when this is null or
        /// disposed, so at most one undisposed view is held.
        /// </summary>
        private MJM.WebViewWithSkin webView;
        private AEWidget.LoopPushMarkerButton entryFromHereButton; // 大会エントリはこちら
        private AEWidget.LoopPushMarkerButton helpButton; // 大会ガイドへ
        /// <summary>
        /// Map buttons made in CreateButtons are kept here so that OnExit can dispose them.
        /// </summary>
        private List<AEWidget.TouchableBase> mapButtons = new List<AEWidget.TouchableBase>();

        /// <summary>
        /// Colour for the finished-stage text: 170/255 ≈ 0.667 red, 178/255 ≈ 0.698 green, full
        /// blue, and alpha 1 from the three-argument constructor.
        /// </summary>
        private readonly UnityEngine.Color STAGE_END_FONT_COLOR = new UnityEngine.Color((float)(170.0 / 255.0), (float)(178.0 / 255.0), 1);

        /// <summary>
        /// Players in this list are disposed and the list is cleared in OnExit.
        /// </summary>
        private List<AEPlayer> aeParts = new List<AEPlayer>();

        /// <summary>
        /// Private, so menus are built through Create, which wraps each one in its decorators.
        /// </summary>
        private TournamentModeMenu(MenuSequenceManager parent)
            : base(parent)
        {
        }

        #region MenuSequenceBase, MenuNodeBase implementation

        protected override DraveBex.FileManage.CompData  BaseImageCompName
        {
            // This base image comes from the GAME_ONLINE menu file set, the same set that Create
            // loads through LoadAEFileDecorator.
            get { return FileSets.MENU.GAME_ONLINE.CompList.TOUR_MENU; }
        }
        protected override AEAuthFileSet BaseImageFileSet
        {
            get { return FileSets.MENU.GAME_ONLINE.FileSet; }
        }

        protected override string BackButtonLabel
        {
            get { return "MainMenu"; }
        }

        protected override AEWidget.LoopPushMarkerButton CreateBackButton()
        {
            return new MainMenuButton();
        }

        protected override MJM.Sequence.SequenceBase<MenuSequenceManager> CreatePreviousSequence()
        {
            // Going back leads to the main menu, which matches the back button label above.
            return MainMenu.Create(parent);
        }

        /// <summary>
        /// ボタン生成処理
        /// </summary>
        protected override List<Menu.Internal.MenuButton> CreateButtons(DraveBex.AEPlayer baseImagePlayer)
        {
            List<Menu.Internal.MenuButton> menuButtons = new List<Menu.Internal.MenuButton>();

            // The data is used without a null check, so it must already be stored under this type
            // before the buttons are built.
            TournamentModeMenuData tournamentData = MJM.UserDataManager.GetData<TournamentModeMenuData>(MJM.UserDataType.TournamentModeMenuData);

            // The main tournament button is built from the schedule's game mode and current stage.
            TournamentModeMenuButton tButton = new TournamentModeMenuButton(
                tournamentData.Schedule.GameMode,
                tournamentData.Schedule.CurrentStageID,
                "TOUR_BTN", baseImagePlayer, parent, BaseImageFileSet);
            menuButtons.Add(tButton);

            // ▽大会ガイド
            helpButton = new AEWidget.LoopPushMarkerButton(BaseImageFileSet, "TOUR_HELP_BTN", 2, MenuAEManager.Instance.UserScreenManager);
            // Each extra button is placed by snapping it to a placeholder layer in the base image;
            // the guide and entry buttons live in fields rather than in the returned list, and
            // OnExit disposes them.
            AEFunctions.SnapToAELayer(baseImagePlayer, "TOUR_HELP_BTN__POS", helpButton.aeItem);
            // The sound plays on push, and the page opens only after the push animation has ended.
            helpButton.OnPush.AddEventListener((object sender) =>
            {
                SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D, false, 0f, null);
            });
            helpButton.OnPushAnimEnded.AddEventListener((object obj) =>
            {
                // With web view support the server URL is prefixed to the relative path; otherwise
                // the relative path alone goes to OpenAPIWithBrowser. With no session the path is
                // empty, so the web view gets only the server URL.
                if (MJM.WebView.IsWebViewSupported)
                {
                    // A tap while the earlier view is still undisposed does nothing.
                    if (webView == null || webView.IsDisposed)
                    {
                        webView = new MJM.WebViewWithSkin(Settings.ApplicationServerURL + this.makeHelpURI(NetworkSessionManager.sessionData), true);
                    }
                }
                else
                {
                    NetworkUtil.OpenAPIWithBrowser(this.makeHelpURI(NetworkSessionManager.sessionData));
                }
            });
            // △大会ガイド

            // ▽大会エントリはこちら
            entryFromHereButton = new AEWidget.LoopPushMarkerButton(BaseImageFileSet, "ENTRY_BTN", 2, MenuAEManager.Instance.UserScreenManager);
            AEFunctions.SnapToAELayer(baseImagePlayer, "ENTRY_BTN__POS", entryFromHereButton.aeItem);
            entryFromHereButton.OnPush.AddEventListener((object sender) =>
            {
                SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D, false, 0f, null);
            });
            // Same flow as the guide button, using the entry page path.
            entryFromHereButton.OnPushAnimEnded.AddEventListener((object obj) =>
            {
                if (MJM.WebView.IsWebViewSupported)
                {
                    if (webView == null || webView.IsDisposed)
                    {
                        webView = new MJM.WebViewWithSkin(Settings.ApplicationServerURL + this.makeEntryURI(NetworkSessionManager.sessionData), true);
                    }
                }
                else
                {
                    NetworkUtil.OpenAPIWithBrowser(this.makeEntryURI(NetworkSessionManager.sessionData));
                }
            });
            // △大会エントリはこちら

            // ▽大会マップ
            int currentStageNum = (int)tournamentData.Schedule.CurrentStageID;
            // This button is snapped into place and added to mapButtons only after the loop below
            // has set its stage layers.
            var mapButton = new AEWidget.LoopPushMarkerButton(BaseImageFileSet, "MAP_BTN", 2, MenuAEManager.Instance.UserScreenManager);
            mapButton.OnPush.AddEventListener((object sender) =>
            {
                SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D, false, 0f, null);
            });
            mapButton.OnPushAnimEnded.AddEventListener((object obj) =>
            {
                if (MJM.WebView.IsWebViewSupported)
                {
                    if (webView == null || webView.IsDisposed)
                    {
                        // The tournament ID comes from the schedule captured when the buttons were
                        // built, not from data read at tap time.
                        var uri = this.makeStageInfoURI(NetworkSessionManager.sessionData, tournamentData.Schedule.TournamentID);
                        webView = new MJM.WebViewWithSkin(Settings.ApplicationServerURL + uri, true);
                    }
                }
                else
                {
                    NetworkUtil.OpenAPIWithBrowser(this.makeStageInfoURI(NetworkSessionManager.sessionData, tournamentData.Schedule.TournamentID));
                }
            });
            // 処理前にコンポジットのvisibleスイッチをリセット
            var mapComp = mapButton.Composition;
            // Each of the four stages has BTN, WIN, LOSE and LIGHT layers; all are hidden first,
            // then one is chosen by comparing the stage number with the current stage and the
            // stored result. Example: with current stage 2, not finished, and results [Win], stage
            // 1 shows WIN with no text, stage 2 shows BTN with RemainDay and LIGHT on, and stages
            // 3 and 4 show BTN with empty text.
            for (int i = 0; i < 4; i++)
            {
                var mapNumber = i + 1; // 1, 2, 3, 4
                var mapBtnCompName = "MAP" + mapNumber + "_BTN";
                var mapWinCompName = "MAP" + mapNumber + "_WIN";
                var mapLoseCompName = "MAP" + mapNumber + "_LOSE";
                var mapLightCompName = "MAP" + mapNumber + "_LIGHT";
                AEFunctions.SetVisibleLayerSwitch(mapComp, mapBtnCompName, false);
                AEFunctions.SetVisibleLayerSwitch(mapComp, mapWinCompName, false);
                AEFunctions.SetVisibleLayerSwitch(mapComp, mapLoseCompName, false);
                AEFunctions.SetVisibleLayerSwitch(mapComp, mapLightCompName, false);
                var mapCompPath = string.Empty;
                var messageCompPath = string.Empty;
                var stageEndMessage = string.Empty;
                bool endStage = false;
                var roundResult = StageResult.Unknown;
                // Stages past the end of ResultList, and all stages when there is no user data,
                // keep the result Unknown.
                if (tournamentData.UserData != null && i < tournamentData.UserData.ResultList.Count)
                {
                    roundResult = tournamentData.UserData.ResultList[i];
                }
                // 勝ち負けに応じてMAP左側のComp表示をスイッチする
                if (mapNumber > currentStageNum)
                {
                    // 未準備（通知メッセージなし）の場合
                    mapCompPath = mapBtnCompName;
                    // A stage after the current one shows its button with the message cleared.
                    messageCompPath = "MAPMES__TEXT";
                    stageEndMessage = string.Empty;
                }
                else if (mapNumber == currentStageNum
                    && !tournamentData.Schedule.IsStageFinished)
                {
                    // 開催中（通知メッセージありの場合）
                    mapCompPath = mapBtnCompName;
                    messageCompPath = "MAPMES__TEXT";
                    stageEndMessage = tournamentData.Schedule.RemainDay;
                    // Only the running stage has its LIGHT layer switched on.
                    AEFunctions.SetVisibleLayerSwitch(mapComp, mapLightCompName, true);
                }
                else if (mapNumber == currentStageNum
                    && tournamentData.Schedule.IsStageFinished
                    && roundResult == StageResult.Unknown)
                {
                    // 終了した場合
                    mapCompPath = mapLoseCompName;
                    // The current stage has finished but has no recorded result, so it shows LOSE
                    // with the end text in STAGE_END_FONT_COLOR.
                    messageCompPath = "LOSE__TEXT";
                    stageEndMessage = "終了";
                    endStage = true;
                }
                else if (roundResult == StageResult.Win)
                {
                    // 勝ち抜けた時
                    mapCompPath = mapWinCompName;
                }
                else if (roundResult == StageResult.Lose
                    || roundResult == StageResult.GiveUp)
                {
                    // 敗退した時
                    mapCompPath = mapLoseCompName;
                }
                else
                {
                    // それ以外
                    mapCompPath = mapLoseCompName;
                    // Any other case, such as an earlier stage whose result is Unknown, also shows
                    // LOSE but clears its text. The Win and Lose/GiveUp branches above leave
                    // messageCompPath empty, so their text layer is not touched.
                    messageCompPath = "LOSE__TEXT";
                    stageEndMessage = string.Empty;
                }

                if (!string.IsNullOrEmpty(mapCompPath))
                {
                    // The chosen layer is found by name inside the map composition and switched
                    // on; when a message path is set, its text layer receives stageEndMessage.
                    var mapCompLayer = AEFunctions.FindLayerByNameInAComp(mapComp, mapCompPath);
                    if (mapCompLayer != null)
                    {
                        mapCompLayer.videoActive = true;
                        if(!string.IsNullOrEmpty(messageCompPath))
                        {
                            AE.ILayer resttime = mapCompLayer.FindLayerByName(messageCompPath);
                            if (resttime != null)
                            {
                                // Text is written only when the layer's source is a FontFootage;
                                // any other source is left unchanged.
                                var fontFootage = ((AE.IHierarchyObj)resttime).sourceItem as AEWidget.Footage.FontFootage;
                                if (fontFootage != null)
                                {
                                    fontFootage.Text = stageEndMessage;
                                    if (endStage)
                                    {
                                        fontFootage.FontColor = this.STAGE_END_FONT_COLOR;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            AEFunctions.SnapToAELayer(baseImagePlayer, "MAP_BTN__POS", mapButton.aeItem);
            mapButtons.Add(mapButton);
            // △大会マップ

            if (!MJM.GameModeUtil.IsOfflineMode())
            {
                // Item, shop and gacha buttons are added only outside offline mode; the same check
                // below controls the data, mailbox and replay buttons.
                menuButtons.Add (new Menu.Item.MenuMyItemButton (this.parent));
                menuButtons.Add (new Menu.Item.MenuShopButton (this.parent));
                menuButtons.Add(new Menu.Item.MenuGachaButton(this.parent, parent.GachaNoticeMessage));
            }
            
            // The config button is added in both modes. It gets its own newly built sequence for
            // this menu, and so do the data and mailbox buttons.
            menuButtons.Add(new ConfigButton(parent, TournamentModeMenu.Create(parent)));

            if (!MJM.GameModeUtil.IsOfflineMode())
            {
                menuButtons.Add(new MenuMyDataButton(TournamentModeMenu.Create(parent), parent));
                menuButtons.Add(new MenuMailBoxButton(TournamentModeMenu.Create(parent), parent));
                menuButtons.Add(new Menu.Replay.MenuReplayButton(this.parent));
            }

            // ▽タイトルテキスト
            var titleText = baseImagePlayer.FindTextLayerByPath("SETSU__TEXT");
            // SeasonNum fills the title format; for example, 5 gives 第5節.
            titleText.Text = string.Format("第{0}節",tournamentData.Schedule.SeasonNum); // MJTEXT::大会番号
            // △タイトルテキスト

            // ▽thisScheduleはこちら
            AE.ILayer thisSchedule = AEFunctions.FindLayer(baseImagePlayer, "MATCH_WIN");
            // The MATCH_WIN panel is shown only when user data exists and is hidden otherwise.
            if (tournamentData.UserData != null)
            {
                thisSchedule.videoActive = true;
                var thisScheduleGameNum = baseImagePlayer.FindTextLayerByPath("MATCH_WIN/SIAI__TEXT");
                // A positive count fills the remaining-games text (3 gives あと3試合); zero or less
                // leaves it empty.
                if (tournamentData.UserData.RemainGame> 0)
                {
                    thisScheduleGameNum.Text = string.Format("あと{0}試合", tournamentData.UserData.RemainGame); // MJTEXT::残り試合
                }
                else
                {
                    thisScheduleGameNum.Text = string.Empty;
                }

                // The KITEI layer shows exactly when RemainGame is 0, so a negative count hides
                // both this layer and the text.
                AEFunctions.SetVisibleLayerSwitch(baseImagePlayer.composition, "MATCH_WIN/KITEI", tournamentData.UserData.RemainGame == 0);
            }
            else
            {
                thisSchedule.videoActive = false;
            }
            // △thisScheduleはこちら

            return menuButtons;
        }

        public override void OnEntry()
        {
            base.OnEntry();
            Global.GlobalSequenceRecorder.write("Menu.ModeMenu");
            // The ticket window receives the parent's ticket, its availability and the current
            // UsePlayTicket choice; OnExit writes the choice back.
            this.ticketWindow = new TicketWindow(MainModeType.OfficialDani, parent.ModePlayTicket, parent.CanUseTicket, parent.UsePlayTicket);

            // Notices are requested only when no menu notice demo is busy; the league notice check
            // is passed as the callback of the tournament result check.
            if (!MJM.DispUtil.IsMenuNoticeDemosBusy())
            {
                Menu.TournamentResult.Notice.CheckAndRequest(() =>
                {
                    MJM.LeagueUtil.LeagueNotice.CheckAndRequest();
                });
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        public override void OnExit()
        {
            base.OnExit();

            if (this.ticketWindow != null)
            {
                // Copied before Dispose, because the window reference is dropped right after.
                this.parent.UsePlayTicket = this.ticketWindow.UseTicket;
                this.ticketWindow.Dispose();
                this.ticketWindow = null;
            }

            // Disposed only if it is not already disposed, then dropped so that the next button
            // tap creates a fresh view.
            if (this.webView != null)
            {
                if (!this.webView.IsDisposed)
                {
                    this.webView.Dispose();
                }

                this.webView = null;
            }

            if (helpButton != null)
            {
                helpButton.Dispose();
                helpButton = null;
            }

            if (entryFromHereButton != null)
            {
                entryFromHereButton.Dispose();
                entryFromHereButton = null;
            }

            // Null entries are skipped, and both lists are cleared after their contents are
            // disposed.
            foreach (var b in mapButtons)
            {
                if (b != null)
                {
                    b.Dispose();
                }
            }
            mapButtons.Clear();
            foreach (var parts in aeParts)
            {
                if (parts != null)
                {
                    parts.Dispose();
                }
            }
            aeParts.Clear();
        }

        #endregion

        /// <summary>
        /// Returns the relative entry page path with the app version as its only query pair, such
        /// as tournament_view/index followed by ? and the encoded ver pair. With a null session it
        /// returns an empty string, and otherwise the session is not read.
        /// </summary>
        private string makeEntryURI(NetworkSessionManager.SessionData sessionData)
        {
            if (sessionData != null)
            {
                var gerQuery = new NameValueCollection
                {
                    {"ver", MJM.PrjConfig.AppVersion}
                };
                var query = HttpPostUtil.EncodeHttpPostQuery(gerQuery);
                return string.Format("{0}?{1}", "tournament_view/index", query);
            }
            return string.Empty;
        }

        /// <summary>
        /// Same pattern for the stage page, with tournament_id added after ver; for example, ID 12
        /// adds a tournament_id pair whose value is the string 12.
        /// </summary>
        private string makeStageInfoURI(NetworkSessionManager.SessionData sessionData, int tournamentID)
        {
            if (sessionData != null)
            {
                var gerQuery = new NameValueCollection
                {
                    {"ver", MJM.PrjConfig.AppVersion},
                    {"tournament_id", tournamentID.ToString()}
                };
                var query = HttpPostUtil.EncodeHttpPostQuery(gerQuery);
                return string.Format("{0}?{1}", "tournament_view/playdata_stage", query);
            }
            return string.Empty;
        }

        /// <summary>
        /// Same pattern for the guide page, with the version as the only query pair.
        /// </summary>
        private string makeHelpURI(NetworkSessionManager.SessionData sessionData)
        {
            if (sessionData != null)
            {
                var gerQuery = new NameValueCollection
                {
                    {"ver", MJM.PrjConfig.AppVersion}
                };
                var query = HttpPostUtil.EncodeHttpPostQuery(gerQuery);
                return string.Format("{0}?{1}", "tournament_view/help", query);
            }
            return string.Empty;
        }

        public static MJM.Sequence.SequenceBase<MenuSequenceManager> Create(MenuSequenceManager parent)
        {
            // Add-on files from all the listed categories are merged into one download list for
            // the outermost decorator.
            DownloadList downloadList = DeliveryFileUtil.CreateDownloadList(
                DeliveryFileSettings.AddonFileCategory.MultiPlay |
                DeliveryFileSettings.AddonFileCategory.Dani |
                DeliveryFileSettings.AddonFileCategory.FreeVS |            
                DeliveryFileSettings.AddonFileCategory.Official |
                DeliveryFileSettings.AddonFileCategory.Item |
                DeliveryFileSettings.AddonFileCategory.TreasureBox |
                DeliveryFileSettings.AddonFileCategory.HighDani |
                DeliveryFileSettings.AddonFileCategory.Tournament
            );

            // The new menu sits innermost and is wrapped in turn by the official info button,
            // reload button, pro avatar download, tournament mode data fetch and asset sound
            // download decorators.
            SequenceDecorator<MenuSequenceManager> sequence =
                Sound.SoundUtil.CreateAssetSoundsDownloadDecorator(
                new GetModeDataSequenceDecorator(
                new Tournament.ProAvatarDownloadDecorator<MenuSequenceManager>(
                new MJM.ReloadButtonDecorator<MenuSequenceManager>(
                new MJM.OfficialInfo.OfficialInfoButtonDecorator<MenuSequenceManager>(
                    new TournamentModeMenu(parent),
                    ()=>{ return TournamentModeMenu.Create(parent);}, parent),
                    parent.playerInfoWindow,
                    parent), // Reload ボタン
                        parent), MainModeType.Tournament, parent),
                    parent,
                false);

            var aeFileSetForLoadAE = new List<DraveBex.FileManage.AEFileSetManager>() {
                DraveBex.FileSets.MENU.GAME_ONLINE.Manager,
            };

            // The decorator chain is wrapped again by a loader for the GAME_ONLINE AE file set and
            // finally by the add-on download decorator, which also receives a main menu sequence
            // and the download list.
            return new MJM.Delivery.DownloadAddonResourceDecorator<MenuSequenceManager>(
                new LoadAEFileDecorator<MenuSequenceManager>(sequence, aeFileSetForLoadAE, parent),
                MainMenu.Create(parent), downloadList, parent
            );
        }
        /// <summary>
        /// メニュー内に定型で配置するシンプルな演出を生成し、指定レイヤーに配置
        /// </summary>
        private AEPlayer createMenuParts(
            string compName, 
            string positionCompName, 
            DraveBex.AEPlayer baseImagePlayer,
            int priority)
        {
            // Creates a looping player from the menu file set on the user screen, starts it,
            // centres its anchor and snaps it to positionCompName; the player is returned to the
            // caller and is not added to aeParts here.
            var parts = AEItemCreator.CreateAEPlayar(compName, BaseImageFileSet, MenuAEManager.Instance.UserScreenManager);
            parts.wrapMode = AEU.WrapMode.Loop;
            parts.priority = priority;
            parts.Play();
            AEFunctions.SetAnchorPoint(parts, AEU.LayoutPivot.MiddleCenter);
            AEFunctions.SnapToAELayer(baseImagePlayer, positionCompName, parts.transform);
            return parts;
        }
    }
}
