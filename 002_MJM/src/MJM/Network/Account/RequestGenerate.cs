/*
 * Requests a new account from the server, identified by a device key generated from a UUID, and
 * passes the returned mjm_id and password to a callback. Both strings stay null if the status is
 * not 200, the body is not JSON, or reading either key throws.
 */
using System;

using System.Net;

namespace MJM.Network.Account
{
	class RequestGenerate : JSONTextHttpPost
	{
		#region フィールド

		ReceiveGenerateCallback receiver;

		public RequestGenerate(ReceiveGenerateCallback receiveCallback)
			: base("account/generate", new System.Collections.Specialized.NameValueCollection {
						{ "ver", PrjConfig.AppVersion },
						{ "device_key", DeviceKeyGenerator.GenerateFromUUID() }
					})
		{
			receiver = receiveCallback;
		}
		#endregion



		#region 抽象メソッドの実装
		protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType receive, string message)
		{
			bool isSuccess = (statusCode == HttpStatusCode.OK);

			string mjm_id = null;
			string password = null;
			if (isSuccess)
			{
				try
				{
					var receiveJsonObject = JSONUtil.ToJSONObject(receive.ToString());
					if (receiveJsonObject == null)
					{
						isSuccess = false;
					}
					else
					{
						mjm_id = JSONUtil.GetStringFromJSON(receiveJsonObject, "mjm_id");
						password = JSONUtil.GetStringFromJSON(receiveJsonObject, "password");
					}
				}
				catch (Exception)
				{
					isSuccess = false;
				}
			}
			else
			{
			}

			// The callback runs once per Receive, and isSuccess tells whether the two strings can
			// be used.
			receiver(isSuccess, statusCode, mjm_id, password);
		}
		#endregion
	}
}
