/*
 * Sends the casino menu request to casino_menu/get with only the app version in its query, and
 * turns the reply body into a ReceiveGetData for the stored callback. Receive always calls the
 * callback exactly once. When the status is not OK, the body does not parse, or building
 * ReceiveGetData throws, it passes success false and null data.
 */
using System;
using System.Collections.Specialized;
using System.Net;

namespace MJM.Network.CasinoMenu
{
    /// <summary>
    /// カジノメニュー情報取得リクエストパケット
    /// </summary>
    class RequestGet : JSONTextHttpPost
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="receiveCallback">レスポンスを受け取る為のコールバック</param>
        public RequestGet(ReceiveGetCallback receiveCallback)
                : base("casino_menu/get", makeQuery())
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
            var responds = default(ReceiveGetData);

            if (success)
            {
                try
                {
                    // The result is turned into text and parsed as JSON here, inside the try. Any
                    // exception from building ReceiveGetData is therefore caught below and
                    // reported as a failure instead of escaping.
                    var resultDict = JSONUtil.ToJSONObject(result.ToString());
                    if (resultDict == null)
                    {
                        success = false;
                    }
                    else
                    {
                        responds = new ReceiveGetData(resultDict);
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
            
            // responds is non-null only when success is true; the status code is passed through
            // unchanged.
            receiver(success, statusCode, responds);
        }

        //  レスポンスを受け取る為のコールバック
        private ReceiveGetCallback receiver;
    }
}
