/*
 * Sends a medal exchange purchase for one shop and a set of item IDs, then turns the JSON reply
 * into one call of the stored callback. The constructor builds the form fields, and Receive
 * handles whatever status and body come back. On HTTP 200 the reply's response_code decides the
 * branch. SUCCESS reads the medal counts before and after payment and the bought items. Any other
 * code maps the "cause" text onto BuyErrorReason. The callback is called on every path, with
 * defaults for whatever was not parsed.
 */
using JSONUtil = MJM.JSONUtil;
namespace MJM.Network.MedalExchange {
	using System;
	using System.Net;
	using System.Collections;
	using System.Collections.Generic;
	
	using MJM.Item;
	using MJM.Network.Internal;
	
	/// <summary> メダル交換所商品購入要求 </summary>
	internal class RequestBuyItem : JSONTextHttpPost {
		private ReceiveBuyItemCallback receiver = null;

		/// <summary>
		/// item_ids is the IDs joined with commas, e.g. 3, 7 and 12 become "3,7,12"; an empty
		/// sequence sends an empty string.
		/// </summary>
		public RequestBuyItem(ShopData shop, System.Collections.Generic.IEnumerable<uint> masterIDs, string exchangeToken, ReceiveBuyItemCallback receiveCallback)
			: base("medal_exchange/buyItem", new System.Collections.Specialized.NameValueCollection {
						{ "ver", PrjConfig.AppVersion },
						{ "shop_id", shop.ShopID.ToString() },
						{ "shop_hash", shop.Hash },
						{ "item_ids", string.Join(",", masterIDs) },
						{ "exchange_token", exchangeToken }
					})
		{
			receiver = receiveCallback;
		}
		
		
		protected override void Receive <ResultType> (HttpStatusCode statusCode, ResultType result, string message)
		{
			// Only 200 counts as success; any other status skips parsing and the callback gets the
			// defaults below.
			bool success          = (statusCode == HttpStatusCode.OK);
			
			BuyResponseCode code  = BuyResponseCode.Unknown;
			BuyErrorReason  reason= BuyErrorReason.Unknown;
			// These zero-argument prices are what the callback receives for both before and after
			// unless the reply is SUCCESS and parses fully.
			MedalExchangeShopPrice before = new MedalExchangeShopPrice(), after = new MedalExchangeShopPrice();
			ITreasureData[] itemList = null;
			
			if (success) {
				try {
					Hashtable json = JSONUtil.ToJSONObject(result.ToString());
					
					if (json == null) {
						success = false;
					} else {
						// Enum.Parse throws on a name that is not a BuyResponseCode member, and
						// the catch below then reports failure.
						code = (BuyResponseCode) Enum.Parse(typeof(BuyResponseCode), JSONUtil.GetStringFromJSON(json, "response_code"));
						if (code == BuyResponseCode.SUCCESS) {
							// 支払い前のメダル枚数。
							before = new MedalExchangeShopPrice((int) JSONUtil.GetNumberFromJSON(json, "before_bronze_medal"),
															    (int) JSONUtil.GetNumberFromJSON(json, "before_silver_medal"),
															    (int) JSONUtil.GetNumberFromJSON(json, "before_gold_medal"));
							
							// 支払い後のメダル枚数。
							after = new MedalExchangeShopPrice( (int) JSONUtil.GetNumberFromJSON(json, "after_bronze_medal"),
															    (int) JSONUtil.GetNumberFromJSON(json, "after_silver_medal"),
															    (int) JSONUtil.GetNumberFromJSON(json, "after_gold_medal"));
							
							ArrayList itemDataArray = JSONUtil.GetArrayFromJSON(json, "item_list");
							
							// Without an item_list array, itemList stays null and the callback
							// receives null rather than an empty array.
							if (itemDataArray != null) {
								List <ITreasureData> itemDataList = new List <ITreasureData> ();
								
								foreach (var jsonElem in itemDataArray) {
									var itemData = jsonElem as Hashtable;
									
									if (itemData != null) {
										// itemDataからアイテム情報を作る。
										ITreasureData item = ItemHeaderReceiveUtil.CreateTreasureDataFromJSONObject(itemData);
										
										// 生成に失敗したものは配列に入れない。
										if (item != null)
											itemDataList.Add(item);
									}
								}

								itemList = itemDataList.ToArray();
							}
						} else {
							string reasonStr = JSONUtil.NoExeption.GetStringFromJSON(json, "cause") ?? string.Empty;
							
							// Spaces become underscores so the cause can match an enum member
							// name, e.g. "a b" is looked up as a_b. A missing cause becomes an
							// empty string, which Enum.Parse rejects, so that case ends in the
							// catch.
							reasonStr = reasonStr.Replace(' ', '_');
							
							reason = (BuyErrorReason) Enum.Parse(typeof(BuyErrorReason), reasonStr);
						}
					}
				} catch (Exception) {
					// code may already hold SUCCESS when a later read throws, so the callback can
					// see a SUCCESS code together with success false.
					success = false;
				}
			}
			
			// フィールドに入れたままにしておくとメモリを無駄に使い、古い情報が残る可能性もあるため、解放もかねて引数に渡しちゃう。
			receiver(success, statusCode, code, reason, itemList,
			         before[MedalKind.Bronze], before[MedalKind.Silver], before[MedalKind.Gold],
			         after [MedalKind.Bronze], after [MedalKind.Silver], after [MedalKind.Gold]);
		}
	}
}
