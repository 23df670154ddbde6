/*
 * Shows the replay title screen: a hidden, paused layout that only positions the replay button,
 * plus a bottom-bar login button and an official-site button. Pressing replay plays a sound and,
 * after the press animation, runs the base class replay setup, which queues the game scene or an
 * error dialog. Pressing login clears the stored replay URL and moves on to account loading.
 * OnExit disposes all four objects it created and asks the banner to close.
 */
using UnityEngine;
using DraveBex.FileSets.MENU;
using DraveBex;
using AEWidget;
using Regist;
using Sound;
using MJM;
using MJM.InAppPurchase;
using MJM.Network;
using BribeVex;
using MJM.Sequence;
namespace Login
{
	class ReplayTitleSequence :
		LoginSequenceBase
	{
		/// <summary>
		/// Separate from the base class field: setupReplay sets the base one, while the login
		/// button sets this one.
		/// </summary>
		SequenceBase<LoginSequenceManager> next;
		AEPlayer layout;
		LoopPushMarkerButton replayButton;
		MJM.BottomBarButton normalLoginButton;
		PlayersSiteButton officialSiteButton;
		public ReplayTitleSequence(LoginSequenceManager parent)
		: base(null, parent)
		{ }

		#region LoginSequenceBase override

		protected override SequenceBase<LoginSequenceManager> createNextSequence()
		{
			return next;
		}
		protected override bool isFinish()
		{
			return next != null;
		}

		public override void OnEntry()
		{
			base.OnEntry();

			// Create
			layout = AEItemCreator.CreateAEPlayar(LOGIN.CompList.LAYOUT, LOGIN.FileSet, parent.UserScreen);
			layout.priority = 1;
			layout.Pause();
			// Kept paused and invisible; it serves only as the source of the replay button's
			// position layer.
			layout.videoActive = false;

			// リプレイ再生ボタン
			replayButton = new LoopPushMarkerButton(LOGIN.FileSet, LOGIN.CompList.BUTTON_REPLAY, 4, parent.UserScreen);
			replayButton.OnPush.AddEventListener((sender) => {
				SoundManager.requestSystemSE_StepOverScenes (SoundDefines.SYS_SE_BUTTON_TYPE3);
			});
			replayButton.OnPushAnimEnded.AddOnceEventListener((sender) => {
				setupReplay();
			});
			AEFunctions.SnapToAELayer(layout, LOGIN.CompList.BUTTON_REPLAY + "__POS", replayButton.transform);
			officialSiteButton = new PlayersSiteButton();

			// ログインボタン
			normalLoginButton = new MJM.BottomBarButton("LOGIN", MJM.BottomBarButton.IconType.Exit);
			normalLoginButton.OnPush.AddEventListener((sender) => {
				SoundManager.requestSystemSE_StepOverScenes (SoundDefines.SYS_SE_BUTTON_TYPE2);
			});
			normalLoginButton.OnPushAnimEnded.AddOnceEventListener((sender) => {
				next = LoadRegistDataSequence.Create(parent);
				// Deleting the key matters, because isReplayRequested would otherwise send a later
				// resume or logo sequence back to the replay title.
				PlayerPrefs.DeleteKey(MJM.Replay.Mobile.Settings.ReplayURLKey);
			});

		}
		public override void OnExit()
		{
			base.OnExit();
			// 各処理の破棄
			replayButton.Dispose();
			layout.Dispose();
			normalLoginButton.Dispose();
			officialSiteButton.Dispose();
			NoahBanner.RequestClose();
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			NoahBanner.OnUpdate();
		}
		public override void OnGUI()
		{
			base.OnGUI();
		}

		#endregion

		/// <summary>
		/// Overrides the base default so the banner press is wired on this screen even where
		/// WebView is supported.
		/// </summary>
		protected override bool isAllowOpenEventInfoWeb {
			get {
				return true;
			}
		}
	}

}
