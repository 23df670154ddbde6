/*
 * Sends a payment amount for an age check and returns the server's numeric status as an
 * AgeVerificationResponseCode, along with an optional message.
 */
using JSONUtil = MJM.JSONUtil;
namespace MJM.Network.Payment {
	using System;
	using System.Collections;
	using System.Collections.Specialized;
	using System.Net;
	
	/// <summary> 年齢確認要求 </summary>
	class RequestAgeVerification : JSONTextHttpPost {
		/// <summary>
		/// makeQuery must be static because it runs inside the base-constructor argument, before
		/// the instance exists.
		/// </summary>
		public RequestAgeVerification(int payment, ReceiveAgeVerificationCallback receiveCallback) : base("payment/ageVerification", makeQuery(payment))
		{
			receiver = receiveCallback;
		}
		static private NameValueCollection makeQuery(int payment)
		{
			return new NameValueCollection {
				{"ver", PrjConfig.AppVersion},
				{"payment", payment.ToString()}
			};
		}
		
		private ReceiveAgeVerificationCallback receiver = null;
		
		protected override void Receive <T> (HttpStatusCode statusCode, T result, string message)
		{
			bool success = (statusCode == HttpStatusCode.OK);
			// UNREGISTERED is what the callback receives whenever the request fails or the reply
			// does not parse.
			AgeVerificationResponseCode response = AgeVerificationResponseCode.UNREGISTERED;
			string cause = null;
			
			if (success) {
				try {
					Hashtable json = JSONUtil.ToJSONObject(result.ToString());
					
					if (json == null) {
						success = false;
					} else {
						// The number is cast to the enum without a range check, so unknown values
						// pass through unnamed.
						response = (AgeVerificationResponseCode) ((int)JSONUtil.GetNumberFromJSON(json, "status"));
						cause = JSONUtil.NoExeption.GetStringFromJSON(json, "message");
					}
				} catch (Exception) {
					success = false;
				}
			}
			
			receiver(success, statusCode, response, cause);
		}
	}
}
