/*
 * Runs the poker double-up phase as one sequence step. Entry starts a state machine built over the
 * shared general status, and each update checks whether that machine has reached its finish state.
 * Once it has, the step picks the following sequence from the double-up result, and storing it
 * marks the step finished so the manager can take it. Exit disposes the machine.
 */
using MJM.Sequence;
using static BribeVex.PokerAPI;
using CasinoDisp.Card.Poker;
namespace Casino
{
    class PokerDoubleUpSequence : CasinoPlaySequenceBase
    {
        /// <summary>
        /// Stays null until the finish state is reached and a follow-up is chosen; being non-null
        /// is the finish signal.
        /// </summary>
        private SequenceBase<CasinoSequenceManager> next;
        private PokerGeneralStatus m_general_status;
        private DoubleUpStateMachine m_state_machine;

        public PokerDoubleUpSequence(PokerGeneralStatus generalStatus, PokerSequenceManager parent)
            : base(parent)
        {
            m_general_status = generalStatus;
            // The machine also receives this sequence and the parent manager, not just the status.
            m_state_machine = new DoubleUpStateMachine(generalStatus, parent, this);
        }

        /// <summary>
        /// 親キャストマネージャーのプロパティ
        /// </summary>
        private PokerSequenceManager parent_as_poker_manager { get { return parent as PokerSequenceManager; } }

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

            m_state_machine.Start();
        }

        public override void OnExit()
        {
            base.OnExit();
            // Disposed only on exit, so the machine runs for the whole time this step is active.
            m_state_machine.Dispose();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            // ステートマシンの状態からシーンの終端を判定して次のシーケンスを分岐する
            if (m_state_machine.CurrentState is DoubleUpStateMachine.FinishState)
            {
                // With no double-up result, play goes straight to collecting the win.
                if (m_general_status.DoubleUpResult == null)
                {
                    next = new PokerCollectWinSequence(m_general_status, parent_as_poker_manager);
                }
                else
                {
                    switch (m_general_status.DoubleUpResult.NextMode)
                    {
                        case PokerMode.ATTRACT:
                            next = new PokerAttractSequence(m_general_status, parent_as_poker_manager);
                            break;
                        case PokerMode.COLLECT:
                            next = new PokerCollectWinSequence(m_general_status, parent_as_poker_manager);
                            break;
                        case PokerMode.DOUBLE:
                            // A DOUBLE next mode also leads to the collect-win sequence, not
                            // another double-up.
                            next = new PokerCollectWinSequence(m_general_status, parent_as_poker_manager);
                            break;
                        // Any other mode leaves next null, so the step stays unfinished and this
                        // check repeats on the next update.
                        default:
                            break;
                    }
                }
            }
        }

        public override void OnGUI()
        {
            base.OnGUI();
        }

        /// <summary>
        /// Factory with the same arguments as the constructor, returned as the base sequence type.
        /// </summary>
        public static SequenceBase<CasinoSequenceManager> Create(PokerGeneralStatus generalStatus, PokerSequenceManager manager)
        {
            return new PokerDoubleUpSequence(generalStatus, manager);
        }
    }
}
