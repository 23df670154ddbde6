/*
 * Closes a poker round. The constructor already sets next to the bet menu, so the sequence reports
 * finished from its first check. On exit it disposes the display base held by the shared general
 * status.
 */
using BribeVex;
using MJM.Sequence;
namespace Casino
{
    /// <summary>
    /// ポーカーの終了直前用のシーケンス
    /// </summary>
    class PokerExitSequence : CasinoPlaySequenceBase
    {

        SequenceBase<CasinoSequenceManager> next;

        CasinoDisp.Card.Poker.PokerGeneralStatus m_general_status;

        PokerSequenceManager parent_as_poker_manager { get { return parent as PokerSequenceManager; } }
        
        /// <summary>
        /// コントラクタ
        /// </summary>
        public PokerExitSequence(CasinoDisp.Card.Poker.PokerGeneralStatus generalStatus, PokerSequenceManager parent)
            : base(parent)
        {
            m_general_status = generalStatus;
            // Setting next here means IsFinish_Derived is true immediately and
            // CreateNextSequence_Derived returns the bet menu.
            next = BetMenu.Create(parent);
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
        }

        public override void OnExit()
        {
            base.OnExit();
            // Runs after base.OnExit, so the display base from the general status is disposed as
            // the final exit step.
            m_general_status.DispBase.Dispose();
        }

        /// <summary>
        /// 生成メソッド
        /// </summary>
        /// <returns></returns>
        public static SequenceBase<CasinoSequenceManager> Create(CasinoDisp.Card.Poker.PokerGeneralStatus generalStatus, PokerSequenceManager manager)
        {
            // Factory that passes the general status on so its display base can be disposed on
            // exit.
            return new PokerExitSequence(generalStatus,manager);
        }
    }
}
