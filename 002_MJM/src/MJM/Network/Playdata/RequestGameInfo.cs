using System;
using System.Collections;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace MJM.Network.Playdata
{
    internal class RequestGameInfo : JSONTextHttpPost
    {
        private const string HashSalt = "YOUR_HASH_SALT";

        // 受信時に使うコールバック
        private ReceiveGameInfoCallback receiver = null;

        public RequestGameInfo(ReceiveGameInfoCallback receiveCallback, int user_id_1, int user_id_2, int user_id_3, int user_id_4)
        	: base("playdata/gameInfo", new System.Collections.Specialized.NameValueCollection {
        			{ "ver", PrjConfig.AppVersion },
        			{ "user_id_1", user_id_1.ToString() },
        			{ "user_id_2", user_id_2.ToString() },
        			{ "user_id_3", user_id_3.ToString() },
        			{ "user_id_4", user_id_4.ToString() }
        		})
        {
        	receiver = receiveCallback;
        }

        protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType result, string message)
        {
            bool isSuccess = (statusCode == HttpStatusCode.OK);
            SoudatuInfo? tourInfo = null;
            TreasureChanceInfo? treasure = null;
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
                        var treasureChance = JSONUtil.NoExeption.GetTableFromJSON(resultJSON, "treasure_chance_info");
                        if(treasureChance != null)
                        {
                            treasure = new TreasureChanceInfo((MJM.Item.TreasureBoxKind)((int)(JSONUtil.GetNumberFromJSON(treasureChance, "treasure_box_kind"))));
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
                    isSuccess = false;
                }
            }

            receiver.Invoke(isSuccess, statusCode, tourInfo, treasure);
        }

        private static string makeHash(string bytes)
        {
            string res = string.Empty;
            if(bytes != null)
            {
                byte[] result;
                using(SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider())
                {
                    result = sha.ComputeHash(Encoding.ASCII.GetBytes(bytes + HashSalt));
                }
                var builder = new StringBuilder(result.Length);
                for(int i = 0; i < result.Length; ++i)
                {
                    builder.Append(result[i].ToString("x2"));
                }
                res = builder.ToString();
            }
            return res;
        }
    }
}
