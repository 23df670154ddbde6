using System.Collections;
using System.Net;

namespace MJM.Network.Playdata
{
    // 総合アイコンを押した時の牌譜取得
    internal class RequestGetPlaydata : JSONTextHttpPost
    {
        // 受信時のコールバック
        private ReceiveGetPlaydataCallback receiver = null;

        public RequestGetPlaydata(ReceiveGetPlaydataCallback receiveCallback)
        	: base("playdata/getPlaydata", new System.Collections.Specialized.NameValueCollection {
        			{ "ver", PrjConfig.AppVersion }
        		})
        {
        	receiver = receiveCallback;
        }
        protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType result, string message)
        {
            bool isSuccess = (statusCode == HttpStatusCode.OK);
            PlayerProfileData profProfData = new PlayerProfileData();
            string gachaNoticeMsg = null;
            PlayerLeagueResult leagueResult4MA = null;
            PlayerLeagueResult leagueResult3MA = null;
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
                        profProfData.Dani4nin = new DaniData((DaniLevel)((int)(JSONUtil.GetNumberFromJSON(resultJSON, "dani4ma"))));  // 段位4麻
                        profProfData.Dani3nin = new DaniData((DaniLevel)((int)(JSONUtil.GetNumberFromJSON(resultJSON, "dani3ma"))));  // 段位3麻
                        profProfData.DaniExp4nin = (int)JSONUtil.GetNumberFromJSON(resultJSON, "dani_exp4ma");  // 段位経験値4麻
                        profProfData.DaniExp3nin = (int)JSONUtil.GetNumberFromJSON(resultJSON, "dani_exp3ma");  // 段位経験値3麻
                        profProfData.Rating4nin = (int)JSONUtil.GetNumberFromJSON(resultJSON, "rating4ma");  // レーティング4麻
                        profProfData.Rating3nin = (int)JSONUtil.GetNumberFromJSON(resultJSON, "rating3ma");  // レーティング3麻
                        profProfData.MJChip = (int)JSONUtil.GetNumberFromJSON(resultJSON, "mj_chip_num");
                        profProfData.Gold = (int)JSONUtil.GetNumberFromJSON(resultJSON, "mj_gold_num");
                        profProfData.BronzeMedal = (int)JSONUtil.GetNumberFromJSON(resultJSON, "bronze_medal");
                        profProfData.SilverMedal = (int)JSONUtil.GetNumberFromJSON(resultJSON, "silver_medal");
                        profProfData.GoldMedal = (int)JSONUtil.GetNumberFromJSON(resultJSON, "gold_medal");
                        profProfData.Degree1 = JSONUtil.NoExeption.GetStringFromJSON(resultJSON, "degree1");
                        profProfData.Degree2 = JSONUtil.NoExeption.GetStringFromJSON(resultJSON, "degree2");
                        profProfData.SeedEventIDTonpu = (int?)JSONUtil.NoExeption.GetNumberFromJSON(resultJSON, "seed_event_id_tonpu") ?? 0;
                        profProfData.SeedEventIDSanma = (int?)JSONUtil.NoExeption.GetNumberFromJSON(resultJSON, "seed_event_id_sanma") ?? 0;
                        profProfData.MemberRank = (MemberRank)((int?)JSONUtil.NoExeption.GetNumberFromJSON(resultJSON, "member_rank") ?? 0);
                        profProfData.Mileage = (int?)JSONUtil.NoExeption.GetNumberFromJSON(resultJSON, "mileage") ?? 0;

                        gachaNoticeMsg = JSONUtil.NoExeption.GetStringFromJSON(resultJSON, "gacha_notice_message");  // ガチャ解禁演出に表示するメッセージ

                        {
                            var leagueTuple4 = GetLeagueDataFromJSON(resultJSON, "league_data_4ma");
                            var leagueTuple3 = GetLeagueDataFromJSON(resultJSON, "league_data_3ma");
                            profProfData.League4nin = leagueTuple4.Item1;
                            leagueResult4MA = leagueTuple4.Item2;
                            profProfData.League3nin = leagueTuple3.Item1;
                            leagueResult3MA = leagueTuple3.Item2;
                        }


                        profProfData.AccountType = (UserAccountType)((int?)JSONUtil.NoExeption.GetNumberFromJSON(resultJSON, "official_account_type") ?? 0);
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
            receiver.Invoke(isSuccess, statusCode, profProfData, gachaNoticeMsg, leagueResult4MA, leagueResult3MA);
        }

        public static Prj.Tuple<PlayerLeagueData, PlayerLeagueResult> GetLeagueDataFromJSON(Hashtable json, string key)
        {
            PlayerLeagueData data = null;
            PlayerLeagueResult result = null;
            var table = JSONUtil.NoExeption.GetTableFromJSON(json, key);
            try
            {
                if(table != null)
                {
                    var grade = (LeagueGrade)System.Enum.Parse(typeof(LeagueGrade), JSONUtil.GetStringFromJSON(table, "grade"));
                    var promotion = JSONUtil.NoExeption.GetBooleanFromJSON(table, "promotion") ?? false;
                    var demotion = JSONUtil.NoExeption.GetBooleanFromJSON(table, "demotion") ?? false;
                    data = new PlayerLeagueData(grade, promotion, demotion, table["rank"] != null ? ((int?)(int)JSONUtil.GetNumberFromJSON(table, "rank")) : null);

                    var updateGrade = JSONUtil.NoExeption.GetTableFromJSON(table, "update_grade");
                    if(updateGrade != null)
                    {
                        var gradeFrag = (int)JSONUtil.GetNumberFromJSON(updateGrade, "grade_condition_num");
                        result = new PlayerLeagueResult(
                            gradeFrag > 0 ? PlayerLeagueResult.ResultType.UP :
                            gradeFrag < 0 ? PlayerLeagueResult.ResultType.DOWN : PlayerLeagueResult.ResultType.KEEP,
                            (LeagueGrade)System.Enum.Parse(typeof(LeagueGrade), JSONUtil.GetStringFromJSON(updateGrade, "grade"))
                        );
                    }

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
                data = null;
                result = null;
            }
            return Prj.TupleUtil.Make(data, result);
        }
    }
}
