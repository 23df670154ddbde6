/*
 * Requests the payment status and reports a boolean status together with a CampaignStatus parsed
 * by name from the reply.
 */
using JSONUtil = MJM.JSONUtil;
namespace MJM.Network.Payment {
	using System;
	using System.Collections.Specialized;
	using System.Net;
	using System.Collections;
	
	/// <summary> 課金ステータス取得要求 </summary>
	class RequestStatus : JSONTextHttpPost {
	
		/// <summary>
		/// makeQuery is static because it is evaluated as the base-constructor argument, before the
		/// instance exists.
		/// </summary>
		public RequestStatus(ReceiveStatusCallback receiveCallback) : base("payment/status", makeQuery())
		{
			receiver = receiveCallback;
		}
		static private NameValueCollection makeQuery()
		{
			return new NameValueCollection {
				{"ver", PrjConfig.AppVersion}
			};
		}
	
		
		private ReceiveStatusCallback receiver = null;
		
		protected override void Receive <ResultType> (HttpStatusCode statusCode, ResultType result, string message)
		{
			bool success = (statusCode == HttpStatusCode.OK);
			bool status  = false;
			CampaignStatus campaignStatus = CampaignStatus.Unknown;
			
			if (success) {
				try {
					Hashtable json = JSONUtil.ToJSONObject(result.ToString());
					
					if (json == null) {
						success = false;
					} else {
						status = JSONUtil.GetBooleanFromJSON(json, "status");
						string csStr = JSONUtil.NoExeption.GetStringFromJSON(json, "campaign_status");
						// campaign_status is optional: when it is missing or empty, the value
						// stays Unknown and the request still succeeds.
						if(!string.IsNullOrEmpty(csStr))
						{
							try
							{
								// The inner catch keeps an unrecognised campaign name at Unknown
								// without failing the request, unlike the purchase reply's cause
								// parsing.
								campaignStatus = (CampaignStatus)Enum.Parse(typeof(CampaignStatus), csStr);
							}
							catch { }
						}
					}
				} catch (Exception) {
					success = false;
				}
			}
			
			receiver(success, statusCode, status, campaignStatus);
		}
	}
}
