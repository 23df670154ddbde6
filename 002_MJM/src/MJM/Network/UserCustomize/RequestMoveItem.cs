/*
 * Moves an item between two storage locations through "user_customize/moveItem", sending the
 * source and destination location IDs and the item UID. Receive maps response_code onto
 * MoveItemResponseCode for the callback.
 */
using System;
using System.Net;
using System.Collections;
using MJM.Network;


namespace MJM.Network.UserCustomize
{
	/// <summary>
	/// Keeps the callback from construction until Receive hands it the success flag, the status and
	/// the MoveItemResponseCode.
	/// </summary>
	class RequestMoveItem : JSONTextHttpPost
	{
		//受取人。
		private ReceiveMoveItemCallback receiver;

		public RequestMoveItem(MJM.Item.ItemLocation src, MJM.Item.ItemLocation dst, ulong uid, ReceiveMoveItemCallback receiveCallback)
			: base("user_customize/moveItem", new System.Collections.Specialized.NameValueCollection {
						{ "ver", PrjConfig.AppVersion },
						{ "src", src.ID.ToString() },
						{ "dst", dst.ID.ToString() },
						{ "uid", uid.ToString() }
					})
		{
			receiver = receiveCallback;
		}


		#region HTTP-REQUEST internal
		/// <summary>
		/// 結果受信。
		/// </summary>
		/// <param name='statusCode'></param>
		/// <param name="result">レスポンスから生成したインスタンス。</param>
		/// <param name='message'>追加メッセージ。</param>
		protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType result, string message)
        {
			bool success =  statusCode == HttpStatusCode.OK;
            var responseCode = MoveItemResponseCode.Unknown;

			if(success)
			{
				try
				{
					Hashtable ht = JSONUtil.ToJSONObject(result.ToString());
					if(ht == null)
					{
						success = false;
					}
					else
					{
                        // A response_code that is no member name of the enum makes Enum.Parse
                        // throw. The catch reports this as failure, with the code left at Unknown.
                        responseCode = (MoveItemResponseCode)System.Enum.Parse(typeof(MoveItemResponseCode),
                            JSONUtil.GetStringFromJSON(ht, "response_code"));
                    }
				}
				catch(Exception e)
				{
					success = false;
				}
			}
            else
            {
            }
            receiver(success, statusCode, responseCode);
		}
		#endregion
	}
}
