/*
 * Maps the server's login status and post-login status to one ProcessData that tells the login
 * flow what to do next. DecideProcess reads only its arguments and keeps no state. On a successful
 * login, the post-login status chooses one of these: load the Menu or Regist scene, recover a
 * game, recover a casino session, or warn about a penalty. On a failed login, the login status
 * chooses the version-old path, an error display or licence confirmation. Codes not listed in
 * either branch fall back to DispError with a fixed "cannot communicate with the server" message.
 */
using MJM;
using MJM.Network;
using MJM.Network.Login;

namespace Login
{
	/// <summary>
	/// Login/GetLoginStatusAPIのStatusから、どの処理を行うべきか決定するクラス。
	/// 基本、値の監視なのでstaticで。
	/// </summary>
	static class LoginStatusManager
	{
		/// <summary>
		/// 処理種別。
		/// </summary>
		public enum ProcessType
		{
			LoadScene,
			DispError,
			Recovery,
			WarningPenalty,
			VersionOld,
			ConfirmLicence,
			RecoveryCasino,
			SendEndGame,
		}

		/// <summary>
		/// 実行する処理に関する情報。
		/// </summary>
		public struct ProcessData
		{
			/// <summary>
			/// Each result sets only the fields its type uses, and the rest keep struct defaults.
			/// LoadSceneName is set only for LoadScene. DispErrorMessage is set for the error,
			/// warning, version and licence types. IsNeedDLResources is true only for Recovery.
			/// </summary>
			public ProcessType DecideProcessType;
			public SceneName LoadSceneName;
			public string DispErrorMessage;
			public bool IsNeedDLResources;
		}

		public static ProcessData DecideProcess( LoginStatusCode loginStatus, PostLoginStatusCode postLoginStatus, string statusMessage )
		{
			if( loginStatus == LoginStatusCode.OK ) {
				switch( postLoginStatus ) {
					case PostLoginStatusCode.OK:
					// A penalty status still loads the Menu scene like OK; only WARNING_PLAY_NOW
					// leads to WarningPenalty.
					case PostLoginStatusCode.OK_PENALTY:
						return new ProcessData() {
							DecideProcessType = ProcessType.LoadScene,
							LoadSceneName = SceneName.Menu
						};

					// An account without play data goes to the Regist scene instead of Menu.
					case PostLoginStatusCode.OK_NO_PLAYDATA:
						return new ProcessData() {
							DecideProcessType = ProcessType.LoadScene,
							LoadSceneName = SceneName.Regist
						};

					case PostLoginStatusCode.OK_PLAY_READY:
					case PostLoginStatusCode.OK_PLAY_NOW:
						// Ordinary game recovery asks for downloaded resources, while casino
						// recovery below sets IsNeedDLResources to false.
						return new ProcessData() {
							DecideProcessType = ProcessType.Recovery,
							IsNeedDLResources = true,
						};

					case PostLoginStatusCode.OK_PLAY_CASINO_READY:
					case PostLoginStatusCode.OK_PLAY_CASINO_NOW:
					case PostLoginStatusCode.OK_PLAY_CASINO_END:
						return new ProcessData() {
							DecideProcessType = ProcessType.RecoveryCasino,
							IsNeedDLResources = false
						};

					case PostLoginStatusCode.WARNING_PLAY_NOW:
						// The server's own message is shown, not a fixed text.
						return new ProcessData() {
							DecideProcessType = ProcessType.WarningPenalty,
							DispErrorMessage = statusMessage
						};

					default:
						return new ProcessData() {
							DecideProcessType = ProcessType.DispError,
							DispErrorMessage = "サーバーと通信できません。"
						};
				}
			}
			else {
				// OK is handled above, so this switch only sees failure codes.
				switch( loginStatus ) {
					case LoginStatusCode.ERROR_VER_OLD:
						return new ProcessData() {
							DecideProcessType = ProcessType.VersionOld,
							DispErrorMessage = statusMessage
						};

					case LoginStatusCode.NG_ID_PASS:
					case LoginStatusCode.NG_ID_STOP:
					case LoginStatusCode.NG_MAINTENANCE:
					case LoginStatusCode.NG_OVER_LOGIN:
					case LoginStatusCode.NG_OTHER_LOGIN:
					case LoginStatusCode.NG_SEGAID_LOGIN_FAILED:
					case LoginStatusCode.ERROR_ACCOUNT_FUTURE_VER:
						// All these rejection codes show the server's message unchanged.
						return new ProcessData() {
							DecideProcessType = ProcessType.DispError,
							DispErrorMessage = statusMessage
						};

					case LoginStatusCode.NG_LICENSE_AGREEMENT:
						return new ProcessData() {
							DecideProcessType = ProcessType.ConfirmLicence,
							DispErrorMessage = statusMessage
						};

					default:
						return new ProcessData() {
							DecideProcessType = ProcessType.DispError,
							DispErrorMessage = "サーバーと通信できません。"
						};
				}
			}
		}
	}
}
