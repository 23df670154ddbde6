/*
 * Payout step after a main-mode win. It builds a 3x3 reel unit with main-mode usage and
 * background, attaches it under SLOT_9BASE, sets it to the latest main-mode spin, shows the winner
 * message and starts the shared collect coroutine. Update drives the reels after the base update,
 * and Dispose turns the reel sound off and releases the unit before the base cleanup.
 */
namespace CasinoDisp.Slot
{
    using AE;
    using AEU = DraveBex;
    using FileSets = DraveBex.FileSets;
    using DraveBex;
    using Casino;
    using BribeVex;
    using UnityEngine;

    public class TTS_Collect3x3 : TTS_CollectBase
    {
        private ReelUnit3x3 m_reel_unit;

        public TTS_Collect3x3(SlotDispBase in_parent, TTS_GeneralStatus in_general_status) : base(in_parent, in_general_status)
        {
        }

        public override void OnEntry()
        {
            base.OnEntry();

            // Built after base.OnEntry, which has already shown the win and created the timeout
            // tracker that the coroutine needs.
            m_reel_unit = new ReelUnit3x3(
                    ReelUnit3x3.Usage.MainMode, ReelUnit3x3.BgType.MainMode,
                    m_general_status.Reel, m_general_status.Config.Bet.BaseBet);

            AEFunctions.SnapToAELayer(m_parent.BaseAuth,
                    "SLOT_9BASE", m_reel_unit.BaseAuth);

            m_reel_unit.StartupReel();
            m_reel_unit.AdjustForResult(m_general_status.LatestResult_MainMode.Spin);

            var msg = AEItemCreator.CreateAEPlayar(
                                FileSets.CASINO.CASINO_SLOT.CompList.TEXT_WINNER, AEScreens.User);
            m_parent.ReplaceMainMessage(msg, AEU.WrapMode.Loop);

            startCollectTask();
        }

        public override void Update()
        {
            base.Update();
            if (m_reel_unit != null)
            {
                m_reel_unit.Update();
            }
        }

        public override void Dispose()
        {
            // 効果音OFF
            m_general_status.Reel.TurnOff();

            if (m_reel_unit != null)
            {
                m_reel_unit.Dispose();
                m_reel_unit = null;
            }

            base.Dispose();
        }
    }
}
