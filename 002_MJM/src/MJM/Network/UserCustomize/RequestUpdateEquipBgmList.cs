/*
 * Replaces the user's whole list of equipped BGM sets through "user_customize/updateEquipBgmList",
 * packing every set into one set_list string. Receive takes success from the reply's is_success
 * field and passes its msg text along.
 */
using System;
using System.Net;
using System.Collections;
using MJM.Network;
using MJM.Item;


namespace MJM.Network.UserCustomize
{
    /// <summary>
    /// ユーザーの装着BGMリスト更新リクエスト。
    /// </summary>
	class RequestUpdateEquipBgmList : JSONTextHttpPost
	{
		//受取人。
		private ReceiveUpdateEquipBgmListCallback receiver;

		/// <summary>
		/// Each set becomes "bgm,reach", and the sets are joined with ";". For example, sets (10,
		/// 20) and (11, 21) give "10,20;11,21", and an empty array gives an empty string. A null
		/// array makes Enumerable.Select throw before the request object exists.
		/// </summary>
		public RequestUpdateEquipBgmList(Sound.BgmSetList[] set_list, ReceiveUpdateEquipBgmListCallback receiveCallback)
			: base("user_customize/updateEquipBgmList", new System.Collections.Specialized.NameValueCollection {
						{ "ver", PrjConfig.AppVersion },
						{ "set_list", string.Join(";", System.Linq.Enumerable.Select(set_list, (list) => list.getItemID(Sound.BgmKind.BGM_DEFAULT) + "," + list.getItemID(Sound.BgmKind.REACH_DEFAULT))) }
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
            string errorMsg = string.Empty;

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
                        // An OK reply with is_success false reaches the callback as a failure,
                        // together with the server's msg.
                        success = JSONUtil.GetBooleanFromJSON(ht, "is_success");
                        errorMsg = JSONUtil.GetStringFromJSON(ht,"msg");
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
            receiver(success, statusCode, errorMsg);
		}
		#endregion
	}
}
