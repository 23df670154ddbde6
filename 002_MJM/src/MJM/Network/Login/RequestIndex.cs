/*
 * Posts login credentials with a device key and pending Sphingo error numbers, sending the saved
 * safety-logout log as the binary body, and reports the parsed login reply to a callback. The
 * constructor's makeQuery marks the error list as prepared for upload. Receive then either clears
 * it and saves when the login status is OK, or restores it for a later attempt. The id is kept in
 * loginID so that both steps address the same entry.
 */
namespace MJM.Network.Login
{
	using Regist;

	using System.Collections.Specialized;
	using System.Net;
	using System.Text;

	using UnityEngine;

	internal class RequestIndex : BinaryUploadHttpPost
	{
		public RequestIndex(string id, string password, AccountData.AccountType type, ReceiveIndexCallback receiveCallback) : base(GetAPI(type), makeQuery(id, password, type), makeBinary())
		{
			loginID = id;
			receiver = receiveCallback;
		}

		/// <summary>
		/// Any account type other than DORBETOR_ID uses the normal login endpoint.
		/// </summary>
		public static string GetAPI(AccountData.AccountType type)
		{
			switch(type)
			{
			case AccountData.AccountType.MJM_ID:
				return "login/index";
			case AccountData.AccountType.DORBETOR_ID:
				return "segaid_login/index";
			default:
				return "login/index";
			}
		}

		private static NameValueCollection makeQuery(string id, string password, AccountData.AccountType type)
		{
			var query = new NameValueCollection
			{
				{ "ver",          PrjConfig.AppVersion        },
				{ "password",   password                    },
				{ "device_key", DeviceKeyGenerator.GenerateFromUUID() },
			};

			if(type == AccountData.AccountType.DORBETOR_ID)
			{
				// The id goes under dorbetor_id or mjm_id depending on type, following the same
				// split GetAPI uses for the endpoint.
				query["dorbetor_id"] = id;
			}
			else
			{
				query["mjm_id"] = id;
			}

			// The text must be read before PrepareUpload runs; Receive later settles the prepared
			// entries with ClearUploaded or RestoreUpload.
			query["sphingo_error_list"] = ErrorObserver.SphingoErrorNoObserver.GetUploadJSONText(id);
			ErrorObserver.SphingoErrorNoObserver.PrepareUpload(id);

			return query;
		}

		private static byte[] makeBinary()
		{
			// With no log, or if encoding throws, an empty byte array is sent, so the body is
			// never null.
			var safetyLogoutLogJsonTable = SafetyLogoutLog.Read();

			if (safetyLogoutLogJsonTable != null)
			{
				var safetyLogoutLogJsonText = NewJSON.JsonEncode(safetyLogoutLogJsonTable);
				if (safetyLogoutLogJsonText != null)
				{
					try
					{
						return Encoding.UTF8.GetBytes(safetyLogoutLogJsonText);
					}
					catch ( System.Exception e )
					{
					}
				}
			}

			return new byte[0]; //例外が発生した場合空のバイナリを送る
		}

		private static LoginStatusCode toLoginStatusCode(string str)
		{
			try
			{
				// Enum.Parse is case-sensitive here and throws on null, empty or unknown names,
				// all of which map to Unknown; for example "OK" gives LoginStatusCode.OK.
				return (LoginStatusCode)System.Enum.Parse(typeof(LoginStatusCode), str);
			}
			catch
			{
				return LoginStatusCode.Unknown;
			}
		}

		protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType result, string message)
		{
			bool isSuccess = statusCode == HttpStatusCode.OK;
			LoginStatusCode loginStatusCode = LoginStatusCode.Unknown;
			int userID = 0;
			string sessionKey = string.Empty;
			string uniqueID = string.Empty;
			string mjmID = string.Empty;

			string loginMessage = null;
			string errorMessage = string.Empty;

			if ( isSuccess )
			{
				// The safety-logout log is deleted on any 200 reply before the body is parsed, so
				// it is gone even if parsing then throws.
				SafetyLogoutLog.Delete();

				try
				{
					var jsonTable = JSONUtil.ToJSONObject(result.ToString());
					if(jsonTable == null)
					{
						isSuccess = false;
					}
					else
					{
						loginStatusCode = toLoginStatusCode(JSONUtil.GetStringFromJSON(jsonTable,"status_code"));
						userID = (int)JSONUtil.GetNumberFromJSON(jsonTable,"user_id");
						sessionKey = JSONUtil.GetStringFromJSON(jsonTable,"session_key");
						uniqueID = JSONUtil.GetStringFromJSON(jsonTable,"unique_id");
						mjmID = JSONUtil.NoExeption.GetStringFromJSON(jsonTable,"mjm_id");
						loginMessage = JSONUtil.NoExeption.GetStringFromJSON(jsonTable, "otp");
						errorMessage = JSONUtil.NoExeption.GetStringFromJSON(jsonTable,"error_message") ?? string.Empty;
					}
				}
				catch(System.Exception ex)
				{
					isSuccess = false;
				}
			}
			else
			{
				//不正な応答
			}

			// loginStatusCode stays Unknown on a non-200 reply or a parse failure, so those paths
			// restore the prepared error list as well.
			if(loginStatusCode == LoginStatusCode.OK)
			{
				ErrorObserver.SphingoErrorNoObserver.ClearUploaded(this.loginID);
				ErrorObserver.Save();
			}
			else
			{
				ErrorObserver.SphingoErrorNoObserver.RestoreUpload(this.loginID);
			}

			receiver.Invoke(isSuccess, statusCode, loginStatusCode, userID, sessionKey, uniqueID, mjmID, loginMessage, errorMessage);
		}

		ReceiveIndexCallback receiver;
		string loginID;
	}
}
