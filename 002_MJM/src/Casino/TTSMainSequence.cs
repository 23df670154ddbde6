/*
 * Runs the main play sequence of the TimeToSpin slot machine. On entry, a coroutine waits for the
 * slot manager's init tasks to finish. It then turns the session data, reel strips and double-up
 * odds into a Slot_TimeToSpin display and hands it callbacks for exit, timeout and status changes.
 * From then on each frame forwards Update and OnGUI to that display. The exit callback fills next,
 * which ends the sequence and moves to the bet menu. Leaving at any point stops an unfinished
 * setup and disposes the display.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BribeVex;
using MJM.Casino;
using MJM.Sequence;
using UnityEngine;
using CasinoDisp.Slot;

namespace Casino
{
    /// <summary>
    /// スロット(TimeToSpin)の本線用のシーケンス.
    /// Builds the slot display from the session data, reel strips and double-up odds that the
    /// slot manager received, then runs it every frame until the player leaves through the exit
    /// button, which goes back to the bet menu.
    /// </summary>
    class TTSMainSequence : CasinoPlaySequenceBase
    {
        /// <summary>
        /// Stays null while playing. The display's exit callback sets it, which makes
        /// IsFinish_Derived true and lets CreateNextSequence_Derived hand over the bet menu.
        /// </summary>
        SequenceBase<CasinoSequenceManager> next;

        /// <summary>
        /// The bet chosen before this sequence. It is copied into SlotConfig.BetParam at setup.
        /// </summary>
        int m_bet;

        /// <summary>
        /// Stays null until setupTask has built the display, so OnUpdate and OnGUI skip it on
        /// earlier frames. disposeSlotDisp sets it back to null.
        /// </summary>
        Slot_TimeToSpin m_slot_disp;

        /// <summary>
        /// Holds the running setup coroutine so OnExit can stop it. setupTask clears it on
        /// completion, so a finished task is never stopped.
        /// </summary>
        Coroutine m_setup_task;

        /// <summary>
        /// setupTask relies on parent being a SlotSequenceManager; for any other manager the 'as'
        /// cast yields null.
        /// </summary>
        SlotSequenceManager parent_as_slot_manager { get { return parent as SlotSequenceManager; } }

        public TTSMainSequence(int bet, CasinoSequenceManager parent)
            : base(parent)
        {
            m_bet = bet;
        }

        public override SequenceBase<CasinoSequenceManager> CreateNextSequence_Derived()
        {
            return next;
        }

        public override bool IsFinish_Derived()
        {
            return next != null;
        }

        public override void OnEntry()
        {
            base.OnEntry();
            // Setup runs as a coroutine because it must wait whole frames for the manager's init
            // tasks.
            m_setup_task = CoroutineBeh.StartCoroutine(setupTask());
        }

        /// <summary>
        /// Waits for the manager's init tasks, then creates the display.
        /// </summary>
        IEnumerator setupTask()
        {
            // Polls once per frame end until every init task reports finished; only then are
            // SpDoubleUPOdds and SpReelConfig read.
            while (!parent_as_slot_manager.IsAllInitTaskFinished)
            {
                yield return new WaitForEndOfFrame();
            }
            CasinoAPI.spSessionData sessionData = parent.MySpSessionData;

            CasinoDisp.Defines.CasinoPlayerStatus player_status = new CasinoDisp.Defines.CasinoPlayerStatus(
                new CasinoDisp.Defines.Fundage(sessionData.mjchip, sessionData.gold, sessionData.cchip),
                sessionData.level,
                sessionData.win
                );

            // The indexer assignment means two combos that convert to the same DoubleUpBonusID
            // leave only the later odds.
            var odds_list = new Dictionary<SlotDefines.DoubleUpBonusID, int>();
            foreach (CasinoAPI.SlotOddsSP odds in parent_as_slot_manager.SpDoubleUPOdds.odds)
            {
                odds_list[ConvertFunctions.SlotComboNameToDoubleUpBonusID(odds.combo)] = odds.odds;
            }

            CasinoAPI.spReelConfig reel_config = parent_as_slot_manager.SpReelConfig;
            SlotConfig config = new SlotConfig(
                (SlotRule)parent.GameRule.Rule,
                new SlotConfig.BetParam(sessionData.winLimit, sessionData.doubleupLimit, m_bet, odds_list),
                new SlotConfig.ReelParam(
                    toSymbolLists(reel_config.mainReel),
                    toSymbolLists(reel_config.freeReel),
                    toSymbolLists(reel_config.doubleReel))
                );

            m_slot_disp = new Slot_TimeToSpin(
                parent.CasinoCommonDisp,
                player_status,
                config,
                () => { next = BetMenu.Create(parent); },
                () => { CreateTimeoutDialog(); },
                (CasinoDisp.Defines.CasinoPlayerStatus status) => { parent.UpdateMySpSessionData(status); }
                );

            // 終了処理を登録
            parent.SetExitAction(disposeSlotDisp);

            // Cleared so OnExit does not try to stop a coroutine that has already finished.
            m_setup_task = null;
        }

        /// <summary>
        /// Converts each reel's panels into SymbolIDs, keeping reel order and panel order. For
        /// example, three reels of 20 panels become three lists of 20 symbols.
        /// </summary>
        static List<List<SlotDefines.SymbolID>> toSymbolLists(List<CasinoAPI.spReel> reels)
        {
            return reels.Select(reel => reel.rell.Select(panel => ConvertFunctions.SpPanelToSymbolID(panel)).ToList()).ToList();
        }

        /// <summary>
        /// The null check plus reset make repeated calls safe. This matters because it runs both as
        /// the registered exit action and from OnExit.
        /// </summary>
        void disposeSlotDisp()
        {
            if (m_slot_disp != null)
            {
                m_slot_disp.Dispose();
                m_slot_disp = null;
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            if (m_slot_disp != null)
            {
                m_slot_disp.Update();
            }
        }

        public override void OnGUI()
        {
            base.OnGUI();
            if (m_slot_disp != null)
            {
                m_slot_disp.OnGUI();
            }
        }

        public override void OnExit()
        {
            // Leaving before setup completes stops the coroutine, so no display is built after the
            // sequence has exited.
            if (m_setup_task != null)
            {
                CoroutineBeh.StopCoroutine(m_setup_task);
                m_setup_task = null;
            }
            disposeSlotDisp();

            base.OnExit();
        }

        /// <summary>
        /// 生成メソッド
        /// </summary>
        public static SequenceBase<CasinoSequenceManager> Create(int bet, CasinoSequenceManager manager)
        {
            return new TTSMainSequence(bet, manager);
        }
    }
}
