/*
 * Sells a stored item through "user_customize/sellItem", identified by its location ID and item
 * UID. Receive parses response_code into SellItemResponseCode and reads after_chip and after_gold,
 * the values the server reports after the sale. It passes these with the code to the callback.
 */
using System;
using System.Net;
using System.Collections;
using MJM.Network;


namespace MJM.Network.UserCustomize
{
    /// <summary>
    /// アイテムを売却するリクエスト。
    /// </summary>
    class RequestSellItem : JSONTextHttpPost
    {
        // 受取人
        private ReceiveSellItemCallback receiver;

        public RequestSellItem(MJM.Item.ItemLocation location, ulong uid, ReceiveSellItemCallback receiveCallback)
        	: base("user_customize/sellItem", new System.Collections.Specialized.NameValueCollection {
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
            var responseCode = SellItemResponseCode.Unknown;
            // Both stay 0 when the status is not OK or the body cannot be read.
            int afterChip = 0;
            int afterGold = 0;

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
                        // The code is parsed before the amounts, so an unknown response_code
                        // leaves both amounts at 0. A readable after_chip such as 1500.0 becomes
                        // 1500 through the int cast.
                        responseCode =
                            (SellItemResponseCode)System.Enum.Parse(typeof(SellItemResponseCode),
                            JSONUtil.GetStringFromJSON(ht, "response_code"));
                        afterChip = (int)JSONUtil.GetNumberFromJSON(ht, "after_chip");
                        afterGold = (int)JSONUtil.GetNumberFromJSON(ht, "after_gold");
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
            // The success flag does not depend on which response code came back; it only shows
            // that the reply was read.
            receiver(success, statusCode, responseCode, afterChip, afterGold);
        }
        #endregion
    }
}
