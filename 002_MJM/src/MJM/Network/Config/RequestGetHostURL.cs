/*
 * Asks the certification server at config/getHostURL for the application server host and stores
 * the answer in Settings.ApplicationServerURL. The callback only learns whether the request
 * worked. The host itself is not passed on and reaches other code only through Settings.
 */
using System;
using System.Net;

using UnityEngine;

namespace MJM.Network.Config
{
    /// <summary>
    /// アプリケーションサーバURL取得リクエスト
    /// </summary>
    class RequestGetHostURL : JSONTextHttpPost
    {
        /// <summary>
        /// 認証サーバーにアプリケーションサーバーのホストを問い合わせる
        /// </summary>
        public RequestGetHostURL(ReceiveGetHostURLCallback receiveCallback)
            : base(Settings.CertificationServerURL, "config/getHostURL", false, new System.Collections.Specialized.NameValueCollection {
                { "ver", PrjConfig.AppVersion },
            })
        {
            receiver = receiveCallback;
        }

        protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType result, string message)
        {
            bool success = (statusCode == HttpStatusCode.OK);

            string host = null;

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
                        // host is optional. A missing or empty value leaves
                        // Settings.ApplicationServerURL unchanged, and success stays true.
                        host = JSONUtil.NoExeption.GetStringFromJSON(resultDict, "host");

                        if (!string.IsNullOrEmpty(host)) Settings.ApplicationServerURL = host;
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

            // The callback gets only success and the status code.
            receiver(success, statusCode);
        }

        //  レスポンスを受け取る為のコールバック
        private ReceiveGetHostURLCallback receiver;
    }
}
