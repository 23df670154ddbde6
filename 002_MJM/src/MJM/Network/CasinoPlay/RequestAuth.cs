/*
 * Asks casino_play/auth for permission to play a casino mode, sending the mode id and config hash,
 * and passes the server's answer to the callback. Receive reads auth_ok, message, auth_key and
 * matching_server_host from the body, plus an optional need_logout flag. auth_key is also the
 * query key that RequestEnd, RequestRecovery and RequestReset send.
 */
using System;
using System.Collections.Specialized;
using System.Net;

namespace MJM.Network.CasinoPlay
{
    /// <summary>
    /// 認可リクエストパケット
    /// </summary>
    class RequestAuth : JSONTextHttpPost
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="modeID">モードID</param>
        /// <param name="configHash">config値から生成したハッシュ値</param>
        /// <param name="receiveCallback">レスポンスを受け取る為のコールバック</param>
        public RequestAuth(int modeID, string configHash, ReceiveAuthCallback receiveCallback)
                : base("casino_play/auth", makeQuery(modeID, configHash))
        {
            receiver = receiveCallback;
        }

        /// <summary>
        /// リクエストのクエリを生成
        /// </summary>
        /// <param name="modeID">モードID</param>
        /// <param name="configHash">config値から生成したハッシュ値</param>
        /// <returns>リクエストのクエリ</returns>
        private static NameValueCollection makeQuery(int modeID, string configHash)
        {
            // modeID goes into the query as its decimal text through ToString; configHash is added
            // as it is.
            return new NameValueCollection() {
                {"ver", PrjConfig.AppVersion},
                {"mode_id", modeID.ToString()},
                {"config_hash", configHash},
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
            // Every output starts at a failure value, so the callback gets a consistent set when
            // the status is not OK: authOK false, the strings null and needLogout false.
            bool success = (statusCode == HttpStatusCode.OK);
            bool authOK = false;
            string resultMessage = null;
            string authKey = null;
            string matchingServerHost = null;
            bool needLogout = false;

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
                        authOK = JSONUtil.GetBooleanFromJSON(resultDict, "auth_ok");
                        resultMessage = JSONUtil.GetStringFromJSON(resultDict, "message");
                        authKey = JSONUtil.GetStringFromJSON(resultDict, "auth_key");
                        matchingServerHost = JSONUtil.GetStringFromJSON(resultDict, "matching_server_host");
                        bool? jsonNeedLogout = JSONUtil.NoExeption.GetBooleanFromJSON(resultDict, "need_logout");
                        // need_logout is optional. A missing key leaves needLogout false instead
                        // of failing the whole reply.
                        needLogout = (jsonNeedLogout != null)? (bool)jsonNeedLogout: false;
                    }
                }
                catch (Exception)
                {
                    // Only success and authOK are reset here. Strings read before the failing read
                    // keep their values, so a message can reach the callback together with success
                    // false.
                    success = false;
                    authOK = false;
                }
            }
            else
            {
                //  error
            }

            // success says whether the reply could be read, and authOK is the server's decision,
            // so a readable refusal arrives as success true with authOK false.
            receiver(success, statusCode, authOK, resultMessage, authKey, matchingServerHost, needLogout);
        }

        //  レスポンスを受け取る為のコールバック
        private ReceiveAuthCallback receiver;
    }
}
