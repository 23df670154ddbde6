/*
 * Requests play authorization from the application server for the selected game mode and turns the
 * reply into the next menu sequence. OnEntry gathers the mode, group, table, rate, ticket and
 * tournament values from UserDataManager and the parent manager, then sends one request whose
 * reply arrives in onReceive. onReceive stores the outcome in the nested GetResponse holder and
 * applies side effects such as group match data and the dummy-packet interval. OnUpdate polls that
 * holder each frame and steps from WAIT to SUCCESS or FAILED, then to END. At END it assigns the
 * next sequence, which is what makes IsFinish true.
 */
using System;
using System.Collections.Generic;
using AEU = DraveBex;
using AEW = AEWidget;
using Sound;
using Global;
using MJM;
using MJM.PlayCertify;
using MJM.Item;
using MJM.Network;
using MJM.Network.Internal;
using MJM.Network.Playdata;
using MJM.SpMode;
using MJM.Sequence;
using MJM.SystemUI;
using BribeVex;
using UnityEngine;


namespace Menu
{
    class RequestPlayAuthSequence : SequenceBase<MenuSequenceManager>
    {
        /// <summary>
        /// Carries the authorization reply from the network callback to the per-frame state
        /// machine. isResponse tells OnUpdate that a reply arrived, and the other fields are read
        /// only after that.
        /// </summary>
        class GetResponse
        {
            bool isResponse;
            bool isAuthSuccess;
            UInt32 playCount;
            string playSerial;
            int serverTime;
            int randID;
            int motion_skip;
            int playID;
            string msHostname;
            string error_string;
            /// <summary>
            /// Stays at the enum's default value until setSuccess runs.
            /// </summary>
            PlayAuthStatusCode play_auth_status_code;
            string shopName;
            string shopUrl;
            public GetResponse()
            {
                this.isResponse = false;
                this.isAuthSuccess = false;
                this.playCount = 0;
                this.playID = 0;
                this.playSerial = null;
                this.serverTime = 0;
                this.randID = 0;
                this.motion_skip = 0;
                this.msHostname = null;
                this.error_string = null;
                this.shopName = null;
                this.shopUrl = null;
            }

            public string ShopName { get { return this.shopName; } }
            public string ShopUrl { get { return this.shopUrl; } }

            public void setResponse() { this.isResponse = true; }

            /// <summary>
            /// Always records the status code. It copies the play data, and pushes it into SpAPI
            /// and the app config, only when authorization succeeded. On failure the zero and null
            /// defaults from the constructor stay in place.
            /// </summary>
            public void setSuccess(bool _is_auth_success,
                                   UInt32 _play_count,
                                   string _play_serial,
                                   int _server_time,
                                   int _rand_id,
                                   int _motion_skip,
                                   string _ms_hostname,
                                   PlayAuthStatusCode pasc,
                                   int _play_id)
            {
                this.isAuthSuccess = _is_auth_success;
                if (this.isAuthSuccess)
                {
                    this.playCount = _play_count;
                    this.playSerial = _play_serial;
                    this.serverTime = _server_time;
                    this.randID = _rand_id;
                    this.motion_skip = _motion_skip;
                    this.msHostname = _ms_hostname;
                    this.playID = _play_id;

                    GameMode mode;
                    bool sts = UserDataManager.GetData(UserDataType.GameMode, out mode);
                    uint _constant = (uint)GameModeUtil.ToModeNumber(mode);
                    // The user and table ids go out as uint.MaxValue, and Class is the numeric
                    // form of the game mode currently stored in UserDataManager.
                    SpAPI.SetGameStartParam(playCount: this.playCount, user_id: uint.MaxValue, table_id: uint.MaxValue, Class: _constant, rand_id: this.randID);
                    SpAPI.SetMatchingServerName(_ms_hostname);

                    GlobalSequenceAppConfig.SetAppConfig(motion_skip);
                }
                this.play_auth_status_code = pasc;
            }

            public void setErrorString(string str) { this.error_string = str; }

            public string getErrorString() { return this.error_string; }

            /// <summary>
            /// Builds a space-separated summary for the success log line, with randID written in
            /// hexadecimal, so a randID of 255 appears as ff.
            /// </summary>
            public string success_data_string()
            {
                return this.playID + " " + this.playCount + " " + this.playSerial + " " + this.serverTime + " " + this.randID.ToString("x") + " " + this.motion_skip + " " + this.msHostname;
            }

            public PlayAuthStatusCode getPlayAuthStatusCode() { return this.play_auth_status_code; }

            public bool checkResponse() { return this.isResponse; }

            public bool isSuccess() { return this.isAuthSuccess; }

            /// <summary>
            /// Writes the local files for the new game, then hands the same time, count, serial and
            /// host to Util.setRecoverData. Any exception, including one from a null session,
            /// returns false before setRecoverData runs. Files written before the exception are
            /// left in place.
            /// </summary>
            public bool SuccessDataSet()
            {
                UInt32 c = this.playCount;
                string s = this.playSerial;
                // serverTime is taken as seconds from the Unix epoch shifted by nine hours, so a
                // value of 90 gives that base plus one minute thirty seconds.
                DateTime dt = new DateTime(1970, 1, 1, 9, 0, 0).AddSeconds(this.serverTime);
                try
                {
                    string tfile = Util.getFileName();
                    System.Collections.Hashtable table = new System.Collections.Hashtable();
                    table["uniqueid"] = NetworkSessionManager.sessionData.UniqueID;
                    table["count"] = this.playCount;
                    table["serial"] = this.playSerial;
                    // The time is stored as text in year-month-day hour:minute:second form, not as
                    // the raw seconds.
                    table["time"] = dt.ToString("yyyy-MM-dd HH:mm:ss");
                    LocalStorage.Write(tfile, table);

                    // The middle, error and resume files each get the same reset values: zero
                    // tenbou, rank and kyoku of -1, and match number zero.
                    string mfile = Util.getMiddleGameFileName(NetworkSessionManager.sessionData.LoginID);
                    table = new System.Collections.Hashtable();
                    table["tenbou"] = 0;
                    table["rank"] = -1;
                    table["kyoku"] = -1;
                    table["matchno"] = 0;
                    LocalStorage.Write(mfile, table);

                    string efile = Util.getErrorGameFileName(NetworkSessionManager.sessionData.LoginID);
                    table = new System.Collections.Hashtable();
                    table["tenbou"] = 0;
                    table["rank"] = -1;
                    table["kyoku"] = -1;
                    table["matchno"] = 0;
                    LocalStorage.Write(efile, table);

                    string rfile = Util.getResumeGameFileName(NetworkSessionManager.sessionData.LoginID);
                    table = new System.Collections.Hashtable();
                    table["tenbou"] = 0;
                    table["rank"] = -1;
                    table["kyoku"] = -1;
                    table["matchno"] = 0;
                    LocalStorage.Write(rfile, table);
                }
                catch (Exception)
                {
                    return false;
                }
                // Reached only after all four files were written without an exception.
                Util.setRecoverData(dt, c, s, this.msHostname);

                return true;
            }

            public void setShopInfo(string _shop_name, string _shop_url)
            {
                this.shopName = _shop_name;
                this.shopUrl = _shop_url;
            }
        }


        /// <summary>
        /// WAIT lasts until a reply arrives; SUCCESS or FAILED handles it once; END is set in the
        /// same step that assigns the next sequence.
        /// </summary>
        enum MODE
        {
            WAIT,
            SUCCESS,
            FAILED,
            END,
            MAX,
        };

        MODE mode;
        readonly GetResponse get_response;

        /// <summary>
        /// Holds GameMode.Max until OnEntry reads the stored mode.
        /// </summary>
        GameMode game_mode = GameMode.Max;
        /// <summary>
        /// Stays null until OnUpdate reaches END; IsFinish and CreateNextSequence both depend on
        /// it.
        /// </summary>
        SequenceBase<MenuSequenceManager> next;

        bool is_slow_table;

        /// <summary>
        /// Starts in WAIT with an empty response holder; the request itself is sent in OnEntry, not
        /// here.
        /// </summary>
        public RequestPlayAuthSequence(MenuSequenceManager parent) : base(parent)
        {
            this.mode = MODE.WAIT;
            this.get_response = new GetResponse();
            log_out("------ start");
            HaiyamaSeed.UpDateAtPlayAuth();
        }

        public override SequenceBase<MenuSequenceManager> CreateNextSequence() { return this.next; }
        public override bool IsFinish() { return !(this.next == null); }

        public override void OnEntry()
        {
            base.OnEntry();
            bool sts = UserDataManager.GetData(UserDataType.GameMode, out this.game_mode);
            GameModeAttribute attr;
            sts = UserDataManager.GetData(UserDataType.GameModeAttribute, out attr);
            // Only the SlowGame attribute marks the table as slow; any other attribute sends
            // false.
            this.is_slow_table = attr == GameModeAttribute.SlowGame;

            string pv_group_key = null;
            string pv_group_password = null;
            PVGroupMatchInfo pv_group_info;
            sts = UserDataManager.GetData(UserDataType.PVGroupInfo, out pv_group_info);
            // The group key is sent only when group info could be read; the password falls back to
            // null when it could not.
            if (sts)
            {
                pv_group_key = pv_group_info.Key;
            }
            sts = UserDataManager.GetData(UserDataType.PVGroupPassword, out pv_group_password);
            if (!sts)
            {
                pv_group_password = null;
            }
            // Re-entry is cleared before every request, and only onReceive can turn it back on.
            FreePVModeMenu.IsReEntryEnable = false;

            int? tableid = null;
            int? scheduleid = null;

            // Special modes read the table and schedule ids directly, and EventC reads them from
            // its single setting. For any other mode they stay null unless the EventD branch below
            // fills them.
            if (GameModeUtil.IsSpecialMode(this.game_mode))
            {
                tableid = UserDataManager.GetNullableData<int>(UserDataType.SpecialModeTableId);
                scheduleid = UserDataManager.GetNullableData<int>(UserDataType.SpecialModeScheduleId);
            }
            else if (GameModeUtil.IsEventC(this.game_mode))
            {
                SpecialModeData _special_mode_data;
                if (UserDataManager.GetData(UserDataType.EventCSetting, out _special_mode_data))
                {
                    tableid = _special_mode_data.TableID;
                    scheduleid = _special_mode_data.ScheduleID;
                }
            }
            if (GameModeUtil.IsEventD(this.game_mode))
            {
                List<SpecialModeData> _special_mode_data;
                if (UserDataManager.GetData(UserDataType.EventDSetting, out _special_mode_data))
                {
                    SpecialModeData event_d_data = null;
                    // The loop has no break, so when several entries share the selected table id,
                    // the last one wins.
                    foreach (var data in _special_mode_data)
                    {
                        if (data.TableID == SpAPI.select_table_id)
                        {
                            event_d_data = data;
                        }
                    }
                    // A missing match throws before the request is sent, so this sequence then
                    // never gets a reply.
                    if (event_d_data == null)
                    {
                        throw new NullReferenceException("EventD data is null. searth table_id [" + SpAPI.select_table_id + "].");
                    }

                    tableid = event_d_data.TableID;
                    scheduleid = event_d_data.ScheduleID;
                }
            }

            // Without a session the config timestamp is sent as an empty string.
            string config_at = NetworkSessionManager.sessionData != null ? NetworkSessionManager.sessionData.SettingUpdateTime : string.Empty;


            // When no setting matches the mode, the request carries -1 for rate, deposit and fee
            // and an empty config hash.
            int rate = -1, deposit = -1, fee = -1;
            string config_hash = string.Empty;

            if (GameModeUtil.IsSpecialMode(this.game_mode))
            {
                SpecialModeSetting _setting = UserDataManager.GetData<SpecialModeSetting>(UserDataType.SpecialModeSettings);
                MJM.DoubleupMode.DoubleupModeSetting double_up_mode_setting = UserDataManager.GetData<MJM.DoubleupMode.DoubleupModeSetting>(UserDataType.DoubleupModeSetting);
                // When a double-up setting exists it takes precedence; otherwise the first entry
                // in the special mode list with the same mode supplies the values.
                if (double_up_mode_setting != null)
                {
                    rate = double_up_mode_setting.MJChipRate;
                    deposit = double_up_mode_setting.MJChipDeposit;
                    fee = double_up_mode_setting.MJChipCharge;
                    config_hash = double_up_mode_setting.ConfigHash;
                }
                else if (_setting != null)
                {
                    foreach (SpecialModeData s in _setting.ModeDataList)
                    {
                        if (s.Mode == this.game_mode)
                        {
                            rate = s.MJChipRate;
                            deposit = s.MJChipDeposit;
                            fee = s.MJChipCharge;
                            config_hash = s.ConfigHash;
                            break;
                        }
                    }
                }
            }
            else if (GameModeUtil.IsEventC(this.game_mode)) 
            {
                SpecialModeData _special_mode_data;
                if (UserDataManager.GetData(UserDataType.EventCSetting, out _special_mode_data))
                {
                    // EventC takes its chip values from the same single setting that supplied its
                    // table and schedule ids.
                    rate = _special_mode_data.MJChipRate;
                    deposit = _special_mode_data.MJChipDeposit;
                    fee = _special_mode_data.MJChipCharge;
                    config_hash = _special_mode_data.ConfigHash;
                }
            }
            else if (GameModeUtil.IsEventD(this.game_mode))
            {
                List<SpecialModeData> _special_mode_data;
                if (UserDataManager.GetData(UserDataType.EventDSetting, out _special_mode_data))
                {
                    SpecialModeData event_d_data = null;
                    foreach (var data in _special_mode_data)
                    {
                        if (data.TableID == SpAPI.select_table_id)
                        {
                            event_d_data = data;
                        }
                    }
                    if (event_d_data == null)
                    {
                        throw new NullReferenceException("EventD data is null. searth table_id [" + SpAPI.select_table_id + "].");
                    }

                    // EventD repeats the table lookup and the throw from above, then takes the
                    // chip values from the matched entry.
                    rate = event_d_data.MJChipRate;
                    deposit = event_d_data.MJChipDeposit;
                    fee = event_d_data.MJChipCharge;
                    config_hash = event_d_data.ConfigHash;
                }
            }
            else if (GameModeUtil.IsEvent(this.game_mode))
            {
                // Plain events take rate, deposit, fee and hash from the event manager's settings
                // for this mode.
                MJM.Event.SyumokuSettings setting = MJM.Event.EventManager.FindSyumokuSettingsByGameMode(this.game_mode);

                rate = setting.Rate;
                deposit = setting.Deposit;
                fee = setting.Fee;
                config_hash = setting.ConfigHash;
            }
            else
            {
                // All remaining modes use the first matching entry in the parent's game mode
                // settings.
                foreach (GameModeSetting _setting in parent.gameModeSettings)
                {
                    if (_setting.GameMode == this.game_mode)
                    {
                        rate = _setting.Rate;
                        deposit = _setting.Deposit;
                        fee = _setting.Fee;
                        config_hash = _setting.ConfigHash;
                        break;
                    }
                }
            }

            long? ticketid = null;

            // A ticket id is sent only when the mode has a ticket with a positive count and the
            // player chose to use tickets.
            if (this.parent.ModePlayTicket.HasValue)
            {
                if (this.parent.ModePlayTicket.Value.Count > 0 && this.parent.UsePlayTicket)
                {
                    ticketid = this.parent.ModePlayTicket.Value.UniqueID;
                }
            }

            // ダブルアップ挑戦モードの設定を参照
            bool? isChallengeDoubleup = UserDataManager.GetNullableData<bool>(UserDataType.IsChallengeDoubleup);

            // Filled only for tournament V2 games, and left null when the tournament data is
            // missing.
            TournamentV2ModeMenuData.TournamentV2Schedule tournamentV2Schedule = null;
            if (Tournament.Util.IsTournamentV2Game())
            {
                // Three-player modes read the 3ma tournament data; other modes read the Ton data.
                var userDataType = UserDataType.TournamentV2ModeMenuDataTon;
                if (GameModeUtil.IsSanma(game_mode))
                {
                    userDataType = UserDataType.TournamentV2ModeMenuData3ma;
                }
                TournamentV2ModeMenuData tournamentV2ModeMenuData = UserDataManager.GetData<TournamentV2ModeMenuData>(userDataType);
                if (tournamentV2ModeMenuData != null)
                {
                    tournamentV2Schedule = tournamentV2ModeMenuData.Schedule;
                }
            }

            // onReceive is the callback, and OnUpdate stays in WAIT until it runs.
            ApplicationServerAPI.RequestPlayAuth(this.game_mode, this.is_slow_table, pv_group_key, pv_group_password, tableid, scheduleid,
                            config_at, deposit, rate, fee, config_hash, ticketid, isChallengeDoubleup, tournamentV2Schedule,
                            new MJM.Network.Playdata.ReceivePlayAuthCallback(onReceive));

            GlobalSequenceRecorder.write("Network.REQ.PlayAuth");
        }

        void onReceive(bool isRequestSuccess,
                       System.Net.HttpStatusCode statusCode,
                       bool isAuthSuccess,
                       uint playCount,
                       string playSerial,
                       int serverTime,
                       int randID,
                       int motion_skip,
                       int chk_interval,
                       string msHostname,
                       int nowChainOfWin,
                       PlayAuthStatusCode playAuthStatus,
                       string message,
                       PVGroupMatchInfo? groupMatchInfo,
                       string shopName,
                       string shopUrl)
        {
            // Logs the request result, the HTTP status and the auth flag before any of them is
            // adjusted.
            GlobalSequenceRecorder.write(string.Format("Network.RES.PlayAuth {0} stat:{1} auth:{2}", isRequestSuccess, statusCode, isAuthSuccess));
            // A lost session overrides the server's answer and forces a failure with
            // ERROR_SESSION. That status is not in createBackSequence's list, so the player ends
            // up at logout.
            if (NetworkSessionManager.sessionData == null)
            {
                isAuthSuccess = false;
                playAuthStatus = PlayAuthStatusCode.ERROR_SESSION;
            }
            // Set for every reply whatever isRequestSuccess says, so the outcome in OnUpdate rests
            // only on isAuthSuccess.
            this.get_response.setResponse();
            //      開始時に入力された統一IDに紐づいたPlayIDで、認証結果から取得したPlayIDを上書きする。
            //      新規トランザクション作成時のトランザクションIDとMQTTでの受信詳細で使用するため。
            int macatInputTransactionId = NetworkSessionManager.sessionData != null ? NetworkSessionManager.sessionData.PlayID : 0;
            // Without a session the play id passed in is 0.
            this.get_response.setSuccess(isAuthSuccess, playCount, playSerial, serverTime, randID, motion_skip, msHostname, playAuthStatus, macatInputTransactionId);
            // 和了り中のチェーン数の更新を行う
            Util.NowChainOfWin = nowChainOfWin;

            // An empty message leaves the error string unchanged, so it stays null and OnUpdate
            // falls back to its generic text.
            if (!string.IsNullOrEmpty(message))
            {
                this.get_response.setErrorString(message);
            }

            this.get_response.setShopInfo(shopName, shopUrl);

            // グループマッチ情報の取得
            if (groupMatchInfo.HasValue)
            {
                // A returned group match replaces the stored mode, attribute and group info. The
                // rule is set only after they are stored.
                UserDataManager.SetData(UserDataType.GameMode, groupMatchInfo.Value.Mode);
                UserDataManager.SetData(UserDataType.GameModeAttribute, groupMatchInfo.Value.Attribute);
                UserDataManager.SetData(UserDataType.PVGroupInfo, groupMatchInfo.Value);
                Game.Rule.SetRule();

                if (GameModeUtil.IsPV())
                {
                    // Re-entry is allowed only in a PV game whose reply came back with HTTP 200.
                    FreePVModeMenu.IsReEntryEnable = (statusCode == System.Net.HttpStatusCode.OK);
                }
            }

            // Applied on every reply, whether authorization succeeded or not.
            SpAPI.SendDummyPacket.SetSendInterval(chk_interval);
        }

        public override void OnUpdate()
        {
            MODE old_mode = this.mode;
            int count = 0;

            // Each pass re-runs the current case, and the loop stops at the first state change, so
            // one update moves at most one step. A state that does not change repeats up to 100
            // passes. A successful reply reaches END with EntryMatchingSequence on the second
            // update after the reply.
            do
            {
                old_mode = this.mode;
                switch (this.mode)
                {
                    case MODE.WAIT:
                        if (this.get_response.checkResponse())
                        {
                            log_out("response");
                            if (this.get_response.isSuccess())
                            {
                                this.mode = MODE.SUCCESS;
                            }
                            else
                            {
                                this.mode = MODE.FAILED;
                            }
                        }
                        break;
                    case MODE.SUCCESS:
                        log_out("success");
                        log_out(this.get_response.success_data_string());
                        // If the local files cannot be written, the success is treated as a
                        // failure, which is handled on the next update.
                        if (this.get_response.SuccessDataSet())
                        {
                            this.mode = MODE.END;

                            // Marks mahjong as the game that was last authorized before matching
                            // starts.
                            MenuSequenceManager.LastAutholizedGame = MenuSequenceManager.LastPlayAutholizedGameType.MAHJONG;
                            this.next = new EntryMatchingSequence(this.parent);
                        }
                        else
                        {
                            log_out("data set error");
                            this.mode = MODE.FAILED;
                        }
                        break;
                    case MODE.FAILED:
                        {
                            log_out("fail");
                            this.mode = MODE.END;

                            string errorMessage = this.get_response.getErrorString();
                            string shopName = this.get_response.ShopName;
                            string shopUrl = this.get_response.ShopUrl;

                            // Only NG_EVENT_FINAL_QUALIFY with a server message leads to the web
                            // shop sequence, using the shop name and URL from the reply. That path
                            // still goes back through createBackSequence.
                            if ((this.get_response.getPlayAuthStatusCode() == PlayAuthStatusCode.NG_EVENT_FINAL_QUALIFY) && !string.IsNullOrEmpty(errorMessage))
                            {
                                this.next = new Item.LeadToWebShopSequence(
                                        errorMessage,
                                        shopName,
                                        shopUrl,
                                        createBackSequence(),
                                        this.parent,
                                        new MessageDialog.ButtonData()
                                        {
                                            color = CommonButton.Color.Blue,
                                            text = "決勝シード権販売所"
                                        });
                            }
                            else
                            {
                                // Every other failure shows the server message, or a generic
                                // fallback text when there is none, and then goes back.
                                this.next = new MessageDialogSequence<MenuSequenceManager>((errorMessage ?? "エラーが発生しました。"),
                                    this.createBackSequence(),
                                    parent: this.parent);
                            }
                        }
                        break;
                }

                if (old_mode != this.mode) break;
            } while (++count < 100);
        }

        void log_out(string str)
        {
        }

        /// <summary>
        /// Statuses listed here return to the mode menu for the same game mode, passing true only
        /// for NG_GROUP_PASSWORD_DIFFER. ERROR_SERVER_UPDATE, ERROR_SESSION and every other
        /// unlisted status lead to logout.
        /// </summary>
        private SequenceBase<MenuSequenceManager> createBackSequence()
        {
            PlayAuthStatusCode playAuthStatus = this.get_response.getPlayAuthStatusCode();
            switch (playAuthStatus)
            {
                case PlayAuthStatusCode.NG_OVERTIME:
                case PlayAuthStatusCode.NG_CHIP:
                case PlayAuthStatusCode.NG_QUALIFY:
                case PlayAuthStatusCode.NG_OVER_PLAY:
                case PlayAuthStatusCode.NG_TICKET_TYPE:
                case PlayAuthStatusCode.NG_TICKET_EXPIRE:
                case PlayAuthStatusCode.NG_TICKET_NOTFOUND:
                case PlayAuthStatusCode.NG_GROUP_NOT_FOUND:
                case PlayAuthStatusCode.NG_GROUP_PASSWORD_DIFFER:
                case PlayAuthStatusCode.NG_TOURNAMENT_ILLEGAL_ID:
                case PlayAuthStatusCode.NG_TOURNAMENT_DONE:
                case PlayAuthStatusCode.NG_EVENT_FINAL_QUALIFY:
                    return this.parent.CreateModeMenu(this.game_mode, playAuthStatus == PlayAuthStatusCode.NG_GROUP_PASSWORD_DIFFER);
                case PlayAuthStatusCode.ERROR_SERVER_UPDATE:
                default:
                    return new LogoutSequence(this.parent);
            }
        }
    }
}
