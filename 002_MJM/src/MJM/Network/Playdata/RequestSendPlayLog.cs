using System.Net;

using MJM;
using MJM.AppConfig;
using MJM.PlayLog;
using MJM.PlayLog2;
using MJM.Network;
using MJM.Tracking;

namespace MJM.Network.Playdata
{
    // 牌譜送信
    internal class RequestSendPlayLog : JSONTextHttpPost
    {
        // 送信側のコールバック
        private ReceiveSendPlayLogCallback receiver = null;
        /// <summary>
        /// Only the HTTP status is checked; the response body is not read, so any 200 counts as a
        /// successful send.
        /// </summary>
        protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType result, string message)
        {
            bool isSuccess = (statusCode == HttpStatusCode.OK);
            receiver.Invoke(isSuccess, statusCode);
        }
    }
}
