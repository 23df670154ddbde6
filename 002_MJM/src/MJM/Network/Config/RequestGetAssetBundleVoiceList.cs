/*
 * Builds POST requests that download a binary list from a server endpoint, sending the app version
 * as the "ver" field, and hands the outcome to a caller-supplied callback. The shared base turns
 * each response into a success flag plus bytes, and each subclass only fixes which endpoint path
 * is requested.
 */
using System.Net;
namespace MJM.Network.Config
{
	public delegate void ReceiveGetAssetBundleVoiceListCallback(bool success, HttpStatusCode statusCode, byte[] bytes);
	partial class RequestGetAssetBundleVoiceList : BinaryDownloadHttpPost
	{
		/// <summary>
		/// Set by the constructor; invoked without a null
		/// check, so it must be assigned before any response arrives.
		/// </summary>
		ReceiveGetAssetBundleVoiceListCallback receiver;

		/// <summary>
		/// Kept protected so that only the subclasses, each bound to one endpoint path, can be
		/// constructed.
		/// </summary>
		protected RequestGetAssetBundleVoiceList(string apiURI, ReceiveGetAssetBundleVoiceListCallback receiveCallback)
			: base(apiURI, new System.Collections.Specialized.NameValueCollection {
				{ "ver", PrjConfig.AppVersion },
			})
		{
			receiver = receiveCallback;
		}
		protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType result, string message)
		{
			// Success needs both a 200 status and a non-null result, so an OK response with no
			// body is reported as a failure. A non-null result that is not a byte[] still reports
			// success, with null bytes.
			bool success = statusCode == HttpStatusCode.OK;
			byte[] bytes = result as byte[];
			if (success && result == null) {
				success = false;
			}
			receiver( success, statusCode, bytes );
		}
	}

	class RequestGetCommentVoiceList : RequestGetAssetBundleVoiceList
	{
		public RequestGetCommentVoiceList(ReceiveGetAssetBundleVoiceListCallback receiveCallback) : base( "config/getCommentaryList", receiveCallback ) { }
	}

	class RequestGetSpVoiceList : RequestGetAssetBundleVoiceList
	{
		public RequestGetSpVoiceList(ReceiveGetAssetBundleVoiceListCallback receiveCallback) : base( "config/getVoiceList", receiveCallback ) { }
	}

	class RequestGetPlusVoiceList : RequestGetAssetBundleVoiceList
	{
		public RequestGetPlusVoiceList(ReceiveGetAssetBundleVoiceListCallback receiveCallback) : base( "config/getCharaVoiceList", receiveCallback ) { }
	}

	class RequestGetBgmList : RequestGetAssetBundleVoiceList
	{
		public RequestGetBgmList(ReceiveGetAssetBundleVoiceListCallback receiveCallback) : base( "config/getBgmList", receiveCallback ) { }
	}
}
