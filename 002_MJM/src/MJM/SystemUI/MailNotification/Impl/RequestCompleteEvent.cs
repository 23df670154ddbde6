/*
 * Carries the result count that CompleteState passes to the machine's Notify.
 */
using Prj.StateMachine.Event;

namespace MJM.SystemUI.MailNotification.Impl {
	class RequestCompleteEvent : IEvent {
		public readonly int Count;
		public RequestCompleteEvent(int count) {
			Count = count;
		}
	}
}
