/*
 * Posts to "playdata/applyResult" with a query holding only the app version, and turns the JSON
 * reply into an ApplyResultData with optional tournament and tournament v2 stage results. The
 * constructor gives the path and query to JSONTextHttpPost and stores the callback. The overridden
 * Receive parses the body only on HTTP 200 and then calls that callback once. A parsing exception
 * makes isSuccess false but does not skip the callback, which still gets any result object
 * assigned before the failure.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using MJM;
using MJM.ApplyResult;
using MJM.Network.Playdata;

namespace MJM.Network.Playdata
{
	internal class RequestApplyResult : JSONTextHttpPost
	{
		private ReceiveApplyResultCallback receiver;

		public RequestApplyResult(ReceiveApplyResultCallback receiveCallback)
			: base("playdata/applyResult", makeQuery())
		{
			this.receiver = receiveCallback;
		}

		private static NameValueCollection makeQuery()
		{
			var query = new NameValueCollection();
			query.Add("ver"           , PrjConfig.AppVersion); // 現在のアプリのバージョン
			return query;
		}

		protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType result, string message)
		{
			bool isSuccess = (statusCode == HttpStatusCode.OK);
			// Both stay null when the status is not 200, when their section is absent, or when
			// parsing fails before they are assigned.
			TournamentResult tournamentResult = null;
			TournamentV2Result tournamentV2Result = null;
			if (isSuccess)
			{
				try
				{
					Hashtable jsonTable = JSONUtil.ToJSONObject(result.ToString());

					if (jsonTable == null)
						throw new Exception("ResponseJSONTable is NULL");

					// tournament
					var tournamentResultTable = JSONUtil.NoExeption.GetTableFromJSON(jsonTable, "tournament_result");
					if (tournamentResultTable != null) {
						// ArrayList.ToArray(typeof(Hashtable)) throws InvalidCastException if any
						// list element is not a Hashtable, and control then goes to the catch
						// below.
						var stageResultArray = (Hashtable[])JSONUtil.GetArrayFromJSON(tournamentResultTable, "stage_result_list").ToArray(typeof(Hashtable));
						// Each number is cast to int and then to the enum types with no range
						// check, so an unknown code becomes an unnamed enum value rather than an
						// error.
						tournamentResult = new TournamentResult(stageResultArray.Select(a => new TournamentStageResult(
							(Tournament.StageID)(int)JSONUtil.GetNumberFromJSON(a, "stage_num"),
							(Tournament.StageResult)(int)JSONUtil.GetNumberFromJSON(a, "result"),
							(int)JSONUtil.GetNumberFromJSON(a, "add_chip"),
							(int)JSONUtil.GetNumberFromJSON(a, "rank")
						)));
					}

					// tournament_v2
					var tournamentV2ResultTable = JSONUtil.NoExeption.GetTableFromJSON(jsonTable, "tournament_v2_result");
					// Parsed like the section above but with the v2 key names, e.g.
					// "result_status" instead of "result", and with separate rank and pro chip
					// amounts.
					if (tournamentV2ResultTable != null) {
						var stageResultArray = (Hashtable[])JSONUtil.GetArrayFromJSON(tournamentV2ResultTable, "stage_result_list").ToArray(typeof(Hashtable));
						tournamentV2Result = new TournamentV2Result(stageResultArray.Select(a => new TournamentV2StageResult(
							(Tournament.TournamentV2Type)(int)JSONUtil.GetNumberFromJSON(a, "syumoku_no"),
							(int)JSONUtil.GetNumberFromJSON(a, "tournament_id"),
							(int)JSONUtil.GetNumberFromJSON(a, "pro_user_id"),
							(Tournament.StageID)(int)JSONUtil.GetNumberFromJSON(a, "stage_num"),
							(Tournament.StageResult)(int)JSONUtil.GetNumberFromJSON(a, "result_status"),
							(int)JSONUtil.GetNumberFromJSON(a, "my_rank"),
							(int)JSONUtil.GetNumberFromJSON(a, "pro_rank"),
							(int)JSONUtil.GetNumberFromJSON(a, "add_rank_chip"),
							(int)JSONUtil.GetNumberFromJSON(a, "add_pro_chip")
						)));
					}
				}
				catch (Exception)
				{
					// The exception is swallowed so the callback still runs; callers must check
					// isSuccess before relying on the data.
					isSuccess = false;
				}
			}

			// Built on every path, so the callback never receives a null ApplyResultData.
			var applyResultData = new ApplyResultData(tournamentResult, tournamentV2Result);

			this.receiver(isSuccess, statusCode, applyResultData);
		}
	}
}
