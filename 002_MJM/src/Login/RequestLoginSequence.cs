/*
 * Sends the login request and maps its outcome to the next screen. OnEntry builds a LoginAgent
 * from the login data, first fetching the application server URL when settings report offline.
 * OnUpdate polls the agent each frame. When the agent stops processing,
 * LoginStatusManager.DecideProcess classifies the status codes and message, and each process type
 * picks a different follow-up. A non-empty login message from the server is shown before the
 * chosen follow-up.
 */
using UnityEngine;
using MJM.Network;
using MJM.Sequence;
using LoginType =  Regist.AccountData.AccountType;

namespace Login
{
	/// <summary>
	/// ログインリクエスト
	/// </summary>
	internal class RequestLoginSequence : LoginSequenceBase
	{
		#region private member
		private SequenceBase<LoginSequenceManager> next = null;
		private LoginData	loginData		= null;
		private LoginAgent	loginAgent		= null;
		/// <summary>
		/// One-time key passed to LoginAgent for a forced login; the shorter Create overload leaves
		/// it null.
		/// </summary>
		private string		oneTimeKeyForForceLogin		= null;
		#endregion

		#region Unity
		private RequestLoginSequence(LoginData loginData, Regist.AccountData data, string oneTimeKey, LoginSequenceManager parent)
		: base(data, parent)
		{
			this.loginData			= loginData;
			oneTimeKeyForForceLogin	= oneTimeKey;
		}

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

		public override void OnEntry()
		{
			base.OnEntry();
			// Cleared on every entry and set again only when the decided process is Recovery, so
			// it reflects the latest login attempt.
			DLFileList.Manager.IsMahjongRecoveryLogin = false;
			if( MJM.Network.Settings.IsOnline == false )
			{
				MJM.Item.ItemDispUtil.addNowLoadingEffect(1);
				MJM.Network.GetAppServerURL.GetApplicationURL(
					(bool _success, System.Net.HttpStatusCode status) => {
						if (_success) {
							// The agent gets the ID, password, account type, false, the saved
							// RememberMe flag, the force-login flag and the one-time key.
							// accountData must be non-null here.
							loginAgent	= new LoginAgent(loginData.ID, loginData.Password, loginData.AccountType, false, accountData.RememberMe, loginData.IsForceLogin, oneTimeKeyForForceLogin);
						} else {
							// If the URL lookup fails, the user goes back to the login button
							// screen with the same account data.
							next = LoginButtonSequence.Create(accountData, parent);
						}
						MJM.Item.ItemDispUtil.decNowLoadingEffect(1);
					}, true);
			}
			else
			{
				loginAgent	= new LoginAgent(loginData.ID, loginData.Password, loginData.AccountType, false, accountData.RememberMe, loginData.IsForceLogin, oneTimeKeyForForceLogin);
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			// Polling waits until settings report online; until then loginAgent is not touched.
			if( MJM.Network.Settings.IsOnline == false )
			{
				// オフラインだったらなにもしない
				return;
			}

			loginAgent.Update();

			// 終了
			if( loginAgent.IsProcessing == false )
			{
				LoginStatusManager.ProcessData processData = LoginStatusManager.DecideProcess(loginAgent.LoginStatusCode, loginAgent.PostLoginStatusCode, loginAgent.StatusMessage);
				if ( processData.DecideProcessType == LoginStatusManager.ProcessType.Recovery )
				{
					DLFileList.Manager.IsMahjongRecoveryLogin = true;
				}

				switch (processData.DecideProcessType)
				{
					case LoginStatusManager.ProcessType.LoadScene:
					// Menu shows a one-second "認証ＯＫ" popup around the resource download and the
					// scene load. Regist loads without the download step. Any other scene
					// downloads first and then loads.
					if( processData.LoadSceneName == MJM.SceneName.Menu )
					{
						next = new PopupWindowDecorator<LoginSequenceManager>(
										DownloadOnlineResourceSequence.Create(
											new LoadLevelSequence<LoginSequenceManager>(processData.LoadSceneName, parent),
											parent
										), "認証ＯＫ", new System.TimeSpan(0, 0, 1), parent
									);
					}
					else if (processData.LoadSceneName == MJM.SceneName.Regist)
					{
						next = new LoadLevelSequence<LoginSequenceManager>(processData.LoadSceneName, parent);
					}
					else
					{
						next = DownloadOnlineResourceSequence.Create(new LoadLevelSequence<LoginSequenceManager>(processData.LoadSceneName, parent), parent);
					}
					break;

					case LoginStatusManager.ProcessType.DispError:
					// Errors show the decided message and then return through
					// LoadRegistDataSequence.
					next = LoginErrorSequence.Create(processData.DispErrorMessage, LoadRegistDataSequence.Create(parent), parent);
					break;

					case LoginStatusManager.ProcessType.Recovery:
					// Recovery hands the account data, login data, post-login status code and the
					// agent's recovery data to StartRecoverySequence, behind the download step.
					next = DownloadOnlineResourceSequence.Create(new StartRecoverySequence(accountData, loginData, loginAgent.PostLoginStatusCode, loginAgent.PlayNowRecoveryData, parent), parent );
					break;

					case LoginStatusManager.ProcessType.WarningPenalty :
					// No one-time key is passed from here, so a forced retry uses
					// SelectForceLoginSequence's default of null.
					next = DownloadOnlineResourceSequence.Create( SelectForceLoginSequence.Create(loginData, processData.DispErrorMessage, accountData, parent ), parent );
					break;

					case LoginStatusManager.ProcessType.VersionOld:	// バージョンを上げてくれという表示
					next = SelectVersionUpSequence.Create(accountData, processData.DispErrorMessage, parent);
					break;

					case LoginStatusManager.ProcessType.ConfirmLicence:
					next = LicenseAgreementSequence.Create(LicenseAgreementSequence.Usage.Title, parent, accountData, loginData, oneTimeKeyForForceLogin, loginAgent.LicenseAgreeKey);
					break;
					
					case LoginStatusManager.ProcessType.RecoveryCasino:
					// Both casino cases share one path, which feeds the agent's casino keys, host
					// and IDs to StartCasinoRecoverySequence after the download step.
					case LoginStatusManager.ProcessType.SendEndGame:
					next = DownloadOnlineResourceSequence.Create( StartCasinoRecoverySequence.Create(
						loginAgent.PostLoginStatusCode,
						loginAgent.CasinoAuthKey,
						loginAgent.CasinoMSHost,
						loginAgent.CasinoDistKey,
						loginAgent.CasinoRoomKey,
						loginAgent.CasinoWeekKey,
						loginAgent.CasinoBootID,
						loginAgent.CasinoGameID,
						parent), parent );
					break;

					default :
					// Any other type shows an error whose text starts with this class's full name,
					// Login.RequestLoginSequence, and ends with the type in parentheses. It then
					// returns through LoadRegistDataSequence.
					next = LoginErrorSequence.Create( string.Format("{0} :\n unknown ProcessType\n ({1})", GetType(), processData.DecideProcessType ), LoadRegistDataSequence.Create(parent), parent );
					break;
				}

				//メンテモードでもニュースを表示したい
				if (!string.IsNullOrEmpty(loginAgent.LoginMessage))
				{
					// Wraps whichever next was chosen, error paths included, so the message dialog
					// comes first and that sequence runs after it.
					next = DispLoginMessageSequence.Create(loginAgent.LoginMessage, next, parent);
				}
			}
		}

		#endregion


		#region public static member
		public static SequenceBase<LoginSequenceManager> Create(LoginData loginData, Regist.AccountData data, LoginSequenceManager parent)
		{
			return new MJM.Sequence.BusyAuthDecorator<LoginSequenceManager>(new MJM.OfficialInfo.OfficialInfoButtonDecorator<LoginSequenceManager>((new RequestLoginSequence(loginData, data, null, parent)), parent), parent );
		}

		public static SequenceBase<LoginSequenceManager> Create(LoginData loginData, Regist.AccountData data, string oneTimeKeyForForceLogin, LoginSequenceManager parent)
		{
			return new MJM.Sequence.BusyAuthDecorator<LoginSequenceManager>(new MJM.OfficialInfo.OfficialInfoButtonDecorator<LoginSequenceManager>((new RequestLoginSequence(loginData, data, oneTimeKeyForForceLogin, parent)), parent), parent );
		}
		#endregion
	}
}
