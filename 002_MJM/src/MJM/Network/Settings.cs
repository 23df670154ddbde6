#region Using
using System;
using UnityEngine;
using System.Collections;
using Regist;
#endregion
namespace MJM.Network
{
	/// <summary>
	/// Static holder for the server choice, its addresses and the user agent; values are shared by
	/// the whole process.
	/// </summary>
	public static class Settings
	{
		#region 定数定義
		/// <summary>
		/// エラー時のダミーURL
		/// </summary>
		public static readonly string DummyURL = "https://fallback.game-server.example/";

		/// <summary>
		/// サーバエラー発生時のダミーテキスト
		/// </summary>
		private static string error_message = "エラーメッセージ";



		#endregion

		#region 列挙型定義
		/// <summary>
		/// ユーザーIDによって決まるサーバ
		/// </summary>
		public enum ServerType
		{
			/// <summary>
			/// 通常のサーバー
			/// </summary>
			Default,
			/// <summary>
			/// 審査用サーバー
			/// </summary>
			Judge,
			/// <summary>
			/// 開発用サーバー：ステージング1
			/// </summary>
			Staging1,
			/// <summary>
			/// 開発用サーバー：ステージング2
			/// </summary>
			Staging2,
			/// <summary>
			/// 配信サーバー（アドオンを固定ホストから取得する）
			/// </summary>
			DL,
		}

		/// <summary>
		/// 使用するサーバーの種類
		/// </summary>
		public static ServerType UseServerType{ get; set; }

		#endregion
		#region 変数定義
		/// <summary>
		/// Holds the full application server address; null means no server is set and IsOnline
		/// reports false.
		/// </summary>
		private static string server_url;

		/// <summary>
		/// Address of a server stand-in (environment variable MJM_SERVER_URL, for example
		/// "http://127.0.0.1:8080/"); when it is set, every server URL below points at it.
		/// </summary>
		private static string LocalServerURL
		{
			get { return Environment.GetEnvironmentVariable("MJM_SERVER_URL"); }
		}

		#endregion
		#region プロパティ定義

		/// <summary>
		/// 認証サーバURLの取得
		/// </summary>
		public static string CertificationServerURL
		{
			// Judge and the two staging types each get their own host; any other value, Default
			// included, gets the main host.
			get
			{
				if (!string.IsNullOrEmpty(LocalServerURL)) return LocalServerURL;
				if (UseServerType == ServerType.Judge)
					return "https://review.game-server.example/";

				if (UseServerType == ServerType.Staging1)
					return "https://staging1.game-server.example/";

				if (UseServerType == ServerType.Staging2)
					return "https://staging2.game-server.example/";

				return "https://main.game-server.example/";
			}
		}

		/// <summary>
		/// fox系サーバURLの取得
		/// </summary>
		public static string FoxConnectURL
		{
			get
			{
				if (!string.IsNullOrEmpty(LocalServerURL)) return LocalServerURL;
				if (UseServerType == ServerType.Judge)
					return "https://review.game-server.example/";

				if(UseServerType == ServerType.Staging1)
					return "https://staging1.game-server.example/";

				if(UseServerType == ServerType.Staging2)
					return "https://staging2.game-server.example/";

				return "https://main.game-server.example/";
			}
		}

		/// <summary>
		/// 公式サーバURLの取得
		/// </summary>
		public static string OfficialConnectURL
		{
			get
			{
				if (!string.IsNullOrEmpty(LocalServerURL)) return LocalServerURL;
				if (UseServerType == ServerType.Judge)
					return "https://review.game-server.example/";

				if(UseServerType == ServerType.Staging1)
					return "https://staging1.game-server.example/";

				if(UseServerType == ServerType.Staging2)
					return "https://staging2.game-server.example/";

				return "https://main.game-server.example/";
			}
		}

		/// <summary>
		/// アプリケーションサーバURLの取得
		/// </summary>
		public static string ApplicationServerURL
		{
			get
			{
				// Reading before the setter has run throws instead of returning null (unless the
				// stand-in's address is set); check IsOnline first to avoid that.
				if (server_url == null && !string.IsNullOrEmpty(LocalServerURL)) return LocalServerURL;
				if (server_url == null)
				{
					throw new DraveBex.AEDebug.AEAssertException(error_message);
				}

				return server_url;
			}
			set
			{
				server_url = string.IsNullOrEmpty(LocalServerURL) ? "https://" + value + "/" : LocalServerURL;
			}
		}

		/// <summary>
		/// 接続サーバURLの取得
		///
		/// null以外なら通信可能
		/// </summary>
		public static bool IsOnline
		{ 
			get { return server_url != null; }
		}
		#endregion

		#region メソッド定義
		/// <summary>
		/// IDとアカウントの種類を渡してサーバを判定する
		/// </summary>
		/// <param name="loginID">ログインするためのID</param>
		/// <param name="accountType">アカウントの種類</param>
		/// <returns>ServerType</returns>
		public static ServerType DecideServer(string loginID, AccountData.AccountType accountType)
		{
			// Only MJM_ID accounts can be routed by ID prefix; every other account type always gets
			// Default.
			if(accountType == AccountData.AccountType.MJM_ID)
			{
				// 開発第１のID
				if (loginID.IndexOf("segadev") == 0)
				{
					return ServerType.Staging1;
				}

				// 開発第2のID
				if (loginID.IndexOf ("dorbetor2dev") == 0) {
					return ServerType.Staging2;
				}


				// 既存の接続先
				if (loginID.IndexOf("segajud") == 0)
				{
					return ServerType.Judge;
				}
			}


			// デフォルトでは共通の慣習サーバに接続する
			return ServerType.Default;
		}
		/// <summary>
		/// ログインIDを保存する
		/// </summary>
		/// <param name="loginID"></param>
		public static void SaveLoginID(string loginID)
		{
			// Stored as a one-key table under "loginID" so that LoadLoginID can find it.
			System.Collections.Hashtable ht = new System.Collections.Hashtable();
			ht.Add("loginID", loginID);

			// A write failure is swallowed, so the ID is simply not saved.
			try {
				LocalStorage.Write(login_file, ht);

			} catch (System.Exception) {
			}

		}
		/// <summary>
		/// ログインIDを再取得する
		/// </summary>
		public static string LoadLoginID()
		{
			// A missing file, a missing key or a null value all come back as an empty string,
			// never null.
			if (LocalStorage.Exist(login_file)) {

				System.Collections.Hashtable ht = new System.Collections.Hashtable();

				ht = LocalStorage.Read(login_file);

				try {
					return ht["loginID"].ToString();
				} catch (System.Exception) {
					return "";
				}

			}

			return "";
		}
		#endregion

		#region ユーザーエージェント取得用メソッド
		/// <summary>
		/// ユーザーエージェントを取得
		/// </summary>
		public static string UserAgent
		{
			get
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				// Format is "MJMobile(platform)[version] Target(...)".
				sb.AppendFormat("MJMobile({0})[{1}]", Application.platform, PrjConfig.AppVersion);
				sb.AppendFormat(" {0}", makeNoahUA());
				return sb.ToString();
			}
		}

		/// <summary>
		/// ノア向けユーザーエージェントを生成する
		/// </summary>
		/// <returns>生成したユーザーエージェント</returns>
		private static string makeNoahUA()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("Target(");
			// Every listed case appends its detail and then jumps to default, which closes the
			// parenthesis. Unlisted platforms get "Target()".
			switch (Application.platform) {
				default:
					sb.Append(")");
					break;
				case RuntimePlatform.OSXEditor:
				case RuntimePlatform.WindowsEditor:
					sb.AppendFormat("UnityEditor, {0}", SystemInfo.deviceName);
					goto default;
				case RuntimePlatform.WindowsPlayer:
					sb.AppendFormat("{0}", SystemInfo.operatingSystem);
					goto default;
				case RuntimePlatform.Android:
					sb.AppendFormat("{0}", SystemInfo.operatingSystem);
					goto default;
				case RuntimePlatform.IPhonePlayer:
					sb.Append("unknown device");
					goto default;
			}

			return sb.ToString();
		}
		#endregion

		/// <summary>
		/// ログインファイル名
		/// </summary>
		private static string login_file = "lg.bin";

		/// <summary>
		/// タイムアウトまでの時間（秒）
		/// </summary>
		public static readonly int TimeoutTimeSec = 15;

		/// <summary>
		/// クッキーで使用するセッション名
		/// </summary>
		public static readonly string CookieSessionName = "MJM_SESSION";
	}
}
