/*
 * Buys tournament v2 entry tickets through "playdata/tournamentV2BuyEntryTicket". It sends the app
 * version, tournament id, stage number, purchase count and price. Receive parses the reply
 * whatever the HTTP status. It passes the callback a response code, the ticket, gold and chip
 * totals after the purchase, and a status text.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Net;
using MJM;
using MJM.Network.Playdata;

namespace MJM.Network.Playdata
{
	internal class RequestTournamentV2BuyEntryTicket : JSONTextHttpPost
	{
		private ReceiveTournamentV2BuyEntryTicketCallback receiver;

		public RequestTournamentV2BuyEntryTicket(int tournament_id, Tournament.StageID stage_id, int purchase_num, int purchase_price, ReceiveTournamentV2BuyEntryTicketCallback receiveCallback)
			: base("playdata/tournamentV2BuyEntryTicket", makeQuery(tournament_id, stage_id, purchase_num, purchase_price))
		{
			this.receiver = receiveCallback;
		}

		private static NameValueCollection makeQuery(int tournament_id, Tournament.StageID stage_id, int purchase_num, int purchase_price)
		{
			var query = new NameValueCollection();
			query.Add("ver", PrjConfig.AppVersion);
			query.Add("tournament_id", tournament_id.ToString());
			query.Add("stage_num", ((int)stage_id).ToString());
			query.Add("purchase_num", purchase_num.ToString());
			query.Add("purchase_price", purchase_price.ToString());
			return query;
		}

		protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType result, string message)
		{
			bool isSuccess = (statusCode == HttpStatusCode.OK);
			int after_ticket_num = 0;
			int after_gold_num = 0;
			int after_chip_num = 0;
			// These defaults reach the callback when parsing fails: an Unknown code, zero totals
			// and an empty status string.
			TournamentV2BuyEntryTicketResponseCode status_code = TournamentV2BuyEntryTicketResponseCode.Unknown;
			string result_status_str = string.Empty;
			
			// Parsed even on non-200 replies, so an error body can still supply a status code
			// while isSuccess stays false.
			try
			{
				Hashtable jsonTable = JSONUtil.ToJSONObject(result.ToString());

				if (jsonTable == null)
				{
					throw new Exception("ResponseJSONTable is NULL");
				}
				// .Value throws InvalidOperationException when the NoExeption read returns null,
				// which sends control to the catch.
				status_code = (TournamentV2BuyEntryTicketResponseCode)((int)JSONUtil.NoExeption.GetNumberFromJSON(jsonTable, "status_code").Value);
				after_ticket_num = (int)JSONUtil.GetNumberFromJSON(jsonTable, "after_ticket_num");
				after_gold_num = (int)JSONUtil.GetNumberFromJSON(jsonTable, "after_gold_num");
				after_chip_num = (int)JSONUtil.GetNumberFromJSON(jsonTable, "after_chip_num");
				// A missing status string becomes empty rather than null.
				result_status_str = JSONUtil.NoExeption.GetStringFromJSON(jsonTable, "result_status_str") ?? string.Empty;
			}
			catch (Exception)
			{
				// Values read before the failure are kept, e.g. a valid status code with the
				// totals still 0.
				isSuccess = false;
			}
			this.receiver(isSuccess, statusCode, status_code, after_ticket_num, after_gold_num, after_chip_num, result_status_str);
		}
	}
}
