/*
 * Asks casino_play/recovery whether the session named by the auth key can be resumed, and passes
 * the server's recovery status to the callback, plus a reset key in one case. The reset key is
 * read only when the status is RECOVERY_NOCOUNT; RequestReset is the request that takes a reset
 * key to send as reset_key.
 */
using System;
using System.Collections.Specialized;
using System.Net;

namespace MJM.Network.CasinoPlay
{
    /// <summary>
    /// プレイ復帰要求リクエストパケット
    /// </summary>
    class RequestRecovery : JSONTextHttpPost
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="authKey">認証キー</param>
        /// <param name="receiveCallback">レスポンスを受け取る為のコールバック</param>
        public RequestRecovery(string authKey, ReceiveRecoveryCallback receiveCallback)
                : base("casino_play/recovery", makeQuery(authKey))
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

            // The callback gets RECOVERY_WAIT whenever the reply cannot be read, so the status
            // alone does not show failure; success must be checked.
            RecoveryStatus recoveryStatus = RecoveryStatus.RECOVERY_WAIT;
            string resetKey = null;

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
                        // The number is cast straight to RecoveryStatus with no range check, so a
                        // value the enum does not name still passes through as that number.
                        recoveryStatus = (RecoveryStatus)(int)JSONUtil.GetNumberFromJSON(resultDict, "recovery_status");
                        if (recoveryStatus == RecoveryStatus.RECOVERY_NOCOUNT)
                        {
                            // reset_key is read only for RECOVERY_NOCOUNT; for every other status
                            // resetKey stays null.
                            resetKey = JSONUtil.GetStringFromJSON(resultDict, "reset_key");
                        }
                    }
                }
                catch (Exception)
                {
                    // recoveryStatus keeps whatever it held when the exception was thrown:
                    // RECOVERY_WAIT, or the parsed status if only the reset_key read failed.
                    success = false;
                }
            }
            else
            {
                //  error
            }

            receiver(success, statusCode, recoveryStatus, resetKey);
        }

        //  レスポンスを受け取る為のコールバック
        private ReceiveRecoveryCallback receiver;
    }
}
