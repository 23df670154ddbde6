/*
 * Drives the shared on-screen layer of a casino game. It owns a looping base composition whose
 * skin layers, bet, win and paid text fields and anchor layers the other members use. Around it
 * sit message players snapped to those anchors, an OK dialog, bet-type buttons and a delayed busy
 * indicator. Subclasses call createBaseAuth first, because SetBetNum, SetWinNum, the paid-text
 * methods and the message methods read the base player. Every button goes through one helper that
 * replaces the field's old button, wires a push sound and the caller's action, then positions it
 * from the bottom-right safe-area corner.
 */
using System.Collections;
using UnityEngine;
using DraveBex;
using CasinoSound;
using AEU = DraveBex;
using FileSets = DraveBex.FileSets;

namespace CasinoDisp
{

    /// <summary>
    /// Holds one player per display role, and each Replace or Create call disposes the previous
    /// occupant of its field before storing the new one, so at most one of each exists at a time.
    /// </summary>
    public abstract class CasinoGameDispBase
    {
        #region プロパティ
        public AEPlayer BaseAuth { get { return this.m_base_auth; } }
        public CasinoCommonDisp CommonDisp { get { return this.m_common_disp; } }

        /// <summary>
        /// True while m_bet_button holds a button; that field carries either the bet or the
        /// double-up button, and the collect button in m_no_bet_button does not count here.
        /// </summary>
        public bool IsAnyBetButtonActive { get { return this.m_bet_button != null; } }

        #endregion


        #region 実装
        /// <summary>
        /// Only the common display is kept; the busy indicator is created here but is shown only
        /// when busyAuthRequestTask later calls Play on it.
        /// </summary>
        public CasinoGameDispBase(CasinoCommonDisp commonDisp, Defines.CasinoPlayerStatus playerStatus)
        {
            this.m_common_disp = commonDisp;
            this.m_busy_auth = new MJM.SystemUI.BusyAuth("SlotDispBase", false);
        }

        /// <summary>
        /// Starts a coroutine that shows the busy indicator after BUSY_AUTH_DELAY_TIME (1 second);
        /// calling CancelDispBusyAuth within that second means the indicator is never shown.
        /// </summary>
        public void ReserveDispBusyAuth()
        {
            this.m_busy_auth_request_task = CoroutineBeh.StartCoroutine(this.busyAuthRequestTask(BUSY_AUTH_DELAY_TIME));
        }

        /// <summary>
        /// Stops a pending delayed request and also stops the indicator itself, so it works both
        /// before and after the delay has elapsed.
        /// </summary>
        public void CancelDispBusyAuth()
        {
            if (this.m_busy_auth_request_task != null)
            {
                CoroutineBeh.StopCoroutine(this.m_busy_auth_request_task);
                this.m_busy_auth_request_task = null;
            }

            if (this.m_busy_auth != null)
                this.m_busy_auth.Stop();
        }

        /// <summary>
        /// With a delay of zero or less the indicator plays in the coroutine's first step; the task
        /// field is cleared afterwards so CancelDispBusyAuth then sees no pending request.
        /// </summary>
        private IEnumerator busyAuthRequestTask(float in_delay_sec)
        {
            if (in_delay_sec > 0.0f)
            {
                yield return new WaitForSeconds(in_delay_sec);
            }
            this.m_busy_auth.Play();
            this.m_busy_auth_request_task = null;
        }

        /// <summary>
        /// CancelDispBusyAuth runs before the busy indicator is disposed and nulled, so a pending
        /// coroutine cannot reach m_busy_auth.Play afterwards. The base player is not released
        /// here; disposeBaseAuth does that.
        /// </summary>
        public virtual void Dispose()
        {
            this.DisposeBetButton();
            this.DisposeDoubleUpButton();
            this.DisposeCollectButton();
            this.disposeMessageDialog();
            this.disposeMainMessage();
            this.disposeSubMessage();

            this.CancelDispBusyAuth();
            if (this.m_busy_auth != null)
            {
                this.m_busy_auth.Dispose();
                this.m_busy_auth = null;
            }

            this.m_common_disp = null;
        }

        /// <summary>
        /// The base is created paused with priority -50, compared with -49 for message players and
        /// -43 for buttons, and its skin starts at DEFAULT.
        /// </summary>
        protected void createBaseAuth(string compName, AEAuthFileSet fileAssets)
        {
            var player = AEItemCreator.CreateAEPlayar(compName, fileAssets, AEScreens.User);
            player.priority = -50;
            player.wrapMode = AEU.WrapMode.Loop;
            player.Pause();
            this.m_base_auth = player;
            this.changeBaseSkin(BaseSkinType.DEFAULT);
        }

        /// <summary>
        /// Shows only the grunge layer matching skin, e.g. RED shows BG_GRUNGE_RED and hides
        /// BG_GRUNGE; does nothing before createBaseAuth.
        /// </summary>
        protected void changeBaseSkin(BaseSkinType skin)
        {
            if (this.m_base_auth == null)
            {
                return;
            }

            AEFunctions.SetVisibleLayerSwitch(this.m_base_auth.composition, "BG_GRUNGE", skin == BaseSkinType.DEFAULT);
            AEFunctions.SetVisibleLayerSwitch(this.m_base_auth.composition, "BG_GRUNGE_RED", skin == BaseSkinType.RED);

            // The blue and purple layers are looked up first and switched only when found, while
            // the default and red layers are switched without a lookup.
            if (AEFunctions.FindLayerByNameInAComp(this.m_base_auth.composition, "BG_GRUNGE_BLUE") != null)
            {
                AEFunctions.SetVisibleLayerSwitch(this.m_base_auth.composition, "BG_GRUNGE_BLUE", skin == BaseSkinType.BLUE);
            }
            if (AEFunctions.FindLayerByNameInAComp(this.m_base_auth.composition, "BG_GRUNGE_PURPLE") != null)
            {
                AEFunctions.SetVisibleLayerSwitch(this.m_base_auth.composition, "BG_GRUNGE_PURPLE", skin == BaseSkinType.PURPLE);
            }
        }

        protected void disposeBaseAuth()
        {
            if (this.m_base_auth != null)
            {
                this.m_base_auth.Dispose();
                this.m_base_auth = null;
            }
        }

        /// <summary>
        /// Any open dialog is disposed first, so only one exists at a time. The optional action is
        /// registered before the listener that disposes the dialog on push, and both are once-only
        /// listeners.
        /// </summary>
        public void RequestMessageDialog(string in_message, System.Action in_action = null)
        {
            this.disposeMessageDialog();
            this.m_dialog = new MJM.SystemUI.MessageDialog(in_message, MJM.SystemUI.MessageDialog.ButtonType.OK);

            if (in_action != null)
            {
                this.m_dialog.OnPush.AddOnceEventListener((sender) =>
                {
                    in_action.Invoke();
                });
            }

            this.m_dialog.OnPush.AddOnceEventListener((sender) =>
            {
                this.disposeMessageDialog();
            });
        }

        private void disposeMessageDialog()
        {
            if (this.m_dialog != null)
            {
                this.m_dialog.Dispose();
                this.m_dialog = null;
            }
        }

        #region メッセージ

        /// <summary>
        /// Takes ownership of in_player: it is disposed on the next ReplaceMainMessage or on
        /// Dispose. It is played with the given wrap mode and snapped to the base's
        /// GRUNGEWIN_TEXT__POS layer, so the base must already exist.
        /// </summary>
        public void ReplaceMainMessage(AEPlayer in_player, AEU.WrapMode in_wrap_mode = AEU.WrapMode.Loop)
        {
            this.disposeMainMessage();

            in_player.priority = -49;
            in_player.wrapMode = in_wrap_mode;
            in_player.Play();

            AEFunctions.SnapToAELayer(this.BaseAuth, "GRUNGEWIN_TEXT__POS", in_player);

            this.m_grungewin_main_message_auth = in_player;
        }

        private void disposeMainMessage()
        {
            if (this.m_grungewin_main_message_auth != null)
            {
                this.m_grungewin_main_message_auth.Dispose();
                this.m_grungewin_main_message_auth = null;
            }
        }

        /// <summary>
        /// Same steps as ReplaceMainMessage but with the GRUNGEWIN_TEXT2__POS anchor and its own
        /// field, so main and sub messages can be shown together.
        /// </summary>
        public void ReplaceSubMessage(AEPlayer in_player, AEU.WrapMode in_wrap_mode = AEU.WrapMode.Loop)
        {
            this.disposeSubMessage();

            in_player.priority = -49;
            in_player.wrapMode = in_wrap_mode;
            in_player.Play();

            AEFunctions.SnapToAELayer(this.BaseAuth, "GRUNGEWIN_TEXT2__POS", in_player);

            this.m_grungewin_sub_message_auth = in_player;
        }

        private void disposeSubMessage()
        {
            if (this.m_grungewin_sub_message_auth != null)
            {
                this.m_grungewin_sub_message_auth.Dispose();
                this.m_grungewin_sub_message_auth = null;
            }
        }

        #endregion


        #region ボタン

        protected enum BaseSkinType
        {
            DEFAULT,
            RED,
            BLUE,
            PURPLE,
        }

        /// <summary>
        /// Distance from the bottom-right pivot to the right edge of the slot-0 button, in the same
        /// units as the button content size; used only by adjustButtonPosition.
        /// </summary>
        private static readonly float RIGHTEND_OFFSET_FOR_BET_BUTTON = 72.5f;


        private AEPlayer m_base_auth = null;

        protected MJM.SystemUI.MessageDialog m_dialog = null;

        protected AEWidget.LoopPushMarkerButton m_bet_button = null;
        protected AEWidget.LoopPushMarkerButton m_no_bet_button = null;

        private AEPlayer m_grungewin_main_message_auth = null;
        private AEPlayer m_grungewin_sub_message_auth = null;

        protected CasinoCommonDisp m_common_disp = null;
        protected MJM.SystemUI.BusyAuth m_busy_auth = null;

        private Coroutine m_busy_auth_request_task = null;
        /// <summary>
        /// Seconds ReserveDispBusyAuth waits before the busy indicator is played.
        /// </summary>
        private readonly float BUSY_AUTH_DELAY_TIME = 1.0f;

        #region help funcs
        /// <summary>
        /// The slot and poker variants differ only in the sound played on push.
        /// </summary>
        protected void createSlotBetButton(ref AEWidget.LoopPushMarkerButton in_button, string in_button_layer_name, System.Action in_func)
        {
            this.createBetButton_Inner(ref in_button, in_button_layer_name, CasinoSound.Defines.CASINO_SE_BET_SWITCH, in_func);
        }

        protected void createPokerBetButton(ref AEWidget.LoopPushMarkerButton in_button, string in_button_layer_name, System.Action in_func)
        {
            this.createBetButton_Inner(ref in_button, in_button_layer_name, CasinoSound.Defines.CASINO_SE_CARD_GAME_BUTTON, in_func);
        }

        /// <summary>
        /// Disposes whatever in_button refers to and writes the new button back through ref, so the
        /// caller's field holds the latest one. The push sound plays at push time, while in_func
        /// runs only when the push animation ends; a null in_func gives a button that only plays
        /// its sound.
        /// </summary>
        private void createBetButton_Inner(ref AEWidget.LoopPushMarkerButton in_button, string in_button_layer_name, string in_push_se, System.Action in_func)
        {
            this.disposeBetButtonInner(ref in_button);
            in_button = new AEWidget.LoopPushMarkerButton(FileSets.CASINO.CASINO_CMN.FileSet, in_button_layer_name, -43, AEFunctions.GetAEManager(AEScreens.User), null);
            in_button.OnPush.AddEventListener((obj) =>
            {
                SoundManager.requestSceneAddonSound(in_push_se, SoundManager.SourceCategory.SE_2D);
            });

            if (in_func != null)
            {
                in_button.OnPushAnimEnded.AddEventListener((obj) =>
                {
                    in_func();
                });
            }
        }


        /// <summary>
        /// Writes in_bet to the named text layer and squeezes it horizontally, with the scale
        /// clamped to 0.5–1.0: 0.75 stays 0.75, 0.3 becomes 0.5 and 1.2 becomes 1.0. An empty layer
        /// name or a missing layer leaves the button unchanged.
        /// </summary>
        protected void setBetButtonText(ref AEWidget.LoopPushMarkerButton in_button, string in_bet_layer_name, int in_bet, float in_font_scale_x = 1.0f)
        {
            if (string.IsNullOrEmpty(in_bet_layer_name))
            {
                return;
            }

            var bet_footage = in_button.FindTextLayer(in_bet_layer_name);
            if (bet_footage != null)
            {
                bet_footage.Text = in_bet.ToString();

                var scaleX = Mathf.Clamp(in_font_scale_x, 0.5f, 1.0f);

                bet_footage.Layer.scale = new Vector3(scaleX, 1.0f, 1.0f);
            }
        }

        protected void disposeBetButtonInner(ref AEWidget.LoopPushMarkerButton in_button)
        {
            if (in_button != null)
            {
                in_button.Dispose();
                in_button = null;
            }
        }

        /// <summary>
        /// Places the button from the bottom-right safe-area pivot, with slot in_offset_id counted
        /// leftwards. With a 200-wide button the margin is 50: slot 0 gives x = -(100 + 72.5) =
        /// -172.5, and slot 1 adds 250 for x = -422.5. The y position is half the button height.
        /// </summary>
        protected void adjustButtonPosition(ref AEWidget.LoopPushMarkerButton in_button, int in_offset_id)
        {
            AEFunctions.ConnectToLayoutPivot(in_button.gameObject, AEScreens.User, LayoutBase.BOTTOM_RIGHT, LayoutMode.SAFE_AREA);

            var rightEndOffset = RIGHTEND_OFFSET_FOR_BET_BUTTON;
            var buttonWidth = in_button.aeItem.contentSize.x;
            var margin = buttonWidth * 0.25f;
            var posOffset = rightEndOffset + (margin + buttonWidth) * in_offset_id;
            var xPos = buttonWidth * 0.5f + posOffset;

            in_button.transform.localPosition = new Vector3(-xPos, in_button.aeItem.contentSize.y / 2, 0.0f);
        }

        #endregion


        #region インターフェース
        /// <summary>
        /// Bet buttons use slot 0 and the default text scale of 1.0.
        /// </summary>
        public void CreateSlotBetButton(int in_bet, System.Action in_action)
        {
            this.createSlotBetButton(ref this.m_bet_button, "BTN_BET", in_action);
            this.setBetButtonText(ref this.m_bet_button, "BET_BTN__TEXT", in_bet);
            this.adjustButtonPosition(ref m_bet_button, 0);
        }

        public void CreatePokerBetButton(int in_bet, System.Action in_action)
        {
            this.createPokerBetButton(ref this.m_bet_button, "BTN_BET", in_action);
            this.setBetButtonText(ref this.m_bet_button, "BET_BTN__TEXT", in_bet);
            this.adjustButtonPosition(ref m_bet_button, 0);
        }

        public void DisposeBetButton()
        {
            this.disposeBetButtonInner(ref this.m_bet_button);
        }


        /// <summary>
        /// Double-up buttons reuse m_bet_button, so creating one replaces an existing bet button
        /// and DisposeBetButton also removes it. The text is squeezed by digit count.
        /// </summary>
        public void CreateSlotDoubleUpButton(int in_bet, System.Action in_action)
        {
            this.createSlotBetButton(ref this.m_bet_button, "BTN_DOUBLEUP", in_action);
            this.setBetButtonText(ref this.m_bet_button, "DOUBLEUP_BTN__TEXT", in_bet, this.getFontScaleForDoubleUpButtons(in_bet));
            this.adjustButtonPosition(ref m_bet_button, 0);
        }
        
        // poker
        public void CreatePokerDoubleUpButton(int in_bet, System.Action in_action)
        {
            this.createPokerBetButton(ref this.m_bet_button, "BTN_DOUBLEUP", in_action);
            this.setBetButtonText(ref this.m_bet_button, "DOUBLEUP_BTN__TEXT", in_bet, this.getFontScaleForDoubleUpButtons(in_bet));
            this.adjustButtonPosition(ref m_bet_button, 0);
        }

        /// <summary>
        /// Releases the same field as DisposeBetButton.
        /// </summary>
        public void DisposeDoubleUpButton()
        {
            this.disposeBetButtonInner(ref this.m_bet_button);
        }


        /// <summary>
        /// Collect buttons live in m_no_bet_button at slot 1, one button width plus margin left of
        /// slot 0, so they can sit beside a double-up button.
        /// </summary>
        public void CreateSlotCollectButton(int in_bet, System.Action in_action)
        {
            this.createSlotBetButton(ref this.m_no_bet_button, "BTN_COLLECT", in_action);
            this.setBetButtonText(ref this.m_no_bet_button, "COLLECT_BTN__TEXT", in_bet, this.getFontScaleForDoubleUpButtons(in_bet));
            this.adjustButtonPosition(ref m_no_bet_button, 1);
        }
        
        // poker
        public void CreatePokerCollectButton(int in_bet, System.Action in_action)
        {
            this.createPokerBetButton(ref this.m_no_bet_button, "BTN_COLLECT", in_action);
            this.setBetButtonText(ref this.m_no_bet_button, "COLLECT_BTN__TEXT", in_bet, this.getFontScaleForDoubleUpButtons(in_bet));
            this.adjustButtonPosition(ref m_no_bet_button, 1);
        }

        public void DisposeCollectButton()
        {
            this.disposeBetButtonInner(ref this.m_no_bet_button);
        }

        /// <summary>
        /// Counts the characters of the decimal text, including a minus sign: 999 gives 1.0, 1500
        /// gives 0.9 and 12345 gives 0.75.
        /// </summary>
        private float getFontScaleForDoubleUpButtons(int in_bet)
        {
            var digit = in_bet.ToString().Length;
            if (digit == 4)
            {
                return 0.9f;
            }
            else if (digit >= 5)
            {
                return 0.75f;
            }

            return 1.0f;
        }

        /// <summary>
        /// Needs the base player from createBaseAuth; the horizontal scale comes from
        /// Slot.Functions.GetCommonDispWinFontScale applied to the same number.
        /// </summary>
        public void SetBetNum(int in_num)
        {
            var footage = this.m_base_auth.FindTextLayer("TOTALBET__TEXT");
            if (footage != null)
            {
                footage.Text = in_num.ToString();
                footage.Layer.scale = new Vector3(Slot.Functions.GetCommonDispWinFontScale(in_num), 1.0f, 1.0f);
            }
        }

        /// <summary>
        /// Same pattern as SetBetNum, applied to the WIN__TEXT layer.
        /// </summary>
        public void SetWinNum(int in_num)
        {
            var footage = this.m_base_auth.FindTextLayer("WIN__TEXT");
            if (footage != null)
            {
                footage.Text = in_num.ToString();
                footage.Layer.scale = new Vector3(Slot.Functions.GetCommonDispWinFontScale(in_num), 1.0f, 1.0f);
            }
        }
        
        
        /// <summary>
        /// Clears only the text; the scale set by SetWinNum remains until the next SetWinNum.
        /// </summary>
        public void EraseWinNum()
        {
            var footage = this.m_base_auth.FindTextLayer("WIN__TEXT");
            if (footage != null)
            {
                footage.Text = string.Empty;
            }
        }

        /// <summary>
        /// The PAID layer is shown either way, but the text is written only if PAID__TEXT exists.
        /// </summary>
        public void SetPaidNumDisp(string in_text)
        {
            AEFunctions.SetVisibleLayerSwitch(this.m_base_auth.composition, "PAID", true);
            var footage = this.m_base_auth.FindTextLayer("PAID__TEXT");
            if (footage != null)
            {
                footage.Text = in_text;
            }
        }

        /// <summary>
        /// Hides the PAID layer without clearing PAID__TEXT, so the next SetPaidNumDisp overwrites
        /// the old text.
        /// </summary>
        public void ErasePaidNumDisp()
        {
            AEFunctions.SetVisibleLayerSwitch(this.m_base_auth.composition, "PAID", false);
        }

        #endregion

        #endregion

        #endregion

    }
}
