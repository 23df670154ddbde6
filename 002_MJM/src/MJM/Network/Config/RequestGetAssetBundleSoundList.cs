/*
 * Requests asset-bundle sound information from config/getAssetBundleSoundList as a binary body,
 * picking the list through listType, and passes the raw bytes to the callback.
 */
using System.Net;

namespace MJM.Network.Config
{
    /// <summary>
    /// アセットバンドル内で利用されているサウンド情報
    /// </summary>
    class RequestGetAssetBundleSoundList : BinaryDownloadHttpPost
    {
        protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType result, string message)
        {
            bool success = (statusCode == HttpStatusCode.OK);

            // as yields null when the result is not a byte array.
            byte [] resultBytes = result as byte[];

            if (success)
            {
                // Only a null result marks failure here.
                if (result == null)
                {
                    success = false;
                }
            }
            else
            {
                //  error
            }

            receiver(success, statusCode, resultBytes);
        }

        //  レスポンスを受け取る為のコールバック
        private ReceiveGetAssetBundleSoundListCallback receiver;

        /// <summary>
        /// listType is sent by its enum name through ToString, not by its number.
        /// </summary>
        public RequestGetAssetBundleSoundList(ApplicationServerAPI.SoundListType listType, ReceiveGetAssetBundleSoundListCallback receiveCallback)
        	: base("config/getAssetBundleSoundList", new System.Collections.Specialized.NameValueCollection {
        			{ "ver", PrjConfig.AppVersion },
        			{ "list_type", listType.ToString() }
        		})
        {
        	receiver = receiveCallback;
        }
    }
}
