/*
 * Asks for the user's mail count and reports it through the callback.
 */
using MJM.Internal;
using System;
using System.Collections.Specialized;
using System.Net;

namespace MJM.Network.Userdata
{
	/// <summary>「メール件数取得」のリクエスト。</summary>
	internal class RequestCountMail: JSONTextHttpPost
	{
		/* ========== 定数の定義 ========== */
		
		
		
		
		
		/* ========== myaccountspace.HogeHoge フィールド変数群 ========== */
		
		private ReceiveCountMailCallback	receiver;
		
		/* ========== コンストラクタ群 ========== */
		
		/// <summary>「メール件数取得」のリクエスト。</summary>
		public RequestCountMail(
			ReceiveCountMailCallback					receiveCallback )
			:	base(	"userdata/countMail",
						makeQuery() ) {
			this.receiver = receiveCallback;
		}
		
		/* ========== プロパティ群 ========== */
		
		/* ========== インスタンスメソッド群　デリゲート・コールバックメソッド群 ========== */
		
		/* ========== myaccountspace.HogeHogeメソッド群　publicセクション ========== */
		
		protected override void Receive<ResultType>(
			HttpStatusCode			statusCode,
			ResultType				result,
			string					message ) {
			
			// ここでレシーバ呼び出し
			
			bool isSuccessful = ( statusCode == HttpStatusCode.OK );
			// This stays 0 unless the status is OK, the body parses and is_success is true.
			int mailNum = 0;
			if( isSuccessful ) {
				try {
					var responseJSON = JSONUtil.ToJSONObject( result.ToString() );
					if( responseJSON == null ) {
						isSuccessful = false;
					} else {
						// isSuccessful is overwritten with the server's is_success. A server-side
						// refusal and an HTTP failure therefore both reach the callback as false,
						// and only statusCode tells them apart.
						isSuccessful = JSONUtil.GetBooleanFromJSON( responseJSON, "is_success" );
						if( isSuccessful ) {
							// mail_num is read only once is_success is true, so a refusal needs no
							// count field.
							mailNum = (int)JSONUtil.GetNumberFromJSON( responseJSON, "mail_num" );
						}
					}
				} catch ( Exception ex ) {
					isSuccessful = false;
				}
			}
			this.receiver.Invoke( isSuccessful, statusCode, mailNum );
		}

		/* ========== staticメソッド群 ========== */

		private static NameValueCollection makeQuery() {
			
			// The query carries only the app version.
			var query = new NameValueCollection {
				{ "ver", PrjConfig.AppVersion }
			};
			
			return query;
		}
	}
}
