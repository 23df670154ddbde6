/*
 * Updates one equipped BGM set through "user_customize/updateEquipBgm", sending the list ID and
 * the item IDs for the default BGM and the reach BGM. Receive passes the callback a success flag
 * and the server's msg text.
 */
using System;
using System.Net;
using System.Collections;
using MJM.Network;
using MJM.Item;


namespace MJM.Network.UserCustomize
{
    /// <summary>
    /// 装着BGM更新リクエスト。
    /// </summary>
	class RequestUpdateEquipBgm : JSONTextHttpPost
	{
        //受取人。
		private ReceiveUpdateEquipBgmCallback receiver;

		/// <summary>
		/// All three IDs are sent as decimal strings.
		/// </summary>
		public RequestUpdateEquipBgm(uint list_id, uint bgm_default_item_id, uint reach_default_item_id, ReceiveUpdateEquipBgmCallback receiveCallback)
			: base("user_customize/updateEquipBgm", new System.Collections.Specialized.NameValueCollection {
						{ "ver", PrjConfig.AppVersion },
						{ "list_id", list_id.ToString() },
						{ "bgm_default_item_id", bgm_default_item_id.ToString() },
						{ "reach_default_item_id", reach_default_item_id.ToString() }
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
            // This stays empty when the status is not OK or the body does not parse.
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
                        // An OK status with is_success false is a refused update; msg gives the reason.
                        success = JSONUtil.GetBooleanFromJSON(ht, "is_success");
                        // msg is read after is_success. If reading is_success throws, the catch
                        // sets success to false and errorMsg stays empty.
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
