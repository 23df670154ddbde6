/*
 * A state machine keyed by a Command type: it registers state-command-state transitions,
 * optionally with an action, then fires commands or forces a state.
 */
using System;
namespace AEWidget.StateMachine
{
	public interface IStateMachine<Command>
	{
		IState CurrentState
		{
			get;
		}

		void AddTransition(IState current, Command command, IState next);

		void AddTransition(IState current, Command command, IState next, Action<object> action);

		void Transition(Command command);

		void ForceChange(IState state);
	}
}
