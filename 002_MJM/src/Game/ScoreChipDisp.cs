/*
 * Works out the score-chip figures to show for four seats during the end-of-hand score display.
 * InitChipDisp stores each seat's chips before and after and their difference. calcNowChip is then
 * called repeatedly as the score arrows advance, rebuilding each seat's current chips from the
 * start value. setChip stores the result and raises per-seat refresh flags, which callers read
 * through the array properties to know what changed. Every method does nothing unless a chip rule
 * is in effect.
 */
using System.Collections.Generic;

using MJM;



namespace Game
{
	/// <summary>
	/// スコアチップ情報表示
	/// </summary>
	public class ScoreChipDisp
	{
		private readonly bool isChipRule;
		private int[] startChips = new int[4]; // 開始素点
		private int[] afterChips = new int[4]; // 終了素点
		private int[] totalChipsDiff = new int[4]; //差分素点
		private int[] nowTotalChipsDiff = new int[4]; //開始から終了の素点差分
		private int[] nowChips = new int[4]; // 現在の素点
		private bool[] chipsRefleshFlag = new bool[4]; //素点表示リフレッシュフラグ
		private bool[] diffRefleshChipsFlag = new bool[4]; //差分素点表示リフレッシュフラグ

		public ScoreChipDisp() {
			// A chip-rule replay also counts, even if the current mode itself is not a chip rule.
			isChipRule = MJM.GameModeUtil.IsChipRule() 
                || (BribeVex.SpAPI.IsReplayGSE() && BribeVex.SpAPI.GetReplayRule() == BribeVex.SpAPI.ReplayRule.CHIP);
		}

		public int[] TotalChipsDiff {
			get { return totalChipsDiff; }
		}

		public int[] NowChips {
			get { return nowChips; }
		}

		public bool[] ChipsRefleshFlag {
			get { return chipsRefleshFlag; }
		}

		public bool[] DiffRefleshChipsFlag {
			get { return diffRefleshChipsFlag; }
		}

		/// <summary>
		/// スコアチップ表示初期化処理
		/// </summary>
		public void InitChipDisp(int seat, int beforeChip, int afterChip) {

			if (!isChipRule) {
				return;
			}
			startChips [seat] = beforeChip;
			afterChips [seat] = afterChip;
			totalChipsDiff [seat] = afterChip - beforeChip;
			setChip (seat, startChips [seat], totalChipsDiff [seat], true);
		}

		public void calcNowChip( bool isFinish,
		                         List<ScoreDisplay.DispArrowParam> arrowParams,
		                         int nowArrowIndex, float balanceParcent )
		{
			if (!isChipRule) {
				return;
			}
			for(int i=0; i<4; i++) {
				// Once finished, each seat jumps straight to its final chips and total difference.
				if (isFinish) {
					setChip (i, afterChips [i], totalChipsDiff [i]);
							continue;
					}

				int chip = startChips [i];
				int diffChip = totalChipsDiff [i];
						
				// Only arrows before nowArrowIndex are applied. The last of them is scaled by
				// balanceParcent to animate it. For example, a start of 5, balances +2 and +4, an
				// index of 2 and a rate of 0.5 give 5 + 2 + 2 = 9.
				for(int j = 0; j < arrowParams.Count; j++) {
					if (j >= nowArrowIndex) {
						break;
						}

					ScoreDisplay.DispArrowParam arrowInfo = arrowParams [j];
					int addPoint = 0;

					if (j == nowArrowIndex - 1) {
						addPoint = (int)(arrowInfo.ChipBalance [i] * balanceParcent);
					} else {
						addPoint = arrowInfo.ChipBalance [i];
							}
					chip += addPoint;
					// The difference shown is only the latest arrow's amount, not the sum since
					// the start.
					diffChip = addPoint;
						}
				setChip (i, chip, diffChip);
					}
				}

		/// <summary>
		/// Flags are cleared and then set only when a value changed or on init, so after each call
		/// they report just that call's changes.
		/// </summary>
		private void setChip(int seat, int chip, int diffChip, bool initFlag = false) {
			if (!isChipRule) {
				return;
			}
			chipsRefleshFlag [seat] = false;
			diffRefleshChipsFlag [seat] = false;

			if (nowChips [seat] != chip || initFlag) {
				chipsRefleshFlag [seat] = true;
			}
			if (nowTotalChipsDiff [seat] != diffChip || initFlag) {
				diffRefleshChipsFlag [seat] = true;
			}
			nowChips [seat] = chip;
			nowTotalChipsDiff [seat] = diffChip;
		}
	}
}
