using System;

using System.Net;

namespace MJM.Network.Account
{
	class RequestCreatePlayData : JSONTextHttpPost
	{
		#region フィールド

		ReceiveCreatePlayDataCallback receiver;
		#endregion


		#region 抽象メソッドの実装
		protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType receive, string message)
		{
			bool isSuccess = (statusCode == HttpStatusCode.OK);
			bool isPlayDataCreated = false;// プレイデータが生成されたかを返すbool（プレイデータ生成に成功したのか判断に使う）
			bool isEnableFox = false;// キツネ年イベントが有効かを返すbool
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
						isPlayDataCreated = receiveJsonObject.GetBooleanFromJSON("is_success");
						bool? isEnableFoxCheck = JSONUtil.NoExeption.GetBooleanFromJSON(receiveJsonObject, "enable_fox");//キツネ年イベントの有効無効
						isEnableFox = isEnableFoxCheck.HasValue ? isEnableFoxCheck.Value : false;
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

			receiver(isSuccess, statusCode, isPlayDataCreated , isEnableFox);
		}
		#endregion

	}
}
