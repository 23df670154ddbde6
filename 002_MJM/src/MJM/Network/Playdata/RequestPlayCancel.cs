using System.Collections;
using System.Net;


namespace MJM.Network.Playdata
{
    // 遊ぶボタンを押した後の挙動
    internal class RequestPlayCancel : JSONTextHttpPost
    {
        // 受信時に使うコールバック
        private ReceivePlayCancelCallback receiver = null;

        public RequestPlayCancel(PlayCancelReason reason, ReceivePlayCancelCallback receiveCallback)
        	: base("playdata/playCancel", new System.Collections.Specialized.NameValueCollection {
        			{ "ver", PrjConfig.AppVersion },
        			{ "reason", ((int)reason).ToString() }
        		})
        {
        	receiver = receiveCallback;
        }
        protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType result, string message)
        {
            bool isSuccess = (statusCode == HttpStatusCode.OK);
            PlayCancelStatusCode cancelStatus = PlayCancelStatusCode.Unknown;
            if (isSuccess == true)
            {
                try
                {
                    Hashtable resultJSON = JSONUtil.ToJSONObject(result.ToString());
                    if (resultJSON == null)
                    {
                        isSuccess = false;
                    }
                    else
                    {
                        cancelStatus = toPlayCancelStatusCode(JSONUtil.GetStringFromJSON(resultJSON, "status_code"));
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
            receiver.Invoke(isSuccess, statusCode, cancelStatus);
        }

        private PlayCancelStatusCode toPlayCancelStatusCode(string str)
        {
            try
            {
                return (PlayCancelStatusCode)System.Enum.Parse(typeof(PlayCancelStatusCode), str);
            }
            catch
            {
                return PlayCancelStatusCode.Unknown;
            }
        }
    }
}
