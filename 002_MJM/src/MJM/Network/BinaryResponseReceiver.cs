/*
 * Reads a whole HTTP response body as bytes and returns it with the status code, then records the
 * response cookies. The caller's IAsyncResult must carry the HttpWebRequest as its state. The
 * status stays (HttpStatusCode)(-1) and the data stays null unless a response is obtained. A
 * WebException aborts the request and is rethrown to HttpPostBase.
 */
using System;
using System.Net;
using System.IO;
using MJM.Network.Internal;
using System.Collections.Generic;
using System.Linq;

namespace MJM.Network
{
    class BinaryResponseReceiver<BinaryType> : IResponseReceiver<BinaryType> where BinaryType : class
    {
        #region パブリックメソッド

        public void ReceiveResponse(IAsyncResult result, out HttpStatusCode statusCode, out BinaryType receiveData)
        {
            statusCode = (HttpStatusCode)(-1);
            receiveData = null;

            HttpWebRequest httpWebRequest = result.AsyncState as HttpWebRequest;
            try
            {
                // 応答の取得（WebExceptionが発生しても、応答があるためHttpWebResponse型で取得できる）
                using (HttpWebResponse httpWebResponse = httpWebRequest.GetResponse() as HttpWebResponse)
                {
                    statusCode = httpWebResponse.StatusCode;

                    // The list is presized to 20 * 1024 bytes and grows past that as needed. Read
                    // returns 0 only at end of stream, which ends the loop, so a 600-byte body is
                    // read as 256 + 256 + 88.
                    List<byte> receiveBytes = new List<byte>(20 * 1024);
                    using (Stream resbody = httpWebResponse.GetResponseStream())
                    {
                        int count = 0;
                        byte[] buffer = new byte[256];
                        do
                        {
                            count = resbody.Read(buffer, 0, buffer.Length);
                            if (count > 0)
                            {
                                receiveBytes.AddRange(buffer.Take(count));
                            }
                        } while (count > 0);

                        // The as cast yields null unless BinaryType is byte[].
                        receiveData = receiveBytes.ToArray() as BinaryType;

                    }

                    // Cookies are read from the request's own container, which the response fills.
                    // They go to CookieHolder with false, whereas the text receiver may pass true
                    // for login URIs.
                    CookieCollection cookies = httpWebRequest.CookieContainer.GetCookies(httpWebRequest.RequestUri);
                    Internal.CookieLogger.Log(httpWebResponse.ResponseUri.ToString(), cookies, Internal.CookieLogger.CommunicateType.Recv, GetType());

                    // クッキー（HttpOnly）取得、保持
                    CookieHolder.Add(cookies, false);

                    httpWebResponse.Close();
                }
            }
            catch (WebException e)
            {
                httpWebRequest.Abort();
                throw e;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        #endregion
    }
}
