using System;
using System.Collections.Generic;

using Prj.StateMachine;
using Prj.StateMachine.Event;
using Prj.StateMachine.State;
using MJM.Network;
using MJM.SystemUI.Notification;

namespace MJM.SystemUI.MailNotification.Impl
{
	/// <summary>
	/// Asks the server for the unread mail count and tells the observers. Start requests at once;
	/// CompleteState asks again ten minutes later. A failed request resets the machine to idle.
	/// Finish stops it for good.
	/// </summary>
	class UpdateStateMachine : StateMachineBase<UpdateStateMachine>
	{
		private readonly List<IUpdateObserver> observers = new List<IUpdateObserver>();

		protected override Type InitialStateType
		{
			get { return typeof(InitialState); }
		}

		protected override TransitionTable<UpdateStateMachine> transitionTable
		{
			get
			{
				return new TransitionTable<UpdateStateMachine>
				(
					new TransitionRow<UpdateStateMachine, InitialState, RequestEvent, RequestState>(),
					new TransitionRow<UpdateStateMachine, RequestState, RequestCompleteEvent, CompleteState>(),
					new TransitionRow<UpdateStateMachine, RequestState, RequestFailedEvent, CompleteState>(),
					new TransitionRow<UpdateStateMachine, CompleteState, RequestEvent, RequestState>(),
					new TransitionRowAnyState<UpdateStateMachine, FinishEvent, FinishState>(),
					new TransitionRow<UpdateStateMachine, RequestState, ResetEvent, InitialState>(),
					new TransitionRow<UpdateStateMachine, CompleteState, ResetEvent, InitialState>()
				);
			}
		}

		public void Finish()
		{
			ProcessEvent(new FinishEvent());
		}

		public void Attach(IUpdateObserver observer)
		{
			if (observer != null && !observers.Contains(observer))
			{
				observers.Add(observer);
			}
		}

		public void Detach(IUpdateObserver observer)
		{
			observers.Remove(observer);
		}

		/// <summary>
		/// Passes the count to every observer; no unread mail (0) hides the badge (null message).
		/// </summary>
		public void Notify(int count)
		{
			string message = (count > 0) ? count.ToString() : null;
			foreach (var observer in observers.ToArray())
			{
				observer.Notify(message);
			}
		}

		/// <summary>
		/// Idle. On start it asks for the first request.
		/// </summary>
		public class InitialState : StateBase<UpdateStateMachine>
		{
			public override void OnEntry(IEvent e, UpdateStateMachine machine)
			{
				Logger.WriteLine("InitialState");
				if (e is InitialEvent)
				{
					machine.ProcessEvent(new RequestEvent());
				}
			}
		}

		/// <summary>
		/// Waits for the server's mail count.
		/// </summary>
		public class RequestState : StateBase<UpdateStateMachine>
		{
			public override void OnEntry(IEvent e, UpdateStateMachine machine)
			{
				Logger.WriteLine("RequestState");
				ApplicationServerAPI.RequestCountMail((success, statusCode, count) =>
				{
					// An answer that arrives after the machine left this state is dropped.
					if (machine.CurrentState != this) return;

					if (success)
					{
						machine.ProcessEvent(new RequestCompleteEvent(count));
					}
					else
					{
						machine.ProcessEvent(new RequestFailedEvent());
					}
				});
			}
		}

		public class FinishState : StateBase<UpdateStateMachine>
		{
		}
	}

	static class Logger
	{
		public static void WriteLine(string message)
		{
		}
	}
}
