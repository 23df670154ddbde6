/*
 * Sends casino_play/reset with the auth key and the reset key, and passes the server's reset_ok
 * flag to the callback. Parsing follows the same steps as the other casino_play requests: a non-OK
 * status, an unparseable body or any exception gives success false and resetOK false.
 */
using System;
using System.Collections.Specialized;
using System.Net;

namespace MJM.Network.CasinoPlay
{
    /// <summary>
    /// プレイリセットリクエストパケット
    /// </summary>
    class RequestReset : JSONTextHttpPost
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="authKey">認証キー</param>
        /// <param name="resetKey">リセットキー</param>
        /// <param name="receiveCallback">レスポンスを受け取る為のコールバック</param>
        public RequestReset(string authKey, string resetKey, ReceiveResetCallback receiveCallback)
                : base("casino_play/reset", makeQuery(authKey, resetKey))
        {
            receiver = receiveCallback;
        }

        /// <summary>
        /// リクエストのクエリを生成
        /// </summary>
        /// <param name="authKey">認証キー</param>
        /// <param name="resetKey">リセットキー</param>
        /// <returns>リクエストのクエリ</returns>
        private static NameValueCollection makeQuery(string authKey, string resetKey)
        {
            // Both keys go into the query as given. resetKey is the same kind of value that
            // RequestRecovery hands to its callback for a RECOVERY_NOCOUNT reply.
            return new NameValueCollection() {
                {"ver", PrjConfig.AppVersion},
                {"auth_key", authKey},
                {"reset_key", resetKey},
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
            // resetOK starts false, so an error reply never reads as a completed reset.
            bool resetOK = false;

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
                        resetOK = JSONUtil.GetBooleanFromJSON(resultDict, "reset_ok");
                    }
                }
                catch (Exception)
                {
                    // Both flags are cleared, so an exception cannot leave resetOK set.
                    success = false;
                    resetOK = false;
                }
            }
            else
            {
                //  error
            }

            // The result goes to the callback once, with the raw status code so HTTP errors can be
            // told apart from body errors.
            receiver(success, statusCode, resetOK);
        }

        //  レスポンスを受け取る為のコールバック
        private ReceiveResetCallback receiver;
    }
}
