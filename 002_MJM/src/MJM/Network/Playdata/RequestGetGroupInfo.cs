using System;
using System.Collections;
using System.Collections.Specialized;
using System.Net;

namespace MJM.Network.Playdata
{
	// グループ情報を取得
	internal class RequestGetGroupInfo : JSONTextHttpPost
	{
		// 受け取り側のコールバック
		private ReceiveGetGroupInfoCallback receiver = null;

        public RequestGetGroupInfo(string groupKey, ReceiveGetGroupInfoCallback receiveCallback)
            : base("playdata/getGroupInfo", makeQuery(groupKey))
		{
			receiver = receiveCallback;
		}

        private static NameValueCollection makeQuery(string groupKey)
        {
            NameValueCollection query = new NameValueCollection(){
                { "ver", PrjConfig.AppVersion },
                { "user_id", NetworkSessionManager.sessionData != null ? NetworkSessionManager.sessionData.UserID.ToString() : string.Empty },
                { "play_id", NetworkSessionManager.sessionData != null ? NetworkSessionManager.sessionData.PlayID.ToString() : string.Empty },
                { "session_key", NetworkSessionManager.sessionData != null ? NetworkSessionManager.sessionData.SessionKey : string.Empty },
                { "group_key", groupKey },
            };
            return query;
        }

		protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType result, string message)
		{
			bool isSuccess = (statusCode == HttpStatusCode.OK);
            var retCode = Network.Playdata.GetGroupInfoStatusCode.Unknown;
            var matchInfo = new PVGroupMatchInfo();
            string rspMessage = null;
			if (isSuccess == true) {
				try {
					Hashtable resultJSON = JSONUtil.ToJSONObject (result.ToString ());
					if (resultJSON == null) {
						isSuccess = false;
					} else {
                        retCode = toGetGroupInfoStatusCode(JSONUtil.GetStringFromJSON(resultJSON, "status_code"));
                        var group_match_info = JSONUtil.NoExeption.GetTableFromJSON(resultJSON, "group_match_info");
                        if(group_match_info != null) {
                            var id = (uint)JSONUtil.GetNumberFromJSON(group_match_info, "id");
                            var key = JSONUtil.GetStringFromJSON(group_match_info, "key");
                            var mode = GameModeUtil.ModeNumberToGameMode((int)JSONUtil.GetNumberFromJSON(group_match_info, "game_mode"));
                            var ownerName = JSONUtil.GetStringFromJSON(group_match_info, "owner_name");
                            var detailMsg = JSONUtil.NoExeption.GetStringFromJSON(group_match_info, "detail_message");
                            var needPassword = JSONUtil.NoExeption.GetBooleanFromJSON(group_match_info, "need_password") ?? false;
                            var isSlowTable = JSONUtil.NoExeption.GetBooleanFromJSON(group_match_info, "is_slow_table") ?? false;
                            var attr = (GameModeAttribute)(isSlowTable ? 1 : 0);
                            matchInfo = new PVGroupMatchInfo(id, key, mode, attr, ownerName, detailMsg, needPassword);
                        }
                        rspMessage = JSONUtil.NoExeption.GetStringFromJSON(resultJSON, "message");
					}
				} catch (System.Exception ex) {
#if MJM_DEBUG_BUILD
					              Mivovan.SendMessageManager.Instance.PushSendMessage (
                        new Mivovan.StackTraceSendMessage (
                            System.Enum.GetName(typeof(Mivovan.SendMessageCategory), Mivovan.SendMessageCategory.Error),
                            string.Format(
                                "{0} \n StackTrace=>{1}",
                                ex.ToString(),
                                new System.Diagnostics.StackTrace (true).ToString ()
                                )
                            ),
                        MJM.SendMessage.Instance
                        );
#endif
					isSuccess = false;
				}
			}

            receiver.Invoke(isSuccess, statusCode, retCode, matchInfo, rspMessage);
		}

        private GetGroupInfoStatusCode toGetGroupInfoStatusCode(string str)
        {
            try
            {
                return (GetGroupInfoStatusCode)System.Enum.Parse(typeof(GetGroupInfoStatusCode), str);
            }
            catch
            {
                return GetGroupInfoStatusCode.Unknown;
            }
        }
	}
}
