/*
 * Asks the server to discard the card with a given ucard UID via "user_customize/discardCard". The
 * outcome is reported as a DiscardCardResponseCode parsed from the reply's response_code string.
 */
using System;
using System.Net;
using System.Collections;
using MJM.Network;


namespace MJM.Network.UserCustomize
{
	/// <summary>
	/// Keeps the callback from construction until Receive hands it the success flag, the status and
	/// the response code.
	/// </summary>
	class RequestDiscardCard : JSONTextHttpPost
	{
		//受取人。
		private ReceiveDiscardCardCallback receiver;

		public RequestDiscardCard(ulong ucardUID, ReceiveDiscardCardCallback receiveCallback)
			: base("user_customize/discardCard", new System.Collections.Specialized.NameValueCollection {
						{ "ver", PrjConfig.AppVersion },
						{ "ucard_uid", ucardUID.ToString() }
					})
		{
			receiver = receiveCallback;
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

            DiscardCardResponseCode responseCode = DiscardCardResponseCode.Unknown;

			if(success)
			{
				try
				{
					Hashtable ht = JSONUtil.ToJSONObject(result.ToString());
					if(ht == null)
					{
						success = false;
					}
					else
					{
                        try{
                            // Enum.Parse matches the response_code text against the enum's member
                            // names. An unknown or null value throws, and the outer catch turns
                            // that into success = false with the code left at Unknown. A rethrown
                            // InvalidCastException lands in the same outer catch.
                            responseCode = (DiscardCardResponseCode)System.Enum.Parse(typeof(DiscardCardResponseCode),
                                JSONUtil.GetStringFromJSON(ht, "response_code"));
                        }
                        catch(InvalidCastException  e)
                        {
                            // クライアントのエラー。上げておこう。
                            throw e;
                        }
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
            receiver(success, statusCode, responseCode);
		}
		#endregion
	}
}
