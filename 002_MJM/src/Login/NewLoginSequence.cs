/*
 * New-registration start screen, reached when there is no saved registration. It mirrors the
 * saved-login screen: OnEntry creates the mini login panel and the buttons, and their handlers set
 * next. The sequence ends once next is non-null, and OnExit disposes what was built. When the
 * panel's push animation finishes, the server is asked to generate an account.
 */
using UnityEngine;
using MJM.Sequence;
using LoginType = Regist.AccountData.AccountType;
using RegistData = Regist.AccountData.RegistData;
using MJM.Network.Account;

namespace Login
{
	/// <summary>
	/// 新規登録シーケンス
	/// </summary>
	internal class NewLoginSequence : LoginSequenceBase
	{
		#region private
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

		/// <summary>
		/// Passes null account data to the base class; the handlers below forward accountData
		/// unchanged.
		/// </summary>
		private NewLoginSequence( LoginSequenceManager parent )
		: base( null, parent )
		{}
		#endregion

		#region SequenceBase
		protected override SequenceBase<LoginSequenceManager> createNextSequence()
		{
			return next;
		}

		protected override bool isFinish()
		{
			return next != null;
		}

		public override void OnEntry ()
		{
			base.OnEntry ();

			// Unlike the saved-login screen, the panel is created without a login ID.
			miniLoginPanel = MiniLoginPanel.Create( parent.UserScreen );
			miniLoginPanel.OnButtonPush.AddEventListener(
				(System.Object sender) => {
					// The sound plays on every push, while the transition listener fires once,
					// after the push animation.
					SoundManager.requestSystemSE_StepOverScenes( Sound.SoundDefines.SYS_SE_BUTTON_TYPE3 );
				} );
			miniLoginPanel.OnButtonPushAnimEnded.AddOnceEventListener(
				(System.Object sender) => {
					// Leads to the account generation request, whose failure paths return to a
					// fresh NewLoginSequence.
					next = RequestGenerateAccountSequence.Create( parent );
				} );

			entryIDButton = new MJM.IDInputButton();
			entryIDButton.OnPushAnimEnded.AddOnceEventListener(
				(System.Object sender ) => {
					next = LoginPannelSequence.Create(accountData, parent);
				}
			);

			cacheClearManager = new MJM.CacheClearManager(null);

			cacheClearButton = new MJM.CacheClearButton();
			cacheClearButton.OnPush.AddEventListener(
				(System.Object sender ) => {
					// The confirm sequence runs while this screen is up; next is not changed, so
					// the screen stays.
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
					// This listener runs on every push, handing the privacy policy sequence this
					// object's runtime type and the account data.
					next = PrivacyPolicySequence.Create(GetType(), accountData, parent);
				}
			);

			compass	= new CompassDisplay();
		}

		public override void OnExit()
		{
			base.OnExit();
			if (miniLoginPanel != null) { miniLoginPanel.Dispose(); }
			if (helpButton != null) { helpButton.Dispose(); }
			if (cacheClearButton != null) { cacheClearButton.Dispose(); }
			if (privacyPolicyButton != null) { privacyPolicyButton.Dispose(); }
			// Created unconditionally in OnEntry, hence no null checks; OnExit expects OnEntry to
			// have run.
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
		public static SequenceBase<LoginSequenceManager> Create (LoginSequenceManager parent)
		{
			// The lambda lets the decorator rebuild a fresh wrapped NewLoginSequence for the same
			// parent.
			return new MJM.OfficialInfo.OfficialInfoButtonDecorator<LoginSequenceManager>( (new NewLoginSequence (parent)), ()=>{ return Create(parent); }, parent);
		}
		#endregion
	}

}
