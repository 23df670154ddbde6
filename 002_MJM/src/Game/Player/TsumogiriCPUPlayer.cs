/*
 * Runs a CPU seat that always discards the last tile in its hand list and declines every reaction.
 * On its own draw, OnTsumo records the real time and queues the draw motion; processTsumo waits
 * for the motion and for CPU_WAIT_TIME, then picks the tile, runs the after-discard analysis and
 * sends the discard with help data. Discards, concealed kans and added kans by other seats are
 * answered with no reaction. At an exhaustive draw it declares nagashi mangan when the table state
 * allows it.
 */
using UnityEngine;

namespace Game.Player
{
	// ツモ切りCPUプレイヤ
	public class TsumogiriCPUPlayer : PlayerBase
	{
		/// <summary>
		/// Real time since startup at the latest draw by any seat; processTsumo measures the CPU
		/// wait from it.
		/// </summary>
		private float awakeTime;
		private MJM.PaiData selectPai;
		/// <summary>
		/// Index of the chosen tile in the hand, sent along with the discard.
		/// </summary>
		private int selectIdx;

		public TsumogiriCPUPlayer(short playerID, NORLATEC.MahjongDefine.Kaze baKaze, NORLATEC.MahjongDefine.Kaze myKaze, int seat, bool cpu)
			: base(playerID, baKaze, myKaze, seat, cpu)
		{
		}

		public override void OnTsumo(short tsumoPlayerID, MJM.PaiData pai, bool ReachEnable, int remain)
		{
			// 親クラスの処理
			base.OnTsumo (tsumoPlayerID, pai, ReachEnable, remain);

			// リアルタイムの時間取得
			this.awakeTime = Time.realtimeSinceStartup;

			// ツモる度に演出チェック待機状態をリセットする
			this.WaitDispAction = false;

			// ツモに対しての応答処理. 他者のツモはここで終わる
			if (this.actionData.SourcePlayerID != this.playerID) return;

			// ツモ牌モーション演出中は処理を止める
			this.WaitDispAction = true;

			this.predicateListener.Add(
				delegate() {
					// Unlike the replay seat, this predicate requests the motion and returns true
					// on the same pass, so the motion is requested once.
					if( DispManager.checkWaitDispActionsBeforeTsumo(this.seat) ) return false ;
					
					// ツモ牌モーション演出
					DispManager.reqTsumo(
						this.seat ,
						pai,
						ObjDisp.TSUMO_LEVEL.NORMAL ,
						false,	// color tsumo
						MJM.Device.VibrateUtil.Level.NONE) ;
					
					return true ;
				},
				
				//// モーション演出処理を解除
				delegate() {
					this.WaitDispAction = false ;
					return ;
				}
			) ;
		}

		// ツモ番のプレイヤの行動を処理
		protected override bool processTsumo(PlayerActionData actionData)
		{
			// なんらかのエラーがあったときは何もしない
			if (bakyou == null) return true;
			if (tehai == null) return true;

			// 違うプレイヤの行動なら処理する必要なし
			if (actionData.SourcePlayerID != this.playerID) return true;

			// 演出が終わるまで待機する
			if (this.WaitDispAction) return false ;
			
			// ツモより一定時間は処理を行わない
			float nowTime = Time.realtimeSinceStartup;
			// For example, with CPU_WAIT_TIME at 1.0 and a draw 0.4 seconds ago, the method
			// returns false and is called again later.
			float wait = nowTime - this.awakeTime;

			// CPU ウェイト
			if (CPU_WAIT_TIME > wait) return false;

			bool result = false ;

			switch (this.processStep) {
			case 0:		// 牌決定
				// ツモ切り
				this.selectPai = this.tehai [this.tehai.Count - 1];
				// The last index is always the one chosen, whatever the hand holds.
				this.selectIdx = this.tehai.Count - 1;

				this.processStep = 1 ;
				norlatecCalcShantenAfterDahai.Request(bakyou, this.tehai, this.selectPai, false);
				break;

			case 1:
				if(!norlatecCalcShantenAfterDahai.Wait())
				{
					this.processStep = 10 ;
				}
				break;

			case 10:	// 行動
				// 打牌とヘルプデータを同時に送信する
				MahjongAnalyze norlatec = new MahjongAnalyze ();
				// Help data is built from the analysis work data of step 1 and sent together with
				// the discard.
				System.Collections.Generic.List<int> dahai_help_data_list = norlatec.NorlatecGsGetDahaiHelpData_Fast (bakyou, norlatecCalcShantenAfterDahai.shanten_work);
				PlayerAction.SendActionSutehai (this.playerID, this.selectPai, false, this.selectIdx, dahai_help_data_list, 0f);

				this.processStep = 20 ;

				result = true ;
				break;

			// Later calls after the discard has been sent return true without sending again.
			case 20:
				result = true ;
				break;
			}

			if( !result ) return false ;
			return true ;
		}

		// 他プレイヤーの捨牌
		protected override bool processDahai(PlayerActionData actionData)
		{
			// 自分の行動なら何もしない
			if (this.playerID == actionData.SourcePlayerID) return true;
			
			// Every discard by another seat is declined.
			PlayerAction.SendReactionNone (this.playerID, actionData.TargetPlayerID);
			
			return true ;
		}

		// 暗槓
		protected override bool processAnKan(PlayerActionData actionData)
		{
			// 自分のカンなら処理しない
			if (this.playerID == actionData.SourcePlayerID) return true;
			
			PlayerAction.SendReactionNone(this.playerID, actionData.TargetPlayerID);
			
			return true ;
		}

		// 加槓
		protected override bool processKaKan(PlayerActionData actionData)
		{
			// 自分のカンなら処理しない
			if (this.playerID == actionData.SourcePlayerID) return true;
			
			PlayerAction.SendReactionNone(this.playerID, actionData.TargetPlayerID);
			
			return true ;
		}

		// 流局
		protected override bool processRyuKyoku(PlayerActionData actionData)
		{
			// なんらかのエラーがあったときは何もしない
			if (bakyou == null) return true;
			
			// Nagashi mangan is claimed only when the table state flags it and no wall tiles
			// remain; otherwise no reaction is sent for this seat.
			if (bakyou.isNagashiMangan && 0 == bakyou.YamaRemain) {
				// 流し満貫成立
				PlayerAction.SendReactionNagashiMangan (this.playerID, this.playerID, bakyou.my_sutehai ) ;
			} else {
				// 全員テンパイ or ノーテン
				PlayerAction.SendReactionNone(this.playerID, this.playerID) ;
			}
			
			return true ;
		}

		// ポンしたプレイヤの行動を処理
		protected override bool processPon(PlayerActionData actionData)
		{
			// Calls never come from this seat, so there is nothing to wait for.
			return true ;
		}

		// チーしたプレイヤの行動を処理
		protected override bool processChi(PlayerActionData actionData)
		{
			return true ;
		}

		// カンしたプレイヤの行動を処理
		protected override bool processMinKan(PlayerActionData actionData)
		{
			return true ;
		}


	}
}
