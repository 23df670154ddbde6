/*
 * A transition row that matches its event type from any current state, which a null
 * SourceStateType signals. Its guard always passes and its guard name is empty unless a subclass
 * overrides them.
 */
using System;

namespace Prj.StateMachine
{
  public class TransitionRowAnyState<state_machine_type, event_type, target_state_type> : ITransitionRow
    where state_machine_type : StateMachineBase<state_machine_type>
    where event_type : Prj.StateMachine.Event.IEvent
    where target_state_type : Prj.StateMachine.State.IState<state_machine_type>
  {
    public System.Type SourceStateType { get { return null; } }
    public System.Type TargetStateType { get { return typeof(target_state_type); } }
    public System.Type EventType { get { return typeof(event_type); } }
    public virtual string GuardName { get { return string.Empty; } }
    public virtual bool Guard(Prj.StateMachine.Event.IEvent e) { return true; }
  }
}
