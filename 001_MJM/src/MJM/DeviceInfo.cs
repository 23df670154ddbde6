/*
 * Queries battery, network and memory state through Android Java plugin objects that the current
 * activity hands out. Every public query first calls setup, which fetches all three plugin objects
 * on first use, then calls one plugin method and swallows any exception. Instead of an error it
 * returns a fallback: 0 for battery level, Unknown, NotReachable, -1 for memory sizes, or false
 * for low memory. If the plugin cannot be reached, callers therefore get these fallbacks rather
 * than errors. MemoryInfo is a separate value holder whose default constructor marks every size as
 * -1.
 */
using UnityEngine;

namespace MJM
{ 
    /// <summary>
    /// Device情報を取得するUtilityクラス。
    /// </summary>
    public static class DeviceInfo 
    {
        /// <summary>
        /// バッテリ状態。
        /// </summary>
        public enum BatteryStat
        {
            /// <summary>
            /// GetBatteryStat casts the plugin's int straight to this enum, so these numeric values
            /// must match the plugin's codes; an out-of-range int yields an unnamed value, not
            /// Unknown.
            /// </summary>
            Unknown = 0,
            Unplugged ,
            Charging,
            Full,            
        }

        /// <summary>
        /// ネットワーク状態。
        /// </summary>
        public enum NetStat
        {
            /// <summary>
            /// GetNetworkStat casts the plugin's int the same way, so 0, 1 and 2 must match its
            /// codes.
            /// </summary>
            NotReachable = 0,
            ViaWiFi ,
            ViaWWAN,

        }
    
        // プラグイン用のObjectインスタンスを取得する。
        private static AndroidJavaObject batteryInfoPluginObj = null;
        private static AndroidJavaObject networkInfoPluginObj = null;
        private static AndroidJavaObject memoryInfoPluginObj = null;

        /// <summary>
        /// プラグインのsetup.
        /// </summary>
        private static void setup()
        {
            // The battery field alone serves as the done flag for all three, since they are
            // assigned together; if the activity lookup throws, it stays null and the next call
            // tries again.
            if (batteryInfoPluginObj == null)
            {
                AndroidJavaClass unityPlayer    = new AndroidJavaClass("jp.co.dorbetor.vellavio.mjmobile.ExtendedUnityPlayerActivity");
                // The plugin objects come from methods on the running activity, reached through
                // its static currentActivity field.
                AndroidJavaObject activity      = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                batteryInfoPluginObj            = activity.Call<AndroidJavaObject>("GetBatteryInfoPlugin");
                networkInfoPluginObj            = activity.Call<AndroidJavaObject>("GetNetworkInfoPlugin");
                memoryInfoPluginObj             = activity.Call<AndroidJavaObject>("GetMemoryInfoPlugin");
            }
        }
    
        /// <summary>
        /// 端末のバッテリ減少率(AndroidOS 2.0以上)
        /// </summary>
        /// <returns>実行不能だったら 0.0.</returns>
        public static float GetBatteryLevel()
        {
            try
            {
                setup();
                // The catch below covers failures in setup as well as in this call.
                return batteryInfoPluginObj.Call<float>("GetBatteryLevel");
            }
            catch
            {
                return 0.0f;
            }            
        }

        /// <summary>
        /// 端末のバッテリ状態。
        /// </summary>
        /// <returns>実行不能だったら BatteryStat.Unknown</returns>
        public static BatteryStat GetBatteryStat()
        {
            try
            {
                setup();
                return (BatteryStat)(batteryInfoPluginObj.Call<int>("GetBatteryStat"));
            }
            catch
            {
                return BatteryStat.Unknown;
            }            
        }

        /// <summary>
        /// 端末のネットワーク状態。
        /// 現在は、WiFi/WWAN/到達不能状態に対応。
        /// </summary>
        /// <returns>実行不能だったら NetStat.NotReachable</returns>
        public static NetStat GetNetworkStat()
        {
            try
            {
                setup();
                return (NetStat)(networkInfoPluginObj.Call<int>("GetNetStat"));
            }
            catch
            {
                return NetStat.NotReachable;
            }            
        }

        /// <summary>
        /// デバイスのメモリ情報
        /// </summary>
        public class MemoryInfo
        {
            /// <summary>
            /// 使用可能メモリ
            /// </summary>
            public long availMem;
            /// <summary>
            /// 低メモリ状態かどうか? true = Yes, false = No.
            /// </summary>
            public bool lowMemory;
            /// <summary>
            /// 使用可能メモリの下限値。
            /// </summary>
            public long threshold;
            /// <summary>
            /// トータルメモリ(デバイス設定済み)
            /// </summary>
            public long totalMem;
            
            public MemoryInfo()
            {
                availMem = -1;
                // -1 marks a size as unknown, matching what the memory getters return on failure.
                lowMemory = false;
                threshold = -1;
                totalMem = -1;
            }
            public MemoryInfo(long availMem, bool lowMemory, long threshold, long totalMem)
            {
                this.availMem = availMem;
                this.lowMemory = lowMemory;
                this.threshold = threshold;
                this.totalMem = totalMem;
            }
            
            public override string ToString()
            {
                // The #,0 format groups digits, so 2147483648 prints as 2,147,483,648 with the
                // current culture's separator.
                return string.Format(
                    "availMem {0:#,0}\nlowMemory:{1}\nthreshold:{2:#,0}\ntotalMem:{3:#,0}"
                    , availMem , lowMemory, threshold, totalMem);
            }
        }

    
        /// <summary>
        /// Androidの総メモリ量を返す
        /// </summary>
        public static long GetTotalMemory()
        {
            // ret keeps -1 if setup or the plugin call throws, so callers can tell failure from a
            // real size.
            long ret = -1;
            try
            {
                setup();
                ret = memoryInfoPluginObj.Call<long>("GetTotalMemoryAndroid");
            }
            catch {}
            return ret;
        }
        /// <summary>
        /// Androidの空きメモリ量を返す
        /// </summary>
        public static long GetFreeMemory()
        {
            long ret = -1;
            try
            {
                setup();
                ret = memoryInfoPluginObj.Call<long>("GetFreeMemoryAndroid");
            }
            catch {}
            return ret;
        }
        /// <summary>
        /// Androidの低メモリ状態を返す
        /// </summary>
        public static bool IsLowMemory()
        {
            // A failure here also yields false, which looks the same as a device that is not low
            // on memory.
            bool ret = false;
            try
            {
                setup();
                ret = memoryInfoPluginObj.Call<bool>("IsLowMemoryAndroid");
            }
            catch {}
            return ret;
        }
        /// <summary>
        /// Androidの低メモリ状態に入ると見なすしきい値を返す
        /// </summary>
        public static long GetLowMemoryThreshold()
        {
            long ret = -1;
            try
            {
                setup();
                ret = memoryInfoPluginObj.Call<long>("GetLowMemoryThresholdAndroid");
            }
            catch {}
            return ret;
        }
    
        public static bool MallocMemory(long size)
        {
            return false;
        }
    
        public static void MallocMemory2(long size)
        {
        }

    }
}
