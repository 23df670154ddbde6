/*
 * Downloads a shop's icon as binary data by shop ID and passes the bytes to the callback, with a
 * flag that is true only for HTTP 200.
 */
namespace MJM.Network.MedalExchange {
	using System.Net;
	
	/// <summary> ショップアイコンデータ(Media)リクエストクラス </summary>
	class RequestGetShopIcon : BinaryDownloadHttpPost {
		private ReceiveGetShopIconCallback receiver = null;

		public RequestGetShopIcon(int shopID, ReceiveGetShopIconCallback receiveCallback)
			: base("medal_exchange/getShopIcon", new System.Collections.Specialized.NameValueCollection {
						{ "ver", PrjConfig.AppVersion },
						{ "shop_id", shopID.ToString() }
					})
		{
			receiver = receiveCallback;
		}
		
		
		
		protected override void Receive <ResultType> (HttpStatusCode statusCode, ResultType result, string message)
		{
			bool isSuccess           = (statusCode == HttpStatusCode.OK);
		
			// The cast gives null whenever the result is not a byte array, and the bytes are
			// passed even when the status is not 200.
			receiver(isSuccess, statusCode, result as byte[]);
		}
	}
}
