/*
 * Base class for JSON API requests such as the account calls. Each constructor stores the form
 * arguments and immediately starts an asynchronous POST, so creating the object sends the request.
 * The first constructor always targets Settings.ApplicationServerURL with cookies, while the
 * second takes a server URL and a cookie flag. Replies pass through JSONTextResponseReceiver, so a
 * subclass's Receive gets the trimmed JSON text on 200.
 */
using System;

using System.Net;
using System.Threading;
using System.Collections.Specialized;
using MJM.Network.Internal;

namespace MJM.Network
{
    abstract class JSONTextHttpPost : HttpPostBase
    {
        #region フィールド

        // 送受信Object
        TextRequestSender sender;
        JSONTextResponseReceiver<string> receiver;

        #endregion

        #region コンストラクタ

        public JSONTextHttpPost(string apiURI, NameValueCollection args)
        :base(apiURI)
        {
            sender = new TextRequestSender();
            receiver = new JSONTextResponseReceiver<string>();

            this.sender.SendData = args;
            this.post(Settings.ApplicationServerURL, apiURI, true);

        }

        /// <summary>
        /// 第一引数のURLに接続する
        /// </summary>
        public JSONTextHttpPost(string serverURL, string apiURI, bool isSendCokkie, NameValueCollection args)
        :base(apiURI)
        {
            sender = new TextRequestSender();
            receiver = new JSONTextResponseReceiver<string>();

            this.sender.SendData = args;
            this.post(serverURL, apiURI, isSendCokkie);

        }
        #endregion
        #region 抽象メソッドの実装
        private void post(string serverURL, string apiURI, bool isSendCokkie)
        {
            WebRequest httpWebRequest = sender.CreateWebRequest(serverURL, apiURI, isSendCokkie);

            // 非同期POST通信開始
            AsyncCallback callback = new AsyncCallback(asyncPost);
            // The request is the async state. The thread pool watches this call's wait handle, and
            // if it is not signaled within Settings.TimeoutTimeSec * 1000 milliseconds (30000 for
            // 30 seconds), onTimeout aborts the request once.
            IAsyncResult c_result = httpWebRequest.BeginGetRequestStream(callback, httpWebRequest);

            // タイムアウト登録            
            ThreadPool.RegisterWaitForSingleObject(c_result.AsyncWaitHandle, onTimeout<string>, httpWebRequest, Settings.TimeoutTimeSec * 1000, true);
        }

        private void asyncPost(IAsyncResult result)
        {
            asyncPost<NameValueCollection, string, TextRequestSender, JSONTextResponseReceiver<string>>
                        (sender, receiver, result);
        }
        #endregion
    }
}
