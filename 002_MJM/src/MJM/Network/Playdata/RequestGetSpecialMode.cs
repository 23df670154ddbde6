/*
 * Fetches "playdata/getSpecialMode" with an empty query. The reply gives the special mode list, an
 * event C mode, a double-up mode setting and a list of event D modes. Receive parses only on HTTP
 * 200 and passes each mode table to createSpecialModeDataFromTable, which reads the common fields
 * and attaches extra data chosen by game mode. Bad entries in the two lists are skipped one at a
 * time. A failure in the event C table, the double-up table or the top-level reads makes isSuccess
 * false, yet the callback is still called once with what was collected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using MJM;
using MJM.SpMode;
using MJM.DoubleupMode;
using MJM.Network;

namespace MJM.Network.Playdata
{	internal class RequestGetSpecialMode : JSONTextHttpPost
	{
		private ReceiveGetSpecialModeCallback receiver;

		public RequestGetSpecialMode(ReceiveGetSpecialModeCallback receiveCallback)
			: base("playdata/getSpecialMode", makeQuery())
		{
			this.receiver = receiveCallback;
		}

		private static NameValueCollection makeQuery()
		{
			var query = new NameValueCollection();
			return query;
		}

		protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType result, string message)
		{
			bool isSuccess = (statusCode == HttpStatusCode.OK);
            // The lists start empty rather than null, so the callback receives list objects even
            // on failure.
            List<SpecialModeData> specialModeList = new List<SpecialModeData> ();
            SpecialModeData eventCmode = null;
			List<SpecialModeData> eventDmode = new List<SpecialModeData>();
			DoubleupModeSetting doubleupModeSetting = null;
            string mainButtonFileName = null;
            string deliveryFileName = null;
            string specialModeRankingUrl = null;

            // Read later from the same top-level "main_button_file_name" and "delivery_file_name"
            // keys as the special-mode pair, so both pairs hold the same strings when both lists
            // are present.
            string eventDmainButtonFileName = null;
            string eventDdeliveryFileName = null;

			if (isSuccess)
			{
				try
				{
					Hashtable jsonTable = JSONUtil.ToJSONObject(result.ToString());

					if (jsonTable == null)
						throw new Exception("ResponseJSONTable is NULL");



					{ // 特殊モード一覧
						// Read with the plain getter, unlike the event D list; the null check
						// still covers a null return.
						ArrayList specialModes = JSONUtil.GetArrayFromJSON(jsonTable, "special_mode_list");
						if (specialModes != null)
						{
                            // The button, delivery and ranking strings are read only when the
                            // special mode list is present; otherwise they stay null.
                            mainButtonFileName = JSONUtil.NoExeption.GetStringFromJSON(jsonTable, "main_button_file_name");
                            deliveryFileName = JSONUtil.NoExeption.GetStringFromJSON(jsonTable, "delivery_file_name");
                            // 特殊モードの一覧が更新されるメニューランキングのwebview URL
                            specialModeRankingUrl = JSONUtil.NoExeption.GetStringFromJSON(jsonTable, "special_mode_ranking_url");

                            for (int i = 0; i < specialModes.Count; ++i)
							{
								// Entries that are not JSON objects are skipped.
								var specialMode = specialModes[i] as Hashtable;
								if (specialMode == null)
									continue;

								// A per-entry catch drops a malformed mode and moves on. E.g.
								// three entries where the second throws yield a two-element list.
								try
								{
									specialModeList.Add(createSpecialModeDataFromTable(specialMode));
								}
								catch (Exception)
								{
								}
							}
						}
					}

					{ // イベントCモード
						Hashtable specialMode = JSONUtil.NoExeption.GetTableFromJSON(jsonTable, "eventc_mode");
						if (specialMode != null)
						{
							// This call has no catch of its own, so a malformed event C table
							// fails the whole reply and the event D list is never read.
							eventCmode = createSpecialModeDataFromTable(specialMode);
						}
					}

					// ダブルアップモードは
					if( eventCmode == null)
					{ // ダブルアップモード
						Hashtable doubleupModeTable = JSONUtil.NoExeption.GetTableFromJSON(jsonTable, "doubleup_mode");
						if( doubleupModeTable != null )
						{
							// The double-up table is parsed twice: once as a generic mode, and
							// once for its own initial bet, chip limit and open and close times,
							// which use the plain getters.
							doubleupModeSetting = new DoubleupModeSetting(
								createSpecialModeDataFromTable(doubleupModeTable),
								(int)JSONUtil.GetNumberFromJSON(doubleupModeTable, "initial_bet"),
								(int)JSONUtil.GetNumberFromJSON(doubleupModeTable, "chip_limit"),
								JSONUtil.GetStringFromJSON(doubleupModeTable, "weekday_open_time"),
								JSONUtil.GetStringFromJSON(doubleupModeTable, "weekday_close_time"),
								JSONUtil.GetStringFromJSON(doubleupModeTable, "holiday_open_time"),
								JSONUtil.GetStringFromJSON(doubleupModeTable, "holiday_close_time")
							);
						}
					}

					{ // 「全国大会予選 3マ」の モード選択リスト
						// Read through NoExeption, so an absent event D list leaves eventDmode
						// empty.
						ArrayList eventDmodes = JSONUtil.NoExeption.GetArrayFromJSON(jsonTable, "eventd_mode_list");
						if (eventDmodes != null)
						{
							eventDmainButtonFileName = JSONUtil.NoExeption.GetStringFromJSON(jsonTable, "main_button_file_name");
							eventDdeliveryFileName = JSONUtil.NoExeption.GetStringFromJSON(jsonTable, "delivery_file_name");

							for (int i = 0; i < eventDmodes.Count; ++i)
							{
								var eventDmodeHashtable = eventDmodes[i] as Hashtable;
								if (eventDmodeHashtable == null)
									continue;

								try
								{
									eventDmode.Add(createSpecialModeDataFromTable(eventDmodeHashtable));
								}
								catch (Exception)
								{
								}
							}
						}
					}
				}
				catch (Exception)
				{
					// Anything collected before the failure is still passed on; only isSuccess
					// tells the caller the reply was incomplete.
					isSuccess = false;
				}
			}

			// A new SpecialModeSetting is always built from the collected list and strings, so it
			// is never null.
			this.receiver(isSuccess, statusCode, new SpecialModeSetting(specialModeList.ToArray(), mainButtonFileName, deliveryFileName, specialModeRankingUrl), eventCmode, doubleupModeSetting, eventDmode);
		}

		/// <summary>
		/// 特殊モードのHashtableから、SpecialModeDataクラスを作成する。
		/// </summary>
		/// <remarks>
		/// 新しく特殊モードの情報を受け取るようにしたい場合などは、このメソッドに修正を加える。
		/// </remarks>
		/// <param name="spMode">Special mode.</param>
		private static SpecialModeData createSpecialModeDataFromTable(Hashtable spMode)
		{
			// table_config_id, mode_no, mjchip_charge, config_hash and name use the plain getters.
			// The NoExeption reads fall back to false, 0 or null; e.g. a table without
			// "mjchip_rate" or "schedule_id" yields 0 for both.
			int tableConfigID = (int)JSONUtil.GetNumberFromJSON(spMode, "table_config_id");
			GameMode gameMode = GameModeUtil.ModeNumberToGameMode((int)JSONUtil.GetNumberFromJSON(spMode, "mode_no"));
			// A missing or false "is_slow_table" gives GameModeAttribute.Normal; only true gives
			// SlowGame.
			GameModeAttribute attribute = (JSONUtil.NoExeption.GetBooleanFromJSON(spMode, "is_slow_table") ?? false) ? GameModeAttribute.SlowGame : GameModeAttribute.Normal;
			int mjchipRate = (int?)JSONUtil.NoExeption.GetNumberFromJSON(spMode, "mjchip_rate") ?? 0;
			int mjchipCharge = (int)JSONUtil.GetNumberFromJSON(spMode, "mjchip_charge");
			int mjchipDeposit = (int?)JSONUtil.NoExeption.GetNumberFromJSON(spMode, "mjchip_deposit") ?? 0;
			string startTime = JSONUtil.NoExeption.GetStringFromJSON(spMode, "start_time");
			string endTime = JSONUtil.NoExeption.GetStringFromJSON(spMode, "end_time");
			string configHash = JSONUtil.GetStringFromJSON(spMode, "config_hash");
			int scheduleId = (int?)JSONUtil.NoExeption.GetNumberFromJSON(spMode, "schedule_id") ?? 0;
			string weekdayOpenTime = JSONUtil.NoExeption.GetStringFromJSON(spMode, "weekday_open_time");
			string weekdayCloseTime = JSONUtil.NoExeption.GetStringFromJSON(spMode, "weekday_close_time");
			string holidayOpenTime = JSONUtil.NoExeption.GetStringFromJSON(spMode, "holiday_open_time");
			string holidayCloseTime = JSONUtil.NoExeption.GetStringFromJSON(spMode, "holiday_close_time");
			string name = JSONUtil.GetStringFromJSON(spMode, "name");
			// Fetched for every mode but read only by the ikkyoku cases below.
			Hashtable ikkyokuRewardTable = JSONUtil.NoExeption.GetTableFromJSON(spMode, "ikkyoku_reward_table");

			// The game mode decides which extra data object joins the common fields. The chip
			// competition and genten koubou modes both read "variation_chip".
			switch (gameMode)
			{
				case GameMode.OfficialEventCChipCompetitionTonpu:
				case GameMode.OfficialEventCChipCompetitionSanma:
					return new SpecialModeData(tableConfigID, gameMode, attribute, mjchipRate, mjchipCharge, mjchipDeposit, startTime, endTime, configHash, scheduleId, weekdayOpenTime, weekdayCloseTime, holidayOpenTime, holidayCloseTime, name,
						new SpecialModeData.ChipCompetitionData((int)JSONUtil.GetNumberFromJSON(spMode, "variation_chip"))
					);

				case GameMode.OfficialEventCGentenKoubouTonpu:
				case GameMode.OfficialEventCGentenKoubouSanma:
					return new SpecialModeData(tableConfigID, gameMode, attribute, mjchipRate, mjchipCharge, mjchipDeposit, startTime, endTime, configHash, scheduleId, weekdayOpenTime, weekdayCloseTime, holidayOpenTime, holidayCloseTime, name,
						new SpecialModeData.GentenKoubouData((int)JSONUtil.GetNumberFromJSON(spMode, "variation_chip"))
					);

				case GameMode.OfficialEventCIkkyokuDoubleDora4Nin:
				case GameMode.OfficialEventCIkkyokuDoubleDora3Nin:
				case GameMode.OfficialEventCIkkyokuAka2Mai4Nin:
				case GameMode.OfficialEventCIkkyokuAka2Mai3Nin:
				case GameMode.OfficialEventCIkkyokuBakuDora4Nin:
				case GameMode.OfficialEventCIkkyokuBakuDora3Nin:
				case GameMode.OfficialEventDIkkyokuDoubleDora3Nin:
				case GameMode.OfficialEventDIkkyokuAka2Mai3Nin:
				case GameMode.OfficialEventDIkkyokuBakuDora3Nin:
				case GameMode.OfficialEventCIkkyoku4Nin:
				case GameMode.OfficialEventCIkkyoku3Nin:
					// Adds one entry per RewardType value, each looked up in the reward table
					// under ToJsonKey, so the dictionary has as many entries as RewardType has
					// values.
					var dic = new Dictionary<SpecialModeData.IkkyokuData.RewardType, int>();
					foreach (var rewardType in (SpecialModeData.IkkyokuData.RewardType[])Enum.GetValues(typeof(SpecialModeData.IkkyokuData.RewardType))) {
						dic.Add(rewardType, (int)JSONUtil.GetNumberFromJSON(ikkyokuRewardTable, SpecialModeData.IkkyokuData.ToJsonKey(rewardType)));
					}
					return new SpecialModeData(tableConfigID, gameMode, attribute, mjchipRate, mjchipCharge, mjchipDeposit, startTime, endTime, configHash, scheduleId, weekdayOpenTime, weekdayCloseTime, holidayOpenTime, holidayCloseTime, name,
						new SpecialModeData.IkkyokuData(dic)
					);
					
				case GameMode.OfficialEventCDoubleupDoubleDora3Nin:
				case GameMode.OfficialEventCDoubleupAka2Mai3Nin:
				case GameMode.OfficialEventCDoubleupBakuDora3Nin:
				case GameMode.OfficialEventCDoubleupDoraZoushoku3Nin:
				case GameMode.OfficialEventCDoubleupInflation3Nin:
				case GameMode.OfficialEventCDoubleupTonpu:
				case GameMode.OfficialEventCDoubleupSanma:
					// Initial bet and chip limit come from the mode's own table, the same keys the
					// double-up setting reads in Receive.
					return new SpecialModeData(tableConfigID, gameMode, attribute, mjchipRate, mjchipCharge, mjchipDeposit, startTime, endTime, configHash, scheduleId, weekdayOpenTime, weekdayCloseTime, holidayOpenTime, holidayCloseTime, name,
						new SpecialModeData.DoubleupData((int)JSONUtil.GetNumberFromJSON(spMode, "initial_bet"), (int)JSONUtil.GetNumberFromJSON(spMode, "chip_limit"))
					);

				// Modes not listed above get the base SpecialModeData with no extra data.
				default:
					// 上記の特殊な場合に引っかからない場合は、とりあえずベースクラスを返す。
					return new SpecialModeData(tableConfigID, gameMode, attribute, mjchipRate, mjchipCharge, mjchipDeposit, startTime, endTime, configHash, scheduleId, weekdayOpenTime, weekdayCloseTime, holidayOpenTime, holidayCloseTime, name);
			}

		}
	}
}
