/*
 * Carries what a recovery sequence needs: login and account data, the post-login status, the
 * server's recovery data for a game in progress, a mode attribute, and an ErrorKind value. All
 * fields are public and can be changed.
 */
using Regist;

namespace Login
{
	/// <summary>
	/// 復帰処理に必要な情報。
	/// </summary>
	class RecoveryData
	{
		public LoginData loginData;
		public AccountData accountData;
		public MJM.Network.Login.PostLoginStatusCode loginStatus;
		public ErrorKind errorKind;
		public MJM.Network.Login.RecoveryData playNowRecoveryData;
		public int mode_attribute;

		/// <summary>
		/// エラー種別。
		/// </summary>
		public enum ErrorKind
		{
			None,
			NoRecoverDataBefore,
			NoRecoverDataAfter,
			SessionDataDisconnect,
			NoUniqueIDBefore,
			NoUniqueIDAfter,
			NoMSIP,
			NoGameMode,
			NoGameCount,
			UniqueIDDifferent,
			NoResponseServer,
			SpAPIError,
			GameRoomNotFound,
			OtherError,
			/// <summary>
			/// Last member, so its value equals the number of kinds before it (14).
			/// </summary>
			MAX,
		}
	}
}
