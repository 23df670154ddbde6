/*
 * Posts to login/newAccountStamp with only the app version and hands the reply to the callback as
 * LoginStampData, built by LoginStampData.CreateLoginStampData. A non-200 status, null JSON or any
 * throw from that factory reports failure with null data.
 */
namespace MJM.Network.Login
{
	using System.Collections.Specialized;
	using System.Net;
	
	internal class RequestNewAccountStamp : JSONTextHttpPost
	{
		public RequestNewAccountStamp(ReceiveNewAccountStampCallback receiveCallback) : base("login/newAccountStamp", makeQuery())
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
			bool isSuccess = statusCode == HttpStatusCode.OK;
			LoginStampData data = null;

			if (isSuccess)
			{
				try
				{
					var jsonTable = JSONUtil.ToJSONObject(result.ToString());
					if (jsonTable == null)
					{
						isSuccess = false;
					}
					else
					{
						// Parsing is shared with RequestStamp; only the endpoint differs.
						data = LoginStampData.CreateLoginStampData(jsonTable);
					}
				}
				catch (System.Exception ex)
				{
					isSuccess = false;
				}
			}
			else
			{
				//不正な応答です
			}

			receiver.Invoke(isSuccess, statusCode, data);
		}

		ReceiveNewAccountStampCallback receiver;
	}
}
