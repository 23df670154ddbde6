using System;

using System.Net;

namespace MJM.Network.Account
{
	class RequestCheckNickname : JSONTextHttpPost
	{
		#region フィールド

		ReceiveCheckNicknameCallback receiver;
		#endregion

		#region 抽象メソッドの実装
		protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType receive, string message)
		{
			bool isSuccess = (statusCode == HttpStatusCode.OK);
			bool isValid = false;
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
						isValid = receiveJsonObject.GetBooleanFromJSON("is_valid");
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

			receiver(isSuccess, statusCode, isValid);
		}
		#endregion
	}
}
