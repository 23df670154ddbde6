/*
 * Fetches banner settings from config/bannerSetting and turns each entry of setting_list into a
 * BannerInfo for the callback. Entries are read leniently: missing fields get defaults and entries
 * that are not tables are skipped. If the body as a whole cannot be parsed, success is false and
 * the list is null.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Collections;

using MJM.Banner;

namespace MJM.Network.Config
{
    /// <summary>
    /// バナー情報取得リクエスト送信クラス
    /// </summary>
    class RequestBannerSetting : JSONTextHttpPost
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="receiveCallback">レスポンスを受け取る為のコールバック</param>
        public RequestBannerSetting(ReceiveBannerSettingCallback receiveCallback)
            : base("config/bannerSetting", makeQuery())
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

            // The list stays null unless setting_list is present. A parsed reply without that key
            // therefore arrives as success true with a null list, which is not the same as an
            // empty list.
            List<BannerInfo> banner_setting_array = null;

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
                        ArrayList banner_array = JSONUtil.NoExeption.GetArrayFromJSON(resultDict, "setting_list");
                        if (banner_array != null)
                        {
                            banner_setting_array = new List<BannerInfo>();
                            foreach (var banner_pair in banner_array)
                            {
                                var dict = banner_pair as Hashtable;
                                // Entries that are not JSON objects are dropped without failing
                                // the reply.
                                if (dict == null) continue;
                                // A missing action or place becomes 0 and is cast to its enum, so
                                // an entry with neither key still yields a BannerInfo holding both
                                // enums' zero values.
                                var action = (BannerInfo.ActionType)(int)(JSONUtil.NoExeption.GetNumberFromJSON(dict, "action") ?? 0);
                                var place = (BannerInfo.DispPlace)(int)(JSONUtil.NoExeption.GetNumberFromJSON(dict, "place") ?? 0);
                                // download_url and link may be null when absent, and BannerInfo
                                // gets them as they are.
                                var download_url = JSONUtil.NoExeption.GetStringFromJSON(dict, "download_url");
                                var link = JSONUtil.NoExeption.GetStringFromJSON(dict, "link");
                                banner_setting_array.Add(new BannerInfo(place, action, download_url, link));
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // If an exception happens partway through the loop, banner_setting_array may
                    // already hold some entries, and it is still passed on with success false.
                    success = false;
                }
            }
            else
            {
                //  error
            }

            receiver(success, statusCode, banner_setting_array);
        }

        //  レスポンスを受け取る為のコールバック
        private ReceiveBannerSettingCallback receiver;
    }
}
