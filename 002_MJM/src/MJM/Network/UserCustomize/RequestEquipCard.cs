/*
 * Equips the card with the given ucard UID via "user_customize/equipCard" and returns the server's
 * verdict as an EquipCardResponseCode. Success needs an OK status and a body that parses to a JSON
 * object whose response_code names an enum member.
 */
using System;
using System.Net;
using System.Collections;
using MJM.Network;


namespace MJM.Network.UserCustomize
{
    /// <summary>
    /// カード装着リクエスト。
    /// </summary>
	class RequestEquipCard : JSONTextHttpPost
	{
        //受取人。
		private ReceiveEquipCardCallback receiver;

		/// <summary>
		/// The query carries only the app version and the card UID in decimal.
		/// </summary>
		public RequestEquipCard(ulong ucardUID, ReceiveEquipCardCallback receiveCallback)
			: base("user_customize/equipCard", new System.Collections.Specialized.NameValueCollection {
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

            EquipCardResponseCode responseCode = EquipCardResponseCode.Unknown;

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
                            // A response_code that names no member makes Enum.Parse throw. That
                            // exception and the rethrown InvalidCastException both end in the
                            // outer catch, so the callback sees false with Unknown.
                            responseCode = (EquipCardResponseCode)System.Enum.Parse(typeof(EquipCardResponseCode),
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
