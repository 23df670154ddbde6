/*
 * Tells casino_play/end that a play session is over, sending the auth key along with the app
 * version, and passes the end_ok flag to the callback. Receive follows the same steps as the other
 * casino_play requests: a non-OK status, a null parse or any exception leaves both success and
 * endOK false.
 */
using System;
using System.Collections.Specialized;
using System.Net;

namespace MJM.Network.CasinoPlay
{
    /// <summary>
    /// プレイ終了リクエストパケット
    /// </summary>
    class RequestEnd : JSONTextHttpPost
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="authKey">認証キー</param>
        /// <param name="receiveCallback">レスポンスを受け取る為のコールバック</param>
        public RequestEnd(string authKey, ReceiveEndCallback receiveCallback)
                : base("casino_play/end", makeQuery(authKey))
        {
            receiver = receiveCallback;
        }

        /// <summary>
        /// リクエストのクエリを生成
        /// </summary>
        /// <param name="authKey">認証キー</param>
        /// <returns>リクエストのクエリ</returns>
        private static NameValueCollection makeQuery(string authKey)
        {
            // authKey is put into the query as given; nothing here checks it.
            return new NameValueCollection() {
                {"ver", PrjConfig.AppVersion},
                {"auth_key", authKey},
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
            // endOK defaults to false, so only an explicit end_ok from a parsed body can report
            // the session as ended.
            bool endOK = false;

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
                        endOK = JSONUtil.GetBooleanFromJSON(resultDict, "end_ok");
                    }
                }
                catch (Exception)
                {
                    success = false;
                    endOK = false;
                }
            }
            else
            {
                //  error
            }
            
            // The status code is passed through unchanged, so callers can see whether a false
            // success came from HTTP or from the body.
            receiver(success, statusCode, endOK);
        }

        //  レスポンスを受け取る為のコールバック
        private ReceiveEndCallback receiver;
    }
}
