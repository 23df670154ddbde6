/*
 * Sends a keepalive/index post carrying only the app version and hands the raw HTTP status to the
 * callback. The body is not read, and no status, 401 included, changes what is reported.
 */
namespace MJM.Network.Keepalive
{
	using System.Collections.Specialized;
	using System.Net;

	internal class RequestIndex : TextHttpPost
	{
		public RequestIndex(ReceiveIndexCallback receiveCallback) : base("keepalive/index", makeQuery())
		{
			receiver = receiveCallback;
		}

		private static NameValueCollection makeQuery()
		{
			var query = new NameValueCollection
			{
				{ "ver", PrjConfig.AppVersion }
			};

			return query;
		}

		protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType result, string message)
		{
			if(statusCode != System.Net.HttpStatusCode.OK)
			{
				if(statusCode == System.Net.HttpStatusCode.Unauthorized) //401
				{
					//特に何もしない
				}
				else
				{
					//エラー
				}
			}

			receiver.Invoke(statusCode);
		}

		ReceiveIndexCallback receiver;
	}
}
