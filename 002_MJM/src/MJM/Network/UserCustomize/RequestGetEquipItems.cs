/*
 * Fetches the user's equipped items from "user_customize/getEquipItems" together with a chara_id.
 * Receive keeps the converted entries whose ItemType passes TreasureUtil.IsTreasureWithItemHeader
 * and casts them to ItemHeader. It then reads chara_id as a CharacterType and hands both to the
 * callback.
 */
using System;
using System.Net;
using System.Collections;
using MJM.Network;
using MJM.Item;
using MJM.Network.Internal;
using System.Linq;
using MJM.Item.Treasure;


namespace MJM.Network.UserCustomize
{
    /// <summary>
	/// 装備品のリストを取得するリクエスト。
	/// </summary>
	class RequestGetEquipItems : JSONTextHttpPost
    {
        // 受取人
        private ReceiveGetEquipItemsCallback receiver;

        public RequestGetEquipItems(ReceiveGetEquipItemsCallback receiveCallback)
        	: base("user_customize/getEquipItems", new System.Collections.Specialized.NameValueCollection {
        			{ "ver", PrjConfig.AppVersion }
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
            ItemHeader[] itemArray = null;
            // CharacterType.Street is what the callback receives when the reply is unusable or
            // chara_id cannot be read.
            CharacterType charaId = CharacterType.Street;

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
                        // Entries that fail the filter are dropped before the cast. The whole
                        // pipeline runs inside ToArray, so a failed cast leaves itemArray null.
                        itemArray
                            = dataArray.Where(
                                    data => TreasureUtil.IsTreasureWithItemHeader(data.ItemType)
                                        == true)
                           .Select(data => (ItemHeader)data)
                           .ToArray();

                        // chara_id is read after the item array is built. A bad chara_id therefore
                        // leaves the items filled while success becomes false and charaId stays
                        // Street. A valid value such as 2.0 becomes (CharacterType)2 through the
                        // int cast.
                        charaId = (CharacterType)(int)JSONUtil.GetNumberFromJSON(ht, "chara_id");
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
            receiver(success, statusCode, charaId, itemArray);
        }
        #endregion
	}
}
