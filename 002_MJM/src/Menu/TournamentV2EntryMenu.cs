/*
 * Shows the entry screen for one tournament type and takes the player through buying entry tickets
 * and then spending them to enter. CreateButtons builds the fixed buttons, fills the header from
 * the stored mode data and picks the first panel from the entry status and ticket count. Each
 * setup method redraws the panel. clearContents first empties the text layers, hides the panels
 * and the return button, and disposes the previous panel's buttons. The method then adds its own
 * buttons, whose push-animation callbacks call the next setup method or a server request.
 * Successful buy and spend replies update the shared mode parameters and store them back through
 * Tournament.Util.SetTournamentModeParam.
 */
namespace Menu
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// The constructor is private, so instances come only from Create, which wraps them in
    /// decorators.
    /// </summary>
    internal class TournamentV2EntryMenu : Menu.Internal.MenuNode
    {
        /// <summary>
        /// Draw priority passed to every button this screen creates; the constructor sets it to 2.
        /// </summary>
        private readonly int BASE_PRIORITY;
        /// <summary>
        /// Assigned at the start of CreateButtons; until then the text-layer setters below do
        /// nothing.
        /// </summary>
        private DraveBex.AEPlayer BaseImagePlayer;
        /// <summary>
        /// Leads to the tournament mode menu; it stays hidden until setupEntrySuccessWindow shows
        /// it.
        /// </summary>
        private MoveSequenceButton CreateNextButton;
        /// <summary>
        /// Has no visible widget; code pushes it after a purchase error that ends this screen,
        /// sending the player to the main menu.
        /// </summary>
        private MoveSequenceButton_Invisible MoveToMainMenuButton;
        private BackSequenceButton BackButton;
        /// <summary>
        /// Static, so one dialog slot is shared by every instance; it is cleared when the dialog is
        /// pushed or when OnExit disposes it.
        /// </summary>
        private static MJM.SystemUI.MessageDialog m_dialog;
        /// <summary>
        /// Holds only the current panel's buttons; clearContents disposes and empties it on every
        /// redraw, so each panel replaces the previous one.
        /// </summary>
        private List<AEWidget.TouchableBase> button_list;
        private List<DraveBex.AEPlayer> parts_list;
        private List<MJM.Avatar.AvatarPlate> avatar_list;
        private readonly Tournament.TournamentV2Type tournamentType;
        private MJM.WebViewWithSkin webView;

        private TournamentV2EntryMenu(MenuSequenceManager parent, Tournament.TournamentV2Type tournamentType) : base(parent)
        {
            this.button_list = new List<AEWidget.TouchableBase>();
            this.parts_list = new List<DraveBex.AEPlayer>();
            this.avatar_list = new List<MJM.Avatar.AvatarPlate>();
            this.tournamentType = tournamentType;
            this.BASE_PRIORITY = 2;
        }

        /// <summary>
        /// Builds the fixed buttons in this order: return, next, the invisible main-menu mover,
        /// then the bottom bar. It then fills the header and chooses the first panel, returning the
        /// same fixed list on every path.
        /// </summary>
        protected override List<Menu.Internal.MenuButton> CreateButtons(DraveBex.AEPlayer baseImagePlayer)
        {
            bool flag = true;
            this.BaseImagePlayer = baseImagePlayer;
            List<Menu.Internal.MenuButton> list = new List<Menu.Internal.MenuButton>();
            // This on-screen return button leads to the tournament top menu. Its target sequence
            // is created here, before any push.
            this.BackButton = new BackSequenceButton(baseImagePlayer, base.parent, this.BaseImageFileSet, "BUTTON_RETURN", this.BASE_PRIORITY, TournamentV2TopMenu.CreateFromLowerMenu(base.parent));
            DraveBex.AEFunctions.SnapToAELayer(baseImagePlayer, "BTN_RETURN__POS", this.BackButton.Button.aeItem);
            list.Add(this.BackButton);
            this.CreateNextButton = new MoveSequenceButton(baseImagePlayer, base.parent, this.BaseImageFileSet, "BUTTON_OK", this.BASE_PRIORITY, TournamentV2ModeMenu.Create(base.parent, this.tournamentType));
            // Hidden at first; it is only shown after a successful entry.
            this.CreateNextButton.Button.Visible = false;
            list.Add(this.CreateNextButton);
            // The lambda defers building the main-menu sequence until Push is called. The other
            // buttons receive sequences that are already built.
            this.MoveToMainMenuButton = new MoveSequenceButton_Invisible(() => MainMenu.Create(base.parent), base.parent);
            list.Add(this.MoveToMainMenuButton);
            list.AddRange(TournamentV2TopMenu.CreateBottomBarButtons(base.parent, baseImagePlayer));
            AE.IComposition composition = baseImagePlayer.composition;
            TournamentV2ModeMenuData data = null;
            TournamentV2ModeMenuParam param = null;
            // If mode data cannot be read, all mode and stage layers are hidden and the header
            // shows a placeholder. The panel is emptied and only the fixed buttons remain.
            if (!Tournament.Util.GetTournamentModeDatas(this.tournamentType, out data, out param))
            {
                DraveBex.AEFunctions.SetVisibleLayerSwitch(composition, "TON", false);
                DraveBex.AEFunctions.SetVisibleLayerSwitch(composition, "3MA", false);
                DraveBex.AEFunctions.SetVisibleLayerSwitch(composition, "STG1", false);
                DraveBex.AEFunctions.SetVisibleLayerSwitch(composition, "STG2", false);
                DraveBex.AEFunctions.SetVisibleLayerSwitch(composition, "STG3", false);
                DraveBex.AEFunctions.SetVisibleLayerSwitch(composition, "STG4", false);
                baseImagePlayer.FindTextLayer("SETSU__TEXT").Text = "第---節";
                this.KaisaiDateText = string.Empty;
                this.EntryTicketText = string.Empty;
                this.clearContents();
                return list;
            }
            // The TON layer shows when the mode is not sanma and the 3MA layer shows when it is,
            // so exactly one of the two is visible.
            bool isSanma = MJM.GameModeUtil.IsSanma(data.Schedule.GameMode);
            DraveBex.AEFunctions.SetVisibleLayerSwitch(composition, "TON", !isSanma);
            DraveBex.AEFunctions.SetVisibleLayerSwitch(composition, "3MA", isSanma == flag);
            // At most one stage layer is visible. A stage ID other than these four leaves all of
            // them hidden.
            Tournament.StageID current = data.Schedule.CurrentStageID;
            DraveBex.AEFunctions.SetVisibleLayerSwitch(composition, "STG1", current == Tournament.StageID.Stage1);
            DraveBex.AEFunctions.SetVisibleLayerSwitch(composition, "STG2", current == Tournament.StageID.Stage2);
            DraveBex.AEFunctions.SetVisibleLayerSwitch(composition, "STG3", current == Tournament.StageID.Stage3);
            DraveBex.AEFunctions.SetVisibleLayerSwitch(composition, "STG4", current == Tournament.StageID.Final);
            baseImagePlayer.FindTextLayer("SETSU__TEXT").Text = $"第{data.Schedule.SeasonNum}節";
            this.KaisaiDateText = data.Schedule.InSessionDate;
            this.EntryTicketText = $"×{param.UserTicketNum}";
            // Chooses the first panel. For example, with status NONE, 1 owned ticket and 2 needed,
            // 1 < 2 gives the buy panel, while 2 owned gives the entry panel. OUT_OF_QUALIFY gives
            // the notice panel.
            if (param.EntryStatus == TournamentV2ModeMenuParam.EntryStat.OUT_OF_QUALIFY)
            {
                this.setupOutOfQualifyWindow(data, param);
            }
            else if (param.EntryStatus == TournamentV2ModeMenuParam.EntryStat.NONE)
            {
                if (param.UserTicketNum >= data.EntryTicketData.NeedTicketNum)
                {
                    this.setupEntryWindow(data, param);
                }
                else
                {
                    this.setupBuyWindow(data, param);
                }
            }
            else
            {
                // Any other status, such as JOINED after a spend, leaves the panel empty with only
                // the fixed buttons.
                this.clearContents();
            }
            return list;
        }

        /// <summary>
        /// Resets the panel area before any panel is drawn. It blanks all message texts and the
        /// consumption text, hides ENTRY_SET and the four TOUR_MES layers, and disposes the panel
        /// buttons. The next-mode button is not touched here.
        /// </summary>
        private void clearContents()
        {
            this.MessageTopText = string.Empty;
            this.MessageTopMinText = string.Empty;
            this.MessageMidText = string.Empty;
            this.MessageMidMinText = string.Empty;
            this.MessageMidBigText = string.Empty;
            this.MessageBottomMinText = string.Empty;
            this.ShouhiText = string.Empty;
            AE.IComposition composition = this.BaseImagePlayer.composition;
            DraveBex.AEFunctions.SetVisibleLayerSwitch(composition, "ENTRY_SET", false);
            DraveBex.AEFunctions.SetVisibleLayerSwitch(composition, "TOUR_MES1", false);
            DraveBex.AEFunctions.SetVisibleLayerSwitch(composition, "TOUR_MES2", false);
            DraveBex.AEFunctions.SetVisibleLayerSwitch(composition, "TOUR_MES3", false);
            DraveBex.AEFunctions.SetVisibleLayerSwitch(composition, "TOUR_MES4", false);
            // Every panel starts with the return button hidden. The entry, buy and out-of-qualify
            // windows show it again; the dialogs and success windows do not.
            this.BackButton.Button.Visible = false;
            foreach (AEWidget.TouchableBase base2 in this.button_list)
            {
                base2.Dispose();
            }
            this.button_list.Clear();
        }

        /// <summary>
        /// Wraps the menu in an official-info decorator and then a reload decorator; the reload
        /// decorator also receives the parent's player info window.
        /// </summary>
        public static MJM.Sequence.SequenceBase<MenuSequenceManager> Create(MenuSequenceManager parent, Tournament.TournamentV2Type tournamentType)
        {
            return new MJM.ReloadButtonDecorator<MenuSequenceManager>(new MJM.OfficialInfo.OfficialInfoButtonDecorator<MenuSequenceManager>(new TournamentV2EntryMenu(parent, tournamentType), parent), parent.playerInfoWindow, parent);
        }

        /// <summary>
        /// Gives the base class a main-menu button for its back action, separate from the return
        /// button made in CreateButtons.
        /// </summary>
        protected override AEWidget.LoopPushMarkerButton CreateBackButton()
        {
            return new MainMenuButton();
        }

        /// <summary>
        /// The previous sequence is the main menu, not the tournament top menu.
        /// </summary>
        protected override MJM.Sequence.SequenceBase<MenuSequenceManager> CreatePreviousSequence()
        {
            return MainMenu.Create(base.parent);
        }

        public override void OnEntry()
        {
            base.OnEntry();
        }

        /// <summary>
        /// Releases everything this screen opened: the shared warn dialog, the static message
        /// dialog and the web view if it is not already disposed. It then disposes and empties each
        /// of the three widget lists and drops the fixed button references.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
            MJM.Item.ItemDispUtil.disposeWarnDialog();
            // m_dialog is static, so it must be cleared here or a dialog left open would outlive
            // this screen.
            if (m_dialog != null)
            {
                m_dialog.Dispose();
                m_dialog = null;
            }
            this.CreateNextButton = null;
            this.MoveToMainMenuButton = null;
            this.BackButton = null;
            if (this.webView != null)
            {
                if (!this.webView.IsDisposed)
                {
                    this.webView.Dispose();
                }
                this.webView = null;
            }
            using (List<AEWidget.TouchableBase>.Enumerator enumerator = this.button_list.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    enumerator.Current.Dispose();
                }
            }
            this.button_list.Clear();
            using (List<DraveBex.AEPlayer>.Enumerator enumerator = this.parts_list.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    enumerator.Current.Dispose();
                }
            }
            this.parts_list.Clear();
            using (List<MJM.Avatar.AvatarPlate>.Enumerator enumerator = this.avatar_list.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    enumerator.Current.Dispose();
                }
            }
            this.avatar_list.Clear();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        protected override DraveBex.FileManage.CompData BaseImageCompName
        {
            get
            {
                return DraveBex.FileSets.MENU.GAME_ONLINE.CompList.TOUR_ENTRY;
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

        /// <summary>
        /// Each text setter below writes one named text layer of the base composition. They are
        /// write-only and skip the write while BaseImagePlayer is null.
        /// </summary>
        private string MessageTopText
        {
            set
            {
                if (this.BaseImagePlayer == null)
                {
                    return;
                }
                this.BaseImagePlayer.FindTextLayer("MESSAGE_TOP__TEXT").Text = value;
            }
        }

        private string MessageTopMinText
        {
            set
            {
                if (this.BaseImagePlayer == null)
                {
                    return;
                }
                this.BaseImagePlayer.FindTextLayer("MESSAGE_TOPMIN__TEXT").Text = value;
            }
        }

        private string MessageMidText
        {
            set
            {
                if (this.BaseImagePlayer == null)
                {
                    return;
                }
                this.BaseImagePlayer.FindTextLayer("MESSAGE_MID__TEXT").Text = value;
            }
        }

        private string MessageMidMinText
        {
            set
            {
                if (this.BaseImagePlayer == null)
                {
                    return;
                }
                this.BaseImagePlayer.FindTextLayer("MESSAGE_MIDMIN__TEXT").Text = value;
            }
        }

        private string MessageMidBigText
        {
            set
            {
                if (this.BaseImagePlayer == null)
                {
                    return;
                }
                this.BaseImagePlayer.FindTextLayer("MESSAGE_MIDBIG__TEXT").Text = value;
            }
        }

        private string MessageBottomMinText
        {
            set
            {
                if (this.BaseImagePlayer == null)
                {
                    return;
                }
                this.BaseImagePlayer.FindTextLayer("MESSAGE_BTMMIN__TEXT").Text = value;
            }
        }

        private string KaisaiDateText
        {
            set
            {
                if (this.BaseImagePlayer == null)
                {
                    return;
                }
                this.BaseImagePlayer.FindTextLayer("KAISAI_DATE__TEXT").Text = value;
            }
        }

        private string EntryTicketText
        {
            set
            {
                if (this.BaseImagePlayer == null)
                {
                    return;
                }
                this.BaseImagePlayer.FindTextLayer("ENTRY_TICKET__TEXT").Text = value;
            }
        }

        private string ShouhiText
        {
            set
            {
                if (this.BaseImagePlayer == null)
                {
                    return;
                }
                this.BaseImagePlayer.FindTextLayer("SHOUHI__TEXT").Text = value;
            }
        }

        /// <summary>
        /// Shows only the TOUR_MES4 notice and the return button; it adds no buttons of its own.
        /// </summary>
        private void setupOutOfQualifyWindow(TournamentV2ModeMenuData modeMenuData, TournamentV2ModeMenuParam modeMenuParam)
        {
            this.clearContents();
            DraveBex.AEFunctions.SetVisibleLayerSwitch(this.BaseImagePlayer.composition, "TOUR_MES4", true);
            this.BackButton.Button.Visible = true;
        }

        /// <summary>
        /// Panel for a player without enough tickets. It shows TOUR_MES3 and ENTRY_SET, the number
        /// of tickets for sale and a buy button that opens the purchase dialog.
        /// </summary>
        private void setupBuyWindow(TournamentV2ModeMenuData modeMenuData, TournamentV2ModeMenuParam modeMenuParam)
        {
            this.clearContents();
            DraveBex.AEFunctions.SetVisibleLayerSwitch(this.BaseImagePlayer.composition, "TOUR_MES3", true);
            DraveBex.AEFunctions.SetVisibleLayerSwitch(this.BaseImagePlayer.composition, "ENTRY_SET", true);
            this.ShouhiText = $"×{modeMenuParam.SellTicketNum}";
            // The buy button takes the entry button's slot inside ENTRY_SET, since only one of the
            // two panels is shown at a time.
            AEWidget.LoopPushMarkerButton item = new AEWidget.LoopPushMarkerButton(this.BaseImageFileSet, "BUY_BTN", this.BASE_PRIORITY, Menu.Internal.MenuAEManager.Instance.UserScreenManager);
            DraveBex.AEFunctions.SnapToAELayer(this.BaseImagePlayer, "ENTRY_SET/TOUR_ENTRY_BTN__POS", item.aeItem);
            // Shows the total price with a G suffix, for example TotalTicketPrice 300 gives
            // "300G".
            item.aePlayer.FindTextLayer("TICKET_GOLD__TEXT").Text = $"{modeMenuParam.TotalTicketPrice}G";
            item.OnPush.AddOnceEventListener(delegate (object sender) {
                SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE3, SoundManager.SourceCategory.SE_2D, false, 0f, null);
            });
            // Listeners are one-shot; the dialog that opens disposes this button through
            // clearContents anyway.
            item.OnPushAnimEnded.AddOnceEventListener(obj => this.setupBuyDialog(modeMenuData, modeMenuParam));
            this.button_list.Add(item);
            this.BackButton.Button.Visible = true;
        }

        /// <summary>
        /// Purchase confirmation dialog with pay and cancel buttons. The pay button sends the buy
        /// request and routes the reply to the success window, a retry of this dialog, or a
        /// blocking error dialog.
        /// </summary>
        private void setupBuyDialog(TournamentV2ModeMenuData modeMenuData, TournamentV2ModeMenuParam modeMenuParam)
        {
            this.clearContents();
            // Without an expiry string, the large top and middle layers are used. With one, the
            // smaller layers hold three lines, and the expiry text is shown in parentheses on the
            // middle line.
            if (string.IsNullOrEmpty(modeMenuData.EntryTicketData.ExpireDaysStr))
            {
                this.MessageTopText = $"トーナメントエントリー券を{modeMenuParam.SellTicketNum}枚購入します";
                this.MessageMidText = $"よろしいですか？";
            }
            else
            {
                this.MessageTopMinText = $"トーナメントエントリー券を{modeMenuParam.SellTicketNum}枚購入します";
                this.MessageMidMinText = $"({modeMenuData.EntryTicketData.ExpireDaysStr})";
                this.MessageBottomMinText = $"よろしいですか？";
            }
            AEWidget.LoopPushMarkerButton item = new AEWidget.LoopPushMarkerButton(this.BaseImageFileSet, "BUTTON_PAY", this.BASE_PRIORITY, Menu.Internal.MenuAEManager.Instance.UserScreenManager);
            DraveBex.AEFunctions.SnapToAELayer(this.BaseImagePlayer, "BUTTON_OK__POS", item.aeItem);
            item.aePlayer.FindTextLayer("TICKET_GOLD__TEXT").Text = $"{modeMenuParam.TotalTicketPrice}G";
            item.OnPush.AddOnceEventListener(delegate (object sender) {
                SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE3, SoundManager.SourceCategory.SE_2D, false, 0f, null);
            });
            item.OnPushAnimEnded.AddOnceEventListener(delegate (object obj) {
                // Sends the tournament ID, current stage, ticket count and total price. The
                // callback reports transport success and a response code separately.
                MJM.Network.ApplicationServerAPI.RequestTournamentV2BuyEntryTicket(modeMenuData.Schedule.TournamentID, modeMenuData.Schedule.CurrentStageID, modeMenuParam.SellTicketNum, modeMenuParam.TotalTicketPrice, delegate (bool success, System.Net.HttpStatusCode statusCode, MJM.Network.Playdata.TournamentV2BuyEntryTicketResponseCode responseCode, int afterTicketNum, int afterGoldNum, int afterChipNum, string resultStatusStr) {
                    if (success && (responseCode == MJM.Network.Playdata.TournamentV2BuyEntryTicketResponseCode.SUCCESS))
                    {
                        SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_SELECT_OK, SoundManager.SourceCategory.SE_2D, false, 0f, null);
                        // Updates the local parameters from the server's values. The sale count
                        // and price are zeroed, and the result is stored so the shared copy
                        // matches.
                        modeMenuParam.UserTicketNum = afterTicketNum;
                        this.EntryTicketText = $"×{modeMenuParam.UserTicketNum}";
                        modeMenuParam.SellTicketNum = 0;
                        modeMenuParam.TotalTicketPrice = 0;
                        Tournament.Util.SetTournamentModeParam(this.tournamentType, modeMenuParam);
                        // The returned chip and gold totals refresh the player info window
                        // directly.
                        base.parent.playerInfoWindow.UpdatePlayerProfile_MJChipAndGold(afterChipNum, afterGoldNum);
                        // A purchase leads to the success window and then straight to the entry
                        // window, without comparing the new ticket count to NeedTicketNum again.
                        this.setupBuySuccessWindow(modeMenuData, modeMenuParam);
                    }
                    else
                    {
                        // flag marks errors that end this screen; it stays false when the request
                        // itself failed.
                        bool flag = false;
                        string message = "購入失敗しました";
                        // Server text replaces the default message only when the request went
                        // through but the response code was not SUCCESS.
                        if (success && (responseCode != MJM.Network.Playdata.TournamentV2BuyEntryTicketResponseCode.SUCCESS))
                        {
                            if (!string.IsNullOrEmpty(resultStatusStr))
                            {
                                message = resultStatusStr;
                            }
                            // NG_INSUFFICIENT_FUNDS and any unlisted code leave flag false and get
                            // a warning and retry. The four listed codes block with a dialog and
                            // then leave the screen.
                            switch (responseCode)
                            {
                                case MJM.Network.Playdata.TournamentV2BuyEntryTicketResponseCode.NG_INSUFFICIENT_FUNDS:
                                    break;

                                case MJM.Network.Playdata.TournamentV2BuyEntryTicketResponseCode.Unknown:
                                case MJM.Network.Playdata.TournamentV2BuyEntryTicketResponseCode.NG_REQUEST_MISMATCH:
                                case MJM.Network.Playdata.TournamentV2BuyEntryTicketResponseCode.NG_OUT_OF_SCHEDULE:
                                case MJM.Network.Playdata.TournamentV2BuyEntryTicketResponseCode.ERROR_ALREADY_ENTRIED:
                                    flag = true;
                                    break;
                            }
                        }
                        if (flag)
                        {
                            // The dialog is given a one-element button-type array and ignores the
                            // back key, so the player must press it to continue.
                            TournamentV2EntryMenu.m_dialog = new MessageDialog_IgnoreBackKey(message, new MJM.SystemUI.MessageDialog.ButtonType[1]);
                            TournamentV2EntryMenu.m_dialog.OnPush.AddOnceEventListener(delegate (MJM.SystemUI.MessageDialog.ButtonType btn) {
                                TournamentV2EntryMenu.m_dialog.Dispose();
                                TournamentV2EntryMenu.m_dialog = null;
                                // Pushing the invisible button starts the deferred main-menu
                                // sequence built in CreateButtons.
                                this.MoveToMainMenuButton.Push();
                            });
                        }
                        else
                        {
                            // The warning is shown and this dialog is rebuilt with the same
                            // parameters, so the player can try to buy again.
                            MJM.Item.ItemDispUtil.requestWarnDialog(message);
                            this.setupBuyDialog(modeMenuData, modeMenuParam);
                        }
                    }
                });
            });
            this.button_list.Add(item);
            AEWidget.LoopPushMarkerButton cancelItem = new AEWidget.LoopPushMarkerButton(this.BaseImageFileSet, "BUTTON_CANCEL", this.BASE_PRIORITY, Menu.Internal.MenuAEManager.Instance.UserScreenManager);
            DraveBex.AEFunctions.SnapToAELayer(this.BaseImagePlayer, "BUTTON_CANCEL__POS", cancelItem.aeItem);
            cancelItem.OnPush.AddOnceEventListener(delegate (object sender) {
                SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D, false, 0f, null);
            });
            // Cancel returns to the buy panel without sending anything.
            cancelItem.OnPushAnimEnded.AddOnceEventListener(obj => this.setupBuyWindow(modeMenuData, modeMenuParam));
            this.button_list.Add(cancelItem);
        }

        /// <summary>
        /// Confirms a finished purchase. Its single centered OK button leads to the entry window
        /// using the parameters updated by the reply.
        /// </summary>
        private void setupBuySuccessWindow(TournamentV2ModeMenuData modeMenuData, TournamentV2ModeMenuParam modeMenuParam)
        {
            this.clearContents();
            this.MessageMidBigText = "購入しました";
            AEWidget.LoopPushMarkerButton item = new AEWidget.LoopPushMarkerButton(this.BaseImageFileSet, "BUTTON_OK", this.BASE_PRIORITY, Menu.Internal.MenuAEManager.Instance.UserScreenManager);
            DraveBex.AEFunctions.SnapToAELayer(this.BaseImagePlayer, "BUTTON_OK_CENTER__POS", item.aeItem);
            item.OnPush.AddOnceEventListener(delegate (object sender) {
                SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D, false, 0f, null);
            });
            item.OnPushAnimEnded.AddOnceEventListener(obj => this.setupEntryWindow(modeMenuData, modeMenuParam));
            this.button_list.Add(item);
        }

        /// <summary>
        /// Panel for a player who has enough tickets. It shows TOUR_MES1 and ENTRY_SET, the number
        /// of tickets the entry consumes, and an entry button that opens the entry dialog.
        /// </summary>
        private void setupEntryWindow(TournamentV2ModeMenuData modeMenuData, TournamentV2ModeMenuParam modeMenuParam)
        {
            this.clearContents();
            DraveBex.AEFunctions.SetVisibleLayerSwitch(this.BaseImagePlayer.composition, "TOUR_MES1", true);
            DraveBex.AEFunctions.SetVisibleLayerSwitch(this.BaseImagePlayer.composition, "ENTRY_SET", true);
            this.ShouhiText = $"×{modeMenuData.EntryTicketData.NeedTicketNum}消費";
            AEWidget.LoopPushMarkerButton item = new AEWidget.LoopPushMarkerButton(this.BaseImageFileSet, "TOUR_ENTRY_BTN", this.BASE_PRIORITY, Menu.Internal.MenuAEManager.Instance.UserScreenManager);
            DraveBex.AEFunctions.SnapToAELayer(this.BaseImagePlayer, "ENTRY_SET/TOUR_ENTRY_BTN__POS", item.aeItem);
            // Unlike the other panels, these listeners are persistent rather than one-shot. Every
            // push plays the sound and opens the dialog until clearContents disposes the button.
            item.OnPush.AddEventListener(delegate (object sender) {
                SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE3, SoundManager.SourceCategory.SE_2D, false, 0f, null);
            });
            item.OnPushAnimEnded.AddEventListener(obj => this.setupEntryDialog(modeMenuData, modeMenuParam));
            this.button_list.Add(item);
            this.BackButton.Button.Visible = true;
        }

        /// <summary>
        /// Entry confirmation dialog. OK sends the spend request for the current tournament and
        /// stage; cancel returns to the entry window.
        /// </summary>
        private void setupEntryDialog(TournamentV2ModeMenuData modeMenuData, TournamentV2ModeMenuParam modeMenuParam)
        {
            this.clearContents();
            this.MessageTopMinText = $"トーナメントエントリー券を{modeMenuData.EntryTicketData.NeedTicketNum}枚消費してエントリーします";
            this.MessageMidText = $"よろしいですか？";
            AEWidget.LoopPushMarkerButton item = new AEWidget.LoopPushMarkerButton(this.BaseImageFileSet, "BUTTON_OK", this.BASE_PRIORITY, Menu.Internal.MenuAEManager.Instance.UserScreenManager);
            DraveBex.AEFunctions.SnapToAELayer(this.BaseImagePlayer, "BUTTON_OK__POS", item.aeItem);
            item.OnPush.AddOnceEventListener(delegate (object sender) {
                SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE3, SoundManager.SourceCategory.SE_2D, false, 0f, null);
            });
            item.OnPushAnimEnded.AddOnceEventListener(delegate (object obj) {
                MJM.Network.ApplicationServerAPI.RequestTournamentV2SpendEntryTicket(modeMenuData.Schedule.TournamentID, modeMenuData.Schedule.CurrentStageID, delegate (bool success, System.Net.HttpStatusCode statusCode, bool isSpendSuccess, int afterTicketNum, string resultStatus) {
                    // Entry counts only when both the request and the spend succeed. The status
                    // then becomes JOINED, so a later CreateButtons call takes the empty-panel
                    // branch for this mode.
                    if (success && isSpendSuccess)
                    {
                        SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_SELECT_OK, SoundManager.SourceCategory.SE_2D, false, 0f, null);
                        modeMenuParam.EntryStatus = TournamentV2ModeMenuParam.EntryStat.JOINED;
                        modeMenuParam.UserTicketNum = afterTicketNum;
                        this.EntryTicketText = $"×{modeMenuParam.UserTicketNum}";
                        Tournament.Util.SetTournamentModeParam(this.tournamentType, modeMenuParam);
                        this.setupEntrySuccessWindow(modeMenuData, modeMenuParam);
                    }
                    else
                    {
                        // If the request itself failed, the default text is shown even when
                        // resultStatus is set. Otherwise the server text is used when it is not
                        // empty.
                        if (!success || string.IsNullOrEmpty(resultStatus))
                        {
                            MJM.Item.ItemDispUtil.requestWarnDialog("エントリー失敗しました");
                        }
                        else
                        {
                            MJM.Item.ItemDispUtil.requestWarnDialog(resultStatus);
                        }
                        // After a failed spend the dialog is rebuilt unchanged, so the player can
                        // retry or cancel.
                        this.setupEntryDialog(modeMenuData, modeMenuParam);
                    }
                });
            });
            this.button_list.Add(item);
            AEWidget.LoopPushMarkerButton cancelItem = new AEWidget.LoopPushMarkerButton(this.BaseImageFileSet, "BUTTON_CANCEL", this.BASE_PRIORITY, Menu.Internal.MenuAEManager.Instance.UserScreenManager);
            DraveBex.AEFunctions.SnapToAELayer(this.BaseImagePlayer, "BUTTON_CANCEL__POS", cancelItem.aeItem);
            cancelItem.OnPush.AddOnceEventListener(delegate (object sender) {
                SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D, false, 0f, null);
            });
            cancelItem.OnPushAnimEnded.AddOnceEventListener(obj => this.setupEntryWindow(modeMenuData, modeMenuParam));
            this.button_list.Add(cancelItem);
        }

        /// <summary>
        /// Last panel of the entry flow. It shows the completion text and moves the hidden
        /// next-mode button to the center, then shows it.
        /// </summary>
        private void setupEntrySuccessWindow(TournamentV2ModeMenuData modeMenuData, TournamentV2ModeMenuParam modeMenuParam)
        {
            this.clearContents();
            this.MessageMidBigText = "エントリーしました";
            // The button keeps the mode-menu sequence built in CreateButtons, so pushing it leads
            // on to TournamentV2ModeMenu for this tournament type.
            this.CreateNextButton.Button.Visible = true;
            DraveBex.AEFunctions.SnapToAELayer(this.BaseImagePlayer, "BUTTON_OK_CENTER__POS", this.CreateNextButton.Button.aeItem);
        }
    }
}
