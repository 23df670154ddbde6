/*
 * Fetches the list of files to download from config/getDownloadList and passes them to the
 * callback as DeliveryFileManager.Data entries, together with the use_unity_http_download flag.
 * Besides an OK HTTP status, the body must carry status_code "OK"; any other value is thrown and
 * handled like any other read failure. The callback always gets an array, empty on failure, never
 * null.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Collections;

using MJM.Delivery;

namespace MJM.Network.Config
{
    /// <summary>
    /// 配信アセットバンドル取得リクエスト送信クラス
    /// </summary>
    class RequestDownloadList : JSONTextHttpPost
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="receiveCallback">レスポンスを受け取る為のコールバック</param>
        public RequestDownloadList(ReceiveDownloadListCallback receiveCallback)
            : base("config/getDownloadList", makeQuery())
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

            // The list is created before the status check, so the callback gets an empty array
            // rather than null when the status is not OK.
            var dlList_array = new List<DeliveryFileManager.Data>();
            bool useUnityHttpDownload = false;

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
                        var statusCode_str = JSONUtil.GetStringFromJSON(resultDict, "status_code");
                        // A body status other than "OK", including a missing one, ends up as an
                        // exception, so the catch below clears the list and reports failure.
                        if (statusCode_str != "OK") throw new System.ApplicationException("config/getDownloadList : bad status_code \"" + statusCode_str + "\"");

                        ArrayList list_array = JSONUtil.GetArrayFromJSON(resultDict, "download_list");
                        // A null or empty download_list adds nothing and is not treated as an
                        // error.
                        if (list_array != null && list_array.Count > 0) {
                            foreach (var list_pair in list_array)
                            {
                                var dict = list_pair as Hashtable;
                                if (dict == null) continue;
                                // url, expire and size are each read with the plain helper. expire
                                // is kept as a string and size is cast to int.
                                dlList_array.Add(new DeliveryFileManager.Data(JSONUtil.GetStringFromJSON(dict, "url"),
                                                               JSONUtil.GetStringFromJSON(dict, "expire"),
                                                               (int)JSONUtil.GetNumberFromJSON(dict, "size")));
                            }
                        }

                        // The flag is optional; a missing key means false.
                        useUnityHttpDownload = JSONUtil.NoExeption.GetBooleanFromJSON(resultDict, "use_unity_http_download") ?? false;
                    }
                }
                catch (Exception)
                {
                    // Clearing drops any entries added before the failure, so a partly read list
                    // is never passed on.
                    dlList_array.Clear();
                    success = false;
                }
            }
            else
            {
                //  error
            }

            // The list is copied into an array for the callback.
            receiver(success, statusCode, dlList_array.ToArray(), useUnityHttpDownload);
        }

        //  レスポンスを受け取る為のコールバック
        private ReceiveDownloadListCallback receiver;
    }
}
