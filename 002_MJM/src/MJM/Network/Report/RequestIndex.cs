/*
 * Sends a usage report to "report/index". It carries report and recovery-data counts, an
 * investigation string, training-mode progress and CPU game counts. The reply supplies the next
 * report count and a clear_ok flag, which go to the callback. They default to 0 and false when the
 * reply is not usable.
 */
using System;
using System.Net;
using System.Collections;
using System.Collections.Specialized;
using MJM.Network;


namespace MJM.Network.Report
{
	/// <summary>
	///  index通知HTTP-REQUEST。
	/// </summary>
	class RequestIndex : JSONTextHttpPost
	{
		//受取人。
		private ReceiveIndexCallback receiver;


		/// <summary>
		///  コンストラクタ。
		/// </summary>
		public RequestIndex(
			int reportCount, 
			int availableRecoveryDataCount, 
			int noRecoveryDataCount,
			string investigationRecovery,
			TrainingReportData trainingReportData,
			int cpu_game_count,
			int offline_cpu_game_count,
			ReceiveIndexCallback receiveCallback)
            : base(
                "report/index", 
                makeQuery(
                    reportCount, 
                    availableRecoveryDataCount, 
                    noRecoveryDataCount, 
                    investigationRecovery,
					trainingReportData,
					cpu_game_count,
					offline_cpu_game_count)
			)
		{
			this.receiver = receiveCallback;
		}


		/// <summary>
		/// クエリ生成。
		/// </summary>
		/// <returns>生成クエリ。</returns>
		private static NameValueCollection makeQuery(
			int reportCount, 
			int availableRecoveryDataCount, 
			int noRecoveryDataCount, 
			string investigationRecovery, 
			TrainingReportData trainingReport,
			int cpu_game_count,
			int offline_cpu_game_count)
		{
			// A null training report is replaced by TrainingReportData.Empty, so the property
			// reads below cannot throw a NullReferenceException.
			if (trainingReport == null)
			{
				trainingReport = TrainingReportData.Empty;
			}

			// The beginner chapter clear counts go as one string built by
			// PrjStringUtil.ConcatWithDelimiter with "," as the delimiter. Every other number is
			// sent as a decimal string.
			NameValueCollection queries = new NameValueCollection()
			{
				{"ver", PrjConfig.AppVersion},
				{"report_count", reportCount.ToString()},
				{"available_recovery_data_count", availableRecoveryDataCount.ToString()},
				{"no_recovery_data_count", noRecoveryDataCount.ToString()},
				{"investigation_data", investigationRecovery},
				{"training_mode_beginner_chapter_clear_data", PrjStringUtil.ConcatWithDelimiter(trainingReport.BeginnerChapterClearCounts, ",")},
                {"training_mode_beginner_chapter_complete_count", trainingReport.BeginnerChapterCompleteCount.ToString()},
                {"training_mode_machiquiz_success_count", trainingReport.MachiQuizSuccessCount.ToString()},
                {"training_mode_tensuuquiz_success_count", trainingReport.TensuuQuizSuccessCount.ToString()},
				{"cpu_game_count", cpu_game_count.ToString()},
				{"offline_cpu_game_count", offline_cpu_game_count.ToString()}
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
			// These defaults are reported when the status is not OK or the body cannot be read:
			// next count 0 and clear_ok false.
			int nextReportCount = 0;
			bool clearOk = false;
			if(success)
			{
				try
				{
					Hashtable ht = JSONUtil.ToJSONObject(result.ToString());
					if(ht == null)
					{
						success = false;
					}
					else
					{
						double? count = JSONUtil.NoExeption.GetNumberFromJSON(ht, "next_report_count");
						// A null lookup yields 0, and a value of 12.7 becomes 12 because the int
						// cast truncates.
						nextReportCount = (int)(count.HasValue ? count.Value : 0d);
						bool? ok = JSONUtil.NoExeption.GetBooleanFromJSON(ht, "clear_ok");
						// A missing or null clear_ok is treated as false.
						clearOk = ok.HasValue ? ok.Value : false;
					}

				}
				catch(Exception e)
				{
					success = false;
				}


			}
			else
			{
			}
			// The callback is reached on every path, including failures, with the defaults above
			// where parsing did not fill a value.
			receiver(success, statusCode, nextReportCount, clearOk);
		}
		#endregion
	}
}
