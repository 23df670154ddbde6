/*
 * Payout step after a double-up win. On top of the shared collect flow it builds the MainCompo1on3
 * display, shows the winner message, shows only the player layer that matches the selected reel,
 * and then starts the collect coroutine. Update and Dispose drive and release that display around
 * the base class calls.
 */
namespace CasinoDisp.Slot
{
    using AE;
    using AEU = DraveBex;
    using FileSets = DraveBex.FileSets;
    using DraveBex;
    using Casino;
    using MJM;
    using BribeVex;
    using UnityEngine;

    public class TTS_Collect1on3 : TTS_CollectBase
    {
        private MainCompo1on3 m_main_compo;

        public TTS_Collect1on3(SlotDispBase in_parent, TTS_GeneralStatus in_general_status) : base(in_parent, in_general_status)
        {
        }

        public override void OnEntry()
        {
            base.OnEntry();

            m_main_compo = new MainCompo1on3(m_parent.BaseAuth, m_general_status);

            var msg = AEItemCreator.CreateAEPlayar(
                                FileSets.CASINO.CASINO_SLOT.CompList.TEXT_WINNER, AEScreens.User);
            m_parent.ReplaceMainMessage(msg, AEU.WrapMode.Loop);

            {
                // Each PLAYER0n layer is visible only when it matches SelectedPlayerID; with None,
                // all three stay hidden.
                var comp = m_main_compo.ReelUnit.BaseAuth.composition;
                var reelSel = m_general_status.LatestResult_DoubleUp.SelectedPlayerID;
                AEFunctions.SetVisibleLayerSwitch(comp, "PLAYER01", reelSel == SpinResult_DoubleUp.ReelSelection.Player1);
                AEFunctions.SetVisibleLayerSwitch(comp, "PLAYER02", reelSel == SpinResult_DoubleUp.ReelSelection.Player2);
                AEFunctions.SetVisibleLayerSwitch(comp, "PLAYER03", reelSel == SpinResult_DoubleUp.ReelSelection.Player3);
            }

            // Started after the display and layers are set, so the count-up runs over a finished
            // screen.
            startCollectTask();
        }

        public override void Update()
        {
            base.Update();

            if (m_main_compo != null)
            {
                m_main_compo.Update();
            }
        }

        /// <summary>
        /// The reel sound and the display are released before base.Dispose stops the collect
        /// coroutine and removes the skip mask.
        /// </summary>
        public override void Dispose()
        {
            // 効果音OFF
            m_general_status.Reel.TurnOff();

            if (m_main_compo != null)
            {
                m_main_compo.Dispose();
                m_main_compo = null;
            }

            base.Dispose();
        }
    }
}
