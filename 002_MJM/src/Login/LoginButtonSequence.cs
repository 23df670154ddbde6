/*
 * Start screen for a device with saved account data. OnEntry builds the mini login panel and the
 * buttons, and their handlers only set next. The sequence ends once next is non-null, and OnExit
 * disposes everything that was built. With no saved registration it goes straight to new
 * registration. Otherwise the panel logs in with the stored ID, password and account type.
 * OnUpdate drives the compass display and NoahBanner every frame.
 */
using UnityEngine;
using MJM.Sequence;
using LoginType =  Regist.AccountData.AccountType;
using RegistData = Regist.AccountData.RegistData;
using MJM.Network.Account;

namespace Login
{
	/// <summary>
	/// ログインボタンシーケンス
	/// </summary>
	internal class LoginButtonSequence : LoginSequenceBase
	{
		#region private

		/// <summary>
		/// Set by OnEntry and by the button handlers; once it is non-null, this sequence ends.
		/// </summary>
		private SequenceBase<LoginSequenceManager> next		= null;
		MiniLoginPanel	miniLoginPanel = null;

		// ヘルプボタン
		private MJM.HelpButton helpButton = null;

		// キャッシュ削除ボタン
		private MJM.CacheClearButton cacheClearButton = null;

		// 個人情報ボタン
		private MJM.PrivacyPolicyButton privacyPolicyButton = null;

		// ID入力のボタン表示
		private MJM.IDInputButton entryIDButton = null;

		// オフラインのボタン表示
		private MJM.OfflineButton offlineButton = null;

		// 公式サイトボタン表示
		private PlayersSiteButton officialSiteButton = null;

		// バナー
		private CompassDisplay	compass				= null;

		// キャッシュクリアマネージャー
		private MJM.CacheClearManager cacheClearManager = null;
		#endregion

		#region Unity

		private LoginButtonSequence( Regist.AccountData data, LoginSequenceManager parent )
		: base( data, parent)
		{}
		#endregion

		#region SequenceBase
		protected override SequenceBase<LoginSequenceManager > createNextSequence ()
		{
			return next;
		}

		protected override bool isFinish ()
		{
			return next != null;
		}

		public override void OnEntry ()
		{
			base.OnEntry ();
			// With no account data, or no registration inside it, the user goes to new
			// registration. The buttons below are still created, so OnExit can dispose them on
			// either path.
			if ( accountData == null || accountData.GetRegistData() == null )
			{
				// 登録情報がない場合は新規登録へ
				next = NewLoginSequence.Create(parent);
			}
			else
			{
				RegistData registData = accountData.GetRegistData();
				if ( registData != null )
				{
					miniLoginPanel = MiniLoginPanel.CreateWithLoginID( registData.LoginID, registData.Type, parent.UserScreen );
					miniLoginPanel.OnButtonPush.AddEventListener(
						(System.Object sender) => {
							// The sound plays on every push. The transition waits for the push
							// animation to end, and that listener fires only once.
							SoundManager.requestSystemSE_StepOverScenes( Sound.SoundDefines.SYS_SE_BUTTON_TYPE3 );
						} );
					miniLoginPanel.OnButtonPushAnimEnded.AddOnceEventListener(
						(System.Object sender) => {
							// Builds the login request from the stored ID, password and account
							// type, and passes accountData along so the request can read
							// RememberMe.
							next = RequestLoginSequence.Create(new LoginData{ID = registData.LoginID, Password = registData.Password, AccountType = registData.Type}, accountData, parent);
						} );
				}
			}

			entryIDButton = new MJM.IDInputButton();
			entryIDButton.OnPushAnimEnded.AddOnceEventListener(
				(System.Object sender ) => {
					next = LoginPannelSequence.Create(accountData, parent);
				}
			);

			// The cache clear button only starts the manager's confirm sequence and does not touch
			// next, so this screen stays up.
			cacheClearManager = new MJM.CacheClearManager(null);

			cacheClearButton = new MJM.CacheClearButton();
			cacheClearButton.OnPush.AddEventListener(
				(System.Object sender ) => {
					if (cacheClearManager != null) cacheClearManager.StartConfirmSequence();
				}
			);

			officialSiteButton = new PlayersSiteButton();

			offlineButton = new MJM.OfflineButton();
			offlineButton.OnPushAnimEnded.AddOnceEventListener(
				(System.Object sender) => {
					next = EntryOfflineModeSequence.Create( parent );
				}
			);

			privacyPolicyButton = new MJM.PrivacyPolicyButton();
			privacyPolicyButton.OnPush.AddEventListener(
				(System.Object sender) => {
					// Unlike the other buttons, this listener runs on every push. It passes this
					// object's runtime type to the privacy policy sequence.
					next = PrivacyPolicySequence.Create(GetType(), accountData, parent);
				}
			);

			compass = new CompassDisplay();
		}

		public override void OnExit()
		{
			base.OnExit();
			if (miniLoginPanel != null) { miniLoginPanel.Dispose(); }
			if (helpButton != null) { helpButton.Dispose(); }
			if (cacheClearButton != null) { cacheClearButton.Dispose(); }
			if (privacyPolicyButton != null) { privacyPolicyButton.Dispose(); }
			// These three are disposed without a null check because OnEntry always creates them,
			// so OnExit relies on OnEntry having run.
			entryIDButton.Dispose();
			offlineButton.Dispose();
			officialSiteButton.Dispose();
			if (compass != null) { compass.Dispose(); }
			if (cacheClearManager != null) { cacheClearManager.Dispose(); cacheClearManager = null; }
			NoahBanner.RequestClose();
		}

		public override void OnUpdate ()
		{
			base.OnUpdate ();
			if (compass != null) compass.Update();
			NoahBanner.OnUpdate();
		}

		public override void OnGUI ()
		{
			base.OnGUI ();
		}

		protected override bool isAllowOpenEventInfoWeb { get { return true; } }

		#endregion

		//--------

		#region public static member
		public static SequenceBase<LoginSequenceManager> Create(Regist.AccountData data, LoginSequenceManager parent)
		{
				// The lambda lets the decorator build a fresh wrapped LoginButtonSequence with the
				// same data and parent.
				return new MJM.OfficialInfo.OfficialInfoButtonDecorator<LoginSequenceManager>( (new LoginButtonSequence(data, parent)), ()=>{ return Create(data, parent); }, parent);
		}
		#endregion
	}

}
