/*
 * Posts the app version to playdata/gameStart and tells the stored callback only whether the reply
 * was HTTP 200; the response body is never read.
 */
using System.Net;


namespace MJM.Network.Playdata
{
    // 対局時に回線状態が途切れていないかを確認する
    internal class RequestGameStart : TextHttpPost
    {
        // 受信時に使うコールバック
        private ReceiveGameStartCallback receiver = null;

        public RequestGameStart(ReceiveGameStartCallback receiveCallback)
        	: base("playdata/gameStart", new System.Collections.Specialized.NameValueCollection {
        			{ "ver", PrjConfig.AppVersion }
        		})
        {
        	receiver = receiveCallback;
        }
        protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType result, string message)
        {
            bool isSuccess = (statusCode == HttpStatusCode.OK);

            // The raw status code is passed along too, so callers can act on specific non-200
            // codes.
            receiver.Invoke(isSuccess, statusCode);
        }
    }
}
