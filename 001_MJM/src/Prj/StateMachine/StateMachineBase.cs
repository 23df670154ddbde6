/*
 * Runs a state machine whose states are created by reflection. Start builds the initial state and
 * enters it. ProcessEvent then uses the derived class's transition table to exit the current state
 * and enter a new instance of the target type. Start has to run before ProcessEvent.
 */
using System;

namespace Prj.StateMachine
{
  public abstract class StateMachineBase<Derived> where Derived : StateMachineBase<Derived>
  {
    protected abstract TransitionTable<Derived> transitionTable { get; }
    protected abstract Type InitialStateType { get; }

    protected StateMachineBase()
    {
    }

    private State.IState<Derived> currentState;
    public State.IState<Derived> CurrentState { get { return currentState; } }

    public void Start()
    {
      currentState = Activator.CreateInstance(InitialStateType) as State.IState<Derived>;
      if(currentState != null)
      {
        currentState.OnEntry(new Event.InitialEvent(), this as Derived);
      }
    }

    public void ProcessEvent(Prj.StateMachine.Event.IEvent e)
    {
      var rows = transitionTable.FindRows(currentState, e);

      // Only the first row whose guard accepts the event fires. When none does, the state stays
      // unchanged and nothing is thrown.
      foreach (var row in rows)
      {
        if (row.Guard(e))
        {
          if (currentState != null)
          {
            currentState.OnExit(e, this as Derived);
          }

          currentState = Activator.CreateInstance(row.TargetStateType) as State.IState<Derived>;

          if (currentState != null)
          {
            currentState.OnEntry(e, this as Derived);
          }

          return;
        }
      }
    }
  }
}
