/*
 * A table-driven state machine. Each (state, command) pair maps to a next state and an optional
 * action. Transition looks up the pair for the current state. If it is found, the machine moves to
 * the next state and then runs the action with itself as sender; unmatched commands are ignored.
 * ForceChange sets the state without any lookup or action.
 */
namespace AEWidget.StateMachine {

	using System;
	using System.Collections.Generic;
	using UnityEngine;

	public class StateMachine<Command> : IStateMachine<Command> {
		#region nest types

		private class StateTransition {

			public StateTransition (IState state, Command command)  {
				CurrentState = state;
				Command = command;
			}

			public IState CurrentState { get; private set; }

			public Command Command { get; private set; }

			/// <summary>
			/// Hash and equality combine state and command; the shown states compare by reference,
			/// so keys match only the same state instance.
			/// </summary>
			public override int GetHashCode ()  {
				return CurrentState.GetHashCode () ^ Command.GetHashCode ();
			}

			public override bool Equals (object obj)  {
				StateTransition other = obj as StateTransition;
				return other != null && CurrentState.Equals (other.CurrentState)
					&& Command.Equals (other.Command);
			}
		}

		private class StateAndAction {

			public IState next;
			public Action<object> action;

			public StateAndAction (IState next)  {
				this.next = next;
			}
			
			public StateAndAction (IState next, Action<object> action)  {
				// A null next state is logged and pauses the editor, but is still stored.
				if ( next == null ) {
					Debug.LogError ("invalid next");
					Debug.Break ();
				}
				this.next = next;
				// Adding to a null delegate field stores the action as is.
				this.action += action;
			}
			
			public void Exec (object sender) {
				if(action != null) action(sender);
			}
		}
		#endregion
		IState currentState;

		Dictionary<StateTransition, StateAndAction> transitions;

		public StateMachine (IState initialState) : this() {
			currentState = initialState;
		}

		public StateMachine()  {
			transitions = new Dictionary<StateTransition, StateAndAction>();
		}

		public IState CurrentState {
			get { return currentState; }
		}

		public void AddTransition(IState state, Command command, IState next) {
			var value = new StateAndAction(next);
			// Dictionary.Add throws if the same state and command pair is registered twice.
			transitions.Add(new StateTransition(state, command), value);
		}
		public void AddTransition(IState state, Command command, IState next, Action<object> action) {
			var value = new StateAndAction(next, action);
			transitions.Add(new StateTransition(state, command), value);
		}
		public void Transition(Command command)  {
			var transition = new StateTransition(currentState, command);
			StateAndAction value;
			if (transitions.TryGetValue(transition, out value)) {
				// The state changes before the action runs, so the action already sees the new
				// current state.
				currentState = value.next;
				value.Exec(this);
			}
		}
		
		public void ForceChange (IState state) {
			currentState = state;
		}
	}
}
