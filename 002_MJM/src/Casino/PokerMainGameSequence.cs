/*
 * Runs the main poker hand by driving a MainGameStateMachine built from the shared general status.
 * The machine is started on entry and disposed on exit. Each update checks whether it has reached
 * its finish state. If it has, the update picks the follow-up sequence from the main game result's
 * next mode, and setting next ends this sequence.
 */
using BribeVex;
using MJM.Sequence;
namespace Casino
{
    /// <summary>
    /// ポーカーの本線用のシーケンス
    /// </summary>
    class PokerMainGameSequence : CasinoPlaySequenceBase
    {
        SequenceBase<CasinoSequenceManager> next;

        CasinoDisp.Card.Poker.PokerGeneralStatus m_general_status;
      
        PokerSequenceManager parent_as_poker_manager { get { return parent as PokerSequenceManager; } }

        MainGameStateMachine m_state_machine;

        /// <summary>
        /// コントラクタ
        /// </summary>
        public PokerMainGameSequence(CasinoDisp.Card.Poker.PokerGeneralStatus generalStatus, PokerSequenceManager parent)
            : base(parent)
        {
            m_general_status = generalStatus;
            // The state machine receives this sequence as well as the status and manager.
            m_state_machine = new MainGameStateMachine(generalStatus, parent, this);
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
            m_state_machine.Start();
        }


        public override void OnExit()
        {
            base.OnExit();
            m_state_machine.Dispose();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            // 何かの結果トランザクションが終わったら終了
            if (m_state_machine.CurrentState is MainGameStateMachine.FinishState && next == null)
            {
                switch (m_general_status.MainGameResult.NextMode)
                {
                    case PokerAPI.PokerMode.ATTRACT:
                        // Every follow-up receives the same general status object, so the display
                        // base and results carry over.
                        next = new PokerAttractSequence(m_general_status,parent_as_poker_manager);
                        break;
                    case PokerAPI.PokerMode.COLLECT:
                        // COLLECT moves on to the collect-win sequence.
                        next = new PokerCollectWinSequence(m_general_status, parent_as_poker_manager);
                        break;
                    case PokerAPI.PokerMode.DOUBLE:
                        // DOUBLE moves on to the double-up sequence.
                        next = new PokerDoubleUpSequence(m_general_status, parent_as_poker_manager);
                        break;
                }
            }
        }

        public override void OnGUI()
        {
            base.OnGUI();
        }

        /// <summary>
        /// 生成メソッド
        /// </summary>
        /// <returns></returns>
        public static SequenceBase<CasinoSequenceManager> Create(CasinoDisp.Card.Poker.PokerGeneralStatus generalStatus, PokerSequenceManager manager)
        {
            // Factory that passes the shared general status on unchanged.
            return new PokerMainGameSequence(generalStatus, manager);
        }
    }
}
