/*
 * Builds the form body for uploading one finished game's result, posts it through the JSON text
 * POST base class, and turns the server's JSON reply into a GameResultReceiveData for a callback
 * the caller supplies. The constructor's base call runs makeQuery first. makeQuery copies the
 * player info and adds the player's own scores, play-style counts, event and recovery data, error
 * reports and, for games actually played, timing statistics. Receive parses the reply one section
 * at a time: a missing optional section leaves its fields unset, and any exception during the
 * parse marks the whole result as failed. On every outcome, matching info is deleted and the
 * pending error reports are either cleared and saved or restored, and the callback runs last.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using UnityEngine;

using MJM.Item;
using MJM.SpMode;
using MJM.Network;
using MJM.Network.Internal;

namespace MJM.Network.Playdata
{
	/// <summary>
	/// Each instance carries one upload. Its form collection is fixed at construction, and the
	/// server reply is handled by the Receive override, which reports back through the stored
	/// callback.
	/// </summary>
	class RequestUploadGameResult : JSONTextHttpPost
	{
		/// <summary>
		/// Set in the constructor and called at the very end of Receive with the success flag, the
		/// HTTP status, the reply's is_success flag and the parsed data.
		/// </summary>
		private ReceiveUploadGameResultCallback receiver;

		/// <summary>
		/// makeQuery dereferences myPlayData, midGameData and dyingGameData with no null checks.
		/// eventID and agariHaiList may be null, because makeQuery has a fallback for each.
		/// </summary>
		public RequestUploadGameResult(
			  string playSerial
            , int gameID
			, string gameTime
			, GameMode gameMode
			, List<string> uncertaintyList
			, PlayResultData myPlayData
			, NameValueCollection playerInfo
			, List<PaiData> agariHaiList
			, ReceiveUploadGameResultCallback receiveCallback
			, int? eventID
			, MidGameDataForRecovery midGameData
			, MidGameDataForRecovery dyingGameData
			, bool isForceResult
			, bool isGamePlayed
		) 
			: base( "playdata/uploadGameResult", makeQuery(
				playSerial, gameID, gameTime, gameMode, uncertaintyList, myPlayData, playerInfo, agariHaiList, eventID, midGameData, dyingGameData, isForceResult, isGamePlayed
			) ) 
		{
			// Receive resolves the reports that PrepareUpload sets aside, using the same session
			// login ID. On success it calls ClearUploaded and then ErrorObserver.Save. On failure
			// it calls RestoreUpload.
			ErrorObserver.SphingoErrorNoObserver.PrepareUpload( NetworkSessionManager.sessionData.LoginID );
			receiver = receiveCallback;
		}

		#region POST
		/// <summary>
		/// Builds the whole form through a fixed sequence of Add calls, and every value is a
		/// string. Numbers go through ToString and booleans through
		/// NetworkUtil.ToJsonBooleanString. Besides its parameters it reads global state: the app
		/// version, the session login ID, the error observers, the matching server ID and peak
		/// memory. When isGamePlayed is true it also reads timing statistics and commentary error
		/// records.
		/// </summary>
		private static NameValueCollection makeQuery(
			  string playSerial
			, int gameID
			, string gameTime
			, GameMode gameMode
			, List<string> uncertaintyList
			, PlayResultData myPlayData
			, NameValueCollection playerInfo
			, List<PaiData> agariHaiList
			, int? eventID
			, MidGameDataForRecovery midGameData
			, MidGameDataForRecovery dyingGameData
			, bool isForceResult
			, bool isGamePlayed
		)
		{
			// Starting from a copy of playerInfo leaves the caller's collection untouched. If
			// playerInfo already holds one of the keys added below, NameValueCollection.Add stores
			// a second value under that key instead of replacing the first.
			NameValueCollection query = new NameValueCollection( playerInfo );
			query.Add( "ver", PrjConfig.AppVersion );
			query.Add( "play_serial", playSerial );
            query.Add( "game_id", gameID.ToString() );
			query.Add( "game_time", gameTime );
			// The server receives the number from GameModeUtil.ToModeNumber, not the enum's name
			// or its underlying value.
			query.Add( "game_mode", GameModeUtil.ToModeNumber( gameMode ).ToString() );

			//マイ記録
			query.Add( "score", myPlayData.result.score.ToString() );
			query.Add( "tenbou", myPlayData.result.tenbou.ToString() );
			query.Add( "rank", myPlayData.result.rank.ToString() );
			query.Add( "force_end", myPlayData.result.force_end.ToString() );

			//成績データ
			query.Add( "kyoku", myPlayData.style.kyokuCount.ToString() );
			query.Add( "agari", myPlayData.style.agariCount.ToString() );
			query.Add( "jyunme", myPlayData.style.agariJunmeCount.ToString() );
			query.Add( "ahansu", myPlayData.style.agariHanCount.ToString() );
			query.Add( "tsumo", myPlayData.style.tsumoAgariCount.ToString() );
			query.Add( "dora", myPlayData.style.agariDoraCount.ToString() );
			query.Add( "syuntu", myPlayData.style.agariSyuntsuCount.ToString() );
			query.Add( "furikomi", myPlayData.style.furikomiCount.ToString() );
			query.Add( "fhansu", myPlayData.style.furikomiHanCount.ToString() );
			query.Add( "reach", myPlayData.style.reachCount.ToString() );
			query.Add( "naki", myPlayData.style.nakiCount.ToString() );
			query.Add( "tenpai", myPlayData.style.tenpaiCount.ToString() );

			//特殊データ
			query.Add( "yakuman", myPlayData.record.yakumanCount.ToString() );
			query.Add( "max_han", myPlayData.record.maxAgariHan.ToString() );

			//上限役
			query.Add( "max_mangan_num", ( (int)myPlayData.misc.maxManganNum ).ToString() );

			// These misc counters are sent in their plain ToString form, next to max_mangan_num,
			// which is cast to int first.
			query.Add( "chain_of_agari_max", myPlayData.misc.chainOfAgariMax.ToString() );
			query.Add( "haipai_dora_max", myPlayData.misc.haipaiDoraMax.ToString() );

			// Booleans go through ToJsonBooleanString rather than bool.ToString, so every flag in
			// this form shares one encoding; force_result below is sent the same way.
			query.Add("is_chicha", NetworkUtil.ToJsonBooleanString(myPlayData.misc.isChicha));

			query.Add( "is_kill_other", NetworkUtil.ToJsonBooleanString(myPlayData.misc.isKillOther));
			query.Add( "nb_kill_other", myPlayData.misc.nbKillOther.ToString() );

			//不確定学習
			query.Add("uncertainty", PrjStringUtil.ConcatWithDelimiter(uncertaintyList, ","));

			//和了り牌学習
			query.Add("agari_hai", AgariPaiListToString(agariHaiList));
			// A null eventID is sent as 0. For example, eventID 12 sends "12" and null sends "0".
			query.Add("event_id", (eventID.HasValue ? eventID.Value : 0).ToString());
			// syumoku_no is "1" only when eventID has a value and GameModeUtil.IsSanma(gameMode)
			// is true. With no event ID it is "0" whatever the mode, so a null eventID with a mode
			// for which IsSanma holds still sends "0".
			query.Add("syumoku_no", (eventID.HasValue ? (GameModeUtil.IsSanma(gameMode)) ? "1" : "0" : "0"));
			// This runs before PrepareUpload in the constructor, which then moves the reports
			// serialised here into the pending queue.
			query.Add("sphingo_error_list", ErrorObserver.SphingoErrorNoObserver.GetUploadJSONText(NetworkSessionManager.sessionData.LoginID));

			// Both recovery snapshots are always sent, midGameData under the mid_ prefix and
			// dyingGameData under the error_ prefix. Each one sends its match number, tenbou, rank
			// and KyokuNum.
			query.Add("mid_game_id", midGameData.MatchNo.ToString());
			query.Add("mid_tenbou", midGameData.Tenbou.ToString());
			query.Add("mid_rank", midGameData.Rank.ToString());
			query.Add("mid_kyoku", midGameData.KyokuNum.ToString());
			
			query.Add("error_game_id", dyingGameData.MatchNo.ToString());
			query.Add("error_tenbou", dyingGameData.Tenbou.ToString());
			query.Add("error_rank", dyingGameData.Rank.ToString());
			query.Add("error_kyoku", dyingGameData.KyokuNum.ToString());

			// The matching server ID is captured here, at construction, before Receive calls
			// DeleteMatchingInfo on the same API.
			query.Add("matching_server_id", BribeVex.SpAPI.GetMSID().ToString());
			query.Add("force_result", NetworkUtil.ToJsonBooleanString(isForceResult));
			// Peak memory use as Global.MemCheck reports it at the moment the request is built.
			query.Add("mem_use", Global.MemCheck.GetUseMemMax().ToString());

			// ErrorCounter serialises the error counts as JSON text, separately from the sphingo
			// error list above.
			query.Add("app_error_count", ErrorCounter.GetUploadJSONText());
        
			// Timing statistics, commentary error data and the motion skip switch are added only
			// for a game actually played. Otherwise none of the msec_, jikkyo_ or motion_skip_sw
			// keys appear in the form.
			if (isGamePlayed)
			{

				// One stat variable is reused for all four periods. The return value of
				// TryGetStatus is not consulted, so the fields are sent from whatever it wrote to
				// stat.
				TimeMeasurement.MeasureStat stat;
				// 打牌選択からエフェクト開始までの時間(ロード等含む)
				TimeMeasurement.TryGetStatus(TimeMeasurement.PeriodID.JI_DAHAI_DELAY, out stat);
				// Each period sends the same four figures (average, count, maximum and minimum)
				// under the msec_sute prefix, with a period-specific infix in the later three
				// groups.
				query.Add("msec_sute_avr", stat.Average.ToString()); // 平均
				query.Add("msec_sute_cnt", stat.TotalCount.ToString()); // カウント
				query.Add("msec_sute_max", stat.MaxTime.ToString()); // 最大
				query.Add("msec_sute_min", stat.MinTime.ToString()); // 最小
				// シャンテン数のチェック時間
				TimeMeasurement.TryGetStatus(TimeMeasurement.PeriodID.JI_DAHAI_SHANTEN, out stat);
				query.Add("msec_sute_shanten_avr", stat.Average.ToString()); // 平均
				query.Add("msec_sute_shanten_cnt", stat.TotalCount.ToString()); // カウント
				query.Add("msec_sute_shanten_max", stat.MaxTime.ToString()); // 最大
				query.Add("msec_sute_shanten_min", stat.MinTime.ToString()); // 最小
				// 応答待ちの時間
				TimeMeasurement.TryGetStatus(TimeMeasurement.PeriodID.JI_DAHAI_WAIT_ACT, out stat);
				query.Add("msec_sute_waitact_avr", stat.Average.ToString()); // 平均
				query.Add("msec_sute_waitact_cnt", stat.TotalCount.ToString()); // カウント
				query.Add("msec_sute_waitact_max", stat.MaxTime.ToString()); // 最大
				query.Add("msec_sute_waitact_min", stat.MinTime.ToString()); // 最小
				// イベント受信待ちの時間
				TimeMeasurement.TryGetStatus(TimeMeasurement.PeriodID.JI_DAHAI_WAIT_RECV, out stat);
				query.Add("msec_sute_waiteff_avr", stat.Average.ToString()); // 平均
				query.Add("msec_sute_waiteff_cnt", stat.TotalCount.ToString()); // カウント
				query.Add("msec_sute_waiteff_max", stat.MaxTime.ToString()); // 最大
				query.Add("msec_sute_waiteff_min", stat.MinTime.ToString()); // 最小
				// 実況エラー
				query.Add("jikkyo_err1_cnt", Commentary.Manager.Records.Count_ShonpaiNotInHand.ToString());

				// For a played game the count is always sent. The five detail fields follow only
				// when a recorded error can be fetched, so otherwise the server receives
				// jikkyo_err1_cnt with no details.
				Commentary.Manager.RecordStatus.ShonpaiNotInHandError err;
				if ( Commentary.Manager.Records.TryGetShonpaiNotInHandError(out err) )
				{
					query.Add("jikkyo_err1_kaze",err.ba_kaze.ToString());
					query.Add("jikkyo_err1_kyoku",err.ba_kyoku.ToString());
					query.Add("jikkyo_err1_honba",err.ba_honba.ToString());
					query.Add("jikkyo_err1_junme",err.my_junme.ToString());
					query.Add("jikkyo_err1_pn",err.pn.ToString());
				}
				// モーション強制スキップスイッチ
				query.Add("motion_skip_sw",Global.GlobalSequenceAppConfig.MotionSkip.ToString());
			}
			// The returned collection becomes the POST body handed to the base constructor.
			return query;
		}

		/// <summary>
		/// Encodes the winning tiles for the agari_hai field. A null list gives an empty string
		/// instead of throwing.
		/// </summary>
		private static String AgariPaiListToString(List<PaiData> agariPaiList)
		{
			if (agariPaiList == null)
			{
				return string.Empty;
			}
			// Each tile becomes (int)paiNum, plus 1000 when aka is set, so an aka tile and a plain
			// tile with the same number stay distinct. paiNum 5 with aka gives 1005 and without
			// aka gives 5, so a list of plain 3 and aka 5 passes "3" and "1005" with the comma
			// delimiter.
			return PrjStringUtil.ConcatWithDelimiter( agariPaiList.Select(pd => ((int)pd.paiNum + (pd.aka?1000:0)).ToString()), "," );
		}

		#endregion POST

		#region 通信
		#region 成功時
		/// <summary>
		/// Maps the reply onto GameResultReceiveData. is_success starts from the HTTP status and
		/// becomes false if the body gives no JSON object or if anything in the parse throws. The
		/// data object is passed on in every case, so after a failure it may be empty or only
		/// partly filled, keeping whatever sections were parsed before the exception.
		/// </summary>
		protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType receive, string message)
		{
			// Only status 200 counts as success. Any other status skips parsing completely and
			// reports an empty GameResultReceiveData with is_sphinx false.
			bool is_success = (statusCode == HttpStatusCode.OK);
			// Stays false unless the body parses and the reply's is_success key is read. It is
			// separate from the local is_success, which tracks the HTTP status and the parse.
			bool is_sphinx = false;

			// Created before the status check so the callback always gets a non-null object.
			GameResultReceiveData resultReceiveData = new GameResultReceiveData();
			if (is_success)
			{
				// Every section below sits inside this one try. An exception in any section ends
				// parsing, and the catch at the bottom turns it into is_success = false. For
				// example, a status_code string that names no UploadGameResultStatusCode member
				// makes Enum.Parse throw and fails the upload.
				try
				{
					// 受信オブジェクトからハッシュテーブルを取得
					Hashtable hashtable = JSONUtil.ToJSONObject(receive.ToString());
					// The received object is turned into a string with ToString and parsed again.
					// A null result fails the upload without throwing.
					if (hashtable == null)
					{
						is_success = false;
					}
					else
					{
						// スフィンクスが起こったか
						is_sphinx = JSONUtil.GetBooleanFromJSON(hashtable, "is_success");

						// ステータスコード
						resultReceiveData.StatusCode = (UploadGameResultStatusCode)Enum.Parse(typeof(UploadGameResultStatusCode), JSONUtil.GetStringFromJSON(hashtable, "status_code"));

						//麻雀牌取得アニメーションイベント.

						{
							// Sections fetched with the NoExeption getters are optional: a missing
							// key yields null and the matching field stays unset. Inside a section
							// that is present, values read with the plain getters have no
							// fallback, so any exception raised while reading them fails the
							// upload.
							Hashtable chip_event = JSONUtil.NoExeption.GetTableFromJSON(hashtable, "chip_event");
							if (chip_event != null)
							{
								resultReceiveData.MJChip = new GameResultReceiveData.MJChipData();
								resultReceiveData.MJChip.BeforeChipNum = (int)JSONUtil.GetNumberFromJSON(chip_event, "before_chip_num");
								resultReceiveData.MJChip.AfterChipNum = (int)JSONUtil.GetNumberFromJSON(chip_event, "after_chip_num");

								// 麻雀牌の増減
								resultReceiveData.MJChip.AddChipByGame = new int[4];
								// AddChipByGame is indexed by seat position 0 to 3, while the JSON
								// keys use the ID that NetworkUtil.SeatToID gives for each seat.
								for (int i = 0; i < 4; ++i)
								{
									int seat_id = NetworkUtil.SeatToID(i);
									// An ID of 4 maps to the bare key add_chip_by_game with no
									// suffix. Any other ID is appended, so an ID of 2 reads
									// add_chip_by_game2.
									string key = string.Format("add_chip_by_game{0}", seat_id == 4 ? string.Empty : seat_id.ToString());
									var add_chip = JSONUtil.NoExeption.GetNumberFromJSON(chip_event, key);
									// A missing key leaves that seat's slot at the array default
									// of 0.
									if (add_chip != null) { resultReceiveData.MJChip.AddChipByGame[i] = (int)add_chip; }
								}

								resultReceiveData.MJChip.AddChipByBorder = (int)JSONUtil.GetNumberFromJSON(chip_event, "add_chip_by_border");
								resultReceiveData.MJChip.BeforeGoldNum = (int)JSONUtil.GetNumberFromJSON(chip_event, "before_gold_num");
								resultReceiveData.MJChip.AfterGoldNum = (int)JSONUtil.GetNumberFromJSON(chip_event, "after_gold_num");
							}
						}

						//段位モード取得アニメーションイベント.
						
						{
							// Normal dani data. The high dani block further down sits outside this
							// null check, so it is parsed whether or not dani_event exists.
							Hashtable dani_event = JSONUtil.NoExeption.GetTableFromJSON(hashtable, "dani_event");
							if (dani_event != null)
							{
								resultReceiveData.Dani = new GameResultReceiveData.DaniData();
								resultReceiveData.Dani.BeforeDani = (DaniLevel)(int)JSONUtil.GetNumberFromJSON(dani_event, "before_dani");
								resultReceiveData.Dani.AfterDani = (DaniLevel)(int)JSONUtil.GetNumberFromJSON(dani_event, "after_dani");

								resultReceiveData.Dani.BeforeExp = (int)JSONUtil.GetNumberFromJSON(dani_event, "before_exp");
								resultReceiveData.Dani.AfterExp = (int)JSONUtil.GetNumberFromJSON(dani_event, "after_exp");
								resultReceiveData.Dani.AddExp = (int)JSONUtil.GetNumberFromJSON(dani_event, "add_exp");

								{   ArrayList arrayList = JSONUtil.GetArrayFromJSON(dani_event, "dani_list");

									// Borders has one entry per dani_list element, in reply order.
									// An empty list gives an empty array.
									resultReceiveData.Dani.Borders = new GameResultReceiveData.DaniData.Border[arrayList.Count];
									for (int i = 0; i < arrayList.Count; i++)
									{	Hashtable hashtableEntry = arrayList[i] as Hashtable;

										resultReceiveData.Dani.Borders[i] = new GameResultReceiveData.DaniData.Border();

										resultReceiveData.Dani.Borders[i].Name = JSONUtil.GetStringFromJSON(hashtableEntry, "display");
										resultReceiveData.Dani.Borders[i].Promotion = (int)JSONUtil.GetNumberFromJSON(hashtableEntry, "promotion");
										resultReceiveData.Dani.Borders[i].Demotion = (int)JSONUtil.GetNumberFromJSON(hashtableEntry, "demotion");
									}
								}

								{
									ArrayList arrayList = JSONUtil.GetArrayFromJSON(dani_event, "dani_exp");

									// RankExps is a table with one row per dani_exp entry and 4
									// columns. Column j holds rank{j+1}, and a missing value is 0,
									// so an entry holding only rank1 = 10 gives the row 10, 0, 0,
									// 0.
									resultReceiveData.Dani.RankExps = new int[arrayList.Count, 4];
									for (int i = 0; i < arrayList.Count; i++)
									{
										Hashtable hashtableEntry = arrayList[i] as Hashtable;

										for (int j = 0; j < 4; j++)
										{
											resultReceiveData.Dani.RankExps[i, j] = (int)(JSONUtil.NoExeption.GetNumberFromJSON(hashtableEntry, string.Format("rank{0}", j + 1)) ?? 0);
										}
									}
								}

								// Both flags are required booleans inside dani_event.
								resultReceiveData.Dani.IsCap = JSONUtil.GetBooleanFromJSON(dani_event, "is_cap");
								resultReceiveData.Dani.IsNoChangeExp = JSONUtil.GetBooleanFromJSON(dani_event, "no_change_exp");
							
								// 高段位昇格の元いる段位の現在の情報
								{
									// When rankup_high_dani is present, its dani_list is read as a
									// single table rather than an array, unlike the other
									// dani_list keys, and fills one HighDaniData.Border.
									Hashtable rankup_high_dani = JSONUtil.NoExeption.GetTableFromJSON(dani_event, "rankup_high_dani");
									if (rankup_high_dani != null)
									{
										resultReceiveData.Dani.RankupHigh = new GameResultReceiveData.DaniData.RankupHighDaniData();
										resultReceiveData.Dani.RankupHigh.StartGenkyuNum = (int)JSONUtil.GetNumberFromJSON(rankup_high_dani, "start_gen");
										resultReceiveData.Dani.RankupHigh.GenToExpRatio = (int)JSONUtil.GetNumberFromJSON(rankup_high_dani, "gen2exp_ratio");

										Hashtable table = JSONUtil.GetTableFromJSON(rankup_high_dani, "dani_list");
										resultReceiveData.Dani.RankupHigh.Border = new GameResultReceiveData.HighDaniData.Border();
										resultReceiveData.Dani.RankupHigh.Border.Name = JSONUtil.GetStringFromJSON(table, "display");
										resultReceiveData.Dani.RankupHigh.Border.Promotion = (int)JSONUtil.GetNumberFromJSON(table, "promotion");
										resultReceiveData.Dani.RankupHigh.Border.Demotion = (int)JSONUtil.GetNumberFromJSON(table, "demotion");
										resultReceiveData.Dani.RankupHigh.Border.InnerGenkyuNum = (int)JSONUtil.GetNumberFromJSON(table, "inner_gen");
										resultReceiveData.Dani.RankupHigh.Border.OuterGenkyuNum = (int)JSONUtil.GetNumberFromJSON(table, "outer_gen");
									}
								}
							}

							// 高段位モード
							{
								// High dani section, parsed independently of dani_event; the reply
								// may carry either section, both or neither.
								Hashtable high_dani_event = JSONUtil.NoExeption.GetTableFromJSON(hashtable, "high_dani_event");
								if (high_dani_event != null)
								{
									resultReceiveData.HighDani = new GameResultReceiveData.HighDaniData();
									resultReceiveData.HighDani.BeforeDani = (DaniLevel)(int)JSONUtil.GetNumberFromJSON(high_dani_event, "before_dani");
									resultReceiveData.HighDani.AfterDani = (DaniLevel)(int)JSONUtil.GetNumberFromJSON(high_dani_event, "after_dani");

									resultReceiveData.HighDani.BeforeWater = (int)JSONUtil.GetNumberFromJSON(high_dani_event, "before_water");
									resultReceiveData.HighDani.AfterWater = (int)JSONUtil.GetNumberFromJSON(high_dani_event, "after_water");
									resultReceiveData.HighDani.AddWater = (int)JSONUtil.GetNumberFromJSON(high_dani_event, "add_water");

									resultReceiveData.HighDani.BeforeGen = (int)JSONUtil.GetNumberFromJSON(high_dani_event, "before_gen");
									resultReceiveData.HighDani.AfterGen = (int)JSONUtil.GetNumberFromJSON(high_dani_event, "after_gen");
									resultReceiveData.HighDani.AddGen = (int)JSONUtil.GetNumberFromJSON(high_dani_event, "add_gen");

									// Casting an int to an enum never throws, so the IsDefined
									// check below is what catches a number that has no member.
									resultReceiveData.HighDani.ResultType = (Result.HighDaniEvent.ResultType)(int)JSONUtil.GetNumberFromJSON(high_dani_event, "result_type");
									if (!Enum.IsDefined(typeof(Result.HighDaniEvent.ResultType), resultReceiveData.HighDani.ResultType))	// Enumに定義しているものだけ受け付ける. maintがくる場合を考慮.
									{
										resultReceiveData.HighDani.ResultType = Result.HighDaniEvent.ResultType.None;
									}
								
									// 高段位
									{
										ArrayList arrayList = JSONUtil.GetArrayFromJSON(high_dani_event, "dani_list");

										// Same layout as the normal Borders, plus inner and outer
										// gen counts for each entry.
										resultReceiveData.HighDani.Borders = new GameResultReceiveData.HighDaniData.Border[arrayList.Count];
										for (int i = 0; i < arrayList.Count; i++)
										{
											Hashtable hashtableEntry = arrayList[i] as Hashtable;

											resultReceiveData.HighDani.Borders[i] = new GameResultReceiveData.HighDaniData.Border();

											resultReceiveData.HighDani.Borders[i].Name = JSONUtil.GetStringFromJSON(hashtableEntry, "display");
											resultReceiveData.HighDani.Borders[i].Promotion = (int)JSONUtil.GetNumberFromJSON(hashtableEntry, "promotion");
											resultReceiveData.HighDani.Borders[i].Demotion = (int)JSONUtil.GetNumberFromJSON(hashtableEntry, "demotion");
											resultReceiveData.HighDani.Borders[i].InnerGenkyuNum = (int)JSONUtil.GetNumberFromJSON(hashtableEntry, "inner_gen");
											resultReceiveData.HighDani.Borders[i].OuterGenkyuNum = (int)JSONUtil.GetNumberFromJSON(hashtableEntry, "outer_gen");
										}
									}

									// saikyoui_inner_gen and saikyoui_outer_gen are single numbers
									// at the top level of the section, not values per border.
									resultReceiveData.HighDani.SaikyouiInnerGen = (int)JSONUtil.GetNumberFromJSON(high_dani_event, "saikyoui_inner_gen");
									resultReceiveData.HighDani.SaikyouiOuterGen = (int)JSONUtil.GetNumberFromJSON(high_dani_event, "saikyoui_outer_gen");

									resultReceiveData.HighDani.IsCap = JSONUtil.GetBooleanFromJSON(high_dani_event, "is_cap");
									resultReceiveData.HighDani.IsNoChangeExp = JSONUtil.GetBooleanFromJSON(high_dani_event, "no_change_exp");

									// 高段位が降格したとき、降格先段位情報
									{
										// Read only when rankdown_normal_dan exists. Its dani_list
										// is an array of normal-style borders with no gen counts,
										// followed by experience values and gen2exp_ratio.
										Hashtable rankdown_normal_dan = JSONUtil.NoExeption.GetTableFromJSON(high_dani_event, "rankdown_normal_dan");
										if( rankdown_normal_dan != null )
										{
											// 一般段位経験値加算レスポンスクラスを作る
											resultReceiveData.HighDani.RankdownNormal = new GameResultReceiveData.HighDaniData.RankdownNormalDaniData();

											ArrayList arrayList = JSONUtil.GetArrayFromJSON(rankdown_normal_dan, "dani_list");

											resultReceiveData.HighDani.RankdownNormal.Borders = new GameResultReceiveData.DaniData.Border[arrayList.Count];
											for (int i = 0; i < arrayList.Count; ++i)
											{
												Hashtable hashtableEntry = arrayList[i] as Hashtable;
												resultReceiveData.HighDani.RankdownNormal.Borders[i] = new GameResultReceiveData.DaniData.Border();
												resultReceiveData.HighDani.RankdownNormal.Borders[i].Name = JSONUtil.GetStringFromJSON(hashtableEntry, "display");
												resultReceiveData.HighDani.RankdownNormal.Borders[i].Promotion = (int)JSONUtil.GetNumberFromJSON(hashtableEntry, "promotion");
												resultReceiveData.HighDani.RankdownNormal.Borders[i].Demotion = (int)JSONUtil.GetNumberFromJSON(hashtableEntry, "demotion");
											}

											resultReceiveData.HighDani.RankdownNormal.BeforeExp		= (int)JSONUtil.GetNumberFromJSON(rankdown_normal_dan, "before_exp");
											resultReceiveData.HighDani.RankdownNormal.AfterExp		= (int)JSONUtil.GetNumberFromJSON(rankdown_normal_dan, "after_exp");
											resultReceiveData.HighDani.RankdownNormal.AddExp		= (int)JSONUtil.GetNumberFromJSON(rankdown_normal_dan, "add_exp");
											resultReceiveData.HighDani.RankdownNormal.GenToExpRatio	= (int)JSONUtil.GetNumberFromJSON(rankdown_normal_dan, "gen2exp_ratio");
										}
									}
									
									// 変動段位アニメーション
									{
										// RankWater has four slots, filled from rank1_water to
										// rank4_water, and each is 0 when its key is absent.
										Hashtable dani_exp_hendo = JSONUtil.NoExeption.GetTableFromJSON(high_dani_event, "dani_exp_hendo");
										if (dani_exp_hendo != null)
										{
											resultReceiveData.HighDani.DaniExpHendo = new GameResultReceiveData.HighDaniData.HendoData();
											resultReceiveData.HighDani.DaniExpHendo.RankWater = new int[4];

											for (int i = 0; i < 4; i++)
											{
												resultReceiveData.HighDani.DaniExpHendo.RankWater[i] = (int)(JSONUtil.NoExeption.GetNumberFromJSON(dani_exp_hendo, string.Format("rank{0}_water", i + 1)) ?? 0);
											}
										}
									}

									// 争奪アニメーション(通常)
									{
										// Index n-1 receives flag{n}, which is false when missing,
										// and rank_diff{n}_water, which is 0 when missing.
										// rank_diff_gen is a single value that also defaults to 0.
										Hashtable dani_exp_soudatu = JSONUtil.NoExeption.GetTableFromJSON(high_dani_event, "dani_exp_soudatu");
										if( dani_exp_soudatu != null )
										{
											resultReceiveData.HighDani.DaniExpSoudatsu = new GameResultReceiveData.HighDaniData.SoudatsuData();
											resultReceiveData.HighDani.DaniExpSoudatsu.Flag = new bool[4];
											resultReceiveData.HighDani.DaniExpSoudatsu.RankDiffWater = new int[4];

											for (int i = 0; i < 4; ++i)
											{
												resultReceiveData.HighDani.DaniExpSoudatsu.Flag[i]			= JSONUtil.NoExeption.GetBooleanFromJSON(dani_exp_soudatu, string.Format("flag{0}", i+1)) ?? false;
												resultReceiveData.HighDani.DaniExpSoudatsu.RankDiffWater[i]	= (int)(JSONUtil.NoExeption.GetNumberFromJSON(dani_exp_soudatu, string.Format("rank_diff{0}_water", i+1)) ?? 0);
											}
											resultReceiveData.HighDani.DaniExpSoudatsu.RankDiffGen = (int)(JSONUtil.NoExeption.GetNumberFromJSON(dani_exp_soudatu, "rank_diff_gen") ?? 0);
										}
									}

									// 争奪アニメーション(スペシャル)
									{
										// RankGen index i reads rank{i+1}_gen, which defaults to
										// 0.
										Hashtable dani_exp_soudatu_sp	= JSONUtil.NoExeption.GetTableFromJSON(high_dani_event, "dani_exp_soudatu_sp");
										if( dani_exp_soudatu_sp != null )
										{
											resultReceiveData.HighDani.DaniExpSoudatsuSP = new GameResultReceiveData.HighDaniData.SoudatsuSPData();
											resultReceiveData.HighDani.DaniExpSoudatsuSP.RankGen = new int[4];

											for (int i = 0; i < 4; i++)
											{
												resultReceiveData.HighDani.DaniExpSoudatsuSP.RankGen[i] = (int)(JSONUtil.NoExeption.GetNumberFromJSON(dani_exp_soudatu_sp, string.Format("rank{0}_gen", i + 1)) ?? 0);
											}
										}
									}
								}
							}
						}

						//レーティング取得イベント.
						
						{
							// Rating holds only the before and after values, and both are required
							// once rating_event exists.
							Hashtable rating_event = JSONUtil.NoExeption.GetTableFromJSON(hashtable, "rating_event");
							if (rating_event != null)
							{
								resultReceiveData.Rating = new GameResultReceiveData.RatingData();
								resultReceiveData.Rating.BeforeRating = (int)JSONUtil.GetNumberFromJSON(rating_event, "before_rating");
								resultReceiveData.Rating.AfterRating = (int)JSONUtil.GetNumberFromJSON(rating_event, "after_rating");
							}
						}

						//ボーダーモード取得アニメーションイベント.
						
						{
							Hashtable border_event = JSONUtil.NoExeption.GetTableFromJSON(hashtable, "border_event");
							if (border_event != null)
							{
								resultReceiveData.Border = new GameResultReceiveData.BorderData();

								resultReceiveData.Border.BorderGameNum = (int)JSONUtil.GetNumberFromJSON(border_event, "border_game_num");
								resultReceiveData.Border.NowGameNum = (int)JSONUtil.GetNumberFromJSON(border_event, "now_game_num");

								{
									// History is first set to an empty array, so it is non-null
									// even when history comes back null.
									Hashtable historyTable = JSONUtil.GetTableFromJSON(border_event, "history");

									resultReceiveData.Border.History = new GameResultReceiveData.BorderData.ScoreHistory[0];
									if (historyTable != null)
									{
										resultReceiveData.Border.History = new GameResultReceiveData.BorderData.ScoreHistory[historyTable.Count];

										int i = 0;
										// Each history key is a game number in string form and its
										// value is the score, so key "3" with value 250 gives
										// GameNum 3 and Score 250. Entries follow Hashtable
										// enumeration order, which is not sorted by game number.
										// int.Parse throws on a non-numeric key, which fails the
										// whole upload.
										foreach (var key in historyTable.Keys)
										{
											resultReceiveData.Border.History[i] = new GameResultReceiveData.BorderData.ScoreHistory();
											resultReceiveData.Border.History[i].GameNum = int.Parse(key as String);
											resultReceiveData.Border.History[i].Score = (int)JSONUtil.GetNumberFromJSON(historyTable, key as String);
											++i;
										}
									}
								}

								// The score totals, chip figures and clear-limit data are required
								// once border_event exists. Only ScoreCancelKey, read with a
								// NoExeption getter, may come back null.
								resultReceiveData.Border.AfterSumScore = (int)JSONUtil.GetNumberFromJSON(border_event, "after_sum_score");
								resultReceiveData.Border.BeforeSumScore = (int)JSONUtil.GetNumberFromJSON(border_event, "before_sum_score");
								resultReceiveData.Border.AfterBestScore = (int)JSONUtil.GetNumberFromJSON(border_event, "after_best_score");
								resultReceiveData.Border.BeforeBestScore = (int)JSONUtil.GetNumberFromJSON(border_event, "before_best_score");
								resultReceiveData.Border.AddChip = (int)JSONUtil.GetNumberFromJSON(border_event, "add_chip");
								resultReceiveData.Border.Border = (int)JSONUtil.GetNumberFromJSON(border_event, "border");							
								resultReceiveData.Border.NowClearNum = (int)JSONUtil.GetNumberFromJSON(border_event, "now_clear_num");
								resultReceiveData.Border.BorderClearLimit = (int)JSONUtil.GetNumberFromJSON(border_event, "border_clear_limit");
								resultReceiveData.Border.BorderAddChip = (int)JSONUtil.GetNumberFromJSON(border_event, "border_add_chip");
								resultReceiveData.Border.IsExceededClearLimit = JSONUtil.GetBooleanFromJSON(border_event, "clear_limit_flag");
								resultReceiveData.Border.ScoreCancelKey = JSONUtil.NoExeption.GetStringFromJSON(border_event, "score_cancel_key");
							}
						}

						//カードイベント.
						
						{
							Hashtable card_event = JSONUtil.NoExeption.GetTableFromJSON(hashtable, "card_event");
							if (card_event != null)
							{
								resultReceiveData.Card = new GameResultReceiveData.CardData();

								Hashtable cardDataJson = JSONUtil.NoExeption.GetTableFromJSON(card_event, "card_data");
								Hashtable userDataJson = JSONUtil.NoExeption.GetTableFromJSON(card_event, "user_data");
								// If card_data is missing, Card still exists but CardItem stays
								// unset. user_data may be null in either case and is passed on
								// unchanged.
								if(cardDataJson != null)
								{
									// Whether card_data has an item_data key selects the builder.
									// With the key, CreateCardItemHeaderFromCardDataJSONObject is
									// used; without it, CreateCardItemHeaderFromItemDataJSONObject
									// is used.
									if(cardDataJson.ContainsKey("item_data"))
									{
										resultReceiveData.Card.CardItem = CardDataReceiveUtil.CreateCardItemHeaderFromCardDataJSONObject(cardDataJson, userDataJson);
									}
									else
									{
										// 加工済みの item_data が入っているとき(ガチャ or りんたまカードパック)
										resultReceiveData.Card.CardItem = CardDataReceiveUtil.CreateCardItemHeaderFromItemDataJSONObject(cardDataJson, userDataJson);
									}
								}

								ArrayList uniqueRewardList = JSONUtil.NoExeption.GetArrayFromJSON(card_event, "reward_data");
								if(uniqueRewardList != null)
								{
									// Rewards has exactly one slot per reward_data element, filled
									// in order.
									resultReceiveData.Card.Rewards = new GameResultReceiveData.CardData.IRewardData[uniqueRewardList.Count];
									int index = 0;
									// The foreach casts each element to Hashtable, so an element
									// that is not an object throws InvalidCastException and fails
									// the upload.
									foreach(Hashtable child in uniqueRewardList)
									{
										// ビンゴかどうか
										if(child.ContainsKey("lineno"))
										{
											// An entry with lineno becomes a BingoRewardData
											// carrying that line number, and any other entry
											// becomes a CommonRewardData. Both kinds then get
											// RewardData built from the same entry.
											GameResultReceiveData.CardData.BingoRewardData bingo = new GameResultReceiveData.CardData.BingoRewardData();
											bingo.BingoLineNo = (int)JSONUtil.GetNumberFromJSON(child, "lineno");
											resultReceiveData.Card.Rewards[index] = bingo;
										}
										else
										{
											resultReceiveData.Card.Rewards[index] = new GameResultReceiveData.CardData.CommonRewardData();
										}
										// ビンゴカードアイテムを設定する
										resultReceiveData.Card.Rewards[index].RewardData = ItemHeaderReceiveUtil.CreateRewardDataFromJSONObject(child);
										++index;
									}
								}

							}
						}

						//イベント報酬.
						{
							Hashtable event_event = JSONUtil.NoExeption.GetTableFromJSON(hashtable, "event_event");
							if(event_event != null)
							{
								resultReceiveData.Event = EventDataReceiveUtil.createEventSyumokuResultFromJson(event_event);
							}
						}

						// 打ち切りチケット報酬.
						{
							Hashtable ticket_event_v2 = JSONUtil.NoExeption.GetTableFromJSON(hashtable, "ticket_event_v2");
							if (ticket_event_v2 != null)
							{
								// use_ticket is required once ticket_event_v2 exists, even when
								// ticket_use is false.
								Hashtable use_ticket = JSONUtil.GetTableFromJSON(ticket_event_v2, "use_ticket");

								resultReceiveData.Ticket = new GameResultReceiveData.TicketData();
								resultReceiveData.Ticket.IsUseTicket = JSONUtil.GetBooleanFromJSON(ticket_event_v2, "ticket_use");
								resultReceiveData.Ticket.UseTicketImageType = (TicketImageType)((int)JSONUtil.GetNumberFromJSON(use_ticket, "image_type"));
								resultReceiveData.Ticket.UseTicketNum = (int)JSONUtil.GetNumberFromJSON(use_ticket, "use_ticket_num");
							}
						}
						
						//牌譜デグリー値.

						{
							// Degree holds 0 to 2 strings, degree1 before degree2, and missing
							// ones are dropped. If only degree2 is present, the array has length 1
							// with degree2 at index 0, so a position does not tell which key a
							// string came from. Degree is assigned in every case, so it is an
							// array rather than null.
							string degree1 = JSONUtil.NoExeption.GetStringFromJSON(hashtable, "degree1");
							string degree2 = JSONUtil.NoExeption.GetStringFromJSON(hashtable, "degree2");

							List<string> degrees = new List<string>(2);
							if (degree1 != null)
							{
								degrees.Add(degree1);
							}
							if (degree2 != null)
							{
								degrees.Add(degree2);
							}

							resultReceiveData.Degree = degrees.ToArray();
						}

						// 強制リザルトメッセージ (null であれば使わない)
						{
							resultReceiveData.ForceResultMessage = JSONUtil.NoExeption.GetStringFromJSON(hashtable, "patch_force_result_message");
						}

						// レビューダイヤログ
						{
							// Review is created only when show_review_dialog is true; false or a
							// missing key leaves it unset. Even when it is created, DialogMessage
							// may be null.
							if( (JSONUtil.NoExeption.GetBooleanFromJSON(hashtable, "show_review_dialog") ?? false) == true )
							{
								resultReceiveData.Review			= new GameResultReceiveData.ReviewDialogData();
								resultReceiveData.Review.ShowDialog	= true;
								resultReceiveData.Review.DialogMessage = JSONUtil.NoExeption.GetStringFromJSON(hashtable, "reveiw_dialog_message");
							}
						}
						
						// 汎用メッセージ
						{
							const string key = "message_event";
							Hashtable message_event = JSONUtil.NoExeption.GetTableFromJSON(hashtable, key);
							if( message_event != null )
							{
								resultReceiveData.GenericMessage = new GameResultReceiveData.MessageData();
								resultReceiveData.GenericMessage.Messages = new List<Prj.Tuple<GameResultReceiveData.MessageData.Sequence,string>>();

								const string key2 = "messages";
								// Messages is created as an empty list whenever message_event
								// exists, even if messages is missing or holds nothing usable.
								ArrayList arrayList = JSONUtil.NoExeption.GetArrayFromJSON( message_event, key2 );
								if( arrayList != null )
								{
									foreach( object entry in arrayList )
									{
										// Entries that are not objects, have an Unknown sequence,
										// or have null or empty text are skipped. The list
										// therefore keeps only complete pairs, in reply order.
										Hashtable hashtableEntry = entry as Hashtable;
										if( hashtableEntry == null )
										{
											continue;
										}
										GameResultReceiveData.MessageData.Sequence sequence = (GameResultReceiveData.MessageData.Sequence)(int)(JSONUtil.NoExeption.GetNumberFromJSON( hashtableEntry, "sequence" ) ?? 0);
										string messageText = JSONUtil.NoExeption.GetStringFromJSON( hashtableEntry, "message" );
										// 不正値であったらそもそも組み込まない
										if( sequence == GameResultReceiveData.MessageData.Sequence.Unknown )
										{
											continue;
										}
										if( string.IsNullOrEmpty(messageText) == true )
										{
											continue;
										}
										// Each kept message is stored as a sequence and text pair
										// built by Prj.TupleUtil.Make.
										resultReceiveData.GenericMessage.Messages.Add( Prj.TupleUtil.Make(sequence, messageText) );
									}
								}
							}
						}
						
						//マイレージアニメーション
								
						{
							const string MILEAGE_EVENT = "mileage_event";

							// The local name dani_event is reused here for the mileage table. All
							// five values are required once it exists.
							Hashtable dani_event = JSONUtil.NoExeption.GetTableFromJSON( hashtable, MILEAGE_EVENT );
							if (dani_event != null)
							{
								// MileageResultData is built in one constructor call, so if
								// reading any of its five keys throws, nothing is assigned to
								// MileageResult.
								resultReceiveData.MileageResult = new GameResultReceiveData.MileageResultData(
									(int)JSONUtil.GetNumberFromJSON( dani_event, "before_mileage" ),
									(int)JSONUtil.GetNumberFromJSON( dani_event, "after_mileage" ),
									(int)JSONUtil.GetNumberFromJSON( dani_event, "top_mileage_bonus" ),
									(MemberRank)(int)JSONUtil.GetNumberFromJSON(dani_event, "before_member_rank"),
									(MemberRank)(int)JSONUtil.GetNumberFromJSON(dani_event, "after_member_rank") );
							}
						}
						
						//特殊卓
								
						{
							// The special table result combines the player's scores, an optional
							// score distribution, and border names matched to the current border
							// scores.
							Hashtable specialTableTable			= JSONUtil.NoExeption.GetTableFromJSON(hashtable, "special_table_event");
							if (specialTableTable != null)
							{
								// regulationGameNum also caps currentScoreArray below. With a
								// value of 10 and a 12-element array, only the first 10 scores are
								// kept.
								int regulationGameNum				=  (int)JSONUtil.GetNumberFromJSON(specialTableTable, "regulation_game_num");
								Hashtable userScoreTable			=  JSONUtil.GetTableFromJSON(specialTableTable,"user_score");
								// When bunpu is absent, BunpuData is null. borderDatas is computed
								// anyway but is used only inside BunpuData.
								Hashtable bunpuTable				=  JSONUtil.NoExeption.GetTableFromJSON(specialTableTable,"bunpu");
								// Both border lists default to empty when missing. Cast<Hashtable>
								// throws for any element that is not an object.
								Hashtable[] borderSettingTable		= (JSONUtil.NoExeption.GetArrayFromJSON(specialTableTable, "border_setting_list") ?? new ArrayList()).ToArray().Cast<Hashtable>().ToArray();
								Hashtable[] currentBorderTable		= (JSONUtil.NoExeption.GetArrayFromJSON(specialTableTable, "current_border_list") ?? new ArrayList()).ToArray().Cast<Hashtable>().ToArray();
								// Two entries match only when both have a numeric reward_no and
								// the two values are equal. A missing reward_no on either side
								// never matches.
								Func<Hashtable,Hashtable,Boolean> sameRewardNo = (borderSetting,currentBorder) => {
									double? r1 = JSONUtil.NoExeption.GetNumberFromJSON(borderSetting,"reward_no");
									double? r2 = JSONUtil.NoExeption.GetNumberFromJSON(currentBorder,"reward_no");
									return r1.HasValue && r2.HasValue && r1.Value == r2.Value; };
								// Pairs each border setting with the first current border that has
								// the same reward_no, drops settings with no match, and keeps
								// setting order. For example, settings with reward_no 1, 2, 3
								// against current borders 3 and 2 give two BorderData, for 2 and
								// then 3. Each takes its name from the setting and its score from
								// the current border's border_score.
								var borderDatas		= borderSettingTable.Select( s => new { setting=s, border=currentBorderTable.FirstOrDefault(c => sameRewardNo(s,c)) } )
													.Where(a => a.setting != null && a.border != null )
													.Select(a => new GameResultReceiveData.SpecialModeResultData.BunpuData.BorderData( JSONUtil.GetStringFromJSON(a.setting,"name"), (int)JSONUtil.GetNumberFromJSON(a.border,"border_score") ))
													.ToArray();
								//結果.
								resultReceiveData.SpecialModeResult	= new GameResultReceiveData.SpecialModeResultData(	regulationGameNum,
									new GameResultReceiveData.SpecialModeResultData.UserScoreData(
															(int)(JSONUtil.GetNumberFromJSON(userScoreTable,"totalGames")),
															(int)(JSONUtil.GetNumberFromJSON(userScoreTable,	"currentScore")),
															(int)(JSONUtil.GetNumberFromJSON(userScoreTable,	"bestScore")),
															JSONUtil.GetNumberArrayFromJSON(userScoreTable,"currentScoreArray").Take(regulationGameNum).Select(a => (int)a).ToArray(),
															JSONUtil.GetStringFromJSON(userScoreTable,"updateTime")),
									bunpuTable == null ? null : new GameResultReceiveData.SpecialModeResultData.BunpuData(
															(int)(JSONUtil.GetNumberFromJSON(bunpuTable,"minScore")),
															(int)(JSONUtil.GetNumberFromJSON(bunpuTable,"maxScore")),
															JSONUtil.GetNumberArrayFromJSON(bunpuTable,"distribution").Select(a=>(int)a).ToArray(),
															JSONUtil.GetNumberArrayFromJSON(bunpuTable,"border").Select(a=>(int)a).ToArray(),
															borderDatas,
															JSONUtil.GetStringFromJSON(bunpuTable,"updateTime")),
									(int)(JSONUtil.NoExeption.GetNumberFromJSON(specialTableTable, "score_variation") ?? 0),
									(int)(JSONUtil.NoExeption.GetNumberFromJSON(specialTableTable, "best_score_variation") ?? 0) );
							}
						}
						
						//リーグ
								
						{
							Hashtable leagueTable				= JSONUtil.NoExeption.GetTableFromJSON(hashtable, "league_event");
							if (leagueTable != null)
							{
								resultReceiveData.League				= new GameResultReceiveData.LeagueData();
								// grade must be the name of a LeagueGrade member. Otherwise
								// Enum.Parse throws and the upload fails.
								resultReceiveData.League.Grade			= (LeagueGrade)Enum.Parse(typeof(LeagueGrade), JSONUtil.GetStringFromJSON(leagueTable,"grade"));
								resultReceiveData.League.TimeLimitMessage	= JSONUtil.GetStringFromJSON(leagueTable,"time_limit_message");
								resultReceiveData.League.IsShowRankingFirst = JSONUtil.NoExeption.GetBooleanFromJSON(leagueTable,"is_show_ranking_first") ?? false;
								//スコア
								{
									Hashtable scoreTable                = JSONUtil.NoExeption.GetTableFromJSON(leagueTable, "score");
									if (scoreTable != null)
									{
										// Only score_rule 1 is handled. Any other rule leaves
										// GoodOrderScore unset without an error.
										int rule = (int)JSONUtil.GetNumberFromJSON(scoreTable, "score_rule");

										if (rule == 1)
										{
											Hashtable goodOrderTable            = JSONUtil.GetTableFromJSON(scoreTable, "good_order_score");
											resultReceiveData.League.GoodOrderScore = new GameResultReceiveData.LeagueData.GoodOrderScoreData(
													(int)(JSONUtil.GetNumberFromJSON(goodOrderTable, "regulation_game_num")),
													JSONUtil.GetNumberArrayFromJSON(goodOrderTable, "score_list").Select(a => (int)a).ToArray(),
													(int)(JSONUtil.GetNumberFromJSON(goodOrderTable, "current_score_index")),
													(int)(JSONUtil.GetNumberFromJSON(goodOrderTable, "best_score")),
													(int)(JSONUtil.GetNumberFromJSON(goodOrderTable, "score_variation"))
													);
										}
									}
								}
								//ランキング
								{
									// ranking is optional within league_event. When present, its
									// three lists and both scalar fields are required.
									Hashtable rankingTable = JSONUtil.NoExeption.GetTableFromJSON(leagueTable, "ranking");
									if (rankingTable != null)
									{
										string borderMessage = JSONUtil.GetStringFromJSON(rankingTable, "border_message");
										int leftScoreForBorder = (int)JSONUtil.GetNumberFromJSON(rankingTable, "left_score_for_border");
										// ArrayList.ToArray(typeof(Hashtable)) throws
										// InvalidCastException if any element is not an object, so
										// when it returns, the as cast gives a non-null array.
										Hashtable[] jsonMemberDatas = JSONUtil.GetArrayFromJSON(rankingTable, "members").ToArray(typeof(Hashtable)) as Hashtable[];
										Hashtable[] jsonRankingEntriesBefore = JSONUtil.GetArrayFromJSON(rankingTable, "before").ToArray(typeof(Hashtable)) as Hashtable[];
										Hashtable[] jsonRankingEntriesAfter = JSONUtil.GetArrayFromJSON(rankingTable, "after").ToArray(typeof(Hashtable)) as Hashtable[];

										GameResultReceiveData.LeagueData.RankingData.MemberData[] memberDatas
											= jsonMemberDatas.Select(table => new GameResultReceiveData.LeagueData.RankingData.MemberData(
												(int)JSONUtil.GetNumberFromJSON(table, "user_id"),
												(int)JSONUtil.GetNumberFromJSON(table, "cpu_number"),
												JSONUtil.GetStringFromJSON(table, "nickname"),
												new DaniData( (DaniLevel)(int)JSONUtil.GetNumberFromJSON(table, "dani") )
												)).ToArray();
										// before and after share one element layout, so both
										// rankings use the same field mapping.
										GameResultReceiveData.LeagueData.RankingData.RankingElement[] rankingEntriesBefore
											= jsonRankingEntriesBefore.Select(table => new GameResultReceiveData.LeagueData.RankingData.RankingElement(
												(int)JSONUtil.GetNumberFromJSON(table, "user_id"),
												(int)JSONUtil.GetNumberFromJSON(table, "cpu_number"),
												JSONUtil.GetBooleanFromJSON(table, "promotion"),
												JSONUtil.GetBooleanFromJSON(table, "demotion"),
												(int)JSONUtil.GetNumberFromJSON(table, "score"),
												(int)JSONUtil.GetNumberFromJSON(table, "chip")
												)).ToArray();
										GameResultReceiveData.LeagueData.RankingData.RankingElement[] rankingEntriesAfter
											= jsonRankingEntriesAfter.Select(table => new GameResultReceiveData.LeagueData.RankingData.RankingElement(
												(int)JSONUtil.GetNumberFromJSON(table, "user_id"),
												(int)JSONUtil.GetNumberFromJSON(table, "cpu_number"),
												JSONUtil.GetBooleanFromJSON(table, "promotion"),
												JSONUtil.GetBooleanFromJSON(table, "demotion"),
												(int)JSONUtil.GetNumberFromJSON(table, "score"),
												(int)JSONUtil.GetNumberFromJSON(table, "chip")
												)).ToArray();

										resultReceiveData.League.Ranking = new GameResultReceiveData.LeagueData.RankingData(
											borderMessage, leftScoreForBorder, memberDatas,
											rankingEntriesBefore, rankingEntriesAfter );
									}
								}

							}
						}

						//ダブルアップ
								
						{
							Hashtable doubleupTable				= JSONUtil.NoExeption.GetTableFromJSON(hashtable, "doubleup_event");
							if (doubleupTable != null)
							{
								// The double-up data is set in one constructor call from four
								// required values.
								resultReceiveData.DoubleupResult = new GameResultReceiveData.DoubleupResultData(
									(int)(JSONUtil.GetNumberFromJSON(doubleupTable, "straight_victories")),
									(int)(JSONUtil.GetNumberFromJSON(doubleupTable, "score")),
									(int)(JSONUtil.GetNumberFromJSON(doubleupTable, "add_chip_by_doubleup")),
									JSONUtil.GetBooleanFromJSON(doubleupTable, "is_reach_bet_limit")
									);
							}
						}
						
						//トーナメント v2
								
						{
							Hashtable tournamentTable = JSONUtil.NoExeption.GetTableFromJSON(hashtable, "tournament_v2_event");
							if (tournamentTable != null)
							{
								// スケジュールデータ
								Hashtable scheduleTable = JSONUtil.GetTableFromJSON(tournamentTable, "schedule");
								GameResultReceiveData.TournamentV2ResultData.V2ScheduleData scheduleData
									= new GameResultReceiveData.TournamentV2ResultData.V2ScheduleData(
										(int)JSONUtil.GetNumberFromJSON(scheduleTable, "tournament_id"),
										(Tournament.StageID)(int)JSONUtil.GetNumberFromJSON(scheduleTable, "stage_num"),
										JSONUtil.GetStringFromJSON(scheduleTable, "remain_day")
									);
								// 着順スコアデータ
								Hashtable GoodOrderTable = JSONUtil.GetTableFromJSON(tournamentTable, "good_order_score");
								GameResultReceiveData.TournamentV2ResultData.V2GoodOrderScoreData goodOrderData
									= new GameResultReceiveData.TournamentV2ResultData.V2GoodOrderScoreData(
										JSONUtil.GetNumberArrayFromJSON(GoodOrderTable, "score_list").Select(a => (int)a).ToArray(),
										(int)JSONUtil.GetNumberFromJSON(GoodOrderTable, "current_score_index"),
										(int)JSONUtil.GetNumberFromJSON(GoodOrderTable, "best_score"),
										(int)JSONUtil.GetNumberFromJSON(GoodOrderTable, "score_variation")
									);
								// 挑戦者データ
								Hashtable proVsDataTable = JSONUtil.NoExeption.GetTableFromJSON(tournamentTable, "pro_vs_data");
								// pro_vs_data is the only sub-table in the tournament section read
								// with a NoExeption getter. schedule, good_order_score and
								// ranking_data are read with the plain getter.
								GameResultReceiveData.TournamentV2ResultData.V2ProVsInfoData proVsData = proVsDataTable == null
									? null
									: new GameResultReceiveData.TournamentV2ResultData.V2ProVsInfoData((int)JSONUtil.GetNumberFromJSON(proVsDataTable, "pro_user_id"), (int)JSONUtil.GetNumberFromJSON(proVsDataTable, "reward_chip"));
								// ランキングデータ
								Hashtable rankingDataTable = JSONUtil.GetTableFromJSON(tournamentTable, "ranking_data");

								Hashtable[] jsonMembers		= JSONUtil.GetArrayFromJSON(rankingDataTable, "members").ToArray(typeof(Hashtable)) as Hashtable[];
								Hashtable[] jsonBefore		= JSONUtil.GetArrayFromJSON(rankingDataTable, "before").ToArray(typeof(Hashtable)) as Hashtable[];
								Hashtable[] jsonAfter		= JSONUtil.GetArrayFromJSON(rankingDataTable, "after").ToArray(typeof(Hashtable)) as Hashtable[];
								GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2MemberData[] memberDatas
									= jsonMembers.Select(table => new GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2MemberData(
										(int)JSONUtil.GetNumberFromJSON(table, "user_id"),
										JSONUtil.GetStringFromJSON(table, "nickname"),
										(DaniLevel)(int)JSONUtil.GetNumberFromJSON(table, "dani"),
										(int)JSONUtil.GetNumberFromJSON(table, "stage_play_count"),
										(int)JSONUtil.GetNumberFromJSON(table, "best_score")
									)).ToArray();
								GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2RankingElement[] rankingBefores
									= jsonBefore.Select(table => new GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2RankingElement(
										(int)JSONUtil.GetNumberFromJSON(table, "user_id"),
										JSONUtil.GetBooleanFromJSON(table, "is_current_rank_win")
									 )).ToArray();
								GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2RankingElement[] rankingAfters
									= jsonAfter.Select(table => new GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2RankingElement(
										(int)JSONUtil.GetNumberFromJSON(table, "user_id"),
										JSONUtil.GetBooleanFromJSON(table, "is_current_rank_win")
									 )).ToArray();

								// 報酬欄に載せるチップ
								double[] jsonRankRewardList = JSONUtil.GetNumberArrayFromJSON(rankingDataTable, "rank_reward_list");
								// A null rank_reward_list stays null rather than becoming an empty
								// array.
								int[] RankRewardList = jsonRankRewardList != null ? jsonRankRewardList.Select(a => (int)a).ToArray() : null;

								GameResultReceiveData.TournamentV2ResultData.V2RankingData rankingData = new GameResultReceiveData.TournamentV2ResultData.V2RankingData(
									memberDatas,
									rankingBefores,
									rankingAfters,
									RankRewardList
								);

								// The three required parts and the optional proVsData are combined
								// here.
								resultReceiveData.TournamentV2Result = new GameResultReceiveData.TournamentV2ResultData(scheduleData, goodOrderData, rankingData, proVsData);

								if(resultReceiveData.TournamentV2Result != null)
								{
									// TournamentV2 is stored as the entry main mode in user data
									// as soon as the tournament section parses. The write takes
									// effect at once, before the later sections are read.
									UserDataManager.SetData<Menu.MainModeType>(UserDataType.EntryMainModeType, Menu.MainModeType.TournamentV2);
								}
							}
						}

						//一局モード
								
						{
							// The ikkyoku result needs both reward_type and reward_chip.
							// reward_type is a string key that JsonKeyToRewardType maps to the
							// reward type.
							Hashtable jsonTable = JSONUtil.NoExeption.GetTableFromJSON(hashtable, "ikkyoku_event");
							if (jsonTable != null)
							{
								string jsonKeyForRewardType = JSONUtil.GetStringFromJSON(jsonTable, "reward_type");
								int rewardChip = (int)JSONUtil.GetNumberFromJSON(jsonTable, "reward_chip");

								// An InvalidOperationException from JsonKeyToRewardType is
								// rethrown here. The outer catch then turns it into a failed
								// upload, like any other parse error.
								try
								{
									var rewardType = SpecialModeData.IkkyokuData.JsonKeyToRewardType(jsonKeyForRewardType);

									resultReceiveData.IkkyokuResult = new GameResultReceiveData.IkkyokuResultData
									{
										RewardType = rewardType,
										RewardChip = rewardChip,
									};
								}
								catch (InvalidOperationException)
								{
									// 表示に必要な情報がなければそのまま上に投げる
									throw;
								}
							}
						}

						// 段位ボーナス.
						{
							// The dani bonus, currency and medal results are always built from the
							// root object, whatever other sections exist. Their builders decide
							// what a missing key produces.
							resultReceiveData.DaniBonusResult = DaniBonusReceiveUtil.CreateDaniBonusListFromJson(hashtable);
						}

						//通貨のイベント列
						{
							// null の場合はフィールド初期化時の値が入る.
							resultReceiveData.CurrencyEventResult = CurrencyEventReceiveUtil.CreateCurrencyEventFromJson(hashtable);
						}

	                    //メダルのイベント列
	                    {
	                        // null の場合はフィールド初期化時の値が入る.
	                        resultReceiveData.MedalEventResult = MedalEventReceiveUtil.CreateMedalEventFromJson(hashtable);
	                    }
					}
				}
				catch (Exception)
				{
					// Catching every exception here keeps execution on its way to the matching
					// info cleanup, the error report handling and the callback.
					is_success = false;
				}
			}


            // MSID削除
            try
            {
                // Runs on every outcome, success or failure. Any exception it raises is ignored,
                // so the callback still runs.
                BribeVex.SpAPI.DeleteMatchingInfo();
            }
            catch { }          

			// Pairs with PrepareUpload in the constructor. Success clears the uploaded reports and
			// saves the observer state, while failure hands them back through RestoreUpload.
			if (is_success)
			{
				ErrorObserver.SphingoErrorNoObserver.ClearUploaded(NetworkSessionManager.sessionData.LoginID);
				ErrorObserver.Save();
			}
			else
			{
				ErrorObserver.SphingoErrorNoObserver.RestoreUpload(NetworkSessionManager.sessionData.LoginID);
			}
						
			// Called after all cleanup. is_sphinx is false whenever parsing did not reach the
			// reply's is_success key.
			receiver(is_success, statusCode, is_sphinx, resultReceiveData);
		}

		#endregion 成功時
		#endregion 通信
	}
}
