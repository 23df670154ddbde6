/*
 * Converts a stored item into medals through "user_customize/itemToMedal", identifying it by
 * location ID and item UID. Receive parses response_code into ItemToMedalResponseCode. It also
 * reads the bronze, silver and gold medal counts the server reports after the conversion, and
 * passes all four values to the callback.
 */
using System;
using System.Net;
using System.Collections;
using MJM.Network;


namespace MJM.Network.UserCustomize
{
    /// <summary>
    /// メダルに変換するリクエスト。
    /// </summary>
    class RequestItemToMedal : JSONTextHttpPost
    {
        // 受取人
        private ReceiveItemToMedalCallback receiver;

        public RequestItemToMedal(MJM.Item.ItemLocation location, ulong uid, ReceiveItemToMedalCallback receiveCallback)
        	: base("user_customize/itemToMedal", new System.Collections.Specialized.NameValueCollection {
        			{ "ver", PrjConfig.AppVersion },
        			{ "location", location.ID.ToString() },
        			{ "uid", uid.ToString() }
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
            bool success = statusCode == HttpStatusCode.OK;
            var responseCode = ItemToMedalResponseCode.Unknown;
            // These hold the after_medal_* values from the reply, and they stay 0 on failure.
            int gotBronze = 0;
            int gotSilver = 0;
            int gotGold = 0;

            if (success)
            {
                try
                {
                    Hashtable ht = JSONUtil.ToJSONObject(result.ToString());
                    if (ht == null)
                    {
                        success = false;
                    }
                    else
                    {
                        // response_code is parsed first. If it names no enum member, Enum.Parse
                        // throws before any medal count is read, so all three stay 0.
                        responseCode =
                            (ItemToMedalResponseCode)System.Enum
                                .Parse(typeof(ItemToMedalResponseCode),
                            JSONUtil.GetStringFromJSON(ht, "response_code"));
                        // Each count is truncated from a JSON double to int, so 12.0 becomes 12. A
                        // failure on silver keeps the bronze value already read.
                        gotBronze = (int)JSONUtil.GetNumberFromJSON(ht, "after_medal_bronze");
                        gotSilver = (int)JSONUtil.GetNumberFromJSON(ht, "after_medal_silver");
                        gotGold = (int)JSONUtil.GetNumberFromJSON(ht, "after_medal_gold");
                    }

                }
                catch (Exception e)
                {
                    success = false;
                }
            }
            else
            {
            }
            receiver(success, statusCode, responseCode, gotBronze, gotSilver, gotGold);
        }
        #endregion
    }
}
