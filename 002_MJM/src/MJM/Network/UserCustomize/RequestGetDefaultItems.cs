/*
 * Requests the default item set for one character type from "user_customize/getDefaultItems" and
 * returns it as an ItemHeader array. Receive converts the reply's itemList into ITreasureData
 * entries with ItemHeaderReceiveUtil. It keeps only the entries whose ItemType passes
 * TreasureUtil.IsTreasureWithItemHeader and casts them to ItemHeader.
 */
using System;
using System.Net;
using System.Collections;
using MJM.Network;
using MJM.Item;
using System.Linq;
using MJM.Network.Internal;
using MJM.Item.Treasure;


namespace MJM.Network.UserCustomize
{
    /// <summary>
	/// 標準装備のアイテムリストを取得するリクエスト。
	/// </summary>
	class RequestGetDefaultItems : JSONTextHttpPost
    {
        // 受取人
        private ReceiveGetDefaultItemsCallback receiver;

        /// <summary>
        /// The character type is sent as its integer enum value.
        /// </summary>
        public RequestGetDefaultItems(CharacterType characterType, ReceiveGetDefaultItemsCallback receiveCallback)
        	: base("user_customize/getDefaultItems", new System.Collections.Specialized.NameValueCollection {
        			{ "ver", PrjConfig.AppVersion },
        			{ "character_type", ((int)characterType).ToString() }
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
            bool success = statusCode == HttpStatusCode.OK;
            // This stays null unless the whole parse succeeds, so callers receive null on any
            // failure.
            ItemHeader[] itemArray = null;

            if (success)
            {
                try
                {
                    Hashtable ht = JSONUtil.ToJSONObject(result.ToString());
                    if (ht == null)
                    {
                        success = false;
                    }
                    else
                    {
                        ArrayList itemListJSON
                            = JSONUtil.GetArrayFromJSON(ht, "itemList");
                        ITreasureData[] dataArray
                            = ItemHeaderReceiveUtil
                                .CreateTreasureDataArrayFromJSONObjectArray(
                                    itemListJSON);
                       
                        // Where and Select run only when ToArray enumerates them, so entries that
                        // fail the filter are dropped there. A kept entry that cannot be cast to
                        // ItemHeader throws, and the assignment never happens, which turns the
                        // whole reply into a failure.
                        itemArray 
                            = dataArray.Where(
                                    data => TreasureUtil.IsTreasureWithItemHeader(data.ItemType) 
                                        == true)
                            .Select(data => (ItemHeader)data)
                            .ToArray();
                    }
                }
                catch (Exception e)
                {
                    success = false;
                }
            }
            else
            {
            }
            receiver(success, statusCode, itemArray);
        }
        #endregion
	}
}
