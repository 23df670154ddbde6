/*
 * Screen for typing an ID and password by hand. The LoginPannel object does the input and login
 * work, and OnUpdate polls it each frame and adopts its NextSequence. The back, offline and
 * official info buttons set next only when nothing is pending and the panel is not processing.
 * Entry turns off touch on the parent's banner and exit turns it back on. While the screen is up,
 * the revision display can be toggled.
 */
using UnityEngine;
using MJM.Sequence;
using LoginType = Regist.AccountData.AccountType;

namespace Login
{
	/// <summary>
	/// ログインパネルシーケンス
	/// </summary>
	internal class LoginPannelSequence : LoginSequenceBase
	{
		#region private member
		private SequenceBase<LoginSequenceManager> next = null;
		private MJM.BackButton	backButton;
		private MJM.HelpButton	helpButton;
		private LoginPannel		loginPannel;
		private bool			isAutoLogin;
		private MJM.OfflineButton offlineButton = null;
		private PlayersSiteButton officialSiteButton = null;
		private MJM.OfficialInfo.OfficialInfoButton officialInfoButton = null;
		// ログインパネルで初回に入力担当のID
		private LoginData	editData;

		// バージョン情報
		private MJM.ShowRevisionConfig showRevisionConf = null;
		#endregion

		#region constructor

		/// <summary>
		/// editData seeds the panel's first input; the private overload passes an empty ID and
		/// password.
		/// </summary>
		public LoginPannelSequence(Regist.AccountData data, LoginData editData, LoginSequenceManager parent, bool isAutoLogin = false)
		: base(data, parent)
		{
			this.editData	= editData;
			this.isAutoLogin = isAutoLogin;
		}

		private LoginPannelSequence(Regist.AccountData data, LoginSequenceManager parent, bool isAutoLogin = false)
		: this(data, new LoginData { ID = string.Empty, Password = string.Empty }, parent, isAutoLogin )
		{}
		#endregion

		#region public static member
		public static SequenceBase<LoginSequenceManager> Create(Regist.AccountData data, LoginSequenceManager parent, bool isAutoLogin = false )
		{
			return new LoginPannelSequence(data, parent, isAutoLogin);
		}
		#endregion

		#region protected override
		override protected bool isFinish()
		{
			return next != null;
		}

		override protected SequenceBase<LoginSequenceManager> createNextSequence()
		{
			return next;
		}


		public override void OnEntry()
		{
			base.OnEntry();

			backButton	= new MJM.BackButton();
			backButton.OnPushAnimEnded.AddEventListener(
					(System.Object sender) => {
						// This guard lets an already chosen transition, or a login in progress,
						// win over the back button. Back leads to LoadRegistDataSequence.
						if ( ( next == null ) && loginPannel.IsProcessing == false )
						{
							next = LoadRegistDataSequence.Create(parent);
						}
					}
				);

			loginPannel	= new LoginPannel(accountData, parent, editData, isAutoLogin);

			// 公式サイト表示ボタン
			officialSiteButton	= new PlayersSiteButton();

			// オフライン開始ボタン
			offlineButton = new MJM.OfflineButton();
			offlineButton.OnPushAnimEnded.AddOnceEventListener(
				(System.Object sender) => {
					if ( ( next == null ) && loginPannel.IsProcessing == false )
					{
						next = EntryOfflineModeSequence.Create( parent );
					}
				}
			);

			// 公式情報ボタン
			officialInfoButton	= new MJM.OfficialInfo.OfficialInfoButton(true);

			// 押されたら呼ばれる
			if( MJM.WebView.IsWebViewSupported == true )
			{
				// With WebView support, the info page opens in the app. Its return sequence is a
				// fresh LoginPannelSequence built from the panel's edited account data, with auto
				// login turned off.
				officialInfoButton.OnPushed.AddOnceEventListener(  (System.Object sender)=>
					{
						if ( ( next == null ) && loginPannel.IsProcessing == false )
						{
							next = MJM.OfficialInfo.OfficialInfoWindowPage<LoginSequenceManager>.Create(
																new LoginPannelSequence(this.loginPannel.EditedAccountData, parent, false) ,
																parent);
						}
					} );
			}
			else
			{
				// Without WebView, each push opens the page in the browser and leaves next unset,
				// so this screen remains.
				officialInfoButton.OnPushed.AddEventListener(
					(System.Object sender) => 
					{
						// ブラウザでとりあえず表示
						if ( ( next == null ) && ( loginPannel.IsProcessing == false ) )
						{
							MJM.OfficialInfo.OfficialInfoWindow.OpenBrowser(MJM.OfficialInfo.OfficialInfoWindow.PageType.Announce);
						}
					}
				);
			}
			parent.Banner.IsTouchActive = false;

			// バージョン情報 Rev表示設定を可能に
			showRevisionConf	= new MJM.ShowRevisionConfig( parent, ()=>{
						// Rev表示設定を切り替え
						parent.IsDispRevision = !parent.IsDispRevision;
					} );
		}

		public override void OnExit()
		{
			base.OnExit();

			backButton.Dispose();
			loginPannel.Dispose();
			if ( helpButton != null) { helpButton.Dispose(); }
			offlineButton.Dispose();
			officialInfoButton.Dispose();
			officialSiteButton.Dispose();
			parent.Banner.IsTouchActive = true;
			showRevisionConf.Dispose();
		}


		public override void OnUpdate()
		{
			base.OnUpdate();

			loginPannel.Update();
			// This runs after the panel's Update, so a sequence chosen by the panel replaces any
			// next a button set earlier.
			if (loginPannel.NextSequence != null) { next = loginPannel.NextSequence; }

			// 処理中は公式情報ボタンを無効にする
			if( loginPannel.IsProcessing )
			{
				// This method only ever disables the button, so once processing is seen it stays
				// disabled for the rest of this screen.
				officialInfoButton.IsEnable	= false;
			}
		}

		protected override bool isAllowOpenEventInfoWeb { get { return true; } }
		#endregion
	}
}
