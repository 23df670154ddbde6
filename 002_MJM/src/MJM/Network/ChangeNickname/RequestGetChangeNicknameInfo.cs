/*
 * Asks change_nickname/getChangeNicknameInfo for the price of a nickname change and passes it to
 * the callback. The request carries only the app version. A non-OK status, an unparseable body or
 * any exception gives success false and a price of 0.
 */
using System;
using System.Collections.Specialized;
using System.Net;

namespace MJM.Network.ChangeNickname
{
    /// <summary>
    /// ニックネーム変更料金取得リクエストパケット
    /// </summary>
    class RequestGetChangeNicknameInfo : JSONTextHttpPost
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="receiveCallback">レスポンスを受け取る為のコールバック</param>
        public RequestGetChangeNicknameInfo(ReceiveGetChangeNicknameInfoCallback receiveCallback)
                : base("change_nickname/getChangeNicknameInfo", makeQuery())
        {
            receiver = receiveCallback;
        }

        /// <summary>
        /// リクエストのクエリを生成
        /// </summary>
        /// <returns>リクエストのクエリ</returns>
        private static NameValueCollection makeQuery()
        {
            return new NameValueCollection() {
                {"ver", PrjConfig.AppVersion},
            };
        }

        /// <summary>
        /// レスポンスを受信時の処理
        /// </summary>
        /// <typeparam name="ResultType">レスポンスの型</typeparam>
        /// <param name="statusCode">ステータスコード</param>
        /// <param name="result">レスポンス内容</param>
        protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType result, string message)
        {
            bool success = (statusCode == HttpStatusCode.OK);

            // 0 is also the failure value, so callers must check success to tell a free change
            // from an error.
            int price = 0;

            if (success)
            {
                try
                {
                    var resultDict = JSONUtil.ToJSONObject(result.ToString());
                    if (resultDict == null)
                    {
                        success = false;
                    }
                    else
                    {
                        // Only "price" is read from the body, and its number is cast to int.
                        price = (int)JSONUtil.GetNumberFromJSON(resultDict, "price");
                    }
                }
                catch (Exception)
                {
                    success = false;
                }
            }
            else
            {
                //  error
            }

            // The callback runs once per reply with the status code passed through.
            receiver(success, statusCode, price);
        }

        //  レスポンスを受け取る為のコールバック
        private ReceiveGetChangeNicknameInfoCallback receiver;
    }
}
