/*
 * Fetches "playdata/getModeData" for one main-menu mode. The reply gives the play ticket, a
 * ticket-usable flag, league data for the 4ma and 3ma keys, a double-up win streak, and tournament
 * v2 menu data for the "ton" and "san" sections. The constructor sends the app version and the
 * mode number. It also keeps the mode, because Receive needs it to choose the ticket type when the
 * reply shows no tickets. Receive parses only on HTTP 200 and calls the callback once. The two
 * private helpers turn each tournament v2 section into display data and into parameters, and any
 * exception they throw marks the whole reply as failed.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using MJM;
using MJM.Network.Playdata;
using MJM.Item;

namespace MJM.Network.Playdata
{
	internal class RequestGetModeData : JSONTextHttpPost
	{
		private ReceiveGetModeData receiver;
		/// <summary>
		/// Read in Receive to choose which ticket the mode needs when the reply reports a ticket
		/// count of zero or less.
		/// </summary>
		private Menu.MainModeType requestMainModeType;

		public RequestGetModeData(Menu.MainModeType mainModeType, ReceiveGetModeData receiveCallback)
			: base("playdata/getModeData", makeQuery(mainModeType))
		{
			this.requestMainModeType = mainModeType;
			this.receiver = receiveCallback;
		}

		private static NameValueCollection makeQuery(Menu.MainModeType mainModeType)
		{
			var query = new NameValueCollection();
			query.Add("ver"           , PrjConfig.AppVersion); // 現在のアプリのバージョン
			// Sent as the enum's integer value, e.g. a mode whose underlying value is 3 goes out
			// as "3".
			query.Add("mainmenu_mode" , ((int)mainModeType).ToString()); // メインメニューで選択したモード類別
			return query;
		}

		protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType result, string message)
		{
			bool isSuccess = (statusCode == HttpStatusCode.OK);
			PlayTicket? playTicket = null;
			// Starts true, so a non-200 reply or a failure before "can_use_ticket" is read reports
			// the ticket as usable.
			bool canUseTicket = true;
			Prj.Tuple<PlayerLeagueData, PlayerLeagueResult> leagueData4 = default(Prj.Tuple<PlayerLeagueData, PlayerLeagueResult>);
			Prj.Tuple<PlayerLeagueData, PlayerLeagueResult> leagueData3 = default(Prj.Tuple<PlayerLeagueData, PlayerLeagueResult>);
			// Stays null when the reply has no double-up streak or was not parsed.
			int? wonCount = null;
            // Each stays null when its tournament v2 section is absent or parsing fails first.
            Menu.TournamentV2ModeMenuData tournamentV2ModeMenuData4Ma = null;
            Menu.TournamentV2ModeMenuData tournamentV2ModeMenuData3Ma = null;
            Menu.TournamentV2ModeMenuParam tournamentV2ModeMenuParam4Ma = null;
            Menu.TournamentV2ModeMenuParam tournamentV2ModeMenuParam3Ma = null;

			if (isSuccess)
			{
				try
				{
					Hashtable jsonTable = JSONUtil.ToJSONObject(result.ToString());

					if (jsonTable == null)
						throw new Exception("ResponseJSONTable is NULL");
					
					var ticketNum = (int)JSONUtil.GetNumberFromJSON(jsonTable, "ticket_num");
					// A positive count yields the real ticket. Zero or a negative count falls
					// through to a placeholder that only records which ticket type the mode needs.
					if (ticketNum > 0) {
						playTicket = new PlayTicket(
							(long)JSONUtil.GetNumberFromJSON(jsonTable, "unique_id"),
							ticketNum,
							JSONUtil.GetStringFromJSON(jsonTable, "name"),
							(TicketImageType)(int)JSONUtil.GetNumberFromJSON(jsonTable, "image_type")
						);
					} else {
						// チケット所持していない場合は画像タイプから、どのチケットが必要なのかを取得する
						TicketImageType type = TicketImageType.Unknown;
						// OfficialDani, OfficialEventD and OfficialHighRank need the Dani ticket,
						// and OfficialEvent needs the event ticket. OfficialSpecial and
						// OfficialEventC need the special-mode ticket; any other mode keeps
						// TicketImageType.Unknown.
						switch (this.requestMainModeType) {
							case Menu.MainModeType.OfficialDani:
								type = TicketImageType.DaniPlayTicket;
								break;

							case Menu.MainModeType.OfficialEvent:
								type = TicketImageType.EventPlayTicket;
								break;

							case Menu.MainModeType.OfficialEventD:
								type = TicketImageType.DaniPlayTicket;
								break;

							case Menu.MainModeType.OfficialSpecial:
							case Menu.MainModeType.OfficialEventC:
								type = TicketImageType.SpecialModePlayTicket;
								break;

							case Menu.MainModeType.OfficialHighRank:
								type = TicketImageType.DaniPlayTicket;
								break;

						}
						// Placeholder with id 0, count 0 and an empty name, so only its image type
						// carries meaning.
						playTicket = new PlayTicket(0, 0, String.Empty, type);
					}

					canUseTicket = JSONUtil.GetBooleanFromJSON(jsonTable, "can_use_ticket");

					// リーグ情報
					leagueData4 = RequestGetPlaydata.GetLeagueDataFromJSON(jsonTable, "league_data_4ma");
					// Uses the league parser from RequestGetPlaydata, so both replies decode
					// league data the same way.
					leagueData3 = RequestGetPlaydata.GetLeagueDataFromJSON(jsonTable, "league_data_3ma");

					// ダブルアップ情報
					wonCount = (int?)JSONUtil.NoExeption.GetNumberFromJSON(jsonTable, "straight_victories_doubleup");

					// リーグ戦 v2
					{
						// The "ton" section feeds the 4Ma variables and the "san" section the 3Ma
						// ones. Each section goes to both helpers, which return null when it is
						// absent.
						var tournamentTable = JSONUtil.NoExeption.GetTableFromJSON(jsonTable, "tournament_v2_ton_data");
						tournamentV2ModeMenuData4Ma = getTournamentV2ModeMenuData(tournamentTable);
						tournamentV2ModeMenuParam4Ma = getTournamentV2ModeMenuParam(tournamentTable);
					}
					{
						var tournamentTable = JSONUtil.NoExeption.GetTableFromJSON(jsonTable, "tournament_v2_san_data");
						tournamentV2ModeMenuData3Ma = getTournamentV2ModeMenuData(tournamentTable);
						tournamentV2ModeMenuParam3Ma = getTournamentV2ModeMenuParam(tournamentTable);
					}
				}
				catch (Exception)
				{
					isSuccess = false;
				}
			}
			// PlayTicket.Empty is used when no ticket was assigned, as on a non-200 reply or an
			// exception before the ticket step.
			receiver(isSuccess, statusCode, playTicket ?? PlayTicket.Empty, canUseTicket, leagueData4.Item1, leagueData3.Item1, leagueData4.Item2, leagueData3.Item2, wonCount, tournamentV2ModeMenuData4Ma, tournamentV2ModeMenuParam4Ma, tournamentV2ModeMenuData3Ma, tournamentV2ModeMenuParam3Ma);
		}

		/// <summary>
		/// Builds display data from four sub-tables of one tournament v2 section: schedule,
		/// user_data, entry_ticket_data and select_pro_data. The sub-tables and most fields use the
		/// plain getters, while the NoExeption reads may yield null.
		/// </summary>
		private Menu.TournamentV2ModeMenuData getTournamentV2ModeMenuData(Hashtable tournamentTable) {
			if (tournamentTable == null)
				return null;

			var scheduleTable = JSONUtil.GetTableFromJSON(tournamentTable, "schedule");
			// A missing pro id list becomes a null array rather than an empty one.
			var proUserIdList = JSONUtil.NoExeption.GetNumberArrayFromJSON(scheduleTable, "pro_user_id_list");
			var schedule = new Menu.TournamentV2ModeMenuData.TournamentV2Schedule(
				(int)JSONUtil.GetNumberFromJSON(scheduleTable, "tournament_id"),
				(int)JSONUtil.GetNumberFromJSON(scheduleTable, "season_num"),
				GameModeUtil.ModeNumberToGameMode((int)JSONUtil.GetNumberFromJSON(scheduleTable, "game_mode")),
				(Tournament.StageID)(int)JSONUtil.GetNumberFromJSON(scheduleTable, "stage_num"),
				JSONUtil.GetBooleanFromJSON(scheduleTable, "is_stage_finished"),
				JSONUtil.NoExeption.GetStringFromJSON(scheduleTable, "remain_day"),
				JSONUtil.NoExeption.GetStringFromJSON(scheduleTable, "period_of_stage_str"),
				proUserIdList != null ? proUserIdList.Select(a => (int)a).ToArray() : null
			);

			var userDataTable = JSONUtil.GetTableFromJSON(tournamentTable, "user_data");
			var userCurrentResult = JSONUtil.NoExeption.GetNumberArrayFromJSON(userDataTable, "results");
			var userData = new Menu.TournamentV2ModeMenuData.TournamentV2UserData(
				userCurrentResult != null ? userCurrentResult.Select(a => (Tournament.StageResult)(int)a).ToArray() : new Tournament.StageResult[]{},
				(int?)JSONUtil.NoExeption.GetNumberFromJSON(userDataTable, "current_rank"),
				JSONUtil.NoExeption.GetBooleanFromJSON(userDataTable, "is_current_rank_win")
			);
			
			var entryTicketDataTable = JSONUtil.GetTableFromJSON(tournamentTable, "entry_ticket_data");
			var entryTicketData = new Menu.TournamentV2ModeMenuData.TournamentV2EntryTicketData(
				(int)JSONUtil.GetNumberFromJSON(entryTicketDataTable, "need_ticket_num"),
				JSONUtil.NoExeption.GetStringFromJSON(entryTicketDataTable, "expire_days_str")
			);

			var selectProDataTable = JSONUtil.GetTableFromJSON(tournamentTable, "select_pro_data");
			var selectProDataList = new System.Collections.Generic.List<Menu.TournamentV2ModeMenuData.TournamentV2SelectProData.Element>();
			// Every "pro_list" entry must be a Hashtable, or ToArray throws and the whole reply
			// fails.
			var proList = (Hashtable[])JSONUtil.GetArrayFromJSON(selectProDataTable, "pro_list").ToArray(typeof(Hashtable));
			foreach (var selectProData in proList) {
				selectProDataList.Add(new Menu.TournamentV2ModeMenuData.TournamentV2SelectProData.Element(
					(int)JSONUtil.GetNumberFromJSON(selectProData, "user_id"),
					JSONUtil.GetStringFromJSON(selectProData, "nickname"),
					(int)JSONUtil.GetNumberFromJSON(selectProData, "reward_chip")
				));
			}
			var entrySelectProData = new Menu.TournamentV2ModeMenuData.TournamentV2SelectProData(
				selectProDataList,
				JSONUtil.GetBooleanFromJSON(selectProDataTable, "is_available_select")
			);

			return new Menu.TournamentV2ModeMenuData(schedule, userData, entryTicketData, entrySelectProData);
		}

		/// <summary>
		/// Reads three of the same sub-tables again, this time for the selected pro id, entry
		/// status, and the user's ticket count, sell count and total price.
		/// </summary>
		private Menu.TournamentV2ModeMenuParam getTournamentV2ModeMenuParam(Hashtable tournamentTable) {
			if (tournamentTable == null)
				return null;

			var userDataTable = JSONUtil.GetTableFromJSON(tournamentTable, "user_data");
			var selectProDataTable = JSONUtil.GetTableFromJSON(tournamentTable, "select_pro_data");
			var entryTicketDataTable = JSONUtil.GetTableFromJSON(tournamentTable, "entry_ticket_data");

			return new Menu.TournamentV2ModeMenuParam(
				(int)JSONUtil.GetNumberFromJSON(selectProDataTable, "selected_user_id"),
				(Menu.TournamentV2ModeMenuParam.EntryStat)JSONUtil.GetNumberFromJSON(userDataTable, "entry_status"),
				(int)JSONUtil.GetNumberFromJSON(entryTicketDataTable, "user_ticket_num"),
				(int)JSONUtil.GetNumberFromJSON(entryTicketDataTable, "sell_ticket_num"),
				(int)JSONUtil.GetNumberFromJSON(entryTicketDataTable, "total_ticket_price")
			);
		}
	}
}
