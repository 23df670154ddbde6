/*
 * Fetches one page of a medal exchange shop's products, filtered by item category and character
 * type, starting at index and limited to count. It also sends a sort key, an order and an
 * equip-priority flag. Receive reads totalCount, a token and itemList. Each table entry becomes a
 * MedalExchangeShopProduct built from its medal_price and item_data. The callback always receives
 * an array, which is empty when the request or parsing fails.
 */
using JSONUtil = MJM.JSONUtil;
namespace MJM.Network.MedalExchange {
	using System;
	using System.Net;
	using System.Collections;
	using System.Collections.Generic;
	
	using MJM.Item;
	using MJM.Network.Internal;
	
	/// <summary> メダル交換所商品の一覧取得要求 </summary>
	internal class RequestIndex : JSONTextHttpPost {
		private ReceiveIndexCallback receiver = null;

		public RequestIndex(ShopData shop, ItemCategory itemCategory, CharacterType charaType, int index, int count, MJM.Item.ItemSort itemSort, ReceiveIndexCallback receiveCallback)
			: base("medal_exchange/index", new System.Collections.Specialized.NameValueCollection {
						{ "ver", PrjConfig.AppVersion },
						{ "shop_id", shop.ShopID.ToString() },
						{ "shop_hash", shop.Hash },
						{ "item_category", ((int)itemCategory).ToString() },
						{ "character_type", ((int)charaType).ToString() },
						{ "index", index.ToString() },
						{ "count", count.ToString() },
						{ "sort_key", ((int)itemSort.Key).ToString() }, { "order", ((int)itemSort.Order).ToString() }, { "priority_equip", NetworkUtil.ToJsonBooleanString(itemSort.PriorityEquip) }
					})
		{
			receiver = receiveCallback;
		}
		
		
		
		protected override void Receive <ResultType> (HttpStatusCode statusCode, ResultType result, string message)
		{
			bool success = (statusCode == HttpStatusCode.OK);
			
			int totalCount                       = 0;
			MedalExchangeShopProduct[] shopItems = null;
			
			string token                         = null;
			
			if (success) {
				try {
					Hashtable jsonShopIndex = JSONUtil.ToJSONObject(result.ToString());
					
					if (jsonShopIndex == null) {
						success = false;
					} else {
						// totalCount is passed on as the server sent it and is never compared with
						// the number of entries parsed below.
						totalCount = (int)JSONUtil.GetNumberFromJSON(jsonShopIndex, "totalCount");
						token      =       JSONUtil.GetStringFromJSON(jsonShopIndex, "token");
						ArrayList itemList = JSONUtil.GetArrayFromJSON(jsonShopIndex, "itemList");
						
						List <MedalExchangeShopProduct> shopItemList = new List<MedalExchangeShopProduct>();
						
						// If itemList is missing, the foreach over null throws and the catch turns
						// the whole reply into a failure. Elements that are not tables are
						// skipped.
						foreach (var jsonElem in itemList) {
							Hashtable itemData = jsonElem as Hashtable;
							
							if (itemData != null) {
								// 料金情報
								Hashtable jsonMedal     = JSONUtil.GetTableFromJSON(itemData, "medal_price");
								MedalExchangeShopPrice price = new MedalExchangeShopPrice((int) JSONUtil.GetNumberFromJSON(jsonMedal, "bronze_medal"),
								                                          (int) JSONUtil.GetNumberFromJSON(jsonMedal, "silver_medal"),
								                                          (int) JSONUtil.GetNumberFromJSON(jsonMedal, "gold_medal"));
								
								// 商品情報
								Hashtable jsonItemData = JSONUtil.GetTableFromJSON(itemData, "item_data");
								// A null treasure is still wrapped and added here, whereas the
								// purchase reply drops items it could not build.
								ITreasureData treasure = ItemHeaderReceiveUtil.CreateTreasureDataFromJSONObject(jsonItemData);
								
								shopItemList.Add(new MedalExchangeShopProduct(price, treasure));
							}
						}
						
						shopItems = shopItemList.ToArray();
					}
				} catch (Exception) {
					// shopItems is assigned only after the loop, so an exception leaves it null,
					// while totalCount and token may already hold parsed values.
					success = false;
				}
			}
			
			// 指定した数の配列を生成しないと、nullを返す可能性もある。
			receiver(success, statusCode, totalCount, shopItems??new MedalExchangeShopProduct[0], token);
		}
	}
}
