/*
 * Data-free event; CompleteState treats it, and FinishEvent, as a reset.
 */
using Prj.StateMachine.Event;

namespace MJM.SystemUI.MailNotification.Impl {
	class ResetEvent : IEvent {
		public ResetEvent() {
		}
	}
}
