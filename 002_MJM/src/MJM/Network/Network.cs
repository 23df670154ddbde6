using UnityEngine;
using System;
using System.Net;
using System.Collections;
using MJM.Network.Admin;
using MJM;
using MJM.Casino;

namespace MJM.Network
{
    /// <summary>
    /// リクエストを制御するアクセッサ
    /// </summary>
    internal interface IRequestSender<T> where T : class
    {
        /// <summary>
        /// リクエストの送信データ
        /// </summary>
        T SendData { set; }

        /// <summary>
        /// WebRequestの作成
        /// その後、タイムアウトを変更可能
        /// </summary>
        WebRequest CreateWebRequest(string serverURL, string apiURI, bool isSendCokkie);

        /// <summary>
        /// リクエスト送信
        /// 結果非同期で返却
        /// </summary>
        void SendRequest(IAsyncResult result);

        /// <summary>
        /// 送信データをJSON化
        /// </summary>
        Hashtable ToJSON();
    }

    /// <summary>
    /// リクエスト結果受信アクセッサ
    /// </summary>
    internal interface IResponseReceiver<T> where T : class
    {
        /// <summary>
        /// リクエストの結果を受け取る
        /// リクエストが成功した場合であっても、
        /// 受け取った結果のデータを詰め替えて使用することが出来ない場合失敗とされる。
        /// その際には受け取ったStatusCodeを上書きし、
        /// receiveDataはそのままnullで帰す
        /// </summary>
        void ReceiveResponse(IAsyncResult result, out HttpStatusCode statusCode, out T receiveData);
    }
}
