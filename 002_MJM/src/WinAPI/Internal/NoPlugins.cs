/*
 * No-op versions of three window calls that touch no window: SetWindowText always returns false,
 * and both handle lookups always return IntPtr.Zero.
 */
using System;

namespace WinAPI.Internal
{ 
    // なにもしないバージョンプラグイン
    internal static class NoPlugins
    {
        public static bool SetWindowText(IntPtr hwnd, string text)
        {
            return false;
        }

        public static IntPtr FindWindow(string className, string windowName)
        {
            return IntPtr.Zero;
        }

        public static IntPtr GetForegroundWindow()
        {
            return IntPtr.Zero;
        }
    }
}
