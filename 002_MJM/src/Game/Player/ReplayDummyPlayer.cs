/*
 * Drives a seat whose moves come from a recorded replay, so it computes action flags and shanten
 * analysis but never decides a discard itself. On its own draw, OnTsumo starts the draw motion and
 * the before-discard analysis through a predicate listener; processTsumo then reads the next
 * discard and riichi from BribeVex.SpAPI and runs the after-discard analysis. SetReplayWait(true)
 * is raised when this seat's turn starts and cleared when processTsumo or processDahai finishes
 * it. OnPon and OnChi start the analysis that processPon and processChi wait on, and OnDahai fills
 * the reaction flags only for the seat the replay names next.
 */
namespace Game.Player
{
	/**
	 * リプレイのダミープレイヤー
	 */
	public class ReplayDummyPlayer : PlayerBase
	{

		////////////////////////
		// リプレイ用
		private MJM.PaiData selectPai;
		/// <summary>
		/// Replay riichi flag for the pending discard; it is cleared after each draw or call and
		/// passed to the after-discard analysis.
		/// </summary>
		private bool selectReach;

		/// <summary>
		/// Flags for what this seat could do on its own draw, filled inside the OnTsumo predicate
		/// once the analysis is done.
		/// </summary>
		private ActionState actionState;
		/// <summary>
		/// Flags for what this seat could do on another seat's discard, filled by OnDahai.
		/// </summary>
		private ReactionState reactionState;

		private class ActionState
		{
			public bool IsTsumoAgariEnable { get; set; }
			public bool Is99Enable { get; set; }
			public bool IsAnKanEnable { get; set; }
			public bool IsKaKanEnable { get; set; }
			public bool IsReachEnable { get; set; }
		}

		private class ReactionState
		{
			public bool IsRonEnable { get; set; }
			public bool IsPonEnable { get; set; }
			public bool IsChiEnable { get; set; }
			public bool IsMinKanEnable { get; set; }
		}

		public ReplayDummyPlayer(short playerID, NORLATEC.MahjongDefine.Kaze baKaze, NORLATEC.MahjongDefine.Kaze myKaze, int seat, bool cpu)
			: base(playerID, baKaze, myKaze, seat, cpu)
		{
		}

		public override void OnTsumo(short tsumoPlayerID, MJM.PaiData pai, bool ReachEnable, int remain)
		{
			// なんらかのエラーがあったときは何もしない
			if (bakyou == null) return;
			if (tehai == null) return;

			// 親クラスの処理
			base.OnTsumo (tsumoPlayerID, pai, ReachEnable, remain);

			// 場況や手牌から推奨される捨牌があれば取得しておく
			this.WaitDispAction = false;
			// Another seat's draw ends here, so only the drawing seat sets the replay wait and
			// starts the analysis.
			if (this.actionData.SourcePlayerID != this.playerID) return;

			if (this.actionData.SourcePlayerID == this.playerID)
				BribeVex.SpAPI.SetReplayWait (true);

			// Analysis of the hand before any discard; the predicate below polls it through
			// Wait(), which stays true while it is still running.
			norlatecCalcShantenBeforeDahai.Request(bakyou, this.tehai, MJM.PaiData.Null, false);
			this.selectPai = MJM.PaiData.Null;
			this.selectReach = false;

			// Captured by the predicate so the draw motion is requested once, even though the
			// predicate is polled again while the analysis runs.
			bool is_tsumo_motion_requested = false;

			// Set before the listener is added so processTsumo holds until the second delegate
			// clears it.
			this.WaitDispAction = true;
			this.predicateListener.Add(
				//// ツモモーション開始
				delegate() {
					// Returning false leaves the predicate pending so it is checked again later.
					if( DispManager.checkWaitDispActionsBeforeTsumo(this.seat) ) return false;
					if (!is_tsumo_motion_requested) {
						DispManager.reqTsumo(
							this.seat,
							pai,
							ObjDisp.TSUMO_LEVEL.NORMAL ,
							false ,
							MJM.Device.VibrateUtil.Level.NONE) ;
						is_tsumo_motion_requested = true;
					}
					//// 推奨打牌の計算終了まで待機
					if(norlatecCalcShantenBeforeDahai.Wait()) return false;

					// アクションの存在チェック
					// リプレイの場合サーバからのアクション取得は常に成功すると仮定して行う

					this.actionState = new ActionState() {
						IsTsumoAgariEnable = isTsumoAgariEnable_Fast (pai),
						Is99Enable = this.is99Enable (this.actionData),
						IsAnKanEnable = this.isAnKanEnable (this.actionData),
						IsKaKanEnable = this.isKaKanEnable (this.actionData),
						IsReachEnable = this.isReachEnable_Fast (this.actionData) && ReachEnable
					};

					// When a self-drawn win is possible, the nine-terminal abort flag is switched
					// off.
					if (this.actionState.IsTsumoAgariEnable)
					{
						actionState.Is99Enable = false;
					}

					// On the last tile of the wall no concealed or added kan is offered.
					if (remain == 0) {
						this.actionState.IsAnKanEnable = false;
						this.actionState.IsKaKanEnable = false;
					}

					// Riichi needs at least as many tiles left as there are players: with 4
					// players, 3 tiles left turns it off and 4 keeps it.
					if (remain < Rule.GetPlayers ()) {
						this.actionState.IsReachEnable = false;
					}

					// Only reached once the draw motion is requested and the analysis has
					// finished; the second delegate then lets processTsumo run.
					return true ;
				},

				//// モーション演出処理を解除
				delegate() {
					this.WaitDispAction = false ;
					return;
				}
			) ;
		}

		// ツモ番のプレイヤの行動を処理
		protected override bool processTsumo(PlayerActionData actionData)
		{
			// 違うプレイヤの行動なら処理する必要なし
			if (actionData.SourcePlayerID != this.playerID) return true;

			// なんらかのエラーがあったときは何もしない
			if (bakyou == null) return true;
			// Returning true on a missing table state or hand lets the turn move on instead of
			// stalling.
			if (tehai == null) return true;

			// ツモモーション演出中は待機
			if (this.WaitDispAction) return false;

			// Stays false until step 10, so the caller keeps calling this method through each
			// step.
			bool result = false;

			switch (this.processStep) {
			case 0:		// 行動とったか確認
				{
					// The discard and riichi come from the replay data rather than from the
					// analysis.
					this.selectPai = BribeVex.SpAPI.GetReplayNextDahai ();
					this.selectReach = BribeVex.SpAPI.GetReplayNextRichi ();
					this.norlatecCalcShantenAfterDahai.Request (bakyou, this.tehai, this.selectPai, this.selectReach);
					this.processStep = 1;
				}
				break;

			case 1:
				// Step 1 repeats until the after-discard analysis reports it is done.
				if (!this.norlatecCalcShantenAfterDahai.Wait ()) {
					this.processStep = 10;
				}
				break;

			case 10:	// 行動結果を受け取る
				{
					if (actionData.SourcePlayerID == this.playerID)
					{
						// The replay wait raised in OnTsumo is cleared only here, after the
						// discard analysis has finished.
						BribeVex.SpAPI.SetReplayWait (false);
						result = true;
					}
				}
				break;
			}

			return result;
		}

		// 他人のツモで発生
		public override void OnDahai(short dahaiPlayerID, NORLATEC.MahjongDefine.Kaze dahaiPlayerKaze, MJM.PaiData pai, bool isReach, int remain)
		{
			// 親クラスの処理
			base.OnDahai (dahaiPlayerID, dahaiPlayerKaze, pai, isReach, remain);

			// アクションが発生していなければ処理なし
			if (BribeVex.SpAPI.GetReplayNextPlayer () != this.playerID) {
				// Only the seat that the replay's next command names judges the discard (a call, a ron, or the next draw).
				return;
			}
			// The wait is raised only when the action being handled was made by this seat.
			if (actionData.SourcePlayerID == this.playerID)
				BribeVex.SpAPI.SetReplayWait (true);
			
			// アクションができるかどうかを調べておく
			reactionState = new ReactionState() {
				IsRonEnable = isRonEnable_Fast (actionData),
				IsPonEnable = isPonEnable (actionData),
				IsChiEnable = isChiEnable (actionData),
				IsMinKanEnable = isMinKanEnable (actionData),
			};

			// Ron stays allowed on the last tile; only calls that take the tile into the hand are
			// turned off.
			if (remain == 0) {		// ラス牌の場合
				reactionState.IsPonEnable = false;
				reactionState.IsChiEnable = false;
				reactionState.IsMinKanEnable = false;
			}
		}

		// ポンで発生
		public override void OnPon(short ponPlayerID, short tagPlayerID, MJM.PaiData pai, MJM.Tehai tehai)
		{
			// なんらかのエラーがあったときは何もしない
			if (bakyou == null) return;
			if (this.tehai == null) return;
			
			// 親クラスの処理
			base.OnPon (ponPlayerID, tagPlayerID, pai, tehai);

			// ポンプレイヤでない場合は何もしない
			if (this.playerID != ponPlayerID) return;

			// 場況や手牌から推奨される捨牌があれば取得しておく
			this.selectPai = MJM.PaiData.Null;
			// After a pon this seat must discard, so the selection is cleared and the analysis
			// that processPon waits on is started.
			this.selectReach = false;
			norlatecCalcShantenBeforeDahai.Request(bakyou, this.tehai, MJM.PaiData.Null, false) ;
		}

		// チーで発生
		public override void OnChi(short chiPlayerID, short tagPlayerID, MJM.PaiData pai, MJM.NakiPattern pattern, MJM.Tehai tehai)
		{
			// なんらかのエラーがあったときは何もしない
			if (bakyou == null) return;
			if (this.tehai == null) return;

			// 親クラスの処理
			base.OnChi (chiPlayerID, tagPlayerID, pai, pattern, tehai);

			// チーが自分でない場合は処理なし
			if (this.playerID != chiPlayerID) return;
			
			// 場況や手牌から推奨される捨牌があれば取得しておく
			this.selectPai = MJM.PaiData.Null;
			// Mirrors OnPon: processChi waits on this analysis before reading the replay discard.
			this.selectReach = false;
			norlatecCalcShantenBeforeDahai.Request(bakyou, this.tehai, MJM.PaiData.Null, false) ;
		}

		// カンで発生
		public override void OnMinKan(short minkanPlayerID, short tagPlayerID, MJM.PaiData pai, MJM.Tehai tehai)
		{
			// 親クラスの処理
			base.OnMinKan (minkanPlayerID, tagPlayerID, pai, tehai);

			// カンしたプレイヤが自分でない場合処理なし
			if (this.playerID != minkanPlayerID) return;
			
			// 場況や手牌から推奨される捨牌があれば取得しておく
			this.selectPai = MJM.PaiData.Null;
			// No analysis is requested here; processMinKan returns true right away.
			this.selectReach = false;
		}

		// 捨牌
		protected override bool processDahai(PlayerActionData actionData)
		{
			// なんらかのエラーがあったときは何もしない
			if (bakyou == null) return true;
			if (tehai == null) return true;

			// 自分の行動なら BeforeTsumo まで待機する
			if (this.playerID == actionData.SourcePlayerID) {
				// This seat's own discard waits for the display actions after the discard on its
				// seat before clearing the replay wait.
				if (DispManager.checkWaitDispActionsAfterDahai (this.seats [actionData.SourcePlayerID])) return false;

				if (actionData.SourcePlayerID == playerID) {
					BribeVex.SpAPI.SetReplayWait (false);
				}

				return true;
			}

			// 他プレイヤーの行動に対する応答
			bool result = false;
			switch( this.processStep ) {
			case 0:
				// Analysis runs only when tiles remain in the wall and the replay's next command
				// is a kan by this seat; any other case goes straight to step 20.
				if (BribeVex.SpAPI.HasNextYamahai () 
					&&BribeVex.SpAPI.GetReplayNextPlayer () == playerID
					&& BribeVex.SpAPI.GetReplayNextCmd () == BribeVex.Cmd.ACT_KAN) {
					// The kan is applied to a copy, so this seat's real hand is not changed by the
					// look-ahead.
					MJM.Tehai tehai1 = new MJM.Tehai (this.tehai);
					MJM.PaiData[] pais = tehai1.GetMinkanPai (actionData.TargetPai.paiNum);

					tehai1.Minkan (this.kaze, actionData.TargetPai, pais, true);
					// No discard is given because the analysis is of the hand right after the open
					// kan.
					norlatecCalcShantenAfterDahai.Request (this.bakyou, tehai1, MJM.PaiData.Null, false);

					this.processStep = 1;

				} else {
					this.processStep = 20;
				}
				break;

			case 1:
				if(!this.norlatecCalcShantenAfterDahai.Wait())
				{
					this.processStep = 20;
				}
				break;

			case 20:	// 行動結果を受け取る
				result = true ;
				break;
			}

			return result ;
		}

		// 暗槓
		protected override bool processAnKan(PlayerActionData actionData)
		{
			// Returns true at once, so a concealed kan never holds this seat.
			return true ;
		}

		// 加槓
		protected override bool processKaKan(PlayerActionData actionData)
		{
			return true ;
		}

		// 流局
		protected override bool processRyuKyoku(PlayerActionData actionData)
		{
			return true ;
		}

		// ポンしたプレイヤの行動を処理
		protected override bool processPon(PlayerActionData actionData)
		{
			// 違うプレイヤの行動なら処理する必要なし
			if (this.playerID != actionData.SourcePlayerID) return true;
			
			// なんらかのエラーがあったときは何もしない
			if (bakyou == null) return true;
			// Like processTsumo, a missing table state or hand lets the flow continue.
			if (tehai == null) return true;
			
			// ポンした時のプレイ判断前まで待機する
			if (this.norlatecCalcShantenBeforeDahai.Wait ()) return false ;
			
			// Steps run 0, 1, 10, 20, one per call, so once the analysis is done at least four
			// calls pass before this returns true.
			bool result = false ;
			switch( this.processStep ) {
			case 0:		// 行動とったか確認
				this.selectPai = BribeVex.SpAPI.GetReplayNextDahai() ;
				this.processStep = 1 ;
				// selectReach here is the false value set in OnPon, so a pon is never followed by
				// a riichi in this analysis.
				this.norlatecCalcShantenAfterDahai.Request(this.bakyou, this.tehai, this.selectPai, this.selectReach);
				break;
			
			case 1:
				if(!this.norlatecCalcShantenAfterDahai.Wait())
				{
					this.processStep = 10 ;
				}
				break ;
			
			case 10:	// 行動結果を受け取る
				// Step 10 only moves on; unlike processTsumo it clears no replay wait.
				this.processStep = 20 ;
				break;
			
			case 20:	// アクションし終えた
				result = true ;
				break ;
			}
			
			return result ;
		}

		// チーしたプレイヤの行動を処理
		protected override bool processChi(PlayerActionData actionData)
		{
			// 違うプレイヤの行動なら処理する必要なし
			if (this.playerID != actionData.SourcePlayerID) return true;
			
			// なんらかのエラーがあったときは何もしない
			if (bakyou == null) return true;
			if (tehai == null) return true;
			
			// チーした時のプレイ判断前まで待機する
			if (this.norlatecCalcShantenBeforeDahai.Wait ()) return false ;
			
			// Same step sequence as processPon, using the analysis started in OnChi.
			bool result = false ;
			switch( this.processStep ) {
			case 0:		// 行動とったか確認
				this.selectPai = BribeVex.SpAPI.GetReplayNextDahai() ;
				this.processStep = 1 ;
				this.norlatecCalcShantenAfterDahai.Request(bakyou, this.tehai, this.selectPai, this.selectReach);
				break;
			
			case 1:
				if(!this.norlatecCalcShantenAfterDahai.Wait())
				{
					this.processStep = 10 ;
				}
				break ;
			
			case 10:	// 行動結果を受け取る
				this.processStep = 20 ;
				break;
			
			case 20:	// アクションし終えた
				result = true ;
				break ;
			}
			
			return result ;
		}

		// カンしたプレイヤの行動を処理
		protected override bool processMinKan(PlayerActionData actionData)
		{
			// Returns true at once, so nothing waits after an open kan.
			return true ;
		}

	}
}
