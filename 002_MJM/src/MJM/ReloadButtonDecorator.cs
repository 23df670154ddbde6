/*
 * Adds a status-bar reload button to a sequence when it is not in offline mode. When the button's
 * push animation ends, Reloader requests fresh play data, reloads every web view, resets the
 * mailbox notification and starts a 10-second timeout. On success the new profile is merged with
 * fields kept locally and passed to the player info window, and the notice and league-update
 * checks follow. Each frame OnUpdate greys the button out while a reload is in flight. OnExit
 * disposes both objects.
 */
using AEU = DraveBex;
namespace MJM
{
	using System;
	using System.Collections;

	using AEWidget;

	using Sequence;

	using ReloadButtonImpl;

	public class ReloadButtonDecorator <T> : SequenceDecorator <T>
		where T : SequenceManager <T>
	{
		private ReloadButton button = null;
		private Reloader reloader = null;

		/// <summary>
		/// Held weakly so the decorator does not keep the window alive; the reload handler skips
		/// the window if it has already been collected.
		/// </summary>
		private WeakReference playerInfoWindowRef;

		public ReloadButtonDecorator
		(
			SequenceBase <T> target,
			Menu.PlayerInfoWindow playerInfoWindow,
			T parent
		 )
		: base(target, parent)
		{
			this.playerInfoWindowRef = new WeakReference (playerInfoWindow);
		}

		public override void OnEntry ()
		{
			base.OnEntry ();

			// In offline mode neither object is created. OnUpdate then returns early and OnExit
			// has nothing to dispose.
			if (GameModeUtil.IsOfflineMode () == false)
			{
				this.button = new ReloadButton ();

				this.reloader = new Reloader ();

				this.button.OnPushAnimEnded.AddEventListener
				(
					sender => this.reloader.Reload ()
				);

				this.reloader.OnReceivePlayerProfileData.AddEventListener
				(
					data =>
					{
						if (this.playerInfoWindowRef.IsAlive)
						{
							var window = this.playerInfoWindowRef.Target as Menu.PlayerInfoWindow;

							if (window != null)
							{
								window.OnReceivePlayerInfo (data);
							}
						}

						// The tournament-result notice is skipped while menu notice demos are
						// busy. The league notice check runs only as that notice's completion
						// callback.
						if (DispUtil.IsMenuNoticeDemosBusy () == false)
						{
							Menu.TournamentResult.Notice.CheckAndRequest
							(
								() =>
								{
									LeagueUtil.LeagueNotice.CheckAndRequest ();
								}
							);
						}

						Menu.ModeMenuLeagueInfo.IsLeagueDataUpdated = true;
					}
				);
			}
		}

		public override void OnUpdate ()
		{
			base.OnUpdate ();

			if (this.button == null && this.reloader == null)
			{
				return;
			}

			// どちらかが null の場合
			if (this.button == null || this.reloader == null)
			{
				if (this.button != null)
				{
					this.button.Dispose ();
					this.button = null;
				}

				if (this.reloader != null)
				{
					this.reloader.Dispose ();
					this.reloader = null;
				}
			}

			// Checking the current state first means IsEnable changes only on a transition between
			// reloading and idle, not on every frame.
			if (this.button.IsEnable == true)
			{
				// 通信中
				if (this.reloader.IsReloading == true)
				{
					this.button.IsEnable = false;
				}
			}
			else // this.button.IsEnable == false
			{
				// 通信中ではない
				if (this.reloader.IsReloading == false)
				{
					this.button.IsEnable = true;
				}
			}
		}

		public override void OnExit ()
		{
			if (this.reloader != null)
			{
				this.reloader.Dispose ();
				this.reloader = null;
			}

			if (this.button != null)
			{
				this.button.Dispose ();
				this.button = null;
			}

			base.OnExit ();
		}
	}
}

namespace MJM.ReloadButtonImpl
{
	using System;
	using System.Net;

	using AEWidget;

	using Device;
	using Network;
	using SystemUI;

	public class ReloadButton : TouchableBase
	{
		private AEWidget.StateMachine.IState loopState;
		private AEWidget.StateMachine.IState grayState;

		/// <summary>
		/// The reload button's composition has LOOP, PUSH and DISABLE markers. A touch down in LOOP
		/// plays PUSH with a button sound, and PUSH's play end returns to LOOP and fires
		/// OnPushAnimEnded.
		/// </summary>
		public ReloadButton () : base ("ReloadButton", 1, Global.StatusBarAEManager.Instance.BarScreenManager)
		{
			AE.IComposition comp = DraveBex.FileManager.LoadComposition (Global.StatusBarAEManager.Instance.StatusBarAEFileSet, DraveBex.FileSets.CMN.STATUSBAR.CompList.RELOAD_BUTTON);

			loopState = new AEWidget.State.MarkerAuthState (aePlayer, comp, "LOOP", true, true, AEU.WrapMode.Loop, AEU.PlayState.Playing, 1.0f);
			AEWidget.StateMachine.IState pushState = new AEWidget.State.MarkerAuthState (aePlayer, comp, "PUSH", true, true, AEU.WrapMode.Once, AEU.PlayState.Playing, 1.0f);
			grayState = new AEWidget.State.MarkerAuthState (aePlayer, comp, "DISABLE", true, true, AEU.WrapMode.ClampForever, AEU.PlayState.Playing, 1.0f);

			AddTransition (loopState, Command.MouseOnDown, pushState, (sender) => global::SoundManager.requestSystemSE_StepOverScenes(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2));
			AddTransition (pushState, Command.PlayEnd, loopState, OnPushAnimEnded.Exec);

			SetState (loopState);

			DraveBex.AEFunctions.SetAnchorPoint (aePlayer, AEU.LayoutPivot.MiddleRight);

			Global.StatusBar.SnapReloadButton (this);
		}

		/// <summary>
		/// Enabled is read from the touch area. Setting it swaps between the looping and grey
		/// animations and turns touch on or off, so a greyed button cannot be pressed.
		/// </summary>
		public bool IsEnable
		{
			get { return this.touchArea.IsActive; }

			set
			{
				// Returning on an unchanged value keeps SetState from restarting the current
				// animation.
				if (this.IsEnable == value)
				{
					return;
				}

				if (value == true)
				{
					this.SetState (this.loopState);
				}
				else
				{
					this.SetState (this.grayState);
				}

				this.touchArea.IsActive = value;
			}
		}

		public EventHandlerObject OnPushAnimEnded = new EventHandlerObject ();
	}

	class Reloader : IDisposable
	{
		/// <summary>
		/// Once set, Reload does nothing and late server replies are ignored, so no event fires
		/// after Dispose.
		/// </summary>
		private bool isDisposed = false;

		private bool isReloading = false;

		public bool IsReloading { get { return this.isReloading; } }


		private SystemUI.BusyAuth busyAuth = null;

		public AEWidget.Generic.EventHandlerObject <PlayerProfileData> OnReceivePlayerProfileData =
			new AEWidget.Generic.EventHandlerObject <PlayerProfileData> ();

		public void Dispose ()
		{
			if (this.busyAuth != null)
			{
				this.busyAuth.Dispose ();
				this.busyAuth = null;
			}

			this.isDisposed = true;
			this.isReloading = false;
		}

		public void Reload ()
		{
			if (this.isDisposed == true)
			{
				return;
			}

			// A press during a reload is ignored, so only one request and one timeout coroutine
			// are started at a time.
			if (this.isReloading == false)
			{
				this.isReloading = true;

				// 再読み込み中の表示
				this.busyAuth = new BusyAuth ("ReloadButtonImpl.Reloader", true);

				ApplicationServerAPI.RequestGetPlaydata (this.onReceivePlayData);

				WebView.ReloadAll ();

				Menu.Internal.MailBoxButton.ResetNotification ();

				// うまく通信が出来ない場合を想定して タイムアウト対策
				global::GlobalSceneManager.StartGlobalCoroutine (this.timeoutTimer (new TimeSpan (0, 0, 10)));
			}
		}

		private void onReceivePlayData
		(
			bool success,
			HttpStatusCode statusCode,
			PlayerProfileData prof,
			string gachaNoticeMessage,
			PlayerLeagueResult leagueResult4nin,
			PlayerLeagueResult leagueResult3nin
		 )
		{
			if (this.isDisposed == true)
			{
				return;
			}

			if (success == true)
			{
				// login_data からリロードに含まれない情報をすくいあげて prof に詰める
				PlayerProfileData currentProf;
				// The play-data reply lacks nickname, region and avatar, so these are copied from
				// the stored profile before the profile is passed on.
				UserDataManager.GetData (UserDataType.PlayerProfile, out currentProf);
				prof.Nickname   = currentProf.Nickname;
				prof.Region     = currentProf.Region;
				prof.AvatarData = currentProf.AvatarData;

				if (leagueResult4nin != null)
				{
					UserDataManager.SetData (UserDataType.LeagueResult4nin, leagueResult4nin);
				}

				if (leagueResult3nin != null)
				{
					UserDataManager.SetData (UserDataType.LeagueResult3nin, leagueResult3nin);
				}

				//表示の内容を更新する
				this.OnReceivePlayerProfileData.Exec (prof);
			}

			// Cleared on failure as well as success. The timeout coroutine sees this on its next
			// frame and stops waiting.
			this.isReloading = false;

			if (this.busyAuth != null)
			{
				this.busyAuth.Dispose ();
				this.busyAuth = null;
			}
		}

		/// <summary>
		/// Waits one frame at a time until the reload ends, the reloader is disposed, or the given
		/// time passes; with 10 seconds it then clears isReloading and releases the busy display
		/// even if no reply came.
		/// </summary>
		private System.Collections.IEnumerator timeoutTimer (TimeSpan timeoutTime)
		{
			if (this.isDisposed == true)
			{
				this.isReloading = false;
				yield break;
			}

			DateTime begin = DateTime.Now;

			while (DateTime.Now - begin < timeoutTime)
			{
				if (this.isDisposed == true)
				{
					break;
				}

				if (this.isReloading == false)
				{
					break;
				}

				yield return new UnityEngine.WaitForEndOfFrame ();
			}

			this.isReloading = false;

			if (this.busyAuth != null)
			{
				this.busyAuth.Dispose ();
				this.busyAuth = null;
			}
		}
	}
}
