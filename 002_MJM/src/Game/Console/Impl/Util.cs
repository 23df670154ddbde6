/*
 * Shared helpers for the KouHaipai code. LogWriter forwards messages to the console log, and
 * RatioSetting decides at random whether the effect should play. The decision reads the effect
 * frequency from the device config and maps the shanten count to a condition. It then looks up a
 * probability by frequency row and condition column and compares it with a random draw.
 */
using System;
using UnityEngine;
using DraveBex;
using Config;
using Game.Console.Impl.Effect;

namespace Game.Console.Impl
{
    static class LogWriter
    {
        public static readonly string ERROR_LOG_SOUND_FORMAT = "request kouHaipai se faild : [se]{0}";

        /// <summary>
        /// Passing isConsole as false skips the console output.
        /// </summary>
        public static void WriteLog(string msg, bool isConsole = true)
        {
            if (isConsole)
            {
                Util.LogUtil.WriteConsoleLog(msg);
            }

            WriteLogImpl(msg);
        }

        public static void WriteLogError(string msg, bool isConsole = true)
        {
            if (isConsole)
            {
                Util.LogUtil.WriteConsoleErrorLog(msg);
            }

            WriteLogImpl(msg);
        }

        private static void WriteLogImpl(string msg)
        {
        }
    }

    static class RatioSetting
    {
        /// <summary>
        /// Rows follow the frequency order OFF, LOW, MIDDLE, HIGH, and columns follow the condition
        /// values Tenpai, Shanten_1, Shanten_2, Other. The Other column is 0 in every row, so a
        /// shanten above 2 never passes.
        /// </summary>
        private static readonly float[][] KOUHAIPAI_RATIO_TABLE = new[]{
            new[] { 0.0f, 0.0f, 0.0f, 0.0f },       // OFF
            new[] { 0.8f, 0.6f, 0.4f, 0.0f },       // LOW
            new[] { 1.0f, 0.8f, 0.6f, 0.0f },       // MIDDLE
            new[] { 1.0f, 1.0f, 1.0f, 0.0f },       // HIGH
        };

        private static readonly int CONVERT_ERROR = -1;

        public static bool CheckKouHaipaiRatio(int shanten)
        {
            var resultRatio = false;
            // MIDDLE is used when the config or its device section is missing.
            var freq = DeviceSetting.EffectFrequency.MIDDLE;
            var effectRatio = 0f;
            var rand = 0f;

            if (ConfigWatcher.Config != null && ConfigWatcher.Config.Device != null)
            {
                freq = ConfigWatcher.Config.Device.KouHaipaiEffectFrequency;
            }
            var condition = GetKouHaipaiConditionByShanten(shanten);

            effectRatio = GetKouHaipaiRatio(freq, condition);
            rand = UnityEngine.Random.Range(0f, 1f);
            // Unity's float Random.Range can return the maximum of 1, so a ratio of exactly 1 is
            // accepted outright. A ratio of 0 never passes, because rand is never below 0. For LOW
            // at shanten 1 the ratio is 0.6, so a draw of 0.42 passes and 0.75 fails.
            if (effectRatio == 1f || rand < effectRatio)
            {
                resultRatio = true;
            }

            LogWriter.WriteLog(string.Format("{0} : 【ratio:{1}, rand:{2}】", (resultRatio ? "CheckOK" : "CheckNG"), effectRatio, rand));

            return resultRatio;
        }

        private static float GetKouHaipaiRatio(DeviceSetting.EffectFrequency freq, KouHaipaiEffect.KouHaipaiCondition condition)
        {
            float result = 0f;
            int x = ConvertEffectFrequencyToInt(freq);
            int y = ConvertKouHaipaiConditionToInt(condition);
            // An unknown frequency or condition logs an error and yields a ratio of 0, so the
            // check fails.
            if (x == CONVERT_ERROR || y == CONVERT_ERROR)
            {
                LogWriter.WriteLogError(string.Format("illegal kouhai pai condition. 【freq:{0}, condtion:{1}】", freq, condition));
                result = 0f;
            }
            else
            {
                result = RatioSetting.KOUHAIPAI_RATIO_TABLE[x][y];
                LogWriter.WriteLog(string.Format("get ratio kouhai pai : {0}%【freq:{1}, condtion:{2}】", result * 100, freq, condition));
            }

            return result;
        }

        private static KouHaipaiEffect.KouHaipaiCondition GetKouHaipaiConditionByShanten(int shanten)
        {
            KouHaipaiEffect.KouHaipaiCondition condition = KouHaipaiEffect.KouHaipaiCondition.Other;
            switch (shanten)
            {
                case 0:
                    condition = KouHaipaiEffect.KouHaipaiCondition.Tenpai;
                    break;
                case 1:
                    condition = KouHaipaiEffect.KouHaipaiCondition.Shanten_1;
                    break;
                case 2:
                    condition = KouHaipaiEffect.KouHaipaiCondition.Shanten_2;
                    break;
                default:
                    condition = KouHaipaiEffect.KouHaipaiCondition.Other;
                    break;
            }

            return condition;
        }

        private static int ConvertEffectFrequencyToInt(DeviceSetting.EffectFrequency freq)
        {
            var result = CONVERT_ERROR;
            switch (freq)
            {
                case DeviceSetting.EffectFrequency.OFF:
                case DeviceSetting.EffectFrequency.LOW:
                case DeviceSetting.EffectFrequency.MIDDLE:
                case DeviceSetting.EffectFrequency.HIGH:
                    // The enum's own integer value is used as the table row, so the table rows
                    // must stay in the enum's order.
                    result = (int)freq;
                    break;
            }
            return result;
        }

        private static int ConvertKouHaipaiConditionToInt(KouHaipaiEffect.KouHaipaiCondition condition)
        {
            int result = CONVERT_ERROR;
            switch (condition)
            {
                case KouHaipaiEffect.KouHaipaiCondition.Tenpai:
                case KouHaipaiEffect.KouHaipaiCondition.Shanten_1:
                case KouHaipaiEffect.KouHaipaiCondition.Shanten_2:
                case KouHaipaiEffect.KouHaipaiCondition.Other:
                    // The condition values 0 to 3 are used directly as the column index.
                    result = (int)condition;
                    break;
            }
            return result;
        }
    }
}
