#region Using
using UnityEngine;
#endregion

namespace MJM.Network
{
	/// <summary>
	/// ネットワーク ユーティリティクラス
	/// </summary>
	public static class NetworkUtil
	{
		#region
		/// <summary>
		/// アドオンを使わず標準ブラウザでURLを開く
		/// </summary>
		/// <param name="uri">開きたいURL</param>
		public static void OpenAPIWithBrowser(string uri)
		{
			OpenBrowser(Settings.ApplicationServerURL + uri);
		}

		/// <summary>
		/// ブラウザでURLを開く
		/// </summary>
		/// <param name="url">開きたいURL</param>
		public static void OpenBrowser(string url)
		{
			Application.OpenURL(url);
		}

		/// <summary>
		/// プレイヤーズサイトを表示する
		/// </summary>
		public static void OpenPlayersSite()
		{
			OpenBrowser(PrjConfig.PlayersSiteURL);
		}

		/// <summary>
		/// プライバシーポリシー
		/// </summary>
		public static void OpenPrivacyPolicy()
		{
			OpenBrowser(PrjConfig.PrivacyPolicyURL);
		}

		#endregion

		#region Api用
		/// <summary>
		/// Maps a seat to the API ID: 0→4, 1→3, 2→1, 3→2. Any other seat maps to 0.
		/// </summary>
		internal static int SeatToID(int seat)
		{
			switch(seat)
			{
			case 0:
				return 4;
			case 1:
				return 3;
			case 2:
				return 1;
			case 3:
				return 2;
			default:
				return 0;
			}
		}
		#endregion


		/// <summary>
		/// BooleanからStringへ変換する。（Json用）
		/// </summary>
		/// <param name="value">変換したいBoolean</param>
		/// <returns>変換したString</returns>
		public static string ToJsonBooleanString(bool value)
		{
			// Lower-case literals as JSON needs, unlike bool.ToString(), which gives "True" and
			// "False".
			return value ? "true" : "false";
		}
	}
}
