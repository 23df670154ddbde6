// Stand-in for the Unity engine: SystemInfo and Handheld, describing this machine as a device with no vibration.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum NPOTSupport { None = 0, Restricted = 1, Full = 2 }

    public static class SystemInfo
    {
        static string uniqueId;
        /// <summary>Stable per machine: a hash of the machine name and user, kept the same across runs.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (uniqueId == null)
                {
                    using (var sha = SHA1.Create())
                    {
                        var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                        uniqueId = BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
                    }
                }
                return uniqueId;
            }
        }
        public static string deviceModel { get { return "PC"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static NPOTSupport npotSupport { get { return NPOTSupport.Full; } }
        public static bool supportsVibration { get { return false; } }
    }

    public static class Handheld
    {
        public static void Vibrate() { }
    }
}
