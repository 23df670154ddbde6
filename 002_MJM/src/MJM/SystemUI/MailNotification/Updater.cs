
/*
 * Owns one UpdateStateMachine and forwards Start, Attach and Detach to it. Stop or finalization
 * finishes the machine and drops it, and after that every call does nothing.
 */
using MJM.SystemUI.MailNotification;
using MJM.SystemUI.MailNotification.Impl;

namespace MJM.SystemUI.MailNotification {
	class Updater {

		UpdateStateMachine stateMachine;

		public Updater() {
			stateMachine = new UpdateStateMachine();
		}

		~Updater() {
			if(stateMachine != null) {
				stateMachine.Finish();
				stateMachine = null;
			}
		}

		public void Start() {
			if(stateMachine != null) {
				stateMachine.Start();
			}
		}

		/// <summary>
		/// The machine is not recreated, so this Updater cannot be started again.
		/// </summary>
		public void Stop() {
			if(stateMachine != null) {
				stateMachine.Finish();
				stateMachine = null;
			}
		}

		public void Attach(Notification.IUpdateObserver observer) {
			if(stateMachine != null) {
				stateMachine.Attach(observer);
			}
		}

		public void Detach(Notification.IUpdateObserver observer) {
			if(stateMachine != null) {
				stateMachine.Detach(observer);
			}
		}
	}
}
