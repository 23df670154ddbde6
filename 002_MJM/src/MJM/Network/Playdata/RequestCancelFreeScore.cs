/*
 * Cancels a free-play score on the server. The constructor posts the app version and the cancel
 * key to "playdata/cancelFreeScore". Receive turns the JSON reply into a success flag, a total
 * score and a server message for the stored callback. Receive parses the body whatever the status
 * code, so a non-OK reply that carries JSON can still fill the score and message while success
 * stays false.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Net;
using MJM.Network;

namespace MJM.Network.Playdata
{
    /// <summary>
    /// 自主データ得点取消HTTP-REQUEST。
    /// </summary>
    class RequestCancelFreeScore : JSONTextHttpPost
    {
        //受取人。
        private ReceiveCancelFreeScoreCallback receiver;


        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name='scoreCancelKey'>取消キー。</param>
        /// <param name='receiveCallback'>結果受取人。</param>
        public RequestCancelFreeScore(string scoreCancelKey, ReceiveCancelFreeScoreCallback receiveCallback)
            : base(
                "playdata/cancelFreeScore",
                makeQuery(scoreCancelKey))
        {
            // The callback stored here is what Receive invokes with the parsed result.
            this.receiver = receiveCallback;
        }


        /// <summary>
        /// クエリ生成。
        /// </summary>
        /// <returns>生成クエリ。</returns>
        /// <param name="scoreCancelKey">取消キー。</param>
        private static NameValueCollection makeQuery(string scoreCancelKey)
        {
            NameValueCollection queries = new NameValueCollection()
            {
                { "ver", PrjConfig.AppVersion },
                { "score_cancel_key", scoreCancelKey }
            };
            return queries;
        }


        #region HTTP-REQUEST internal
        /// <summary>
        /// 結果受信。
        /// </summary>
        /// <param name='statusCode'></param>
        /// <param name="result">レスポンスから生成したインスタンス。</param>
        /// <param name='message'>追加メッセージ。</param>
        protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType result, string message)
        {
            bool success =
			    statusCode == HttpStatusCode.OK;
			string errorMsg = String.Empty;
			// These defaults reach the callback when the body is missing or unreadable: a score of
			// 0 and an empty message.
			int totalScore = 0;
			try
			{
				Hashtable ht = JSONUtil.ToJSONObject(result.ToString());
				if(ht == null)
				{
					success = false;
				}
				else
				{
					double? score = JSONUtil.NoExeption.GetNumberFromJSON(ht, "total_score");
					// A null lookup result gives 0, and the int cast truncates a fraction, so
					// 150.9 becomes 150.
					totalScore = (int)(score.HasValue ? score.Value : 0d);
					errorMsg = JSONUtil.GetStringFromJSON(ht, "message");
				}

			}
			catch(Exception e)
			{
				success = false;
			}
			receiver(success, statusCode, totalScore, errorMsg);
        }
        #endregion
		

    }
}
