namespace ZENROTOR.Network.MedalExchange {
	using System.Net;
	
	/// <summary> ショップアイコンデータ(Media)リクエストクラス </summary>
	class RequestGetShopIcon : BinaryDownloadHttpPost {
		private ReceiveGetShopIconCallback receiver = null;
		
		
		
		/// <summary>
		/// Success depends on the status code alone; a non-byte[] result reaches the callback as
		/// null even when success is true.
		/// </summary>
		protected override void Receive <ResultType> (HttpStatusCode statusCode, ResultType result, string message)
		{
			bool isSuccess           = (statusCode == HttpStatusCode.OK);
		
			receiver(isSuccess, statusCode, result as byte[]);
		}
	}
}
