/*
 * Holds debug-only result data and builds a ResultParam so the result screen can run without a
 * real game. ReadyDebugParam first tries a result saved under the "RESULT" key; if one is found it
 * rebuilds DebugSequenceInfo from it and sets IsSecenLoader. Otherwise, when IsSecenLoader is
 * already set, it deserializes sample XML picked by SelectDaniResult and overwrites most
 * sub-results with fixed sample values. That path reads the values stored by SetSelectedInfo, so
 * those must be set first to take effect, while AutoSave writes a live result back under the same
 * key.
 */
using System;
using UnityEngine;
using MJM;
using MJM.CardItem;
using MJM.SequenceAuthController;
using MJM.Item;
using MJM.Event;

namespace Result
{
	/// <summary>
	/// All state is static, so the selections persist between result screens for as long as the
	/// type stays loaded.
	/// </summary>
	static class ResultDebugParam
	{
		/// <summary>
		/// Set by SetSelectedInfo, or rebuilt from a saved result by ReadyDebugParam.
		/// </summary>
		public static SequenceInfo DebugSequenceInfo;
        /// <summary>
        /// Set true by ReadyDebugParam after it loads a saved result; while true and no saved
        /// result is found, ReadyDebugParam falls back to the sample XML path.
        /// </summary>
        public static bool IsSecenLoader = false;
		/// <summary>
		/// Copied into the card event by setDebugParam; null leaves the card rewards as the XML
		/// gave them.
		/// </summary>
		public static MJM.CardItem.CardItemHeader DebugCardData = null;
        /// <summary>
        /// Chooses which sample XML ResultParamTest supplies in the fallback path.
        /// </summary>
        public static ResultParamTest.DaniResultType SelectDaniResult;

        /// <summary>
        /// Stores and reloads serialized results; every call in this class uses the key "RESULT".
        /// </summary>
        static MJM.SequenceAuthController.DebugParamSaveLoad debugParam = 
            new MJM.SequenceAuthController.DebugParamSaveLoad();

		/// <summary>
		/// Only stores the three selections; nothing is built until ReadyDebugParam runs.
		/// </summary>
		public static void SetSelectedInfo(
			 MJM.CardItem.CardItemHeader card
			,SequenceInfo seqInfo
			,ResultParamTest.DaniResultType daniType)
		{
			DebugCardData = card;
			DebugSequenceInfo = seqInfo;
			SelectDaniResult = daniType;
		}

        /// <summary>
        /// リザルトパム自動セーブ
        /// </summary>
        public static void AutoSave(ResultParam param)
        {
            // While loading of a saved result is switched on, nothing is saved, so replaying a
            // stored result does not rewrite it with the result it produced.
            if(debugParam.IsLoad("RESULT"))
            {
                return;
            }

            // Saves only when auto-save is switched on for the key; the stored string is what load
            // later passes to DeserializeString.
            if (debugParam.IsAutoSave("RESULT"))
            {
                debugParam.AutoSave("RESULT", param.GetSerializeString(param));
            }
        }


		/// <summary>
		/// Returns null when no saved result exists and IsSecenLoader is false, or when the sample
		/// XML is empty.
		/// </summary>
		public static ResultParam ReadyDebugParam()
		{
			ResultParam param = null;

            param = load();
			if(param != null)
			{
				// A saved result is returned as stored, without setDebugParam; only the sequence
				// info is rebuilt, and IsSecenLoader stays on for later calls.
				DebugSequenceInfo = makeSequenceInfo(param);
                IsSecenLoader = true;
			}
            else if (IsSecenLoader)
            {
                param = getParamSceneLoader();
            }
			return param;
		}


		static ResultParam getParamSceneLoader()
		{
			// An empty sample string yields null, so ReadyDebugParam returns nothing rather than a
			// blank param.
			string xmlString = ResultParamTest.GetXMLString(SelectDaniResult);
            if(xmlString == String.Empty)
            {
                return null;
            }
            ResultParam param = new ResultParam();
            // The returned param replaces the empty one that was only used to make the call.
            param = param.DeserializeString(xmlString);
            // Replaces the card, event, mileage, special-mode, league, tournament and double-up
            // data with fixed samples.
            param = setDebugParam( param );
            return param;
		}
        static ResultParam load()
        {
            // Needs both the load switch and a non-empty stored string; if either is missing, the
            // result is null.
            if(!debugParam.IsLoad("RESULT"))
            {
                return null;
            }

            string xmlString = debugParam.Load("RESULT");
            if (xmlString == String.Empty)
            {
                return null;
            }
            var param = new ResultParam();

            param = param.DeserializeString(xmlString);

            return param;
        }

		/// <summary>
		/// Copies the result-type flags from the client params into a new SequenceInfo; genkyuColor
		/// is taken from the player's level before the game, and isHighDani simply mirrors isDani.
		/// </summary>
		static SequenceInfo makeSequenceInfo(ResultParam param)
		{
			var seqInfo = new SequenceInfo();
			seqInfo.mode = param.ClientParamAccessor.mode;
			seqInfo.isSoudatsu = param.ClientParamAccessor.isSoudatsuResult;
			seqInfo.genkyuColor = DaniData.GetDaniClassColor(param.ClientParamAccessor.beforePlayerDaniLevel);
			seqInfo.isDoubleUp = param.ClientParamAccessor.isDoubleUpResult;
			seqInfo.isChip = param.ClientParamAccessor.isMjChipResult;
			seqInfo.isDani = param.ClientParamAccessor.isDaniResult;
			seqInfo.isHighDani = seqInfo.isDani;
			seqInfo.isScore = param.ClientParamAccessor.isFreeResult;
			seqInfo.isEvent = param.ClientParamAccessor.isEventResult;

			seqInfo.isLeague = param.ClientParamAccessor.isLeagueResult;
			seqInfo.isTournament = param.ClientParamAccessor.isTournamentResult;
			seqInfo.isCard = param.ClientParamAccessor.isCardResult;
			seqInfo.isMileage = param.ClientParamAccessor.isMileageResult;

			return seqInfo;
		}

		/// <summary>
		/// Changes and returns the same param. The card rewards depend on DebugCardData: a Bingo
		/// card gets two rewards, a Challenge card gets one per entry in its Rewards array, and any
		/// other type or a null card keeps what the XML gave.
		/// </summary>
		static ResultParam setDebugParam(ResultParam param)
		{
			param.cardEvent.cardItem = DebugCardData;
			if(param.cardEvent.cardItem != null)
			{
				if(param.cardEvent.cardItem.Type == CardType.Bingo)
				{
					param.cardEvent.rewards = new RewardData[2];
					for(int i = 0; i < param.cardEvent.rewards.Length; ++i)
					{
						param.cardEvent.rewards[i] = new RewardData();
					}

					param.cardEvent.rewards[0].bingoLineNo = 6;
					param.cardEvent.rewards[0].rewardData = new MJM.Item.RewardData(
								new TreasureMedal(MedalKind.Gold, 1, 2),
								new ItemLocation(0, ItemLocationType.CardBinder, 32, 1, "2013-06-01", "2013-06-11"));
					param.cardEvent.rewards[1].bingoLineNo = 7;
					param.cardEvent.rewards[1].rewardData = new MJM.Item.RewardData(
								new TreasureMedal(MedalKind.Bronze, 1, 2),
								new ItemLocation(0, ItemLocationType.CardBinder, 32, 1, "2013-06-01", "2013-06-11"));
				}
                else if(param.cardEvent.cardItem.Type == CardType.Challenge )
				{
					var challenge = param.cardEvent.cardItem as CardItemChallenge;
					// Stays 0 when the card is not a CardItemChallenge, which gives an empty
					// rewards array and skips the loop.
					int rewardsLength = 0;
					if( challenge != null )
					{
						rewardsLength = challenge.Rewards.Length;
	
					}
					param.cardEvent.rewards = new RewardData[rewardsLength];
					for( int i = 0 ; i < param.cardEvent.rewards.Length ; ++i )
					{
						param.cardEvent.rewards[i]= new RewardData();
                        // Every challenge reward gets the same gold-medal sample, whatever the
                        // card's own rewards hold.
                        param.cardEvent.rewards[i].rewardData = new MJM.Item.RewardData(
								new TreasureMedal(MedalKind.Gold, 1, 2),
								new ItemLocation(0, ItemLocationType.CardBinder, 32, 1, "2013-06-01", "2013-06-11"));
					}
				}
			}

			// eventId 1000 and eventTypeId 0 are reused by the player data, the result data and
			// openEventInfo, so all three describe one event.
			var eventId = 1000;
			var eventTypeId = 0;
			// Eight per-game values; the loop below sums them to 909 (66-10+34+10+900-111+10+10).
			var ruikei = new[] { 66, -10, 34, 10, 900, -111, 10, 10 };

			var ruikei_Score = 0;
			foreach(var s in ruikei)
			{
				ruikei_Score += s;
			}

			// Eight values summing to 717; the last one, 123, is also passed further down as
			// today's score.
			var today = new [] { 123, -51, 22, -11, 333, -21, 199 , 123 };
			var today_Score = 0;
			foreach (var s in today)
			{
				today_Score += s;
			}

			param.eventResult = new EventResult();
			
			// Six borders from 1000 down to -1000, and a score distribution with 21 counts and 21
			// lower bounds, the bounds stepping by 50 from 0 to 1000; its timestamp is
			// DateTime.Now, so it differs on every call.
			param.eventResult.syumokuResult = new EventSyumokuResult(
				 eventId
				,eventTypeId
				,new PlayerData(
					 eventId
					,eventTypeId
					,0	// intervalSeconds
					,111	// lastGameNo
					,ruikei_Score
					,today_Score
					,ruikei
					,today
					,128
					,255
				)
				,new ResultData(
					 eventId
					,eventTypeId
					,new[]
					{
						new EventBorder(0,"優勝",1000,null)
						,new EventBorder(1,"ランクイン",800,null)
						,new EventBorder(2,"暫定入賞圏",700,null)
						,new EventBorder(3,"暫定入選圏",500,null)
						,new EventBorder(4,"暫定予選通過圏",300,null)
						,new EventBorder(5,"参加賞",-1000,null)
					}
					,new EventScoreDistribution(
						 -100	// 最小値
						,1000	// 最大値
						,new[]	// 人数
						{
							5
							,1
							,2
							,3
							,4
							,5
							,6
							,10
							,8
							,9
							,10
							,10
							,5
							,4
							,7
							,6
							,5
							,4
							,3
							,2
							,5
						}
						,new[]	// 下限値
						{
							0
							,50
							,100
							,150
							,200
							,250
							,300
							,350
							,400
							,450
							,500
							,550
							,600
							,650
							,700
							,750
							,800
							,850
							,900
							,950
							,1000
						}
						,DateTime.Now
					)	// scoreDistribution
				)	// resultData
				,new int?(today[today.Length - 1])	// 今日のスコア
				,new int?(100)						// 開催中の期間内の総獲得スコア
				,new TreasureChanceResult(TreasureBoxKind.Wood, null), null, null	
			);
			
			// Describes the same event id, with no syumoku settings, an empty treasure-chance
			// schedule and a minimum game count of 8, equal to the eight entries in ruikei.
			param.eventResult.openEventInfo = new EventInfo(
				    id: eventId
					,name: "てすと全国大会"
					,schedule: new ScheduleSettings(startDate: new DateTime(2013, 3, 22), endDate: new DateTime(2013, 3, 29))
					,syumokuSettings: null
					,minimumGameCount: 8
					,isDantai: false
					,packageID: eventTypeId
					,nextEventID: 0
					,treasureChanceSchedule: new Prj.Tuple<DateTime, DateTime>[0]
					,stage: 0
					,eventNo: 0);

			param.mileageData = new MileageData(1, 4, 1, MemberRank.Normal, MemberRank.Normal);
			// regulationGameNum 8 matches the eight-entry score array, whose only non-zero entry
			// is 50.
			param.spModeData = new SpecialModeData(
				regulationGameNum: 8
				, userScore: new SpecialModeUserScoreData(
					1,
					50,
					0,
					new int[] { 50, 0, 0, 0, 0, 0, 0, 0 },
					"2014-09-29 10:00:00")
				, bunpu: null
				, scoreVariation: 0
				, bestScoreVariation: 0);

			// Four scores for four regulation games, with currentScoreIndex 3 pointing at the last
			// one. The ranking has ten members and ten before and after elements, each identified
			// by userID or, where that is 0, by cpuID; the after list moves cpuID 123 to the top
			// and gives user 8402 a score of 123 instead of -1000.
			param.leagueData = new LeagueData(
				score : new LeagueData.GoodOrderScoreData(
					regulationGameNum : 4,
					scores : new int[]{ 40, 30, 20, 10 },
					currentScoreIndex : 3, 
					bestScore : 1234, 
					bestScoreVariation : 4567
				),
				ranking : new LeagueData.RankingData(
					borderMessage : "20位まであと",
					leftScoreForBorder : 50,
					members : new LeagueData.RankingData.MemberData[] {
							new LeagueData.RankingData.MemberData(
								userID : 6452 
								, cpuID : 0
								, nickname : "リーグ1"
								, dani : new DaniData(DaniLevel.DAN_10)),
							new LeagueData.RankingData.MemberData(
								userID : 8755
								,cpuID : 0
								, nickname : "リーグ2"
								, dani : new DaniData(DaniLevel.DAN_9)),
							new LeagueData.RankingData.MemberData(
								userID : 8704 
								, cpuID : 0
								, nickname : "リーグ3"
								, dani : new DaniData(DaniLevel.DAN_8)),
							new LeagueData.RankingData.MemberData(
								userID : 0 
								, cpuID : 123
								, nickname : "リーグ4"
								, dani : new DaniData(DaniLevel.DAN_7)),
							new LeagueData.RankingData.MemberData(
								userID : 0 
								, cpuID : 456
								, nickname : "リーグ5"
								, dani : new DaniData(DaniLevel.DAN_6)),
							new LeagueData.RankingData.MemberData(
								userID : 8707 
								, cpuID : 0
								, nickname : "リーグ6"
								, dani : new DaniData(DaniLevel.DAN_5)),
							new LeagueData.RankingData.MemberData(
								userID : 8708 
								, cpuID : 0
								, nickname : "リーグ7"
								, dani : new DaniData(DaniLevel.DAN_4)),
							new LeagueData.RankingData.MemberData(
								userID : 0 
								, cpuID : 0 
								, nickname : "リーグ8"
								, dani : new DaniData(DaniLevel.DAN_3)),
							new LeagueData.RankingData.MemberData(
								userID : 8403 
								, cpuID : 0
								, nickname : "リーグ9"
								, dani : new DaniData(DaniLevel.DAN_2)),
							new LeagueData.RankingData.MemberData(
								userID : 8404 
								, cpuID : 0
								, nickname : "リーグ10"
								, dani : new DaniData(DaniLevel.KYU_5))
					}
					, before : new LeagueData.RankingData.RankingElement [] {
							new LeagueData.RankingData.RankingElement(
								userID : 6452
								,cpuID : 0
								,promotion : true
								,demotion : false
								,score : 5000
								,chip : 1000
							),
							new LeagueData.RankingData.RankingElement(
								userID : 8755
								,cpuID : 0
								,promotion : true
								,demotion : false
								,score : 4000
								,chip : 500
							),
							new LeagueData.RankingData.RankingElement(
								userID : 8704
								,cpuID : 0
								,promotion : true
								,demotion : false
								,score : 3000
								,chip : 100
							),
							new LeagueData.RankingData.RankingElement(
								userID : 0
								,cpuID : 123
								,promotion : false
								,demotion : false
								,score : 2000
								,chip : 0
							),
							new LeagueData.RankingData.RankingElement(
								userID : 0
								,cpuID : 456
								,promotion : false
								,demotion : false
								,score : 1000
								,chip : 0
							),
							new LeagueData.RankingData.RankingElement(
								userID : 8707
								,cpuID : 0
								,promotion : false
								,demotion : false
								,score : 1000
								,chip : 0
							),
							new LeagueData.RankingData.RankingElement(
								userID : 8708
								,cpuID : 0
								,promotion : false
								,demotion : false
								,score : 0
								,chip : 0
							),
							new LeagueData.RankingData.RankingElement(
								userID : 8402
								,cpuID : 0
								,promotion : false
								,demotion : true
								,score : -1000
								,chip : 0
							),
							new LeagueData.RankingData.RankingElement(
								userID : 8403
								,cpuID : 0
								,promotion : false
								,demotion : true
								,score : -2000
								,chip : 0
							),
							new LeagueData.RankingData.RankingElement(
								userID : 8404
								,cpuID : 0
								,promotion : false
								,demotion : true
								,score : -3000
								,chip : 0
							)
						},
					after : new LeagueData.RankingData.RankingElement [] {
							new LeagueData.RankingData.RankingElement(
								userID : 0
								,cpuID : 123
								,promotion : true
								,demotion : false
								,score : 2000
								,chip : 0
							),
							new LeagueData.RankingData.RankingElement(
								userID : 6452
								,cpuID : 0
								,promotion : true
								,demotion : false
								,score : 5000
								,chip : 1000
							),
							new LeagueData.RankingData.RankingElement(
								userID : 8755
								,cpuID : 0
								,promotion : true
								,demotion : false
								,score : 4000
								,chip : 500
							),
							new LeagueData.RankingData.RankingElement(
								userID : 8704
								,cpuID : 0
								,promotion : false
								,demotion : false
								,score : 3000
								,chip : 100
							),
							new LeagueData.RankingData.RankingElement(
								userID : 0
								,cpuID : 456
								,promotion : false
								,demotion : false
								,score : 1000
								,chip : 0
							),
							new LeagueData.RankingData.RankingElement(
								userID : 8707
								,cpuID : 0
								,promotion : false
								,demotion : false
								,score : 1000
								,chip : 0
							),
							new LeagueData.RankingData.RankingElement(
								userID : 8708
								,cpuID : 0
								,promotion : false
								,demotion : false
								,score : 0
								,chip : 0
							),
							new LeagueData.RankingData.RankingElement(
								userID : 8402
								,cpuID : 0
								,promotion : false
								,demotion : true
								,score : 123
								,chip : 123
							),
							new LeagueData.RankingData.RankingElement(
								userID : 8403
								,cpuID : 0
								,promotion : false
								,demotion : true
								,score : -2000
								,chip : 0
							),
							new LeagueData.RankingData.RankingElement(
								userID : 8404
								,cpuID : 0
								,promotion : false
								,demotion : true
								,score : -3000
								,chip : 0
							)
						}
				),
				grade : MJM.LeagueGrade.B3, 
				timeLimitMessage : "残り1日",
				isShowRankingFirst : true
			);

			// Eight scores with currentScoreIndex 3, ten members, and before and after lists of
			// ten elements each, in which user 6452 moves from first to last; the pro opponent
			// 8704 is one of the members.
			param.tournamentV2Data = new TournamentV2Data(
				new MJM.Network.Playdata.GameResultReceiveData.TournamentV2ResultData(
					scheduleData: new MJM.Network.Playdata.GameResultReceiveData.TournamentV2ResultData.V2ScheduleData(
						tournamentID: 0,
						currentStageID: Tournament.StageID.Stage1,
						remainDay: "あと3日"
					)
					, goodOrderScore: new MJM.Network.Playdata.GameResultReceiveData.TournamentV2ResultData.V2GoodOrderScoreData(
						new[] { 80, 70, 60, 50, 40, 30, 20, 10 },
						currentScoreIndex: 3,
						bestScore: 360,
						bestScoreVariation: 50
					)
					, rankingData: new MJM.Network.Playdata.GameResultReceiveData.TournamentV2ResultData.V2RankingData(
						new[] { 
							new MJM.Network.Playdata.GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2MemberData(6452, "ひつじ５", MJM.DaniLevel.KING_HAOU, 12, 5500),
							new MJM.Network.Playdata.GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2MemberData(8755, "ひつじ真", MJM.DaniLevel.DAN_9, 1, 1001),
							new MJM.Network.Playdata.GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2MemberData(8704, "ひつじ壱", MJM.DaniLevel.DAN_8, 6, 1002),
							new MJM.Network.Playdata.GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2MemberData(8709, "ひつじ弐", MJM.DaniLevel.DAN_7, 8, 1003),
							new MJM.Network.Playdata.GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2MemberData(8706, "ひつじ参", MJM.DaniLevel.GOD_FUJIN, 4, 1004),
							new MJM.Network.Playdata.GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2MemberData(8707, "ひつじ四", MJM.DaniLevel.JYAN_JYANTEI, 0, 1005),
							new MJM.Network.Playdata.GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2MemberData(8708, "ひつじ伍", MJM.DaniLevel.KYU_5, 2, 1006),
							new MJM.Network.Playdata.GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2MemberData(8402, "ひつじA", MJM.DaniLevel.DAN_1, 10, 1007),
							new MJM.Network.Playdata.GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2MemberData(8403, "ひつじB", MJM.DaniLevel.RYU_FUKURYU, 16, 1008),
							new MJM.Network.Playdata.GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2MemberData(8404, "ひつじC", MJM.DaniLevel.MONO_HAJYA, 0, 1009),
						}
						, before: new[] { 
							new MJM.Network.Playdata.GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2RankingElement(6452, true),
							new MJM.Network.Playdata.GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2RankingElement(8755, true),
							new MJM.Network.Playdata.GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2RankingElement(8709, true),
							new MJM.Network.Playdata.GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2RankingElement(8704, false),
							new MJM.Network.Playdata.GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2RankingElement(8706, false),
							new MJM.Network.Playdata.GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2RankingElement(8707, false),
							new MJM.Network.Playdata.GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2RankingElement(8708, false),
							new MJM.Network.Playdata.GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2RankingElement(8402, false),
							new MJM.Network.Playdata.GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2RankingElement(8403, false),
							new MJM.Network.Playdata.GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2RankingElement(8404, false),
						}
						, after: new[] { 
							new MJM.Network.Playdata.GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2RankingElement(8755, true),
							new MJM.Network.Playdata.GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2RankingElement(8709, true),
							new MJM.Network.Playdata.GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2RankingElement(8704, true),
							new MJM.Network.Playdata.GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2RankingElement(8706, false),
							new MJM.Network.Playdata.GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2RankingElement(8707, false),
							new MJM.Network.Playdata.GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2RankingElement(8708, false),
							new MJM.Network.Playdata.GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2RankingElement(8402, false),
							new MJM.Network.Playdata.GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2RankingElement(8403, false),
							new MJM.Network.Playdata.GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2RankingElement(8404, false),
							new MJM.Network.Playdata.GameResultReceiveData.TournamentV2ResultData.V2RankingData.V2RankingElement(6452, false),
						}
						, rank_reward_list: new[] { 987, 876, 765 }
					)
					, proVsInfo: new MJM.Network.Playdata.GameResultReceiveData.TournamentV2ResultData.V2ProVsInfoData(proUserID: 8704, rewardChip: 2500)
				)
			);
			// Like the assignments above, this overwrites whatever the deserialized XML held for
			// this field.
			param.doubleupData = new DoubleupData(
				 2	// currentPoint,
				,48900	// nextPoint,
				,200		// setPoint,
				,false	// isShowAnimation
			);


			// The same instance that was passed in is returned, so callers may keep using either
			// reference.
			return param;
		}
	}
}
