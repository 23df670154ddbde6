/*
 * A transition row that fires only when its delegate returns true for the event. The source, event
 * and target types come from TransitionRow.
 */
using System;

namespace Prj.StateMachine
{
  public class TransitionRowWithGuard<state_machine_type, source_state_type, event_type, target_state_type> : TransitionRow<state_machine_type, source_state_type, event_type, target_state_type>
    where state_machine_type : StateMachineBase<state_machine_type>
    where source_state_type : Prj.StateMachine.State.IState<state_machine_type>
    where event_type : Prj.StateMachine.Event.IEvent
    where target_state_type : Prj.StateMachine.State.IState<state_machine_type>
  {
    /// <summary>
    /// Never null once constructed, so GuardName and Guard can call it without a check.
    /// </summary>
    private readonly Func<Prj.StateMachine.Event.IEvent, bool> guard;

    public TransitionRowWithGuard(Func<Prj.StateMachine.Event.IEvent, bool> guard)
    {
      if (guard != null)
      {
        this.guard = guard;
      }
      else
      {
        throw new System.ArgumentNullException("guard is null!");
      }
    }

    /// <summary>
    /// Labels the row with the name of the method the delegate wraps, falling back to a fixed text
    /// when Method is null.
    /// </summary>
    public override string GuardName { get { return guard.Method?.Name ?? "UNKNOWN_GUARD_NAME"; } }

    public override bool Guard(Prj.StateMachine.Event.IEvent e)
    {
      return guard(e);
    }
  }
}
