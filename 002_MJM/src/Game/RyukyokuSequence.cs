/*
 * Runs the drawn-hand (ryukyoku) ending as a state machine stepped once per onUpdate. It waits for
 * sync and for the hands to be revealed, then branches. An abortive draw goes straight to a short
 * wait. A normal draw reveals hands, shows the draw motion, and after 4 s shows tenpai or noten
 * labels per seat. After a further 3 s it initialises the result display and finishes. In replay
 * it then queues ReplayContinueSequence, and createNextSequence otherwise chooses
 * FinishGameSequence or ScoreDisplaySequence. The skip button or a network investigation can end
 * it at any step.
 */
using UnityEngine;
using Game.Console;

namespace Game
{
	class RyukyokuSequence : GameSequenceBase
	{
		enum Step {
			WAIT_SYNC,
			WAIT_HAND,
			START,
			WAIT_MOTION,
			REQUEST_TELOP,
			WAIT_TELOP,
			WAIT_DIALOG,
			FINISH
		}

		bool _isFinish = false;
		MJM.SkipButton skipButton;
		MJM.Sequence.SequenceBase<GameSequenceManager> next;
		Step ryukyoku_step;
		float telop_timer;
		/// <summary>
		/// Set true for all four players in START, so WAIT_MOTION passes on the next update.
		/// </summary>
		bool[] isMotionDone = new bool[4];
		/// <summary>
		/// Indexed by player index, not by seat; START remaps it to seats for reqRyukyoku.
		/// </summary>
		bool[] is_tenpai = new bool[4];

		public RyukyokuSequence(GameSequenceManager parent) : base(parent) {
		}

		override protected bool isFinish() {
			return _isFinish;
		}

		override public void OnEntry() {
			BribeVex.SpAPI.SetSequenceDisconnect(BribeVex.SpAPI.MjSequence.Ryukyoku);

			base.OnEntry();

			ryukyoku_step = Step.WAIT_SYNC;
			// No skip button in GSE replay, so the skip listeners below are guarded by a null
			// check.
			if (!BribeVex.SpAPI.IsReplayGSE()) {
				skipButton = new MJM.SkipButton();
			}

			if (MJM.TrainingMode.TrainingMode.IsTrainingMode())
			{
				MJM.TrainingMode.TrainingMode.SetTenpai(BribeVex.SpAPI.IsTenpai());
			}
		}

		override public void OnExit() {
			base.OnExit();

			GameConsole.clearActionTelops();
			GameConsole.clearYakuTelops();
			GameConsole.CancelWarnWindow();
			if (skipButton != null) {
				skipButton.Dispose();
				skipButton = null;
			}
			if (BribeVex.SpAPI.IsVsNetwork()) {
				BribeVex.SpAPI.SendFinishKyoku();
			}
		}

		protected override void onUpdate() {
			if (BribeVex.SpAPI.IsVsNetwork() && BribeVex.SpAPI.CheckInvestigation()) {
				_isFinish = true;
			}

			switch (ryukyoku_step) {
			case Step.WAIT_SYNC:
				if (MJM.ReplayUtil.isReplayForceStop()) {
					// A timer of 10 already exceeds the 3 s limit in WAIT_TELOP, so the next
					// update goes straight to the ending.
					telop_timer = 10;		// テロップ表示はせずに終了へ
					ryukyoku_step = Step.WAIT_TELOP;
				} else if (BribeVex.SpAPI.IsRyukyokuSync() || MJM.ReplayUtil.isUrlReplay()) {
					ryukyoku_step = Step.WAIT_HAND;
				}
				break;
			case Step.WAIT_HAND:
				//めくり処理は流局同期後にすること　くるくるする
				if ( DispManager.isAnyonesHandBusy() ) {
					//めくり処理が終わるまで待つ
					break;
				}
				//終局牌姿データPL更新　来ないとめくれません
				if (!BribeVex.SpAPI.IsReplayGSE() && !DispManager.IsFinKyokuPlDataReceived()) {
					break;
				}
				
				ryukyoku_step = Step.START;
				// Jumps into START in the same update instead of waiting a frame.
				goto case Step.START;
			case Step.START:
				if (BribeVex.SpAPI.IsTochuRyukyoku()) {
					//中途流局
					parent.isTochuRyukyoku = true;

					if (skipButton != null) {
						// In an abortive draw, skip ends the sequence immediately, and WAIT_TELOP
						// runs its 3 s otherwise.
						skipButton.OnPush.AddEventListener (delegate(object sender) {
							_isFinish = true;
						});
					}

					ryukyoku_step = Step.WAIT_TELOP;
				} else {
					BribeVex.SpAPI.OverWriteTehai ();
					
					DispManager.finishSetTehaiArrayOnKyokuEnd();
					for (int i = 0; i < 4; ++i) {
						is_tenpai [i] = BribeVex.SpAPI.IsTenpai (i);
					}
					if (skipButton != null) {
						skipButton.OnPush.AddEventListener (delegate(object sender) {
							_isFinish = true;
						});
					}
					// Example: if player 0 sits at seat 2, the tenpai state of player 0 goes to
					// index 2.
					bool[] is_tenpai_seat = new bool[4];
					for (int i = 0; i < 4; i++)
					{
						int seat = parent.baManager.PlayerDatas[i].Seat;
						is_tenpai_seat[seat] = is_tenpai[i];
						isMotionDone[i] = true;
					}
					DispManager.reqRyukyoku(is_tenpai_seat);
					ryukyoku_step = Step.WAIT_MOTION;
				}
				break;
			case Step.WAIT_MOTION:
				for (int i = 0; i < 4; ++i) {
					if (!isMotionDone[i])
					{
						return;
					}
				}
				
				if (parent.isTochuRyukyoku)
				{
					_isFinish = true;
					ryukyoku_step = Step.FINISH;
					return;
				}
				else {
					telop_timer = 0;
					ryukyoku_step = Step.REQUEST_TELOP;
				}
				break;
			case Step.REQUEST_TELOP:
				// Waits 4 s after the motion before showing labels; empty seats get none, and
				// tenpai seats also get their waits window.
				telop_timer += Time.deltaTime;
				if (telop_timer < 4.0f) {
					break;
				}
				for (int i = 0; i < 4; ++i) {
					bool tenpai = this.is_tenpai[i];
					var seat = parent.baManager.PlayerDatas[i].Seat;
					if (DispManager.isEmptySeat(seat)) continue;
					if (tenpai) {
						GameConsole.reqActionTelop(seat, Console.ActionTelops.TelopType.TENPAI, null);
						DispManager.reqRyukyokuMachiWindow(seat);
					} else {
						GameConsole.reqActionTelop(seat, Console.ActionTelops.TelopType.NOTEN, null);
					}
				}
				telop_timer = 0.0f;
				ryukyoku_step = Step.WAIT_TELOP;
				break;
			case Step.WAIT_TELOP:
				telop_timer += Time.deltaTime;
				if (telop_timer < 3.0f) {
					break;
				}

				DispManager.onInitAgariResult();
					
				// Outside replay next stays null, so createNextSequence moves on to
				// ScoreDisplaySequence. In replay a forced stop leaves next null, which leads to
				// FinishGameSequence.
				if (!MJM.ReplayUtil.isUrlReplay() && !BribeVex.SpAPI.IsReplayGSE()) {
					_isFinish = true;
					ryukyoku_step = Step.FINISH;
					break;
				} else {
					if (!MJM.ReplayUtil.isReplayForceStop()) next = new ReplayContinueSequence(parent);
					_isFinish = true;
					ryukyoku_step = Step.FINISH;
					break;
				}
			case Step.WAIT_DIALOG:
				break;
			case Step.FINISH:
				break;
			}

		}
		
		override protected MJM.Sequence.SequenceBase<GameSequenceManager> createNextSequence() {
			if (next != null) {
				return next;
			}
			if (MJM.ReplayUtil.isUrlReplay() || MJM.ReplayUtil.isReplayForceStop()) {
				//次の動画再生
				return new FinishGameSequence(parent);
			} else {
				return new ScoreDisplaySequence(parent);
			}
		}
	}
}
