/*
 * Defines the data objects that ResultParam fills and the result screens read. ClientParam holds
 * the per-seat ranks and the flags for which result sections apply. The event classes hold values
 * copied from the server result, and several of them turn network types into local ones in their
 * constructors. BorderEvent scales received integer scores down by ten and lays the latest games
 * into a fixed eight-slot window. The mileage, special-mode, league and double-up types are not
 * changed after construction and render themselves as JSON-style text through ToString.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Result
{
	public class ClientParam
	{
		public ClientParam()
		{
			// There are always exactly four seats, each with its own RankPlayer, so other code can
			// index seats 0 to 3 directly.
			rankPlayers = new RankPlayer[4];
			for (int i = 0; i < rankPlayers.Length; i++)
			{
				rankPlayers [i] = new RankPlayer ();
			}
		}

		public MJM.GameMode mode { get; set; }

		public bool isNetwork { get; set; }
		public bool isSoudatsuResult { get; set; }
		public bool isDoubleUpResult { get; set; }
		public bool isIkkyokuResult { get; set; }

		public bool isMjChipResult { get; set; }
		public bool isDaniResult { get; set; }
		public bool isFreeResult { get; set; }
		public bool isCardResult { get; set; }
		public bool isEventResult { get; set; }
		public bool isMileageResult { get; set; }
		public bool isSpecialModeResult { get; set; }
		public bool isLeagueResult      { get; set; }
		public bool isTournamentResult { get; set; }
		public bool isDaniBonus        { get; set; }

		/// <summary>
		/// True when any result-screen flag is set. isNetwork and isIkkyokuResult are not part of
		/// the check, and a new flag only counts once it is added here.
		/// </summary>
		public bool isEnableAnyResult
		{
			get{ return 		isSoudatsuResult || isDoubleUpResult ||
					isMjChipResult || isDaniResult || isFreeResult || isCardResult || isEventResult || isMileageResult || isSpecialModeResult || isLeagueResult || isTournamentResult || isDaniBonus; }
		}


		public RankPlayer[] rankPlayers { get; set; }

		public MJM.DaniLevel beforePlayerDaniLevel {get;set;}

		/// <summary>
		/// Set when the local player ends first after not having been first before the final
		/// result.
		/// </summary>
		public bool behindWin {get;set;}
	}

	public class MjChipGold
	{
		public MjChipGold ()
		{
		}

		//--------------------//
		//      Mj Chip       //
		//--------------------//
		public int beforeChipNum {get;set;} //開始麻雀Chip
		public int afterChipNnum { get; set; }	//決着結果麻雀Chip

		/// <summary>
		/// The constructor leaves this null; ResultParam.InitNetworkParma gives it four elements
		/// before anything fills it.
		/// </summary>
		public int[] addChipByGame {get;set;}	//個別報酬Chip
		public int addChipByBorder {get;set;}	//ボーダー報酬Chip


		//--------------------//
		//        Gold        //
		//--------------------//
		public int beforeGoldNum { get; set; }	//決着開始ゴールド枚数
		public int afterGoldNum  { get; set; }	//決着わり結果Chip

		//--------------------//
		//       Ticket       //
		//--------------------//
		public UseTicket useTicekt {get;set;} //使用チケット

	}

	public class UseTicket
	{
		public UseTicket ()
		{
		}

		/// <summary>
		/// Copies the ticket flag, image type and count from the server's ticket data as given.
		/// </summary>
		public UseTicket(bool useFlag, MJM.Item.TicketImageType imageType, int useNum)
		{
			UseFlag = useFlag;
			UseTicketImageType = imageType;
			UseTicketNum = useNum;
		}

		public bool UseFlag {get;set;} //つかった or 増えた
		public MJM.Item.TicketImageType UseTicketImageType { get; set; }	//つかった or 増え(た)

		public int UseTicketNum { get; set; }	//枚数
	}

	public class DaniList
	{
		public DaniList ()
		{
		}

		public DaniList ( string display, int promotion, int demotion )
		{
			this.display = display;
			this.promotion = promotion;
			this.demotion = demotion;
		}

		public string display {get;set;} //段位

		public int promotion { get; set; }	//段位上昇ポイント

		public int demotion { get; set; }	//段位下降ポイント

		public override string ToString()
		{
			return string.Format ("{0}: 昇格 {1}, 降格 {2}" , display , promotion , demotion);
		}
	}

	public class DaniExp
	{
		public DaniExp ()
		{
			rank = new int[4];
		}

		/// <summary>
		/// Always produces four values, copying from rankExp where it has them and padding with 0.
		/// Example: {5, 3} becomes {5, 3, 0, 0}, and entries past the fourth are dropped.
		/// </summary>
		public DaniExp(int[] rankExp)
		{
			rank = new int[4];
			for( int i = 0; i < rank.Length ; i++ )
			{
				rank [i] = 0;

				if( i < rankExp.Length )
				{ // 配列の長さでエラーが発生しないように
					rank [i] = rankExp [i];
				}
			}
		}

		public int[] rank { get; set; }	//順位評価値 1着,2着、3着、4着
		


		/// <summary>
		/// Returns an empty string for a missing or short array, so formatting never indexes past
		/// the end.
		/// </summary>
		public override string ToString()
		{
			if( rank == null )
			{
				return string.Empty;
			}

			if( rank.Length < 4 )
			{
				return string.Empty;
			}

			return string.Format( "1st {0}, 2nd {1}, 3rd {2}, 4th {3}" , rank[0], rank[1], rank[2], rank[3] );
		}
	}

	public class RankupHigh
	{
		public int StartGenkyuNum;
		public HighDaniEvent.HighDaniList Border;
		public int GenToExpRatio;

		public RankupHigh()
		{
		}

		/// <summary>
		/// Converts the network border into the local HighDaniList, keeping the name, promotion and
		/// demotion values and both genkyu counts.
		/// </summary>
		public RankupHigh(
			int startGenkyuNum,
			MJM.Network.Playdata.GameResultReceiveData.HighDaniData.Border border,
			int genToExpRatio)
		{
			StartGenkyuNum = startGenkyuNum;
			Border = 
				new HighDaniEvent.HighDaniList(
					border.Name,
					border.Promotion,
					border.Demotion,
					border.InnerGenkyuNum,
					border.OuterGenkyuNum);
			GenToExpRatio = genToExpRatio;
		}

		public override string ToString()
		{
			// Doubled braces are literal braces in string.Format, so the output is a JSON-like
			// object with Border written through its own ToString.
			return
				string.Format(
					"{{\"StartGenkyuNum\" : {0}, \"Border\" : {1}, \"GenToExpRatio\" : {2}}}",
					StartGenkyuNum,
					Border,
					GenToExpRatio);
		}
	}

	public class DaniEvent
	{
		/// <summary>
		/// Every reference member except rankUpHigh is created here, so readers and SetNetworkParam
		/// can use them without null checks.
		/// </summary>
		public DaniEvent ()
		{
			isCap = false;
			noChangeExp = false;
			beforeDani = new MJM.DaniData();
			afterDani = new MJM.DaniData();
			beforeExp = 0;
			addExp = 0;
			afterExp = 0;
			// The list is preallocated; SetNetworkParam writes received borders into it by index
			// and leaves the remaining entries empty.
			daniList = new DaniList[139];
			for (int i = 0; i < daniList.Length; i++)
			{
				daniList [i] = new DaniList ();
			}
			daniExp = new DaniExp();
		}

		public bool isCap {get;set;}
		public bool noChangeExp {get;set;}
		public MJM.DaniData beforeDani {get;set;}

		public MJM.DaniData afterDani {get;set;}

		public int beforeExp {get;set;}

		public int addExp {get;set;}

		public int afterExp {get;set;}

		public DaniList[] daniList {get;set;}

		public DaniExp daniExp {get;set;}

		public RankupHigh rankUpHigh { get; set; }
	}

	public class RatingEvent
	{
		public RatingEvent ()
		{
		}

		//--------------------//
		//      Rating        //
		//--------------------//
		public int beforeRating {get;set;}

		public int afterRating { get; set; }
	}

	public class BorderEvent
	{
		/// <summary>
		/// Number of games shown in the border history window.
		/// </summary>
		public const int historyMax = 8;

		public BorderEvent()
		{
			// Both arrays have historyMax entries and are read together, slot by slot.
			history = new float[historyMax];
			gameNum = new int[historyMax];
		}

		/// <summary>
		/// Stays false until SetResultData or SetPlayData has filled the object.
		/// </summary>
		public bool vail { get; set; }
		public bool isClearLimit { get; set; }
		public int borderGameNum { get; set; }
		public int nowGameNum { get; set; }
		public float[] history { get; set; }
		public int[] gameNum { get; set; }
		public float afterSumScore { get; set; }
		public float beforeSumScore { get; set; }
		public float afterBestScore { get; set; }
		public float beforeBestScore { get; set; }
		public int addChip { get; set; }
		public float border { get; set; }
		public int nowClearNum {get;set;}
		public int borderClearLimit {get;set;}
		public int borderAddChip {get;set;}
		/// <summary>
		/// Null when the object was filled from play data.
		/// </summary>
		public string scoreCancelKey { get; set; }

		public void SetResultData( MJM.Network.Playdata.GameResultReceiveData.BorderData borderData )
		{
			// Forwards every received value; setBorderEventCommon divides the score values by ten.
			setBorderEventCommon( borderData.IsExceededClearLimit,
	          					  borderData.BorderGameNum,
				                  borderData.NowGameNum,
				                  borderData.AfterSumScore,
				                  borderData.BeforeSumScore,
				                  borderData.AfterBestScore,
				                  borderData.BeforeBestScore,
				                  borderData.AddChip,
				                  borderData.Border,
				                  borderData.NowClearNum,
				                  borderData.BorderClearLimit,
				                  borderData.BorderAddChip,
				                  borderData.ScoreCancelKey );

			// Splits the received history into two parallel arrays of equal length, with the game
			// number and raw score for one entry at the same index.
			int[] gamenums = new int[borderData.History.Length];
			int[] scores = new int[borderData.History.Length];

			for( int i = 0; i < borderData.History.Length; i++  )
			{
				gamenums[i] = borderData.History[i].GameNum;
				scores[i] = borderData.History[i].Score;
			}

			setBorderEventHisotry( gamenums, scores, borderData.NowGameNum );

			vail = true;
		}

		public void SetPlayData( MJM.Network.PlaydataView.ShowResultReceiveData playData )
		{
			// Play data has no before-values, chip gain, clear-limit flag or cancel key, so zero,
			// false and null are passed for them. As a result, the before sums and bests end up 0.
			setBorderEventCommon( false,
			                      playData.BorderGameNum,
				                  playData.NowGameNum,
								  playData.TotalScore,
								  0,
								  playData.BestScore,
								  0,
				                  0,
				                  playData.Border,
				                  playData.NowClearNum,
				                  playData.BorderClearLimit,
				                  playData.BorderAddChip,
			                      null );

			int[] gamenums = new int[playData.History.Length];
			int[] scores = new int[playData.History.Length];
			
			for( int i = 0; i < playData.History.Length; i++  )
			{
				gamenums[i] = playData.History[i].GameNum;
				scores[i] = playData.History[i].Score;
			}

			setBorderEventHisotry( gamenums, scores, playData.NowGameNum );

			vail = true;
		}

		private void setBorderEventCommon(
			bool isClearLimitMax,
			int borderGameNum,
			int nowGameNum,
			int afterSumScore,
			int beforeSumScore,
			int afterBestScore,
			int beforeBestScore,
			int addChip,
			int border,
			int nowClearNum,
			int borderClearLimit,
			int borderAddChip,
			string scoreCancelKey
			)
		{
			isClearLimit = isClearLimitMax;
			this.borderGameNum = borderGameNum;
			this.nowGameNum = nowGameNum;
			// Integer scores arrive scaled by ten and are stored as floats, so 1234 becomes 123.4
			// and -55 becomes -5.5.
			this.afterSumScore = afterSumScore / 10.0f;
			this.beforeSumScore = beforeSumScore / 10.0f;
			this.afterBestScore = afterBestScore / 10.0f;
			this.beforeBestScore = beforeBestScore / 10.0f;
			this.addChip = addChip;
			// The border value uses the same scaling by ten as the scores above.
			this.border = border / 10.0f;
			this.nowClearNum = nowClearNum;
			this.borderClearLimit = borderClearLimit;
			this.borderAddChip = borderAddChip;
			this.scoreCancelKey = scoreCancelKey;
		}

		/// <summary>
		/// Fills the fixed window from the parallel arrays, which callers build with the same
		/// length.
		/// </summary>
		private void setBorderEventHisotry( int[] gameNums, int[] scores, int nowGameNum )
		{
			//gameNumは実際のゲーム数なのでいきなり変更するのは不味いのでここでマジックナンバーする
			int nGameNum = 1;

			// Shows games 1 to 8 until more than eight games have been played, then the latest
			// eight. Example: nowGameNum 11 gives 11 - 8 + 1 = 4, so the slots hold games 4 to 11.
			if(nowGameNum > historyMax)
			{
				nGameNum = nowGameNum - historyMax + 1;
			}
			
			// Each slot gets its game number and the score of the first history entry with that
			// number, or 0 when there is no such entry.
			for( int i = 0; i < historyMax; i++ )
			{
				gameNum[i] = nGameNum;
				history[i] = 0.0f;


				int j =0;
				for(j=0; j<scores.Length; j++ )
				{
					if( gameNums[j] == nGameNum )
					{
						history[i] = scores[j] / 10.0f;
						break;
					}
				}


				// A game after nowGameNum is expected to be missing, for example games 6 to 8 when
				// nowGameNum is 5. Missing games, before or after nowGameNum, leave the slot at 0.
				if( j == scores.Length )
				{
					if( nGameNum <= nowGameNum )
					{ // 現在のゲーム数以下なのに見つからないのはおかしい

						string error = string.Format ("Result Param: BorderEvent not exist gameNum{0}", nGameNum );
						//現状は怪しいエラーのままにして、失敗したときはaverage0として動かす
					}
				}
				
				// Game numbers in the window are consecutive, one per slot.
				nGameNum++;
			}
		}
	}

	public class RewardData
	{
		public int bingoLineNo;

		public RewardData()
		{
		}

		/// <summary>
		/// Read from rewardData on each access and left out of XML, so only rewardData is stored;
		/// rewardData must be set before this is read.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public MJM.Item.ITreasureData treasureData
		{
			get
			{
				return rewardData.Treasure;
			}
		}

		public MJM.Item.RewardData rewardData { get; set; }
	}

	public class CardEvent
	{
		public CardEvent() {}

		public CardEvent(MJM.CardItem.CardItemHeader cardItem, RewardData[] rewards)
		{
			this.cardItem = cardItem;
			this.rewards = rewards;
		}

		/// <summary>
		/// Only rewards take part in XML serialization; the card header is excluded.
		/// </summary>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public MJM.CardItem.CardItemHeader cardItem { get; set; }
		public RewardData[] rewards { get; set; }
	}

	public class EventResult
	{
		public EventResult() {}

		public EventResult(MJM.Event.EventSyumokuResult? syumokuResult, MJM.GameMode mode)
		{
			this.syumokuResult = syumokuResult;
			this.openEventInfo = null;

			// Event info is looked up only for event game modes; for any other mode, openEventInfo
			// stays null.
			if (MJM.GameModeUtil.IsEvent(mode))
			{
				this.openEventInfo = MJM.Event.EventManager.FindEventInfoByGameMode(mode);
			}
		}

		/// <summary>
		/// Both values are excluded from XML, so a deserialized EventResult has neither.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public MJM.Event.EventSyumokuResult? syumokuResult {get;set;}

		[System.Xml.Serialization.XmlIgnore()]
		public MJM.Event.EventInfo? openEventInfo {get;set;}
	}

	/// <summary>
	/// レビュー関連のデータを格納するクラス.
	/// </summary>
	public class ReviewDialogData
	{
		public ReviewDialogData()
		{
		}

		public ReviewDialogData(
			bool showDialog,
			string message )
		{
			ShowDialog = showDialog;
			DialogMessage = message;
		}

		public bool ShowDialog { get; private set; }

		public string DialogMessage { get; private set; }
	}
	
	public class GenericMessageData
	{
		public Prj.Tuple<
			MJM.Network.Playdata.GameResultReceiveData.MessageData.Sequence,
			string>[] Messages;
		
		public GenericMessageData()
		{
		}
		
		public GenericMessageData(
			List<Prj.Tuple<
				MJM.Network.Playdata.GameResultReceiveData.MessageData.Sequence,
				string>> messages)
		{
			// messages must not be null. Its entries are copied into a new array, so later changes
			// to the list do not affect Messages.
			Messages = messages.ToArray();
		}
	}

	public class MileageData
	{
		public readonly int BeforeMileage;
		public readonly int AfterMileage;
		public readonly int TopMileageBonus;
		public readonly MJM.MemberRank BeforeMemberRank;
		public readonly MJM.MemberRank AfterMemberRank;

		public MileageData(int beforeMileage, int afterMileage, int topMileageBonus, MJM.MemberRank beforeRank, MJM.MemberRank afterRank)
		{
			BeforeMileage = beforeMileage;
			AfterMileage = afterMileage;
			TopMileageBonus = topMileageBonus;
			BeforeMemberRank = beforeRank;
			AfterMemberRank = afterRank;
		}

        public MileageData()
        {
        }

        public override string ToString()
        {
            // Member ranks are written as their integer enum values, and doubled braces produce
            // literal braces.
            return string.Format("{{\"before_mileage\":{0}, \"after_mileage\":{1}, \"before_member_rank\":{2}, \"after_member_rank\":{3}, \"top_mileage_bonus\":{4}}}",
                BeforeMileage, AfterMileage, (int)BeforeMemberRank, (int)AfterMemberRank, TopMileageBonus);
        }
	}

    public struct SpecialModeUserScoreData
    {
        public readonly int TotalGames;
        public readonly int CurrentScore;
        public readonly int BestScore;
        public readonly int[] ScoreHistory;
        public readonly string UpdateTime;

        public SpecialModeUserScoreData(int totalGames, int currentScore, int bestScore, int[] scoreHistory, string updateTime)
        {
            TotalGames = totalGames;
            CurrentScore = currentScore;
            BestScore = bestScore;
            // The array is stored by reference, so later changes to the caller's array show here.
            ScoreHistory = scoreHistory;
            UpdateTime = updateTime;
        }

        public override string ToString()
        {
            // Built as a Hashtable and encoded by NewJSON.JsonEncode; a Hashtable does not keep
            // insertion order, so the key order in the output is not fixed.
            var obj = new System.Collections.Hashtable();
            obj.Add("totalGames", TotalGames);
            obj.Add("currentScore", CurrentScore);
            obj.Add("bestScore", BestScore);
            obj.Add("scoreHistory", ScoreHistory);
            obj.Add("updateTime", UpdateTime);
            
            return NewJSON.JsonEncode(obj);
        }
    }

    public class SpecialModeBunpuData
    {
        public readonly int MinScore;
        public readonly int MaxScore;
        public readonly int[] Distribution;
        public readonly int[] SplitScores;
        public readonly BorderData[] Borders;
        public readonly string UpdateTime;

        public SpecialModeBunpuData()
        {
        }

        public SpecialModeBunpuData(int minScore, int maxScore, int[] distribution, int[] splitScores, BorderData[] borders, string updateTime)
        {
            MinScore = minScore;
            MaxScore = maxScore;
            Distribution = distribution;
            SplitScores = splitScores;
            Borders = borders;
            UpdateTime = updateTime;
        }

        public override string ToString()
        {
            var obj = new System.Collections.Hashtable();
            obj.Add("minScore", MinScore);
            obj.Add("maxScore", MaxScore);
            obj.Add("distribution", Distribution);
            obj.Add("splitScores", SplitScores);
            // Each border becomes a small name and score table. Borders must be non-null, which
            // holds for instances that SetNetworkParam builds from distribution data.
            obj.Add("borders", Borders.Select(b => {
                var h = new System.Collections.Hashtable();
                h.Add("name", b.Name);
                h.Add("score", b.Score);
                return h;
            }).ToArray());
            obj.Add("updateTime", UpdateTime);

            return NewJSON.JsonEncode(obj);
        }

        public struct BorderData
        {
            public readonly string Name;
            public readonly int Score;

            public BorderData(string name, int score)
            {
                Name = name;
                Score = score;
            }

            public override string ToString()
            {
                return string.Format("{{\"name\":\"{0}\", \"score\":{1}}}", Name, Score);
            }
        }
    }

    public class SpecialModeData
    {
        public readonly int RegulationGameNum;
        public readonly SpecialModeUserScoreData UserScore;
        public readonly SpecialModeBunpuData Bunpu;
        public readonly int ScoreVariation;
        public readonly int BestScoreVariation;

        /// <summary>
        /// Private parameterless constructor; the values are set only through the public
        /// constructor.
        /// </summary>
        private SpecialModeData() {}

        public SpecialModeData(int regulationGameNum, SpecialModeUserScoreData userScore, SpecialModeBunpuData bunpu, int scoreVariation, int bestScoreVariation)
        {
            RegulationGameNum = regulationGameNum;
            UserScore = userScore;
            Bunpu = bunpu;
            ScoreVariation = scoreVariation;
            BestScoreVariation = bestScoreVariation;
        }

        public override string ToString()
        {
            // UserScore is formatted through its own ToString, and a null Bunpu is written as
            // null.
            return string.Format("{{\"regulation_game_num\":{0}, \"user_score\":{1}, \"bunpu\":{2}, \"score_variation\":{3}, \"best_score_variation\":{4}}}",
                RegulationGameNum, UserScore, Bunpu == null ? "null" : Bunpu.ToString(), ScoreVariation, BestScoreVariation);
        }
    }
   
    public class LeagueData
    {
        public readonly GoodOrderScoreData GoodOrderScore;
        public readonly RankingData Ranking;
        public readonly MJM.LeagueGrade Grade;
        public readonly string TimeLimitMessage;
        public readonly bool IsShowRankingFirst;

        private LeagueData() {}

        public LeagueData(GoodOrderScoreData score, RankingData ranking, MJM.LeagueGrade grade, string timeLimitMessage, bool isShowRankingFirst)
        {
            GoodOrderScore = score;
            Ranking = ranking;
            Grade = grade;
            TimeLimitMessage = timeLimitMessage;
            IsShowRankingFirst = isShowRankingFirst;
        }

        /// <summary>
        /// Each nested network part is converted only when present; a missing good-order score or
        /// ranking becomes null here and is written as null by ToString.
        /// </summary>
        public LeagueData(MJM.Network.Playdata.GameResultReceiveData.LeagueData networkParam) : this(
            networkParam.GoodOrderScore != null ? new GoodOrderScoreData(networkParam.GoodOrderScore) : null,
            networkParam.Ranking != null ? new RankingData(networkParam.Ranking) : null,
            networkParam.Grade,
            networkParam.TimeLimitMessage,
            networkParam.IsShowRankingFirst)
        {
        }

        public override string ToString()
        {
            // The message is quoted but not escaped, so a quote inside TimeLimitMessage breaks the
            // JSON. The boolean goes through ToJsonBooleanString.
            return string.Format(
                "{{\"good_order_score\":{0}, \"ranking\":{1}, \"grade\":{2}, \"time_limit_message\":\"{3}\", \"is_show_ranking_first\":{4}}}",
                GoodOrderScore == null ? "null" : GoodOrderScore.ToString(),
                Ranking == null ? "null" : Ranking.ToString(),
                (int)Grade,
                TimeLimitMessage,
                MJM.Network.NetworkUtil.ToJsonBooleanString(IsShowRankingFirst));
        }

        public class GoodOrderScoreData
        {
            public readonly int RegulationGameNum;
            public readonly int[] Scores;
            public readonly int CurrentScoreIndex;
            public readonly int BestScore;
            public readonly int BestScoreVariation;

            private GoodOrderScoreData() {}

            public GoodOrderScoreData(int regulationGameNum, int[] scores, int currentScoreIndex, int bestScore, int bestScoreVariation)
            {
                RegulationGameNum = regulationGameNum;
                Scores = scores;
                CurrentScoreIndex = currentScoreIndex;
                BestScore = bestScore;
                BestScoreVariation = bestScoreVariation;
            }

            public GoodOrderScoreData(MJM.Network.Playdata.GameResultReceiveData.LeagueData.GoodOrderScoreData networkParam) : this(
                networkParam.RegulationGameNum, networkParam.Scores, networkParam.CurrentScoreIndex, networkParam.BestScore, networkParam.BestScoreVariation)
            {
            }

            public override string ToString()
            {
                // Scores are joined with a comma separator inside square brackets to form a
                // JSON-style array.
                return string.Format(
                    "{{\"regulation_game_num\":{0}, \"score_list\":[{1}], \"current_score_index\":{2}, \"best_score\":{3}, \"score_variation\":{4}}}",
                    RegulationGameNum, MJM.PrjStringUtil.ConcatWithDelimiter(Scores, ", "), CurrentScoreIndex, BestScore, BestScoreVariation);
            }
        }

        public class RankingData
        {
            public readonly string BorderMessage;
            public readonly int LeftScoreForBorder;
            public readonly MemberData[] Members;
            public readonly RankingElement[] Before;
            public readonly RankingElement[] After;

            private RankingData() {}

            public RankingData(string borderMessage, int leftScoreForBorder, MemberData[] members, RankingElement[] before, RankingElement[] after)
            {
                BorderMessage = borderMessage;
                LeftScoreForBorder = leftScoreForBorder;
                Members = members;
                Before = before;
                After = after;
            }

            /// <summary>
            /// Members, Before and After are converted element by element with LINQ, so the network
            /// arrays must not be null.
            /// </summary>
            public RankingData(MJM.Network.Playdata.GameResultReceiveData.LeagueData.RankingData networkParam) : this(
                networkParam.BorderMessage,
                networkParam.LeftScoreForBorder,
                networkParam.Members.Select(m => new MemberData(m)).ToArray(),
                networkParam.Before.Select(r => new RankingElement(r)).ToArray(),
                networkParam.After.Select(r => new RankingElement(r)).ToArray())
            {
            }

            public override string ToString()
            {
                return string.Format(
                    "{{\"border_message\":\"{0}\", \"left_score_for_border\":{1}, \"members\":[{2}], \"before\":[{3}], \"after\":[{4}]}}",
                    BorderMessage, LeftScoreForBorder,
                    MJM.PrjStringUtil.ConcatWithDelimiter(Members, ", "),
                    MJM.PrjStringUtil.ConcatWithDelimiter(Before, ", "),
                    MJM.PrjStringUtil.ConcatWithDelimiter(After, ", "));
            }

            public class MemberData
            {
                public readonly int UserID;
                public readonly int CPUID;
                public readonly string Nickname;
                public readonly MJM.DaniData Dani;

                private MemberData() {}

                public MemberData(int userID, int cpuID, string nickname, MJM.DaniData dani)
                {
                    UserID = userID;
                    CPUID = cpuID;
                    Nickname = nickname;
                    Dani = dani;
                }
                public MemberData(MJM.Network.Playdata.GameResultReceiveData.LeagueData.RankingData.MemberData networkParam) : this(
                    networkParam.UserID, networkParam.CPUID, networkParam.Nickname, networkParam.Dani)
                {
                }

                public override string ToString()
                {
                    // Dani is written as its integer level, and CPUID is written under the
                    // cpu_number key.
                    return string.Format(
                        "{{\"user_id\":{0}, \"nickname\":\"{1}\", \"dani\":{2}, \"cpu_number\":{3}}}",
                        UserID, Nickname, (int)Dani.daniLevel, CPUID);
                }
            }

            public class RankingElement
            {
                public readonly int UserID;
                public readonly int CPUID;
                public readonly bool Promotion;
                public readonly bool Demotion;
                public readonly int Score;
                public readonly int Chip;

                private RankingElement() {}

                public RankingElement(int userID, int cpuID, bool promotion, bool demotion, int score, int chip)
                {
                    UserID = userID;
                    CPUID = cpuID;
                    Promotion = promotion;
                    Demotion = demotion;
                    Score = score;
                    Chip = chip;
                }

                public RankingElement(MJM.Network.Playdata.GameResultReceiveData.LeagueData.RankingData.RankingElement networkParam) : this(
                    networkParam.UserID, networkParam.CPUID, networkParam.Promotion, networkParam.Demotion, networkParam.Score, networkParam.Chip)
                {
                }

                public override string ToString()
                {
                    // The booleans go through ToJsonBooleanString rather than bool.ToString.
                    return string.Format(
                        "{{\"user_id\":{0}, \"promotion\":{1}, \"demotion\":{2}, \"score\":{3}, \"chip\":{4}, \"cpu_number\":{5}}}",
                        UserID, MJM.Network.NetworkUtil.ToJsonBooleanString(Promotion), MJM.Network.NetworkUtil.ToJsonBooleanString(Demotion), Score, Chip, CPUID);
                }
            }
        }
    }

    public class DoubleupData
    {
        public readonly int StraightVictories;
        public readonly int Score;
        public readonly int AddChipByDoubleup;
        public readonly bool IsReachBetLimit;

        public DoubleupData() {}

        public DoubleupData(int straightVictories, int score, int addChipByDoubleup, bool isReachBetLimit)
        {
            StraightVictories = straightVictories;
            Score = score;
            AddChipByDoubleup = addChipByDoubleup;
            IsReachBetLimit = isReachBetLimit;
        }

        public DoubleupData(MJM.Network.Playdata.GameResultReceiveData.DoubleupResultData networkParam) : this(
            networkParam.StraightVictories, networkParam.Score, networkParam.AddChipByDoubleup, networkParam.IsReachBetLimit)
        {
        }

        public override string ToString()
        {
            // Follows the same pattern as the other result types: doubled braces give literal
            // braces, and the bet-limit flag goes through ToJsonBooleanString.
            return string.Format(
                "{{\"straight_victories\":{0}, \"score\":{1}, \"add_chip_by_doubleup\":{2}, \"is_reach_bet_limit\":{3}}}",
                StraightVictories,
                Score,
                AddChipByDoubleup,
                MJM.Network.NetworkUtil.ToJsonBooleanString(IsReachBetLimit));
        }
    }
}
