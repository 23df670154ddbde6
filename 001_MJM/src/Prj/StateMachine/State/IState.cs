/*
 * Declares the entry and exit hooks that a state receives with the triggering event and its
 * machine, which must derive from StateMachineBase.
 */
using Prj.StateMachine.Event;

namespace Prj.StateMachine.State
{
    public interface IState<StateMachine> where StateMachine : StateMachineBase<StateMachine>
    {
        void OnEntry(IEvent e, StateMachine machine);
        void OnExit(IEvent e, StateMachine machine);
    }
}
