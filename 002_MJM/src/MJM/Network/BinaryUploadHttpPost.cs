/*
 * Base class for POST requests that upload a byte array and expect a JSON text reply. The form
 * arguments travel in the query string and the bytes form the body, both held by a
 * TextAndBinaryRequestSender. The reply goes through JSONTextResponseReceiver, so Receive gets the
 * JSON object text or a failure.
 */
using System;

using System.Net;
using System.Threading;
using System.Collections.Specialized;

namespace MJM.Network
{
    abstract class BinaryUploadHttpPost : HttpPostBase
    {
        #region フィールド

        // 送受信Object
        TextAndBinaryRequestSender sender = new TextAndBinaryRequestSender();
        JSONTextResponseReceiver<string> receiver = new JSONTextResponseReceiver<string>();

        #endregion

        #region コンストラクタ

        public BinaryUploadHttpPost(string apiURI, NameValueCollection args, byte[] uploadBytes)
            : base(apiURI)
        {
            // SendData must be set before post runs, because CreateWebRequest builds the URL from
            // its text part and SendRequest later writes its bytes.
            sender.SendData = new TextAndBinaryRequestSender.TextAndBinary(){
                text = args, 
                bytes = uploadBytes
            };
            post(apiURI);
        }
        #endregion
        #region 抽象メソッドの実装

        private void post(string apiURI)
        {
            WebRequest httpWebRequest = sender.CreateWebRequest(Settings.ApplicationServerURL, apiURI, true);

            // 非同期POST通信開始
            AsyncCallback callback = new AsyncCallback(asyncPost);
            IAsyncResult c_result = httpWebRequest.BeginGetRequestStream(callback, httpWebRequest);

            // タイムアウト登録            
            ThreadPool.RegisterWaitForSingleObject(c_result.AsyncWaitHandle, onTimeout<string>, httpWebRequest, Settings.TimeoutTimeSec * 1000, true);
        }

        private void asyncPost(IAsyncResult result)
        {
            asyncPost<TextAndBinaryRequestSender.TextAndBinary, string, TextAndBinaryRequestSender, JSONTextResponseReceiver<string>>
                        (sender, receiver, result);
        }
        #endregion
    }
}
