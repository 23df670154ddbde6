/*
 * Data-free event that marks a failed request to the update machine.
 */
using Prj.StateMachine.Event;

namespace MJM.SystemUI.MailNotification.Impl {
	class RequestFailedEvent : IEvent {
		public RequestFailedEvent() {
		}
	}
}
