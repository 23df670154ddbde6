/*
 * Discards an item held in a given storage location through "user_customize/discardItem", sending
 * the location's ID and the item UID. Receive maps the reply's response_code string onto
 * DiscardItemResponseCode. It hands that code to the callback with the success flag and the
 * status.
 */
using System;
using System.Net;
using System.Collections;
using System.Collections.Specialized;
using MJM.Network;
using MJM.Item;


namespace MJM.Network.UserCustomize
{
    /// <summary>
    /// アイテムを破棄するリクエスト。
    /// </summary>
    class RequestDiscardItem : JSONTextHttpPost
    {
        //受取人。
        private ReceiveDiscardItemCallback receiver;


        /// <summary>
        ///  コンストラクタ。
        /// </summary>
        public RequestDiscardItem(
			ItemLocation itemLocation,
			ulong uid,
			ReceiveDiscardItemCallback receiveCallback)
            : base(
                "user_customize/discardItem", 
                makeQuery(
                    itemLocation,
					uid)
			)
		{
			this.receiver = receiveCallback;
		}


		/// <summary>
		/// クエリ生成。
		/// </summary>
		/// <returns>生成クエリ。</returns>
		private static NameValueCollection makeQuery(
			ItemLocation itemLocation,
			ulong uid)
		{
            // src_location_id is read from itemLocation.ID while the constructor's base arguments
            // are evaluated, so a null location throws before the request object exists.
            NameValueCollection queries = new NameValueCollection()
			{
				{"ver", PrjConfig.AppVersion},
				{"src_location_id", itemLocation.ID.ToString()},
				{"uitem_uid", uid.ToString()}
			};
			return queries;
		}


		/// <summary>
		/// 結果受信。
		/// </summary>
		/// <param name='statusCode'></param>
		/// <param name="result">レスポンスから生成したインスタンス。</param>
		/// <param name='message'>追加メッセージ。</param>
		protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType result, string message)
        {
			bool success =  statusCode == HttpStatusCode.OK;
            var responseCode = DiscardItemResponseCode.Unknown;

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
                        // A response_code that matches no enum member name makes Enum.Parse throw.
                        // The catch below then reports failure, and the code stays Unknown.
                        responseCode = (DiscardItemResponseCode)System.Enum.Parse(typeof(DiscardItemResponseCode),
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
	}
}
