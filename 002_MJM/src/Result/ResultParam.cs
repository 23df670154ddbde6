/*
 * Holds everything the result screens show after a mahjong game. The table-side data lives in one
 * static ClientParam shared by every ResultParam instance: mode, per-seat rank, points, score,
 * chips and the comeback flag. SetClientParam fills it from the local score display, and
 * SetRecoveryResultParam fills it from the game state. Server data arrives through
 * SetNetworkParam, which first resets part of the instance data with InitNetworkParma and then
 * copies each section of the received result that is present. Seats index rankPlayers throughout,
 * and player IDs are mapped to seats through SpAPI.GetSeat.
 */
using System.Collections.Generic;
using MJM;
using UnityEngine;
using Game;
using BribeVex;
using MJM.Network.Playdata;
using NORLATEC;

namespace Result
{
	/// <summary>
	/// マージャン結果パラメータ
	/// 全カーソルからアクセスできるようにstaticメンバーを
	/// 作成します。
	/// </summary>
	public class ResultParam : MJM.PrjUtil.XmlsSerializeString<ResultParam>
	{
		///クライアントパラメータ
		public ClientParam ClientParamAccessor
		{
			// All instances read and write the same static clientParam, so setting it through one
			// ResultParam changes it for every other instance as well.
			get { return clientParam; }
			set { clientParam = value; }
		}
		/// <summary>
		/// Created once in the static constructor; values from one game stay here until
		/// InitClientParam or one of the Set methods overwrites them.
		/// </summary>
		static public ClientParam clientParam;

        // 得点とスコアの比率
        public const float scoreRatio = 10f; //1点につき10点

		// ---------------------------------------
		/// <summary>
		/// 開始時、リザルトパラメータを初期化
		/// リザルトを表示するステートの開始前に初期化処理を行う
		/// リザルト処理中でデータ設定があるため
		/// </summary>
		static ResultParam()
		{
			// InitClientParam indexes rankPlayers, so this object, whose constructor creates four
			// RankPlayer entries, must exist before that call.
			clientParam = new ClientParam();
			InitClientParam();
			// InitClientParam does not touch beforePlayerDaniLevel, so it is set to NULL only here
			// and afterwards changes only through SetBeforeDaniLevel.
			clientParam.beforePlayerDaniLevel = DaniLevel.NULL;
		}

		//デバッグ用
		private string debugMessage = string.Empty;

		// ---------------------------------------
		/// <summary>
		/// コンストラクタ
		/// 　各パラメータを初期化
		/// </summary>
		public ResultParam()
		{
			this.mjChipGold = new MjChipGold();
			this.daniEvent = new DaniEvent();
			this.ratingEvent = new RatingEvent();
			this.borderEvent = new BorderEvent();
			this.cardEvent = new CardEvent();
			// eventResult is assigned by SetNetworkParam on every non-null result, while
			// reviewDialogData is assigned only when the server sends review data.
			this.eventResult = null;
			this.reviewDialogData = null;
			// Must run after the objects above are created, because it writes into mjChipGold,
			// ratingEvent and borderEvent.
			InitNetworkParma();
			recordDate();
		}

		/// <summary>
		/// ランク情報
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public RankPlayer[] rankPlayers
		{
			// Seat-indexed view of the shared static array; XmlIgnore keeps it out of XML output.
			get { return clientParam.rankPlayers; }
			set { clientParam.rankPlayers = value; }
		}

		/// <summary>
		/// Mjチップ、G情報
		/// </summary>
		public MjChipGold mjChipGold{ get;set; }

		/// <summary>
		/// 段位戦通信情報
		/// </summary>
		public DaniEvent daniEvent{ get;set; }

		/// <summary>
		/// 上級段位戦通信情報
		/// </summary>
		public HighDaniEvent highDaniEvent { get; set; }


		/// <summary>
		/// レーティング通信情報
		/// </summary>
        public RatingEvent ratingEvent { get; set; }

		/// <summary>
		/// 大激闘通信情報
		/// </summary>
		public BorderEvent borderEvent { get; set; }

		/// <summary>
		/// カード通知情報
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public CardEvent cardEvent { get; set; }

        /// <summary>
        /// イベントポイント獲得抽選・選択結果
        /// </summary>
        public EventResult eventResult { get; set; }

		public ReviewDialogData reviewDialogData { get; set; }

		public GenericMessageData genericMessageData{ get;set; }

		/// <summary>
		/// マイレージポイントの表示情報
		/// </summary>
		public MileageData mileageData { get; set; }

		public SpecialModeData spModeData { get; set; }

		/// <summary>
		/// Mリーグ結果情報
		/// </summary>
		public LeagueData leagueData{ get;set; }

		/// <summary>
		/// ダブルアップ結果情報
		/// </summary>
		public DoubleupData doubleupData{ get;set; }
        /// <summary>
        /// 大会情報
        /// </summary>
        public TournamentV2Data tournamentV2Data { get; set; }


        /// <summary>
        /// 一局結果情報
        /// </summary>
        public IkkyokuData ikkyokuData{ get;set; }

        public DaniBonusData daniBonusData { get; set; }

		// ---------------------------------------
		/// <summary>
		/// クライアント情報初期化のパブリック関数
		/// </summary>
		static public void InitClientParam()
		{
			// Resets only mode, isNetwork, the per-seat values below and behindWin; the
			// is...Result flags, playerID, kyoutaku and beforePlayerDaniLevel keep their old
			// values.
			clientParam.mode		= GameMode.FreeSingle4NinTonpu;
			clientParam.isNetwork	= false;
			// Every seat is reset, including the one left empty in a three-player game, and each
			// is marked not valid until a Set method fills it.
			for (int i = 0; i < clientParam.rankPlayers.Length; ++i)
			{
				clientParam.rankPlayers[i].vail		= false;
				clientParam.rankPlayers[i].rank		= ResultRankType.RANK_NON;
				clientParam.rankPlayers[i].point	= 0;
				clientParam.rankPlayers[i].score	= 0;
				clientParam.rankPlayers[i].totalChip = 0;
				clientParam.rankPlayers[i].chipRate = 0f;
			}
			clientParam.behindWin  = false;

		}

		/// <summary>
		/// クライアント情報設定処理
		/// Singleモードリザルト時に設定(ローカル動作用)
		/// </summary>
		static public void SetClientParam(List<ScoreDisplayParam.PlayerParam> playerParams)
		{
			// Because of this reset, any seat that no entry of playerParams maps to stays invalid
			// with rank RANK_NON.
			InitClientParam();
			RankPlayer[] ranks = clientParam.rankPlayers;

			// Absolute ranks are collected by player index, not by seat, and are used only to
			// count how many players share ranks 1 to 3 for the M-league score.
			List<int> givenRankList = new List<int>();
			for (int i = 0; i < Rule.GetPlayers(); ++i)
			{
				SpAPI.PDplayer playerData = SpAPI.getPDplayer(i);
				givenRankList.Add(playerData.abs_rank);
			}

			// 逆転勝利を置き土産リザルトに反映させる端末の移動前処理.
			clientParam.behindWin = false;
			// For each seat, the inner loop finds the entry whose player sits there, fills the
			// seat and stops at the first match.
			for(int i = 0; i < ranks.Length; ++i)
			{
				for(int j = 0; j < playerParams.Count; ++j)
				{
					// プレーヤーの結果格納
					if(i == SpAPI.GetSeat(playerParams[j].playerID))
					{
						ranks[i].vail			= true;
						ranks[i].point			= playerParams[j].afterScore;
						ranks[i].rank			= (ResultRankType)playerParams[j].afterRank;
						// Example: the player at seat 0 finishes with afterRank 0 after having
						// beforeRank 2, so behindWin becomes true. Finishing first after already
						// being first leaves it false.
						if(i == 0								// 自分の順位だけ見ればよい. 
							 && playerParams[j].afterRank == 0	// 1位になったか.
							 && playerParams[j].beforeRank != 0	// トップ落ち回避。
							 ) {
							clientParam.behindWin  = true;
						}

						if( GameModeUtil.IsMLeagueRule() )
						{
							if( SpAPI.isExistPDplayer() )
							{
								// Mリーグの場合、獲得スコアはゲーム終了を反映した率アダプティブ配点.
								// Mリーグ以外は点数から都度計算する.

								// [絶対着順1位 - 絶対順位4位]までのプレイヤー人数を、それぞれ n1, n2, n3, n4 とする
								int n1 = Utility.GET_NUMBER_OF_RANK(givenRankList, 1);	// 絶対順位1位のプレイヤー人数を取得
								int n2 = Utility.GET_NUMBER_OF_RANK(givenRankList, 2);	// 絶対順位2位のプレイヤー人数を取得
								int n3 = Utility.GET_NUMBER_OF_RANK(givenRankList, 3);	// 絶対順位3位のプレイヤー人数を取得
				
								// 点数からスコアを計算してセット
								SpAPI.PDplayer playerData = SpAPI.getPDplayerBySeat(i);
								// abs_rank is 1-based, so subtracting one gives the 0-based rank
								// that the score function takes; a player with abs_rank 1 passes
								// 0. The deposit share added next uses integer division, so 1500
								// adds 1.
								ranks[i].score = Utility.GET_SCORE_ML( SpAPI.GetPlayerIdBySeat(i), ranks[i].point, (uint)(playerData.abs_rank-1), n1, n2, n3 );

								// 供託分を配分.
								ranks[i].score += (playerData.kyoutaku_ten / 1000);
							}
							else{
						    	// Without player data, the M-league branch falls back to the same
						    	// per-rank score used by the other rules.
						    	ranks[i].score = Utility.GET_SCORE( SpAPI.GetPlayerIdBySeat(i), ranks[i].point, (uint)ranks[i].rank );
							}
						}
						else
						{
                    		ranks[i].score = Utility.GET_SCORE( SpAPI.GetPlayerIdBySeat(i), ranks[i].point, (uint)ranks[i].rank );
						}

						// トータルチップと変動倍率、が使えるならそれも画面上に.
						if(GameModeUtil.IsChipRule() || (SpAPI.IsReplayGSE() && SpAPI.IsReplayChipRule())){
							ranks[i].totalChip = playerParams[j].afterChip;
							ranks[i].chipRate = Rule.GetChipRate();
						}
						
						// Mリーグのフラグ表示用playerIdを格納.
						ranks[i].playerID = playerParams[j].playerID;
						break;
					}
				}
			}
		}

		/// <summary>
		/// ニューフェイスプログラム用
		/// 変更前段位保存
		/// </summary>
		static public void SetBeforeDaniLevel(DaniLevel level)
		{
			// Only the static field changes, so the value outlives InitClientParam and every later
			// ResultParam instance.
			clientParam.beforePlayerDaniLevel = level;
		}

		// ---------------------------------------
		/// <summary>
		/// 通信情報初期化処理
		/// </summary>
		public void InitNetworkParma()
		{
			// Only the chip, gold, dani, rating and border sections are reset here. Card, review,
			// message, mileage, special-mode, league, double-up, tournament, ikkyoku and
			// dani-bonus data keep whatever an earlier SetNetworkParam stored.
			this.mjChipGold.beforeChipNum = 0;
			this.mjChipGold.afterChipNnum = 0;
			// A fresh four-element array is created on each call, so SetNetworkParam can write
			// per-game rewards by index into slots 0 to 3.
			this.mjChipGold.addChipByGame = new int[]{ 0, 0, 0, 0 };
			for(int i=0;i<this.mjChipGold.addChipByGame.Length;++i)
			{
				this.mjChipGold.addChipByGame[i] = 0;
			}
			this.mjChipGold.addChipByBorder = 0;
			this.mjChipGold.beforeGoldNum = 0;
			this.mjChipGold.afterGoldNum = 0;

			// SetNetworkParam rebuilds dani data from scratch when the server sends it, so null
			// here means the result has no dani section.
			this.daniEvent = null;
			this.highDaniEvent = null;

			this.ratingEvent.beforeRating = 0;
			this.ratingEvent.afterRating = 0;

			this.borderEvent.vail = false;
			this.borderEvent.borderGameNum = 0;
			this.borderEvent.nowGameNum = 0;
			// history and gameNum are both sized by BorderEvent.historyMax, so one index covers
			// both arrays.
			for(int i=0;i<this.borderEvent.history.Length;++i)
			{
				this.borderEvent.history[i] = 0;
				this.borderEvent.gameNum[i] = 0;
			}
			this.borderEvent.afterSumScore = 0;
			this.borderEvent.beforeSumScore = 0;
			this.borderEvent.afterBestScore = 0;
			this.borderEvent.beforeBestScore = 0;
			this.borderEvent.addChip = 0;
			this.borderEvent.border = 0;
		}

		// ---------------------------------------
		/// <summary>
		/// 受信データセットのパブリック関数
		/// </summary>
		/// <param name="result"></param>
		public void SetNetworkParam(MJM.Network.Playdata.GameResultReceiveData result)
		{
			// The reset runs before the null check, so a null result leaves the sections above
			// cleared and returns.
			InitNetworkParma();

			if( result == null ) return;

            //MJ通信段位G処理
            if (result.MJChip != null) {
				this.mjChipGold.beforeChipNum = result.MJChip.BeforeChipNum;
				this.mjChipGold.afterChipNnum = result.MJChip.AfterChipNum;
				// Copies as many per-game chip values as the server sends into the four-slot
				// array.
				for(int i=0;i<result.MJChip.AddChipByGame.Length;++i)
				{
					this.mjChipGold.addChipByGame[i] = result.MJChip.AddChipByGame[i];
				}
				this.mjChipGold.addChipByBorder = result.MJChip.AddChipByBorder;
				this.mjChipGold.beforeGoldNum = result.MJChip.BeforeGoldNum;
				this.mjChipGold.afterGoldNum = result.MJChip.AfterGoldNum;
                // useTicekt is cleared first and built only when ticket data arrives together with
                // chip data; ticket data without chip data is not read.
                this.mjChipGold.useTicekt = null;
                if (result.Ticket != null)
                {
                    this.mjChipGold.useTicekt = new UseTicket(result.Ticket.IsUseTicket, result.Ticket.UseTicketImageType, result.Ticket.UseTicketNum);
                }
			}
			if(result.Dani != null)
			{
				this.daniEvent = new DaniEvent();
			
				this.daniEvent.beforeDani = new DaniData(result.Dani.BeforeDani);
				this.daniEvent.afterDani = new DaniData(result.Dani.AfterDani);
				this.daniEvent.beforeExp = result.Dani.BeforeExp;
				this.daniEvent.addExp = result.Dani.AddExp;
				this.daniEvent.afterExp = result.Dani.AfterExp;
				// Borders are copied by position into the list that DaniEvent's constructor
				// preallocated; entries past the received count keep their empty defaults.
				for(int i=0;i<result.Dani.Borders.Length;++i)
				{
					this.daniEvent.daniList[i].display = result.Dani.Borders[i].Name;
					this.daniEvent.daniList[i].promotion = result.Dani.Borders[i].Promotion;
					this.daniEvent.daniList[i].demotion = result.Dani.Borders[i].Demotion;
				}
				// RankExps has one row per dani level and four rank columns, and only the row for
				// the level before the game is taken. Example: with five rows and a before level
				// that casts to 7, all four values stay 0.
				for(int i=0;i<4;++i)
				{
					this.daniEvent.daniExp.rank[i] = 0;
					if((int)result.Dani.BeforeDani < result.Dani.RankExps.GetLength(0) )
					{
						this.daniEvent.daniExp.rank[i] = result.Dani.RankExps[(int)result.Dani.BeforeDani, i];
					}
				}
				this.daniEvent.isCap = result.Dani.IsCap;
				this.daniEvent.noChangeExp = result.Dani.IsNoChangeExp;
				// rankUpHigh is assigned only when the server sends it; otherwise a DaniEvent
				// built here leaves it null.
				if (result.Dani.RankupHigh != null)
				{
					this.daniEvent.rankUpHigh = new RankupHigh(
						result.Dani.RankupHigh.StartGenkyuNum,
						result.Dani.RankupHigh.Border,
						result.Dani.RankupHigh.GenToExpRatio);
				}
			}
			else
			{
				this.daniEvent = null;
			}

			if (result.HighDani != null)
			{
				this.highDaniEvent = new HighDaniEvent(result.HighDani);
			}
			else
			{
				this.highDaniEvent = null;
			}




			// Without a rating section, both values remain at the 0 set by the reset.
			if(result.Rating != null)
			{
				this.ratingEvent.beforeRating = result.Rating.BeforeRating;
				this.ratingEvent.afterRating = result.Rating.AfterRating;
			}
			
			// SetResultData also sets borderEvent.vail to true, so vail stays false when no border
			// data arrives.
			if(result.Border != null)
			{
				this.borderEvent.SetResultData(result.Border);
			}

			if (result.Card != null) {

				// cardEvent is not recreated, so rewards from a previous result remain when this
				// result has no rewards or an empty array.
				this.cardEvent.cardItem = result.Card.CardItem;

				// ビンゴ報酬情報
				if (result.Card.Rewards != null && 0 < result.Card.Rewards.Length)
				{
					this.cardEvent.rewards = new RewardData[ result.Card.Rewards.Length ];

					for (int i = 0; i < this.cardEvent.rewards.Length; i++)
					{
						RewardData d = new RewardData();
						this.cardEvent.rewards[ i ] = d;

						d.rewardData = result.Card.Rewards[ i ].RewardData;

						// Only entries of the bingo reward subtype carry a line number; other
						// rewards leave bingoLineNo at its default of 0.
						GameResultReceiveData.CardData.BingoRewardData r = result.Card.Rewards[ i ] as GameResultReceiveData.CardData.BingoRewardData;
						if (r != null)
						{
							d.bingoLineNo = r.BingoLineNo;
						}
					}

				}

			}
			//イベント処理情報
			this.eventResult = new EventResult(result.Event, clientParam.mode);

			//評価ダイアログ
			if(result.Review != null)
			{
				// This section and those after it are assigned only when present and are not
				// reset, so a missing section keeps any value from an earlier call on this
				// instance.
				reviewDialogData = new ReviewDialogData(
					result.Review.ShowDialog, 
					result.Review.DialogMessage
				);
			}

			//ネットワークメッセージ
			if(result.GenericMessage != null)
			{
				genericMessageData = new GenericMessageData(result.GenericMessage.Messages);
			}

			//マイレージ処理情報
			if(result.MileageResult != null)
			{
				mileageData = new MileageData(
					result.MileageResult.BeforeMileage,
					result.MileageResult.AfterMileage,
					result.MileageResult.TopMileageBonus,
					result.MileageResult.BeforeMemberRank,
					result.MileageResult.AfterMemberRank
				);
			}

			//特殊対局処理情報
			if(	result.SpecialModeResult != null )
			{
				// The border array exists only when distribution data came. Otherwise b stays null
				// and SpecialModeData receives a null Bunpu.
				SpecialModeBunpuData.BorderData[] b = null;
				if( result.SpecialModeResult.Bunpu != null )
				{
					b = new SpecialModeBunpuData.BorderData[result.SpecialModeResult.Bunpu.Borders.Length];
					for( int i=0; i<b.Length; i++ ) 
					{
						b[i] = new SpecialModeBunpuData.BorderData( result.SpecialModeResult.Bunpu.Borders[i].Name, result.SpecialModeResult.Bunpu.Borders[i].Score );
					}
				}
				// UserScore is read without a null check, so a special-mode result must include
				// user score data.
				this.spModeData = new SpecialModeData(
					result.SpecialModeResult.RegulationGameNum,
					new SpecialModeUserScoreData(
						result.SpecialModeResult.UserScore.TotalGames,
						result.SpecialModeResult.UserScore.CurrentScore,
						result.SpecialModeResult.UserScore.BestScore,
						result.SpecialModeResult.UserScore.ScoreHistory,
						result.SpecialModeResult.UserScore.UpdateTime
					),
					result.SpecialModeResult.Bunpu == null ? null :
					new SpecialModeBunpuData(
						result.SpecialModeResult.Bunpu.MinScore,
						result.SpecialModeResult.Bunpu.MaxScore,
						result.SpecialModeResult.Bunpu.Distribution,
						result.SpecialModeResult.Bunpu.SplitScores,
						b,
						result.SpecialModeResult.Bunpu.UpdateTime
					),
					result.SpecialModeResult.ScoreVariation,
					result.SpecialModeResult.BestScoreVariation
				);
			}

			//Mリーグ結果情報
			if( result.League != null )
			{
				this.leagueData = new LeagueData(result.League);
			}
			//ダブルアップ結果情報
			if( result.DoubleupResult != null )
			{
				this.doubleupData = new DoubleupData(result.DoubleupResult);
			}
            //大会結果情報
            if (result.TournamentV2Result != null)
            {
                this.tournamentV2Data = new TournamentV2Data(result.TournamentV2Result);
            }


			//一局結果情報
			if( result.IkkyokuResult != null )
            {
                this.ikkyokuData = new IkkyokuData(result.IkkyokuResult);
            }
			//段位戦50本インフォ報酬
			if(result.DaniBonusResult != null)
			{
				this.daniBonusData = new DaniBonusData(result.DaniBonusResult);
			}
        }

		// ---------------------------------------
		/// <summary>
		/// プレイヤーIDからシートインデックスを取得
		/// </summary>
		/// <returns>-1:見つからない.</returns>
		/// <param name="in_player_id">In player identifier.</param>
		public int GetSeatfromPlayerID(int in_player_id)
		{
			// Returns -1 when rankPlayers is null or no valid seat holds the given ID.
			int ret = -1;
			if(rankPlayers != null){
				// Checks exactly four seats and skips invalid ones, so a stale playerID in an
				// empty seat is never matched; the first matching seat wins.
				for (int i = 0; i < 4; ++i)
				{
					if(rankPlayers[i].vail == false){
						continue;
					}
					if (rankPlayers[i].playerID == in_player_id) {
						ret = i;
						break;
					}
				}
			}
			return ret;
		}

		// ---------------------------------------
		// 复原结果参数
		// 四麻也可以利用
		static public void SetRecoveryResultParam()
		{
			// 先全部设置为vail、rank=NON
			for (int i = 0; i < 4; ++i)
			{
				// Every seat starts valid with no rank; the empty seat of a three-player game is
				// switched off next.
				clientParam.rankPlayers[i].vail = true;
				clientParam.rankPlayers[i].rank = ResultRankType.RANK_NON;
			}

			// 只有三麻报名了就invail
			if (Rule.GetPlayers() == 3)
			{
				// In a three-player game the player with index 3 does not take part, so the seat
				// mapped to that index is marked invalid.
				int index = SpAPI.GetSeat(3);
				clientParam.rankPlayers[index].vail = false;
			}

			ScoreDisplayParam scoreParam = SpAPI.GetScoreDisplayParam();
			// The chip rate comes from the score display as an int and is stored into each seat's
			// float chipRate.
			int chipRate = scoreParam.chipRate;
            // Absolute ranks must be computed before they are read into givenRankList and into the
            // M-league scores below.
            SpAPI.MakeAbsoluteRank();
            List<int> givenRankList = new List<int>();
            for (int i = 0; i < Rule.GetPlayers(); ++i)
            {
                SpAPI.PDplayer playerData = SpAPI.getPDplayer(i);
                givenRankList.Add(playerData.abs_rank);
            }
			for (int playerId = 0; playerId < Rule.GetPlayers(); ++playerId)
			{
				SpAPI.PDplayer data = SpAPI.getPDplayer(playerId);
				int seat = SpAPI.GetSeat(playerId);
                // data.rank is 1-based while ResultRankType is 0-based, so a player in rank 2
                // becomes rank 1 here.
                int rank = data.rank - 1;
				// scoreParam.playerParams is indexed by player index, the same index that
				// getPDplayer uses, while the results are stored by seat.
				int totalChip = scoreParam.playerParams[playerId].afterChip;
				clientParam.rankPlayers[seat].playerID = playerId;
				clientParam.rankPlayers[seat].rank = (ResultRankType)rank;
				clientParam.rankPlayers[seat].point = data.score;
				clientParam.rankPlayers[seat].kyoutaku = data.kyoutaku_ten;
                if (GameModeUtil.IsMLeagueRule())
                {
                    int n1 = Utility.GET_NUMBER_OF_RANK(givenRankList, 1);
                    int n2 = Utility.GET_NUMBER_OF_RANK(givenRankList, 2);
                    int n3 = Utility.GET_NUMBER_OF_RANK(givenRankList, 3);
                    // Follows the same score path as the M-league branch of SetClientParam,
                    // including the 0-based absolute rank and the integer-divided deposit share
                    // added next.
                    clientParam.rankPlayers[seat].score = Utility.GET_SCORE_ML(playerId, data.score, (uint)(data.abs_rank-1), n1, n2, n3);

                    // 供託分を配分.
                    clientParam.rankPlayers[seat].score += (data.kyoutaku_ten / 1000);
                }
                else
                {
                    // Outside the M-league rule, the score is computed from points and the 0-based
                    // rank alone.
                    clientParam.rankPlayers[seat].score = Utility.GET_SCORE(playerId, data.score, (uint)rank);
                }
				clientParam.rankPlayers[seat].chipRate = chipRate;
				clientParam.rankPlayers[seat].totalChip = totalChip;
			}

			// 逆转胜利
			clientParam.behindWin = false;

			// 检查并修正名次
			bool bSuccess = true;
			// firstInfo marks which of the 0-based ranks 0 to 3 a valid seat has already taken.
			bool[] firstInfo = new bool[4] { false, false, false, false };
			for (int dataIndex = 0; dataIndex < 4; ++dataIndex)
			{
				ResultRankType rank = clientParam.rankPlayers[dataIndex].rank;
				bool vail = clientParam.rankPlayers[dataIndex].vail;

				if (vail)
				{
					// A valid seat passes when it has a rank that no earlier valid seat already
					// holds.
					bSuccess = (rank != ResultRankType.RANK_NON);
					if (bSuccess) { bSuccess = !firstInfo[(int)rank]; }

					if (bSuccess)
					{
						firstInfo[(int)rank] = true;
					}
					else
					{
						// A repair gives the seat the lowest rank not yet taken. Example: valid
						// seats holding 0, 0, 2 and 3 in seat order reach the second seat with
						// only rank 0 taken, so that seat gets rank 1.
						int j = 0;
						for (; j < firstInfo.Length; ++j)
						{
							if (!firstInfo[j]) break;
						}

						if (j < firstInfo.Length)
						{
							clientParam.rankPlayers[dataIndex].rank = (ResultRankType)j;
							firstInfo[j] = true;
						}
						else
						{
							string assertMessage = "SetRecoveryResultParam failed (cannot recover)";
						}
					}
				}
				else
				{
					// An invalid seat must keep RANK_NON; any other rank is reset to it.
					bSuccess = (rank == ResultRankType.RANK_NON);
					if (bSuccess) continue;
					clientParam.rankPlayers[dataIndex].rank = ResultRankType.RANK_NON;
				}

				if (!bSuccess)
				{
					string assertMessage = "SetRecoveryResultParam failed [" + dataIndex.ToString() + "]";
					break;
				}
			}
		}

		// ---------------------------------------
		/// <summary>
		/// リザルトパラメータ情報
		/// デバッグ用表示パラメータセット
		/// </summary>
		public void SetDebugDispFunc()
		{
		}

		// ---------------------------------------
		/// <summary>
		/// リザルトパラメータ情報
		/// デバッグ用文字列整形
		/// </summary>
		private string makeResultParamMsg()
		{
			// Builds debug text from the shared client data and from this instance's chip, gold,
			// dani, rating, border and mileage data.
			string msg = string.Empty;
			msg += string.Format("Mode: {0}\n" , clientParam.mode);
			msg += string.Format("isNetWork: {0}" , clientParam.isNetwork);
			msg += string.Format("isSoudatsuResult: {0}" , clientParam.isSoudatsuResult);
			msg += string.Format("isMjChipResult: {0}" , clientParam.isMjChipResult);
			msg += string.Format("isDoubleUpResult: {0}" , clientParam.isDoubleUpResult);
			msg += string.Format("isDaniResult: {0}" , clientParam.isDaniResult);
			msg += string.Format("isFreeResult: {0}" , clientParam.isFreeResult);
			msg += string.Format("isCardResult: {0}" , clientParam.isCardResult);
			msg += string.Format("isEventResult: {0}" , clientParam.isEventResult);
			msg += string.Format("isMileageResult: {0}" , clientParam.isMileageResult);
			
			for (int i = 0; i < rankPlayers.Length; ++i)
			{
				msg += string.Format("rank:{0},score:{1,-6}\n" , rankPlayers[i].rank , rankPlayers[i].score);
			}
			msg += string.Format("{0}:{1}\n" , "befindWin" , clientParam.behindWin );

			msg += string.Format("MJ Chip:{0}->{1} (byBorder:{2})\n" , mjChipGold.beforeChipNum , mjChipGold.afterChipNnum , mjChipGold.addChipByBorder);
			// Reads four per-game reward slots directly; InitNetworkParma creates exactly four.
			msg += string.Format("addChipByGame:{0},{1},{2},{3}\n" , mjChipGold.addChipByGame[0]
																						, mjChipGold.addChipByGame[1]
																						, mjChipGold.addChipByGame[2]
																						, mjChipGold.addChipByGame[3]);
			msg += string.Format("Gold:{0}->{1}\n" , mjChipGold.beforeGoldNum , mjChipGold.afterGoldNum);
			
			// Dani and mileage are printed only when present, because either may be null after
			// SetNetworkParam.
			if(daniEvent != null)
			{
				msg += string.Format("Dani:{0}->{1} DaniExp:{2}->{3} (addExp:{4})\n" , daniEvent.beforeDani , daniEvent.afterDani , daniEvent.beforeExp , daniEvent.addExp , daniEvent.afterExp);
				for(int i=0;i<daniEvent.daniList.Length;++i )
				{
					msg += string.Format("[{0}]up:{1,-4},down:{2,-4} " , daniEvent.daniList[i].display , daniEvent.daniList[i].promotion , daniEvent.daniList[i].demotion);
					// Breaks the dani border list into lines of three entries each.
					if((i+1) % 3 == 0)
					{
						msg += "\n";
					}
				}
			}
			msg += string.Format("Rating:{0}->{1}\n" , ratingEvent.beforeRating , ratingEvent.afterRating);
			msg += string.Format("BorderGameNum:{0} NowGame:{1}\n" , borderEvent.borderGameNum , borderEvent.nowGameNum);
			for(int i=0;i<borderEvent.history.Length;++i)
			{
				msg += string.Format("[{0,-6}]" , borderEvent.history[i]);
			}
			msg += "\n";
			msg += string.Format("BorderSum:{0}->{1}\n", borderEvent.beforeSumScore, borderEvent.afterSumScore);
			msg += string.Format("BorderBest:{0}->{1}\n", borderEvent.beforeBestScore, borderEvent.afterBestScore);
			msg += string.Format("Border:{0}, addChip:{1}\n" , borderEvent.border , borderEvent.addChip);

			if(mileageData != null)
			{
				msg += string.Format("Mileage point: {0}->{1}\n" , mileageData.BeforeMileage , mileageData.AfterMileage);
				msg += string.Format("Mileage rank: {0}->{1}\n" , mileageData.BeforeMemberRank.ToString() , mileageData.AfterMemberRank.ToString() );
				msg += string.Format("Mileage TopBonus: {0}\n" , mileageData.TopMileageBonus);
			}

			return msg;
		}

		// ---------------------------------------
		/// <summary>
		/// リザルトパラメータ情報
		/// デバッグ用表示関数
		/// </summary>
		private void DebugDisp()
		{
			// Uses Unity's immediate-mode GUI, whose calls work only during OnGUI. The box sits at
			// a fixed fraction of the screen size and is sized to fit debugMessage.
			GUIStyle style = new GUIStyle(GUI.skin.box);
			style.alignment = TextAnchor.UpperLeft;
			Vector2 vec = style.CalcSize(new GUIContent(this.debugMessage));
			Rect rc = new Rect(0.020833334f * Screen.width , 0.03125f * Screen.height , vec.x , vec.y );
			
			GUI.Box(rc, this.debugMessage , style );
		}
		
	}
}
