/*
 * Reports a memory warning to "report/mem_warn" with a type code and the free and total memory
 * figures, all sent as decimal strings. The query carries no "ver" entry. Receive decides success
 * from the HTTP status alone, without reading the body.
 */
using System.Net;
using System.Collections.Specialized;
using MJM.Network;


namespace MJM.Network.Report
{
	/// <summary>
	///  memWarning通知HTTP-REQUEST。
	/// </summary>
	class RequestMemWarn : JSONTextHttpPost
	{
		//受取人。
		private ReceiveMemWarnCallback receiver;


		/// <summary>
		///  コンストラクタ。
		/// </summary>
		public RequestMemWarn(
            int type, 
            long free, 
            long total,
			ReceiveMemWarnCallback receiveCallback)
            : base(
                "report/mem_warn", 
                makeQuery(
                    type, 
					free,
					total)
			)
		{
			this.receiver = receiveCallback;
		}


		/// <summary>
		/// クエリ生成。
		/// </summary>
		/// <returns>生成クエリ。</returns>
		private static NameValueCollection makeQuery(
            int type, 
            long free, 
            long total)
		{
			// The long values are written with ToString and no unit conversion, so free = 52428800
			// is sent as "52428800".
			NameValueCollection queries = new NameValueCollection()
			{
				{"type", type.ToString()},
				{"free", free.ToString()},
				{"total", total.ToString()}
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
			bool success =  statusCode == HttpStatusCode.OK;

			if(!success)
			{
			}
			// The callback receives only the flag and the status code.
			receiver(success, statusCode);
		}
		#endregion
	}
}
