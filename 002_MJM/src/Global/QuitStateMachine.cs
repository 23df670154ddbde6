/*
 * Runs the application quit flow as a state machine driven by the transition table, where each
 * state raises DoneEvent or another event on the machine to move on. A quit request shows a
 * confirm dialog; on OK the guarded rows pick waiting for a matching cancel to finish, a server
 * logout, or going straight to exit, while Cancel goes to FinishState without quitting. A failed
 * logout shows a notice before exit. A replay file opened in another window shows a system dialog
 * and forces the quit. AtExitState finishes the SpAPI and flushes the play log, then FinishState
 * calls Application.Quit.
 */
namespace Global
{
	using System;

	using Matching;

	using Prj.StateMachine;
	using Prj.StateMachine.Event;
	using Prj.StateMachine.State;

	using AEWidget;

	using MJM;
	using MJM.SystemUI;

	using MJM.Network;
	using MJM.Network.Logout;

	/// <summary>
	/// アプリ終了のステートマシン
	/// </summary>
	internal class QuitStateMachine : StateMachineBase<QuitStateMachine>
	{
		public QuitStateMachine ()
		{

		}

		protected override System.Type InitialStateType
		{
			get
			{
				return typeof (QuitStateMachine.InitialState);
			}
		}

		/// <summary>
		/// Set to true only in FinishState when it is entered through DoneEvent, just before
		/// Application.Quit; a cancelled quit leaves it false.
		/// </summary>
		public bool AllowQuit
		{
			get;
			private set;
		}

		/// <summary>
		/// Guard for QuitDialogState to WaitPlayCancelState; true while a matching cancel sequence
		/// is still running. It ignores the event.
		/// </summary>
		private static bool isNeedWaitPlayCancel (IEvent ev)
		{
			return MatchingCancelSequence.IsBusy;
		}

		/// <summary>
		/// Guard on the logout route: true when a network session exists, so a logout request is
		/// worth sending. Its negation routes QuitDialogState straight to AtExitState.
		/// </summary>
		private static bool isNeedLogout (IEvent ev)
		{
			if (NetworkSessionManager.sessionData == null)
			{
				return false;
			}

			return true;
		}

		protected override TransitionTable<QuitStateMachine> transitionTable
		{
			get
			{
				return new TransitionTable<QuitStateMachine>
				(
					new TransitionRow<QuitStateMachine, InitialState, RequestQuitEvent, QuitDialogState>(),

					new TransitionRowWithGuard<QuitStateMachine, QuitDialogState, DoneEvent, WaitPlayCancelState>(isNeedWaitPlayCancel),

					new TransitionRowWithGuard<QuitStateMachine, QuitDialogState, DoneEvent, LogoutState>(isNeedLogout),

					new TransitionRowWithGuard<QuitStateMachine, QuitDialogState, DoneEvent, AtExitState>
					(
						ev => !isNeedLogout (ev)
					),

					new TransitionRow<QuitStateMachine, WaitPlayCancelState, DoneEvent, LogoutState>(),

					new TransitionRow<QuitStateMachine, LogoutState, DoneEvent, AtExitState>(),

					new TransitionRow<QuitStateMachine, LogoutState, LogoutFailedEvent, LogoutFailedState>(),

					new TransitionRow<QuitStateMachine, LogoutFailedState, DoneEvent, AtExitState>(),

					new TransitionRow<QuitStateMachine, InitialState, ForceQuitEvent, AtExitState>(),

					new TransitionRow<QuitStateMachine, QuitDialogState, CancelQuitEvent, FinishState>(),

					new TransitionRow<QuitStateMachine, AtExitState, DoneEvent, FinishState>(),

					new TransitionRow<QuitStateMachine, InitialState, MultiWindowByReplayFileEvent, MultiWindowByReplayFileState>(),

					new TransitionRow<QuitStateMachine, MultiWindowByReplayFileState, ForceQuitEvent, AtExitState>()
				);
			}
		}

		public class InitialState : StateBase <QuitStateMachine>
		{
			public InitialState ()
			{
			}
		}

		public class QuitDialogState : IState <QuitStateMachine>
		{
			private MessageDialog dialog = null;

			public QuitDialogState ()
			{
			}

			public void OnEntry (IEvent e, QuitStateMachine machine)
			{
				// The dialog lives only while this state is active and is disposed in OnExit. Both
				// buttons feed events back into the machine.
				this.dialog = new MessageDialog
				(
					"ゲームを終了してよろしいですか？",
					MessageDialog.Usage.APPLICATION_QUIT,
					null,
					MessageDialog.ButtonType.OK,
					MessageDialog.ButtonType.Cancel
				);

				this.dialog.OnPush.AddEventListener
				(
					btn =>
					{
						if (btn == MessageDialog.ButtonType.OK)
						{
							machine.ProcessEvent (new DoneEvent ());
						}
						else
						{
							machine.ProcessEvent (new CancelQuitEvent ());
						}
					}
				);
			}

			public void OnExit (IEvent e, QuitStateMachine machine)
			{
				this.dialog.Dispose ();
			}
		}

		/// <summary>
		/// マッチングキャンセルを待つステート
		/// </summary>
		public class WaitPlayCancelState : StateBase <QuitStateMachine>
		{
			private QuitStateMachine machine = null;

			public WaitPlayCancelState ()
			{
			}

			public override void OnEntry (IEvent e, QuitStateMachine machine)
			{
				base.OnEntry (e, machine);

				// Kept so the coroutine, which runs outside this call, can raise DoneEvent on the
				// same machine.
				this.machine = machine;

				GlobalSceneManager.StartGlobalCoroutine
				(
					this.waitTask ()
				);
			}

			/// <summary>
			/// Polls once per frame until MatchingCancelSequence is idle, then raises DoneEvent,
			/// which leads to LogoutState.
			/// </summary>
			private System.Collections.IEnumerator waitTask ()
			{
				while (MatchingCancelSequence.IsBusy == true)
				{
					yield return null;
				}

				this.machine.ProcessEvent (new DoneEvent ());
			}
		}

		/// <summary>
		/// ログアウトのステート
		/// </summary>
		public class LogoutState : IState <QuitStateMachine>
		{
			private QuitStateMachine machine = null;

			public LogoutState ()
			{
			}

			private BusyAuth busyAuth = null;

			public void OnEntry (IEvent e, QuitStateMachine machine)
			{
				this.machine = machine;

				// ビジーモードにしておく
				this.busyAuth = new BusyAuth (this.GetType ().Name, true);

				var sceneName = SceneNameUtil.GetCurrentSceneName ();

				// The match number goes with the logout only when the current scene is Game or
				// Matching and a network match is in progress; otherwise it is a plain logout.
				if ((sceneName == MJM.SceneName.Game
				   	|| sceneName == MJM.SceneName.Matching)
					&& BribeVex.SpAPI.IsVsNetwork () == true)
				{
					// コール発生時、対戦ネットワーク中の場合
					var matchNo = (Int32?)BribeVex.SpAPI.GetMatchNo ();

					ApplicationServerAPI.RequestLogout (this.onReceive, matchNo);
				}
				else
				{
					ApplicationServerAPI.RequestLogout (this.onReceive);
				}
			}

			private void onReceive (bool success, System.Net.HttpStatusCode status, LogoutStatusCode code)
			{
				if (success == true)
				{
					// OK, ERROR_SESSION and ERROR_STATUS all count as done and go on to exit. Any
					// other code becomes LogoutFailedEvent carrying that code.
					if (code == LogoutStatusCode.OK
						|| code == LogoutStatusCode.ERROR_SESSION
						|| code == LogoutStatusCode.ERROR_STATUS
						)
					{
						this.machine.ProcessEvent (new DoneEvent ());
					}
					else
					{
						this.machine.ProcessEvent (new LogoutFailedEvent (code));
					}
				}
				else
				{
					// A transport-level failure has no server code, so it is reported as
					// LogoutStatusCode.Unknown.
					this.machine.ProcessEvent (new LogoutFailedEvent (LogoutStatusCode.Unknown));
				}
			}

			public void OnExit (IEvent e, QuitStateMachine machine)
			{
				this.busyAuth.Dispose ();
			}
		}

		/// <summary>
		/// ログアウトに失敗したとき
		/// </summary>
		public class LogoutFailedState : IState <QuitStateMachine>
		{
			private MessageDialog dialog = null;

			public LogoutFailedState ()
			{
			}

			public void OnEntry (IEvent e, QuitStateMachine machine)
			{
				this.dialog = new MessageDialog
				(
					"正常にログアウトできませんでした。",
					MessageDialog.ButtonType.OK
				);

				// The only button is OK, so any press continues to AtExitState; the quit goes
				// ahead even though logout failed.
				this.dialog.OnPush.AddEventListener
				(
					btn =>
					{
						machine.ProcessEvent (new DoneEvent ());

					}
				);
			}

			public void OnExit (IEvent e, QuitStateMachine machine)
			{
				this.dialog.Dispose ();
			}
		}

		public class AtExitState : StateBase <QuitStateMachine>
		{
			public AtExitState ()
			{
			}

			public override void OnEntry (IEvent e, QuitStateMachine machine)
			{
				base.OnEntry (e, machine);

				// タイムアウトからのアプリケーション終了の場合は例外
				if (BribeVex.SpAPI.IsFinish () == false)
				{
					BribeVex.SpAPI.Finish (false);
				}

				PlayLog.AppendLine ("MAIN", "Quit application.");
				PlayLog.Flush ();

				// AtExitState has a single outgoing row, so this DoneEvent always reaches
				// FinishState, which then quits.
				machine.ProcessEvent (new DoneEvent ());
			}
		}

		public class FinishState : StateBase <QuitStateMachine>
		{
			public FinishState ()
			{
			}

			public override void OnEntry (IEvent e, QuitStateMachine machine)
			{
				base.OnEntry (e, machine);

				// The application quits only when arriving via DoneEvent; a cancelled quit leaves
				// AllowQuit false and the application running.
				if (e is DoneEvent)
				{
					machine.AllowQuit = true;

					UnityEngine.Application.Quit ();
				}
			}
		}

		public class MultiWindowByReplayFileState : StateBase <QuitStateMachine>
		{
			public MultiWindowByReplayFileState ()
			{
			}

			public override void OnEntry (IEvent e, QuitStateMachine machine)
			{
				base.OnEntry (e, machine);

				// システムダイアログで再起動を促す
				MJM.Device.SystemDialog.ShowSystemDialog
				(
					MJM.PrjConfig.AppNameFullJP,
					"リプレイファイルはアプリを終了させてから開いてください。"
				);

				// With no confirmation, this ForceQuitEvent follows the
				// MultiWindowByReplayFileState row to AtExitState, and the application exits right
				// after the dialog is shown.
				machine.ProcessEvent (new ForceQuitEvent ());
			}
		}

		public class ForceQuitEvent    : IEvent { }
		public class RequestQuitEvent  : IEvent { }
		public class CancelQuitEvent   : IEvent { }
		public class DoneEvent    : IEvent { }

		/// <summary>
		/// Carries the server status code that caused the failure, or Unknown when the request
		/// itself failed.
		/// </summary>
		public class LogoutFailedEvent : IEvent
		{
			public readonly LogoutStatusCode StatusCode;

			public LogoutFailedEvent (LogoutStatusCode code)
			{
				this.StatusCode = code;
			}
		}

		public class MultiWindowByReplayFileEvent : IEvent { }
	}
}
