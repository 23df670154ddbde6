/*
 * Turns a strength level or a win result into a short series of vibration pulses and runs them on
 * a global coroutine. Each request first checks device support, replay or recovery mode, the CPU
 * flag and the config switch. The level-based entry point becomes 1, 3 or 5 pulses 0.35 s apart.
 * Only one pulse task is held in s_vibrate_task, so a new request stops the running one before it
 * starts. GetAgariVibrationLevel uses the same checks, except the CPU flag, and picks a level from
 * the result's mangan count.
 */
using System.Collections;
using System.Collections.Generic;
using NORLATEC;
using UnityEngine;
/// <summary>
/// Vibrate関連のユーティリティ
/// </summary>

namespace MJM.Device
{   
    public static class VibrateUtil
    {
        /// <summary>
        /// バイブレーション強度インジケータ
        /// </summary>
        public enum Level
        {
            NONE = 0,
            LOW = 1,
            MIDDLE = 2,
            HIGH = 3,
        }

        /// <summary>
        /// バイブレーションを行う
        /// In_levelにて強度を決定。数字が大きいほど強い
        /// </summary>
        public static void RequestVibration(VibrateUtil.Level in_level, float in_delay_sec = 0f)
        {
            // For example, HIGH with a 0.5 s delay starts pulses at roughly 0.5, 0.85, 1.2, 1.55
            // and 1.9 s; NONE and any unlisted value do nothing and leave a running task
            // untouched.
            switch (in_level)
            {
                case Level.LOW:
                    RequestVibration(1, 0.35f, in_delay_sec);
                    break;
                case Level.MIDDLE:
                    RequestVibration(3, 0.35f, in_delay_sec);
                    break;
                case Level.HIGH:
                    RequestVibration(5, 0.35f, in_delay_sec);
                    break;
                case Level.NONE:
                default:
                    break;
            }
        }

        // バイブレーションを遅延条件を無視して即行う
        public static void RequestVibrationDirect()
        {
            // Only device support is checked here; replay mode, the config switch, the CPU flag
            // and any running pulse task are all bypassed.
            if (IsVibrationSystemEnable())
            {
                Handheld.Vibrate();
            }
        }

        /// <summary>
        /// Only stored and exposed; nothing in this class reads it when deciding whether to
        /// vibrate.
        /// </summary>
        static bool s_is_dora_flash_enable = false;
        public static bool IsDoraFlashEnable { get { return s_is_dora_flash_enable; } }
        public static void EnableDoraFlashVibration() { s_is_dora_flash_enable = true; }
        public static void DisableDoraFlashVibration() { s_is_dora_flash_enable = false; }


        // 端末がバイブレーション機能を有しているかどうか
        public static bool IsVibrationSystemEnable()
        {
            return SystemInfo.supportsVibration;
        }

        /// <summary>
        /// Returns NONE for a null result, no vibration support, replay or recovery mode, or the
        /// config switch off; the CPU flag is not consulted here.
        /// </summary>
        public static VibrateUtil.Level GetAgariVibrationLevel(AgariResult in_agari_result)
        {
            VibrateUtil.Level result = Level.NONE;

            bool is_request = true;

            if (null == in_agari_result) { is_request = false; }
            else if (!IsVibrationSystemEnable()) { is_request = false; }
            else if (BribeVex.SpAPI.IsReplayGSE() || BribeVex.SpAPI.IsRecoveryMode()) { is_request = false; }
            else if (!getConfigVibrationSW()) { is_request = false; }

            if (is_request)
            {
                // DelUradora runs on a copy, not on the caller's object, so the level is judged
                // without ura dora.
                AgariResult ar = new AgariResult();
                ar.Copy(in_agari_result);
                ar.DelUradora();
                // Yakuman gives HIGH, MN_NULL gives LOW, and every other count gives MIDDLE.
                switch (ar.GetManganNum())
                {
                    case ManganNum.MN_YAKUMAN:
                        result = Level.HIGH;
                        break;
                    case ManganNum.MN_NULL:
                        result = Level.LOW;
                        break;
                    // 満貫以上
                    default:
                        result = Level.MIDDLE;
                        break;
                }
            }

            return result;
        }

        // 内部実装

        private static void RequestVibration(int in_num, float in_interval_sec = 1f, float in_delay_sec = 0f)
        {
            // A zero or negative count returns before the running task is stopped.
            if (in_num < 1)
            {
                return;
            }

            if (!IsVibrationSystemEnable()) { return; }

            // 既に実行中のタスクがあれば削除
            if (null != s_vibrate_task)
            {
                // This runs before the replay, CPU and config checks, so a request rejected by
                // them still cancels a pulse series already in progress.
                GlobalSceneManager.StopGlobalCoroutine(s_vibrate_task);
                s_vibrate_task = null;
            }

            //==============================================================================
            // ここから配列時実行不可パターン
            //==============================================================================
            // 再生のみGSE
            if (BribeVex.SpAPI.IsReplayGSE() || BribeVex.SpAPI.IsRecoveryMode()) { return; }
            // CPU大有
            if (DispManager.IsCpuDaiuchi) { return; }
            // コンフィグでSW
            if (!getConfigVibrationSW()) { return; }


            // タスク開始
            s_vibrate_task = vibrateTask(in_num, in_interval_sec, in_delay_sec);
            // Keeping the enumerator in the field is what lets the next request stop this one.
            GlobalSceneManager.StartGlobalCoroutine(s_vibrate_task);
        }

        static IEnumerator s_vibrate_task;
        private static IEnumerator vibrateTask(int in_num, float in_interval_sec, float in_delay_sec)
        {
            if (in_delay_sec > 0f)
            {
                yield return new WaitForSeconds(in_delay_sec);
            }

            int count = 0;
            // The wait comes only between pulses, so n pulses span (n-1) intervals after the
            // delay; 3 pulses at 0.35 s land at about 0, 0.35 and 0.70 s.
            while (count < in_num)
            {
                // Each pulse re-checks device support only.
                RequestVibrationDirect();
                if (++count < in_num)
                {
                    yield return new WaitForSeconds(in_interval_sec);
                }
            }

            // Cleared only on normal completion; a stopped task never gets here, which is why the
            // caller nulls the field itself after stopping it.
            s_vibrate_task = null;
        }

        /// <summary>
        /// A missing Config or Device section counts as on; only an explicit false disables
        /// vibration.
        /// </summary>
        private static bool getConfigVibrationSW()
        {
            // コンフィグのバイブレーションスイッチがONでなければ振動しない
            if (Config.ConfigWatcher.Config != null && Config.ConfigWatcher.Config.Device != null)
            {
                if (false == Config.ConfigWatcher.Config.Device.VibrationEffectSW)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
