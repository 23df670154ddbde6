/*
 * Fetches the in-app purchase product list and turns each entry's product_id and give_gold into a
 * ProductID, which it passes to the callback. The callback always gets an array.
 */
using JSONUtil = MJM.JSONUtil;
namespace MJM.Network.Payment {
	using System;
	using System.Net;
	using System.Collections;
	using System.Collections.Generic;
	using MJM.InAppPurchase;
	
	/// <summary> 課金商品一覧取得要求 </summary>
	internal class RequestProductList : JSONTextHttpPost {
		private ReceiveProductListCallback receiver = null;

		public RequestProductList(ReceiveProductListCallback receiveCallback)
			: base("payment/productList", new System.Collections.Specialized.NameValueCollection {
						{ "ver", PrjConfig.AppVersion }
					})
		{
			receiver = receiveCallback;
		}
		
		
		protected override void Receive <ResultType> (HttpStatusCode statusCode, ResultType result, string message)
		{
			bool success                   = (statusCode == HttpStatusCode.OK);
			// The list exists before parsing, so entries added before an exception are kept and a
			// failed result can carry a partial list.
			List <ProductID> productIDList = new List <ProductID> ();
			
			if (success) {
				try {
					Hashtable  json                = JSONUtil.ToJSONObject(result.ToString());
					
					if (json == null) {
						success = false;
					} else {
						ArrayList  jsonProductList = JSONUtil.GetArrayFromJSON(json, "product_list");
						
						// The foreach casts each element to Hashtable. An element of another type
						// throws and fails the whole reply, where the other list parsers skip such
						// elements.
						foreach (Hashtable jsonProduct in jsonProductList) {
							string productID  = JSONUtil.GetStringFromJSON(jsonProduct, "product_id");
							int    giveGold   = (int) JSONUtil.GetNumberFromJSON(jsonProduct, "give_gold");
							
							
							productIDList.Add(new ProductID(productID, giveGold));
						}
					}
				} catch (Exception) {
					success = false;
				}
			}
			
			receiver(success, statusCode, productIDList.ToArray());
		}
	}
}
