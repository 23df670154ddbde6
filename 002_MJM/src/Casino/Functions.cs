/*
 * Static helpers shared by the casino scenes: a funds check, win jingle playback, a single skip
 * touch mask, and a random wait before results. The jingle methods share two fields.
 * s_jingle_se_id holds the sound now playing and is reset to 0 by each sound's end callback or by
 * StopWinJingle. s_is_jingle_cancelled is reset on every request and set by StopWinJingle, which
 * stops the two-part jackpot jingle from going on to its second sound. The touch mask is kept in
 * one static field and disposed before a new one is made, so only one exists at a time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sound;
using MJM;
using MJM.SystemUI;

namespace Casino
{
    public class Functions
    {
        /// <summary>
        /// Checked by the jackpot jingle's first end callback. StopWinJingle sets it to true, and
        /// each new request sets it back to false.
        /// </summary>
        private static bool s_is_jingle_cancelled;
        private static TouchMask s_touch_mask;
        /// <summary>
        /// Sound id of the jingle now playing, with 0 meaning none. IsWinJingleBusy reads it, and
        /// it is cleared by end callbacks or StopWinJingle.
        /// </summary>
        private static int s_jingle_se_id = 0;

        /// <summary>
        /// 当選SEの獲得境界とサウンド名
        /// </summary>
        private class JingleInfo
        {
            /// <summary>
            /// Exclusive upper bound: a win below this value selects SoundName, as long as no
            /// earlier tier matched.
            /// </summary>
            public readonly int Border;
            public readonly string SoundName;

            public JingleInfo(int border, string soundName)
            {
                this.Border = border;
                this.SoundName = soundName;
            }
        }

        // ===== ===== ===== ===== =====

        /// <summary>
        /// 資金確認
        /// </summary>
        /// <param name="in_mjchip"></param>
        /// <param name="in_gold"></param>
        /// <param name="in_casino_chip"></param>
        /// <param name="in_bet_value"></param>
        /// <returns>資金がベット額以上ならtrue</returns>
        public static bool CheckFundageEnough(int in_mjchip, int in_gold, int in_casino_chip, int in_bet_value)
        {
            // 資金を下回っているか
            if ((in_mjchip + in_gold + in_casino_chip) >= in_bet_value)
            {
                // The three balances are summed and compared with the bet, and equality counts as
                // enough. For example, 30 mjchip + 0 gold + 20 casino chips against a bet of 50
                // gives 50 >= 50, which is true.
                return true;
            }

            // 資金が足りない場合はfalse
            return false;
        }

        // ===== ===== ===== ===== =====

        public static bool IsWinJingleBusy
        {
            // Stays true until an end callback or StopWinJingle puts the id back to 0.
            get { return (s_jingle_se_id != 0); }
        }


        /// <summary>
        /// 当選SE再生リクエスト（メインゲーム用）
        /// </summary>
        /// <param name="in_win_chip"></param>
        /// <param name="is_jackpot"></param>
        public static void RequestWinJingle(int in_win_chip, bool is_jackpot)
        {
            // Main game path: with is_jackpot true the jackpot jingle plays instead of an amount
            // tier.
            requestWinJingleInner(in_win_chip, is_jackpot, true);
        }

        /// <summary>
        /// 当選SE再生リクエスト（ベット用）
        /// </summary>
        /// <param name="in_win_chip"></param>
        public static void RequestWinJingle_WithoutJackpot(int in_win_chip)
        {
            // Bet path: the jackpot jingle is never chosen here, so only the amount selects the
            // sound.
            requestWinJingleInner(in_win_chip, false, false);
        }


        /// <summary>
        /// Plays CASINO_SE_WIN_JACKPOT, then chains CASINO_SE_WIN_JACKPOT2 from its end callback.
        /// </summary>
        public static void RequestJackpotJingle()
        {
            s_is_jingle_cancelled = false;
            s_jingle_se_id = SoundManager.requestSceneAddonSound(
                CasinoSound.Defines.CASINO_SE_WIN_JACKPOT,
                SoundManager.SourceCategory.SE_2D,
                in_end_delegate: () =>
                {
                    // If StopWinJingle ran while the first part was playing, the second part is
                    // not requested.
                    if (s_is_jingle_cancelled)
                    {
                        return;
                    }

                    // The id is replaced with the second part's, so StopWinJingle can still stop
                    // it and IsWinJingleBusy stays true across both parts.
                    s_jingle_se_id = SoundManager.requestSceneAddonSound(
                        CasinoSound.Defines.CASINO_SE_WIN_JACKPOT2,
                        SoundManager.SourceCategory.SE_2D,
                        in_end_delegate: () =>
                        {
                            // Only the second part's end clears the id, so the whole jackpot
                            // sequence counts as busy.
                            s_jingle_se_id = 0;
                        }
                    );
                }
            );
        }

        private static void requestWinJingleInner(
            int in_win_chip,
            bool is_jackpot,
            bool is_jackpot_jingle_enable
            )
        {
            // Tiers must stay in ascending Border order, because the loop picks the first border
            // above the amount.
            List<JingleInfo> jingleCreditList = new List<JingleInfo>()
            {
                new JingleInfo(50, CasinoSound.Defines.CASINO_SE_WIN1),
                new JingleInfo(100, CasinoSound.Defines.CASINO_SE_WIN2),
                new JingleInfo(200, CasinoSound.Defines.CASINO_SE_WIN3),
                new JingleInfo(500, CasinoSound.Defines.CASINO_SE_WIN4),
                new JingleInfo(1000, CasinoSound.Defines.CASINO_SE_WIN5),
                new JingleInfo(2000, CasinoSound.Defines.CASINO_SE_WIN6),
                new JingleInfo(5000, CasinoSound.Defines.CASINO_SE_WIN7),
                new JingleInfo(10000, CasinoSound.Defines.CASINO_SE_WIN8),
            };

            // Cleared so that an earlier stop does not suppress this request's jackpot chain.
            s_is_jingle_cancelled = false;

            // The jackpot jingle needs both flags; with is_jackpot_jingle_enable false, a jackpot
            // win falls through to the amount tiers.
            if (is_jackpot && is_jackpot_jingle_enable)
            {
                RequestJackpotJingle();
                return;
            }

            string seName = string.Empty;
            foreach (JingleInfo info in jingleCreditList)
            {
                // The comparison is strict. A win of 75 fails 50 and passes 100, giving WIN2;
                // exactly 100 gives WIN3. Anything below 50, including 0 or negative values, gives
                // WIN1.
                if (in_win_chip < info.Border)
                {
                    seName = info.SoundName;
                    s_jingle_se_id = SoundManager.requestSceneAddonSound(
                        seName,
                        SoundManager.SourceCategory.SE_2D,
                        in_end_delegate: () =>
                        {
                            s_jingle_se_id = 0;
                        }
                    );

                    // Returning here skips the WIN9 request below, which is reached only for wins
                    // of 10000 or more.
                    return;
                }
            }

            // クレジットが範囲外の場合はSE_9(10000以上の獲得)
            s_jingle_se_id = SoundManager.requestSceneAddonSound(
                        CasinoSound.Defines.CASINO_SE_WIN9,
                        SoundManager.SourceCategory.SE_2D,
                        in_end_delegate: () =>
                        {
                            s_jingle_se_id = 0;
                        }
                    );
        }

        public static void StopWinJingle()
        {
            // Set first so that a jackpot end callback that fires later will not start the second
            // part.
            s_is_jingle_cancelled = true;
            if (s_jingle_se_id != 0)
            {
                // Stopped only when a sound is tracked, and the id is then cleared so
                // IsWinJingleBusy becomes false.
                SoundManager.stopSE(s_jingle_se_id);
                s_jingle_se_id = 0;
            }
        }

        /// <summary>
        /// スキップ用のタッチマスクを生成する
        /// </summary>
        public static void CreateSkipTouchMask(Action in_action)
        {
            // Any earlier mask is disposed so that repeated calls never leave two masks active.
            DisposeSkipTouchMask();
            // The mask takes its priority from Defines.Priority.SkipTouchArea and runs in_action
            // on touch.
            s_touch_mask = new TouchMask("CasinoSkipTouchMask", TouchWrapper.TouchAreaGroupName.User, (int)CasinoDisp.Defines.Priority.SkipTouchArea,
                                         false,
                                         false,
                                          (sender, touch) =>
                                          {
                                              // A null action is allowed; touches are then
                                              // consumed by the mask and do nothing else.
                                              if (in_action != null)
                                                  in_action();

                                          }
                                        );
        }

        /// <summary>
        /// スキップ用のタッチマスクを破棄する
        /// </summary>
        public static void DisposeSkipTouchMask()
        {
            if (s_touch_mask != null)
            {
                s_touch_mask.Dispose();
                s_touch_mask = null;
            }
        }

        /// <summary>
        /// ラグ調整の待機秒数を算出して返す
        /// </summary>
        /// <param name="in_result"></param>
        /// <returns></returns>
        public static float LagAdjustmentTime(BribeVex.CasinoAPI.VsResult in_result)
        {
            // Stays 0 for a loss, so no lag wait is added in that case.
            float wait_second = 0f;


            // 敗北時はラグ調整しない
            if (in_result != BribeVex.CasinoAPI.VsResult.VS_RSLT_LOSE)
            {
                // 0.55秒前後でラグ調整を行う
                wait_second = 0.55f + UnityEngine.Random.Range(-0.05f, 0.05f);
            }

            // For non-loss results this lies in roughly 0.50 to 0.60 seconds, the 0.55 base plus
            // the random offset.
            return wait_second;
        }

    }
}
