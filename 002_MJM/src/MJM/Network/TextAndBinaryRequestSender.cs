/*
 * Builds and sends a POST whose form fields go in the URL query and whose body is a raw byte
 * array. CreateWebRequest runs first and returns the configured request. SendRequest is then
 * called with the async result whose state is that request, and writes SendData.bytes as the whole
 * body. ToString and ToJSON describe the payload, showing the text fields but only the size of the
 * bytes.
 */
using System;
using System.Linq;

using System.Net;
using System.IO;
using MJM.Network.Internal;

namespace MJM.Network
{
    class TextAndBinaryRequestSender : IRequestSender<TextAndBinaryRequestSender.TextAndBinary>
    {
        #region フィールド
        #endregion

        #region プロパティ

        public TextAndBinary SendData
        {
            // SendData can only be read inside this class, so callers set it before
            // CreateWebRequest.
            private get;
            set;
        }

        #endregion

        #region パブリックメソッド

        public WebRequest CreateWebRequest(string serverURL, string apiURI, bool isSendCokkie)
        {
            // serverURL and apiURI are joined with nothing between them, so one of them must
            // supply the slash.
            string apiURL =
                string.Format("{0}{1}?{2}",
                              serverURL,
                              apiURI,
                              Internal.HttpPostUtil.EncodeHttpPostQuery(SendData.text)
                             );

            // These are process-wide ServicePointManager settings. They are set again on each
            // request and apply to every later connection, not just this one.
            System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(SSLServerCertificateValidationChecker.Check);
            System.Net.ServicePointManager.SecurityProtocol = (System.Net.SecurityProtocolType)3072 | (System.Net.SecurityProtocolType)768 | System.Net.SecurityProtocolType.Tls;
            HttpWebRequest httpWebRequest = HttpWebRequest_IPv6Fix.Create(apiURL);
            httpWebRequest.Timeout = Settings.TimeoutTimeSec * 1000;
            httpWebRequest.Proxy = HttpWebRequest.GetSystemWebProxy();
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/octet-stream";

            httpWebRequest.UserAgent = Settings.UserAgent;
            // A fresh CookieContainer per request lets the receivers read the response's cookies
            // back from it afterwards.
            httpWebRequest.CookieContainer = new CookieContainer();

            if (isSendCokkie)
            {
                // リクエストのクッキーをセット
                CookieCollection cc = CookieHolder.GetCookies(new Uri(Settings.ApplicationServerURL));
                httpWebRequest.CookieContainer.Add(cc);
                Internal.CookieLogger.Log(apiURL, cc, Internal.CookieLogger.CommunicateType.Send, GetType());
            }
			return httpWebRequest;
        }

        public void SendRequest(IAsyncResult result)
        {
            HttpWebRequest httpWebRequest = (HttpWebRequest)result.AsyncState;
            using (Stream stream = httpWebRequest.GetRequestStream())
            {
                try
                {
                    // バイナリデータの書き込み
                    stream.Write(SendData.bytes, 0, SendData.bytes.Length);
                    stream.Close();
                }
                catch (WebException e)
                {
                    // The request is aborted before rethrowing, so HttpPostBase sees the failure.
                    httpWebRequest.Abort();
                    throw e;
                }
                catch (Exception e)
                {
                    httpWebRequest.Abort();
                    throw e;
                }
            }
        }

        public override string ToString()
        {
            // Yields text like {"ver":"1","item_id":"5"} [BINARY:1024bytes]; the doubled braces in
            // the format are literal braces.
            return
                string.Format("{{{0}}} [BINARY:{1}bytes]",
                              PrjStringUtil.ConcatWithDelimiter(
                                  (from key in SendData.text.AllKeys
                                   select
                                       string.Format("\"{0}\":\"{1}\"", key, SendData.text[key])),
                                  ","),
                              SendData.bytes.Length);
        }

        public virtual System.Collections.Hashtable ToJSON()
        {

            System.Collections.Hashtable textJSON = new System.Collections.Hashtable();
            foreach (string key in SendData.text.Keys)
            {
                textJSON[key] = SendData.text[key];
            }
            // Only the byte count is included, never the bytes themselves.
            var toJSON = new System.Collections.Hashtable { { "text", textJSON }, { "binarySize", SendData.bytes.Length} };

            return toJSON;
        }

        #endregion



        #region ネストしたクラス

        public class TextAndBinary
        {
            public System.Collections.Specialized.NameValueCollection text;
            public byte[] bytes;
        }
        #endregion
    }
}
