/*
 * Uploads a play log to playdata/sendPlayLog and tells the stored callback only whether the server
 * answered HTTP 200.
 */
using System.Net;

using MJM;
using MJM.Network;

namespace MJM.Network.Playdata
{
    // 牌譜送信
    internal class RequestSendPlayLog : JSONTextHttpPost
    {
        // 送信側のコールバック
        private ReceiveSendPlayLogCallback receiver = null;

        /// <summary>
        /// The builder is turned into a string once, while the query is built, so anything appended
        /// to it afterwards is not sent.
        /// </summary>
        public RequestSendPlayLog(System.Text.StringBuilder play_log, ReceiveSendPlayLogCallback receiveCallback)
        	: base("playdata/sendPlayLog", new System.Collections.Specialized.NameValueCollection {
        			{ "ver", PrjConfig.AppVersion },
        			{ "play_log", play_log.ToString() }
        		})
        {
        	receiver = receiveCallback;
        }
        protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType result, string message)
        {
            bool isSuccess = (statusCode == HttpStatusCode.OK);
            receiver.Invoke(isSuccess, statusCode);
        }
    }
}
