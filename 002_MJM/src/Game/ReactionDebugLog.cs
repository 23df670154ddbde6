/*
 * Writes the steps of receiving a call (naki) and delivering it to the view into the play log
 * under the "GAMEDISP" tag. The last step is kept in static state, so a step repeated several
 * times in a row is logged only once. Replays log nothing, and Reset returns the state to None so
 * the next step is always written.
 */
using UnityEngine;

using MJM;

namespace Game
{
    /// <summary>
    /// 鳴きの受け取りから届けるまでを可視化するためのログ
    /// </summary>
	public class ReactionDebugLog
	{
		public ReactionDebugLog()
		{
		}

		public static Step CurrentStep { get; private set; }

		public static void Reset() {
			CurrentStep = Step.None;
		}

        /// <summary>
        /// ログ出力する
        /// 複数回送られてきた時でも、新しいStepの時だけログ
        /// </summary>
        /// <param name="in_step"></param>
        /// <param name="in_additional_log_str">メモ(他に欲しい情報)</param>
		public static void UpdateStep(Step in_step
            ,string in_additional_log_str = "") {
            if (BribeVex.SpAPI.IsReplayGSE())
            {
                return;
            }
            // A repeat of the current step is dropped; only a change of step reaches the log.
            if (in_step == ReactionDebugLog.CurrentStep)
			{
				return;
			}

			if(string.IsNullOrEmpty(in_additional_log_str))
			{
                PlayLog.AppendLine("GAMEDISP", string.Format("{0}", in_step.ToString()));
			}
			else
			{
                PlayLog.AppendLine("GAMEDISP", string.Format("{0}: {1}", in_step.ToString(), in_additional_log_str));
			}

			// The step is stored only after it is logged, so a replay call leaves CurrentStep
			// untouched.
			ReactionDebugLog.CurrentStep = in_step;
		}
	
		// 各処理
		public enum Step
		{
			None = 0,                // 0 : Neutral

			ReactionIsReceived       // 鳴きが受け取られた
			, ReceiverIsFound        // Viewに対象者が見つかった
			, WaitingHandIsEnd	     // ✕点滅停止
            ,ReactionIsCertified     // 鳴きが正式に受け取られた
		}


	}
}
