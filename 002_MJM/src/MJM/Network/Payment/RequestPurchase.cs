/*
 * Posts an in-app purchase receipt to the payment/purchase endpoint and hands the parsed result to
 * a caller-supplied callback. The two constructors build different forms: one sends a numeric
 * payment and a payment_id from a tuple, the other sends a signature and a payment string. Receive
 * counts only HTTP 200 with a parsable JSON object as success.
 */
using JSONUtil = MJM.JSONUtil;
namespace MJM.Network.Payment {
	using System;
	using System.Net;
	using System.Collections;
	
	/// <summary> 課金商品購入等通知要求 </summary>
	class RequestPurchase : JSONTextHttpPost {
		private ReceivePurchaseCallback receiver = null;

		/// <summary>
		/// Item1 is sent as a decimal string under "payment" and Item2 as "payment_id"; no
		/// signature is sent.
		/// </summary>
		public RequestPurchase(MJM.InAppPurchase.Receipt receipt, string mjmID, Prj.Tuple<int, string> payment, ReceivePurchaseCallback receiveCallback)
			: base("payment/purchase", new System.Collections.Specialized.NameValueCollection {
						{ "ver", PrjConfig.AppVersion },
						{ "receipt", receipt.Data },
						{ "mjm_id", mjmID },
						{ "payment", payment.Item1.ToString() },
						{ "payment_id", payment.Item2 }
					})
		{
			receiver = receiveCallback;
		}

		/// <summary>
		/// This overload sends a signature and passes payment through unchanged, with no
		/// payment_id.
		/// </summary>
		public RequestPurchase(MJM.InAppPurchase.Receipt receipt, string signature, string mjmID, string payment, ReceivePurchaseCallback receiveCallback)
			: base("payment/purchase", new System.Collections.Specialized.NameValueCollection {
						{ "ver", PrjConfig.AppVersion },
						{ "receipt", receipt.Data },
						{ "signature", signature },
						{ "mjm_id", mjmID },
						{ "payment", payment }
					})
		{
			receiver = receiveCallback;
		}
		
		protected override void Receive <ResultType> (HttpStatusCode statusCode, ResultType result, string message)
		{
			bool success              = (statusCode == HttpStatusCode.OK);
			
			PurchaseStatusCode code   = PurchaseStatusCode.Unknown;
			int giveGold              = 0;
			int totalGold             = 0;
			
			if (success) {
				try {
					Hashtable json = JSONUtil.ToJSONObject(result.ToString());
					
					if (json == null) {
						success = false;
					} else {
						// status_code must name a PurchaseStatusCode member; otherwise the reply
						// fails with code Unknown and both gold amounts 0.
						code      = (PurchaseStatusCode) Enum.Parse(typeof(PurchaseStatusCode), JSONUtil.GetStringFromJSON(json, "status_code"));
						// If a gold key is missing, the code and any gold already read stay set
						// while success turns false.
						giveGold  = (int) JSONUtil.GetNumberFromJSON(json, "give_gold");
						totalGold = (int) JSONUtil.GetNumberFromJSON(json, "total_gold");
					}
				} catch (Exception) {
					success = false;
				}
			}
			
			// This runs after a failure too, so callers must check success first.
			receiver(success, statusCode, code, giveGold, totalGold);
		}
	}
}
