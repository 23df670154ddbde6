/*
 * Sends a new nickname to change_nickname/changeNickname and reports whether the change went
 * through, the server's message, and the gold left afterwards. success says whether the reply was
 * read at all, and isSuccess is the server's own verdict, so a refused change can arrive as
 * success true with isSuccess false.
 */
using System;
using System.Collections.Specialized;
using System.Net;

namespace MJM.Network.ChangeNickname
{
    /// <summary>
    /// ニックネーム変更リクエストパケット
    /// </summary>
    class RequestChangeNickname : JSONTextHttpPost
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="nickname">ニックネーム</param>
        /// <param name="receiveCallback">レスポンスを受け取る為のコールバック</param>
        public RequestChangeNickname(string nickname, ReceiveChangeNicknameCallback receiveCallback)
                : base("change_nickname/changeNickname", makeQuery(nickname))
        {
            receiver = receiveCallback;
        }

        /// <summary>
        /// リクエストのクエリを生成
        /// </summary>
        /// <param name="nickname">ニックネーム</param>
        /// <returns>リクエストのクエリ</returns>
        private static NameValueCollection makeQuery(string nickname)
        {
            return new NameValueCollection() {
                {"ver", PrjConfig.AppVersion},
                {"nickname", nickname ?? string.Empty},
            };
        }

        /// <summary>
        /// レスポンスを受信時の処理
        /// </summary>
        /// <typeparam name="ResultType">レスポンスの型</typeparam>
        /// <param name="statusCode">ステータスコード</param>
        /// <param name="result">レスポンス内容</param>
        protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType result, string message)
        {
            bool success = (statusCode == HttpStatusCode.OK);

            // These are the values the callback sees on failure: isSuccess false, an empty message
            // rather than null, and 0 gold.
            bool isSuccess = false;
            string resultMessage = string.Empty;
            int afterGold = 0;

            if (success)
            {
                try
                {
                    var resultDict = JSONUtil.ToJSONObject(result.ToString());
                    if (resultDict == null)
                    {
                        success = false;
                    }
                    else
                    {
                        isSuccess = JSONUtil.GetBooleanFromJSON(resultDict, "is_success");
                        resultMessage = JSONUtil.GetStringFromJSON(resultDict, "result_msg");
                        // The three fields are read in order. If after_gold throws, isSuccess and
                        // resultMessage keep the values already read while success turns false.
                        afterGold = (int)JSONUtil.GetNumberFromJSON(resultDict, "after_gold");
                    }
                }
                catch (Exception)
                {
                    success = false;
                }
            }
            else
            {
                //  error
            }

            // In the callback's arguments, the message and gold come before isSuccess.
            receiver(success, statusCode, resultMessage, afterGold, isSuccess);
        }

        //  レスポンスを受け取る為のコールバック
        private ReceiveChangeNicknameCallback receiver;
    }
}
