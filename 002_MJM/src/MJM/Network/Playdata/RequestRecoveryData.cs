/*
 * Downloads binary recovery data for one uid from playdata/getRecoveryData and passes it, with the
 * status code, to the stored callback.
 */
using System.Net;

using MJM;
using MJM.Network;

namespace MJM.Network.Playdata
{
    // 牌譜復旧データ送信
    internal class RequestRecoveryData : BinaryDownloadHttpPost
    {
        // 送信側のコールバック
        private ReceiveRecoveryDataCallback receiver = null;

        public RequestRecoveryData(uint uid, ReceiveRecoveryDataCallback receiveCallback)
        	: base("playdata/getRecoveryData", new System.Collections.Specialized.NameValueCollection {
        			{ "ver", PrjConfig.AppVersion },
        			{ "uid", uid.ToString() }
        		})
        {
        	receiver = receiveCallback;
        }
        protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType result, string message)
        {
            bool success = (statusCode == HttpStatusCode.OK);
            // The 'as' cast gives null when the result is not a byte array, so callers should
            // check the bytes for null apart from the success flag.
            byte[] recevedata = result as byte[] ;
            receiver.Invoke(success, statusCode, recevedata);
        }
    }
}
