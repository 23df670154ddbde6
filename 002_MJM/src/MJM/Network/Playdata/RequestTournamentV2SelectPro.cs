/*
 * Sends the chosen pro for a tournament v2 stage through "playdata/tournamentV2SelectPro". The
 * query holds the app version, tournament id, stage number and pro user id. The reply's
 * "is_success" flag and the pro id it reports go to the callback along with the HTTP result.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Net;
using MJM;
using MJM.Network.Playdata;

namespace MJM.Network.Playdata
{
	internal class RequestTournamentV2SelectPro : JSONTextHttpPost
	{
		private ReceiveTournamentV2SelectProCallback receiver;

		public RequestTournamentV2SelectPro(int tournament_id, Tournament.StageID stage_id, int select_pro_user_id, ReceiveTournamentV2SelectProCallback receiveCallback)
			: base("playdata/tournamentV2SelectPro", makeQuery(tournament_id, stage_id, select_pro_user_id))
		{
			this.receiver = receiveCallback;
		}

		private static NameValueCollection makeQuery(int tournament_id, Tournament.StageID stage_id, int select_pro_user_id)
		{
			var query = new NameValueCollection();
			query.Add("ver", PrjConfig.AppVersion);
			query.Add("tournament_id", tournament_id.ToString());
			// StageID goes out as its integer value, the same "stage_num" form the other
			// tournament v2 requests use.
			query.Add("stage_num", ((int)stage_id).ToString());
			query.Add("select_pro_user_id", select_pro_user_id.ToString());
			return query;
		}

		/// <summary>
		/// Parses the body even when the status is not OK. A parse error then leaves is_select_success false and
		/// the id 0, and isSuccess false.
		/// </summary>
		protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType result, string message)
		{
			// isSuccess reflects only the HTTP status and parsing; the body's own "is_success"
			// flag is passed separately as is_select_success.
			bool isSuccess = (statusCode == HttpStatusCode.OK);
			bool is_select_success = false;
			int select_pro_user_id = 0;
			try
			{
				Hashtable jsonTable = JSONUtil.ToJSONObject(result.ToString());

				if (jsonTable == null)
				{
					throw new Exception("ResponseJSONTable is NULL");
				}
				is_select_success = JSONUtil.GetBooleanFromJSON(jsonTable, "is_success");
				select_pro_user_id = (int)JSONUtil.GetNumberFromJSON(jsonTable, "select_pro_user_id");
			}
			catch (Exception)
			{
				isSuccess = false;
			}
			// Called once on every path, whether parsing succeeded or not.
			this.receiver(isSuccess, statusCode, is_select_success, select_pro_user_id);
		}
	}
}
