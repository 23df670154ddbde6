using System.Collections;
using System.Collections.Specialized;
using System.Net;

using Menu;

namespace MJM.Network.Playdata
{
    // 遊ぶボタンを押したときの挙動
    internal class RequestPlayAuth : JSONTextHttpPost
    {
        // 受信時に使うコールバック
        private ReceivePlayAuthCallback receiver = null;

        public RequestPlayAuth(GameMode mode
                               ,bool is_slow_table
                               ,string pvGroupKey
                               ,string pvGroupPass
                               ,int? specialModeTableID
                               ,int? specialModeScheduleID
                               ,string settingUpdateTime
                               ,int deposit
                               ,int rate
                               ,int fee
                               ,string configHash
                               ,long? ticketUniqueID
                               ,bool? isDoubleupChallenge
                               ,TournamentV2ModeMenuData.TournamentV2Schedule tournamentSchedule
                               ,ReceivePlayAuthCallback receiveCallback)
            : base("playdata/playAuth", makeQuery(mode, is_slow_table, pvGroupKey, pvGroupPass, specialModeTableID, specialModeScheduleID, settingUpdateTime, deposit, rate, fee, configHash, ticketUniqueID, isDoubleupChallenge, tournamentSchedule))
        {
            receiver = receiveCallback;
        }

        private static NameValueCollection makeQuery(GameMode mode, bool isSlowTable, string pvGroupKey, string pvGroupPass, int? specialModeTableID, int? specialModeScheduleID, string settingUpdateTime, int deposit, int rate, int fee, string configHash, long? ticketUniqueID, bool? isDoubleupChallenge, TournamentV2ModeMenuData.TournamentV2Schedule tournamentSchedule)
        {
			NameValueCollection query = new NameValueCollection(){
                { "ver", PrjConfig.AppVersion }, 
                { "game_mode", GameModeUtil.ToModeNumber(mode).ToString() }, 
                { "is_slow_table", isSlowTable.ToString() }, 
                { "setting_update_time", settingUpdateTime ?? string.Empty }, 
                { "deposit", deposit.ToString() }, 
                { "rate", rate.ToString() }, 
                { "charge", fee.ToString() }, 
                { "config_hash", configHash ?? string.Empty },
                { "app_error_count", ErrorCounter.GetUploadJSONText() },
            };
            if(!string.IsNullOrEmpty(pvGroupKey))
            {
                query["group_key"] = pvGroupKey;
                query["group_password"] = string.Empty;
            }
            if(!string.IsNullOrEmpty(pvGroupPass))
            {
                query["group_password"] = pvGroupPass;
            }
            if(specialModeTableID != null)
            {
                query["table_config_id"] = specialModeTableID.Value.ToString();
            }
			if(specialModeScheduleID != null)
			{
				query["schedule_id"] = specialModeScheduleID.Value.ToString();
			}
            if(ticketUniqueID != null)
            {
                query["ticket_unique_id"] = ticketUniqueID.Value.ToString();
            }
            if(isDoubleupChallenge != null)
            {
                query["is_doubleup_challenge"] = NetworkUtil.ToJsonBooleanString(isDoubleupChallenge.Value);
            }
            if(tournamentSchedule != null)
            {
                query["tournament_id_v2"] = tournamentSchedule.TournamentID.ToString();
                query["stage_num_v2"] = ((int)tournamentSchedule.CurrentStageID).ToString();
            }

            return query;
        }

        protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType result, string message)
        {
            bool isSuccess = (statusCode == HttpStatusCode.OK);
            bool isplayAuthSucceeded = false; // 遊ぶを押した対局が開始できたか否か
            uint playCount = 0;               // 通算対戦数
            string playSerial = string.Empty; // シリアルID　プレイログ送信時に使用
            int serverTime = 0;               // サーバー時刻　プレイログ送信時に使用
            int rand_id = 0;                  // ランダムID　プレイログ送信時に使用
            int motionSkip = 0;
            int disconnectCheckInterval = 0;
            string ipAddr = string.Empty;     // IPアドレス
            int nowWinChain = 0;              // 現在の連勝数
            PlayAuthStatusCode playAuthStatus = PlayAuthStatusCode.Unknown;
            string playAuthMessage = string.Empty;
            PVGroupMatchInfo? pvMatchInfo = null;
            string shopName = string.Empty;
            string shopUrl = string.Empty;
            if(isSuccess == true)
            {
                try
                {
                    Hashtable resultJSON = JSONUtil.ToJSONObject(result.ToString());
                    if(resultJSON == null)
                    {
                        isSuccess = false;
                    }
                    else
                    {
                        isplayAuthSucceeded = JSONUtil.GetBooleanFromJSON(resultJSON, "is_success");
                        playAuthStatus = toPlayAuthStatusCode(JSONUtil.GetStringFromJSON(resultJSON, "status_code"));
                        playSerial = JSONUtil.GetStringFromJSON(resultJSON, "play_serial");
                        serverTime = (int)JSONUtil.GetNumberFromJSON(resultJSON, "server_time");
                        rand_id = (int)JSONUtil.GetNumberFromJSON(resultJSON, "rand_id");
                        var appConfig = JSONUtil.NoExeption.GetTableFromJSON(resultJSON, "app_config");
                        if(appConfig != null)
                        {
                            motionSkip = (int)JSONUtil.GetNumberFromJSON(appConfig, "motion_skip");
                            disconnectCheckInterval = (int)JSONUtil.GetNumberFromJSON(appConfig, "disconnect_check_interval");
                        }
                        playCount = (uint)JSONUtil.GetNumberFromJSON(resultJSON, "play_count");
                        ipAddr = JSONUtil.GetStringFromJSON(resultJSON, "ipaddress");
                        Hashtable matchingParam = JSONUtil.NoExeption.GetTableFromJSON(resultJSON, "matching_param");
                        if(matchingParam != null)
                        {
                            nowWinChain = (int)JSONUtil.GetNumberFromJSON(matchingParam, "now_chain_of_win");
                        }
                        playAuthMessage = JSONUtil.NoExeption.GetStringFromJSON(resultJSON, "message") ?? string.Empty;

                        var group_match_info = JSONUtil.NoExeption.GetTableFromJSON(resultJSON, "group_match_info");
                        if(group_match_info != null)
                        {
                            var id = (uint)JSONUtil.GetNumberFromJSON(group_match_info, "id");
                            var key = JSONUtil.GetStringFromJSON(group_match_info, "key");
                            var mode = GameModeUtil.ModeNumberToGameMode((int)JSONUtil.GetNumberFromJSON(group_match_info, "game_mode"));
                            var ownerName = JSONUtil.GetStringFromJSON(group_match_info, "owner_name");
                            var detailMsg = JSONUtil.NoExeption.GetStringFromJSON(group_match_info, "detail_message");
                            var needPassword = JSONUtil.NoExeption.GetBooleanFromJSON(group_match_info, "need_password") ?? false;
                            var isSlowTable = JSONUtil.NoExeption.GetBooleanFromJSON(group_match_info, "is_slow_table") ?? false;
                            var attr = (GameModeAttribute)(isSlowTable ? 1 : 0);
                            pvMatchInfo = new PVGroupMatchInfo(id, key, mode, attr, ownerName, detailMsg, needPassword);
                        }
                        shopName = JSONUtil.NoExeption.GetStringFromJSON(resultJSON, "shop_name") ?? string.Empty; // ゲームセンター名
                        shopUrl = JSONUtil.NoExeption.GetStringFromJSON(resultJSON, "shop_url") ?? string.Empty; // ゲームセンターURL
                    }
                }
                catch(System.Exception ex)
                {
#if MJM_DEBUG_BUILD
                    Mivovan.SendMessageManager.Instance.PushSendMessage(
                        new Mivovan.StackTraceSendMessage(
                            System.Enum.GetName(typeof(Mivovan.SendMessageCategory), Mivovan.SendMessageCategory.Error),
                            string.Format(
                                "{0} \n StackTrace=>{1}",
                                ex.ToString(),
                                new System.Diagnostics.StackTrace(true).ToString()
                            )
                        ),
                        MJM.SendMessage.Instance
                    );
#endif
                    isSuccess = false;
                }
            }
            else
            {
#if MJM_DEBUG_BUILD
                Mivovan.SendMessageManager.Instance.PushSendMessage(
                    new Mivovan.StackTraceSendMessage(
                        System.Enum.GetName(typeof(Mivovan.SendMessageCategory), Mivovan.SendMessageCategory.Error),
                        string.Format("{0} \n StackTrace=>{1}", message, new System.Diagnostics.StackTrace(true).ToString())
                    ),
                    MJM.SendMessage.Instance
                );
#endif
            }
            receiver.Invoke(isSuccess, statusCode, isplayAuthSucceeded, playCount, playSerial, serverTime, rand_id, motionSkip, disconnectCheckInterval, ipAddr, nowWinChain, playAuthStatus, playAuthMessage, pvMatchInfo, shopName, shopUrl);
        }

        private PlayAuthStatusCode toPlayAuthStatusCode(string str)
        {
            try
            {
                return (PlayAuthStatusCode)System.Enum.Parse(typeof(PlayAuthStatusCode), str);
            }
            catch
            {
                return PlayAuthStatusCode.Unknown;
            }
        }
    }
}
