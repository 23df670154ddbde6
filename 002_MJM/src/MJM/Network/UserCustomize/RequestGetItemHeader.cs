/*
 * Looks up the header of one item by item ID through "user_customize/getItemHeader". The whole
 * reply object is converted into ITreasureData and then cast to ItemHeader. The callback receives
 * a nullable header, which is null on a failed parse, on a 404 and when the cast fails.
 */
using System;
using System.Net;
using System.Collections;
using System.Collections.Specialized;
using MJM.Network;
using MJM.Item;
using UnityEngine;


namespace MJM.Network.UserCustomize
{
    /// <summary>
    /// アイテムヘッダを取得するリクエスト。
    /// </summary>
	class RequestGetItemHeader : JSONTextHttpPost
    {
        // 受取人
        private ReceiveGetItemHeaderCallback receiver;

        /// <summary>
        ///  コンストラクタ。
        /// </summary>
        public RequestGetItemHeader(
            uint itemID,
            ReceiveGetItemHeaderCallback receiveCallback)
            : base(
                "user_customize/getItemHeader",
                makeQuery(itemID)
            )
        {
            this.receiver = receiveCallback;
        }

        /// <summary>
        /// クエリ生成。
        /// </summary>
        /// <returns>生成クエリ。</returns>
        private static NameValueCollection makeQuery(uint itemID)
        {
            NameValueCollection queries = new NameValueCollection()
            {
                {"ver", PrjConfig.AppVersion},
                {"item_id", itemID.ToString()}
            };
            return queries;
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
            // This remains null unless an OK reply yields a header that can be cast.
            ItemHeader? header = null;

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
                        ITreasureData treasureData 
                            = Internal.ItemHeaderReceiveUtil
                                .CreateTreasureDataFromJSONObject(ht);
                        // A failed cast is logged with Debug.LogError, but success stays true, so
                        // the callback can get success together with a null header.
                        try
                        {
                            header = (ItemHeader)treasureData;
                        }
                        catch
                        {
                            Debug.LogError("アイテムヘッダに変換不可能なアイテムが降ってきた");
                            header = null;
                        }
					}
				}
				catch(Exception e)
				{
					success = false;
				}
			}
            else if (statusCode == HttpStatusCode.NotFound)
            {
                // 404 -> アイテムが存在しない
            }
            // A 404 means the item does not exist: success is false and the header is null. The
            // caller can tell this case apart by the status code.
            receiver(success, statusCode, header);
		}
		#endregion
	}
}
