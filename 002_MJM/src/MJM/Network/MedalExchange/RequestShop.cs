/*
 * Requests the list of exchange shops and turns each shop_list entry into a ShopData with ID,
 * name, type, currency, URL and hash. The ShopData it produces supplies the shop_id and shop_hash
 * that the buy and index requests send. The callback always gets an array, empty on failure.
 */
using JSONUtil = MJM.JSONUtil;
namespace MJM.Network.MedalExchange {
	using System;
	using System.Net;
	using System.Collections;
	using System.Collections.Generic;
	
	using MJM.Item;
	
	/// <summary> 交換ショップ一覧取得要求 </summary>
	internal class RequestShop : JSONTextHttpPost {
		private ReceiveShopCallback receiver = null;

		public RequestShop(ReceiveShopCallback receiveCallback)
			: base("medal_exchange/shop", new System.Collections.Specialized.NameValueCollection {
						{ "ver", PrjConfig.AppVersion }
					})
		{
			receiver = receiveCallback;
		}
		
		
		
		protected override void Receive <ResultType> (HttpStatusCode statusCode, ResultType result, string message)
		{
			bool success = (statusCode == HttpStatusCode.OK);
			ShopData[] shops = null;
			
			if (success) {
				try {
					Hashtable jsonShopList = JSONUtil.ToJSONObject(result.ToString());
					
					if (jsonShopList == null) {
						success = false;
					} else {
						int listCount       = (int) JSONUtil.GetNumberFromJSON (jsonShopList, "list_size");
						ArrayList jsonShops = JSONUtil.GetArrayFromJSON       (jsonShopList, "shop_list");
						
						List <ShopData> shopList = new List <ShopData> ();
						
						// A missing shop_list makes this foreach throw, which the catch reports as
						// failure; elements that are not tables are skipped.
						foreach (var jsonElem in jsonShops) {
							Hashtable jsonShop = jsonElem as Hashtable;
							
							if (jsonShop != null) {
								uint shopID          = (uint) JSONUtil.GetNumberFromJSON (jsonShop, "shop_id");
								string shopName      =        JSONUtil.GetStringFromJSON (jsonShop, "shop_name");
								// The numbers are cast straight to the enums, so an unlisted value
								// produces an enum value with no named member instead of an error.
								ShopType shopType    =  (ShopType) JSONUtil.GetNumberFromJSON (jsonShop, "shop_type");
								ShopCurrency currency= (ShopCurrency) JSONUtil.GetNumberFromJSON (jsonShop, "shop_currency");
								string shopURL       =        JSONUtil.GetStringFromJSON (jsonShop, "shop_url");
								string shopHash      =        JSONUtil.GetStringFromJSON (jsonShop, "shop_hash");
								
								shopList.Add(new ShopData(shopID, shopName, shopType, currency, shopURL, shopHash));
							}
						}
						
						shops = shopList.ToArray();
					}
				} catch (Exception) {
					success = false;
				}
			}
			
			receiver(success, statusCode, shops??(new ShopData[0]));
		}
	}
}
