/*
 * Asks whether a review reward is available and, when it is, fetches the review URL for the
 * callback.
 */
using MJM.Internal;
using System;
using System.Collections.Specialized;
using System.Net;

namespace MJM.Network.Userdata
{
	/// <summary>「レビュー情報取得」のリクエスト。</summary>
	internal class RequestGetReview: JSONTextHttpPost
	{
		/* ========== 定数の定義 ========== */
		
		
		
		
		
		/* ========== myaccountspace.HogeHoge フィールド変数群 ========== */
		
		private ReceiveGetReviewCallback	receiver;
		
		/* ========== コンストラクタ群 ========== */
		
		/// <summary>「レビュー情報取得」のリクエスト。</summary>
		public RequestGetReview(
			bool										isSelectWrite,
			ReceiveGetReviewCallback					receiveCallback )
			:	base(	"userdata/getReview",
						makeQuery( isSelectWrite ) ) {
			this.receiver	= receiveCallback;
		}
		
		/* ========== プロパティ群 ========== */
		
		/* ========== インスタンスメソッド群　デリゲート・コールバックメソッド群 ========== */
		
		/* ========== myaccountspace.HogeHogeメソッド群　publicセクション ========== */
		
		protected override void Receive<ResultType>(
			HttpStatusCode			statusCode,
			ResultType				result,
			string					message ) {
			
			// ・HTTPコードのチェックの実施
			// ・レスポンスJSONのパース
			
			// ここでレシーバ呼び出し
			
			bool	isSuccessful	= ( statusCode == HttpStatusCode.OK );
			// Both keep these values, false and null, on any failure.
			bool	isReward		= false;
			string	reviewURL		= null;
			
			if ( isSuccessful ) {
				try {
					var responseJSON = JSONUtil.ToJSONObject( result.ToString() );
					if ( responseJSON == null )	{
						isSuccessful = false;
					} else {
						
						isReward	= JSONUtil.GetBooleanFromJSON( responseJSON, "reward_ok" );
						
						// review_url is read only when reward_ok is true, so reviewURL is null
						// whenever isReward is false, even on a successful call.
						if ( isReward ) {
							reviewURL	= JSONUtil.GetStringFromJSON( responseJSON, "review_url" );
						}
					}
				} catch ( Exception ex ) {
					// If reading review_url raises an exception, isReward stays true while
					// isSuccessful becomes false, so callers should check isSuccessful first.
					isSuccessful = false;
				}
			}
			
			this.receiver.Invoke( isSuccessful, statusCode, isReward, reviewURL );
		}

		/* ========== staticメソッド群 ========== */

		private static NameValueCollection makeQuery( bool isSelectWrite ) {
			
			// select_write is sent through bool.ToString(), so the server receives True or False
			// with a capital letter.
			var query = new NameValueCollection {
				{ "ver", PrjConfig.AppVersion },
				{ "select_write", isSelectWrite.ToString() }
			};
			
			return query;
		}
	}
}
