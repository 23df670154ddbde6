/*
 * Attract phase of a poker game: it shows an exit menu button and runs an attract state machine,
 * then moves on to whichever next sequence is chosen first. Pressing exit picks the exit sequence,
 * and reaching the machine's finish state picks the main game. The button and the machine are torn
 * down in OnExit.
 */
using MJM.Sequence;


namespace Casino {

    /* ========== ポーカーシーケンス ========== */
    class PokerAttractSequence : CasinoPlaySequenceBase {
        SequenceBase<CasinoSequenceManager> next;
        CasinoDisp.Card.Poker.PokerGeneralStatus m_general_status;
        AttractStateMachine m_state_machine;

        public PokerAttractSequence(CasinoDisp.Card.Poker.PokerGeneralStatus generalStatus, PokerSequenceManager parent)
          : base( parent ) {
            m_general_status = generalStatus;
            m_state_machine = new AttractStateMachine( m_general_status, parent, this );
        }

        private PokerSequenceManager parent_as_poker_manager
        {
            // The constructor takes a PokerSequenceManager, which is the type this cast expects.
            get { return this.parent as PokerSequenceManager; }
        }

        public override SequenceBase<CasinoSequenceManager> CreateNextSequence_Derived() {
            return next;
        }

        public override bool IsFinish_Derived() {
            // Finishes as soon as either the button callback or OnUpdate has set next.
            return next != null;
        }

        public override void OnEntry() {
            base.OnEntry();
            m_general_status.DispBase.CommonDisp.BottomBar.CreateCasinoMenuButton(
                ()=> {
                    next = PokerExitSequence.Create( m_general_status, parent_as_poker_manager );
                },  CasinoDisp.CasinoBottomBar.CasinoMenuButtonType.EXIT );

            m_state_machine.Start();
        }

        public override void OnExit() {
            base.OnExit();

            m_general_status.DispBase.CommonDisp.BottomBar.DisposeCasinoMenuButton();

            m_state_machine.Dispose();
        }

        public override void OnUpdate() {
            base.OnUpdate();

            // The null check keeps an exit chosen by the button from being overwritten by the main
            // game when both happen.
            if ( this.m_state_machine.CurrentState is AttractStateMachine.FinishState && next == null ) {
                next = new PokerMainGameSequence( m_general_status, parent_as_poker_manager );
            }
        }

        public override void OnGUI() {
            base.OnGUI();
        }

        static public SequenceBase<CasinoSequenceManager> Create(CasinoDisp.Card.Poker.PokerGeneralStatus generalStatus, PokerSequenceManager manager) {
            return new PokerAttractSequence( generalStatus, manager );
        }
    }
}
