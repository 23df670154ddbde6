/*
 * Spends an entry ticket for a tournament v2 stage through
 * "playdata/tournamentV2SpendEntryTicket". It sends the app version, tournament id and stage
 * number. The reply's spend flag, remaining ticket count and status text go to the callback with
 * the HTTP result.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Net;
using MJM;
using MJM.Network.Playdata;

namespace MJM.Network.Playdata
{
	internal class RequestTournamentV2SpendEntryTicket : JSONTextHttpPost
	{
		private ReceiveTournamentV2SpendEntryTicketCallback receiver;

		public RequestTournamentV2SpendEntryTicket(int tournament_id, Tournament.StageID stage_id, ReceiveTournamentV2SpendEntryTicketCallback receiveCallback)
			: base("playdata/tournamentV2SpendEntryTicket", makeQuery(tournament_id, stage_id))
		{
			this.receiver = receiveCallback;
		}

		private static NameValueCollection makeQuery(int tournament_id, Tournament.StageID stage_id)
		{
			var query = new NameValueCollection();
			query.Add("ver", PrjConfig.AppVersion);
			query.Add("tournament_id", tournament_id.ToString());
			query.Add("stage_num", ((int)stage_id).ToString());
			return query;
		}

		/// <summary>
		/// The body is parsed regardless of HTTP status. On any parse failure is_spend_success stays false and
		/// after_ticket_num stays 0.
		/// </summary>
		protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType result, string message)
		{
			// isSuccess covers only the HTTP status and parsing; the spend outcome is read
			// separately from the body's "is_spend_success".
			bool isSuccess = (statusCode == HttpStatusCode.OK);
			bool is_spend_success = false;
			int after_ticket_num = 0;
			// Starts empty so the callback gets a non-null string even when parsing fails.
			string result_status_str = string.Empty;
			try
			{
				Hashtable jsonTable = JSONUtil.ToJSONObject(result.ToString());

				if (jsonTable == null)
				{
					throw new Exception("ResponseJSONTable is NULL");
				}
				is_spend_success = JSONUtil.GetBooleanFromJSON(jsonTable, "is_spend_success");
				after_ticket_num = (int)JSONUtil.GetNumberFromJSON(jsonTable, "after_ticket_num");
				// A missing status text becomes an empty string, so the callback never gets null
				// for it.
				result_status_str = JSONUtil.NoExeption.GetStringFromJSON(jsonTable, "result_status_str") ?? string.Empty;
			}
			catch (Exception)
			{
				isSuccess = false;
			}
			// Called once whether parsing succeeded or not, with the defaults for any field not
			// yet read.
			this.receiver(isSuccess, statusCode, is_spend_success, after_ticket_num, result_status_str);
		}
	}
}
