/*
 * Reports an application error of a given ErrorCounter.ErrorType to "report/appError", tagged with
 * the current session, match identifiers and two timestamps. makeQuery reads
 * NetworkSessionManager.sessionData when the request object is built, so the report reflects the
 * session at that moment. Receive counts the call as successful only for an OK status whose body
 * parses as a JSON object, and it reads no field of the reply.
 */
using System;
using System.Net;
using System.Collections;
using System.Collections.Specialized;
using MJM.Network;


namespace MJM.Network.Report
{
	/// <summary>
	///  アプリエラー記録HTTP-REQUEST。
	/// </summary>
	class RequestAppError : JSONTextHttpPost
	{
		//受取人。
		private ReceiveAppErrorCallback receiver;


		/// <summary>
		///  コンストラクタ。
		/// </summary>
		public RequestAppError(
            ErrorCounter.ErrorType errorType,
			ReceiveAppErrorCallback receiveCallback)
            : base(
                "report/appError", 
                makeQuery(errorType)
			)
		{
			this.receiver = receiveCallback;
		}


		/// <summary>
		/// クエリ生成。
		/// </summary>
		/// <returns>生成クエリ。</returns>
		private static NameValueCollection makeQuery(ErrorCounter.ErrorType errorType)
		{
            // Each session field falls back to an empty string when sessionData is null, so the
            // query is still built without an active session. game_time comes from
            // MJM.PlayCertify.Util.recoverDateTime and client_time from the device clock, both
            // formatted as "yyyy-MM-dd HH:mm:ss" in 24-hour time. error_type is sent as the enum's
            // integer value.
            NameValueCollection queries = 
                new NameValueCollection() 
                {
                    {"ver", PrjConfig.AppVersion},
                    {"user_id", 
                        NetworkSessionManager.sessionData != null 
                        ? NetworkSessionManager.sessionData.UserID.ToString() : string.Empty},
                    {"play_id", 
                        NetworkSessionManager.sessionData != null 
                        ? NetworkSessionManager.sessionData.PlayID.ToString() : string.Empty},
                    {"session_key", 
                        NetworkSessionManager.sessionData != null 
                        ? NetworkSessionManager.sessionData.SessionKey : string.Empty},
                    {"game_id", BribeVex.SpAPI.GetMatchNo().ToString()},
                    {"matching_server_id", BribeVex.SpAPI.GetMSID().ToString()},
                    {"game_time", 
                        MJM.PlayCertify.Util.recoverDateTime()
                        .ToString("yyyy-MM-dd HH:mm:ss")},
                    {"client_time", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")},
			        {"error_type", ((int)errorType).ToString()},
                };
			return queries;
		}


		#region HTTP-REQUEST internal
		/// <summary>
		/// 結果受信。
		/// </summary>
		/// <param name='statusCode'></param>
		/// <param name="result">レスポンスから生成したインスタンス。</param>
		/// <param name='message'>追加メッセージ。</param>
		protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType result, string message)
		{
			bool success =  statusCode == HttpStatusCode.OK;
			if(success)
			{
				try
				{
					Hashtable ht = JSONUtil.ToJSONObject(result.ToString());
					// A body that does not parse to a JSON object counts as failure even under an
					// OK status.
					if(ht == null)
					{
						success = false;
					}
					else
					{
                        // なにも入らない
					}

				}
				catch(Exception e)
				{
					success = false;
				}


			}
			else
			{
			}
			receiver(success, statusCode);
		}
		#endregion
	}
}
