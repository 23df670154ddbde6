/*
 * Posts an error kind to login/recoverStatus and reports the parsed recovery status plus a
 * one-time key. On a 200 reply with readable JSON both fields are optional: a null status_code
 * gives Unknown and a null onetime_key gives an empty string. Only a non-200 status, null JSON or
 * a throw therefore marks failure.
 */
namespace MJM.Network.Login
{
	using System.Collections.Specialized;
	using System.Net;

	internal class RequestRecoverStatus : JSONTextHttpPost
	{
		public RequestRecoverStatus(string errorKind, ReceiveRecoverStatusCallback receiveCallback) : base("login/recoverStatus", makeQuery(errorKind))
		{
			receiver = receiveCallback;
		}

		private static NameValueCollection makeQuery(string errorKind)
		{
			var query = new NameValueCollection
			{
                { "ver",          PrjConfig.AppVersion },
				{ "error_kind",   errorKind            }
			};

			return query;
		}

		protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType result, string message)
		{
			bool isSuccess = statusCode == HttpStatusCode.OK;
			RecoverStatusCode statusCodeData = RecoverStatusCode.Unknown;
			string onetimeKey = string.Empty;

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
						statusCodeData = toRecoverStatusCode(JSONUtil.NoExeption.GetStringFromJSON(jsonTable, "status_code"));
						// The key is never null, so callers can test it with string.IsNullOrEmpty;
						// RequestPostLogin leaves an empty onetime_key out of its query.
						onetimeKey = JSONUtil.NoExeption.GetStringFromJSON(jsonTable,"onetime_key") ?? string.Empty;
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

			receiver.Invoke(isSuccess, statusCode, statusCodeData, onetimeKey);
		}

		static RecoverStatusCode toRecoverStatusCode(string statusCodeText)
		{
			if(string.IsNullOrEmpty(statusCodeText))
			{
				return RecoverStatusCode.Unknown;
			}
			try
			{
				return (RecoverStatusCode)System.Enum.Parse(typeof(RecoverStatusCode), statusCodeText);
			}
			catch
			{
				return RecoverStatusCode.Unknown;
			}
		}
		ReceiveRecoverStatusCallback receiver;
	}
}
