// Stand-in for the Unity engine: the device's own Java plugins that the game calls through AndroidJavaClass, answering as a device would.
using System;

namespace UnityEngine
{
    static class AndroidPlugins
    {
        /// <summary>Answers a static call of a known plugin class; false for any other.</summary>
        internal static bool TryCallStatic(string className, string methodName, object[] args, out object answer)
        {
            answer = null;
            // The device-identity plugin: { Wi-Fi MAC address, Bluetooth MAC address, install UUID }. This device has
            // no network adapters to report, and its UUID is fixed for its data folder, so one folder is one device.
            if (className == "jp.co.dorbetor.am2.mjmobile.MacInfo" && methodName == "getAddress")
            {
                answer = new[] { string.Empty, string.Empty, DeviceUuid() };
                return true;
            }
            return false;
        }

        static string DeviceUuid()
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                byte[] hash = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(Application.persistentDataPath ?? string.Empty));
                return new Guid(hash).ToString();
            }
        }
    }
}
