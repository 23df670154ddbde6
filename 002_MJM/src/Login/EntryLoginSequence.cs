/*
 * Starts the login flow by clearing per-session user data and session state, requesting the title
 * screen, and requesting the logo only on the first entry of the process. It then starts up to
 * three coroutines that run independently. The first shows a dialog when the idle timeout flag is
 * set. The second waits to be online, boots the delivery download list and starts the event
 * manager with an eight-second wait. The third shows the login banner once events are ready. The
 * sequence ends as soon as the idle dialog is dismissed, or at once if no dialog was needed, and
 * then hands over to loading the menu file sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Regist;
using Sound;
using BribeVex;
using MJM;
using MJM.InAppPurchase;
using MJM.Avatar;
using MJM.Network;
using MJM.Network.Playdata;
using MJM.Event;
using MJM.Sequence;
using MJM.CardItem;
using Menu.Internal;
namespace Login
{
	using MJM.OfficialInfo;

	/// <summary>
	/// Entry login sequence.
	/// 
	/// ログインシーケンスの起点。
	/// DBを叩き続き、ログインシーケンスに直列アクセスするのではなく、
	/// 連携を持たせ、シーケンスの数を減らすのが狙い。
	/// getParameter系をシーケンスにする。
	/// </summary>
	internal class EntryLoginSequence :
		LoginSequenceBase
	{
		/// <summary>
		/// Static, so it survives new instances: later returns to this sequence, such as a replay
		/// reset or a banner page, skip the logo file set and logo request.
		/// </summary>
		static bool isFirstTime = true;
		
		/// <summary>
		/// This flag alone decides isFinish, so the connection and banner coroutines may still be
		/// running after the next sequence starts.
		/// </summary>
		bool _isAFKDFinish;
		public EntryLoginSequence(LoginSequenceManager parent)
		: base(null, parent)
		{
		}


		#region LoginSequenceBase override

		protected override SequenceBase<LoginSequenceManager> createNextSequence()
		{
			return new LoadAEFileSetSequence(parent);
		}
		protected override bool isFinish()
		{
			return _isAFKDFinish;
		}

		public override void OnEntry()
		{
			base.OnEntry();

			if (isFirstTime) {
				isFirstTime = false;
				DraveBex.FileSets.MENU.SEGALOGO.LoadSync(true);
				parent.RequestDorbetorLogo();
			}

			DraveBex.FileSets.MENU.TITLE.LoadSync(true);
			parent.RequestTitleAuth();

			InAppPurchaseSettingManager.Stop();

			UserDataManager.RemoveData<GameMode>(UserDataType.GameMode);
			UserDataManager.RemoveData<PlayerProfileData>(UserDataType.PlayerProfile);
			UserDataManager.RemoveData<string>(UserDataType.GachaNoticeMessage);
			UserDataType[] removeUserDataTypes = new UserDataType[] {
				UserDataType.AvatarImage,
				UserDataType.AvatarImage_NamePlate,
				UserDataType.AvatarWaku,
				UserDataType.AvatarWaku_NamePlate,
				UserDataType.AvatarBG,
				UserDataType.AvatarBG_NamePlate,
				UserDataType.AvatarSurface,
				UserDataType.AvatarSurface_NamePlate,
			};
			// Each stored texture is destroyed as well as removed, so the Unity object is released
			// too; types with no stored texture are skipped.
			foreach (var type in removeUserDataTypes) {
				Texture2D tmp;
				if (UserDataManager.GetData(type, out tmp)) {
					UserDataManager.RemoveData<Texture2D>(type);
					GameObject.Destroy(tmp);
				}
			}
			UserDataManager.RemoveData<List<GameModeSetting>>(UserDataType.GameModeSettings);

			UserDataManager.RemoveData<Menu.MainMenuOpenSetting>(UserDataType.MainMenuOpenSetting);
			UserDataManager.RemoveData<BeginnerGuideSetting>(UserDataType.BeginnerGuideSetting);
			UserDataManager.RemoveData<DaniModeRequirement>(UserDataType.DaniModeRequirement);
			UserDataManager.RemoveData<HighRankModeRequirement>(UserDataType.HighRankModeRequirement);

			NetworkSessionManager.Clear();
			CardItemManager.SetCardItem(null);
			MailBoxButton.ResetNotification();
			DispManager.LeaveGameSceneAfterDisp();

			if (Game.AwayFromKeyboardWatcher.IsTimeout) {
				parent.StartCoroutine(showAFKDialog());
			}
			else {
				_isAFKDFinish = true;
			}

			SpAPI.ClrBusyAuth();
			SoundManager.resetAllSetList();
			CharaVoiceInfo.clearGreetingVoiceInfo();

			if (!Settings.IsOnline) {
				GetAppServerURL.GetApplicationURL(null, false);
			}

			var aTask = CoroutineBeh.StartCoroutine(startConnection());

			parent.StartCoroutine(bannerDisp());
			
			NoahBanner.OnSceneStart();
		}

		#endregion

		IEnumerator showAFKDialog()
		{
			using (var dialog = new MJM.SystemUI.MessageDialog("一定時間入力がなかったため\nタイトル画面に戻ります。", MJM.SystemUI.MessageDialog.ButtonType.OK)) {
				bool isPushed = false;
				dialog.OnPush.AddEventListener((sender) => {
					isPushed = true;
				});

				// Polls every frame until OK is pressed. The dialog is disposed when the using
				// block is left, and only after that does the sequence finish and the timeout flag
				// get cleared.
				while(!isPushed) {
					yield return new WaitForEndOfFrame();
				}
			}
			_isAFKDFinish = true;
			Game.AwayFromKeyboardWatcher.clearTimeoutFlag();
		}
		IEnumerator startConnection()
		{
			while (!Settings.IsOnline) {
				yield return new WaitForEndOfFrame();
			}

			GlobalSceneManager.BootDeliveryDownloadList();

			// When events are already ready from an earlier pass, the event manager is not started
			// again.
			if (EventManager.IsReady) {
				yield break;
			}

			EventManager.Start();

			var timeoutLimit = new TimeSpan(0, 0, 8);// Timeout : 8 seconds later.
			var beginTime = DateTime.Now;

			// Waits up to eight seconds for the event info result. A failure or a success ends the
			// wait early, and reaching the limit just stops waiting, with nothing reported here.
			while (DateTime.Now - beginTime < timeoutLimit) {	// Timeout check
				if (EventManager.IsGetEventInfoFailed) {	// Failed.
					break;
				}

				if (EventManager.IsReady) {	// Success.
					break;
				}

				yield return new WaitForEndOfFrame();
			}
		}
		IEnumerator bannerDisp()
		{
			while (!Settings.IsOnline) {
				yield return new WaitForEndOfFrame();
			}
			// This wait has no limit, so if events never become ready the banner is never shown.
			while (!EventManager.IsReady) {
				yield return new WaitForEndOfFrame();
			}

			// The parent may have been disposed while waiting, so this is checked before its
			// banner is touched.
			if (!parent.IsDisposed) {
				//ログインタイトルバナー表示
				if (EventManager.IsNeedDispLoginBanner()) {
					parent.Banner.Enable();
					parent.Banner.Load();
					while (!parent.Banner.IsLoaded()) {
						yield return new WaitForEndOfFrame();
					}
					parent.Banner.Start(parent.UserScreen, 2);
				}
			}
		}
	}
}
