/*
 * Builds a game-result payload from the match engine's state, posts it to the application server,
 * and turns the reply into profile updates and status flags. Request and Request_recovery differ
 * only in where the winning-tile list comes from. Both reset the retry counter, drop the cached
 * payload and call req_again. req_again builds a RequestParam only when none is cached, so retries
 * resend the same payload. onReceive retries failed transports through retryAtInterval up to
 * retryMax times, and otherwise sets succeed, giveup or nocount, read through the check getters;
 * all state is static, so one upload is tracked at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Global;
using static Global.MemoryUtil;
using MJM;
using MJM.Event;
using MJM.Network;
using MJM.Network.Playdata;
using MJM.PlayCertify;
using MJM.TrainingMode;
using MJM.CardItem;
using BribeVex;
using UnityEngine;
using NORLATEC;

namespace Game
{
	/// <summary>
	/// ゲーム結果を送信し、ユーザーデータを更新する
	/// </summary>
	internal static class UploadGameResultSequence
	{
		//リトライの最大回数
		private static readonly int retryMax = 10;
		/// <summary>
		/// Counts resends for the current upload; each Request or Request_recovery sets it back to
		/// zero.
		/// </summary>
		private static int retryCount;

		//課金不正と判定されたか
		private static bool giveup;
		//ノーカウント不正を検出したか
		private static bool nocount;
		//成功したか
		private static bool succeed;
		/// <summary>
		/// Holds the server message only after a NO_COUNT reply; Request resets it to null.
		/// </summary>
		private static string force_result_message;

		//送信データ
		private static List<PaiData> agariPaiList;
		//送信データ（リトライ用キャッシュ）
		private static RequestParam requestParam;

		private static ReceiveUploadGameResultCallback ato;	// Atodeの結果を格納しておく

		#region request

		public static void Request(GameSequenceManager manager)
		{
			SpAPI.SetSequenceDisconnect(SpAPI.MjSequence.Result);
			// Copies the bingo counter's AgariHaiScore entries into a fresh list, so adding or
			// removing entries in the counter afterwards does not change the list the payload
			// holds.
			agariPaiList = Enumerable.Range(0, manager.bingoScoreCounter.AgariHaiScore.Count)
				.Select(i => manager.bingoScoreCounter.AgariHaiScore[i])
				.ToList();

			retryCount = 0;
			requestParam = null;

			req_again();

			giveup = false;
			nocount = false;
			succeed = false;
			force_result_message = null;
		}

		/// <summary>
		/// Holds every argument sent to the server in readonly fields; caching one lets retries
		/// resend the first build unchanged and lets retryAtInterval tell whether a newer build has
		/// replaced it.
		/// </summary>
		private class RequestParam
		{
			public readonly string PlaySerial;
			public readonly int GameID;
			public readonly string GameTime;
			public readonly GameMode GameMode;
			public readonly List<string> UncertaintyList;
			public readonly PlayResultData MyPlayData;
			public readonly GameResultSendData SendData;
			public readonly List<PaiData> AgariPaiDataList;
			public readonly int? EventID;
			public readonly MidGameDataForRecovery MidGameData;
			public readonly MidGameDataForRecovery DyingGameData;
			public readonly bool IsForceResult;

			public RequestParam(
				string playSerial,
				int gameID,
				string gameTime,
				GameMode gameMode,
				List<string> uncertaintyList,
				PlayResultData myPlayData,
				GameResultSendData sendData,
				List<PaiData> agariPaiDataList,
				int? eventID,
				MidGameDataForRecovery midGameData,
				MidGameDataForRecovery dyingGameData,
				bool isForceResult)
			{
				this.PlaySerial = playSerial;
				this.GameID = gameID;
				this.GameTime = gameTime;
				this.GameMode = gameMode;
				this.UncertaintyList = uncertaintyList;
				this.MyPlayData = myPlayData;
				this.SendData = sendData;
				this.AgariPaiDataList = agariPaiDataList;
				this.EventID = eventID;
				this.MidGameData = midGameData;
				this.DyingGameData = dyingGameData;
				this.IsForceResult = isForceResult;
			}
		}

		/// <summary>リカバー時の課金非対象状態での結果送信</summary>
		public static void Request_recovery()
		{
			//和了牌の受け取り
			agariPaiList = new List<PaiData>();
			// Each engine tile number is wrapped in a PaiData; an empty engine list yields an
			// empty payload list.
			List<PaiNum> kyokuAgariPai = SpAPI.GetKyokuAgariPai();
			foreach (PaiNum paiNum in kyokuAgariPai)
			{
				agariPaiList.Add(new PaiData(paiNum));
			}
			
			retryCount = 0;
			requestParam = null;

			req_again();

			giveup = false;
			nocount = false;
			succeed = false;
			force_result_message = null;
		}

		#region check

		/// <summary>
		/// These flags are cleared by Request and Request_recovery and set only in onReceive and
		/// its two error helpers.
		/// </summary>
		public static bool isGivenUp()
		{
			return giveup;
		}

		public static bool isNoCount()
		{
			return nocount;
		}

		public static bool isSucceed()
		{
			return succeed;
		}

		public static string getForceResultMessage()
		{
			return force_result_message;
		}

		#endregion

		#endregion

		#region network

		/// <summary>
		/// 再送
		/// </summary>
		static void req_again()
		{
			// Null only right after Request or Request_recovery, so the build below runs once per
			// upload and every retry reuses it.
			if( requestParam==null )
			{
				// サーバに送る情報を構築する

				string playSerial = string.Empty;
				string gameTime = string.Empty;
				int gameID = -1;
				GameMode gameMode;

				// ファイルから読み出し
				playSerial = Util.recoverSerial();
				gameTime = SpAPI.GetStartTimeString();
				UserDataManager.GetData(UserDataType.GameMode, out gameMode);

				List<string> uncertaintyList = new List<string>();
				PlayResultData resultData = new PlayResultData()
				{
					record = new PlayResultData.PlayRecord(),
					result = new PlayResultData.PlayResult(),
					style = new PlayResultData.PlayStyle(),
					misc = new PlayResultData.MiscRecord(),
				};
				GameResultSendData sendData = new GameResultSendData();

				StringBuilder log = new StringBuilder();

				// Three seats in sanma, otherwise four; every seat gets a PlayerInfo even when
				// GetVsPlayerData fails for it, leaving its identity fields at their defaults.
				int nbPlayers = 4;
				if( GameModeUtil.IsSanma() )
				{
					nbPlayers = 3;
				}
				log.AppendLine("player num " + nbPlayers );
				sendData.PlayerInfoArray = new GameResultSendData.PlayerInfo[ nbPlayers ];
				for (int i = 0; i < nbPlayers; i++ )
				{
					sendData.PlayerInfoArray[i] = new GameResultSendData.PlayerInfo();
					SpAPI.VsPlayerData vsPlayerData;
					if( SpAPI.GetVsPlayerData( i, out vsPlayerData ) )
					{
						log.AppendLine( "multi my_id " + SpAPI.GetMyID() + " " + vsPlayerData.player_id );
						sendData.PlayerInfoArray[i].Nickname = vsPlayerData.name;
						sendData.PlayerInfoArray[i].PlayID = (int)SpAPI.GetUserID( i );
						sendData.PlayerInfoArray[i].Dani = (DaniLevel)vsPlayerData.dani;
						sendData.PlayerInfoArray[i].DaniExp = 0;
						sendData.PlayerInfoArray[i].Rating = vsPlayerData.rating;
						sendData.PlayerInfoArray[i].Seat = SpAPI.GetSeat(vsPlayerData.player_id);
					}
					// Without engine player data, the seats fall back to ranks i+1 (1, 2, 3, 4 in
					// seat order) with zero scores and an empty seed.
					if( SpAPI.isExistPDplayer() )
					{
						sendData.PlayerInfoArray[i].Rank = SpAPI.getPDplayer(i).rank;
						sendData.PlayerInfoArray[i].Score = SpAPI.getPDplayer(i).score;
						sendData.PlayerInfoArray[i].Tenbou = SpAPI.getPDplayer(i).score;
						sendData.PlayerInfoArray[i].Kyoutaku = SpAPI.getPDplayer(i).kyoutaku_ten;
						sendData.PlayerInfoArray[i].AbsRank = SpAPI.getPDplayer(i).abs_rank;
						//新37000(飛ばし数)
						sendData.PlayerInfoArray[ i ].nbKill = SpAPI.GetTobashiPlayers( i, false );
						sendData.PlayerInfoArray[ i ].RandomSeed = SpAPI.getPDplayer( i ).seed;
					}
					else
					{
						sendData.PlayerInfoArray[i].Rank = i + 1;
						sendData.PlayerInfoArray[i].Score = 0;
						sendData.PlayerInfoArray[i].Tenbou = 0;
						sendData.PlayerInfoArray[i].Kyoutaku = 0;
						sendData.PlayerInfoArray[i].AbsRank = 0;
						//新37000(飛ばし数)
						sendData.PlayerInfoArray[i].nbKill = 0;
						sendData.PlayerInfoArray[i].RandomSeed = string.Empty;
					}
				}
			
				if (SpAPI.isExistPDplayer())
				{
					// 曖昧ビットのセット
					for (int i = 0; i < 50; i++)
					{
						// At most 50 indices are collected as decimal strings, stopping at the
						// first 0xffffffff; if that is the first value, the list stays empty.
						uint yamaIndex = SpAPI.getYamaIndef(i);
						if (yamaIndex == 0xffffffff)
						{
							break;
						}
						uncertaintyList.Add( yamaIndex.ToString() );
					}

					// Every personal stat below is read for the local player's index from GetMyID.
					int myID = SpAPI.GetMyID();
					resultData.style.kyokuCount = SpAPI.getKyokuCount();
					resultData.style.agariCount = SpAPI.getPDplayer(myID).nb_agari;
					resultData.style.agariJunmeCount = SpAPI.getPDplayer(myID).agari_junme;
					resultData.style.agariHanCount = SpAPI.getPDplayer(myID).agari_han;
					resultData.style.tsumoAgariCount = SpAPI.getPDplayer(myID).nb_tsumoagari;
					resultData.style.agariDoraCount = SpAPI.getPDplayer(myID).nb_agari_dora;
					resultData.style.agariSyuntsuCount = SpAPI.getPDplayer(myID).nb_agari_shuntsu;
					resultData.style.furikomiCount = SpAPI.getPDplayer(myID).nb_furikomi;
					resultData.style.furikomiHanCount = SpAPI.getPDplayer(myID).furikomi_han;
					resultData.style.reachCount = SpAPI.getPDplayer(myID).nb_richi;
					resultData.style.nakiCount = SpAPI.getPDplayer(myID).nb_naki;
					resultData.style.tenpaiCount = SpAPI.getPDplayer(myID).nb_tenpai;
					resultData.record.yakumanCount = SpAPI.getPDplayer(myID).nb_yakuman;
					resultData.record.maxAgariHan = SpAPI.getPDplayer(myID).max_han;
					resultData.result.score = SpAPI.getPDplayer(myID).score;
					resultData.result.tenbou = SpAPI.getPDplayer(myID).score;
					resultData.result.kyoutaku = SpAPI.getPDplayer(myID).kyoutaku_ten;
					resultData.result.rank = SpAPI.getPDplayer(myID).rank;
					resultData.result.force_end = false;
					resultData.misc.chainOfAgariMax = SpAPI.GetRenzokuAgariMax();
					resultData.misc.haipaiDoraMax = SpAPI.GetHaipaiDoraMax();
					resultData.misc.isChicha = SpAPI.IsChicha();
					//新37000(自分が飛ばしたか)
					resultData.misc.isKillOther = ( SpAPI.GetTobashiPlayers( myID, false ) >0 );
					//新37000(飛ばし数)
					resultData.misc.nbKillOther = SpAPI.GetTobashiPlayers( myID, false );
					//新37000(自身最大満貫数)
					resultData.misc.maxManganNum = (ManganNum)SpAPI.getPDplayer( myID ).max_mangan_num;
				}
				else
				{
					// 途中終了
					uncertaintyList.Add("0");
					// With no engine data, force_end is true, rank is Rule.GetPlayers (for example
					// 4 in a four-player game), and the uncertainty list is the single entry "0".
					resultData.style.kyokuCount = 0;
					resultData.style.agariCount = 0;
					resultData.style.agariJunmeCount = 0;
					resultData.style.agariHanCount = 0;
					resultData.style.tsumoAgariCount = 0;
					resultData.style.agariDoraCount = 0;
					resultData.style.agariSyuntsuCount = 0;
					resultData.style.furikomiCount = 0;
					resultData.style.furikomiHanCount = 0;
					resultData.style.reachCount = 0;
					resultData.style.nakiCount = 0;
					resultData.style.tenpaiCount = 0;
					resultData.record.yakumanCount = 0;
					resultData.record.maxAgariHan = 0;
					resultData.result.score = 0;
					resultData.result.tenbou = 0;
					resultData.result.rank = Rule.GetPlayers();
					resultData.result.force_end = true;
					resultData.misc.chainOfAgariMax = 0;
					resultData.misc.haipaiDoraMax = 0;
					resultData.misc.isChicha = false;
					resultData.misc.isKillOther = false;
					resultData.misc.nbKillOther = 0;
				}
			
				// 中断で途中終了の情報を読む
				MidGameDataForRecovery midGameData = MidGameDataForRecovery.ReadFromFile( Util.getMiddleGameFileName( NetworkSessionManager.sessionData.LoginID ) );
				// Both the interrupted-game file and the error-game file are read for the
				// logged-in ID and sent as separate fields.
				MidGameDataForRecovery dyingGameData = MidGameDataForRecovery.ReadFromFile( Util.getErrorGameFileName( NetworkSessionManager.sessionData.LoginID ) );

				// The engine's match number is narrowed to int; retryAtInterval compares it
				// together with the start time to detect a newer payload.
				gameID = (int)SpAPI.GetMatchNo();

				{
					log.AppendLine( "playSerial " + playSerial );
					log.AppendLine( "gameID " + gameID );
					log.AppendLine( "gameTime " + gameTime );
					log.AppendLine( "gameMode " + gameMode.ToString() );
					foreach( string uncertainty in uncertaintyList )
					{
						log.AppendLine( "uncertainty " + uncertainty );
					}
					log.AppendLine( "playData " + resultData.ToString() );
					log.AppendLine( "myID " + SpAPI.GetMyID() );
					log.AppendLine( "myKaze " + SpAPI.GetMyID() );
					foreach( GameResultSendData.PlayerInfo playerInfo in sendData.PlayerInfoArray )
					{
						log.AppendLine( "pi seat " + playerInfo.Seat );
						log.AppendLine( "pi playid " + playerInfo.PlayID );
						log.AppendLine( "pi nickname " + playerInfo.Nickname );
						log.AppendLine( "pi daniexp " + playerInfo.DaniExp );
						log.AppendLine( "pi dani " + playerInfo.Dani );
						log.AppendLine( "pi rating " + playerInfo.Rating );
						log.AppendLine( "pi rank " + playerInfo.Rank );
						log.AppendLine( "pi score " + playerInfo.Score );
						log.AppendLine( "pi tenbou " + playerInfo.Tenbou );
						log.AppendLine( "pi kyoutaku " + playerInfo.Kyoutaku );
						log.AppendLine( "pi abs_rank " + playerInfo.AbsRank );
						//新37000(飛ばし数)
						log.AppendLine( "pi nbKill " + playerInfo.nbKill );
						log.AppendLine( "pi randomseed " + playerInfo.RandomSeed );
					}
					log.AppendLine( "mid matchNo " + midGameData.MatchNo );
					log.AppendLine( "mid tenbou " + midGameData.Tenbou );
					log.AppendLine( "mid rank " + midGameData.Rank );
					log.AppendLine( "mid kyoku " + midGameData.KyokuNum );
					log.AppendLine("dying matchNo " + dyingGameData.MatchNo);
					log.AppendLine("dying tenbou " + dyingGameData.Tenbou);
					log.AppendLine("dying rank " + dyingGameData.Rank);
					log.AppendLine("dying kyoku " + dyingGameData.KyokuNum);
				}
			
				int? eventID = null;
				// Only event modes carry an event ID, looked up from the game mode; other modes
				// send null.
				if (GameModeUtil.IsEvent(gameMode))
				{
					eventID = EventManager.FindEventInfoByGameMode(gameMode).ID;
				}

				// IsForceResult is false for every payload built here.
				requestParam = new RequestParam(
					playSerial,
					gameID,
					gameTime,
					gameMode,
					uncertaintyList,
					resultData,
					sendData,
					agariPaiList,
					eventID,
					midGameData,
					dyingGameData,
					false);
			}
			// Passed as true on the first send as well as on retries.
			bool isReSend = true;	// 再送
			ApplicationServerAPI.RequestUploadGameResult(
				requestParam.PlaySerial,
				requestParam.GameID,
				requestParam.GameTime,
				requestParam.GameMode,
				requestParam.UncertaintyList,
				requestParam.MyPlayData,
				requestParam.SendData,
				requestParam.AgariPaiDataList,
				onReceive,
				requestParam.EventID,
				requestParam.MidGameData,
				requestParam.DyingGameData,
				requestParam.IsForceResult,
				isReSend);
			// Records the request in the global sequence recorder; onReceive writes the matching
			// response entry.
			GlobalSequenceRecorder.write("Network.REQ.UploadGameResult");
		}

		/// <summary>
		/// Has three outcomes: a transport, HTTP or not-applied failure is retried or abandoned; a
		/// SUCCESS status stores the result and updates the profile; NO_COUNT stores the server
		/// message; any other status abandons the upload.
		/// </summary>
		public static void onReceive(
			bool success,
			System.Net.HttpStatusCode statusCode,
			bool isApply,
			GameResultReceiveData data)
		{
			GlobalSequenceRecorder.write(string.Format("Network.RES.UploadGameResult {0} stat:{1}", success, statusCode));
			
			if ( !success || statusCode != System.Net.HttpStatusCode.OK ||
							 !isApply )
			{
				string err = "is success:" + success
					+ " code:" + statusCode.ToString()
					+ " is apply:" + isApply
					+ " retry:" + retryCount
					;

				// With retryMax 10, the first failure sets retryCount to 1 and the tenth sets it
				// to 10; the eleventh failure finds 10 < 10 false and gives up, so one upload
				// makes at most 11 sends.
				if (retryCount < retryMax)
				{
					//リトライ処理
					retryCount += 1;
					GlobalSceneManager.StartGlobalCoroutine(retryAtInterval());
				}
				else
				{
					//普通に負けた
					UploadGameResultSequence.commonError(1);
				}
				return;
			}
			else if (data.StatusCode == UploadGameResultStatusCode.SUCCESS )
			{
				// The whole reply goes to the play-certify store before any field is read here.
				MJM.PlayCertify.Data.setResult(data);

				// Builds a text dump that only records each reply section or notes that it is
				// null; it does not affect the values applied below.
				StringBuilder str = new StringBuilder();
				if( data != null )
				{
					if( data.MJChip == null )
					{
						str.AppendLine("mjchip is null");
					}
					else
					{
						str.AppendLine("add chip by border " + data.MJChip.AddChipByBorder);
						str.AppendLine("add chip by game " + data.MJChip.AddChipByGame);
						str.AppendLine("after chip num " + data.MJChip.AfterChipNum);
						str.AppendLine("before chip num " + data.MJChip.BeforeChipNum);
					}

					if (data.Rating != null)
					{
						str.AppendLine("rating " + data.Rating.BeforeRating + "->" + data.Rating.AfterRating);
					}
					else
					{
						str.AppendLine("rating is null");
					}

					if (data.Border != null)
					{
						str.AppendLine("sum score " + data.Border.BeforeSumScore + "->" + data.Border.AfterSumScore);
						str.AppendLine("best score " + data.Border.BeforeBestScore + "->" + data.Border.AfterBestScore);
						str.AppendLine("get chip " + data.Border.AddChip);
						str.AppendLine("now border " + data.Border.Border);
						str.AppendLine("border game num " + data.Border.BorderGameNum);
						str.AppendLine("now game num " + data.Border.NowGameNum);
						str.AppendLine("score cancel key" + data.Border.ScoreCancelKey);
						foreach (var h in data.Border.History)
						{
							str.Append(h.GameNum + ":" + h.Score + " ");
						}
						str.AppendLine(string.Empty);
					}
					else
					{
						str.AppendLine("border is null");
					}

					if (data.Dani != null)
					{
						str.AppendLine("dani " + data.Dani.BeforeDani + "->" + data.Dani.AfterDani);
						str.AppendLine("exp " + data.Dani.BeforeExp + "->" + data.Dani.AfterExp + "(" + data.Dani.AddExp + ")");
						foreach (var b in data.Dani.Borders)
						{
							str.AppendLine(b.Name + " " + b.Demotion + " - " + b.Promotion);
						}
						str.Append("rank exp ");

						// 配列の大きさを取得。
						int[,] rankExps = data.Dani.RankExps;
						// RankExps is two-dimensional and is appended row by row; for example, a 2
						// by 4 array gives eight numbers in one line.
						int sizeX = rankExps.GetLength(0);
						int sizeY = rankExps.GetLength(1);

						// すべての要素の情報を表示。
						for (int x = 0; x < sizeX; x++)
						{
							for (int y = 0; y < sizeY; y++)
							{
								int rankExp = rankExps[x, y];
								str.Append(rankExp.ToString() + " ");
							}
						}
						str.AppendLine(string.Empty);
					}
					else
					{
						str.AppendLine("dani is null");
					}

					if (data.Degree != null)
					{
						str.AppendLine("degree " + PrjStringUtil.ConcatWithDelimiter(data.Degree, "\\n"));
					}
					else
					{
						str.AppendLine("degree is null");
					}

					if (data.CurrencyEventResult != null)
					{
						str.AppendLine("after currency chip num " + data.CurrencyEventResult.afterChip);
						str.AppendLine("after currency gold num " + data.CurrencyEventResult.afterGold);
					}
					else
					{
						str.AppendLine("currency is null");
					}

					if (data.MedalEventResult != null)
					{
						str.AppendLine("after bronze medal " + data.MedalEventResult.bronzeMedal);
						str.AppendLine("after silver medal " + data.MedalEventResult.silverMedal);
						str.AppendLine("after gold medal " + data.MedalEventResult.goldMedal);
					}
					else
					{
						str.AppendLine("medal is null");
					}
				}
				else
				{
					str.AppendLine("data is null");
				}

				//結果をセット
				int after_cur_chip = -1, after_cur_gold = -1;
				if (data.CurrencyEventResult != null)
				{
					after_cur_chip = data.CurrencyEventResult.afterChip;
					after_cur_gold = data.CurrencyEventResult.afterGold;
				}
				DaniLevel beforeDani, afterDani;
				int after_exp = -1;
				// Dani takes precedence; HighDani is used only when Dani is null, and its exp only
				// when RankdownNormal is present, so after_exp can stay -1.
				if (data.Dani != null)
				{
					beforeDani = data.Dani.BeforeDani;
					afterDani = data.Dani.AfterDani;
					after_exp = data.Dani.AfterExp;
				}
				else if (data.HighDani != null)
				{
					beforeDani = data.HighDani.BeforeDani;
					afterDani = data.HighDani.AfterDani;
					if (data.HighDani.RankdownNormal != null)
					{
						after_exp = data.HighDani.RankdownNormal.AfterExp;
					}
				}
				else
				{
					beforeDani = DaniLevel.NULL;
					afterDani = DaniLevel.NULL;
				}
				int after_rating = -1;
				if (data.Rating != null)
				{
					after_rating = data.Rating.AfterRating;
				}
				int after_mCur_bronze = -1, after_mCur_silver = -1, after_mCur_gold = -1;
				if (data.MedalEventResult != null)
				{
					after_mCur_bronze = data.MedalEventResult.bronzeMedal;
					after_mCur_silver = data.MedalEventResult.silverMedal;
					after_mCur_gold = data.MedalEventResult.goldMedal;
				}


				string err = Util.updatePlayerProfileData(
					after_cur_chip, 
					after_cur_gold, 
					afterDani, 
					after_exp, 
					after_rating, 
					GameModeUtil.IsSanma(),
					data.Degree,
					data.MileageResult,
					after_mCur_bronze, 
					after_mCur_silver, 
					after_mCur_gold);
				str.Append(err);

				// When neither dani block came back, the before level stays as set earlier, for
				// example by FinishKyokuSequence.WaitSec.
				if (beforeDani != DaniLevel.NULL)
				{
					global::Result.ResultParam.SetBeforeDaniLevel( beforeDani );
				}

				// Card items are replaced only when the reply includes a card block.
				if( data.Card != null )
				{
					CardItemManager.SetCardItem( data.Card.CardItem );
				}

				// succeed is set last, after the profile, dani and card updates.
				succeed = true;
			}
			else if (data.StatusCode == UploadGameResultStatusCode.NO_COUNT )
			{
				UploadGameResultSequence.noCountError(data.ForceResultMessage);
			}
			else
			{
				UploadGameResultSequence.commonError(2);
			}
		}

		private static void commonError(int error_no)
		{
			// Reached after the retries run out or on an unrecognised status; both cases end in
			// the same giveup flag.
			giveup = true;
		}
		
		private static void noCountError(string mes)
		{
			nocount = true;
			force_result_message = mes;
		}
		
		private static IEnumerator retryAtInterval()
		{
			// The time and game ID are captured before the five-second wait; the resend happens
			// only if requestParam still holds the same pair afterwards, so a retry for an upload
			// that a newer Request replaced is dropped.
			string retryGameTime = requestParam.GameTime;
			int retryGameID = requestParam.GameID;

			yield return new WaitForSeconds(5.0f);

			if (retryGameTime == requestParam.GameTime
			&& retryGameID == requestParam.GameID)
			{
				req_again();
			}
		}

		#endregion
	}
}
