/*
 * Sent by CompleteState after its ten-minute wait to start another request.
 */
using Prj.StateMachine.Event;

namespace MJM.SystemUI.MailNotification.Impl {
	class RequestEvent : IEvent {
		public RequestEvent() {
		}
	}
}
