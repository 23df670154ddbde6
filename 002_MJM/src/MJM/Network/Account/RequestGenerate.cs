using System;

using System.Net;

namespace MJM.Network.Account
{
	class RequestGenerate : JSONTextHttpPost
	{
		#region フィールド

		ReceiveGenerateCallback receiver;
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
					var receiveJsonObject = receive.ToString().ToJSONObject();
					if (receiveJsonObject == null)
					{
						isSuccess = false;
					}
					else
					{
						mjm_id = receiveJsonObject.GetStringFromJSON("mjm_id");
						password = receiveJsonObject.GetStringFromJSON("password");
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

			receiver(isSuccess, statusCode, mjm_id, password);
		}
		#endregion
	}
}
