/*
 * Pages through the items stored in one location via "user_customize/getLocationItems", filtered
 * by item category and character type and sorted by the given ItemSort. Receive converts itemList
 * into ITreasureData entries and reads the server's totalCount. The callback gets the count and
 * the unfiltered entries.
 */
using System;
using System.Net;
using System.Collections;
using MJM.Network;
using MJM.Item;
using MJM.Network.Internal;


namespace MJM.Network.UserCustomize
{
    /// <summary>
	/// 保管場所のアイテムリストを取得するリクエスト。
	/// </summary>
	class RequestGetLocationItems : JSONTextHttpPost
    {
        // 受取人
        private ReceiveGetLocationItemsCallback receiver;

        /// <summary>
        /// index and count select the page. Sort key and order go as enum integers and the
        /// equip-priority flag goes through NetworkUtil.ToJsonBooleanString, so every argument
        /// except the callback ends up in the query as a string.
        /// </summary>
        public RequestGetLocationItems(MJM.Item.ItemLocation location, ItemCategory itemCategory, CharacterType charaType, int index, int count, MJM.Item.ItemSort itemSort, ReceiveGetLocationItemsCallback receiveCallback)
        	: base("user_customize/getLocationItems", new System.Collections.Specialized.NameValueCollection {
        			{ "ver", PrjConfig.AppVersion },
        			{ "location", location.ID.ToString() },
        			{ "item_category", ((int)itemCategory).ToString() },
        			{ "character_type", ((int)charaType).ToString() },
        			{ "index", index.ToString() },
        			{ "count", count.ToString() },
        			{ "sort_key", ((int)itemSort.Key).ToString() }, { "order", ((int)itemSort.Order).ToString() }, { "priority_equip", NetworkUtil.ToJsonBooleanString(itemSort.PriorityEquip) }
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
            // On a non-OK status or an unreadable body, this stays null and totalCount stays 0.
            ITreasureData[] dataArray = null;
            int totalCount = 0;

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
                        ArrayList treasureDataListJSON 
                            = JSONUtil.GetArrayFromJSON(ht, "itemList");
                        dataArray 
                            = ItemHeaderReceiveUtil
                                .CreateTreasureDataArrayFromJSONObjectArray(
                                    treasureDataListJSON);
                        // totalCount is read even when the conversion returned null, so a null
                        // array can arrive with a nonzero count and success false.
                        totalCount = (int)JSONUtil.GetNumberFromJSON(ht, "totalCount");

                        // A null conversion result counts as failure, so a true success flag comes
                        // only with a non-null array.
                        if (dataArray == null)
                        {
                            success = false;
                        }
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
            receiver(success, statusCode, totalCount, dataArray);
        }
        #endregion
	}
}
