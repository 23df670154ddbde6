/*
 * Posts the licence agreement key under otp to login/licenseAgreement2 and reports whether the
 * call succeeded, along with the parsed status code. A 200 reply whose JSON cannot be read counts
 * as a failure. A status_code that is absent or not a known name still succeeds but reports
 * Unknown.
 */
namespace MJM.Network.Login
{
	using System.Collections.Specialized;
	using System.Net;

	internal class RequestLicenseAgreement : JSONTextHttpPost
	{
		public RequestLicenseAgreement(string licenseAgreeKey, ReceiveLicenseAgreementCallback receiveCallback) : base("login/licenseAgreement2", makeQuery(licenseAgreeKey))
		{
			receiver = receiveCallback;
		}

		private static NameValueCollection makeQuery(string licenseAgreeKey)
		{
			var query = new NameValueCollection
			{
                { "ver",          PrjConfig.AppVersion  },
				{ "otp",          licenseAgreeKey       }
			};

			return query;
		}

		protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType result, string message)
		{
			bool isSuccess = statusCode == HttpStatusCode.OK;
			LicenseAgreementStatusCode statusCodeData = LicenseAgreementStatusCode.Unknown;

			if ( isSuccess )
			{
				try
				{
					var jsonTable = JSONUtil.ToJSONObject(result.ToString());
					if(jsonTable == null)
					{
						isSuccess = false;
					}
					else
					{
						statusCodeData = toLicenseAgreementStatusCode(JSONUtil.NoExeption.GetStringFromJSON(jsonTable, "status_code"));
					}
				}
				catch(System.Exception ex)
				{
					isSuccess = false;
				}
			}
			else
			{
				//不正な応答です
			}

			receiver.Invoke(isSuccess, statusCode, statusCodeData);
		}

		static LicenseAgreementStatusCode toLicenseAgreementStatusCode(string statusCodeText)
		{
			// Null or empty text returns Unknown without calling Enum.Parse; any other name that
			// is not a member also gives Unknown through the catch.
			if(string.IsNullOrEmpty(statusCodeText))
			{
				return LicenseAgreementStatusCode.Unknown;
			}
			try
			{
				return (LicenseAgreementStatusCode)System.Enum.Parse(typeof(LicenseAgreementStatusCode), statusCodeText);
			}
			catch
			{
				return LicenseAgreementStatusCode.Unknown;
			}
		}
		ReceiveLicenseAgreementCallback receiver;
	}
}
