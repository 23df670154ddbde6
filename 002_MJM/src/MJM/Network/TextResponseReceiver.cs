/*
 * Reads a text response and its status, then stores the response cookies in CookieHolder, marking
 * them as login cookies when the final response URI is one of the login APIs. The async state must
 * be the HttpWebRequest. On 200 the body is URL-unescaped; other statuses yield the status name
 * instead of the body, such as "NotFound" for 404. A WebException aborts the request and is
 * rethrown for HttpPostBase to report.
 */
using System;
using System.Net;
using System.IO;
using MJM.Network.Internal;
using Regist;

namespace MJM.Network
{
    class TextResponseReceiver<TextType> : IResponseReceiver<TextType> where TextType : class
    {
        #region フィールド

        #endregion

        #region パブリックメソッド

        public virtual void ReceiveResponse(IAsyncResult result, out HttpStatusCode statusCode, out TextType receiveData)
        {
            statusCode = (HttpStatusCode)(-1);
            receiveData = null;

            HttpWebRequest httpWebRequest = (HttpWebRequest)result.AsyncState;
            try
            {
                // 応答の取得（WebExceptionが発生しても、応答があるためHttpWebResponse型で取得できる）
                using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                {
                    using (StreamReader reader = new StreamReader(httpWebResponse.GetResponseStream()))
                    {
                        statusCode = httpWebResponse.StatusCode;
                        // Uri.UnescapeDataString turns %XX sequences into characters, so a body of
                        // a%20b becomes "a b".
                        receiveData = ((httpWebResponse.StatusCode == HttpStatusCode.OK) ?
                                            Uri.UnescapeDataString(reader.ReadToEnd()) : httpWebResponse.StatusCode.ToString()
                                       ) as TextType;
                        reader.Close();
                    }

					CookieCollection cookies = httpWebRequest.CookieContainer.GetCookies(httpWebRequest.RequestUri);
					Internal.CookieLogger.Log(httpWebResponse.ResponseUri.ToString(), cookies, Internal.CookieLogger.CommunicateType.Recv, GetType());

                    // ログイン系
                    bool returnIsLogin = false;
                    // Every AccountType is tried. For each one the login path is "/" plus
                    // RequestIndex.GetAPI for that type, compared with the final response path, so
                    // a redirect that ends on a login API also counts.
                    foreach(Regist.AccountData.AccountType accType in System.Enum.GetValues(typeof(Regist.AccountData.AccountType)))
                    {
                        //	アカウントリンクのURL
                        string accLinkApiURI = string.Format("/{0}", MJM.Network.Login.RequestIndex.GetAPI(accType));
                        if(httpWebResponse.ResponseUri.LocalPath == accLinkApiURI)
                        {
                            returnIsLogin = true;
                            break;
                        }
                    }

                    // クッキー（HttpOnly）取得、保持
					CookieHolder.Add(cookies, returnIsLogin);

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
