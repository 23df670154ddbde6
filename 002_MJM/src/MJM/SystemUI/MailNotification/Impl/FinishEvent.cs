/*
 * A reset event that CompleteState's ResetEvent check also matches.
 */
using Prj.StateMachine.Event;

namespace MJM.SystemUI.MailNotification.Impl {
	class FinishEvent : ResetEvent {
		public FinishEvent() {
		}
	}
}
