/*
 * Posts logout/index with the app version and, when a game is being quit, its game_id, then
 * reports the parsed logout status. The status_code string is mapped onto LogoutStatusCode by
 * name, with Unknown for anything unreadable.
 */
namespace MJM.Network.Logout
{
    using System.Collections.Specialized;
    using System.Net;

    internal class RequestIndex : TextHttpPost
    {
        /// <summary>
        /// quitGameID defaults to null, so a plain logout sends no game_id at all.
        /// </summary>
        public RequestIndex(ReceiveIndexCallback receiveCallback, int? quitGameID = null) : base("logout/index", makeQuery(quitGameID))
        {
            receiver = receiveCallback;
        }

        private static NameValueCollection makeQuery(int? quitGameID)
        {
            var query = new NameValueCollection
            {
                { "ver", PrjConfig.AppVersion }
            };
            if (quitGameID != null)
            {
                // The id is sent as a decimal string, so 42 becomes "42".
                query["game_id"] = quitGameID.Value.ToString();
            }

            return query;
        }

        protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType result, string message)
        {
            bool isSuccess = statusCode == HttpStatusCode.OK;
            LogoutStatusCode logoutStatusCode = LogoutStatusCode.Unknown;

            if (isSuccess)
            {
                try
                {
                    var jsonTable = JSONUtil.ToJSONObject(result.ToString());
                    if (jsonTable == null)
                    {
                        isSuccess = false;
                    }
                    else
                    {
                        // NoExeption lets a reply without status_code still count as success,
                        // reporting Unknown.
                        logoutStatusCode = toLogoutStatusCode(JSONUtil.NoExeption.GetStringFromJSON(jsonTable, "status_code"));
                    }
                }
                catch (System.Exception ex)
                {
                    isSuccess = false;
                }
            }
            else
            {
                //不正な応答の場合,ローカル情報を削除しない
            }

            receiver.Invoke(isSuccess, statusCode, logoutStatusCode);
        }

        static LogoutStatusCode toLogoutStatusCode(string statusCodeText)
        {
            // Null or empty text returns Unknown directly; names outside LogoutStatusCode fall to
            // the catch and also give Unknown.
            if (string.IsNullOrEmpty(statusCodeText))
            {
                return LogoutStatusCode.Unknown;
            }
            try
            {
                return (LogoutStatusCode)System.Enum.Parse(typeof(LogoutStatusCode), statusCodeText);
            }
            catch
            {
                return LogoutStatusCode.Unknown;
            }
        }

        ReceiveIndexCallback receiver;
    }
}
