/*
 * A base state whose entry and exit hooks do nothing, so a subclass overrides only the hooks it
 * needs; each hook receives the triggering event and the owning machine.
 */
using Prj.StateMachine.Event;

namespace Prj.StateMachine.State
{
    /// <summary>
    /// ステート基本クラス
    /// </summary>
    public class StateBase<StateMachine> : IState<StateMachine> where StateMachine : StateMachineBase<StateMachine>
    {
        public StateBase()
        {
        }

        /// <summary>
        /// ステート開始メソッド
        /// </summary>
        public virtual void OnEntry(IEvent e, StateMachine machine)
        {
        }

        /// <summary>
        /// ステート終了メソッド
        /// </summary>
        public virtual void OnExit(IEvent e, StateMachine machine)
        {
        }
    }
}
