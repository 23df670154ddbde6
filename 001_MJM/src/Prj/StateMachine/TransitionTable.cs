/*
 * Holds one state machine's ordered transition rows and answers which rows match a state and an
 * event. A default instance has null rows, which Add and the enumerator treat as empty.
 */
using System.Collections.Generic;
using System.Linq;

namespace Prj.StateMachine
{
  public struct TransitionTable<state_machine_type> : IEnumerable<ITransitionRow>
		where state_machine_type : StateMachineBase<state_machine_type>
	{
    ITransitionRow[] rows;

    public TransitionTable(params ITransitionRow[] rows)
    {
      this.rows = rows;
    }

    public void Add(ITransitionRow row)
    {
      // Builds a new array each time rather than growing in place, so a copy of this struct made
      // earlier keeps its old rows.
      rows = (rows ?? new ITransitionRow[0]).Concat(new[] { row }).ToArray();
    }

    public IEnumerator<ITransitionRow> GetEnumerator() { return ((IEnumerable<ITransitionRow>)(rows ?? new ITransitionRow[0])).GetEnumerator(); }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }

    public IEnumerable<ITransitionRow> FindRows(Prj.StateMachine.State.IState<state_machine_type> sourceState, Prj.StateMachine.Event.IEvent e)
    {
      // A row matches when its event type equals the event's exact runtime type, and its source
      // type is null or equals the state's exact type. Subclasses do not match. Order is kept, and
      // ProcessEvent relies on it to pick the first row.
      return rows.Where(x => (x.SourceStateType == null ? (x.EventType == e.GetType()) : (x.SourceStateType == sourceState.GetType() && x.EventType == e.GetType())));
    }
  }
}
