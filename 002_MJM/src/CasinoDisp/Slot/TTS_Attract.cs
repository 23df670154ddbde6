/*
 * Runs the idle step between spins. On entry it can restore the player's status after a recovery,
 * sets the title for the slot rule, draws the reels at the latest main-mode spin and offers a bet
 * button. If the funds cover the base bet, pushing that button, the auto-spin button, or auto-spin
 * itself sends the bet and sets TTS_Main as the next step. If they don't, the button only opens an
 * OK dialog, run as a coroutine that Dispose stops. Update does nothing but drive the reel unit.
 */
namespace CasinoDisp.Slot
{
    using System.Collections;
    using AEU = DraveBex;
    using FileSets = DraveBex.FileSets;
    using DraveBex;
    using Casino;
    using UnityEngine;

    public class TTS_Attract : SlotSubSequenceBase
    {
        private ReelUnit3x3 m_reel_unit;
        private TTS_GeneralStatus m_general_status;
        /// <summary>
        /// The dialog and its coroutine exist only while the insufficient-funds dialog is open;
        /// both go back to null when it closes or on Dispose.
        /// </summary>
        private Menu.MessageDialog_IgnoreBackKey m_message_dialog;
        private IEnumerator m_dialog_task;

        public TTS_Attract(SlotDispBase in_parent, TTS_GeneralStatus in_general_status) : base(in_parent)
        {
            m_general_status = in_general_status;
        }

        public override void OnEntry()
        {
            var api = GlobalSceneManager.GetCasinoAPI();

            // When the API reports a pending recovery in attract mode, the session data replaces
            // the player status, the on-screen fundage and the avatar level, and then the recovery
            // record is deleted.
            var recovery_mode = api.GetSpRecoveryMode();
            if (recovery_mode != null &&
                    recovery_mode.mode == (int)BribeVex.CasinoAPI.RecoveryMode.Attract)
            {
                var sess = api.GetSpSessionData();
                // The Fundage arguments go in the order mjchip, gold, cchip, and the win count is
                // taken from the session.
                var fundage = new Defines.Fundage(sess.mjchip, sess.gold, sess.cchip);
                m_general_status.PlayerStatus = new Defines.CasinoPlayerStatus(fundage, sess.level, sess.win);

                m_parent.CommonDisp.OverwriteFundage(m_general_status.PlayerStatus.CurrentFundage);

                m_parent.CommonDisp.AvatarPlate.CasinoLevel = m_general_status.PlayerStatus.CasinoLevel;

                api.DeleteSpRecoveryMode();
            }

            // The old title is removed before a new one is made; a rule that matches none of the
            // four branches leaves no title. Under the rush rule, the chance title takes over
            // while IsChanceDisp is set.
            m_parent.CommonDisp.DisposeTitle();
            {
                if (m_general_status.Config.Rule == MJM.Casino.SlotRule.TimeToSpinDouble)
                {
                    m_parent.CommonDisp.CreateTitle("TIME_TO_SPIN_D");
                }
                else if (m_general_status.Config.Rule == MJM.Casino.SlotRule.TimeToSpinWild)
                {
                    m_parent.CommonDisp.CreateTitle("TIME_TO_SPIN_W");
                }
                else if (m_general_status.Config.Rule == MJM.Casino.SlotRule.TimeToSpinRush)
                {
                    if (!m_general_status.IsChanceDisp)
                    {
                        m_parent.CommonDisp.CreateTitle("TIME_TO_SPIN_R");
                    }
                    else
                    {
                        m_parent.CommonDisp.CreateTitle("TITLE_CHANCE");
                    }
                }
                else if (m_general_status.Config.Rule == MJM.Casino.SlotRule.TimeToSpinExtreme)
                {
                    m_parent.CommonDisp.CreateTitle("TIME_TO_SPIN_E");
                }
            }

            m_general_status.BonusPlateOddsMultiplier = 0;

            {
                // Auto-spin keeps the main-mode background; otherwise the attract background is
                // used.
                var bgType = (m_parent.IsAutoSpin) ?
                                    ReelUnit3x3.BgType.MainMode :
                                    ReelUnit3x3.BgType.Attract;
                create3x3Unit(bgType);
            }

            m_parent.SetWinNum(m_general_status.PlayerStatus.WinNum);

            // is_winnale_bet_tenable is true only when CheckFundageEnough accepts the current
            // chip, gold and casino-chip amounts against the base bet. It chooses between the bet
            // path and the insufficient-funds path below.
            bool is_winnale_bet_tenable = false;
            {
                var fundage = m_general_status.PlayerStatus.CurrentFundage;
                var bet = m_general_status.Config.Bet.BaseBet;
                if (Casino.Functions.CheckFundageEnough(fundage.MjChip, fundage.Gold, fundage.CasinoChip, bet))
                {
                    is_winnale_bet_tenable = true;
                }
            }

			// The exit menu button is created on both paths; Dispose removes it.
			m_parent.CommonDisp.BottomBar.CreateCasinoMenuButton(
                    m_parent.GameExitAction,
                    CasinoBottomBar.CasinoMenuButtonType.EXIT);

            if (is_winnale_bet_tenable)
            {
                var msg = AEItemCreator.CreateAEPlayar(
                                FileSets.CASINO.CASINO_SLOT.CompList.TEXT_PLEASE_BET, AEScreens.User);
                m_parent.ReplaceMainMessage(msg, AEU.WrapMode.Loop);

                // Both the bet button and the touchable auto-spin button end in onBetButtonPushed,
                // and the auto-spin path removes the bet button first.
                m_parent.CreateSlotBetButton(m_general_status.Config.Bet.BaseBet, () =>
                {
                    onBetButtonPushed();
                });

                if (m_parent.IsAutoSpin)
                {

                }
                else
                {
                    // Outside auto-spin the existing auto-spin button is disposed.
                    // SetupTouchableAutoSpinButton is then called in either case.
                    m_parent.DisposeAutoSpinButton();
                }
                m_parent.SetupTouchableAutoSpinButton(() =>
                {
                    m_parent.DisposeBetButton();
                    onBetButtonPushed();
                });
                // Under auto-spin the bet is sent right away, inside OnEntry, and the bet and exit
                // buttons are removed. The next step is therefore already set when OnEntry
                // returns.
                if (m_parent.IsAutoSpin)
                {
                    onBetButtonPushed();
                    m_parent.DisposeBetButton();
                    m_parent.CommonDisp.BottomBar.DisposeCasinoMenuButton();
                }
            }
            else
            {
                var msg = AEItemCreator.CreateAEPlayar(
                                FileSets.CASINO.CASINO_SLOT.CompList.TEXT_INSERT_CHIPS, AEScreens.User);
                m_parent.ReplaceMainMessage(msg, AEU.WrapMode.Loop);

                // Without enough funds the bet button only opens the dialog. m_next_seq stays
                // unset, so the sequence stays in this step.
                m_parent.CreateSlotBetButton(m_general_status.Config.Bet.BaseBet, () =>
                {
                    m_dialog_task = dialogTask(MJM.MjWords.CASINO_FUNDAGE_CHECK_IS_FAILED);
                    CoroutineBeh.StartCoroutine(m_dialog_task);
                });

                // A message dialog is requested only if auto-spin was running. The auto-spin
                // button is then set up as untouchable in either case.
                if(m_parent.IsAutoSpin)
                {
                    m_parent.RequestMessageDialog("MJチップ・GOLDが不足しています\nオートスピンを停止します", null);
                }

                m_parent.SetupUntouchableAutoSpinButton(true);
            }
        }
    
        /// <summary>
        /// Sends the base bet through the casino API and at once sets TTS_Main, sharing the same
        /// general status, as the next step; it does not wait for a reply.
        /// </summary>
        private void onBetButtonPushed()
        {
            var api = GlobalSceneManager.GetCasinoAPI();

            api.sendActionBet(m_general_status.Config.Bet.BaseBet);

            m_next_seq = new TTS_Main(m_parent, m_general_status);
        }

        /// <summary>
        /// Coroutine that opens an OK dialog and checks once per frame until its button is pushed,
        /// then disposes the dialog and clears m_dialog_task.
        /// </summary>
        private IEnumerator dialogTask(string message)
        {
            m_message_dialog = new Menu.MessageDialog_IgnoreBackKey(
                    message, MJM.SystemUI.MessageDialog.ButtonType.OK);

            bool is_waiting = true;
            // The listener fires once and only clears the local flag; the loop below sees the
            // change at the next end of frame.
            m_message_dialog.OnPush.AddOnceEventListener(btn =>
            {
                is_waiting = false;
            });

            while (is_waiting)
            {
                yield return new WaitForEndOfFrame();
            }

            disposeDialog();
            m_dialog_task = null;
        }

        private void disposeDialog()
        {
            if (m_message_dialog != null)
            {
                m_message_dialog.Dispose();
                m_message_dialog = null;
            }
        }

        public override void Update()
        {
            update3x3Unit();
        }

        /// <summary>
        /// The dialog coroutine is stopped before the dialog is disposed, so the coroutine can no
        /// longer reach a released dialog.
        /// </summary>
        public override void Dispose()
        {
            if(m_dialog_task != null)
            {
                CoroutineBeh.StopCoroutine(m_dialog_task);
                m_dialog_task = null;
            }

            disposeDialog();

            // DisableTouch(false) is called only when an auto-spin button exists and is not in
            // auto mode.
            if(m_parent.AutoSpinButton != null &&
                    m_parent.AutoSpinButton.IsAuto == false)
            {
                m_parent.AutoSpinButton.DisableTouch(false);
            }

            m_parent.CommonDisp.BottomBar.DisposeCasinoMenuButton();

            // 効果音OFF
            m_general_status.Reel.TurnOff();

            m_parent.ErasePaidNumDisp();

            dispose3x3Unit();
        }

        /// <summary>
        /// Builds the reel unit with Attract usage, attaches its layer under SLOT_9BASE in the
        /// parent, starts it and sets it to the latest main-mode spin, which must therefore already
        /// exist.
        /// </summary>
        private void create3x3Unit(ReelUnit3x3.BgType in_bg_type)
        {
            m_reel_unit = new ReelUnit3x3(
                    ReelUnit3x3.Usage.Attract, in_bg_type,
                    m_general_status.Reel, m_general_status.Config.Bet.BaseBet);

            AEFunctions.SnapToAELayer(m_parent.BaseAuth,
                    "SLOT_9BASE", m_reel_unit.BaseAuth);

            m_reel_unit.StartupReel();
            m_reel_unit.AdjustForResult(m_general_status.LatestResult_MainMode.Spin);
        }

        /// <summary>
        /// The null checks let Update and Dispose run safely before create3x3Unit has been called
        /// or after the unit is released.
        /// </summary>
        private void update3x3Unit()
        {
            if (m_reel_unit != null)
            { m_reel_unit.Update(); }
        }

        private void dispose3x3Unit()
        {
            if (m_reel_unit != null)
            {
                m_reel_unit.Dispose();
                m_reel_unit = null;
            }
        }
    }
}
