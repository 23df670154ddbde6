/*
 * Downloads avatar image bytes, either without a user id or for a given user, and hands them to
 * the callback without parsing them.
 */
using MJM.Internal;
using System.Net;

namespace MJM.Network.Userdata
{
	/// <summary>「アバター画像ダウンロード」のリクエスト。</summary>
	internal class RequestDownloadAvatar: BinaryDownloadHttpPost
	{
		/* ========== 定数の定義 ========== */
		
		
		
		
		
		/* ========== myaccountspace.HogeHoge フィールド変数群 ========== */
		
		private ReceiveDownloadAvatarCallback	receiver;

		public RequestDownloadAvatar(ReceiveDownloadAvatarCallback receiveCallback)
			: base("userdata/downloadAvatar", new System.Collections.Specialized.NameValueCollection {
						{ "ver", PrjConfig.AppVersion }
					})
		{
			receiver = receiveCallback;
		}

		/// <summary>
		/// This overload adds user_id as a decimal string; the other one sends only the version.
		/// </summary>
		public RequestDownloadAvatar(int userID, ReceiveDownloadAvatarCallback receiveCallback)
			: base("userdata/downloadAvatar", new System.Collections.Specialized.NameValueCollection {
						{ "ver", PrjConfig.AppVersion },
						{ "user_id", userID.ToString() }
					})
		{
			receiver = receiveCallback;
		}
		
		/* ========== コンストラクタ群 ========== */
		
		/* ========== プロパティ群 ========== */
		
		/* ========== インスタンスメソッド群　デリゲート・コールバックメソッド群 ========== */
		
		/* ========== myaccountspace.HogeHogeメソッド群　publicセクション ========== */
		
		protected override void Receive<ResultType>(
			HttpStatusCode			statusCode,
			ResultType				result,
			string					message ) {
			// ・ここでレシーバ呼び出し

			bool isSuccessful = ( statusCode == HttpStatusCode.OK );
			
			// The payload is passed on even when the status is not OK. It becomes null if the
			// result is not a byte array.
			this.receiver.Invoke(	isSuccessful, statusCode, result as byte[] );
		}
	}
}
