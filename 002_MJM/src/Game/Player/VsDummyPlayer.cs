/*
 * Stands in for a seat in practice mode that never takes an action or reacts. Each draw clears the
 * display wait, and only this seat's own draw queues the draw motion, holding processTsumo until
 * the motion's end delegate clears WaitDispAction. All other process methods return true at once,
 * so this seat never holds up discards, kans, calls or an exhaustive draw.
 */
using UnityEngine ;
using static Game.Internal.PredicateListener.Data;
using BribeVex ;

namespace Game.Player
{
	/**
	 * 練習モードのダミープレイヤー
	 */
	public class VsDummyPlayer : PlayerBase
	{
		public VsDummyPlayer(short playerID, NORLATEC.MahjongDefine.Kaze baKaze, NORLATEC.MahjongDefine.Kaze myKaze, int seat, bool cpu)
			: base(playerID, baKaze, myKaze, seat, cpu)
		{
		}

		public override void OnTsumo(short tsumoPlayerID, MJM.PaiData pai, bool ReachEnable, int remain)
		{
			// 親クラスの処理
			base.OnTsumo (tsumoPlayerID, pai, ReachEnable, remain);

			// ツモ牌モーション演出を止めると同時に待機を解除する. 誰かがツモるたびに実行
			this.WaitDispAction = false;

			// ツモに対しての応答処理. 自分のツモのみ
			if (this.actionData.SourcePlayerID != this.playerID) return;

			// ツモ牌モーションを開始可能になるまで待つ

			// ツモ牌モーション演出中は処理を止める
			this.WaitDispAction = true;

			// ツモ牌モーション演出中に(応答前に)セットされた演出中フラグは処理が終わるまで変更しないようにする
			this.predicateListener.Add(

				//// ツモモーション開始
				delegate() {
					// Returning false keeps the predicate pending until the display actions before
					// the draw on this seat have finished.
					if( DispManager.checkWaitDispActionsBeforeTsumo(this.seat) ) return false;

					// ツモ牌モーション演出
					DispManager.reqTsumo(
						this.seat,
						pai,
						ObjDisp.TSUMO_LEVEL.NORMAL ,
						false,	// color tsumo
						MJM.Device.VibrateUtil.Level.NONE) ;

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

			// 演出が終わるまで待機する
			if (this.WaitDispAction) return false;

			// Nothing is discarded here; the method only reports the turn as handled once the
			// motion has ended.
			return true;
		}

		// 捨牌
		protected override bool processDahai(PlayerActionData actionData)
		{
			// ダミーなので何もしない
			if (this.playerID == actionData.SourcePlayerID) return true;

			// Discards by other seats get no reaction and no wait either.
			return true ;
		}

		// 暗槓
		protected override bool processAnKan(PlayerActionData actionData)
		{
			// ダミーなので何もしない
			return true ;
		}

		// 加槓
		protected override bool processKaKan(PlayerActionData actionData)
		{
			// ダミーなので何もしない
			return true ;
		}

		// 流局
		protected override bool processRyuKyoku(PlayerActionData actionData)
		{
			// ダミーなので何もしない
			return true ;
		}

		// ポンしたプレイヤの行動を処理
		protected override bool processPon(PlayerActionData actionData)
		{
			// Returns true at once, like every other call handler here.
			return true ;
		}

		// チーしたプレイヤの行動を処理
		protected override bool processChi(PlayerActionData actionData)
		{
			// ダミーなので何もしない
			return true ;
		}

		// カンしたプレイヤの行動を処理
		protected override bool processMinKan(PlayerActionData actionData)
		{
			// ダミーなので何もしない
			return true ;
		}

	}
}
