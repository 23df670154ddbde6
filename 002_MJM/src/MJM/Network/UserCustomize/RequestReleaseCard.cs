/*
 * Unequips the card with the given ucard UID via "user_customize/releaseCard" and reports the
 * outcome as a ReleaseCardResponseCode. Success needs an OK status and a JSON object body;
 * otherwise the callback gets false with the code at Unknown.
 */
using System;
using System.Net;
using System.Collections;
using MJM.Network;


namespace MJM.Network.UserCustomize
{
    /// <summary>
    /// カード装着解除リクエスト。
    /// </summary>
	class RequestReleaseCard : JSONTextHttpPost
	{
        //受取人。
		private ReceiveReleaseCardCallback receiver;

		/// <summary>
		/// Only the app version and the card UID in decimal are sent.
		/// </summary>
		public RequestReleaseCard(ulong ucardUID, ReceiveReleaseCardCallback receiveCallback)
			: base("user_customize/releaseCard", new System.Collections.Specialized.NameValueCollection {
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

            ReleaseCardResponseCode responseCode = ReleaseCardResponseCode.Unknown;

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
                            // An unknown response_code throws from Enum.Parse into the outer
                            // catch. The InvalidCastException branch rethrows into that same
                            // catch, so both cases end as success = false.
                            responseCode = (ReleaseCardResponseCode)System.Enum.Parse(typeof(ReleaseCardResponseCode),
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
