/*
 * Static front for setting a window title, finding a window and getting the foreground window,
 * each forwarding to NoPlugins; with that forwarding every call fails and Awake leaves MjmHwnd at
 * IntPtr.Zero.
 */
using System;
/// ウィンドウテキスト編集
/// GetWindowText系の非互換性回避に存在する
namespace WinAPI
{
    public static class WindowsAPI
    {
        public static IntPtr MjmHwnd { get; private set; }


        public static void Awake()
        {
			// Resetting to Zero makes the check below always true, so each Awake looks the window
			// up again by its English title.
			MjmHwnd = IntPtr.Zero;
            if(MjmHwnd == IntPtr.Zero)
				MjmHwnd = FindWindow(null, MJM.PrjConfig.WindowTitleEN);
		}
        /// <summary>
        /// 指定のウィンドウハンドルのテキストを変更する(タイトルバー)
        /// </summary>
		public static bool SetWindowText(IntPtr hwnd, string text)
		{
            return WinAPI.Internal.NoPlugins.SetWindowText(hwnd, text);
        }
        /// <summary>
        /// クラス名/ウィンドの名前を指定して検索
        /// なければ IntPtr.Zeroを返す
        /// </summary>
		public static IntPtr FindWindow(string className, string windowName)
		{
            return WinAPI.Internal.NoPlugins.FindWindow(className, windowName);
        }
        /// <summary>
        /// 現在フォーカスしてるウィンドウを返します
        /// </summary>
		public static IntPtr GetForegroundWindow()
		{
            return WinAPI.Internal.NoPlugins.GetForegroundWindow();
        }
    }
}
