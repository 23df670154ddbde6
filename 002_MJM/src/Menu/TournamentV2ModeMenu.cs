/*
 * Builds the tournament mode screen. CreateButtons reads the schedule, the user's results and the
 * selected pro through Tournament.Util.GetTournamentModeDatas, then fills in the season text, a
 * four-stage map, the rank badge and the pro info panel, and returns the buttons for the base
 * menu. Objects it creates (map buttons, panel players, avatar loader) are kept in fields so that
 * OnUpdate can tick the loader each frame and OnExit can dispose them, along with the web view and
 * the ticket window made in OnEntry. Create wraps a new instance in pro-avatar, reload and
 * official-info decorators, and FullCreate puts further download and file-loading decorators
 * around that same chain. TournamentV2ModeMenuParam holds per-user entry state and returns it as
 * JSON text.
 */
using System;
using System.Collections.Generic;
using MJM;
using MJM.Network.Internal;
using AEU = DraveBex;

namespace Menu
{
    internal class TournamentV2ModeMenu : Internal.MenuNode
    {
        /// <summary>
        /// Selects which data CreateButtons reads, is passed on to the pro selector and to the
        /// reload target, and is sent as syumoku_no in the stage info query.
        /// </summary>
        private readonly Tournament.TournamentV2Type tournamentType;
        /// <summary>
        /// Base draw priority, set to 2 in the constructor; the change button and avatar model sit
        /// at +1 and the change panel at +2.
        /// </summary>
        private readonly int BASE_PRIORITY;

        List<AEWidget.TouchableBase> button_list = new List<AEWidget.TouchableBase>();
        /// <summary>
        /// Players made for the pro panel; this menu owns them and disposes them in OnExit.
        /// </summary>
        List<DraveBex.AEPlayer> parts_list = new List<DraveBex.AEPlayer>();
        List<Tournament.TournamentAvatarPlate> m_avatar_plate_list = new List<Tournament.TournamentAvatarPlate>();
        /// <summary>
        /// Created only when a pro is selected; OnUpdate ticks it while set, and OnExit disposes it
        /// and resets it to null.
        /// </summary>
        Tournament.AvatarPlateLoader_Advanced m_loader = null;
        /// <summary>
        /// Created in OnEntry; OnExit copies its UseTicket back to the parent before disposing it.
        /// </summary>
        TicketWindow ticketWindow = null;

        /// <summary>
        /// Opened on the first map tap and reused until it is disposed, so repeated taps do not
        /// stack views.
        /// </summary>
        MJM.WebViewWithSkin webView;
        
        /// <summary>
        /// Text colour for the "終了" message on an ended final stage.
        /// </summary>
        readonly UnityEngine.Color STAGE_END_FONT_COLOR = new UnityEngine.Color(2.0f / 3.0f, 72.0f / 103.0f, 1);
        /// <summary>
        /// The map button is not in the list that CreateButtons returns, so this menu keeps it here
        /// and disposes it itself in OnExit.
        /// </summary>
        private List<AEWidget.TouchableBase> mapButtons = new List<AEWidget.TouchableBase>();

        /// <summary>
        /// Private: instances come only from Create and FullCreate, which wrap them in their
        /// decorators.
        /// </summary>
        private TournamentV2ModeMenu(MenuSequenceManager parent, Tournament.TournamentV2Type tournamentType)
            : base(parent)
        {
            this.tournamentType = tournamentType;

            BASE_PRIORITY = 2;
        }

        protected override DraveBex.FileManage.CompData BaseImageCompName
        {
            get
            {
                return DraveBex.FileSets.MENU.GAME_ONLINE.CompList.TOUR_MENU;
            }
        }

        protected override AEAuthFileSet BaseImageFileSet
        {
            get
            {
                return DraveBex.FileSets.MENU.GAME_ONLINE.FileSet;
            }
        }

        protected override string BackButtonLabel
        {
            get
            {
                return "MainMenu";
            }
        }

        protected override AEWidget.LoopPushMarkerButton CreateBackButton()
        {
            return new MainMenuButton();
        }

        protected override MJM.Sequence.SequenceBase<MenuSequenceManager> CreatePreviousSequence()
        {
            return MainMenu.Create(parent);
        }

        /// <summary>
        /// Builds the return and bottom-bar buttons first, so the screen still has a way out when
        /// the mode data cannot be read. Otherwise it fills in the data-driven layers and adds the
        /// mode button, plus the pro change button for non-Pro accounts.
        /// </summary>
        protected override List<Internal.MenuButton> CreateButtons(DraveBex.AEPlayer baseImagePlayer)
        {
            bool do_move_button = true;

            List<Internal.MenuButton> menu_button = new List<Internal.MenuButton>();

            // Return goes back to the tournament top menu, created for re-entry from a lower menu.
            BackSequenceButton back_button = new BackSequenceButton(baseImagePlayer, parent, BaseImageFileSet, "BUTTON_RETURN", BASE_PRIORITY, TournamentV2TopMenu.CreateFromLowerMenu(parent));
            DraveBex.AEFunctions.SnapToAELayer(baseImagePlayer, "BTN_RETURN__POS", back_button.Button.aeItem);
            menu_button.Add(back_button);

            //アニメーションする、ないボタンの追加
            menu_button.AddRange(TournamentV2TopMenu.CreateBottomBarButtons(parent, baseImagePlayer));
            
            TournamentV2ModeMenuData modeMenuData;
            TournamentV2ModeMenuParam param;
            // Without mode data, only the navigation buttons are returned and no map, rank or pro
            // panel is built.
            if(!Tournament.Util.GetTournamentModeDatas(tournamentType, out modeMenuData, out param))
            {
                return menu_button;
            }

            AE.IComposition baseComp = baseImagePlayer.composition;

            //第N回
            baseImagePlayer.FindTextLayer("SETSU__TEXT").Text = string.Format("第{0}節", modeMenuData.Schedule.SeasonNum);

            //マップ
            int currentStageID = (int)modeMenuData.Schedule.CurrentStageID;
            {
                // The map button opens the stage info page: OnPush plays the click sound and
                // OnPushAnimEnded opens the page.
                AEWidget.LoopPushMarkerButton mapButton = new AEWidget.LoopPushMarkerButton(
                    BaseImageFileSet, "MAP_BTN", BASE_PRIORITY, Menu.Internal.MenuAEManager.Instance.UserScreenManager, null);
                mapButton.OnPush.AddEventListener(
                    (sender) =>
                {
                    SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2);
                });
                // Runs after the push animation. On platforms with web view support, the stage URL
                // is appended to the application server URL and shown in a skinned view; on other
                // platforms the same relative URI goes to the browser helper.
                mapButton.OnPushAnimEnded.AddEventListener(
                    (obj) => 
                { 
                    if (MJM.WebView.IsWebViewSupported)
                    {
                        if (webView == null || webView.IsDisposed)
                        {
                            var uri = makeStageInfoURI(MJM.Network.NetworkSessionManager.sessionData, modeMenuData.Schedule.TournamentID);
                            webView = new WebViewWithSkin(MJM.Network.Settings.ApplicationServerURL + uri, true);
                        }
                    }
                    else
                    {
                        MJM.Network.NetworkUtil.OpenAPIWithBrowser(makeStageInfoURI(MJM.Network.NetworkSessionManager.sessionData, modeMenuData.Schedule.TournamentID)); 
                    }
                });
                //ステージごと
                AE.IComposition mapComp = mapButton.Composition;
                // Four stage slots, numbered 1 to 4. All four layers of each slot are hidden
                // first, so that exactly the one chosen below is shown.
                for (int i = 0; i < 4; ++i)
                {
                    int number = i + 1;
                    string btnName = "MAP" + number + "_BTN";
                    string winName = "MAP" + number + "_WIN";
                    string loseName = "MAP" + number + "_LOSE";
                    string lightName = "MAP" + number + "_LIGHT";
                    //全部非表示
                    DraveBex.AEFunctions.SetVisibleLayerSwitch(mapComp, btnName, false);
                    DraveBex.AEFunctions.SetVisibleLayerSwitch(mapComp, winName, false);
                    DraveBex.AEFunctions.SetVisibleLayerSwitch(mapComp, loseName, false);
                    DraveBex.AEFunctions.SetVisibleLayerSwitch(mapComp, lightName, false);

                    string visibleLayerName = string.Empty;
                    string messageLayerName = string.Empty;
                    string message = string.Empty;

                    bool endFlag = false;

                    Tournament.StageResult resultIcon = Tournament.StageResult.Unknown;

                    // A missing UserData, or a result list shorter than this index, leaves the
                    // slot as Unknown.
                    if (modeMenuData.UserData != null && i < modeMenuData.UserData.ResultList.Count)
                    {
                        resultIcon = modeMenuData.UserData.ResultList[i];
                    }

                    // Chooses the layer from the slot number compared with the current stage.
                    // Example: current stage 2 and not finished gives stage 1 its result from
                    // ResultList[0], stage 2 the button with RemainDay and the light, and stages 3
                    // and 4 the button with an empty message.
                    if (number > currentStageID)
                    {
                        //開催前
                        visibleLayerName = btnName;
                        messageLayerName = "MAPMES__TEXT";
                        message = string.Empty;
                    }
                    else if (number == currentStageID && !modeMenuData.Schedule.IsStageFinished)
                    {
                        //開催中
                        visibleLayerName = btnName;
                        messageLayerName = "MAPMES__TEXT";
                        message = modeMenuData.Schedule.RemainDay;
                        DraveBex.AEFunctions.SetVisibleLayerSwitch(mapComp, lightName, true);
                    }
                    else if (number == currentStageID && modeMenuData.Schedule.IsStageFinished && resultIcon == Tournament.StageResult.Unknown)
                    {
                        //最終ステージ＆終了
                        visibleLayerName = loseName;
                        messageLayerName = "LOSE__TEXT";
                        message = "終了";
                        endFlag = true;
                    }
                    else if (resultIcon == Tournament.StageResult.Win)
                    {
                        //勝ち
                        visibleLayerName = winName;
                    }
                    else if (resultIcon == Tournament.StageResult.Lose || resultIcon == Tournament.StageResult.GiveUp)
                    {
                        //負け
                        visibleLayerName = loseName;
                    }
                    else
                    {
                        //ありえないけど一応負けに
                        visibleLayerName = loseName;
                        messageLayerName = "LOSE__TEXT";
                        message = string.Empty;
                    }

                    //表示非表示の差し替えと文字変更
                    if (!string.IsNullOrEmpty(visibleLayerName))
                    {
                        AE.ILayer visibleLayer = DraveBex.AEFunctions.FindLayerByNameInAComp(mapComp, visibleLayerName);
                        if (visibleLayer != null)
                        {
                            visibleLayer.videoActive = true;
                            if (!string.IsNullOrEmpty(messageLayerName))
                            {
                                AE.ILayer messageLayer = visibleLayer.FindLayerByName(messageLayerName);
                                if (messageLayer != null)
                                {
                                    AEWidget.Footage.FontFootage footage = messageLayer.sourceItem as AEWidget.Footage.FontFootage;
                                    if (footage != null)
                                    {
                                        footage.Text = message;
                                        if (endFlag)
                                        {
                                            footage.FontColor = STAGE_END_FONT_COLOR;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // The button is positioned on its marker layer in the base image and then tracked
                // for disposal.
                DraveBex.AEFunctions.SnapToAELayer(baseImagePlayer, "MAP_BTN__POS", mapButton.aeItem);
                mapButtons.Add(mapButton);
            }

            //対戦モードボタン作成
            TournamentModeMenuButton modeButton = new TournamentModeMenuButton(
                                modeMenuData.Schedule.GameMode, modeMenuData.Schedule.CurrentStageID, "TOUR_BTN",
                                baseImagePlayer, parent, BaseImageFileSet);
            menu_button.Add(modeButton);

            //順位
            AE.ILayer rankBaseLayer = DraveBex.AEFunctions.FindLayerByNameInAComp(baseComp, "RANK");
            // The badge is shown only for a rank above zero, for example 3 → "3位". TOP_EFF is
            // visible only when IsCurrentRankWin is true, because do_move_button is true.
            if (rankBaseLayer != null)
            {
                if (modeMenuData.UserData != null && modeMenuData.UserData.CurrentRank != null && modeMenuData.UserData.CurrentRank.Value > 0)
                {
                    rankBaseLayer.videoActive = true;
                    AEWidget.Footage.FontFootage rankText = baseImagePlayer.FindTextLayerByPath("RANK/RANK__TEXT");
                    if(rankText != null)
                    {
                        rankText.Text = string.Format("{0}位", modeMenuData.UserData.CurrentRank);
                    }
                    AE.ILayer effLayer = rankBaseLayer.FindLayerByName("TOP_EFF");
                    if (effLayer != null)
                    {
                        effLayer.videoActive = (modeMenuData.UserData.IsCurrentRankWin != null && modeMenuData.UserData.IsCurrentRankWin.Value == do_move_button);
                    }
                }
                else
                {
                    rankBaseLayer.videoActive = false;
                }
            }

            // The flag is true only when the profile can be read and its account type is Pro. An
            // unreadable profile counts as non-Pro.
            bool isIkafuser = false;
            PlayerProfileData pfData;
            if (UserDataManager.GetData<PlayerProfileData>(UserDataType.PlayerProfile, out pfData))
            {
                isIkafuser = pfData.AccountType == UserAccountType.Pro;
            }

            // プロ選手情報ボタン生成
            if (!isIkafuser)
            {
                //プロ情報パーツ
                DraveBex.AEPlayer proPlayer = DraveBex.AEItemCreator.CreateAEPlayar("TOUR_PRO", BaseImageFileSet, DraveBex.AEScreens.User);
                // If the panel player cannot be created, the panel is skipped, but the change
                // button below is still added.
                if (proPlayer != null)
                {
                    parts_list.Add(proPlayer);
                    //プロ情報パーツの存在場所更新
                    int selectedProID = param.SelectedProUserID;
                    // A selected pro ID of 0 means none chosen: the panel player is created and
                    // tracked but not positioned, while the change button is still added.
                    if (selectedProID != 0)
                    {
                        proPlayer.wrapMode = AEU.WrapMode.ClampForever;
                        proPlayer.priority = BASE_PRIORITY;
                        DraveBex.AEFunctions.SnapToAELayer(baseImagePlayer, "TOUR_PRO__POS", proPlayer);

                        //BET数表示
                        string proBetStr = null;
                        // The bet text is the RewardChip of the list entry whose UserID matches
                        // the selected pro, for example 1200 → "1200"; it is "---" when no entry
                        // matches.
                        foreach (var element in modeMenuData.SelectProData.ProList)
                        {
                            if (element.UserID == selectedProID)
                            {
                                proBetStr = string.Format("{0}", element.RewardChip);
                                break;
                            }
                        }
                        if (string.IsNullOrEmpty(proBetStr))
                        {
                            proBetStr = "---";
                        }
                        proPlayer.FindTextLayer("TOUR_CHIP__TEXT").Text = proBetStr;

                        //モデルの構成
                        m_loader = new Tournament.AvatarPlateLoader_Advanced(true, 5f);
                        m_avatar_plate_list = m_loader.CreateProAvatars(new List<int> { selectedProID }, modeMenuData.Schedule.TournamentID);
                        if (m_avatar_plate_list.Count > 0)
                        {
                            Tournament.TournamentAvatarPlate model = m_avatar_plate_list[0];
                            DraveBex.AEFunctions.SnapToAELayer(proPlayer, "PRO_AVT__POS", model.aeItem);

                            model.Priority = BASE_PRIORITY + 1;
                            model.ReqVisible(true);

                            // The plate's name label comes from the matching list entry; without a
                            // match it keeps whatever the loader set.
                            foreach (var element in modeMenuData.SelectProData.ProList)
                            {
                                if (model.UserID == element.UserID)
                                {
                                    model.NameLabel = element.NickName;
                                    break;
                                }
                            }
                            model.KatagakiVisible = false;
                        }

                        // The change-now panel is positioned on a marker inside the pro panel and
                        // drawn above the avatar.
                        DraveBex.AEPlayer changePanel = DraveBex.AEItemCreator.CreateAEPlayar("PRO_CHANGE_NOW", BaseImageFileSet, DraveBex.AEScreens.User);
                        changePanel.wrapMode = AEU.WrapMode.ClampForever;
                        changePanel.priority = BASE_PRIORITY + 2;
                        DraveBex.AEFunctions.SnapToAELayer(proPlayer, "PRO_CHANGE_BTN__POS", changePanel);
                        parts_list.Add(changePanel);
                    }
                }

                //プロ情報変更ボタン
                MoveSequenceButton changeButton = new MoveSequenceButton(
                    baseImagePlayer, parent,
                    BaseImageFileSet, "BUTTON_CHANGE",
                    BASE_PRIORITY + 1,
                    TournamentV2ProSelector.Create(parent, tournamentType));
                DraveBex.AEFunctions.SnapToAELayer(baseImagePlayer, "BUTTON_CHANGE__POS", changeButton.Button.aeItem);
                menu_button.Add(changeButton);
            }

            //Proアカウントでない場合はWARNING3を表示
            DraveBex.AEFunctions.SetVisibleLayerSwitch(baseImagePlayer.composition, "WARNING3", !isIkafuser);

            return menu_button;
        }

        public override void OnEntry()
        {
            base.OnEntry();
            // The ticket window is seeded from the parent's ticket state; OnExit writes the user's
            // choice back.
            ticketWindow = new TicketWindow(MainModeType.OfficialDani, parent.ModePlayTicket, parent.CanUseTicket, parent.UsePlayTicket);
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            // The avatar loader needs per-frame updates to progress, and runs only while a pro
            // panel exists.
            if(m_loader != null)
            {
                m_loader.Update();
            }
        }

        /// <summary>
        /// Besides the base cleanup, this releases everything CreateButtons and OnEntry made. The
        /// ticket choice is saved to the parent before the window is disposed, and the web view is
        /// disposed only if it is still open.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
            foreach (var mapButton in mapButtons)
            {
                if (mapButton != null) { mapButton.Dispose(); }
            }
            mapButtons.Clear();

            if (ticketWindow != null)
            {
                parent.UsePlayTicket = ticketWindow.UseTicket;
                ticketWindow.Dispose();
                ticketWindow = null;
            }

            if(webView != null)
            {
                if(!webView.IsDisposed)
                {
                    webView.Dispose();
                }
                webView = null;
            }

            foreach (AEWidget.TouchableBase button in button_list){
                button.Dispose();
            }
            button_list.Clear();

            foreach (DraveBex.AEPlayer part in parts_list){
                part.Dispose();
            }
            parts_list.Clear();

            // The plate list is replaced, not cleared, before its loader is disposed.
            m_avatar_plate_list = new List<Tournament.TournamentAvatarPlate>();
            if(m_loader != null)
            {
                m_loader.Dispose();
                m_loader = null;
            }
        }

        /// <summary>
        /// Returns a URI relative to the server: the stage page path, then "?" and the encoded ver,
        /// tournament_id and syumoku_no. The session data is not encoded; it only decides between
        /// that URI and an empty string when it is null.
        /// </summary>
        private string makeStageInfoURI(MJM.Network.NetworkSessionManager.SessionData sessionData, int tournamentID)
        {
            const string tournament_view = "tournament_view/playdata_v2_stage";
            if(sessionData != null)
            {
                var param = new System.Collections.Specialized.NameValueCollection
                {
                   { "ver",               PrjConfig.AppVersion},
                   { "tournament_id",     tournamentID.ToString()},
                   { "syumoku_no",        ( (int)tournamentType).ToString()}
                };
                var paramString = HttpPostUtil.EncodeHttpPostQuery( param );
                return string.Format("{0}?{1}", tournament_view, paramString);
            }
            else
            {
                return string.Empty;
            }
        }

#region シーケンス生成部
        /// <summary>
        /// The inner chain is the same as the one Create returns. The reload callback rebuilds
        /// through Create, so a reload skips the outer download and file-loading steps. The whole
        /// chain loads the GAME_ONLINE file set, and MainMenu.Create(parent) is given to the addon
        /// download decorator.
        /// </summary>
        public static MJM.Sequence.SequenceBase<MenuSequenceManager> FullCreate(MenuSequenceManager parent, Tournament.TournamentV2Type tournamentType)
        {
            var tournamentSeq =
                Sound.SoundUtil.CreateAssetSoundsDownloadDecorator(
                new DLFileList.SequenceUtil<MenuSequenceManager>.RestartFileListObservationDecorator(
                    new GetModeDataSequenceDecorator(
                        new Tournament.ProAvatarDownloadDecorator<MenuSequenceManager>(
                            new MJM.ReloadButtonDecorator<MenuSequenceManager>(
                                new MJM.OfficialInfo.OfficialInfoButtonDecorator<MenuSequenceManager>(
                                new TournamentV2ModeMenu(parent, tournamentType),
                                () =>
                                {
                                    return TournamentV2ModeMenu.Create(parent, tournamentType);
                                }, parent),
                                parent.playerInfoWindow, parent), parent, tournamentType
                        ), MainModeType.TournamentV2, parent
                    ), parent
                )
                , parent);

            var fileSets = new List<DraveBex.FileManage.AEFileSetManager>
            {
                DraveBex.FileSets.MENU.GAME_ONLINE.Manager
            };
            var seq = DLFileList.SequenceUtil<MenuSequenceManager>.CreateUpdatedAddonsDownloadDecorator(
            new MJM.Sequence.LoadAEFileDecorator<MenuSequenceManager>(tournamentSeq, fileSets, parent),
            MainMenu.Create(parent), parent);

            return seq;
        }

        /// <summary>
        /// Lighter entry point without file loading or downloads; the reload callback rebuilds the
        /// screen through this method.
        /// </summary>
        public static MJM.Sequence.SequenceBase<MenuSequenceManager> Create(MenuSequenceManager parent, Tournament.TournamentV2Type tournamentType)
        {
            return new Tournament.ProAvatarDownloadDecorator<MenuSequenceManager>(
                new MJM.ReloadButtonDecorator<MenuSequenceManager>(
                    new MJM.OfficialInfo.OfficialInfoButtonDecorator<MenuSequenceManager>(
                    new TournamentV2ModeMenu(parent, tournamentType),
                    () =>
                    {
                        return TournamentV2ModeMenu.Create(parent, tournamentType);
                    }, parent),
                    parent.playerInfoWindow, parent),
               parent, tournamentType
            );
        }
#endregion
    }

    /// <summary>
    /// Per-user entry state for a tournament mode. CreateButtons reads only SelectedProUserID from
    /// it, and a value of 0 there means no pro is selected.
    /// </summary>
    public class TournamentV2ModeMenuParam
    {
        /// <summary>
        /// Serialised as its integer value: UNKNOWN is 0 and OUT_OF_SCHEDULE is 4, in declaration
        /// order.
        /// </summary>
        public enum EntryStat
        {
            UNKNOWN,
            NONE,
            JOINED,
            OUT_OF_QUALIFY,  //トーナメント出場不能
            OUT_OF_SCHEDULE, //通常通りの日付を過ぎて出場不能
        }

        public int SelectedProUserID;
        public EntryStat EntryStatus;
        public int UserTicketNum;
        public int SellTicketNum; //入場券の数
        public int TotalTicketPrice; //入場券を全て売った場合に得られる額（ユーザーが現在持っている量)

        public TournamentV2ModeMenuParam(int selectedProUserID, EntryStat entryStatus, int userTicketNum, int sellTicketNum, int totalTicketPrice)
        {
            this.SelectedProUserID = selectedProUserID;
            this.EntryStatus = entryStatus;
            this.UserTicketNum = userTicketNum;
            this.SellTicketNum = sellTicketNum;
            this.TotalTicketPrice = totalTicketPrice;
        }

        /// <summary>
        /// Hand-built JSON in which the doubled braces become literal braces and every field is a
        /// bare number. For example, (5, JOINED, 2, 1, 300) gives {"selected_pro_user_id":5,
        /// "entry_status":2, "user_ticket_num":2, "sell_ticket_num":1, "total_ticket_price":300}.
        /// </summary>
        public string ToJSONString()
        {
            return string.Format("{{\"selected_pro_user_id\":{0}, \"entry_status\":{1}, \"user_ticket_num\":{2}, \"sell_ticket_num\":{3}, \"total_ticket_price\":{4}}}",
                   SelectedProUserID,
                   (int)EntryStatus,
                   UserTicketNum,
                   SellTicketNum,
                   TotalTicketPrice);
        }

        public override string ToString()
        {
            return ToJSONString();
        }
    }
}
