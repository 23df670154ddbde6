using System.Net;

using MJM;
using MJM.PlayLog;
using MJM.PlayLog2;
using MJM.Network;
using MJM.Tracking;
using MJM.AppConfig;
using MJM.Data.MJMDB;

namespace MJM.Network.Playdata
{
    // 牌譜復旧データ送信
    internal class RequestRecoveryData : BinaryDownloadHttpPost
    {
        // 送信側のコールバック
        private ReceiveRecoveryDataCallback receiver = null;
        protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType result, string message)
        {
            bool success = (statusCode == HttpStatusCode.OK);
            // A result that is not a byte array becomes null here, so the callback can get success
            // true with null data.
            byte[] recevedata = result as byte[] ;
            receiver.Invoke(success, statusCode, recevedata);
        }
    }
}
