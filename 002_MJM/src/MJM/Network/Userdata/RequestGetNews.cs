/*
 * Fetches the news text and the time to wait before retrying, and returns both to the callback.
 */
using MJM.Internal;
using System;
using System.Collections.Specialized;
using System.Net;

namespace MJM.Network.Userdata
{
	/// <summary>「ニュース取得」のリクエスト。</summary>
	internal class RequestGetNews: JSONTextHttpPost
	{
		/* ========== 定数の定義 ========== */
		
		
		
		
		
		/* ========== myaccountspace.HogeHoge フィールド変数群 ========== */
		
		private ReceiveGetNewsCallback	receiver;
		
		/* ========== コンストラクタ群 ========== */
		
		/// <summary>「ニュース取得」のリクエスト。</summary>
		public RequestGetNews(
			ReceiveGetNewsCallback		receiveCallback )
			:	base(	"userdata/getNews",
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
			
			bool isSuccessful = ( statusCode == HttpStatusCode.OK );
			// null means failure, while a parsed response without news_text gives an empty string
			// instead.
			string newsText = null;
			// This value is kept when the status is not OK, the body is not JSON or parsing
			// throws. It equals the 180-second fallback used below.
			var retryOKTimeSpan = new TimeSpan( 0, 3, 0 );	// ニュース個別の再試行OKの時間がサーバから届かなかったときのデフォルトは3分後に設定(2013/10/22)
			if ( isSuccessful ) {
				try {
					var responseJSON = JSONUtil.ToJSONObject(result.ToString() );
					if ( responseJSON == null )	{
						isSuccessful = false;
					} else {
						newsText = JSONUtil.NoExeption.GetStringFromJSON(responseJSON, "news_text" )
									??	string.Empty;
						
						var retryOKSecs	= JSONUtil.NoExeption.GetNumberFromJSON(responseJSON, "news_timeout" );
						// news_timeout is in seconds, so a value of 45 gives a 45-second span.
						retryOKTimeSpan = new TimeSpan( 0, 0, (int)(retryOKSecs ?? 180) );			// サーバから設定されてないときのデフォルトは180秒後へ(2013/10/21)
					}
				} catch ( Exception ex ) {
					isSuccessful = false;
				}
			}
			
			// The callback always receives a usable TimeSpan, even on failure.
			this.receiver.Invoke( isSuccessful, statusCode, newsText, retryOKTimeSpan );
		}
		
		/* ========== staticメソッド群 ========== */
		
		private static NameValueCollection makeQuery() {
			
			var query = new NameValueCollection {
				{ "ver", PrjConfig.AppVersion }
			};
			
			return query;
		}
	}
}
