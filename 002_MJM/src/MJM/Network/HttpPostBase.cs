/*
 * Shared core of every POST request. Subclasses create a request, start BeginGetRequestStream with
 * asyncPost as the callback, and register onTimeout; asyncPost then sends, receives and queues one
 * call to the subclass's Receive on the main thread. The status passed to Receive is the HTTP
 * code, RequestTimeout after a timeout, or (HttpStatusCode)(-1) when no response arrived. IsFinish
 * marks that a result has been delivered, so a request canceled by the timeout's abort skips a
 * second Receive.
 */
using System;

using System.Net;


namespace MJM.Network
{
    abstract class HttpPostBase
    {
        #region プロパティ

        protected string ApiPath;

        public bool IsFinish
        {
            get;
            protected set;
        }
        #endregion

        #region コンストラクタ

        public HttpPostBase(string apiPath)
        {
            this.ApiPath = apiPath;
        }
        #endregion

        #region 抽象メソッド

        protected abstract void Receive<ResultType>(HttpStatusCode statusCode, ResultType result, string message);

        #endregion

        #region protectedメソッド

        protected void asyncPost<SendType, RecvType, Sender, Recver>
            (Sender sender, Recver recver, IAsyncResult result)
            where SendType : class
            where RecvType : class
            where Sender : IRequestSender<SendType>
            where Recver : IResponseReceiver<RecvType>
        {
            try
            {
                // 非同期POST通信
                HttpStatusCode stat;
                RecvType res;
                // Sending must finish before receiving, since both use the same HttpWebRequest
                // carried in result.AsyncState.
                sender.SendRequest(result);
                recver.ReceiveResponse(result, out stat, out res);
                // Receive is never called on this worker thread; it is queued for the main thread,
                // and on success its message is null.
                ApplicationServerAPI.AddMainThreadTask(
                        // [UnityAPI]
                        () =>
                        {
                            Receive(stat, res, null);
                        }
                    );
            }
            catch (WebException e)
            {
                // onTimeout sets IsFinish before calling Abort. A cancel seen here after a timeout
                // has therefore already queued its RequestTimeout Receive and must not queue
                // another.
                if (e.Status == WebExceptionStatus.RequestCanceled && IsFinish)
                {
                    // タイムアウト処理済み
                    return;
                }
                HttpStatusCode stat = (HttpStatusCode)(-1);
                RecvType res = null;
                string message = e.ToString();
                // Only ProtocolError carries an HTTP response, so only then is stat replaced.
                // Other failures keep -1 and use the exception text as the message.
                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    // HTTPレベルのエラーであれば、応答から
                    HttpWebResponse errResponse = e.Response as HttpWebResponse;
                    stat = errResponse.StatusCode;
                    message = errResponse.StatusDescription;
                }
                else if (e.Status == WebExceptionStatus.ConnectFailure
                        && result != null
                        && result.AsyncState is HttpWebRequest)
                {
                    // 接続情報をリセット
                    IPv6FixUtil.ForceCacheClear(((HttpWebRequest)result.AsyncState).ServicePoint);
                }
                else
                {
                    // 通信エラーは何もしない
                }

                ApplicationServerAPI.AddMainThreadTask(
                        // [UnityAPI]
                        () =>
                        {
                            Receive(stat, res, message);

                            // A 401 raises SessionUnauthorizedException on the main thread after
                            // Receive has run, for every request except Logout.RequestIndex.
                            if (stat == HttpStatusCode.Unauthorized && !(this is Logout.RequestIndex))
                            {
                                throw new SessionUnauthorizedException();
                            }
                        }
                    );
                IsFinish = true;
                return;
            }
            catch (Exception e)
            {
                HttpStatusCode stat = (HttpStatusCode)(-1);
                RecvType res = null;
                string message = e.ToString();
                ApplicationServerAPI.AddMainThreadTask(
                        // [UnityAPI]
                        () =>
                        {
                            Receive(stat, res, message);
                        }
                    );
                IsFinish = true;
                return;
            }
            IsFinish = true;
        }

        // タイムアウト指定
        protected void onTimeout<RecvType>(object state, bool timedOut)
        {
            // timedOut is false when the wait handle was signaled in time; nothing happens then,
            // and asyncPost delivers the result.
            if (timedOut)
            {
                HttpWebRequest request = state as HttpWebRequest;
                if (request != null)
                {
                    IsFinish = true;
                    request.Abort();
                    ApplicationServerAPI.AddMainThreadTask(
                            // [UnityAPI]
                            () =>
                            {
                                Receive<RecvType>(HttpStatusCode.RequestTimeout, default(RecvType) ,HttpStatusCode.RequestTimeout.ToString());
                            }
                        );
                }
            }
        }
        #endregion
    }
}
