using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;

namespace MJM.Network.Playdata
{
    // 各モードの開放状況を確認するリクエスト
    internal class RequestGameModeSetting : JSONTextHttpPost
    {
        private ReceiveGameModeSettingCallback receiver = null;

        public RequestGameModeSetting(ReceiveGameModeSettingCallback receiveCallback)
            : base("playdata/gameModeSetting", new NameValueCollection())
        {
            receiver = receiveCallback;
        }

        protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType result, string message)
        {
            bool isSuccess = (statusCode == HttpStatusCode.OK);
            List<GameModeSetting> gameModeSetting = null;
            Menu.MainMenuOpenSetting mainMenuSetting = null; 
			bool isbeginnerGuideEvent = false;
            string danimodereq = null;
            string joukyuumodereq = null;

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
                        // ゲームモードごとの開始必要チップ、倍率、手数料等の情報。今後の拡張を考えて、hashtableでもらう
                        ArrayList modeList = JSONUtil.GetArrayFromJSON(resultJSON, "setting_list");
                        gameModeSetting = new List<GameModeSetting>(modeList.Count);
                        for(int i = 0; i < modeList.Count; i++)
                        {
                            var s = modeList[i] as Hashtable;
                            GameMode mode;
                            try
                            {
                                mode = GameModeUtil.ModeNumberToGameMode((int)JSONUtil.GetNumberFromJSON(s, "mode"));
                            }
                            catch(System.ArgumentOutOfRangeException)
                            {
                                // 限定モードなどECMから消した場合、ModeNumberToGameMode()に値がはいってこなくなる
                                continue;
                            }
                            var data = default(GameModeSetting);
                            data.GameMode = mode;
                            data.Deposit = (int)JSONUtil.GetNumberFromJSON(s, "deposit");
                            data.Rate = (int)JSONUtil.GetNumberFromJSON(s, "rate");
                            data.Fee = (int)JSONUtil.GetNumberFromJSON(s, "fee");
                            data.IsOpen = JSONUtil.GetBooleanFromJSON(s, "open");
                            data.IsOpenSlowTable = JSONUtil.GetBooleanFromJSON(s, "open_slowtable");
                            data.CanUseCardItem = JSONUtil.GetBooleanFromJSON(s, "can_use_card_item");
                            data.ConfigHash = JSONUtil.GetStringFromJSON(s, "config_hash");

                            gameModeSetting.Add(data);
                        }

                        // メインメニューの開放通知
                        ArrayList menuList = JSONUtil.GetArrayFromJSON(resultJSON, "menu_button_status");
                        bool[] isModeOpens = new bool[System.Enum.GetValues(typeof(Menu.MainModeType)).Length];
                        for(int i = 0; i < menuList.Count; i++)
                        {
                            var s = menuList[i] as Hashtable;
                            if(s == null) continue;
                            var id = (Menu.MainModeType)(int)JSONUtil.GetNumberFromJSON(s, "menu_id");
                            var isOpen = JSONUtil.GetBooleanFromJSON(s, "open");
                            if(System.Enum.IsDefined(typeof(Menu.MainModeType), id))
                            {
                                isModeOpens[(int)id] = isOpen;
                            }
                        }
                        mainMenuSetting= new Menu.MainMenuOpenSetting(
                        isModeOpens[(int)Menu.MainModeType.FreeMulti],
                        isModeOpens[(int)Menu.MainModeType.OfficialDani],
                        isModeOpens[(int)Menu.MainModeType.RESERVED1],
                        isModeOpens[(int)Menu.MainModeType.OfficialEvent],
                        isModeOpens[(int)Menu.MainModeType.FreePV],
                        isModeOpens[(int)Menu.MainModeType.OfficialHighRank],
                        isModeOpens[(int)Menu.MainModeType.OfficialSpecial],
                        isModeOpens[(int)Menu.MainModeType.RESERVED2],
                        isModeOpens[(int)Menu.MainModeType.Tournament],
                        isModeOpens[(int)Menu.MainModeType.OfficialEventC],
                        isModeOpens[(int)Menu.MainModeType.TournamentV2],
                        isModeOpens[(int)Menu.MainModeType.Casino],
                        isModeOpens[(int)Menu.MainModeType.OfficialEventD]
                        );

						isbeginnerGuideEvent = JSONUtil.GetBooleanFromJSON(resultJSON,"beginner_guide");
                        danimodereq = JSONUtil.NoExeption.GetStringFromJSON(resultJSON, "dani_mode_requirement");
                        joukyuumodereq = JSONUtil.NoExeption.GetStringFromJSON(resultJSON, "joukyu_mode_requirement");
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

            receiver.Invoke(isSuccess, statusCode, gameModeSetting, mainMenuSetting ?? new Menu.MainMenuOpenSetting(), isbeginnerGuideEvent, danimodereq, joukyuumodereq);
        }
    }
}
