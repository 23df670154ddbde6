/*
 * Fetches one page of the user's card items from "user_customize/getCardItems". createQuery
 * encodes paging, the sort settings and the optional initial and current equipped card UIDs.
 * Receive reads the total count, an exist_used flag and the equipped card UID. It wraps each
 * returned card header in a CardBinderCardItem that records whether it is the equipped card. The
 * callback gets the wrapped items as an array, the exist_used flag and the total count.
 */
using System;
using System.Net;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using MJM.Network;
using MJM.CardItem;
using MJM.Network.Internal;


namespace MJM.Network.UserCustomize
{
    /// <summary>
    /// カードアイテム一覧を取得するリクエスト。
    /// </summary>
    class RequestGetCardItems : JSONTextHttpPost
    {
        //受取人。
        private ReceiveGetCardItemsCallback receiver;


		/// <summary>
		///  コンストラクタ。
		/// </summary>
		/// <param name="offset">取得開始offset</param>
		/// <param name="count">取得カード数</param>
		/// <param name="itemSort">アイテム整列情報</param>
		/// <param name="initialEquipCard">初期装着カードヘッダ</param>
		/// <param name="currentEquipCard">現在装着されているカードヘッダ</param>
		/// <param name="receiveCallback">結果受取コールバック</param>
		public RequestGetCardItems(
            int offset,
            int count,
            MJM.Item.ItemSort itemSort,
            CardItemHeader initialEquipCard,
            CardItemHeader currentEquipCard,
			ReceiveGetCardItemsCallback receiveCallback)
            : base(
                "user_customize/getCardItems", 
                createQuery(
                    offset, 
                    count, 
                    itemSort, 
                    initialEquipCard, 
                    currentEquipCard))
		{
			this.receiver = receiveCallback;
		}


		/// <summary>
		/// クエリ生成。
		/// </summary>
		/// <returns>生成クエリ。</returns>
        private static NameValueCollection createQuery(
            int offset, 
            int count, 
            MJM.Item.ItemSort itemSort, 
            CardItemHeader initialEquipCard, 
            CardItemHeader currentEquipCard)
		{
            // The page size is sent under "max". The sort key and order go as their enum integer
            // values, and the priority flag goes through NetworkUtil.ToJsonBooleanString.
            NameValueCollection queries 
                = new NameValueCollection()
                {
                    {"ver", PrjConfig.AppVersion},
                    {"offset", offset.ToString()},
                    {"max", count.ToString()},
                    {"sort_key", ((int)itemSort.Key).ToString()},
                    {"order", ((int)itemSort.Order).ToString()},
                    {"priority_equip", NetworkUtil.ToJsonBooleanString(itemSort.PriorityEquip)}
                };
            // Each equipped card UID is added only when its header is non-null, so in that case
            // the key is absent from the query rather than empty.
            if (initialEquipCard != null)
            {
                queries.Add("initial_equip_card_uid", initialEquipCard.UCardUID.ToString());
            }
            if (currentEquipCard != null)
            {
                queries.Add("current_equip_card_uid", currentEquipCard.UCardUID.ToString());
            }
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
            List<CardBinderCardItem> itemList = new List<CardBinderCardItem>();
            bool existUsed = false;
            int totalCount = 0;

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
                        // 使用中のカードが存在するか
                        existUsed = JSONUtil.GetBooleanFromJSON(ht, "exist_used");
                        // 総数
                        totalCount = (int)JSONUtil.GetNumberFromJSON(ht, "totalCount");
                        // The UID arrives as a JSON number and is cast from double to ulong for
                        // the comparison in the loop.
                        ulong equipCardUID = (ulong)JSONUtil.GetNumberFromJSON(ht, "equip_card_uid");

                        ArrayList itemListJSON
                            = JSONUtil.GetArrayFromJSON(ht, "itemList");
                        // A null itemList leaves the list empty without failing. Each element must
                        // be a JSON object, because the foreach casts it to Hashtable and any
                        // other type throws into the catch.
                        if(itemListJSON != null){
                            foreach (Hashtable jsonCardItem in itemListJSON)
                            {
                                var cardItem = CardDataReceiveUtil.CreateCardItemHeaderFromCardDataJSONObject(jsonCardItem, null);
                                // The first flag marks the equipped card, and the second is set
                                // only when exist_used is also true. For example, with
                                // equip_card_uid 42 and cards 41 and 42, only card 42 is marked,
                                // and its second flag follows exist_used.
                                bool isEquip = cardItem.UCardUID == equipCardUID;
                                itemList.Add(new CardBinderCardItem(isEquip, existUsed && isEquip, cardItem));
                            }
                        }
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
            // If parsing fails partway, the items already added are still passed on, along with
            // success = false.
            receiver(success, statusCode, itemList.ToArray(), existUsed, totalCount);
		}
	}
}
