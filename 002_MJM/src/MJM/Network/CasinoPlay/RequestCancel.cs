/*
 * Sends casino_play/cancel with only the app version and tells the callback whether the reply
 * parsed and whether the server set cancel_ok. Unlike the end, recovery and reset requests, it
 * sends no auth key.
 */
using System;
using System.Collections.Specialized;
using System.Net;

namespace MJM.Network.CasinoPlay
{
    /// <summary>
    /// プレイ中断リクエストパケット
    /// </summary>
    class RequestCancel : JSONTextHttpPost
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="receiveCallback">レスポンスを受け取る為のコールバック</param>
        public RequestCancel(ReceiveCancelCallback receiveCallback)
                : base("casino_play/cancel", makeQuery())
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
            // cancelOK starts false, so a non-OK status or an unreadable body never reports the
            // cancel as done.
            bool cancelOK = false;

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
                        cancelOK = JSONUtil.GetBooleanFromJSON(resultDict, "cancel_ok");
                    }
                }
                catch (Exception)
                {
                    // cancelOK is cleared as well, so a failed read can never pair success false
                    // with cancelOK true.
                    success = false;
                    cancelOK = false;
                }
            }
            else
            {
                //  error
            }
            
            // The callback runs once per reply with the status code passed through. Callers can
            // tell an HTTP error (status not OK) from a bad body (status OK, success false).
            receiver(success, statusCode, cancelOK);
        }

        //  レスポンスを受け取る為のコールバック
        private ReceiveCancelCallback receiver;
    }
}
