/*
 * Asks the server whether a nickname is acceptable and hands the answer to a callback. The POST
 * starts in the base constructor. Receive later reports success (HTTP 200 and parseable JSON)
 * separately from the server's is_valid verdict.
 */
using System;

using System.Net;

namespace MJM.Network.Account
{
	class RequestCheckNickname : JSONTextHttpPost
	{
		#region フィールド

		ReceiveCheckNicknameCallback receiver;

		public RequestCheckNickname(string nickname, ReceiveCheckNicknameCallback receiveCallback)
			: base("account/checkNickname", new System.Collections.Specialized.NameValueCollection {
						{ "ver", PrjConfig.AppVersion },
						{ "nickname", nickname }
					})
		{
			receiver = receiveCallback;
		}
		#endregion

		#region 抽象メソッドの実装
		protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType receive, string message)
		{
			// isValid stays false whenever the call fails, so the callback must check isSuccess
			// before trusting it.
			bool isSuccess = (statusCode == HttpStatusCode.OK);
			bool isValid = false;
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
						isValid = JSONUtil.GetBooleanFromJSON(receiveJsonObject, "is_valid");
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
