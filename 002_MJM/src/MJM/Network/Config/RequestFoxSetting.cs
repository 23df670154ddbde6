/*
 * Asks config/foxSetting whether its setting is enabled and passes that flag to the callback. It
 * uses the base constructor overload that names the server explicitly, here
 * Settings.FoxConnectURL. The query carries only the app version, and a non-OK status, an
 * unparseable body or any exception gives success false with the flag false.
 */
using System;
using System.Collections.Specialized;
using System.Net;

namespace MJM.Network.Config
{
    /// <summary>
    /// FOX用配信設定情報取得リクエスト送信クラス
    /// </summary>
    class RequestFoxSetting : JSONTextHttpPost
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="receiveCallback">レスポンスを受け取る為のコールバック</param>
        public RequestFoxSetting(ReceiveFoxSettingCallback receiveCallback)
            : base(Settings.FoxConnectURL, "config/foxSetting", false, makeQuery())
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

            // false is also the failure value, so callers must check success to tell "disabled"
            // from "unknown".
            bool is_fox_setting_enable = false;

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
                        // Only the "enable" key is read from the body.
                        is_fox_setting_enable = JSONUtil.GetBooleanFromJSON(resultDict, "enable");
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
            receiver(success, statusCode, is_fox_setting_enable);
        }

        //  レスポンスを受け取る為のコールバック
        private ReceiveFoxSettingCallback receiver;
    }
}
